using System.Text;
using System.Runtime.InteropServices;
namespace App.Strings{
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class StringTable{
 /// <summary>
 /// Holds every text back to back as UTF-8 bytes. Each getter names a byte range in it, and each
 /// range starts where the one before it ends: string 1 starts at 16 because string 0 takes bytes 0
 /// to 15. Inserting, removing or resizing a text shifts every later offset, so all following
 /// getters must be renumbered together.
 /// </summary>
 internal static byte[] encodedText;
/// <summary>
/// One slot per getter, indexed by the getter's number. The array must hold at least 375 entries,
/// for indexes 0 through 374, and must be allocated before any getter runs, or the lookup throws. A
/// null slot means the text has not been decoded yet.
/// </summary>
internal static string[] Cache;
/// <summary>
/// Decodes one byte range and stores the result in its slot, so later calls for the same index
/// return the stored string without decoding again. Offset and length count bytes, not characters.
/// A text holding multi-byte UTF-8 characters yields a string shorter than its byte length.
/// </summary>
private static string DecodeAt(int index,int offset,int length){
 // Throws if encodedText is null or if offset plus length runs past the end of the array. Byte
 // sequences that are not valid UTF-8 come back as replacement characters rather than an
 // exception.
 var text=Encoding.UTF8.GetString(encodedText, offset, length);
 // There is no locking. Two threads asking for the same uncached index can both decode it. Each
 // then writes a string of equal content, and the last write stays in the slot.
 Cache[index]=text;
return text;
}

public static  string GetString0()
{
// Each getter has the same shape: return the cached string if present, otherwise decode its range
// once. The ?? operator stops the decode only when the slot is non-null.
return Cache[0] ?? DecodeAt(0,0,16);
}
public static  string GetString1()
{
// Offset 16 equals 0 plus the 16 bytes of string 0.
return Cache[1] ?? DecodeAt(1,16,4);
}

public static  string GetString2()
{
return Cache[2] ?? DecodeAt(2,20,5);
}
public static  string GetString3()
{
return Cache[3] ?? DecodeAt(3,25,3);
}
public static  string GetString4()
{
// A length of 1 is a single byte, so it can only be a one-byte UTF-8 character.
return Cache[4] ?? DecodeAt(4,28,1);
}
public static  string GetString5()
{
return Cache[5] ?? DecodeAt(5,29,3);
}
public static  string GetString6()
{
return Cache[6] ?? DecodeAt(6,32,6);
}
public static  string GetString7()
{
return Cache[7] ?? DecodeAt(7,38,36);
}
public static  string GetString8()
{
return Cache[8] ?? DecodeAt(8,74,7);
}
public static  string GetString9()
{
return Cache[9] ?? DecodeAt(9,81,1);
}
public static  string GetString10()
{
return Cache[10] ?? DecodeAt(10,82,10);
}
public static  string GetString11()
{
return Cache[11] ?? DecodeAt(11,92,34);
}
public static  string GetString12()
{
return Cache[12] ?? DecodeAt(12,126,36);
}
public static  string GetString13()
{
return Cache[13] ?? DecodeAt(13,162,54);
}
public static  string GetString14()
{
return Cache[14] ?? DecodeAt(14,216,4);
}
public static  string GetString15()
{
return Cache[15] ?? DecodeAt(15,220,60);
}
public static  string GetString16()
{
return Cache[16] ?? DecodeAt(16,280,9);
}
public static  string GetString17()
{
return Cache[17] ?? DecodeAt(17,289,1);
}
public static  string GetString18()
{
return Cache[18] ?? DecodeAt(18,290,3);
}
public static  string GetString19()
{
return Cache[19] ?? DecodeAt(19,293,8);
}
public static  string GetString20()
{
return Cache[20] ?? DecodeAt(20,301,9);
}
public static  string GetString21()
{
return Cache[21] ?? DecodeAt(21,310,9);
}
public static  string GetString22()
{
return Cache[22] ?? DecodeAt(22,319,12);
}
public static  string GetString23()
{
return Cache[23] ?? DecodeAt(23,331,12);
}
public static  string GetString24()
{
return Cache[24] ?? DecodeAt(24,343,13);
}
public static  string GetString25()
{
return Cache[25] ?? DecodeAt(25,356,26);
}
public static  string GetString26()
{
return Cache[26] ?? DecodeAt(26,382,43);
}
public static  string GetString27()
{
return Cache[27] ?? DecodeAt(27,425,40);
}
public static  string GetString28()
{
return Cache[28] ?? DecodeAt(28,465,35);
}
public static  string GetString29()
{
return Cache[29] ?? DecodeAt(29,500,22);
}
public static  string GetString30()
{
return Cache[30] ?? DecodeAt(30,522,1);
}
public static  string GetString31()
{
return Cache[31] ?? DecodeAt(31,523,11);
}
public static  string GetString32()
{
return Cache[32] ?? DecodeAt(32,534,10);
}
public static  string GetString33()
{
return Cache[33] ?? DecodeAt(33,544,14);
}
public static  string GetString34()
{
return Cache[34] ?? DecodeAt(34,558,16);
}
public static  string GetString35()
{
return Cache[35] ?? DecodeAt(35,574,48);
}
public static  string GetString36()
{
return Cache[36] ?? DecodeAt(36,622,29);
}
public static  string GetString37()
{
return Cache[37] ?? DecodeAt(37,651,7);
}
public static  string GetString38()
{
return Cache[38] ?? DecodeAt(38,658,1);
}
public static  string GetString39()
{
return Cache[39] ?? DecodeAt(39,659,14);
}
public static  string GetString40()
{
return Cache[40] ?? DecodeAt(40,673,7);
}
public static  string GetString41()
{
return Cache[41] ?? DecodeAt(41,680,9);
}
public static  string GetString42()
{
return Cache[42] ?? DecodeAt(42,689,1);
}
public static  string GetString43()
{
return Cache[43] ?? DecodeAt(43,690,7);
}
public static  string GetString44()
{
return Cache[44] ?? DecodeAt(44,697,7);
}
public static  string GetString45()
{
return Cache[45] ?? DecodeAt(45,704,4);
}
public static  string GetString46()
{
return Cache[46] ?? DecodeAt(46,708,14);
}
public static  string GetString47()
{
return Cache[47] ?? DecodeAt(47,722,9);
}
public static  string GetString48()
{
return Cache[48] ?? DecodeAt(48,731,11);
}
public static  string GetString49()
{
// One of the longest ranges, 125 bytes from offset 742. It ends at 867, where string 50 begins.
return Cache[49] ?? DecodeAt(49,742,125);
}
public static  string GetString50()
{
return Cache[50] ?? DecodeAt(50,867,99);
}
public static  string GetString51()
{
return Cache[51] ?? DecodeAt(51,966,6);
}
public static  string GetString52()
{
return Cache[52] ?? DecodeAt(52,972,19);
}
public static  string GetString53()
{
return Cache[53] ?? DecodeAt(53,991,6);
}
public static  string GetString54()
{
return Cache[54] ?? DecodeAt(54,997,39);
}
public static  string GetString55()
{
return Cache[55] ?? DecodeAt(55,1036,11);
}
public static  string GetString56()
{
return Cache[56] ?? DecodeAt(56,1047,1);
}
public static  string GetString57()
{
return Cache[57] ?? DecodeAt(57,1048,2);
}
public static  string GetString58()
{
return Cache[58] ?? DecodeAt(58,1050,2);
}
public static  string GetString59()
{
return Cache[59] ?? DecodeAt(59,1052,5);
}
public static  string GetString60()
{
return Cache[60] ?? DecodeAt(60,1057,6);
}
public static  string GetString61()
{
return Cache[61] ?? DecodeAt(61,1063,6);
}
public static  string GetString62()
{
return Cache[62] ?? DecodeAt(62,1069,4);
}
public static  string GetString63()
{
return Cache[63] ?? DecodeAt(63,1073,4);
}
public static  string GetString64()
{
return Cache[64] ?? DecodeAt(64,1077,15);
}
public static  string GetString65()
{
return Cache[65] ?? DecodeAt(65,1092,46);
}
public static  string GetString66()
{
return Cache[66] ?? DecodeAt(66,1138,4);
}
public static  string GetString67()
{
return Cache[67] ?? DecodeAt(67,1142,8);
}
public static  string GetString68()
{
return Cache[68] ?? DecodeAt(68,1150,47);
}
public static  string GetString69()
{
return Cache[69] ?? DecodeAt(69,1197,101);
}
public static  string GetString70()
{
return Cache[70] ?? DecodeAt(70,1298,1);
}
public static  string GetString71()
{
return Cache[71] ?? DecodeAt(71,1299,1);
}
public static  string GetString72()
{
return Cache[72] ?? DecodeAt(72,1300,11);
}
public static  string GetString73()
{
return Cache[73] ?? DecodeAt(73,1311,1);
}
public static  string GetString74()
{
return Cache[74] ?? DecodeAt(74,1312,18);
}
public static  string GetString75()
{
return Cache[75] ?? DecodeAt(75,1330,14);
}
public static  string GetString76()
{
return Cache[76] ?? DecodeAt(76,1344,12);
}
public static  string GetString77()
{
return Cache[77] ?? DecodeAt(77,1356,32);
}
public static  string GetString78()
{
return Cache[78] ?? DecodeAt(78,1388,3);
}
public static  string GetString79()
{
return Cache[79] ?? DecodeAt(79,1391,35);
}
public static  string GetString80()
{
return Cache[80] ?? DecodeAt(80,1426,33);
}
public static  string GetString81()
{
return Cache[81] ?? DecodeAt(81,1459,11);
}
public static  string GetString82()
{
return Cache[82] ?? DecodeAt(82,1470,7);
}
public static  string GetString83()
{
return Cache[83] ?? DecodeAt(83,1477,18);
}
public static  string GetString84()
{
return Cache[84] ?? DecodeAt(84,1495,4);
}
public static  string GetString85()
{
return Cache[85] ?? DecodeAt(85,1499,53);
}
public static  string GetString86()
{
return Cache[86] ?? DecodeAt(86,1552,13);
}
public static  string GetString87()
{
return Cache[87] ?? DecodeAt(87,1565,8);
}
public static  string GetString88()
{
return Cache[88] ?? DecodeAt(88,1573,27);
}
public static  string GetString89()
{
return Cache[89] ?? DecodeAt(89,1600,8);
}
public static  string GetString90()
{
return Cache[90] ?? DecodeAt(90,1608,9);
}
public static  string GetString91()
{
return Cache[91] ?? DecodeAt(91,1617,18);
}
public static  string GetString92()
{
return Cache[92] ?? DecodeAt(92,1635,11);
}
public static  string GetString93()
{
return Cache[93] ?? DecodeAt(93,1646,10);
}
public static  string GetString94()
{
return Cache[94] ?? DecodeAt(94,1656,16);
}
public static  string GetString95()
{
return Cache[95] ?? DecodeAt(95,1672,6);
}
public static  string GetString96()
{
return Cache[96] ?? DecodeAt(96,1678,10);
}
public static  string GetString97()
{
return Cache[97] ?? DecodeAt(97,1688,6);
}
public static  string GetString98()
{
return Cache[98] ?? DecodeAt(98,1694,54);
}
public static  string GetString99()
{
return Cache[99] ?? DecodeAt(99,1748,137);
}
public static  string GetString100()
{
return Cache[100] ?? DecodeAt(100,1885,32);
}
public static  string GetString101()
{
return Cache[101] ?? DecodeAt(101,1917,3);
}
public static  string GetString102()
{
return Cache[102] ?? DecodeAt(102,1920,7);
}
public static  string GetString103()
{
return Cache[103] ?? DecodeAt(103,1927,7);
}
public static  string GetString104()
{
return Cache[104] ?? DecodeAt(104,1934,8);
}
public static  string GetString105()
{
return Cache[105] ?? DecodeAt(105,1942,9);
}
public static  string GetString106()
{
return Cache[106] ?? DecodeAt(106,1951,10);
}
public static  string GetString107()
{
return Cache[107] ?? DecodeAt(107,1961,7);
}
public static  string GetString108()
{
return Cache[108] ?? DecodeAt(108,1968,8);
}
public static  string GetString109()
{
return Cache[109] ?? DecodeAt(109,1976,9);
}
public static  string GetString110()
{
return Cache[110] ?? DecodeAt(110,1985,12);
}
public static  string GetString111()
{
return Cache[111] ?? DecodeAt(111,1997,7);
}
public static  string GetString112()
{
return Cache[112] ?? DecodeAt(112,2004,7);
}
public static  string GetString113()
{
return Cache[113] ?? DecodeAt(113,2011,10);
}
public static  string GetString114()
{
return Cache[114] ?? DecodeAt(114,2021,6);
}
public static  string GetString115()
{
return Cache[115] ?? DecodeAt(115,2027,9);
}
public static  string GetString116()
{
return Cache[116] ?? DecodeAt(116,2036,7);
}
public static  string GetString117()
{
return Cache[117] ?? DecodeAt(117,2043,34);
}
public static  string GetString118()
{
return Cache[118] ?? DecodeAt(118,2077,23);
}
public static  string GetString119()
{
return Cache[119] ?? DecodeAt(119,2100,33);
}
public static  string GetString120()
{
return Cache[120] ?? DecodeAt(120,2133,28);
}
public static  string GetString121()
{
return Cache[121] ?? DecodeAt(121,2161,39);
}
public static  string GetString122()
{
return Cache[122] ?? DecodeAt(122,2200,12);
}
public static  string GetString123()
{
return Cache[123] ?? DecodeAt(123,2212,19);
}
public static  string GetString124()
{
return Cache[124] ?? DecodeAt(124,2231,12);
}
public static  string GetString125()
{
return Cache[125] ?? DecodeAt(125,2243,15);
}
public static  string GetString126()
{
return Cache[126] ?? DecodeAt(126,2258,22);
}
public static  string GetString127()
{
return Cache[127] ?? DecodeAt(127,2280,15);
}
public static  string GetString128()
{
return Cache[128] ?? DecodeAt(128,2295,22);
}
public static  string GetString129()
{
return Cache[129] ?? DecodeAt(129,2317,15);
}
public static  string GetString130()
{
return Cache[130] ?? DecodeAt(130,2332,22);
}
public static  string GetString131()
{
return Cache[131] ?? DecodeAt(131,2354,15);
}
public static  string GetString132()
{
return Cache[132] ?? DecodeAt(132,2369,15);
}
public static  string GetString133()
{
return Cache[133] ?? DecodeAt(133,2384,13);
}
public static  string GetString134()
{
return Cache[134] ?? DecodeAt(134,2397,21);
}
public static  string GetString135()
{
return Cache[135] ?? DecodeAt(135,2418,20);
}
public static  string GetString136()
{
return Cache[136] ?? DecodeAt(136,2438,15);
}
public static  string GetString137()
{
return Cache[137] ?? DecodeAt(137,2453,15);
}
public static  string GetString138()
{
return Cache[138] ?? DecodeAt(138,2468,22);
}
public static  string GetString139()
{
return Cache[139] ?? DecodeAt(139,2490,22);
}
public static  string GetString140()
{
return Cache[140] ?? DecodeAt(140,2512,25);
}
public static  string GetString141()
{
return Cache[141] ?? DecodeAt(141,2537,25);
}
public static  string GetString142()
{
return Cache[142] ?? DecodeAt(142,2562,20);
}
public static  string GetString143()
{
return Cache[143] ?? DecodeAt(143,2582,18);
}
public static  string GetString144()
{
return Cache[144] ?? DecodeAt(144,2600,18);
}
public static  string GetString145()
{
return Cache[145] ?? DecodeAt(145,2618,36);
}
public static  string GetString146()
{
return Cache[146] ?? DecodeAt(146,2654,7);
}
public static  string GetString147()
{
return Cache[147] ?? DecodeAt(147,2661,2);
}
public static  string GetString148()
{
return Cache[148] ?? DecodeAt(148,2663,20);
}
public static  string GetString149()
{
return Cache[149] ?? DecodeAt(149,2683,30);
}
public static  string GetString150()
{
return Cache[150] ?? DecodeAt(150,2713,39);
}
public static  string GetString151()
{
return Cache[151] ?? DecodeAt(151,2752,2);
}
public static  string GetString152()
{
return Cache[152] ?? DecodeAt(152,2754,7);
}
public static  string GetString153()
{
return Cache[153] ?? DecodeAt(153,2761,9);
}
public static  string GetString154()
{
return Cache[154] ?? DecodeAt(154,2770,45);
}
public static  string GetString155()
{
return Cache[155] ?? DecodeAt(155,2815,50);
}
public static  string GetString156()
{
return Cache[156] ?? DecodeAt(156,2865,27);
}
public static  string GetString157()
{
return Cache[157] ?? DecodeAt(157,2892,37);
}
public static  string GetString158()
{
return Cache[158] ?? DecodeAt(158,2929,3);
}
public static  string GetString159()
{
return Cache[159] ?? DecodeAt(159,2932,13);
}
public static  string GetString160()
{
return Cache[160] ?? DecodeAt(160,2945,23);
}
public static  string GetString161()
{
return Cache[161] ?? DecodeAt(161,2968,34);
}
public static  string GetString162()
{
return Cache[162] ?? DecodeAt(162,3002,42);
}
public static  string GetString163()
{
return Cache[163] ?? DecodeAt(163,3044,3);
}
public static  string GetString164()
{
return Cache[164] ?? DecodeAt(164,3047,13);
}
public static  string GetString165()
{
return Cache[165] ?? DecodeAt(165,3060,40);
}
public static  string GetString166()
{
return Cache[166] ?? DecodeAt(166,3100,3);
}
public static  string GetString167()
{
return Cache[167] ?? DecodeAt(167,3103,6);
}
public static  string GetString168()
{
return Cache[168] ?? DecodeAt(168,3109,5);
}
public static  string GetString169()
{
return Cache[169] ?? DecodeAt(169,3114,4);
}
public static  string GetString170()
{
return Cache[170] ?? DecodeAt(170,3118,41);
}
public static  string GetString171()
{
return Cache[171] ?? DecodeAt(171,3159,9);
}
public static  string GetString172()
{
return Cache[172] ?? DecodeAt(172,3168,6);
}
public static  string GetString173()
{
return Cache[173] ?? DecodeAt(173,3174,9);
}
public static  string GetString174()
{
return Cache[174] ?? DecodeAt(174,3183,23);
}
public static  string GetString175()
{
return Cache[175] ?? DecodeAt(175,3206,33);
}
public static  string GetString176()
{
return Cache[176] ?? DecodeAt(176,3239,42);
}
public static  string GetString177()
{
return Cache[177] ?? DecodeAt(177,3281,3);
}
public static  string GetString178()
{
return Cache[178] ?? DecodeAt(178,3284,6);
}
public static  string GetString179()
{
return Cache[179] ?? DecodeAt(179,3290,9);
}
public static  string GetString180()
{
return Cache[180] ?? DecodeAt(180,3299,6);
}
public static  string GetString181()
{
return Cache[181] ?? DecodeAt(181,3305,9);
}
public static  string GetString182()
{
return Cache[182] ?? DecodeAt(182,3314,8);
}
public static  string GetString183()
{
return Cache[183] ?? DecodeAt(183,3322,9);
}
public static  string GetString184()
{
return Cache[184] ?? DecodeAt(184,3331,49);
}
public static  string GetString185()
{
return Cache[185] ?? DecodeAt(185,3380,52);
}
public static  string GetString186()
{
return Cache[186] ?? DecodeAt(186,3432,59);
}
public static  string GetString187()
{
return Cache[187] ?? DecodeAt(187,3491,55);
}
public static  string GetString188()
{
return Cache[188] ?? DecodeAt(188,3546,40);
}
public static  string GetString189()
{
return Cache[189] ?? DecodeAt(189,3586,55);
}
public static  string GetString190()
{
return Cache[190] ?? DecodeAt(190,3641,8);
}
public static  string GetString191()
{
return Cache[191] ?? DecodeAt(191,3649,14);
}
public static  string GetString192()
{
return Cache[192] ?? DecodeAt(192,3663,30);
}
public static  string GetString193()
{
return Cache[193] ?? DecodeAt(193,3693,56);
}
public static  string GetString194()
{
return Cache[194] ?? DecodeAt(194,3749,74);
}
public static  string GetString195()
{
return Cache[195] ?? DecodeAt(195,3823,87);
}
public static  string GetString196()
{
return Cache[196] ?? DecodeAt(196,3910,55);
}
public static  string GetString197()
{
return Cache[197] ?? DecodeAt(197,3965,40);
}
public static  string GetString198()
{
// A zero-length range decodes to an empty string. An empty string is not null, so it is cached
// like any other value and is decoded only once. The next getter reuses offset 4005 because this
// range takes no bytes.
return Cache[198] ?? DecodeAt(198,4005,0);
}
public static  string GetString199()
{
// Starts at 4005, the same offset as string 198, since the range before it is empty.
return Cache[199] ?? DecodeAt(199,4005,63);
}
public static  string GetString200()
{
return Cache[200] ?? DecodeAt(200,4068,63);
}
public static  string GetString201()
{
return Cache[201] ?? DecodeAt(201,4131,58);
}
public static  string GetString202()
{
return Cache[202] ?? DecodeAt(202,4189,82);
}
public static  string GetString203()
{
return Cache[203] ?? DecodeAt(203,4271,6);
}
public static  string GetString204()
{
return Cache[204] ?? DecodeAt(204,4277,4);
}
public static  string GetString205()
{
return Cache[205] ?? DecodeAt(205,4281,5);
}
public static  string GetString206()
{
return Cache[206] ?? DecodeAt(206,4286,53);
}
public static  string GetString207()
{
return Cache[207] ?? DecodeAt(207,4339,30);
}
public static  string GetString208()
{
return Cache[208] ?? DecodeAt(208,4369,6);
}
public static  string GetString209()
{
return Cache[209] ?? DecodeAt(209,4375,16);
}
public static  string GetString210()
{
return Cache[210] ?? DecodeAt(210,4391,10);
}
public static  string GetString211()
{
return Cache[211] ?? DecodeAt(211,4401,10);
}
public static  string GetString212()
{
return Cache[212] ?? DecodeAt(212,4411,8);
}
public static  string GetString213()
{
return Cache[213] ?? DecodeAt(213,4419,12);
}
public static  string GetString214()
{
return Cache[214] ?? DecodeAt(214,4431,20);
}
public static  string GetString215()
{
return Cache[215] ?? DecodeAt(215,4451,61);
}
public static  string GetString216()
{
return Cache[216] ?? DecodeAt(216,4512,28);
}
public static  string GetString217()
{
return Cache[217] ?? DecodeAt(217,4540,14);
}
public static  string GetString218()
{
return Cache[218] ?? DecodeAt(218,4554,8);
}
public static  string GetString219()
{
return Cache[219] ?? DecodeAt(219,4562,12);
}
public static  string GetString220()
{
return Cache[220] ?? DecodeAt(220,4574,15);
}
public static  string GetString221()
{
return Cache[221] ?? DecodeAt(221,4589,5);
}
public static  string GetString222()
{
return Cache[222] ?? DecodeAt(222,4594,7);
}
public static  string GetString223()
{
return Cache[223] ?? DecodeAt(223,4601,7);
}
public static  string GetString224()
{
return Cache[224] ?? DecodeAt(224,4608,7);
}
public static  string GetString225()
{
return Cache[225] ?? DecodeAt(225,4615,14);
}
public static  string GetString226()
{
return Cache[226] ?? DecodeAt(226,4629,4);
}
public static  string GetString227()
{
return Cache[227] ?? DecodeAt(227,4633,16);
}
public static  string GetString228()
{
return Cache[228] ?? DecodeAt(228,4649,38);
}
public static  string GetString229()
{
return Cache[229] ?? DecodeAt(229,4687,18);
}
public static  string GetString230()
{
return Cache[230] ?? DecodeAt(230,4705,22);
}
public static  string GetString231()
{
return Cache[231] ?? DecodeAt(231,4727,22);
}
public static  string GetString232()
{
return Cache[232] ?? DecodeAt(232,4749,16);
}
public static  string GetString233()
{
return Cache[233] ?? DecodeAt(233,4765,7);
}
public static  string GetString234()
{
return Cache[234] ?? DecodeAt(234,4772,40);
}
public static  string GetString235()
{
return Cache[235] ?? DecodeAt(235,4812,17);
}
public static  string GetString236()
{
return Cache[236] ?? DecodeAt(236,4829,8);
}
public static  string GetString237()
{
return Cache[237] ?? DecodeAt(237,4837,17);
}
public static  string GetString238()
{
return Cache[238] ?? DecodeAt(238,4854,9);
}
public static  string GetString239()
{
return Cache[239] ?? DecodeAt(239,4863,20);
}
public static  string GetString240()
{
return Cache[240] ?? DecodeAt(240,4883,20);
}
public static  string GetString241()
{
return Cache[241] ?? DecodeAt(241,4903,10);
}
public static  string GetString242()
{
return Cache[242] ?? DecodeAt(242,4913,6);
}
public static  string GetString243()
{
return Cache[243] ?? DecodeAt(243,4919,6);
}
public static  string GetString244()
{
return Cache[244] ?? DecodeAt(244,4925,17);
}
public static  string GetString245()
{
return Cache[245] ?? DecodeAt(245,4942,37);
}
public static  string GetString246()
{
return Cache[246] ?? DecodeAt(246,4979,34);
}
public static  string GetString247()
{
return Cache[247] ?? DecodeAt(247,5013,17);
}
public static  string GetString248()
{
return Cache[248] ?? DecodeAt(248,5030,16);
}
public static  string GetString249()
{
return Cache[249] ?? DecodeAt(249,5046,18);
}
public static  string GetString250()
{
return Cache[250] ?? DecodeAt(250,5064,15);
}
public static  string GetString251()
{
return Cache[251] ?? DecodeAt(251,5079,6);
}
public static  string GetString252()
{
return Cache[252] ?? DecodeAt(252,5085,32);
}
public static  string GetString253()
{
return Cache[253] ?? DecodeAt(253,5117,34);
}
public static  string GetString254()
{
return Cache[254] ?? DecodeAt(254,5151,7);
}
public static  string GetString255()
{
return Cache[255] ?? DecodeAt(255,5158,22);
}
public static  string GetString256()
{
return Cache[256] ?? DecodeAt(256,5180,8);
}
public static  string GetString257()
{
return Cache[257] ?? DecodeAt(257,5188,9);
}
public static  string GetString258()
{
return Cache[258] ?? DecodeAt(258,5197,20);
}
public static  string GetString259()
{
return Cache[259] ?? DecodeAt(259,5217,9);
}
public static  string GetString260()
{
return Cache[260] ?? DecodeAt(260,5226,12);
}
public static  string GetString261()
{
return Cache[261] ?? DecodeAt(261,5238,14);
}
public static  string GetString262()
{
return Cache[262] ?? DecodeAt(262,5252,15);
}
public static  string GetString263()
{
return Cache[263] ?? DecodeAt(263,5267,24);
}
public static  string GetString264()
{
return Cache[264] ?? DecodeAt(264,5291,26);
}
public static  string GetString265()
{
return Cache[265] ?? DecodeAt(265,5317,48);
}
public static  string GetString266()
{
return Cache[266] ?? DecodeAt(266,5365,13);
}
public static  string GetString267()
{
return Cache[267] ?? DecodeAt(267,5378,33);
}
public static  string GetString268()
{
return Cache[268] ?? DecodeAt(268,5411,1);
}
public static  string GetString269()
{
return Cache[269] ?? DecodeAt(269,5412,10);
}
public static  string GetString270()
{
return Cache[270] ?? DecodeAt(270,5422,8);
}
public static  string GetString271()
{
return Cache[271] ?? DecodeAt(271,5430,4);
}
public static  string GetString272()
{
return Cache[272] ?? DecodeAt(272,5434,4);
}
public static  string GetString273()
{
return Cache[273] ?? DecodeAt(273,5438,4);
}
public static  string GetString274()
{
return Cache[274] ?? DecodeAt(274,5442,23);
}
public static  string GetString275()
{
return Cache[275] ?? DecodeAt(275,5465,10);
}
public static  string GetString276()
{
return Cache[276] ?? DecodeAt(276,5475,20);
}
public static  string GetString277()
{
return Cache[277] ?? DecodeAt(277,5495,27);
}
public static  string GetString278()
{
return Cache[278] ?? DecodeAt(278,5522,34);
}
public static  string GetString279()
{
return Cache[279] ?? DecodeAt(279,5556,58);
}
public static  string GetString280()
{
return Cache[280] ?? DecodeAt(280,5614,58);
}
public static  string GetString281()
{
return Cache[281] ?? DecodeAt(281,5672,13);
}
public static  string GetString282()
{
return Cache[282] ?? DecodeAt(282,5685,17);
}
public static  string GetString283()
{
return Cache[283] ?? DecodeAt(283,5702,24);
}
public static  string GetString284()
{
return Cache[284] ?? DecodeAt(284,5726,48);
}
public static  string GetString285()
{
return Cache[285] ?? DecodeAt(285,5774,48);
}
public static  string GetString286()
{
return Cache[286] ?? DecodeAt(286,5822,34);
}
public static  string GetString287()
{
return Cache[287] ?? DecodeAt(287,5856,38);
}
public static  string GetString288()
{
return Cache[288] ?? DecodeAt(288,5894,45);
}
public static  string GetString289()
{
return Cache[289] ?? DecodeAt(289,5939,30);
}
public static  string GetString290()
{
return Cache[290] ?? DecodeAt(290,5969,6);
}
public static  string GetString291()
{
return Cache[291] ?? DecodeAt(291,5975,8);
}
public static  string GetString292()
{
return Cache[292] ?? DecodeAt(292,5983,34);
}
public static  string GetString293()
{
return Cache[293] ?? DecodeAt(293,6017,34);
}
public static  string GetString294()
{
return Cache[294] ?? DecodeAt(294,6051,16);
}
public static  string GetString295()
{
return Cache[295] ?? DecodeAt(295,6067,14);
}
public static  string GetString296()
{
return Cache[296] ?? DecodeAt(296,6081,2);
}
public static  string GetString297()
{
return Cache[297] ?? DecodeAt(297,6083,7);
}
public static  string GetString298()
{
return Cache[298] ?? DecodeAt(298,6090,4);
}
public static  string GetString299()
{
return Cache[299] ?? DecodeAt(299,6094,33);
}
public static  string GetString300()
{
return Cache[300] ?? DecodeAt(300,6127,46);
}
public static  string GetString301()
{
return Cache[301] ?? DecodeAt(301,6173,52);
}
public static  string GetString302()
{
return Cache[302] ?? DecodeAt(302,6225,65);
}
public static  string GetString303()
{
return Cache[303] ?? DecodeAt(303,6290,24);
}
public static  string GetString304()
{
return Cache[304] ?? DecodeAt(304,6314,58);
}
public static  string GetString305()
{
return Cache[305] ?? DecodeAt(305,6372,71);
}
public static  string GetString306()
{
return Cache[306] ?? DecodeAt(306,6443,30);
}
public static  string GetString307()
{
return Cache[307] ?? DecodeAt(307,6473,4);
}
public static  string GetString308()
{
return Cache[308] ?? DecodeAt(308,6477,87);
}
public static  string GetString309()
{
return Cache[309] ?? DecodeAt(309,6564,100);
}
public static  string GetString310()
{
return Cache[310] ?? DecodeAt(310,6664,27);
}
public static  string GetString311()
{
return Cache[311] ?? DecodeAt(311,6691,74);
}
public static  string GetString312()
{
return Cache[312] ?? DecodeAt(312,6765,68);
}
public static  string GetString313()
{
return Cache[313] ?? DecodeAt(313,6833,27);
}
public static  string GetString314()
{
return Cache[314] ?? DecodeAt(314,6860,74);
}
public static  string GetString315()
{
return Cache[315] ?? DecodeAt(315,6934,78);
}
public static  string GetString316()
{
return Cache[316] ?? DecodeAt(316,7012,68);
}
public static  string GetString317()
{
return Cache[317] ?? DecodeAt(317,7080,27);
}
public static  string GetString318()
{
return Cache[318] ?? DecodeAt(318,7107,24);
}
public static  string GetString319()
{
return Cache[319] ?? DecodeAt(319,7131,37);
}
public static  string GetString320()
{
return Cache[320] ?? DecodeAt(320,7168,25);
}
public static  string GetString321()
{
return Cache[321] ?? DecodeAt(321,7193,38);
}
public static  string GetString322()
{
return Cache[322] ?? DecodeAt(322,7231,43);
}
public static  string GetString323()
{
return Cache[323] ?? DecodeAt(323,7274,56);
}
public static  string GetString324()
{
return Cache[324] ?? DecodeAt(324,7330,15);
}
public static  string GetString325()
{
return Cache[325] ?? DecodeAt(325,7345,44);
}
public static  string GetString326()
{
return Cache[326] ?? DecodeAt(326,7389,57);
}
public static  string GetString327()
{
return Cache[327] ?? DecodeAt(327,7446,16);
}
public static  string GetString328()
{
return Cache[328] ?? DecodeAt(328,7462,49);
}
public static  string GetString329()
{
return Cache[329] ?? DecodeAt(329,7511,62);
}
public static  string GetString330()
{
return Cache[330] ?? DecodeAt(330,7573,21);
}
public static  string GetString331()
{
// Ranges of 113 and 126 bytes here. Their ends, 7707 and 7833, set where the next two getters
// start.
return Cache[331] ?? DecodeAt(331,7594,113);
}
public static  string GetString332()
{
return Cache[332] ?? DecodeAt(332,7707,126);
}
public static  string GetString333()
{
return Cache[333] ?? DecodeAt(333,7833,18);
}
public static  string GetString334()
{
return Cache[334] ?? DecodeAt(334,7851,19);
}
public static  string GetString335()
{
return Cache[335] ?? DecodeAt(335,7870,44);
}
public static  string GetString336()
{
return Cache[336] ?? DecodeAt(336,7914,65);
}
public static  string GetString337()
{
return Cache[337] ?? DecodeAt(337,7979,59);
}
public static  string GetString338()
{
return Cache[338] ?? DecodeAt(338,8038,18);
}
public static  string GetString339()
{
return Cache[339] ?? DecodeAt(339,8056,66);
}
public static  string GetString340()
{
return Cache[340] ?? DecodeAt(340,8122,60);
}
public static  string GetString341()
{
return Cache[341] ?? DecodeAt(341,8182,65);
}
public static  string GetString342()
{
return Cache[342] ?? DecodeAt(342,8247,69);
}
public static  string GetString343()
{
return Cache[343] ?? DecodeAt(343,8316,59);
}
public static  string GetString344()
{
return Cache[344] ?? DecodeAt(344,8375,18);
}
public static  string GetString345()
{
return Cache[345] ?? DecodeAt(345,8393,34);
}
public static  string GetString346()
{
return Cache[346] ?? DecodeAt(346,8427,47);
}
public static  string GetString347()
{
return Cache[347] ?? DecodeAt(347,8474,28);
}
public static  string GetString348()
{
return Cache[348] ?? DecodeAt(348,8502,47);
}
public static  string GetString349()
{
return Cache[349] ?? DecodeAt(349,8549,60);
}
public static  string GetString350()
{
return Cache[350] ?? DecodeAt(350,8609,23);
}
public static  string GetString351()
{
return Cache[351] ?? DecodeAt(351,8632,53);
}
public static  string GetString352()
{
return Cache[352] ?? DecodeAt(352,8685,66);
}
public static  string GetString353()
{
return Cache[353] ?? DecodeAt(353,8751,29);
}
public static  string GetString354()
{
return Cache[354] ?? DecodeAt(354,8780,46);
}
public static  string GetString355()
{
return Cache[355] ?? DecodeAt(355,8826,58);
}
public static  string GetString356()
{
return Cache[356] ?? DecodeAt(356,8884,26);
}
public static  string GetString357()
{
return Cache[357] ?? DecodeAt(357,8910,65);
}
public static  string GetString358()
{
return Cache[358] ?? DecodeAt(358,8975,63);
}
public static  string GetString359()
{
return Cache[359] ?? DecodeAt(359,9038,26);
}
public static  string GetString360()
{
return Cache[360] ?? DecodeAt(360,9064,65);
}
public static  string GetString361()
{
return Cache[361] ?? DecodeAt(361,9129,63);
}
public static  string GetString362()
{
return Cache[362] ?? DecodeAt(362,9192,26);
}
public static  string GetString363()
{
return Cache[363] ?? DecodeAt(363,9218,83);
}
public static  string GetString364()
{
return Cache[364] ?? DecodeAt(364,9301,6);
}
public static  string GetString365()
{
return Cache[365] ?? DecodeAt(365,9307,57);
}
public static  string GetString366()
{
return Cache[366] ?? DecodeAt(366,9364,16);
}
public static  string GetString367()
{
return Cache[367] ?? DecodeAt(367,9380,65);
}
public static  string GetString368()
{
return Cache[368] ?? DecodeAt(368,9445,78);
}
public static  string GetString369()
{
return Cache[369] ?? DecodeAt(369,9523,66);
}
public static  string GetString370()
{
return Cache[370] ?? DecodeAt(370,9589,76);
}
public static  string GetString371()
{
return Cache[371] ?? DecodeAt(371,9665,60);
}
public static  string GetString372()
{
return Cache[372] ?? DecodeAt(372,9725,36);
}
public static  string GetString373()
{
return Cache[373] ?? DecodeAt(373,9761,77);
}
public static  string GetString374()
{
// Last range: 43 bytes from 9838, ending at byte 9881. encodedText must be at least 9881 bytes
// long, or this getter throws.
return Cache[374] ?? DecodeAt(374,9838,43);
}
}
}
