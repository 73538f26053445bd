namespace App.Strings
{
    internal partial class StringTable
    {
        /// <summary>
        /// Each accessor reads its slot in Cache first and calls DecodeAt only when that slot is
        /// null. A cached empty string is not null, so it is returned as is and never decoded
        /// again.
        /// </summary>
        public static string GetString749()
        {
            // The spans are packed end to end. This entry covers 24077 up to 24130, because 24077
            // + 53 = 24130, and 24130 is where entry 750 starts. Any change to an offset or length
            // has to keep that chain intact.
            return Cache[749] ?? DecodeAt(749, 24077, 53);
        }
        public static string GetString750()
        {
            // This follows the chain: 24130 + 17 = 24147, which is the start of entry 751.
            return Cache[750] ?? DecodeAt(750, 24130, 17);
        }
        public static string GetString751()
        {
            return Cache[751] ?? DecodeAt(751, 24147, 63);
        }
        public static string GetString752()
        {
            // The number in the method name, the Cache index and the first argument to DecodeAt
            // must all be the same. If they differ, a string decoded for one id would be cached
            // under another.
            return Cache[752] ?? DecodeAt(752, 24210, 40);
        }
        public static string GetString753()
        {
            return Cache[753] ?? DecodeAt(753, 24250, 14);
        }
        public static string GetString754()
        {
            return Cache[754] ?? DecodeAt(754, 24264, 51);
        }
        public static string GetString755()
        {
            return Cache[755] ?? DecodeAt(755, 24315, 64);
        }
        public static string GetString756()
        {
            return Cache[756] ?? DecodeAt(756, 24379, 56);
        }
        public static string GetString757()
        {
            return Cache[757] ?? DecodeAt(757, 24435, 52);
        }
        public static string GetString758()
        {
            return Cache[758] ?? DecodeAt(758, 24487, 65);
        }
        public static string GetString759()
        {
            return Cache[759] ?? DecodeAt(759, 24552, 57);
        }
        public static string GetString760()
        {
            return Cache[760] ?? DecodeAt(760, 24609, 52);
        }
        public static string GetString761()
        {
            return Cache[761] ?? DecodeAt(761, 24661, 34);
        }
        public static string GetString762()
        {
            return Cache[762] ?? DecodeAt(762, 24695, 53);
        }
        public static string GetString763()
        {
            // With 87 units, entry 763 runs to 24835, where entry 764 begins.
            return Cache[763] ?? DecodeAt(763, 24748, 87);
        }
        public static string GetString764()
        {
            return Cache[764] ?? DecodeAt(764, 24835, 54);
        }
        public static string GetString765()
        {
            return Cache[765] ?? DecodeAt(765, 24889, 54);
        }
        public static string GetString766()
        {
            return Cache[766] ?? DecodeAt(766, 24943, 67);
        }
        public static string GetString767()
        {
            return Cache[767] ?? DecodeAt(767, 25010, 72);
        }
        public static string GetString768()
        {
            return Cache[768] ?? DecodeAt(768, 25082, 69);
        }
        public static string GetString769()
        {
            return Cache[769] ?? DecodeAt(769, 25151, 96);
        }
        public static string GetString770()
        {
            return Cache[770] ?? DecodeAt(770, 25247, 62);
        }
        public static string GetString771()
        {
            return Cache[771] ?? DecodeAt(771, 25309, 109);
        }
        public static string GetString772()
        {
            return Cache[772] ?? DecodeAt(772, 25418, 40);
        }
        public static string GetString773()
        {
            return Cache[773] ?? DecodeAt(773, 25458, 97);
        }
        public static string GetString774()
        {
            // This span is only 2 units long, from 25555 to 25557.
            return Cache[774] ?? DecodeAt(774, 25555, 2);
        }
        public static string GetString775()
        {
            return Cache[775] ?? DecodeAt(775, 25557, 32);
        }
        public static string GetString776()
        {
            return Cache[776] ?? DecodeAt(776, 25589, 30);
        }
        public static string GetString777()
        {
            // This one-unit span, 25619 to 25620, is one of the shortest in the table. Its
            // neighbours still have to start exactly at 25619 and 25620.
            return Cache[777] ?? DecodeAt(777, 25619, 1);
        }
        public static string GetString778()
        {
            return Cache[778] ?? DecodeAt(778, 25620, 20);
        }
        public static string GetString779()
        {
            return Cache[779] ?? DecodeAt(779, 25640, 25);
        }
        public static string GetString780()
        {
            return Cache[780] ?? DecodeAt(780, 25665, 30);
        }
        public static string GetString781()
        {
            return Cache[781] ?? DecodeAt(781, 25695, 12);
        }
        public static string GetString782()
        {
            // 25707 + 5 = 25712, which is where entry 783 starts.
            return Cache[782] ?? DecodeAt(782, 25707, 5);
        }
        public static string GetString783()
        {
            return Cache[783] ?? DecodeAt(783, 25712, 12);
        }
        public static string GetString784()
        {
            return Cache[784] ?? DecodeAt(784, 25724, 13);
        }
        public static string GetString785()
        {
            return Cache[785] ?? DecodeAt(785, 25737, 15);
        }
        public static string GetString786()
        {
            return Cache[786] ?? DecodeAt(786, 25752, 28);
        }
        public static string GetString787()
        {
            return Cache[787] ?? DecodeAt(787, 25780, 31);
        }
        public static string GetString788()
        {
            return Cache[788] ?? DecodeAt(788, 25811, 10);
        }
        public static string GetString789()
        {
            return Cache[789] ?? DecodeAt(789, 25821, 40);
        }
        public static string GetString790()
        {
            return Cache[790] ?? DecodeAt(790, 25861, 74);
        }
        public static string GetString791()
        {
            return Cache[791] ?? DecodeAt(791, 25935, 97);
        }
        public static string GetString792()
        {
            return Cache[792] ?? DecodeAt(792, 26032, 65);
        }
        public static string GetString793()
        {
            return Cache[793] ?? DecodeAt(793, 26097, 28);
        }
        public static string GetString794()
        {
            return Cache[794] ?? DecodeAt(794, 26125, 101);
        }
        public static string GetString795()
        {
            return Cache[795] ?? DecodeAt(795, 26226, 39);
        }
        public static string GetString796()
        {
            return Cache[796] ?? DecodeAt(796, 26265, 90);
        }
        public static string GetString797()
        {
            return Cache[797] ?? DecodeAt(797, 26355, 52);
        }
        public static string GetString798()
        {
            return Cache[798] ?? DecodeAt(798, 26407, 74);
        }
        public static string GetString799()
        {
            // 26481 + 51 = 26532, which is where entry 800 starts. The ids move past 799 without
            // any gap in the offsets.
            return Cache[799] ?? DecodeAt(799, 26481, 51);
        }
        public static string GetString800()
        {
            return Cache[800] ?? DecodeAt(800, 26532, 43);
        }
        public static string GetString801()
        {
            return Cache[801] ?? DecodeAt(801, 26575, 56);
        }
        public static string GetString802()
        {
            return Cache[802] ?? DecodeAt(802, 26631, 47);
        }
        public static string GetString803()
        {
            return Cache[803] ?? DecodeAt(803, 26678, 19);
        }
        public static string GetString804()
        {
            return Cache[804] ?? DecodeAt(804, 26697, 5);
        }
        public static string GetString805()
        {
            // This is a 2-unit span, 26702 to 26704.
            return Cache[805] ?? DecodeAt(805, 26702, 2);
        }
        public static string GetString806()
        {
            return Cache[806] ?? DecodeAt(806, 26704, 11);
        }
        public static string GetString807()
        {
            return Cache[807] ?? DecodeAt(807, 26715, 17);
        }
        public static string GetString808()
        {
            return Cache[808] ?? DecodeAt(808, 26732, 5);
        }
        public static string GetString809()
        {
            return Cache[809] ?? DecodeAt(809, 26737, 7);
        }
        public static string GetString810()
        {
            // This is a 3-unit span. It ends at 26747, where entry 811 begins.
            return Cache[810] ?? DecodeAt(810, 26744, 3);
        }
        public static string GetString811()
        {
            return Cache[811] ?? DecodeAt(811, 26747, 4);
        }
        public static string GetString812()
        {
            return Cache[812] ?? DecodeAt(812, 26751, 41);
        }
        public static string GetString813()
        {
            return Cache[813] ?? DecodeAt(813, 26792, 5);
        }
        public static string GetString814()
        {
            return Cache[814] ?? DecodeAt(814, 26797, 3);
        }
        public static string GetString815()
        {
            return Cache[815] ?? DecodeAt(815, 26800, 21);
        }
        public static string GetString816()
        {
            return Cache[816] ?? DecodeAt(816, 26821, 12);
        }
        public static string GetString817()
        {
            return Cache[817] ?? DecodeAt(817, 26833, 10);
        }
        public static string GetString818()
        {
            return Cache[818] ?? DecodeAt(818, 26843, 43);
        }
        public static string GetString819()
        {
            return Cache[819] ?? DecodeAt(819, 26886, 56);
        }
        public static string GetString820()
        {
            return Cache[820] ?? DecodeAt(820, 26942, 47);
        }
        public static string GetString821()
        {
            // At 159 units, from 26989 to 27148, this entry is much longer than the usual ones in
            // this range.
            return Cache[821] ?? DecodeAt(821, 26989, 159);
        }
        public static string GetString822()
        {
            // This span has 185 units and runs from 27148 to 27333.
            return Cache[822] ?? DecodeAt(822, 27148, 185);
        }
        public static string GetString823()
        {
            return Cache[823] ?? DecodeAt(823, 27333, 141);
        }
        public static string GetString824()
        {
            // This is the longest span shown here. It has 310 units and runs from 27474 to 27784,
            // where entry 825 starts.
            return Cache[824] ?? DecodeAt(824, 27474, 310);
        }
        public static string GetString825()
        {
            // 27784 + 171 = 27955, which is the start of entry 826.
            return Cache[825] ?? DecodeAt(825, 27784, 171);
        }
        public static string GetString826()
        {
            return Cache[826] ?? DecodeAt(826, 27955, 8);
        }
        public static string GetString827()
        {
            return Cache[827] ?? DecodeAt(827, 27963, 52);
        }
        public static string GetString828()
        {
            return Cache[828] ?? DecodeAt(828, 28015, 19);
        }
        public static string GetString829()
        {
            return Cache[829] ?? DecodeAt(829, 28034, 14);
        }
        public static string GetString830()
        {
            // Entries 830, 831 and 832 each take 12 units: 28048, 28060, 28072, then 28084.
            return Cache[830] ?? DecodeAt(830, 28048, 12);
        }
        public static string GetString831()
        {
            return Cache[831] ?? DecodeAt(831, 28060, 12);
        }
        public static string GetString832()
        {
            return Cache[832] ?? DecodeAt(832, 28072, 12);
        }
        public static string GetString833()
        {
            // This 4-unit span ends at 28088, where entry 834 starts.
            return Cache[833] ?? DecodeAt(833, 28084, 4);
        }
        public static string GetString834()
        {
            return Cache[834] ?? DecodeAt(834, 28088, 57);
        }
        public static string GetString835()
        {
            return Cache[835] ?? DecodeAt(835, 28145, 70);
        }
        public static string GetString836()
        {
            return Cache[836] ?? DecodeAt(836, 28215, 48);
        }
        public static string GetString837()
        {
            return Cache[837] ?? DecodeAt(837, 28263, 36);
        }
        public static string GetString838()
        {
            return Cache[838] ?? DecodeAt(838, 28299, 48);
        }
        public static string GetString839()
        {
            return Cache[839] ?? DecodeAt(839, 28347, 39);
        }
        public static string GetString840()
        {
            return Cache[840] ?? DecodeAt(840, 28386, 33);
        }
        public static string GetString841()
        {
            return Cache[841] ?? DecodeAt(841, 28419, 45);
        }
        public static string GetString842()
        {
            return Cache[842] ?? DecodeAt(842, 28464, 36);
        }
        public static string GetString843()
        {
            return Cache[843] ?? DecodeAt(843, 28500, 18);
        }
        public static string GetString844()
        {
            return Cache[844] ?? DecodeAt(844, 28518, 23);
        }
        public static string GetString845()
        {
            return Cache[845] ?? DecodeAt(845, 28541, 38);
        }
        public static string GetString846()
        {
            return Cache[846] ?? DecodeAt(846, 28579, 50);
        }
        public static string GetString847()
        {
            return Cache[847] ?? DecodeAt(847, 28629, 41);
        }
        public static string GetString848()
        {
            return Cache[848] ?? DecodeAt(848, 28670, 43);
        }
        public static string GetString849()
        {
            return Cache[849] ?? DecodeAt(849, 28713, 50);
        }
        public static string GetString850()
        {
            return Cache[850] ?? DecodeAt(850, 28763, 60);
        }
        public static string GetString851()
        {
            return Cache[851] ?? DecodeAt(851, 28823, 23);
        }
        public static string GetString852()
        {
            return Cache[852] ?? DecodeAt(852, 28846, 21);
        }
        public static string GetString853()
        {
            return Cache[853] ?? DecodeAt(853, 28867, 28);
        }
        public static string GetString854()
        {
            return Cache[854] ?? DecodeAt(854, 28895, 45);
        }
        public static string GetString855()
        {
            return Cache[855] ?? DecodeAt(855, 28940, 10);
        }
        public static string GetString856()
        {
            return Cache[856] ?? DecodeAt(856, 28950, 70);
        }
        public static string GetString857()
        {
            return Cache[857] ?? DecodeAt(857, 29020, 26);
        }
        public static string GetString858()
        {
            return Cache[858] ?? DecodeAt(858, 29046, 17);
        }
        public static string GetString859()
        {
            return Cache[859] ?? DecodeAt(859, 29063, 10);
        }
        public static string GetString860()
        {
            return Cache[860] ?? DecodeAt(860, 29073, 37);
        }
        public static string GetString861()
        {
            return Cache[861] ?? DecodeAt(861, 29110, 15);
        }
        public static string GetString862()
        {
            return Cache[862] ?? DecodeAt(862, 29125, 84);
        }
        public static string GetString863()
        {
            return Cache[863] ?? DecodeAt(863, 29209, 30);
        }
        public static string GetString864()
        {
            // 29239 + 9 = 29248, which is the start of entry 865.
            return Cache[864] ?? DecodeAt(864, 29239, 9);
        }
        public static string GetString865()
        {
            return Cache[865] ?? DecodeAt(865, 29248, 76);
        }
        public static string GetString866()
        {
            return Cache[866] ?? DecodeAt(866, 29324, 31);
        }
        public static string GetString867()
        {
            return Cache[867] ?? DecodeAt(867, 29355, 20);
        }
        public static string GetString868()
        {
            return Cache[868] ?? DecodeAt(868, 29375, 36);
        }
        public static string GetString869()
        {
            return Cache[869] ?? DecodeAt(869, 29411, 35);
        }
        public static string GetString870()
        {
            return Cache[870] ?? DecodeAt(870, 29446, 23);
        }
        public static string GetString871()
        {
            return Cache[871] ?? DecodeAt(871, 29469, 53);
        }
        public static string GetString872()
        {
            return Cache[872] ?? DecodeAt(872, 29522, 32);
        }
        public static string GetString873()
        {
            return Cache[873] ?? DecodeAt(873, 29554, 20);
        }
        public static string GetString874()
        {
            return Cache[874] ?? DecodeAt(874, 29574, 65);
        }
        public static string GetString875()
        {
            return Cache[875] ?? DecodeAt(875, 29639, 42);
        }
        public static string GetString876()
        {
            return Cache[876] ?? DecodeAt(876, 29681, 38);
        }
        public static string GetString877()
        {
            return Cache[877] ?? DecodeAt(877, 29719, 51);
        }
        public static string GetString878()
        {
            return Cache[878] ?? DecodeAt(878, 29770, 42);
        }
        public static string GetString879()
        {
            return Cache[879] ?? DecodeAt(879, 29812, 34);
        }
        public static string GetString880()
        {
            return Cache[880] ?? DecodeAt(880, 29846, 47);
        }
        public static string GetString881()
        {
            return Cache[881] ?? DecodeAt(881, 29893, 90);
        }
        public static string GetString882()
        {
            return Cache[882] ?? DecodeAt(882, 29983, 38);
        }
        public static string GetString883()
        {
            return Cache[883] ?? DecodeAt(883, 30021, 67);
        }
        public static string GetString884()
        {
            return Cache[884] ?? DecodeAt(884, 30088, 48);
        }
        public static string GetString885()
        {
            return Cache[885] ?? DecodeAt(885, 30136, 39);
        }
        public static string GetString886()
        {
            return Cache[886] ?? DecodeAt(886, 30175, 34);
        }
        public static string GetString887()
        {
            return Cache[887] ?? DecodeAt(887, 30209, 11);
        }
        public static string GetString888()
        {
            return Cache[888] ?? DecodeAt(888, 30220, 65);
        }
        public static string GetString889()
        {
            return Cache[889] ?? DecodeAt(889, 30285, 31);
        }
        public static string GetString890()
        {
            return Cache[890] ?? DecodeAt(890, 30316, 31);
        }
        public static string GetString891()
        {
            return Cache[891] ?? DecodeAt(891, 30347, 38);
        }
        public static string GetString892()
        {
            return Cache[892] ?? DecodeAt(892, 30385, 28);
        }
        public static string GetString893()
        {
            return Cache[893] ?? DecodeAt(893, 30413, 24);
        }
        public static string GetString894()
        {
            return Cache[894] ?? DecodeAt(894, 30437, 11);
        }
        public static string GetString895()
        {
            return Cache[895] ?? DecodeAt(895, 30448, 13);
        }
        public static string GetString896()
        {
            return Cache[896] ?? DecodeAt(896, 30461, 14);
        }
        public static string GetString897()
        {
            return Cache[897] ?? DecodeAt(897, 30475, 33);
        }
        public static string GetString898()
        {
            return Cache[898] ?? DecodeAt(898, 30508, 33);
        }
        public static string GetString899()
        {
            return Cache[899] ?? DecodeAt(899, 30541, 27);
        }
        public static string GetString900()
        {
            return Cache[900] ?? DecodeAt(900, 30568, 35);
        }
        public static string GetString901()
        {
            return Cache[901] ?? DecodeAt(901, 30603, 23);
        }
        public static string GetString902()
        {
            return Cache[902] ?? DecodeAt(902, 30626, 35);
        }
        public static string GetString903()
        {
            return Cache[903] ?? DecodeAt(903, 30661, 23);
        }
        public static string GetString904()
        {
            return Cache[904] ?? DecodeAt(904, 30684, 38);
        }
        public static string GetString905()
        {
            return Cache[905] ?? DecodeAt(905, 30722, 26);
        }
        public static string GetString906()
        {
            return Cache[906] ?? DecodeAt(906, 30748, 42);
        }
        public static string GetString907()
        {
            return Cache[907] ?? DecodeAt(907, 30790, 60);
        }
        public static string GetString908()
        {
            // This entry takes exactly 100 units, from 30850 to 30950.
            return Cache[908] ?? DecodeAt(908, 30850, 100);
        }
        public static string GetString909()
        {
            return Cache[909] ?? DecodeAt(909, 30950, 62);
        }
        public static string GetString910()
        {
            return Cache[910] ?? DecodeAt(910, 31012, 27);
        }
        public static string GetString911()
        {
            // Entries 911 and 912 each take 9 units. They are back to back, at 31039 and 31048.
            return Cache[911] ?? DecodeAt(911, 31039, 9);
        }
        public static string GetString912()
        {
            return Cache[912] ?? DecodeAt(912, 31048, 9);
        }
        public static string GetString913()
        {
            return Cache[913] ?? DecodeAt(913, 31057, 52);
        }
        public static string GetString914()
        {
            return Cache[914] ?? DecodeAt(914, 31109, 32);
        }
        public static string GetString915()
        {
            return Cache[915] ?? DecodeAt(915, 31141, 17);
        }
        public static string GetString916()
        {
            return Cache[916] ?? DecodeAt(916, 31158, 10);
        }
        public static string GetString917()
        {
            return Cache[917] ?? DecodeAt(917, 31168, 27);
        }
        public static string GetString918()
        {
            return Cache[918] ?? DecodeAt(918, 31195, 12);
        }
        public static string GetString919()
        {
            return Cache[919] ?? DecodeAt(919, 31207, 10);
        }
        public static string GetString920()
        {
            return Cache[920] ?? DecodeAt(920, 31217, 9);
        }
        public static string GetString921()
        {
            return Cache[921] ?? DecodeAt(921, 31226, 12);
        }
        public static string GetString922()
        {
            return Cache[922] ?? DecodeAt(922, 31238, 17);
        }
        public static string GetString923()
        {
            return Cache[923] ?? DecodeAt(923, 31255, 15);
        }
        public static string GetString924()
        {
            return Cache[924] ?? DecodeAt(924, 31270, 18);
        }
        public static string GetString925()
        {
            return Cache[925] ?? DecodeAt(925, 31288, 40);
        }
        public static string GetString926()
        {
            return Cache[926] ?? DecodeAt(926, 31328, 47);
        }
        public static string GetString927()
        {
            return Cache[927] ?? DecodeAt(927, 31375, 12);
        }
        public static string GetString928()
        {
            return Cache[928] ?? DecodeAt(928, 31387, 37);
        }
        public static string GetString929()
        {
            return Cache[929] ?? DecodeAt(929, 31424, 36);
        }
        public static string GetString930()
        {
            return Cache[930] ?? DecodeAt(930, 31460, 39);
        }
        public static string GetString931()
        {
            return Cache[931] ?? DecodeAt(931, 31499, 51);
        }
        public static string GetString932()
        {
            return Cache[932] ?? DecodeAt(932, 31550, 25);
        }
        public static string GetString933()
        {
            return Cache[933] ?? DecodeAt(933, 31575, 47);
        }
        public static string GetString934()
        {
            return Cache[934] ?? DecodeAt(934, 31622, 48);
        }
        public static string GetString935()
        {
            return Cache[935] ?? DecodeAt(935, 31670, 39);
        }
        public static string GetString936()
        {
            return Cache[936] ?? DecodeAt(936, 31709, 22);
        }
        public static string GetString937()
        {
            return Cache[937] ?? DecodeAt(937, 31731, 33);
        }
        public static string GetString938()
        {
            // Entries 938 and 939 take 4 units each, starting at 31764 and 31768.
            return Cache[938] ?? DecodeAt(938, 31764, 4);
        }
        public static string GetString939()
        {
            return Cache[939] ?? DecodeAt(939, 31768, 4);
        }
        public static string GetString940()
        {
            return Cache[940] ?? DecodeAt(940, 31772, 7);
        }
        public static string GetString941()
        {
            return Cache[941] ?? DecodeAt(941, 31779, 28);
        }
        public static string GetString942()
        {
            return Cache[942] ?? DecodeAt(942, 31807, 15);
        }
        public static string GetString943()
        {
            return Cache[943] ?? DecodeAt(943, 31822, 5);
        }
        public static string GetString944()
        {
            // This is a 4-unit span, 31827 to 31831.
            return Cache[944] ?? DecodeAt(944, 31827, 4);
        }
        public static string GetString945()
        {
            return Cache[945] ?? DecodeAt(945, 31831, 49);
        }
        public static string GetString946()
        {
            return Cache[946] ?? DecodeAt(946, 31880, 41);
        }
        public static string GetString947()
        {
            return Cache[947] ?? DecodeAt(947, 31921, 9);
        }
        public static string GetString948()
        {
            return Cache[948] ?? DecodeAt(948, 31930, 6);
        }
        public static string GetString949()
        {
            return Cache[949] ?? DecodeAt(949, 31936, 28);
        }
        public static string GetString950()
        {
            return Cache[950] ?? DecodeAt(950, 31964, 26);
        }
        public static string GetString951()
        {
            return Cache[951] ?? DecodeAt(951, 31990, 19);
        }
        public static string GetString952()
        {
            return Cache[952] ?? DecodeAt(952, 32009, 17);
        }
        public static string GetString953()
        {
            return Cache[953] ?? DecodeAt(953, 32026, 16);
        }
        public static string GetString954()
        {
            return Cache[954] ?? DecodeAt(954, 32042, 4);
        }
        public static string GetString955()
        {
            return Cache[955] ?? DecodeAt(955, 32046, 11);
        }
        public static string GetString956()
        {
            return Cache[956] ?? DecodeAt(956, 32057, 22);
        }
        public static string GetString957()
        {
            return Cache[957] ?? DecodeAt(957, 32079, 24);
        }
        public static string GetString958()
        {
            return Cache[958] ?? DecodeAt(958, 32103, 4);
        }
        public static string GetString959()
        {
            return Cache[959] ?? DecodeAt(959, 32107, 48);
        }
        public static string GetString960()
        {
            return Cache[960] ?? DecodeAt(960, 32155, 33);
        }
        public static string GetString961()
        {
            return Cache[961] ?? DecodeAt(961, 32188, 31);
        }
        public static string GetString962()
        {
            return Cache[962] ?? DecodeAt(962, 32219, 20);
        }
        public static string GetString963()
        {
            return Cache[963] ?? DecodeAt(963, 32239, 21);
        }
        public static string GetString964()
        {
            // This pair of entries, 2 units and then 1 unit, covers 32260 to 32263.
            return Cache[964] ?? DecodeAt(964, 32260, 2);
        }
        public static string GetString965()
        {
            // This is a one-unit span, 32262 to 32263.
            return Cache[965] ?? DecodeAt(965, 32262, 1);
        }
        public static string GetString966()
        {
            return Cache[966] ?? DecodeAt(966, 32263, 37);
        }
        public static string GetString967()
        {
            return Cache[967] ?? DecodeAt(967, 32300, 49);
        }
        public static string GetString968()
        {
            return Cache[968] ?? DecodeAt(968, 32349, 11);
        }
        public static string GetString969()
        {
            return Cache[969] ?? DecodeAt(969, 32360, 46);
        }
        public static string GetString970()
        {
            return Cache[970] ?? DecodeAt(970, 32406, 44);
        }
        public static string GetString971()
        {
            return Cache[971] ?? DecodeAt(971, 32450, 12);
        }
        public static string GetString972()
        {
            // This pair, 2 units and then 1 unit, covers 32462 to 32465, the same pattern as
            // entries 964 and 965.
            return Cache[972] ?? DecodeAt(972, 32462, 2);
        }
        public static string GetString973()
        {
            // This is a one-unit span, 32464 to 32465.
            return Cache[973] ?? DecodeAt(973, 32464, 1);
        }
        public static string GetString974()
        {
            return Cache[974] ?? DecodeAt(974, 32465, 41);
        }
        public static string GetString975()
        {
            return Cache[975] ?? DecodeAt(975, 32506, 26);
        }
        public static string GetString976()
        {
            return Cache[976] ?? DecodeAt(976, 32532, 59);
        }
        public static string GetString977()
        {
            return Cache[977] ?? DecodeAt(977, 32591, 53);
        }
        public static string GetString978()
        {
            return Cache[978] ?? DecodeAt(978, 32644, 56);
        }
        public static string GetString979()
        {
            return Cache[979] ?? DecodeAt(979, 32700, 97);
        }
        public static string GetString980()
        {
            return Cache[980] ?? DecodeAt(980, 32797, 61);
        }
        public static string GetString981()
        {
            return Cache[981] ?? DecodeAt(981, 32858, 60);
        }
        public static string GetString982()
        {
            return Cache[982] ?? DecodeAt(982, 32918, 21);
        }
        public static string GetString983()
        {
            return Cache[983] ?? DecodeAt(983, 32939, 10);
        }
        public static string GetString984()
        {
            return Cache[984] ?? DecodeAt(984, 32949, 26);
        }
        public static string GetString985()
        {
            // This is a 2-unit span, 32975 to 32977.
            return Cache[985] ?? DecodeAt(985, 32975, 2);
        }
        public static string GetString986()
        {
            return Cache[986] ?? DecodeAt(986, 32977, 54);
        }
        public static string GetString987()
        {
            return Cache[987] ?? DecodeAt(987, 33031, 25);
        }
        public static string GetString988()
        {
            return Cache[988] ?? DecodeAt(988, 33056, 7);
        }
        public static string GetString989()
        {
            return Cache[989] ?? DecodeAt(989, 33063, 9);
        }
        public static string GetString990()
        {
            return Cache[990] ?? DecodeAt(990, 33072, 5);
        }
        public static string GetString991()
        {
            return Cache[991] ?? DecodeAt(991, 33077, 10);
        }
        public static string GetString992()
        {
            return Cache[992] ?? DecodeAt(992, 33087, 6);
        }
        public static string GetString993()
        {
            return Cache[993] ?? DecodeAt(993, 33093, 7);
        }
        public static string GetString994()
        {
            return Cache[994] ?? DecodeAt(994, 33100, 5);
        }
        public static string GetString995()
        {
            return Cache[995] ?? DecodeAt(995, 33105, 12);
        }
        public static string GetString996()
        {
            // This span has 128 units and runs from 33117 to 33245.
            return Cache[996] ?? DecodeAt(996, 33117, 128);
        }
        public static string GetString997()
        {
            return Cache[997] ?? DecodeAt(997, 33245, 19);
        }
        public static string GetString998()
        {
            return Cache[998] ?? DecodeAt(998, 33264, 22);
        }
        public static string GetString999()
        {
            return Cache[999] ?? DecodeAt(999, 33286, 17);
        }
        public static string GetString1000()
        {
            // Ids with four digits use the same layout: 33303 + 38 = 33341, which is entry 1001's
            // start.
            return Cache[1000] ?? DecodeAt(1000, 33303, 38);
        }
        public static string GetString1001()
        {
            return Cache[1001] ?? DecodeAt(1001, 33341, 75);
        }
        public static string GetString1002()
        {
            return Cache[1002] ?? DecodeAt(1002, 33416, 9);
        }
        public static string GetString1003()
        {
            return Cache[1003] ?? DecodeAt(1003, 33425, 10);
        }
        public static string GetString1004()
        {
            return Cache[1004] ?? DecodeAt(1004, 33435, 93);
        }
        public static string GetString1005()
        {
            return Cache[1005] ?? DecodeAt(1005, 33528, 75);
        }
        public static string GetString1006()
        {
            return Cache[1006] ?? DecodeAt(1006, 33603, 8);
        }
        public static string GetString1007()
        {
            return Cache[1007] ?? DecodeAt(1007, 33611, 99);
        }
        public static string GetString1008()
        {
            return Cache[1008] ?? DecodeAt(1008, 33710, 9);
        }
        public static string GetString1009()
        {
            return Cache[1009] ?? DecodeAt(1009, 33719, 85);
        }
        public static string GetString1010()
        {
            return Cache[1010] ?? DecodeAt(1010, 33804, 16);
        }
        public static string GetString1011()
        {
            return Cache[1011] ?? DecodeAt(1011, 33820, 18);
        }
        public static string GetString1012()
        {
            return Cache[1012] ?? DecodeAt(1012, 33838, 15);
        }
        public static string GetString1013()
        {
            return Cache[1013] ?? DecodeAt(1013, 33853, 90);
        }
        public static string GetString1014()
        {
            return Cache[1014] ?? DecodeAt(1014, 33943, 25);
        }
        public static string GetString1015()
        {
            return Cache[1015] ?? DecodeAt(1015, 33968, 18);
        }
        public static string GetString1016()
        {
            return Cache[1016] ?? DecodeAt(1016, 33986, 63);
        }
        public static string GetString1017()
        {
            return Cache[1017] ?? DecodeAt(1017, 34049, 7);
        }
        public static string GetString1018()
        {
            return Cache[1018] ?? DecodeAt(1018, 34056, 5);
        }
        public static string GetString1019()
        {
            return Cache[1019] ?? DecodeAt(1019, 34061, 6);
        }
        public static string GetString1020()
        {
            return Cache[1020] ?? DecodeAt(1020, 34067, 67);
        }
        public static string GetString1021()
        {
            return Cache[1021] ?? DecodeAt(1021, 34134, 13);
        }
        public static string GetString1022()
        {
            return Cache[1022] ?? DecodeAt(1022, 34147, 5);
        }
        public static string GetString1023()
        {
            return Cache[1023] ?? DecodeAt(1023, 34152, 13);
        }
        public static string GetString1024()
        {
            return Cache[1024] ?? DecodeAt(1024, 34165, 23);
        }
        public static string GetString1025()
        {
            return Cache[1025] ?? DecodeAt(1025, 34188, 18);
        }
        public static string GetString1026()
        {
            return Cache[1026] ?? DecodeAt(1026, 34206, 37);
        }
        public static string GetString1027()
        {
            return Cache[1027] ?? DecodeAt(1027, 34243, 9);
        }
        public static string GetString1028()
        {
            return Cache[1028] ?? DecodeAt(1028, 34252, 63);
        }
        public static string GetString1029()
        {
            return Cache[1029] ?? DecodeAt(1029, 34315, 6);
        }
        public static string GetString1030()
        {
            return Cache[1030] ?? DecodeAt(1030, 34321, 9);
        }
        public static string GetString1031()
        {
            return Cache[1031] ?? DecodeAt(1031, 34330, 10);
        }
        public static string GetString1032()
        {
            return Cache[1032] ?? DecodeAt(1032, 34340, 11);
        }
        public static string GetString1033()
        {
            return Cache[1033] ?? DecodeAt(1033, 34351, 9);
        }
        public static string GetString1034()
        {
            return Cache[1034] ?? DecodeAt(1034, 34360, 10);
        }
        public static string GetString1035()
        {
            return Cache[1035] ?? DecodeAt(1035, 34370, 7);
        }
        public static string GetString1036()
        {
            // This span has 118 units and runs from 34377 to 34495.
            return Cache[1036] ?? DecodeAt(1036, 34377, 118);
        }
        public static string GetString1037()
        {
            return Cache[1037] ?? DecodeAt(1037, 34495, 48);
        }
        public static string GetString1038()
        {
            // This is a 3-unit span, 34543 to 34546.
            return Cache[1038] ?? DecodeAt(1038, 34543, 3);
        }
        public static string GetString1039()
        {
            return Cache[1039] ?? DecodeAt(1039, 34546, 75);
        }
        public static string GetString1040()
        {
            return Cache[1040] ?? DecodeAt(1040, 34621, 11);
        }
        public static string GetString1041()
        {
            return Cache[1041] ?? DecodeAt(1041, 34632, 52);
        }
        public static string GetString1042()
        {
            return Cache[1042] ?? DecodeAt(1042, 34684, 68);
        }
        public static string GetString1043()
        {
            return Cache[1043] ?? DecodeAt(1043, 34752, 76);
        }
        public static string GetString1044()
        {
            return Cache[1044] ?? DecodeAt(1044, 34828, 90);
        }
        public static string GetString1045()
        {
            return Cache[1045] ?? DecodeAt(1045, 34918, 43);
        }
        public static string GetString1046()
        {
            return Cache[1046] ?? DecodeAt(1046, 34961, 92);
        }
        public static string GetString1047()
        {
            // This span has 101 units and runs from 35053 to 35154.
            return Cache[1047] ?? DecodeAt(1047, 35053, 101);
        }
        public static string GetString1048()
        {
            return Cache[1048] ?? DecodeAt(1048, 35154, 34);
        }
        public static string GetString1049()
        {
            return Cache[1049] ?? DecodeAt(1049, 35188, 35);
        }
        public static string GetString1050()
        {
            return Cache[1050] ?? DecodeAt(1050, 35223, 55);
        }
        public static string GetString1051()
        {
            return Cache[1051] ?? DecodeAt(1051, 35278, 31);
        }
        public static string GetString1052()
        {
            return Cache[1052] ?? DecodeAt(1052, 35309, 25);
        }
        public static string GetString1053()
        {
            return Cache[1053] ?? DecodeAt(1053, 35334, 18);
        }
        public static string GetString1054()
        {
            return Cache[1054] ?? DecodeAt(1054, 35352, 26);
        }
        public static string GetString1055()
        {
            return Cache[1055] ?? DecodeAt(1055, 35378, 53);
        }
        public static string GetString1056()
        {
            return Cache[1056] ?? DecodeAt(1056, 35431, 9);
        }
        public static string GetString1057()
        {
            return Cache[1057] ?? DecodeAt(1057, 35440, 11);
        }
        public static string GetString1058()
        {
            return Cache[1058] ?? DecodeAt(1058, 35451, 16);
        }
        public static string GetString1059()
        {
            return Cache[1059] ?? DecodeAt(1059, 35467, 17);
        }
        public static string GetString1060()
        {
            return Cache[1060] ?? DecodeAt(1060, 35484, 43);
        }
        public static string GetString1061()
        {
            return Cache[1061] ?? DecodeAt(1061, 35527, 5);
        }
        public static string GetString1062()
        {
            return Cache[1062] ?? DecodeAt(1062, 35532, 61);
        }
        public static string GetString1063()
        {
            return Cache[1063] ?? DecodeAt(1063, 35593, 42);
        }
        public static string GetString1064()
        {
            return Cache[1064] ?? DecodeAt(1064, 35635, 29);
        }
        public static string GetString1065()
        {
            return Cache[1065] ?? DecodeAt(1065, 35664, 24);
        }
        public static string GetString1066()
        {
            return Cache[1066] ?? DecodeAt(1066, 35688, 14);
        }
        public static string GetString1067()
        {
            return Cache[1067] ?? DecodeAt(1067, 35702, 11);
        }
        public static string GetString1068()
        {
            return Cache[1068] ?? DecodeAt(1068, 35713, 12);
        }
        public static string GetString1069()
        {
            return Cache[1069] ?? DecodeAt(1069, 35725, 81);
        }
        public static string GetString1070()
        {
            return Cache[1070] ?? DecodeAt(1070, 35806, 57);
        }
        public static string GetString1071()
        {
            return Cache[1071] ?? DecodeAt(1071, 35863, 33);
        }
        public static string GetString1072()
        {
            return Cache[1072] ?? DecodeAt(1072, 35896, 23);
        }
        public static string GetString1073()
        {
            return Cache[1073] ?? DecodeAt(1073, 35919, 17);
        }
        public static string GetString1074()
        {
            return Cache[1074] ?? DecodeAt(1074, 35936, 48);
        }
        public static string GetString1075()
        {
            return Cache[1075] ?? DecodeAt(1075, 35984, 21);
        }
        public static string GetString1076()
        {
            return Cache[1076] ?? DecodeAt(1076, 36005, 11);
        }
        public static string GetString1077()
        {
            return Cache[1077] ?? DecodeAt(1077, 36016, 26);
        }
        public static string GetString1078()
        {
            return Cache[1078] ?? DecodeAt(1078, 36042, 9);
        }
        public static string GetString1079()
        {
            return Cache[1079] ?? DecodeAt(1079, 36051, 11);
        }
        public static string GetString1080()
        {
            return Cache[1080] ?? DecodeAt(1080, 36062, 14);
        }
        public static string GetString1081()
        {
            return Cache[1081] ?? DecodeAt(1081, 36076, 10);
        }
        public static string GetString1082()
        {
            return Cache[1082] ?? DecodeAt(1082, 36086, 44);
        }
        public static string GetString1083()
        {
            return Cache[1083] ?? DecodeAt(1083, 36130, 7);
        }
        public static string GetString1084()
        {
            return Cache[1084] ?? DecodeAt(1084, 36137, 10);
        }
        public static string GetString1085()
        {
            return Cache[1085] ?? DecodeAt(1085, 36147, 20);
        }
        public static string GetString1086()
        {
            return Cache[1086] ?? DecodeAt(1086, 36167, 17);
        }
        public static string GetString1087()
        {
            return Cache[1087] ?? DecodeAt(1087, 36184, 41);
        }
        public static string GetString1088()
        {
            return Cache[1088] ?? DecodeAt(1088, 36225, 8);
        }
        public static string GetString1089()
        {
            return Cache[1089] ?? DecodeAt(1089, 36233, 11);
        }
        public static string GetString1090()
        {
            return Cache[1090] ?? DecodeAt(1090, 36244, 47);
        }
        public static string GetString1091()
        {
            return Cache[1091] ?? DecodeAt(1091, 36291, 7);
        }
        public static string GetString1092()
        {
            return Cache[1092] ?? DecodeAt(1092, 36298, 12);
        }
        public static string GetString1093()
        {
            return Cache[1093] ?? DecodeAt(1093, 36310, 8);
        }
        public static string GetString1094()
        {
            return Cache[1094] ?? DecodeAt(1094, 36318, 42);
        }
        public static string GetString1095()
        {
            return Cache[1095] ?? DecodeAt(1095, 36360, 14);
        }
        public static string GetString1096()
        {
            return Cache[1096] ?? DecodeAt(1096, 36374, 29);
        }
        public static string GetString1097()
        {
            return Cache[1097] ?? DecodeAt(1097, 36403, 19);
        }
        public static string GetString1098()
        {
            return Cache[1098] ?? DecodeAt(1098, 36422, 10);
        }
        public static string GetString1099()
        {
            return Cache[1099] ?? DecodeAt(1099, 36432, 25);
        }
        public static string GetString1100()
        {
            return Cache[1100] ?? DecodeAt(1100, 36457, 10);
        }
        public static string GetString1101()
        {
            return Cache[1101] ?? DecodeAt(1101, 36467, 13);
        }
        public static string GetString1102()
        {
            return Cache[1102] ?? DecodeAt(1102, 36480, 9);
        }
        public static string GetString1103()
        {
            return Cache[1103] ?? DecodeAt(1103, 36489, 10);
        }
        public static string GetString1104()
        {
            return Cache[1104] ?? DecodeAt(1104, 36499, 45);
        }
        public static string GetString1105()
        {
            return Cache[1105] ?? DecodeAt(1105, 36544, 11);
        }
        public static string GetString1106()
        {
            return Cache[1106] ?? DecodeAt(1106, 36555, 7);
        }
        public static string GetString1107()
        {
            return Cache[1107] ?? DecodeAt(1107, 36562, 22);
        }
        public static string GetString1108()
        {
            return Cache[1108] ?? DecodeAt(1108, 36584, 26);
        }
        public static string GetString1109()
        {
            return Cache[1109] ?? DecodeAt(1109, 36610, 13);
        }
        public static string GetString1110()
        {
            return Cache[1110] ?? DecodeAt(1110, 36623, 58);
        }
        public static string GetString1111()
        {
            return Cache[1111] ?? DecodeAt(1111, 36681, 10);
        }
        public static string GetString1112()
        {
            return Cache[1112] ?? DecodeAt(1112, 36691, 14);
        }
        public static string GetString1113()
        {
            return Cache[1113] ?? DecodeAt(1113, 36705, 14);
        }
        public static string GetString1114()
        {
            return Cache[1114] ?? DecodeAt(1114, 36719, 59);
        }
        public static string GetString1115()
        {
            return Cache[1115] ?? DecodeAt(1115, 36778, 16);
        }
        public static string GetString1116()
        {
            // This is the last entry in this part of the table. It ends at 36836, because 36794 +
            // 42 = 36836. A new entry added after it would start at that offset.
            return Cache[1116] ?? DecodeAt(1116, 36794, 42);
        }
    }
}
