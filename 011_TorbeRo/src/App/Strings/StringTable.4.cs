namespace App.Strings {
  internal partial class StringTable {
    /// <summary>
    /// Every accessor here has the same shape: slot n of Cache, then DecodeAt(n, start, length)
    /// only when that slot is null. The number in the method name, the Cache index and the first
    /// argument to DecodeAt are the same value, and all three must change together. Otherwise an
    /// accessor would read one slot but decode another entry's range.
    /// </summary>
    public static string CachedText1117() { return Cache[1117] ?? DecodeAt(1117, 36836, 17); }
    /// <summary>
    /// The ranges form an unbroken chain. Each start is the previous start plus the previous
    /// length: 36836 + 17 = 36853, and 36853 + 43 = 36896 for the next line. Lengthening,
    /// shortening or inserting an entry means shifting the start of every entry after it by the
    /// same amount.
    /// </summary>
    public static string CachedText1118() { return Cache[1118] ?? DecodeAt(1118, 36853, 43); }
    /// <summary>
    /// These methods never write to Cache themselves. A later call skips decoding only if DecodeAt,
    /// or other code, stores the result in slot n. Any slot left null is decoded again on every
    /// call.
    /// </summary>
    public static string CachedText1119() { return Cache[1119] ?? DecodeAt(1119, 36896, 13); }
    /// <summary>
    /// No lock is taken here, so two callers that both find slot 1120 null will both call DecodeAt
    /// for the same range.
    /// </summary>
    public static string CachedText1120() { return Cache[1120] ?? DecodeAt(1120, 36909, 31); }
    public static string CachedText1121() { return Cache[1121] ?? DecodeAt(1121, 36940, 14); }
    public static string CachedText1122() { return Cache[1122] ?? DecodeAt(1122, 36954, 32); }
    public static string CachedText1123() { return Cache[1123] ?? DecodeAt(1123, 36986, 16); }
    public static string CachedText1124() { return Cache[1124] ?? DecodeAt(1124, 37002, 17); }
    public static string CachedText1125() { return Cache[1125] ?? DecodeAt(1125, 37019, 15); }
    public static string CachedText1126() { return Cache[1126] ?? DecodeAt(1126, 37034, 14); }
    public static string CachedText1127() { return Cache[1127] ?? DecodeAt(1127, 37048, 23); }
    public static string CachedText1128() { return Cache[1128] ?? DecodeAt(1128, 37071, 15); }
    public static string CachedText1129() { return Cache[1129] ?? DecodeAt(1129, 37086, 32); }
    public static string CachedText1130() { return Cache[1130] ?? DecodeAt(1130, 37118, 11); }
    public static string CachedText1131() { return Cache[1131] ?? DecodeAt(1131, 37129, 14); }
    public static string CachedText1132() { return Cache[1132] ?? DecodeAt(1132, 37143, 18); }
    /// <summary>
    /// A length of 6 still advances the chain normally: 37161 + 6 = 37167, the start of 1134.
    /// </summary>
    public static string CachedText1133() { return Cache[1133] ?? DecodeAt(1133, 37161, 6); }
    public static string CachedText1134() { return Cache[1134] ?? DecodeAt(1134, 37167, 8); }
    public static string CachedText1135() { return Cache[1135] ?? DecodeAt(1135, 37175, 34); }
    public static string CachedText1136() { return Cache[1136] ?? DecodeAt(1136, 37209, 15); }
    public static string CachedText1137() { return Cache[1137] ?? DecodeAt(1137, 37224, 44); }
    public static string CachedText1138() { return Cache[1138] ?? DecodeAt(1138, 37268, 27); }
    public static string CachedText1139() { return Cache[1139] ?? DecodeAt(1139, 37295, 24); }
    public static string CachedText1140() { return Cache[1140] ?? DecodeAt(1140, 37319, 42); }
    public static string CachedText1141() { return Cache[1141] ?? DecodeAt(1141, 37361, 15); }
    public static string CachedText1142() { return Cache[1142] ?? DecodeAt(1142, 37376, 25); }
    public static string CachedText1143() { return Cache[1143] ?? DecodeAt(1143, 37401, 24); }
    public static string CachedText1144() { return Cache[1144] ?? DecodeAt(1144, 37425, 34); }
    public static string CachedText1145() { return Cache[1145] ?? DecodeAt(1145, 37459, 13); }
    public static string CachedText1146() { return Cache[1146] ?? DecodeAt(1146, 37472, 23); }
    public static string CachedText1147() { return Cache[1147] ?? DecodeAt(1147, 37495, 24); }
    public static string CachedText1148() { return Cache[1148] ?? DecodeAt(1148, 37519, 46); }
    public static string CachedText1149() { return Cache[1149] ?? DecodeAt(1149, 37565, 20); }
    public static string CachedText1150() { return Cache[1150] ?? DecodeAt(1150, 37585, 18); }
    public static string CachedText1151() { return Cache[1151] ?? DecodeAt(1151, 37603, 34); }
    public static string CachedText1152() { return Cache[1152] ?? DecodeAt(1152, 37637, 8); }
    public static string CachedText1153() { return Cache[1153] ?? DecodeAt(1153, 37645, 18); }
    public static string CachedText1154() { return Cache[1154] ?? DecodeAt(1154, 37663, 15); }
    public static string CachedText1155() { return Cache[1155] ?? DecodeAt(1155, 37678, 18); }
    public static string CachedText1156() { return Cache[1156] ?? DecodeAt(1156, 37696, 34); }
    public static string CachedText1157() { return Cache[1157] ?? DecodeAt(1157, 37730, 24); }
    public static string CachedText1158() { return Cache[1158] ?? DecodeAt(1158, 37754, 31); }
    public static string CachedText1159() { return Cache[1159] ?? DecodeAt(1159, 37785, 31); }
    public static string CachedText1160() { return Cache[1160] ?? DecodeAt(1160, 37816, 15); }
    /// <summary>
    /// This entry is much longer than its neighbours. 37831 + 84 = 37915, which is where 1162
    /// starts, so the chain still holds.
    /// </summary>
    public static string CachedText1161() { return Cache[1161] ?? DecodeAt(1161, 37831, 84); }
    public static string CachedText1162() { return Cache[1162] ?? DecodeAt(1162, 37915, 12); }
    public static string CachedText1163() { return Cache[1163] ?? DecodeAt(1163, 37927, 19); }
    public static string CachedText1164() { return Cache[1164] ?? DecodeAt(1164, 37946, 19); }
    public static string CachedText1165() { return Cache[1165] ?? DecodeAt(1165, 37965, 19); }
    public static string CachedText1166() { return Cache[1166] ?? DecodeAt(1166, 37984, 32); }
    public static string CachedText1167() { return Cache[1167] ?? DecodeAt(1167, 38016, 14); }
    public static string CachedText1168() { return Cache[1168] ?? DecodeAt(1168, 38030, 15); }
    public static string CachedText1169() { return Cache[1169] ?? DecodeAt(1169, 38045, 34); }
    /// <summary>
    /// A length of 2 is valid and still moves the next start on: 38079 + 2 = 38081 for 1171.
    /// </summary>
    public static string CachedText1170() { return Cache[1170] ?? DecodeAt(1170, 38079, 2); }
    public static string CachedText1171() { return Cache[1171] ?? DecodeAt(1171, 38081, 16); }
    public static string CachedText1172() { return Cache[1172] ?? DecodeAt(1172, 38097, 15); }
    public static string CachedText1173() { return Cache[1173] ?? DecodeAt(1173, 38112, 9); }
    /// <summary>
    /// The shortest length used here is 1. 38121 + 1 = 38122, the start of 1175, so even a single
    /// unit must be counted in the chain.
    /// </summary>
    public static string CachedText1174() { return Cache[1174] ?? DecodeAt(1174, 38121, 1); }
    public static string CachedText1175() { return Cache[1175] ?? DecodeAt(1175, 38122, 34); }
    public static string CachedText1176() { return Cache[1176] ?? DecodeAt(1176, 38156, 10); }
    public static string CachedText1177() { return Cache[1177] ?? DecodeAt(1177, 38166, 9); }
    public static string CachedText1178() { return Cache[1178] ?? DecodeAt(1178, 38175, 8); }
    public static string CachedText1179() { return Cache[1179] ?? DecodeAt(1179, 38183, 6); }
    public static string CachedText1180() { return Cache[1180] ?? DecodeAt(1180, 38189, 12); }
    public static string CachedText1181() { return Cache[1181] ?? DecodeAt(1181, 38201, 12); }
    public static string CachedText1182() { return Cache[1182] ?? DecodeAt(1182, 38213, 9); }
    public static string CachedText1183() { return Cache[1183] ?? DecodeAt(1183, 38222, 34); }
    public static string CachedText1184() { return Cache[1184] ?? DecodeAt(1184, 38256, 11); }
    public static string CachedText1185() { return Cache[1185] ?? DecodeAt(1185, 38267, 5); }
    public static string CachedText1186() { return Cache[1186] ?? DecodeAt(1186, 38272, 4); }
    public static string CachedText1187() { return Cache[1187] ?? DecodeAt(1187, 38276, 9); }
    public static string CachedText1188() { return Cache[1188] ?? DecodeAt(1188, 38285, 24); }
    public static string CachedText1189() { return Cache[1189] ?? DecodeAt(1189, 38309, 33); }
    public static string CachedText1190() { return Cache[1190] ?? DecodeAt(1190, 38342, 28); }
    public static string CachedText1191() { return Cache[1191] ?? DecodeAt(1191, 38370, 44); }
    public static string CachedText1192() { return Cache[1192] ?? DecodeAt(1192, 38414, 5); }
    public static string CachedText1193() { return Cache[1193] ?? DecodeAt(1193, 38419, 28); }
    public static string CachedText1194() { return Cache[1194] ?? DecodeAt(1194, 38447, 23); }
    public static string CachedText1195() { return Cache[1195] ?? DecodeAt(1195, 38470, 4); }
    public static string CachedText1196() { return Cache[1196] ?? DecodeAt(1196, 38474, 12); }
    public static string CachedText1197() { return Cache[1197] ?? DecodeAt(1197, 38486, 15); }
    public static string CachedText1198() { return Cache[1198] ?? DecodeAt(1198, 38501, 28); }
    public static string CachedText1199() { return Cache[1199] ?? DecodeAt(1199, 38529, 32); }
    public static string CachedText1200() { return Cache[1200] ?? DecodeAt(1200, 38561, 9); }
    public static string CachedText1201() { return Cache[1201] ?? DecodeAt(1201, 38570, 14); }
    public static string CachedText1202() { return Cache[1202] ?? DecodeAt(1202, 38584, 11); }
    public static string CachedText1203() { return Cache[1203] ?? DecodeAt(1203, 38595, 14); }
    public static string CachedText1204() { return Cache[1204] ?? DecodeAt(1204, 38609, 8); }
    public static string CachedText1205() { return Cache[1205] ?? DecodeAt(1205, 38617, 11); }
    public static string CachedText1206() { return Cache[1206] ?? DecodeAt(1206, 38628, 11); }
    public static string CachedText1207() { return Cache[1207] ?? DecodeAt(1207, 38639, 19); }
    public static string CachedText1208() { return Cache[1208] ?? DecodeAt(1208, 38658, 19); }
    public static string CachedText1209() { return Cache[1209] ?? DecodeAt(1209, 38677, 5); }
    public static string CachedText1210() { return Cache[1210] ?? DecodeAt(1210, 38682, 9); }
    public static string CachedText1211() { return Cache[1211] ?? DecodeAt(1211, 38691, 3); }
    public static string CachedText1212() { return Cache[1212] ?? DecodeAt(1212, 38694, 16); }
    public static string CachedText1213() { return Cache[1213] ?? DecodeAt(1213, 38710, 14); }
    public static string CachedText1214() { return Cache[1214] ?? DecodeAt(1214, 38724, 15); }
    /// <summary>
    /// 38739 + 2 = 38741, the start of 1216.
    /// </summary>
    public static string CachedText1215() { return Cache[1215] ?? DecodeAt(1215, 38739, 2); }
    public static string CachedText1216() { return Cache[1216] ?? DecodeAt(1216, 38741, 32); }
    public static string CachedText1217() { return Cache[1217] ?? DecodeAt(1217, 38773, 33); }
    public static string CachedText1218() { return Cache[1218] ?? DecodeAt(1218, 38806, 8); }
    public static string CachedText1219() { return Cache[1219] ?? DecodeAt(1219, 38814, 12); }
    public static string CachedText1220() { return Cache[1220] ?? DecodeAt(1220, 38826, 9); }
    public static string CachedText1221() { return Cache[1221] ?? DecodeAt(1221, 38835, 12); }
    public static string CachedText1222() { return Cache[1222] ?? DecodeAt(1222, 38847, 10); }
    public static string CachedText1223() { return Cache[1223] ?? DecodeAt(1223, 38857, 10); }
    public static string CachedText1224() { return Cache[1224] ?? DecodeAt(1224, 38867, 18); }
    public static string CachedText1225() { return Cache[1225] ?? DecodeAt(1225, 38885, 18); }
    public static string CachedText1226() { return Cache[1226] ?? DecodeAt(1226, 38903, 7); }
    public static string CachedText1227() { return Cache[1227] ?? DecodeAt(1227, 38910, 4); }
    public static string CachedText1228() { return Cache[1228] ?? DecodeAt(1228, 38914, 7); }
    public static string CachedText1229() { return Cache[1229] ?? DecodeAt(1229, 38921, 5); }
    public static string CachedText1230() { return Cache[1230] ?? DecodeAt(1230, 38926, 8); }
    public static string CachedText1231() { return Cache[1231] ?? DecodeAt(1231, 38934, 8); }
    public static string CachedText1232() { return Cache[1232] ?? DecodeAt(1232, 38942, 8); }
    public static string CachedText1233() { return Cache[1233] ?? DecodeAt(1233, 38950, 8); }
    public static string CachedText1234() { return Cache[1234] ?? DecodeAt(1234, 38958, 13); }
    public static string CachedText1235() { return Cache[1235] ?? DecodeAt(1235, 38971, 5); }
    public static string CachedText1236() { return Cache[1236] ?? DecodeAt(1236, 38976, 16); }
    public static string CachedText1237() { return Cache[1237] ?? DecodeAt(1237, 38992, 11); }
    public static string CachedText1238() { return Cache[1238] ?? DecodeAt(1238, 39003, 12); }
    public static string CachedText1239() { return Cache[1239] ?? DecodeAt(1239, 39015, 8); }
    public static string CachedText1240() { return Cache[1240] ?? DecodeAt(1240, 39023, 8); }
    public static string CachedText1241() { return Cache[1241] ?? DecodeAt(1241, 39031, 16); }
    public static string CachedText1242() { return Cache[1242] ?? DecodeAt(1242, 39047, 22); }
    public static string CachedText1243() { return Cache[1243] ?? DecodeAt(1243, 39069, 11); }
    public static string CachedText1244() { return Cache[1244] ?? DecodeAt(1244, 39080, 14); }
    public static string CachedText1245() { return Cache[1245] ?? DecodeAt(1245, 39094, 10); }
    public static string CachedText1246() { return Cache[1246] ?? DecodeAt(1246, 39104, 19); }
    public static string CachedText1247() { return Cache[1247] ?? DecodeAt(1247, 39123, 17); }
    public static string CachedText1248() { return Cache[1248] ?? DecodeAt(1248, 39140, 22); }
    public static string CachedText1249() { return Cache[1249] ?? DecodeAt(1249, 39162, 20); }
    public static string CachedText1250() { return Cache[1250] ?? DecodeAt(1250, 39182, 13); }
    public static string CachedText1251() { return Cache[1251] ?? DecodeAt(1251, 39195, 14); }
    public static string CachedText1252() { return Cache[1252] ?? DecodeAt(1252, 39209, 25); }
    public static string CachedText1253() { return Cache[1253] ?? DecodeAt(1253, 39234, 13); }
    public static string CachedText1254() { return Cache[1254] ?? DecodeAt(1254, 39247, 18); }
    public static string CachedText1255() { return Cache[1255] ?? DecodeAt(1255, 39265, 12); }
    public static string CachedText1256() { return Cache[1256] ?? DecodeAt(1256, 39277, 31); }
    public static string CachedText1257() { return Cache[1257] ?? DecodeAt(1257, 39308, 11); }
    public static string CachedText1258() { return Cache[1258] ?? DecodeAt(1258, 39319, 16); }
    public static string CachedText1259() { return Cache[1259] ?? DecodeAt(1259, 39335, 14); }
    public static string CachedText1260() { return Cache[1260] ?? DecodeAt(1260, 39349, 20); }
    public static string CachedText1261() { return Cache[1261] ?? DecodeAt(1261, 39369, 19); }
    public static string CachedText1262() { return Cache[1262] ?? DecodeAt(1262, 39388, 16); }
    public static string CachedText1263() { return Cache[1263] ?? DecodeAt(1263, 39404, 11); }
    public static string CachedText1264() { return Cache[1264] ?? DecodeAt(1264, 39415, 16); }
    public static string CachedText1265() { return Cache[1265] ?? DecodeAt(1265, 39431, 12); }
    public static string CachedText1266() { return Cache[1266] ?? DecodeAt(1266, 39443, 10); }
    public static string CachedText1267() { return Cache[1267] ?? DecodeAt(1267, 39453, 18); }
    public static string CachedText1268() { return Cache[1268] ?? DecodeAt(1268, 39471, 35); }
    public static string CachedText1269() { return Cache[1269] ?? DecodeAt(1269, 39506, 29); }
    public static string CachedText1270() { return Cache[1270] ?? DecodeAt(1270, 39535, 9); }
    public static string CachedText1271() { return Cache[1271] ?? DecodeAt(1271, 39544, 9); }
    public static string CachedText1272() { return Cache[1272] ?? DecodeAt(1272, 39553, 7); }
    public static string CachedText1273() { return Cache[1273] ?? DecodeAt(1273, 39560, 8); }
    public static string CachedText1274() { return Cache[1274] ?? DecodeAt(1274, 39568, 9); }
    public static string CachedText1275() { return Cache[1275] ?? DecodeAt(1275, 39577, 12); }
    public static string CachedText1276() { return Cache[1276] ?? DecodeAt(1276, 39589, 5); }
    public static string CachedText1277() { return Cache[1277] ?? DecodeAt(1277, 39594, 4); }
    public static string CachedText1278() { return Cache[1278] ?? DecodeAt(1278, 39598, 9); }
    public static string CachedText1279() { return Cache[1279] ?? DecodeAt(1279, 39607, 7); }
    /// <summary>
    /// 39614 + 74 = 39688, where 1281 begins.
    /// </summary>
    public static string CachedText1280() { return Cache[1280] ?? DecodeAt(1280, 39614, 74); }
    public static string CachedText1281() { return Cache[1281] ?? DecodeAt(1281, 39688, 8); }
    public static string CachedText1282() { return Cache[1282] ?? DecodeAt(1282, 39696, 9); }
    public static string CachedText1283() { return Cache[1283] ?? DecodeAt(1283, 39705, 4); }
    public static string CachedText1284() { return Cache[1284] ?? DecodeAt(1284, 39709, 26); }
    public static string CachedText1285() { return Cache[1285] ?? DecodeAt(1285, 39735, 16); }
    public static string CachedText1286() { return Cache[1286] ?? DecodeAt(1286, 39751, 39); }
    public static string CachedText1287() { return Cache[1287] ?? DecodeAt(1287, 39790, 38); }
    public static string CachedText1288() { return Cache[1288] ?? DecodeAt(1288, 39828, 33); }
    public static string CachedText1289() { return Cache[1289] ?? DecodeAt(1289, 39861, 16); }
    public static string CachedText1290() { return Cache[1290] ?? DecodeAt(1290, 39877, 39); }
    public static string CachedText1291() { return Cache[1291] ?? DecodeAt(1291, 39916, 38); }
    /// <summary>
    /// 39954 + 61 = 40015, the start of 1293.
    /// </summary>
    public static string CachedText1292() { return Cache[1292] ?? DecodeAt(1292, 39954, 61); }
    public static string CachedText1293() { return Cache[1293] ?? DecodeAt(1293, 40015, 15); }
    public static string CachedText1294() { return Cache[1294] ?? DecodeAt(1294, 40030, 38); }
    public static string CachedText1295() { return Cache[1295] ?? DecodeAt(1295, 40068, 37); }
    public static string CachedText1296() { return Cache[1296] ?? DecodeAt(1296, 40105, 28); }
    public static string CachedText1297() { return Cache[1297] ?? DecodeAt(1297, 40133, 16); }
    public static string CachedText1298() { return Cache[1298] ?? DecodeAt(1298, 40149, 39); }
    public static string CachedText1299() { return Cache[1299] ?? DecodeAt(1299, 40188, 38); }
    public static string CachedText1300() { return Cache[1300] ?? DecodeAt(1300, 40226, 41); }
    public static string CachedText1301() { return Cache[1301] ?? DecodeAt(1301, 40267, 16); }
    public static string CachedText1302() { return Cache[1302] ?? DecodeAt(1302, 40283, 39); }
    public static string CachedText1303() { return Cache[1303] ?? DecodeAt(1303, 40322, 38); }
    public static string CachedText1304() { return Cache[1304] ?? DecodeAt(1304, 40360, 41); }
    /// <summary>
    /// Three short entries in a row: 40401 + 3 = 40404, then + 2 = 40406, then + 2 = 40408, where
    /// the longer 1308 begins.
    /// </summary>
    public static string CachedText1305() { return Cache[1305] ?? DecodeAt(1305, 40401, 3); }
    public static string CachedText1306() { return Cache[1306] ?? DecodeAt(1306, 40404, 2); }
    public static string CachedText1307() { return Cache[1307] ?? DecodeAt(1307, 40406, 2); }
    public static string CachedText1308() { return Cache[1308] ?? DecodeAt(1308, 40408, 67); }
    public static string CachedText1309() { return Cache[1309] ?? DecodeAt(1309, 40475, 34); }
    public static string CachedText1310() { return Cache[1310] ?? DecodeAt(1310, 40509, 37); }
    public static string CachedText1311() { return Cache[1311] ?? DecodeAt(1311, 40546, 7); }
    public static string CachedText1312() { return Cache[1312] ?? DecodeAt(1312, 40553, 14); }
    public static string CachedText1313() { return Cache[1313] ?? DecodeAt(1313, 40567, 23); }
    public static string CachedText1314() { return Cache[1314] ?? DecodeAt(1314, 40590, 34); }
    public static string CachedText1315() { return Cache[1315] ?? DecodeAt(1315, 40624, 28); }
    public static string CachedText1316() { return Cache[1316] ?? DecodeAt(1316, 40652, 26); }
    public static string CachedText1317() { return Cache[1317] ?? DecodeAt(1317, 40678, 24); }
    public static string CachedText1318() { return Cache[1318] ?? DecodeAt(1318, 40702, 45); }
    public static string CachedText1319() { return Cache[1319] ?? DecodeAt(1319, 40747, 24); }
    public static string CachedText1320() { return Cache[1320] ?? DecodeAt(1320, 40771, 9); }
    public static string CachedText1321() { return Cache[1321] ?? DecodeAt(1321, 40780, 42); }
    public static string CachedText1322() { return Cache[1322] ?? DecodeAt(1322, 40822, 63); }
    public static string CachedText1323() { return Cache[1323] ?? DecodeAt(1323, 40885, 26); }
    public static string CachedText1324() { return Cache[1324] ?? DecodeAt(1324, 40911, 8); }
    public static string CachedText1325() { return Cache[1325] ?? DecodeAt(1325, 40919, 7); }
    /// <summary>
    /// Another length of 1: 40926 + 1 = 40927 for 1327.
    /// </summary>
    public static string CachedText1326() { return Cache[1326] ?? DecodeAt(1326, 40926, 1); }
    public static string CachedText1327() { return Cache[1327] ?? DecodeAt(1327, 40927, 34); }
    public static string CachedText1328() { return Cache[1328] ?? DecodeAt(1328, 40961, 9); }
    public static string CachedText1329() { return Cache[1329] ?? DecodeAt(1329, 40970, 60); }
    public static string CachedText1330() { return Cache[1330] ?? DecodeAt(1330, 41030, 34); }
    public static string CachedText1331() { return Cache[1331] ?? DecodeAt(1331, 41064, 23); }
    /// <summary>
    /// 41087 + 96 = 41183, the start of 1333.
    /// </summary>
    public static string CachedText1332() { return Cache[1332] ?? DecodeAt(1332, 41087, 96); }
    public static string CachedText1333() { return Cache[1333] ?? DecodeAt(1333, 41183, 37); }
    public static string CachedText1334() { return Cache[1334] ?? DecodeAt(1334, 41220, 83); }
    public static string CachedText1335() { return Cache[1335] ?? DecodeAt(1335, 41303, 50); }
    public static string CachedText1336() { return Cache[1336] ?? DecodeAt(1336, 41353, 37); }
    public static string CachedText1337() { return Cache[1337] ?? DecodeAt(1337, 41390, 43); }
    public static string CachedText1338() { return Cache[1338] ?? DecodeAt(1338, 41433, 9); }
    public static string CachedText1339() { return Cache[1339] ?? DecodeAt(1339, 41442, 7); }
    public static string CachedText1340() { return Cache[1340] ?? DecodeAt(1340, 41449, 6); }
    public static string CachedText1341() { return Cache[1341] ?? DecodeAt(1341, 41455, 8); }
    /// <summary>
    /// Length 1 again: 41463 + 1 = 41464 for 1343.
    /// </summary>
    public static string CachedText1342() { return Cache[1342] ?? DecodeAt(1342, 41463, 1); }
    public static string CachedText1343() { return Cache[1343] ?? DecodeAt(1343, 41464, 3); }
    public static string CachedText1344() { return Cache[1344] ?? DecodeAt(1344, 41467, 16); }
    public static string CachedText1345() { return Cache[1345] ?? DecodeAt(1345, 41483, 5); }
    /// <summary>
    /// Entries 1346 to 1348 each have length 3, so their starts step by 3: 41488, 41491, 41494,
    /// then 41497 for 1349.
    /// </summary>
    public static string CachedText1346() { return Cache[1346] ?? DecodeAt(1346, 41488, 3); }
    public static string CachedText1347() { return Cache[1347] ?? DecodeAt(1347, 41491, 3); }
    public static string CachedText1348() { return Cache[1348] ?? DecodeAt(1348, 41494, 3); }
    public static string CachedText1349() { return Cache[1349] ?? DecodeAt(1349, 41497, 77); }
    public static string CachedText1350() { return Cache[1350] ?? DecodeAt(1350, 41574, 47); }
    public static string CachedText1351() { return Cache[1351] ?? DecodeAt(1351, 41621, 26); }
    public static string CachedText1352() { return Cache[1352] ?? DecodeAt(1352, 41647, 69); }
    public static string CachedText1353() { return Cache[1353] ?? DecodeAt(1353, 41716, 4); }
    public static string CachedText1354() { return Cache[1354] ?? DecodeAt(1354, 41720, 33); }
    public static string CachedText1355() { return Cache[1355] ?? DecodeAt(1355, 41753, 13); }
    public static string CachedText1356() { return Cache[1356] ?? DecodeAt(1356, 41766, 44); }
    public static string CachedText1357() { return Cache[1357] ?? DecodeAt(1357, 41810, 6); }
    public static string CachedText1358() { return Cache[1358] ?? DecodeAt(1358, 41816, 41); }
    public static string CachedText1359() { return Cache[1359] ?? DecodeAt(1359, 41857, 60); }
    /// <summary>
    /// 41917 + 98 = 42015, the start of 1361.
    /// </summary>
    public static string CachedText1360() { return Cache[1360] ?? DecodeAt(1360, 41917, 98); }
    public static string CachedText1361() { return Cache[1361] ?? DecodeAt(1361, 42015, 55); }
    public static string CachedText1362() { return Cache[1362] ?? DecodeAt(1362, 42070, 45); }
    public static string CachedText1363() { return Cache[1363] ?? DecodeAt(1363, 42115, 48); }
    public static string CachedText1364() { return Cache[1364] ?? DecodeAt(1364, 42163, 61); }
    public static string CachedText1365() { return Cache[1365] ?? DecodeAt(1365, 42224, 70); }
    /// <summary>
    /// Entries grow past 100 from here. 42294 + 141 = 42435 for 1367, and 42482 + 142 = 42624 for
    /// 1369. A long entry shifts later starts exactly like a short one.
    /// </summary>
    public static string CachedText1366() { return Cache[1366] ?? DecodeAt(1366, 42294, 141); }
    public static string CachedText1367() { return Cache[1367] ?? DecodeAt(1367, 42435, 47); }
    public static string CachedText1368() { return Cache[1368] ?? DecodeAt(1368, 42482, 142); }
    public static string CachedText1369() { return Cache[1369] ?? DecodeAt(1369, 42624, 110); }
    public static string CachedText1370() { return Cache[1370] ?? DecodeAt(1370, 42734, 49); }
    public static string CachedText1371() { return Cache[1371] ?? DecodeAt(1371, 42783, 112); }
    public static string CachedText1372() { return Cache[1372] ?? DecodeAt(1372, 42895, 80); }
    public static string CachedText1373() { return Cache[1373] ?? DecodeAt(1373, 42975, 43); }
    public static string CachedText1374() { return Cache[1374] ?? DecodeAt(1374, 43018, 22); }
    public static string CachedText1375() { return Cache[1375] ?? DecodeAt(1375, 43040, 38); }
    public static string CachedText1376() { return Cache[1376] ?? DecodeAt(1376, 43078, 31); }
    public static string CachedText1377() { return Cache[1377] ?? DecodeAt(1377, 43109, 39); }
    public static string CachedText1378() { return Cache[1378] ?? DecodeAt(1378, 43148, 86); }
    public static string CachedText1379() { return Cache[1379] ?? DecodeAt(1379, 43234, 41); }
    public static string CachedText1380() { return Cache[1380] ?? DecodeAt(1380, 43275, 33); }
    public static string CachedText1381() { return Cache[1381] ?? DecodeAt(1381, 43308, 57); }
    public static string CachedText1382() { return Cache[1382] ?? DecodeAt(1382, 43365, 59); }
    public static string CachedText1383() { return Cache[1383] ?? DecodeAt(1383, 43424, 27); }
    public static string CachedText1384() { return Cache[1384] ?? DecodeAt(1384, 43451, 33); }
    public static string CachedText1385() { return Cache[1385] ?? DecodeAt(1385, 43484, 8); }
    public static string CachedText1386() { return Cache[1386] ?? DecodeAt(1386, 43492, 10); }
    public static string CachedText1387() { return Cache[1387] ?? DecodeAt(1387, 43502, 10); }
    /// <summary>
    /// This run holds some of the longest ranges. 43512 + 269 = 43781, 43781 + 237 = 44018, 44018 +
    /// 186 = 44204, and 44204 + 207 = 44411, where 1392 begins.
    /// </summary>
    public static string CachedText1388() { return Cache[1388] ?? DecodeAt(1388, 43512, 269); }
    public static string CachedText1389() { return Cache[1389] ?? DecodeAt(1389, 43781, 237); }
    public static string CachedText1390() { return Cache[1390] ?? DecodeAt(1390, 44018, 186); }
    public static string CachedText1391() { return Cache[1391] ?? DecodeAt(1391, 44204, 207); }
    public static string CachedText1392() { return Cache[1392] ?? DecodeAt(1392, 44411, 4); }
    public static string CachedText1393() { return Cache[1393] ?? DecodeAt(1393, 44415, 10); }
    public static string CachedText1394() { return Cache[1394] ?? DecodeAt(1394, 44425, 8); }
    public static string CachedText1395() { return Cache[1395] ?? DecodeAt(1395, 44433, 9); }
    public static string CachedText1396() { return Cache[1396] ?? DecodeAt(1396, 44442, 8); }
    public static string CachedText1397() { return Cache[1397] ?? DecodeAt(1397, 44450, 5); }
    public static string CachedText1398() { return Cache[1398] ?? DecodeAt(1398, 44455, 2); }
    public static string CachedText1399() { return Cache[1399] ?? DecodeAt(1399, 44457, 8); }
    public static string CachedText1400() { return Cache[1400] ?? DecodeAt(1400, 44465, 7); }
    public static string CachedText1401() { return Cache[1401] ?? DecodeAt(1401, 44472, 5); }
    public static string CachedText1402() { return Cache[1402] ?? DecodeAt(1402, 44477, 10); }
    public static string CachedText1403() { return Cache[1403] ?? DecodeAt(1403, 44487, 11); }
    public static string CachedText1404() { return Cache[1404] ?? DecodeAt(1404, 44498, 10); }
    public static string CachedText1405() { return Cache[1405] ?? DecodeAt(1405, 44508, 8); }
    public static string CachedText1406() { return Cache[1406] ?? DecodeAt(1406, 44516, 9); }
    public static string CachedText1407() { return Cache[1407] ?? DecodeAt(1407, 44525, 8); }
    public static string CachedText1408() { return Cache[1408] ?? DecodeAt(1408, 44533, 9); }
    /// <summary>
    /// 44542 + 176 = 44718, the start of 1410.
    /// </summary>
    public static string CachedText1409() { return Cache[1409] ?? DecodeAt(1409, 44542, 176); }
    public static string CachedText1410() { return Cache[1410] ?? DecodeAt(1410, 44718, 60); }
    public static string CachedText1411() { return Cache[1411] ?? DecodeAt(1411, 44778, 153); }
    public static string CachedText1412() { return Cache[1412] ?? DecodeAt(1412, 44931, 120); }
    public static string CachedText1413() { return Cache[1413] ?? DecodeAt(1413, 45051, 141); }
    public static string CachedText1414() { return Cache[1414] ?? DecodeAt(1414, 45192, 10); }
    public static string CachedText1415() { return Cache[1415] ?? DecodeAt(1415, 45202, 6); }
    public static string CachedText1416() { return Cache[1416] ?? DecodeAt(1416, 45208, 7); }
    /// <summary>
    /// The largest length in this part is 312: 45215 + 312 = 45527, the start of 1418. The run
    /// continues with 269, 215 and 236, ending at 46011 + 236 = 46247 for 1421.
    /// </summary>
    public static string CachedText1417() { return Cache[1417] ?? DecodeAt(1417, 45215, 312); }
    public static string CachedText1418() { return Cache[1418] ?? DecodeAt(1418, 45527, 269); }
    public static string CachedText1419() { return Cache[1419] ?? DecodeAt(1419, 45796, 215); }
    public static string CachedText1420() { return Cache[1420] ?? DecodeAt(1420, 46011, 236); }
    public static string CachedText1421() { return Cache[1421] ?? DecodeAt(1421, 46247, 8); }
    public static string CachedText1422() { return Cache[1422] ?? DecodeAt(1422, 46255, 9); }
    public static string CachedText1423() { return Cache[1423] ?? DecodeAt(1423, 46264, 9); }
    public static string CachedText1424() { return Cache[1424] ?? DecodeAt(1424, 46273, 3); }
    public static string CachedText1425() { return Cache[1425] ?? DecodeAt(1425, 46276, 9); }
    public static string CachedText1426() { return Cache[1426] ?? DecodeAt(1426, 46285, 9); }
    public static string CachedText1427() { return Cache[1427] ?? DecodeAt(1427, 46294, 10); }
    public static string CachedText1428() { return Cache[1428] ?? DecodeAt(1428, 46304, 9); }
    public static string CachedText1429() { return Cache[1429] ?? DecodeAt(1429, 46313, 14); }
    /// <summary>
    /// Length 1: 46327 + 1 = 46328 for 1431.
    /// </summary>
    public static string CachedText1430() { return Cache[1430] ?? DecodeAt(1430, 46327, 1); }
    public static string CachedText1431() { return Cache[1431] ?? DecodeAt(1431, 46328, 9); }
    public static string CachedText1432() { return Cache[1432] ?? DecodeAt(1432, 46337, 8); }
    public static string CachedText1433() { return Cache[1433] ?? DecodeAt(1433, 46345, 4); }
    public static string CachedText1434() { return Cache[1434] ?? DecodeAt(1434, 46349, 4); }
    public static string CachedText1435() { return Cache[1435] ?? DecodeAt(1435, 46353, 15); }
    public static string CachedText1436() { return Cache[1436] ?? DecodeAt(1436, 46368, 8); }
    public static string CachedText1437() { return Cache[1437] ?? DecodeAt(1437, 46376, 4); }
    public static string CachedText1438() { return Cache[1438] ?? DecodeAt(1438, 46380, 9); }
    public static string CachedText1439() { return Cache[1439] ?? DecodeAt(1439, 46389, 8); }
    public static string CachedText1440() { return Cache[1440] ?? DecodeAt(1440, 46397, 11); }
    public static string CachedText1441() { return Cache[1441] ?? DecodeAt(1441, 46408, 9); }
    public static string CachedText1442() { return Cache[1442] ?? DecodeAt(1442, 46417, 11); }
    public static string CachedText1443() { return Cache[1443] ?? DecodeAt(1443, 46428, 14); }
    public static string CachedText1444() { return Cache[1444] ?? DecodeAt(1444, 46442, 7); }
    public static string CachedText1445() { return Cache[1445] ?? DecodeAt(1445, 46449, 11); }
    public static string CachedText1446() { return Cache[1446] ?? DecodeAt(1446, 46460, 14); }
    public static string CachedText1447() { return Cache[1447] ?? DecodeAt(1447, 46474, 12); }
    public static string CachedText1448() { return Cache[1448] ?? DecodeAt(1448, 46486, 10); }
    public static string CachedText1449() { return Cache[1449] ?? DecodeAt(1449, 46496, 10); }
    public static string CachedText1450() { return Cache[1450] ?? DecodeAt(1450, 46506, 12); }
    public static string CachedText1451() { return Cache[1451] ?? DecodeAt(1451, 46518, 7); }
    public static string CachedText1452() { return Cache[1452] ?? DecodeAt(1452, 46525, 13); }
    public static string CachedText1453() { return Cache[1453] ?? DecodeAt(1453, 46538, 10); }
    public static string CachedText1454() { return Cache[1454] ?? DecodeAt(1454, 46548, 5); }
    public static string CachedText1455() { return Cache[1455] ?? DecodeAt(1455, 46553, 32); }
    public static string CachedText1456() { return Cache[1456] ?? DecodeAt(1456, 46585, 35); }
    public static string CachedText1457() { return Cache[1457] ?? DecodeAt(1457, 46620, 33); }
    public static string CachedText1458() { return Cache[1458] ?? DecodeAt(1458, 46653, 5); }
    public static string CachedText1459() { return Cache[1459] ?? DecodeAt(1459, 46658, 3); }
    /// <summary>
    /// 46661 + 2 = 46663, the start of 1461.
    /// </summary>
    public static string CachedText1460() { return Cache[1460] ?? DecodeAt(1460, 46661, 2); }
    public static string CachedText1461() { return Cache[1461] ?? DecodeAt(1461, 46663, 3); }
    public static string CachedText1462() { return Cache[1462] ?? DecodeAt(1462, 46666, 17); }
    public static string CachedText1463() { return Cache[1463] ?? DecodeAt(1463, 46683, 14); }
    public static string CachedText1464() { return Cache[1464] ?? DecodeAt(1464, 46697, 4); }
    public static string CachedText1465() { return Cache[1465] ?? DecodeAt(1465, 46701, 28); }
    public static string CachedText1466() { return Cache[1466] ?? DecodeAt(1466, 46729, 29); }
    public static string CachedText1467() { return Cache[1467] ?? DecodeAt(1467, 46758, 11); }
    /// <summary>
    /// 46769 + 2 = 46771, the start of 1469.
    /// </summary>
    public static string CachedText1468() { return Cache[1468] ?? DecodeAt(1468, 46769, 2); }
    public static string CachedText1469() { return Cache[1469] ?? DecodeAt(1469, 46771, 14); }
    /// <summary>
    /// This is the last range in this part. It ends at 46785 + 13 = 46798.
    /// </summary>
    public static string CachedText1470() { return Cache[1470] ?? DecodeAt(1470, 46785, 13); }
  }
}
