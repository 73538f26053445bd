/*
 * Serves numbered text entries from one shared UTF-8 byte array, decoding an entry the first time
 * it is requested and keeping the result in a parallel string cache. Each getter reads its own
 * slot of Cache and, when that slot is still null, calls DecodeAt with the same slot number plus a
 * fixed byte offset and byte length into encodedText. DecodeAt decodes those bytes, stores the
 * string in the slot and returns it, so later calls get the stored string without decoding again.
 * The getters come in several spellings (a ?? expression, a one-line body and an explicit null
 * test), but all take that same path. Both static arrays must be assigned before any getter runs,
 * with room for slot 1621 and for bytes up to offset 50738. The first three entries, for instance,
 * cover bytes 0..15, 16..19 and 20..24, packed end to end.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace App.Strings{
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class StringTable{
 /// <summary>
 /// Holds the UTF-8 bytes of all entries one after another; a getter only ever names a start offset
 /// and a byte count inside it. Counts are in bytes, not characters, so an entry with multi-byte
 /// characters decodes to fewer characters than its count. The array must be non-null and at least
 /// 50739 bytes long before the highest range, 50727 plus 12 bytes, can be read.
 /// </summary>
 internal static byte[] encodedText;
/// <summary>
/// Slot i holds the decoded text of entry i once it has been produced and null before that; null is
/// the only "not yet decoded" marker the getters test. Getters index the array directly. If it is
/// unassigned, any getter throws NullReferenceException. If it has fewer than 1622 slots, the
/// getters whose index falls past its end throw IndexOutOfRangeException.
/// </summary>
internal static string[] Cache;
/// <summary>
/// Decodes one entry and fills its cache slot; each getter calls it with three literals: its own
/// slot number, where its bytes begin and how many there are. The result is never null, because
/// GetString always returns a string, so a filled slot never looks empty again. Decoding happens
/// before the store, so when the byte range is out of bounds the exception escapes, the slot stays
/// null and the next call simply tries again.
/// </summary>
private static string DecodeAt(int index,int offset,int length){
 // Encoding.UTF8 puts U+FFFD in place of byte sequences that are not valid UTF-8 instead of
 // throwing, so a range that cuts a multi-byte character in half still decodes, only with changed
 // text at the cut. The range must satisfy offset >= 0, length >= 0 and offset + length <=
 // encodedText.Length; otherwise ArgumentOutOfRangeException is thrown, and a null array throws
 // ArgumentNullException.
 var text=Encoding.UTF8.GetString(encodedText, offset, length);
 // This store is what makes later calls cheap: without it every call would decode again. No lock
 // is taken, so two threads that miss at the same moment each decode and each store an equal
 // string, and the later store replaces the earlier one. A reference write is atomic, so a reader
 // sees either null or a whole string, never a partial one.
 Cache[index]=text;
// Returns the local result rather than reading the slot again, so the caller gets the text its own
// call decoded even if another thread stored an equal string in the slot in between.
return text;
}

/// <summary>
/// Getters of this shape rely on ??: a non-null slot is returned at once, and DecodeAt runs only
/// when the slot is null; its return value is both the answer and the newly cached entry. Only the
/// three constants change from one getter to the next, so adding an entry means choosing a fresh
/// slot and a byte range that no other entry uses.
/// </summary>
public static  string GetString0()
{
// Entry 0 is bytes 0 through 15. The slot number, 0, appears both in the read and in the DecodeAt
// call, and the two must match. If they differed, the text would be stored in another entry's
// slot, and this getter would find its own slot null and decode on every call.
return Cache[0] ?? DecodeAt(0,0,16);
}
public static  string GetString1()
{
// Entry 1 starts at 16, exactly where entry 0's 16 bytes end, and spans 16..19. Growing or
// shrinking one range without moving every later offset by the same amount would make neighbouring
// entries overlap or leave bytes unread.
return Cache[1] ?? DecodeAt(1,16,4);
}

public static  string GetString2()
{
// 20 = 16 + 4, so entry 2 follows entry 1 directly; its 5 bytes cover 20..24, and entry 3 begins
// at 25.
return Cache[2] ?? DecodeAt(2,20,5);
}
public static  string GetString3()
{
// Bytes 25..27; 25 + 3 = 28 is where the next entry starts, so the sum of offset and length is
// always the place to look for the neighbour.
return Cache[3] ?? DecodeAt(3,25,3);
}
public static  string GetString4()
{
// A one-byte range always decodes to exactly one character: the byte's own character when it is
// below 0x80, and the replacement character otherwise. Offset 28 follows entry 3's three bytes.
return Cache[4] ?? DecodeAt(4,28,1);
}
public static  string GetString5()
{
// Entry 5 spans 29..31 and continues right after the single byte at 28, so entry 6 begins at 32.
return Cache[5] ?? DecodeAt(5,29,3);
}
public static  string GetString6()
{
// Six bytes from 32 end at 37, and 38 is where entry 7 starts.
return Cache[6] ?? DecodeAt(6,32,6);
}
public static  string GetString7()
{
// 36 bytes from 38 run to 73, so entry 8 starts at 74. The decoded string has at most 36
// characters, and fewer when valid multi-byte sequences occur, since two to four bytes then make
// one or two characters.
return Cache[7] ?? DecodeAt(7,38,36);
}
public static  string GetString8()
{
// Bytes 74..80; 74 + 7 = 81 is the single byte read by the next getter.
return Cache[8] ?? DecodeAt(8,74,7);
}
public static  string GetString9()
{
// Another single-byte entry, at 81, placed between entry 8 (74..80) and entry 10, which starts at
// 82.
return Cache[9] ?? DecodeAt(9,81,1);
}
public static  string GetString10()
{
// 82 + 10 = 92, which is the start of entry 11.
return Cache[10] ?? DecodeAt(10,82,10);
}
public static  string GetString11()
{
// Bytes 92..125. If encodedText held fewer than 126 bytes, this call would throw, and slot 11
// would stay null so that a later call retries the decode.
return Cache[11] ?? DecodeAt(11,92,34);
}
public static  string GetString12()
{
// 126 = 92 + 34. These 36 bytes end at 161, and entry 13 starts at 162.
return Cache[12] ?? DecodeAt(12,126,36);
}
public static  string GetString13()
{
// 54 bytes from 162 end at 215, and entry 14 picks up at 216. Only these 54 bytes are decoded, not
// the whole array, so a long table costs nothing until an entry is used.
return Cache[13] ?? DecodeAt(13,162,54);
}
public static  string GetString14()
{
// Four bytes, 216..219, directly before entry 15's 60-byte range at 220.
return Cache[14] ?? DecodeAt(14,216,4);
}
public static  string GetString15()
{
// 60 bytes, 220..279; 280 begins entry 16.
return Cache[15] ?? DecodeAt(15,220,60);
}
public static  string GetString16()
{
return Cache[16] ?? DecodeAt(16,280,9);
}
public static  string GetString17()
{
// A single byte at 289, after entry 16's nine bytes from 280; entry 18 follows at 290.
return Cache[17] ?? DecodeAt(17,289,1);
}
public static  string GetString18()
{
// Bytes 290..292; 290 + 3 = 293, where entry 19 begins.
return Cache[18] ?? DecodeAt(18,290,3);
}
public static  string GetString19()
{
// 293 + 8 = 301, which is the start of entry 20.
return Cache[19] ?? DecodeAt(19,293,8);
}
public static  string GetString20()
{
// Entries 20 and 21 both take 9 bytes, 301..309 and 310..318. Equal lengths say nothing about
// equal text, because each getter reads its own bytes and fills its own slot.
return Cache[20] ?? DecodeAt(20,301,9);
}
public static  string GetString21()
{
return Cache[21] ?? DecodeAt(21,310,9);
}
public static  string GetString22()
{
// Entries 22 and 23 again share a length of 12, covering 319..330 and 331..342; entry 24 then
// starts at 343.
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
// 26 bytes from 356; 356 + 26 = 382, which is where entry 26 begins.
return Cache[25] ?? DecodeAt(25,356,26);
}
public static  string GetString26()
{
// 43 bytes, 382..424, so entry 27 starts at 425.
return Cache[26] ?? DecodeAt(26,382,43);
}
public static  string GetString27()
{
// 40 bytes, 425..464; after the first successful call, slot 27 returns the same string instance on
// every later call.
return Cache[27] ?? DecodeAt(27,425,40);
}
public static  string GetString28()
{
// 465 + 35 = 500, the first byte of entry 29.
return Cache[28] ?? DecodeAt(28,465,35);
}
public static  string GetString29()
{
return Cache[29] ?? DecodeAt(29,500,22);
}
public static  string GetString30()
{
// Entry 30 is the single byte at 522, between entry 29 (500..521) and entry 31 (from 523).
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
// 48 bytes, 574..621; entry 36 starts at 622.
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
// A single byte at 658. After the first call, slot 38 keeps the one-character string, and
// encodedText is not read again for it.
return Cache[38] ?? DecodeAt(38,658,1);
}
public static  string GetString39()
{
return Cache[39] ?? DecodeAt(39,659,14);
}
public static  string GetString40()
{
// Seven bytes, 673..679, following entry 39's 14 bytes from 659.
return Cache[40] ?? DecodeAt(40,673,7);
}
public static  string GetString41()
{
// Nine bytes from 680 end at 688, leaving 689 for entry 42.
return Cache[41] ?? DecodeAt(41,680,9);
}
public static  string GetString42()
{
// A single byte at 689; 690 starts entry 43.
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
// Four bytes, 704..707; entry 46 begins at 708.
return Cache[45] ?? DecodeAt(45,704,4);
}
public static  string GetString46()
{
// 14 bytes from 708 end at 721; entry 47 starts at 722.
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
// 125 bytes from 742 end at 866, and entry 50 starts at 867. The string has at most 125 characters
// and is shorter if valid multi-byte sequences appear in the range.
return Cache[49] ?? DecodeAt(49,742,125);
}
public static  string GetString50()
{
// 867 + 99 = 966, the start of entry 51.
return Cache[50] ?? DecodeAt(50,867,99);
}
public static  string GetString51()
{
return Cache[51] ?? DecodeAt(51,966,6);
}
public static  string GetString52()
{
// 19 bytes, 972..990; 991 begins entry 53.
return Cache[52] ?? DecodeAt(52,972,19);
}
public static  string GetString53()
{
return Cache[53] ?? DecodeAt(53,991,6);
}
public static  string GetString54()
{
// 997 + 39 = 1036, where entry 55 starts.
return Cache[54] ?? DecodeAt(54,997,39);
}
public static  string GetString55()
{
return Cache[55] ?? DecodeAt(55,1036,11);
}
public static  string GetString56()
{
// A single byte at 1047, wedged between entry 55 (1036..1046) and entry 57 at 1048.
return Cache[56] ?? DecodeAt(56,1047,1);
}
public static  string GetString57()
{
// Entries 57 and 58 take two bytes each, 1048..1049 and 1050..1051. A two-byte range yields one
// character if it holds one valid two-byte sequence, and two characters otherwise.
return Cache[57] ?? DecodeAt(57,1048,2);
}
public static  string GetString58()
{
return Cache[58] ?? DecodeAt(58,1050,2);
}
public static  string GetString59()
{
// Five bytes, 1052..1056; the next range opens at 1057.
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
// Four bytes, 1073..1076, directly after entry 62's four bytes at 1069.
return Cache[63] ?? DecodeAt(63,1073,4);
}
public static  string GetString64()
{
return Cache[64] ?? DecodeAt(64,1077,15);
}
public static  string GetString65()
{
// 1092 + 46 = 1138, the start of entry 66.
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
// 47 bytes from 1150 end at 1196; entry 69 begins at 1197.
return Cache[68] ?? DecodeAt(68,1150,47);
}
public static  string GetString69()
{
// 101 bytes, 1197..1297, giving a string of at most 101 characters; entry 70 is the single byte at
// 1298.
return Cache[69] ?? DecodeAt(69,1197,101);
}
public static  string GetString70()
{
// Entries 70 and 71 are single bytes at 1298 and 1299, so each decodes to exactly one character.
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
// The single byte at 1311, between entry 72 (1300..1310) and entry 74, which starts at 1312.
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
// 1356 + 32 = 1388, the first byte of entry 78.
return Cache[77] ?? DecodeAt(77,1356,32);
}
public static  string GetString78()
{
// Three bytes, 1388..1390; entry 79 picks up at 1391.
return Cache[78] ?? DecodeAt(78,1388,3);
}
public static  string GetString79()
{
// 1391 + 35 = 1426.
return Cache[79] ?? DecodeAt(79,1391,35);
}
public static  string GetString80()
{
// 33 bytes, 1426..1458; entry 81 begins at 1459.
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
// 53 bytes, 1499..1551; entry 86 starts at 1552.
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
// 1573 + 27 = 1600, the start of entry 89.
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
// 54 bytes from 1694 end at 1747; entry 99 begins at 1748.
return Cache[98] ?? DecodeAt(98,1694,54);
}
public static  string GetString99()
{
// 137 bytes, 1748..1884, the longest range so far. It is still decoded only on the first call that
// reaches it.
return Cache[99] ?? DecodeAt(99,1748,137);
}
public static  string GetString100()
{
// 32 bytes, 1885..1916; 1917 starts entry 101.
return Cache[100] ?? DecodeAt(100,1885,32);
}
public static  string GetString101()
{
// Three bytes, 1917..1919.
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
// Twelve bytes, 1985..1996; entry 111 follows at 1997.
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
// 2043 + 34 = 2077, where entry 118 begins.
return Cache[117] ?? DecodeAt(117,2043,34);
}
public static  string GetString118()
{
// 23 bytes, 2077..2099.
return Cache[118] ?? DecodeAt(118,2077,23);
}
public static  string GetString119()
{
// 33 bytes from 2100 end at 2132; entry 120 starts at 2133.
return Cache[119] ?? DecodeAt(119,2100,33);
}
public static  string GetString120()
{
// 2133 + 28 = 2161.
return Cache[120] ?? DecodeAt(120,2133,28);
}
public static  string GetString121()
{
// 39 bytes, 2161..2199; 2200 is entry 122's offset.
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
// Entries 126 to 131 alternate between 22 and 15 bytes: 2258..2279, 2280..2294, 2295..2316,
// 2317..2331, 2332..2353 and 2354..2368. The ranges are still separate, so the repeated lengths do
// not make the texts equal.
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
// 15 bytes, 2369..2383; entry 133 starts at 2384.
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
// Entries 140 and 141 both take 25 bytes, 2512..2536 and 2537..2561.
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
// 2618 + 36 = 2654, the start of entry 146.
return Cache[145] ?? DecodeAt(145,2618,36);
}
public static  string GetString146()
{
return Cache[146] ?? DecodeAt(146,2654,7);
}
public static  string GetString147()
{
// Two bytes, 2661..2662; entry 148 begins at 2663.
return Cache[147] ?? DecodeAt(147,2661,2);
}
public static  string GetString148()
{
return Cache[148] ?? DecodeAt(148,2663,20);
}
public static  string GetString149()
{
// 30 bytes, 2683..2712.
return Cache[149] ?? DecodeAt(149,2683,30);
}
public static  string GetString150()
{
// 39 bytes from 2713 end at 2751; entry 151 is the two bytes at 2752.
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
// 2770 + 45 = 2815.
return Cache[154] ?? DecodeAt(154,2770,45);
}
public static  string GetString155()
{
// 50 bytes, 2815..2864; 2865 starts entry 156.
return Cache[155] ?? DecodeAt(155,2815,50);
}
public static  string GetString156()
{
return Cache[156] ?? DecodeAt(156,2865,27);
}
public static  string GetString157()
{
// 37 bytes, 2892..2928; entry 158 is three bytes from 2929.
return Cache[157] ?? DecodeAt(157,2892,37);
}
public static  string GetString158()
{
// Bytes 2929..2931.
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
// 42 bytes, 3002..3043; 3044 begins entry 163.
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
// 3060 + 40 = 3100.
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
// 41 bytes, 3118..3158; entry 171 starts at 3159.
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
// 42 bytes from 3239 end at 3280; entry 177 begins at 3281.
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
// 49 bytes, 3331..3379.
return Cache[184] ?? DecodeAt(184,3331,49);
}
public static  string GetString185()
{
// 3380 + 52 = 3432, the start of entry 186.
return Cache[185] ?? DecodeAt(185,3380,52);
}
public static  string GetString186()
{
// 59 bytes, 3432..3490; 3491 opens entry 187.
return Cache[186] ?? DecodeAt(186,3432,59);
}
public static  string GetString187()
{
// 55 bytes, 3491..3545.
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
// 56 bytes from 3693 end at 3748; entry 194 begins at 3749.
return Cache[193] ?? DecodeAt(193,3693,56);
}
public static  string GetString194()
{
// 3749 + 74 = 3823.
return Cache[194] ?? DecodeAt(194,3749,74);
}
public static  string GetString195()
{
// 87 bytes, 3823..3909; entry 196 starts at 3910.
return Cache[195] ?? DecodeAt(195,3823,87);
}
public static  string GetString196()
{
return Cache[196] ?? DecodeAt(196,3910,55);
}
public static  string GetString197()
{
// 40 bytes, 3965..4004, so the next entry would begin at 4005.
return Cache[197] ?? DecodeAt(197,3965,40);
}
public static  string GetString198()
{
// Length 0: GetString reads no bytes and returns an empty string, which is non-null, so it is
// cached and later calls return it directly. The offset still has to lie within the array, since
// an offset past the end throws even with a zero length.
return Cache[198] ?? DecodeAt(198,4005,0);
}
public static  string GetString199()
{
// Entry 199 starts at 4005, the same offset as entry 198, because entry 198 takes 0 bytes; 4005 +
// 63 = 4068 is where entry 200 starts.
return Cache[199] ?? DecodeAt(199,4005,63);
}
public static  string GetString200()
{
// 63 bytes, 4068..4130, the same length as entry 199 but over different bytes.
return Cache[200] ?? DecodeAt(200,4068,63);
}
public static  string GetString201()
{
return Cache[201] ?? DecodeAt(201,4131,58);
}
public static  string GetString202()
{
// 4189 + 82 = 4271, the start of entry 203.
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
// 53 bytes, 4286..4338; entry 207 begins at 4339.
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
// 61 bytes, 4451..4511.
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
// 4649 + 38 = 4687.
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
// 40 bytes from 4772 end at 4811; 4812 opens entry 235.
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
// 37 bytes, 4942..4978.
return Cache[245] ?? DecodeAt(245,4942,37);
}
public static  string GetString246()
{
// 4979 + 34 = 5013, the start of entry 247.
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
// 32 bytes, 5085..5116.
return Cache[252] ?? DecodeAt(252,5085,32);
}
public static  string GetString253()
{
// 34 bytes from 5117 end at 5150; entry 254 begins at 5151.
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
// 48 bytes, 5317..5364.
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
// A single byte at 5411, between entry 267 (5378..5410) and entry 269 at 5412.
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
// Entries 271, 272 and 273 take four bytes each: 5430..5433, 5434..5437 and 5438..5441.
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
// Entries 279 and 280 are both 58 bytes long, 5556..5613 and 5614..5671; each fills only its own
// slot.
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
// Entries 284 and 285 are both 48 bytes: 5726..5773 and 5774..5821.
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
// Two bytes, 6081..6082.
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
// 6127 + 46 = 6173.
return Cache[300] ?? DecodeAt(300,6127,46);
}
public static  string GetString301()
{
return Cache[301] ?? DecodeAt(301,6173,52);
}
public static  string GetString302()
{
// 65 bytes, 6225..6289; entry 303 starts at 6290.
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
// 71 bytes from 6372 end at 6442.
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
// 87 bytes, 6477..6563, directly followed by entry 309 at 6564.
return Cache[308] ?? DecodeAt(308,6477,87);
}
public static  string GetString309()
{
// 6564 + 100 = 6664, so this entry covers 6564..6663.
return Cache[309] ?? DecodeAt(309,6564,100);
}
public static  string GetString310()
{
return Cache[310] ?? DecodeAt(310,6664,27);
}
public static  string GetString311()
{
// 74 bytes, 6691..6764.
return Cache[311] ?? DecodeAt(311,6691,74);
}
public static  string GetString312()
{
// 68 bytes from 6765 end at 6832.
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
// 6934 + 78 = 7012.
return Cache[315] ?? DecodeAt(315,6934,78);
}
public static  string GetString316()
{
// 68 bytes, 7012..7079, the same length as entry 312 but a different range.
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
// 56 bytes, 7274..7329.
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
// 113 bytes, 7594..7706; entry 332 begins at 7707.
return Cache[331] ?? DecodeAt(331,7594,113);
}
public static  string GetString332()
{
// 7707 + 126 = 7833, so this range covers 7707..7832.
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
// 69 bytes, 8247..8315.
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
// 66 bytes from 8685 end at 8750.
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
// 9218 + 83 = 9301.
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
// 78 bytes, 9445..9522.
return Cache[368] ?? DecodeAt(368,9445,78);
}
public static  string GetString369()
{
return Cache[369] ?? DecodeAt(369,9523,66);
}
public static  string GetString370()
{
// 76 bytes, 9589..9664.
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
// 77 bytes from 9761 end at 9837.
return Cache[373] ?? DecodeAt(373,9761,77);
}
public static  string GetString374()
{
// 43 bytes, 9838..9880, so the next getter has to start at 9881.
return Cache[374] ?? DecodeAt(374,9838,43);
}

		/// <summary>
		/// The name changes here, but the body is the same lazy lookup: read slot 375 and decode
		/// only when it is null.
		/// </summary>
		public static string ResourceString375()
		{
			// 57 bytes, 9881..9937, placed right after entry 374's range.
			return Cache[375] ?? DecodeAt(375, 9881, 57);
		}

		public static string ResourceString376()
		{
			return Cache[376] ?? DecodeAt(376, 9938, 55);
		}

		public static string ResourceString377()
		{
			return Cache[377] ?? DecodeAt(377, 9993, 44);
		}

		public static string ResourceString378()
		{
			return Cache[378] ?? DecodeAt(378, 10037, 58);
		}

		public static string ResourceString379()
		{
			return Cache[379] ?? DecodeAt(379, 10095, 56);
		}

		public static string ResourceString380()
		{
			// 18 bytes, 10151..10168.
			return Cache[380] ?? DecodeAt(380, 10151, 18);
		}

		public static string ResourceString381()
		{
			return Cache[381] ?? DecodeAt(381, 10169, 17);
		}

		public static string ResourceString382()
		{
			return Cache[382] ?? DecodeAt(382, 10186, 17);
		}

		public static string ResourceString383()
		{
			return Cache[383] ?? DecodeAt(383, 10203, 8);
		}

		public static string ResourceString384()
		{
			return Cache[384] ?? DecodeAt(384, 10211, 32);
		}

		public static string ResourceString385()
		{
			return Cache[385] ?? DecodeAt(385, 10243, 47);
		}

		public static string ResourceString386()
		{
			return Cache[386] ?? DecodeAt(386, 10290, 21);
		}

		public static string ResourceString387()
		{
			// 10311 + 65 = 10376.
			return Cache[387] ?? DecodeAt(387, 10311, 65);
		}

		public static string ResourceString388()
		{
			return Cache[388] ?? DecodeAt(388, 10376, 42);
		}

		public static string ResourceString389()
		{
			return Cache[389] ?? DecodeAt(389, 10418, 55);
		}

		public static string ResourceString390()
		{
			return Cache[390] ?? DecodeAt(390, 10473, 10);
		}

		public static string ResourceString391()
		{
			return Cache[391] ?? DecodeAt(391, 10483, 17);
		}

		public static string ResourceString392()
		{
			return Cache[392] ?? DecodeAt(392, 10500, 12);
		}

		public static string ResourceString393()
		{
			return Cache[393] ?? DecodeAt(393, 10512, 19);
		}

		public static string ResourceString394()
		{
			return Cache[394] ?? DecodeAt(394, 10531, 16);
		}

		public static string ResourceString395()
		{
			return Cache[395] ?? DecodeAt(395, 10547, 20);
		}

		public static string ResourceString396()
		{
			// Four bytes, 10567..10570.
			return Cache[396] ?? DecodeAt(396, 10567, 4);
		}

		public static string ResourceString397()
		{
			return Cache[397] ?? DecodeAt(397, 10571, 10);
		}

		public static string ResourceString398()
		{
			return Cache[398] ?? DecodeAt(398, 10581, 11);
		}

		public static string ResourceString399()
		{
			return Cache[399] ?? DecodeAt(399, 10592, 19);
		}

		public static string ResourceString400()
		{
			return Cache[400] ?? DecodeAt(400, 10611, 16);
		}

		public static string ResourceString401()
		{
			// 36 bytes from 10627 end at 10662.
			return Cache[401] ?? DecodeAt(401, 10627, 36);
		}

		public static string ResourceString402()
		{
			return Cache[402] ?? DecodeAt(402, 10663, 30);
		}

		public static string ResourceString403()
		{
			// 44 bytes, 10693..10736.
			return Cache[403] ?? DecodeAt(403, 10693, 44);
		}

		public static string ResourceString404()
		{
			return Cache[404] ?? DecodeAt(404, 10737, 42);
		}

		public static string ResourceString405()
		{
			return Cache[405] ?? DecodeAt(405, 10779, 33);
		}

		public static string ResourceString406()
		{
			return Cache[406] ?? DecodeAt(406, 10812, 50);
		}

		public static string ResourceString407()
		{
			return Cache[407] ?? DecodeAt(407, 10862, 39);
		}

		public static string ResourceString408()
		{
			return Cache[408] ?? DecodeAt(408, 10901, 27);
		}

		public static string ResourceString409()
		{
			return Cache[409] ?? DecodeAt(409, 10928, 20);
		}

		public static string ResourceString410()
		{
			return Cache[410] ?? DecodeAt(410, 10948, 10);
		}

		public static string ResourceString411()
		{
			return Cache[411] ?? DecodeAt(411, 10958, 11);
		}

		public static string ResourceString412()
		{
			// 10969 + 48 = 11017.
			return Cache[412] ?? DecodeAt(412, 10969, 48);
		}

		public static string ResourceString413()
		{
			return Cache[413] ?? DecodeAt(413, 11017, 21);
		}

		public static string ResourceString414()
		{
			return Cache[414] ?? DecodeAt(414, 11038, 27);
		}

		public static string ResourceString415()
		{
			return Cache[415] ?? DecodeAt(415, 11065, 35);
		}

		public static string ResourceString416()
		{
			return Cache[416] ?? DecodeAt(416, 11100, 24);
		}

		public static string ResourceString417()
		{
			return Cache[417] ?? DecodeAt(417, 11124, 47);
		}

		public static string ResourceString418()
		{
			return Cache[418] ?? DecodeAt(418, 11171, 41);
		}

		public static string ResourceString419()
		{
			return Cache[419] ?? DecodeAt(419, 11212, 30);
		}

		public static string ResourceString420()
		{
			// 28 bytes, 11242..11269.
			return Cache[420] ?? DecodeAt(420, 11242, 28);
		}

		public static string ResourceString421()
		{
			return Cache[421] ?? DecodeAt(421, 11270, 25);
		}

		public static string ResourceString422()
		{
			return Cache[422] ?? DecodeAt(422, 11295, 12);
		}

		public static string ResourceString423()
		{
			return Cache[423] ?? DecodeAt(423, 11307, 33);
		}

		public static string ResourceString424()
		{
			return Cache[424] ?? DecodeAt(424, 11340, 10);
		}

		public static string ResourceString425()
		{
			return Cache[425] ?? DecodeAt(425, 11350, 46);
		}

		public static string ResourceString426()
		{
			return Cache[426] ?? DecodeAt(426, 11396, 33);
		}

		public static string ResourceString427()
		{
			// 62 bytes, 11429..11490.
			return Cache[427] ?? DecodeAt(427, 11429, 62);
		}

		public static string ResourceString428()
		{
			return Cache[428] ?? DecodeAt(428, 11491, 50);
		}

		public static string ResourceString429()
		{
			return Cache[429] ?? DecodeAt(429, 11541, 37);
		}

		public static string ResourceString430()
		{
			return Cache[430] ?? DecodeAt(430, 11578, 16);
		}

		public static string ResourceString431()
		{
			return Cache[431] ?? DecodeAt(431, 11594, 6);
		}

		public static string ResourceString432()
		{
			return Cache[432] ?? DecodeAt(432, 11600, 28);
		}

		public static string ResourceString433()
		{
			// Four bytes at 11628..11631.
			return Cache[433] ?? DecodeAt(433, 11628, 4);
		}

		public static string ResourceString434()
		{
			return Cache[434] ?? DecodeAt(434, 11632, 15);
		}

		public static string ResourceString435()
		{
			return Cache[435] ?? DecodeAt(435, 11647, 18);
		}

		public static string ResourceString436()
		{
			return Cache[436] ?? DecodeAt(436, 11665, 18);
		}

		public static string ResourceString437()
		{
			return Cache[437] ?? DecodeAt(437, 11683, 38);
		}

		public static string ResourceString438()
		{
			return Cache[438] ?? DecodeAt(438, 11721, 19);
		}

		public static string ResourceString439()
		{
			return Cache[439] ?? DecodeAt(439, 11740, 6);
		}

		public static string ResourceString440()
		{
			// 11746 + 50 = 11796.
			return Cache[440] ?? DecodeAt(440, 11746, 50);
		}

		public static string ResourceString441()
		{
			return Cache[441] ?? DecodeAt(441, 11796, 43);
		}

		public static string ResourceString442()
		{
			return Cache[442] ?? DecodeAt(442, 11839, 43);
		}

		public static string ResourceString443()
		{
			return Cache[443] ?? DecodeAt(443, 11882, 20);
		}

		public static string ResourceString444()
		{
			// Entries 444 and 445 are both 60 bytes: 11902..11961 and 11962..12021.
			return Cache[444] ?? DecodeAt(444, 11902, 60);
		}

		public static string ResourceString445()
		{
			return Cache[445] ?? DecodeAt(445, 11962, 60);
		}

		public static string ResourceString446()
		{
			// 130 bytes from 12022 end at 12151.
			return Cache[446] ?? DecodeAt(446, 12022, 130);
		}

		public static string ResourceString447()
		{
			return Cache[447] ?? DecodeAt(447, 12152, 33);
		}

		public static string ResourceString448()
		{
			return Cache[448] ?? DecodeAt(448, 12185, 52);
		}

		public static string ResourceString449()
		{
			return Cache[449] ?? DecodeAt(449, 12237, 33);
		}

		public static string ResourceString450()
		{
			return Cache[450] ?? DecodeAt(450, 12270, 33);
		}

		public static string ResourceString451()
		{
			// 87 bytes, 12303..12389.
			return Cache[451] ?? DecodeAt(451, 12303, 87);
		}

		public static string ResourceString452()
		{
			// 12390 + 311 = 12701. A range this long still costs one GetString call, and only on
			// the first request for slot 452.
			return Cache[452] ?? DecodeAt(452, 12390, 311);
		}

		public static string ResourceString453()
		{
			return Cache[453] ?? DecodeAt(453, 12701, 39);
		}

		public static string ResourceString454()
		{
			return Cache[454] ?? DecodeAt(454, 12740, 62);
		}

		public static string ResourceString455()
		{
			return Cache[455] ?? DecodeAt(455, 12802, 79);
		}

		public static string ResourceString456()
		{
			// 121 bytes, 12881..13001.
			return Cache[456] ?? DecodeAt(456, 12881, 121);
		}

		public static string ResourceString457()
		{
			// Entries 457 to 460 are all 33 bytes, starting at 13002, 13035, 13068 and 13101, so
			// together they end at 13133.
			return Cache[457] ?? DecodeAt(457, 13002, 33);
		}

		public static string ResourceString458()
		{
			return Cache[458] ?? DecodeAt(458, 13035, 33);
		}

		public static string ResourceString459()
		{
			return Cache[459] ?? DecodeAt(459, 13068, 33);
		}

		public static string ResourceString460()
		{
			return Cache[460] ?? DecodeAt(460, 13101, 33);
		}

		public static string ResourceString461()
		{
			return Cache[461] ?? DecodeAt(461, 13134, 53);
		}

		public static string ResourceString462()
		{
			return Cache[462] ?? DecodeAt(462, 13187, 33);
		}

		public static string ResourceString463()
		{
			return Cache[463] ?? DecodeAt(463, 13220, 36);
		}

		public static string ResourceString464()
		{
			// 95 bytes, 13256..13350.
			return Cache[464] ?? DecodeAt(464, 13256, 95);
		}

		public static string ResourceString465()
		{
			return Cache[465] ?? DecodeAt(465, 13351, 96);
		}

		public static string ResourceString466()
		{
			return Cache[466] ?? DecodeAt(466, 13447, 108);
		}

		public static string ResourceString467()
		{
			// 13555 + 281 = 13836, where entry 468 begins.
			return Cache[467] ?? DecodeAt(467, 13555, 281);
		}

		public static string ResourceString468()
		{
			// 533 bytes, 13836..14368, the longest range in the table. The string has at most 533
			// characters.
			return Cache[468] ?? DecodeAt(468, 13836, 533);
		}

		public static string ResourceString469()
		{
			return Cache[469] ?? DecodeAt(469, 14369, 76);
		}

		public static string ResourceString470()
		{
			return Cache[470] ?? DecodeAt(470, 14445, 70);
		}

		public static string ResourceString471()
		{
			return Cache[471] ?? DecodeAt(471, 14515, 74);
		}

		public static string ResourceString472()
		{
			// 103 bytes, 14589..14691.
			return Cache[472] ?? DecodeAt(472, 14589, 103);
		}

		public static string ResourceString473()
		{
			return Cache[473] ?? DecodeAt(473, 14692, 93);
		}

		public static string ResourceString474()
		{
			return Cache[474] ?? DecodeAt(474, 14785, 66);
		}

		public static string ResourceString475()
		{
			return Cache[475] ?? DecodeAt(475, 14851, 16);
		}

		public static string ResourceString476()
		{
			// A single byte at 14867; entry 477 starts at 14868.
			return Cache[476] ?? DecodeAt(476, 14867, 1);
		}

		public static string ResourceString477()
		{
			return Cache[477] ?? DecodeAt(477, 14868, 30);
		}

		public static string ResourceString478()
		{
			return Cache[478] ?? DecodeAt(478, 14898, 45);
		}

		public static string ResourceString479()
		{
			return Cache[479] ?? DecodeAt(479, 14943, 11);
		}

		public static string ResourceString480()
		{
			return Cache[480] ?? DecodeAt(480, 14954, 62);
		}

		public static string ResourceString481()
		{
			return Cache[481] ?? DecodeAt(481, 15016, 71);
		}

		public static string ResourceString482()
		{
			return Cache[482] ?? DecodeAt(482, 15087, 61);
		}

		public static string ResourceString483()
		{
			// 15148 + 92 = 15240.
			return Cache[483] ?? DecodeAt(483, 15148, 92);
		}

		public static string ResourceString484()
		{
			// 218 bytes, 15240..15457.
			return Cache[484] ?? DecodeAt(484, 15240, 218);
		}

		public static string ResourceString485()
		{
			return Cache[485] ?? DecodeAt(485, 15458, 47);
		}

		public static string ResourceString486()
		{
			return Cache[486] ?? DecodeAt(486, 15505, 41);
		}

		public static string ResourceString487()
		{
			return Cache[487] ?? DecodeAt(487, 15546, 61);
		}

		public static string ResourceString488()
		{
			// Entries 488 and 489 take 64 bytes each, 15607..15670 and 15671..15734.
			return Cache[488] ?? DecodeAt(488, 15607, 64);
		}

		public static string ResourceString489()
		{
			return Cache[489] ?? DecodeAt(489, 15671, 64);
		}

		public static string ResourceString490()
		{
			return Cache[490] ?? DecodeAt(490, 15735, 36);
		}

		public static string ResourceString491()
		{
			return Cache[491] ?? DecodeAt(491, 15771, 71);
		}

		public static string ResourceString492()
		{
			return Cache[492] ?? DecodeAt(492, 15842, 21);
		}

		public static string ResourceString493()
		{
			return Cache[493] ?? DecodeAt(493, 15863, 51);
		}

		public static string ResourceString494()
		{
			return Cache[494] ?? DecodeAt(494, 15914, 36);
		}

		public static string ResourceString495()
		{
			return Cache[495] ?? DecodeAt(495, 15950, 48);
		}

		public static string ResourceString496()
		{
			return Cache[496] ?? DecodeAt(496, 15998, 70);
		}

		public static string ResourceString497()
		{
			return Cache[497] ?? DecodeAt(497, 16068, 61);
		}

		public static string ResourceString498()
		{
			return Cache[498] ?? DecodeAt(498, 16129, 53);
		}

		public static string ResourceString499()
		{
			return Cache[499] ?? DecodeAt(499, 16182, 57);
		}

		public static string ResourceString500()
		{
			// 136 bytes from 16239 end at 16374.
			return Cache[500] ?? DecodeAt(500, 16239, 136);
		}

		public static string ResourceString501()
		{
			// 16375 + 158 = 16533.
			return Cache[501] ?? DecodeAt(501, 16375, 158);
		}

		public static string ResourceString502()
		{
			// 157 bytes, 16533..16689.
			return Cache[502] ?? DecodeAt(502, 16533, 157);
		}

		public static string ResourceString503()
		{
			// 229 bytes, 16690..16918.
			return Cache[503] ?? DecodeAt(503, 16690, 229);
		}

		public static string ResourceString504()
		{
			return Cache[504] ?? DecodeAt(504, 16919, 11);
		}

		public static string ResourceString505()
		{
			return Cache[505] ?? DecodeAt(505, 16930, 69);
		}

		public static string ResourceString506()
		{
			return Cache[506] ?? DecodeAt(506, 16999, 61);
		}

		public static string ResourceString507()
		{
			return Cache[507] ?? DecodeAt(507, 17060, 32);
		}

		public static string ResourceString508()
		{
			return Cache[508] ?? DecodeAt(508, 17092, 31);
		}

		public static string ResourceString509()
		{
			// 95 bytes, 17123..17217.
			return Cache[509] ?? DecodeAt(509, 17123, 95);
		}

		public static string ResourceString510()
		{
			return Cache[510] ?? DecodeAt(510, 17218, 59);
		}

		public static string ResourceString511()
		{
			return Cache[511] ?? DecodeAt(511, 17277, 28);
		}

		public static string ResourceString512()
		{
			return Cache[512] ?? DecodeAt(512, 17305, 18);
		}

		public static string ResourceString513()
		{
			return Cache[513] ?? DecodeAt(513, 17323, 18);
		}

		public static string ResourceString514()
		{
			return Cache[514] ?? DecodeAt(514, 17341, 10);
		}

		public static string ResourceString515()
		{
			// Four bytes, 17351..17354.
			return Cache[515] ?? DecodeAt(515, 17351, 4);
		}

		public static string ResourceString516()
		{
			return Cache[516] ?? DecodeAt(516, 17355, 17);
		}

		public static string ResourceString517()
		{
			return Cache[517] ?? DecodeAt(517, 17372, 13);
		}

		public static string ResourceString518()
		{
			return Cache[518] ?? DecodeAt(518, 17385, 5);
		}

		public static string ResourceString519()
		{
			return Cache[519] ?? DecodeAt(519, 17390, 13);
		}

		public static string ResourceString520()
		{
			return Cache[520] ?? DecodeAt(520, 17403, 15);
		}

		public static string ResourceString521()
		{
			// Four bytes, 17418..17421; entry 522 starts at 17422.
			return Cache[521] ?? DecodeAt(521, 17418, 4);
		}

		public static string ResourceString522()
		{
			return Cache[522] ?? DecodeAt(522, 17422, 32);
		}

		public static string ResourceString523()
		{
			return Cache[523] ?? DecodeAt(523, 17454, 24);
		}

		public static string ResourceString524()
		{
			return Cache[524] ?? DecodeAt(524, 17478, 29);
		}

		public static string ResourceString525()
		{
			return Cache[525] ?? DecodeAt(525, 17507, 17);
		}

		public static string ResourceString526()
		{
			return Cache[526] ?? DecodeAt(526, 17524, 17);
		}

		public static string ResourceString527()
		{
			return Cache[527] ?? DecodeAt(527, 17541, 8);
		}

		public static string ResourceString528()
		{
			return Cache[528] ?? DecodeAt(528, 17549, 9);
		}

		public static string ResourceString529()
		{
			// 17558 + 63 = 17621.
			return Cache[529] ?? DecodeAt(529, 17558, 63);
		}

		public static string ResourceString530()
		{
			return Cache[530] ?? DecodeAt(530, 17621, 39);
		}

		public static string ResourceString531()
		{
			return Cache[531] ?? DecodeAt(531, 17660, 24);
		}

		public static string ResourceString532()
		{
			return Cache[532] ?? DecodeAt(532, 17684, 7);
		}

		public static string ResourceString533()
		{
			return Cache[533] ?? DecodeAt(533, 17691, 10);
		}

		public static string ResourceString534()
		{
			return Cache[534] ?? DecodeAt(534, 17701, 28);
		}

		public static string ResourceString535()
		{
			return Cache[535] ?? DecodeAt(535, 17729, 27);
		}

		public static string ResourceString536()
		{
			return Cache[536] ?? DecodeAt(536, 17756, 14);
		}

		public static string ResourceString537()
		{
			return Cache[537] ?? DecodeAt(537, 17770, 28);
		}

		public static string ResourceString538()
		{
			return Cache[538] ?? DecodeAt(538, 17798, 14);
		}

		public static string ResourceString539()
		{
			return Cache[539] ?? DecodeAt(539, 17812, 21);
		}

		public static string ResourceString540()
		{
			// Twelve bytes, 17833..17844.
			return Cache[540] ?? DecodeAt(540, 17833, 12);
		}

		public static string ResourceString541()
		{
			return Cache[541] ?? DecodeAt(541, 17845, 19);
		}

		public static string ResourceString542()
		{
			return Cache[542] ?? DecodeAt(542, 17864, 9);
		}

		public static string ResourceString543()
		{
			return Cache[543] ?? DecodeAt(543, 17873, 34);
		}

		public static string ResourceString544()
		{
			return Cache[544] ?? DecodeAt(544, 17907, 9);
		}

		public static string ResourceString545()
		{
			return Cache[545] ?? DecodeAt(545, 17916, 23);
		}

		public static string ResourceString546()
		{
			return Cache[546] ?? DecodeAt(546, 17939, 9);
		}

		public static string ResourceString547()
		{
			return Cache[547] ?? DecodeAt(547, 17948, 36);
		}

		public static string ResourceString548()
		{
			return Cache[548] ?? DecodeAt(548, 17984, 9);
		}

		public static string ResourceString549()
		{
			return Cache[549] ?? DecodeAt(549, 17993, 25);
		}

		public static string ResourceString550()
		{
			return Cache[550] ?? DecodeAt(550, 18018, 15);
		}

		public static string ResourceString551()
		{
			return Cache[551] ?? DecodeAt(551, 18033, 54);
		}

		public static string ResourceString552()
		{
			// 78 bytes, 18087..18164.
			return Cache[552] ?? DecodeAt(552, 18087, 78);
		}

		public static string ResourceString553()
		{
			return Cache[553] ?? DecodeAt(553, 18165, 56);
		}

		public static string ResourceString554()
		{
			// Entries 554 and 555 are both 80 bytes: 18221..18300 and 18301..18380.
			return Cache[554] ?? DecodeAt(554, 18221, 80);
		}

		public static string ResourceString555()
		{
			return Cache[555] ?? DecodeAt(555, 18301, 80);
		}

		public static string ResourceString556()
		{
			return Cache[556] ?? DecodeAt(556, 18381, 54);
		}

		public static string ResourceString557()
		{
			return Cache[557] ?? DecodeAt(557, 18435, 9);
		}

		public static string ResourceString558()
		{
			return Cache[558] ?? DecodeAt(558, 18444, 49);
		}

		public static string ResourceString559()
		{
			return Cache[559] ?? DecodeAt(559, 18493, 56);
		}

		public static string ResourceString560()
		{
			// 30 bytes, 18549..18578.
			return Cache[560] ?? DecodeAt(560, 18549, 30);
		}

		public static string ResourceString561()
		{
			return Cache[561] ?? DecodeAt(561, 18579, 26);
		}

		public static string ResourceString562()
		{
			return Cache[562] ?? DecodeAt(562, 18605, 17);
		}

		public static string ResourceString563()
		{
			return Cache[563] ?? DecodeAt(563, 18622, 11);
		}

		public static string ResourceString564()
		{
			return Cache[564] ?? DecodeAt(564, 18633, 40);
		}

		public static string ResourceString565()
		{
			return Cache[565] ?? DecodeAt(565, 18673, 30);
		}

		public static string ResourceString566()
		{
			return Cache[566] ?? DecodeAt(566, 18703, 33);
		}

		public static string ResourceString567()
		{
			return Cache[567] ?? DecodeAt(567, 18736, 21);
		}

		public static string ResourceString568()
		{
			return Cache[568] ?? DecodeAt(568, 18757, 40);
		}

		public static string ResourceString569()
		{
			return Cache[569] ?? DecodeAt(569, 18797, 34);
		}

		public static string ResourceString570()
		{
			return Cache[570] ?? DecodeAt(570, 18831, 23);
		}

		public static string ResourceString571()
		{
			return Cache[571] ?? DecodeAt(571, 18854, 32);
		}

		public static string ResourceString572()
		{
			return Cache[572] ?? DecodeAt(572, 18886, 53);
		}

		public static string ResourceString573()
		{
			return Cache[573] ?? DecodeAt(573, 18939, 32);
		}

		public static string ResourceString574()
		{
			return Cache[574] ?? DecodeAt(574, 18971, 54);
		}

		public static string ResourceString575()
		{
			// 19025 + 16 = 19041.
			return Cache[575] ?? DecodeAt(575, 19025, 16);
		}

		public static string ResourceString576()
		{
			return Cache[576] ?? DecodeAt(576, 19041, 18);
		}

		public static string ResourceString577()
		{
			return Cache[577] ?? DecodeAt(577, 19059, 21);
		}

		public static string ResourceString578()
		{
			return Cache[578] ?? DecodeAt(578, 19080, 9);
		}

		public static string ResourceString579()
		{
			return Cache[579] ?? DecodeAt(579, 19089, 14);
		}

		public static string ResourceString580()
		{
			return Cache[580] ?? DecodeAt(580, 19103, 12);
		}

		public static string ResourceString581()
		{
			return Cache[581] ?? DecodeAt(581, 19115, 14);
		}

		public static string ResourceString582()
		{
			return Cache[582] ?? DecodeAt(582, 19129, 5);
		}

		public static string ResourceString583()
		{
			return Cache[583] ?? DecodeAt(583, 19134, 14);
		}

		public static string ResourceString584()
		{
			return Cache[584] ?? DecodeAt(584, 19148, 8);
		}

		public static string ResourceString585()
		{
			return Cache[585] ?? DecodeAt(585, 19156, 10);
		}

		public static string ResourceString586()
		{
			return Cache[586] ?? DecodeAt(586, 19166, 13);
		}

		public static string ResourceString587()
		{
			return Cache[587] ?? DecodeAt(587, 19179, 8);
		}

		public static string ResourceString588()
		{
			return Cache[588] ?? DecodeAt(588, 19187, 6);
		}

		public static string ResourceString589()
		{
			return Cache[589] ?? DecodeAt(589, 19193, 15);
		}

		public static string ResourceString590()
		{
			return Cache[590] ?? DecodeAt(590, 19208, 13);
		}

		public static string ResourceString591()
		{
			// Four bytes, 19221..19224.
			return Cache[591] ?? DecodeAt(591, 19221, 4);
		}

		public static string ResourceString592()
		{
			return Cache[592] ?? DecodeAt(592, 19225, 9);
		}

		public static string ResourceString593()
		{
			return Cache[593] ?? DecodeAt(593, 19234, 18);
		}

		public static string ResourceString594()
		{
			return Cache[594] ?? DecodeAt(594, 19252, 18);
		}

		public static string ResourceString595()
		{
			return Cache[595] ?? DecodeAt(595, 19270, 4);
		}

		public static string ResourceString596()
		{
			// 47 bytes, 19274..19320.
			return Cache[596] ?? DecodeAt(596, 19274, 47);
		}

		public static string ResourceString597()
		{
			return Cache[597] ?? DecodeAt(597, 19321, 22);
		}

		public static string ResourceString598()
		{
			return Cache[598] ?? DecodeAt(598, 19343, 14);
		}

		public static string ResourceString599()
		{
			return Cache[599] ?? DecodeAt(599, 19357, 20);
		}

		public static string ResourceString600()
		{
			return Cache[600] ?? DecodeAt(600, 19377, 28);
		}

		public static string ResourceString601()
		{
			return Cache[601] ?? DecodeAt(601, 19405, 31);
		}

		public static string ResourceString602()
		{
			return Cache[602] ?? DecodeAt(602, 19436, 6);
		}

		public static string ResourceString603()
		{
			return Cache[603] ?? DecodeAt(603, 19442, 5);
		}

		public static string ResourceString604()
		{
			return Cache[604] ?? DecodeAt(604, 19447, 9);
		}

		public static string ResourceString605()
		{
			return Cache[605] ?? DecodeAt(605, 19456, 7);
		}

		public static string ResourceString606()
		{
			return Cache[606] ?? DecodeAt(606, 19463, 29);
		}

		public static string ResourceString607()
		{
			// Two bytes, 19492..19493.
			return Cache[607] ?? DecodeAt(607, 19492, 2);
		}

		public static string ResourceString608()
		{
			return Cache[608] ?? DecodeAt(608, 19494, 14);
		}

		public static string ResourceString609()
		{
			return Cache[609] ?? DecodeAt(609, 19508, 15);
		}

		public static string ResourceString610()
		{
			return Cache[610] ?? DecodeAt(610, 19523, 8);
		}

		public static string ResourceString611()
		{
			// Entries 611 to 614 are eleven bytes each, from 19531, 19542, 19553 and 19564, ending
			// together at 19574.
			return Cache[611] ?? DecodeAt(611, 19531, 11);
		}

		public static string ResourceString612()
		{
			return Cache[612] ?? DecodeAt(612, 19542, 11);
		}

		public static string ResourceString613()
		{
			return Cache[613] ?? DecodeAt(613, 19553, 11);
		}

		public static string ResourceString614()
		{
			return Cache[614] ?? DecodeAt(614, 19564, 11);
		}

		public static string ResourceString615()
		{
			return Cache[615] ?? DecodeAt(615, 19575, 8);
		}

		public static string ResourceString616()
		{
			return Cache[616] ?? DecodeAt(616, 19583, 19);
		}

		public static string ResourceString617()
		{
			return Cache[617] ?? DecodeAt(617, 19602, 14);
		}

		public static string ResourceString618()
		{
			return Cache[618] ?? DecodeAt(618, 19616, 15);
		}

		public static string ResourceString619()
		{
			return Cache[619] ?? DecodeAt(619, 19631, 11);
		}

		public static string ResourceString620()
		{
			// 19642 + 9 = 19651.
			return Cache[620] ?? DecodeAt(620, 19642, 9);
		}

		public static string ResourceString621()
		{
			return Cache[621] ?? DecodeAt(621, 19651, 19);
		}

		public static string ResourceString622()
		{
			return Cache[622] ?? DecodeAt(622, 19670, 13);
		}

		public static string ResourceString623()
		{
			return Cache[623] ?? DecodeAt(623, 19683, 17);
		}

		public static string ResourceString624()
		{
			return Cache[624] ?? DecodeAt(624, 19700, 33);
		}

		public static string ResourceString625()
		{
			return Cache[625] ?? DecodeAt(625, 19733, 23);
		}

		public static string ResourceString626()
		{
			return Cache[626] ?? DecodeAt(626, 19756, 20);
		}

		public static string ResourceString627()
		{
			return Cache[627] ?? DecodeAt(627, 19776, 25);
		}

		public static string ResourceString628()
		{
			return Cache[628] ?? DecodeAt(628, 19801, 25);
		}

		public static string ResourceString629()
		{
			return Cache[629] ?? DecodeAt(629, 19826, 14);
		}

		public static string ResourceString630()
		{
			// 15 bytes, 19840..19854.
			return Cache[630] ?? DecodeAt(630, 19840, 15);
		}

		public static string ResourceString631()
		{
			return Cache[631] ?? DecodeAt(631, 19855, 16);
		}

		public static string ResourceString632()
		{
			return Cache[632] ?? DecodeAt(632, 19871, 21);
		}

		public static string ResourceString633()
		{
			return Cache[633] ?? DecodeAt(633, 19892, 20);
		}

		public static string ResourceString634()
		{
			return Cache[634] ?? DecodeAt(634, 19912, 11);
		}

		public static string ResourceString635()
		{
			return Cache[635] ?? DecodeAt(635, 19923, 18);
		}

		public static string ResourceString636()
		{
			return Cache[636] ?? DecodeAt(636, 19941, 12);
		}

		public static string ResourceString637()
		{
			return Cache[637] ?? DecodeAt(637, 19953, 21);
		}

		public static string ResourceString638()
		{
			return Cache[638] ?? DecodeAt(638, 19974, 14);
		}

		public static string ResourceString639()
		{
			return Cache[639] ?? DecodeAt(639, 19988, 12);
		}

		public static string ResourceString640()
		{
			// 15 bytes, 20000..20014.
			return Cache[640] ?? DecodeAt(640, 20000, 15);
		}

		public static string ResourceString641()
		{
			return Cache[641] ?? DecodeAt(641, 20015, 14);
		}

		public static string ResourceString642()
		{
			return Cache[642] ?? DecodeAt(642, 20029, 12);
		}

		public static string ResourceString643()
		{
			return Cache[643] ?? DecodeAt(643, 20041, 17);
		}

		public static string ResourceString644()
		{
			return Cache[644] ?? DecodeAt(644, 20058, 18);
		}

		public static string ResourceString645()
		{
			return Cache[645] ?? DecodeAt(645, 20076, 14);
		}

		public static string ResourceString646()
		{
			return Cache[646] ?? DecodeAt(646, 20090, 28);
		}

		public static string ResourceString647()
		{
			return Cache[647] ?? DecodeAt(647, 20118, 12);
		}

		public static string ResourceString648()
		{
			return Cache[648] ?? DecodeAt(648, 20130, 25);
		}

		public static string ResourceString649()
		{
			return Cache[649] ?? DecodeAt(649, 20155, 20);
		}

		public static string ResourceString650()
		{
			// Two bytes, 20175..20176.
			return Cache[650] ?? DecodeAt(650, 20175, 2);
		}

		public static string ResourceString651()
		{
			return Cache[651] ?? DecodeAt(651, 20177, 4);
		}

		public static string ResourceString652()
		{
			return Cache[652] ?? DecodeAt(652, 20181, 6);
		}

		public static string ResourceString653()
		{
			return Cache[653] ?? DecodeAt(653, 20187, 6);
		}

		public static string ResourceString654()
		{
			return Cache[654] ?? DecodeAt(654, 20193, 8);
		}

		public static string ResourceString655()
		{
			return Cache[655] ?? DecodeAt(655, 20201, 9);
		}

		public static string ResourceString656()
		{
			// 74 bytes, 20210..20283.
			return Cache[656] ?? DecodeAt(656, 20210, 74);
		}

		public static string ResourceString657()
		{
			return Cache[657] ?? DecodeAt(657, 20284, 15);
		}

		public static string ResourceString658()
		{
			return Cache[658] ?? DecodeAt(658, 20299, 30);
		}

		public static string ResourceString659()
		{
			return Cache[659] ?? DecodeAt(659, 20329, 50);
		}

		public static string ResourceString660()
		{
			return Cache[660] ?? DecodeAt(660, 20379, 49);
		}

		public static string ResourceString661()
		{
			return Cache[661] ?? DecodeAt(661, 20428, 34);
		}

		public static string ResourceString662()
		{
			return Cache[662] ?? DecodeAt(662, 20462, 50);
		}

		public static string ResourceString663()
		{
			// 20512 + 86 = 20598.
			return Cache[663] ?? DecodeAt(663, 20512, 86);
		}

		public static string ResourceString664()
		{
			// 101 bytes, 20598..20698.
			return Cache[664] ?? DecodeAt(664, 20598, 101);
		}

		public static string ResourceString665()
		{
			return Cache[665] ?? DecodeAt(665, 20699, 75);
		}

		public static string ResourceString666()
		{
			return Cache[666] ?? DecodeAt(666, 20774, 65);
		}

		public static string ResourceString667()
		{
			return Cache[667] ?? DecodeAt(667, 20839, 63);
		}

		public static string ResourceString668()
		{
			return Cache[668] ?? DecodeAt(668, 20902, 38);
		}

		public static string ResourceString669()
		{
			return Cache[669] ?? DecodeAt(669, 20940, 19);
		}

		public static string ResourceString670()
		{
			return Cache[670] ?? DecodeAt(670, 20959, 19);
		}

		public static string ResourceString671()
		{
			// 87 bytes, 20978..21064.
			return Cache[671] ?? DecodeAt(671, 20978, 87);
		}

		public static string ResourceString672()
		{
			return Cache[672] ?? DecodeAt(672, 21065, 17);
		}

		public static string ResourceString673()
		{
			return Cache[673] ?? DecodeAt(673, 21082, 33);
		}

		public static string ResourceString674()
		{
			// 104 bytes, 21115..21218.
			return Cache[674] ?? DecodeAt(674, 21115, 104);
		}

		public static string ResourceString675()
		{
			return Cache[675] ?? DecodeAt(675, 21219, 37);
		}

		public static string ResourceString676()
		{
			return Cache[676] ?? DecodeAt(676, 21256, 37);
		}

		public static string ResourceString677()
		{
			return Cache[677] ?? DecodeAt(677, 21293, 36);
		}

		public static string ResourceString678()
		{
			// 94 bytes, 21329..21422.
			return Cache[678] ?? DecodeAt(678, 21329, 94);
		}

		public static string ResourceString679()
		{
			return Cache[679] ?? DecodeAt(679, 21423, 65);
		}

		public static string ResourceString680()
		{
			return Cache[680] ?? DecodeAt(680, 21488, 23);
		}

		public static string ResourceString681()
		{
			return Cache[681] ?? DecodeAt(681, 21511, 54);
		}

		public static string ResourceString682()
		{
			return Cache[682] ?? DecodeAt(682, 21565, 46);
		}

		public static string ResourceString683()
		{
			return Cache[683] ?? DecodeAt(683, 21611, 34);
		}

		public static string ResourceString684()
		{
			return Cache[684] ?? DecodeAt(684, 21645, 63);
		}

		public static string ResourceString685()
		{
			// Entries 685 to 689 take 33, 33, 34, 34 and 34 bytes, starting at 21708, 21741,
			// 21774, 21808 and 21842.
			return Cache[685] ?? DecodeAt(685, 21708, 33);
		}

		public static string ResourceString686()
		{
			return Cache[686] ?? DecodeAt(686, 21741, 33);
		}

		public static string ResourceString687()
		{
			return Cache[687] ?? DecodeAt(687, 21774, 34);
		}

		public static string ResourceString688()
		{
			return Cache[688] ?? DecodeAt(688, 21808, 34);
		}

		public static string ResourceString689()
		{
			return Cache[689] ?? DecodeAt(689, 21842, 34);
		}

		public static string ResourceString690()
		{
			return Cache[690] ?? DecodeAt(690, 21876, 43);
		}

		public static string ResourceString691()
		{
			return Cache[691] ?? DecodeAt(691, 21919, 43);
		}

		public static string ResourceString692()
		{
			return Cache[692] ?? DecodeAt(692, 21962, 49);
		}

		public static string ResourceString693()
		{
			// 22011 + 79 = 22090.
			return Cache[693] ?? DecodeAt(693, 22011, 79);
		}

		public static string ResourceString694()
		{
			return Cache[694] ?? DecodeAt(694, 22090, 35);
		}

		public static string ResourceString695()
		{
			return Cache[695] ?? DecodeAt(695, 22125, 42);
		}

		public static string ResourceString696()
		{
			return Cache[696] ?? DecodeAt(696, 22167, 15);
		}

		public static string ResourceString697()
		{
			return Cache[697] ?? DecodeAt(697, 22182, 16);
		}

		public static string ResourceString698()
		{
			return Cache[698] ?? DecodeAt(698, 22198, 10);
		}

		public static string ResourceString699()
		{
			return Cache[699] ?? DecodeAt(699, 22208, 12);
		}

		public static string ResourceString700()
		{
			// 16 bytes, 22220..22235.
			return Cache[700] ?? DecodeAt(700, 22220, 16);
		}

		public static string ResourceString701()
		{
			return Cache[701] ?? DecodeAt(701, 22236, 13);
		}

		public static string ResourceString702()
		{
			// Four bytes, 22249..22252.
			return Cache[702] ?? DecodeAt(702, 22249, 4);
		}

		public static string ResourceString703()
		{
			return Cache[703] ?? DecodeAt(703, 22253, 19);
		}

		public static string ResourceString704()
		{
			return Cache[704] ?? DecodeAt(704, 22272, 16);
		}

		public static string ResourceString705()
		{
			return Cache[705] ?? DecodeAt(705, 22288, 15);
		}

		public static string ResourceString706()
		{
			return Cache[706] ?? DecodeAt(706, 22303, 30);
		}

		public static string ResourceString707()
		{
			return Cache[707] ?? DecodeAt(707, 22333, 20);
		}

		public static string ResourceString708()
		{
			return Cache[708] ?? DecodeAt(708, 22353, 45);
		}

		public static string ResourceString709()
		{
			return Cache[709] ?? DecodeAt(709, 22398, 25);
		}

		public static string ResourceString710()
		{
			// 28 bytes, 22423..22450.
			return Cache[710] ?? DecodeAt(710, 22423, 28);
		}

		public static string ResourceString711()
		{
			return Cache[711] ?? DecodeAt(711, 22451, 41);
		}

		public static string ResourceString712()
		{
			return Cache[712] ?? DecodeAt(712, 22492, 29);
		}

		public static string ResourceString713()
		{
			return Cache[713] ?? DecodeAt(713, 22521, 41);
		}

		public static string ResourceString714()
		{
			return Cache[714] ?? DecodeAt(714, 22562, 12);
		}

		public static string ResourceString715()
		{
			return Cache[715] ?? DecodeAt(715, 22574, 32);
		}

		public static string ResourceString716()
		{
			return Cache[716] ?? DecodeAt(716, 22606, 19);
		}

		public static string ResourceString717()
		{
			return Cache[717] ?? DecodeAt(717, 22625, 31);
		}

		public static string ResourceString718()
		{
			return Cache[718] ?? DecodeAt(718, 22656, 17);
		}

		public static string ResourceString719()
		{
			return Cache[719] ?? DecodeAt(719, 22673, 30);
		}

		public static string ResourceString720()
		{
			// 35 bytes, 22703..22737.
			return Cache[720] ?? DecodeAt(720, 22703, 35);
		}

		public static string ResourceString721()
		{
			return Cache[721] ?? DecodeAt(721, 22738, 11);
		}

		public static string ResourceString722()
		{
			return Cache[722] ?? DecodeAt(722, 22749, 32);
		}

		public static string ResourceString723()
		{
			return Cache[723] ?? DecodeAt(723, 22781, 45);
		}

		public static string ResourceString724()
		{
			return Cache[724] ?? DecodeAt(724, 22826, 36);
		}

		public static string ResourceString725()
		{
			return Cache[725] ?? DecodeAt(725, 22862, 32);
		}

		public static string ResourceString726()
		{
			return Cache[726] ?? DecodeAt(726, 22894, 45);
		}

		public static string ResourceString727()
		{
			return Cache[727] ?? DecodeAt(727, 22939, 36);
		}

		public static string ResourceString728()
		{
			return Cache[728] ?? DecodeAt(728, 22975, 45);
		}

		public static string ResourceString729()
		{
			// 23020 + 59 = 23079.
			return Cache[729] ?? DecodeAt(729, 23020, 59);
		}

		public static string ResourceString730()
		{
			return Cache[730] ?? DecodeAt(730, 23079, 50);
		}

		public static string ResourceString731()
		{
			return Cache[731] ?? DecodeAt(731, 23129, 31);
		}

		public static string ResourceString732()
		{
			return Cache[732] ?? DecodeAt(732, 23160, 44);
		}

		public static string ResourceString733()
		{
			return Cache[733] ?? DecodeAt(733, 23204, 35);
		}

		public static string ResourceString734()
		{
			return Cache[734] ?? DecodeAt(734, 23239, 54);
		}

		public static string ResourceString735()
		{
			return Cache[735] ?? DecodeAt(735, 23293, 47);
		}

		public static string ResourceString736()
		{
			// 57 bytes, 23340..23396.
			return Cache[736] ?? DecodeAt(736, 23340, 57);
		}

		public static string ResourceString737()
		{
			return Cache[737] ?? DecodeAt(737, 23397, 37);
		}

		public static string ResourceString738()
		{
			return Cache[738] ?? DecodeAt(738, 23434, 50);
		}

		public static string ResourceString739()
		{
			return Cache[739] ?? DecodeAt(739, 23484, 41);
		}

		public static string ResourceString740()
		{
			// 34 bytes, 23525..23558.
			return Cache[740] ?? DecodeAt(740, 23525, 34);
		}

		public static string ResourceString741()
		{
			return Cache[741] ?? DecodeAt(741, 23559, 47);
		}

		public static string ResourceString742()
		{
			return Cache[742] ?? DecodeAt(742, 23606, 38);
		}

		public static string ResourceString743()
		{
			// A single byte at 23644.
			return Cache[743] ?? DecodeAt(743, 23644, 1);
		}

		public static string ResourceString744()
		{
			// 102 bytes, 23645..23746.
			return Cache[744] ?? DecodeAt(744, 23645, 102);
		}

		public static string ResourceString745()
		{
			// 23747 + 115 = 23862.
			return Cache[745] ?? DecodeAt(745, 23747, 115);
		}

		public static string ResourceString746()
		{
			return Cache[746] ?? DecodeAt(746, 23862, 106);
		}

		public static string ResourceString747()
		{
			return Cache[747] ?? DecodeAt(747, 23968, 48);
		}

		public static string ResourceString748()
		{
			// 61 bytes, 24016..24076.
			return Cache[748] ?? DecodeAt(748, 24016, 61);
		}

        /// <summary>
        /// The name is back to GetString with the same shape as the others; slot 749 continues the
        /// numbering after ResourceString748.
        /// </summary>
        public static string GetString749()
        {
            // 53 bytes, 24077..24129, directly after entry 748.
            return Cache[749] ?? DecodeAt(749, 24077, 53);
        }
        public static string GetString750()
        {
            return Cache[750] ?? DecodeAt(750, 24130, 17);
        }
        public static string GetString751()
        {
            return Cache[751] ?? DecodeAt(751, 24147, 63);
        }
        public static string GetString752()
        {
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
            // 25151 + 96 = 25247.
            return Cache[769] ?? DecodeAt(769, 25151, 96);
        }
        public static string GetString770()
        {
            return Cache[770] ?? DecodeAt(770, 25247, 62);
        }
        public static string GetString771()
        {
            // 109 bytes, 25309..25417.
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
            // Two bytes, 25555..25556.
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
            // A single byte at 25619.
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
            // 74 bytes, 25861..25934.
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
            // 26125 + 101 = 26226.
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
            // Two bytes, 26702..26703.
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
            // 159 bytes, 26989..27147.
            return Cache[821] ?? DecodeAt(821, 26989, 159);
        }
        public static string GetString822()
        {
            // 27148 + 185 = 27333.
            return Cache[822] ?? DecodeAt(822, 27148, 185);
        }
        public static string GetString823()
        {
            // 141 bytes, 27333..27473.
            return Cache[823] ?? DecodeAt(823, 27333, 141);
        }
        public static string GetString824()
        {
            // 310 bytes, 27474..27783.
            return Cache[824] ?? DecodeAt(824, 27474, 310);
        }
        public static string GetString825()
        {
            // 171 bytes, 27784..27954.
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
            // Entries 830, 831 and 832 are twelve bytes each, from 28048, 28060 and 28072.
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
            // 60 bytes, 28763..28822.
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
            // 29125 + 84 = 29209.
            return Cache[862] ?? DecodeAt(862, 29125, 84);
        }
        public static string GetString863()
        {
            return Cache[863] ?? DecodeAt(863, 29209, 30);
        }
        public static string GetString864()
        {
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
            // 90 bytes, 29893..29982.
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
            // 35 bytes, 30568..30602.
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
            // 100 bytes, 30850..30949.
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
            // Entries 911 and 912 are nine bytes each, 31039..31047 and 31048..31056.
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
            // Entries 938 and 939 take four bytes each, 31764..31767 and 31768..31771.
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
            // 31964 + 26 = 31990.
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
            // Two bytes, 32260..32261.
            return Cache[964] ?? DecodeAt(964, 32260, 2);
        }
        public static string GetString965()
        {
            // A single byte at 32262.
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
            // Two bytes at 32462..32463; entry 973 is the single byte at 32464.
            return Cache[972] ?? DecodeAt(972, 32462, 2);
        }
        public static string GetString973()
        {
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
            // 97 bytes, 32700..32796.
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
            // Two bytes, 32975..32976.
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
            // 33117 + 128 = 33245.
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
            // 93 bytes, 33435..33527.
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
            // 99 bytes, 33611..33709.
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
            // 67 bytes, 34067..34133.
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
            // 118 bytes, 34377..34494.
            return Cache[1036] ?? DecodeAt(1036, 34377, 118);
        }
        public static string GetString1037()
        {
            return Cache[1037] ?? DecodeAt(1037, 34495, 48);
        }
        public static string GetString1038()
        {
            // Three bytes, 34543..34545.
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
            // 34828 + 90 = 34918.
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
            // 101 bytes, 35053..35153.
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
            // 81 bytes, 35725..35805.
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
            // 47 bytes, 36244..36290.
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
            // Ten bytes, 36457..36466.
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
            // 36623 + 58 = 36681.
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
            // 42 bytes, 36794..36835.
            return Cache[1116] ?? DecodeAt(1116, 36794, 42);
        }

    /// <summary>
    /// Same lookup written on one line; slot 1117 reads 17 bytes from 36836, directly after entry
    /// 1116.
    /// </summary>
    public static string CachedText1117() { return Cache[1117] ?? DecodeAt(1117, 36836, 17); }
    public static string CachedText1118() { return Cache[1118] ?? DecodeAt(1118, 36853, 43); }
    public static string CachedText1119() { return Cache[1119] ?? DecodeAt(1119, 36896, 13); }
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
    /// 84 bytes, 37831..37914.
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
    /// Two bytes, 38079..38080.
    /// </summary>
    public static string CachedText1170() { return Cache[1170] ?? DecodeAt(1170, 38079, 2); }
    public static string CachedText1171() { return Cache[1171] ?? DecodeAt(1171, 38081, 16); }
    public static string CachedText1172() { return Cache[1172] ?? DecodeAt(1172, 38097, 15); }
    public static string CachedText1173() { return Cache[1173] ?? DecodeAt(1173, 38112, 9); }
    /// <summary>
    /// A single byte at 38121.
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
    /// <summary>
    /// 38561 + 9 = 38570.
    /// </summary>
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
    /// Two bytes, 38739..38740.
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
    /// <summary>
    /// Entries 1230 to 1233 are eight bytes each, from 38926, 38934, 38942 and 38950.
    /// </summary>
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
    /// <summary>
    /// 13 bytes, 39182..39194.
    /// </summary>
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
    /// 74 bytes, 39614..39687.
    /// </summary>
    public static string CachedText1280() { return Cache[1280] ?? DecodeAt(1280, 39614, 74); }
    public static string CachedText1281() { return Cache[1281] ?? DecodeAt(1281, 39688, 8); }
    public static string CachedText1282() { return Cache[1282] ?? DecodeAt(1282, 39696, 9); }
    public static string CachedText1283() { return Cache[1283] ?? DecodeAt(1283, 39705, 4); }
    public static string CachedText1284() { return Cache[1284] ?? DecodeAt(1284, 39709, 26); }
    public static string CachedText1285() { return Cache[1285] ?? DecodeAt(1285, 39735, 16); }
    /// <summary>
    /// 39751 + 39 = 39790.
    /// </summary>
    public static string CachedText1286() { return Cache[1286] ?? DecodeAt(1286, 39751, 39); }
    public static string CachedText1287() { return Cache[1287] ?? DecodeAt(1287, 39790, 38); }
    public static string CachedText1288() { return Cache[1288] ?? DecodeAt(1288, 39828, 33); }
    public static string CachedText1289() { return Cache[1289] ?? DecodeAt(1289, 39861, 16); }
    public static string CachedText1290() { return Cache[1290] ?? DecodeAt(1290, 39877, 39); }
    public static string CachedText1291() { return Cache[1291] ?? DecodeAt(1291, 39916, 38); }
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
    /// Entries 1305, 1306 and 1307 take 3, 2 and 2 bytes: 40401..40403, 40404..40405 and
    /// 40406..40407.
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
    /// A single byte at 40926.
    /// </summary>
    public static string CachedText1326() { return Cache[1326] ?? DecodeAt(1326, 40926, 1); }
    public static string CachedText1327() { return Cache[1327] ?? DecodeAt(1327, 40927, 34); }
    public static string CachedText1328() { return Cache[1328] ?? DecodeAt(1328, 40961, 9); }
    public static string CachedText1329() { return Cache[1329] ?? DecodeAt(1329, 40970, 60); }
    public static string CachedText1330() { return Cache[1330] ?? DecodeAt(1330, 41030, 34); }
    public static string CachedText1331() { return Cache[1331] ?? DecodeAt(1331, 41064, 23); }
    /// <summary>
    /// 96 bytes, 41087..41182.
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
    /// A single byte at 41463.
    /// </summary>
    public static string CachedText1342() { return Cache[1342] ?? DecodeAt(1342, 41463, 1); }
    public static string CachedText1343() { return Cache[1343] ?? DecodeAt(1343, 41464, 3); }
    public static string CachedText1344() { return Cache[1344] ?? DecodeAt(1344, 41467, 16); }
    public static string CachedText1345() { return Cache[1345] ?? DecodeAt(1345, 41483, 5); }
    /// <summary>
    /// Entries 1346, 1347 and 1348 are three bytes each, from 41488, 41491 and 41494.
    /// </summary>
    public static string CachedText1346() { return Cache[1346] ?? DecodeAt(1346, 41488, 3); }
    public static string CachedText1347() { return Cache[1347] ?? DecodeAt(1347, 41491, 3); }
    public static string CachedText1348() { return Cache[1348] ?? DecodeAt(1348, 41494, 3); }
    /// <summary>
    /// 41497 + 77 = 41574.
    /// </summary>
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
    /// 98 bytes, 41917..42014.
    /// </summary>
    public static string CachedText1360() { return Cache[1360] ?? DecodeAt(1360, 41917, 98); }
    public static string CachedText1361() { return Cache[1361] ?? DecodeAt(1361, 42015, 55); }
    public static string CachedText1362() { return Cache[1362] ?? DecodeAt(1362, 42070, 45); }
    public static string CachedText1363() { return Cache[1363] ?? DecodeAt(1363, 42115, 48); }
    public static string CachedText1364() { return Cache[1364] ?? DecodeAt(1364, 42163, 61); }
    public static string CachedText1365() { return Cache[1365] ?? DecodeAt(1365, 42224, 70); }
    /// <summary>
    /// 141 bytes, 42294..42434.
    /// </summary>
    public static string CachedText1366() { return Cache[1366] ?? DecodeAt(1366, 42294, 141); }
    public static string CachedText1367() { return Cache[1367] ?? DecodeAt(1367, 42435, 47); }
    /// <summary>
    /// 142 bytes, 42482..42623.
    /// </summary>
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
    /// 269 bytes, 43512..43780.
    /// </summary>
    public static string CachedText1388() { return Cache[1388] ?? DecodeAt(1388, 43512, 269); }
    /// <summary>
    /// 43781 + 237 = 44018.
    /// </summary>
    public static string CachedText1389() { return Cache[1389] ?? DecodeAt(1389, 43781, 237); }
    /// <summary>
    /// 186 bytes, 44018..44203.
    /// </summary>
    public static string CachedText1390() { return Cache[1390] ?? DecodeAt(1390, 44018, 186); }
    /// <summary>
    /// 207 bytes, 44204..44410.
    /// </summary>
    public static string CachedText1391() { return Cache[1391] ?? DecodeAt(1391, 44204, 207); }
    public static string CachedText1392() { return Cache[1392] ?? DecodeAt(1392, 44411, 4); }
    public static string CachedText1393() { return Cache[1393] ?? DecodeAt(1393, 44415, 10); }
    public static string CachedText1394() { return Cache[1394] ?? DecodeAt(1394, 44425, 8); }
    public static string CachedText1395() { return Cache[1395] ?? DecodeAt(1395, 44433, 9); }
    public static string CachedText1396() { return Cache[1396] ?? DecodeAt(1396, 44442, 8); }
    public static string CachedText1397() { return Cache[1397] ?? DecodeAt(1397, 44450, 5); }
    public static string CachedText1398() { return Cache[1398] ?? DecodeAt(1398, 44455, 2); }
    public static string CachedText1399() { return Cache[1399] ?? DecodeAt(1399, 44457, 8); }
    /// <summary>
    /// Seven bytes, 44465..44471.
    /// </summary>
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
    /// 176 bytes, 44542..44717.
    /// </summary>
    public static string CachedText1409() { return Cache[1409] ?? DecodeAt(1409, 44542, 176); }
    public static string CachedText1410() { return Cache[1410] ?? DecodeAt(1410, 44718, 60); }
    /// <summary>
    /// 153 bytes, 44778..44930.
    /// </summary>
    public static string CachedText1411() { return Cache[1411] ?? DecodeAt(1411, 44778, 153); }
    public static string CachedText1412() { return Cache[1412] ?? DecodeAt(1412, 44931, 120); }
    public static string CachedText1413() { return Cache[1413] ?? DecodeAt(1413, 45051, 141); }
    public static string CachedText1414() { return Cache[1414] ?? DecodeAt(1414, 45192, 10); }
    public static string CachedText1415() { return Cache[1415] ?? DecodeAt(1415, 45202, 6); }
    public static string CachedText1416() { return Cache[1416] ?? DecodeAt(1416, 45208, 7); }
    /// <summary>
    /// 312 bytes, 45215..45526, the longest range in this one-line group.
    /// </summary>
    public static string CachedText1417() { return Cache[1417] ?? DecodeAt(1417, 45215, 312); }
    /// <summary>
    /// 45527 + 269 = 45796.
    /// </summary>
    public static string CachedText1418() { return Cache[1418] ?? DecodeAt(1418, 45527, 269); }
    /// <summary>
    /// 215 bytes, 45796..46010.
    /// </summary>
    public static string CachedText1419() { return Cache[1419] ?? DecodeAt(1419, 45796, 215); }
    /// <summary>
    /// 236 bytes, 46011..46246.
    /// </summary>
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
    /// A single byte at 46327.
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
    /// <summary>
    /// 32 bytes, 46553..46584.
    /// </summary>
    public static string CachedText1455() { return Cache[1455] ?? DecodeAt(1455, 46553, 32); }
    public static string CachedText1456() { return Cache[1456] ?? DecodeAt(1456, 46585, 35); }
    public static string CachedText1457() { return Cache[1457] ?? DecodeAt(1457, 46620, 33); }
    public static string CachedText1458() { return Cache[1458] ?? DecodeAt(1458, 46653, 5); }
    public static string CachedText1459() { return Cache[1459] ?? DecodeAt(1459, 46658, 3); }
    /// <summary>
    /// Two bytes, 46661..46662.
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
    /// Two bytes, 46769..46770.
    /// </summary>
    public static string CachedText1468() { return Cache[1468] ?? DecodeAt(1468, 46769, 2); }
    public static string CachedText1469() { return Cache[1469] ?? DecodeAt(1469, 46771, 14); }
    /// <summary>
    /// 46785 + 13 = 46798.
    /// </summary>
    public static string CachedText1470() { return Cache[1470] ?? DecodeAt(1470, 46785, 13); }

		/// <summary>
		/// The same lookup, written as an explicit null test with two early returns rather than ??.
		/// </summary>
		public static string GetString1471()
		{
			// The slot is read once for the test and again for the return. As long as nothing else
			// writes the slot between the two reads, both reads see the same string.
			if (StringTable.Cache[1471] != null)
			{
				// Cache hit: returns the stored string without touching encodedText.
				return StringTable.Cache[1471];
			}
			// Nine bytes, 46798..46806, directly after entry 1470.
			return StringTable.DecodeAt(1471, 46798, 9);
		}

		public static string GetString1472()
		{
			if (StringTable.Cache[1472] != null)
			{
				return StringTable.Cache[1472];
			}
			return StringTable.DecodeAt(1472, 46807, 7);
		}

		public static string GetString1473()
		{
			if (StringTable.Cache[1473] != null)
			{
				return StringTable.Cache[1473];
			}
			return StringTable.DecodeAt(1473, 46814, 21);
		}

		public static string GetString1474()
		{
			if (StringTable.Cache[1474] != null)
			{
				return StringTable.Cache[1474];
			}
			return StringTable.DecodeAt(1474, 46835, 42);
		}

		public static string GetString1475()
		{
			if (StringTable.Cache[1475] != null)
			{
				return StringTable.Cache[1475];
			}
			return StringTable.DecodeAt(1475, 46877, 43);
		}

		public static string GetString1476()
		{
			if (StringTable.Cache[1476] != null)
			{
				return StringTable.Cache[1476];
			}
			// Two bytes, 46920..46921.
			return StringTable.DecodeAt(1476, 46920, 2);
		}

		public static string GetString1477()
		{
			if (StringTable.Cache[1477] != null)
			{
				return StringTable.Cache[1477];
			}
			return StringTable.DecodeAt(1477, 46922, 10);
		}

		public static string GetString1478()
		{
			if (StringTable.Cache[1478] != null)
			{
				return StringTable.Cache[1478];
			}
			// 46932 + 72 = 47004.
			return StringTable.DecodeAt(1478, 46932, 72);
		}

		public static string GetString1479()
		{
			if (StringTable.Cache[1479] != null)
			{
				return StringTable.Cache[1479];
			}
			return StringTable.DecodeAt(1479, 47004, 16);
		}

		public static string GetString1480()
		{
			if (StringTable.Cache[1480] != null)
			{
				return StringTable.Cache[1480];
			}
			return StringTable.DecodeAt(1480, 47020, 17);
		}

		public static string GetString1481()
		{
			if (StringTable.Cache[1481] != null)
			{
				return StringTable.Cache[1481];
			}
			return StringTable.DecodeAt(1481, 47037, 12);
		}

		public static string GetString1482()
		{
			if (StringTable.Cache[1482] != null)
			{
				return StringTable.Cache[1482];
			}
			return StringTable.DecodeAt(1482, 47049, 6);
		}

		public static string GetString1483()
		{
			if (StringTable.Cache[1483] != null)
			{
				return StringTable.Cache[1483];
			}
			return StringTable.DecodeAt(1483, 47055, 57);
		}

		public static string GetString1484()
		{
			if (StringTable.Cache[1484] != null)
			{
				return StringTable.Cache[1484];
			}
			return StringTable.DecodeAt(1484, 47112, 34);
		}

		public static string GetString1485()
		{
			if (StringTable.Cache[1485] != null)
			{
				return StringTable.Cache[1485];
			}
			return StringTable.DecodeAt(1485, 47146, 6);
		}

		public static string GetString1486()
		{
			if (StringTable.Cache[1486] != null)
			{
				return StringTable.Cache[1486];
			}
			return StringTable.DecodeAt(1486, 47152, 43);
		}

		public static string GetString1487()
		{
			if (StringTable.Cache[1487] != null)
			{
				return StringTable.Cache[1487];
			}
			return StringTable.DecodeAt(1487, 47195, 45);
		}

		public static string GetString1488()
		{
			if (StringTable.Cache[1488] != null)
			{
				return StringTable.Cache[1488];
			}
			return StringTable.DecodeAt(1488, 47240, 52);
		}

		public static string GetString1489()
		{
			if (StringTable.Cache[1489] != null)
			{
				return StringTable.Cache[1489];
			}
			// Five bytes, 47292..47296.
			return StringTable.DecodeAt(1489, 47292, 5);
		}

		public static string GetString1490()
		{
			if (StringTable.Cache[1490] != null)
			{
				return StringTable.Cache[1490];
			}
			return StringTable.DecodeAt(1490, 47297, 21);
		}

		public static string GetString1491()
		{
			if (StringTable.Cache[1491] != null)
			{
				return StringTable.Cache[1491];
			}
			return StringTable.DecodeAt(1491, 47318, 45);
		}

		public static string GetString1492()
		{
			if (StringTable.Cache[1492] != null)
			{
				return StringTable.Cache[1492];
			}
			return StringTable.DecodeAt(1492, 47363, 39);
		}

		public static string GetString1493()
		{
			if (StringTable.Cache[1493] != null)
			{
				return StringTable.Cache[1493];
			}
			return StringTable.DecodeAt(1493, 47402, 15);
		}

		public static string GetString1494()
		{
			if (StringTable.Cache[1494] != null)
			{
				return StringTable.Cache[1494];
			}
			return StringTable.DecodeAt(1494, 47417, 62);
		}

		public static string GetString1495()
		{
			if (StringTable.Cache[1495] != null)
			{
				return StringTable.Cache[1495];
			}
			return StringTable.DecodeAt(1495, 47479, 20);
		}

		public static string GetString1496()
		{
			if (StringTable.Cache[1496] != null)
			{
				return StringTable.Cache[1496];
			}
			return StringTable.DecodeAt(1496, 47499, 16);
		}

		public static string GetString1497()
		{
			if (StringTable.Cache[1497] != null)
			{
				return StringTable.Cache[1497];
			}
			return StringTable.DecodeAt(1497, 47515, 34);
		}

		public static string GetString1498()
		{
			if (StringTable.Cache[1498] != null)
			{
				return StringTable.Cache[1498];
			}
			return StringTable.DecodeAt(1498, 47549, 29);
		}

		public static string GetString1499()
		{
			if (StringTable.Cache[1499] != null)
			{
				return StringTable.Cache[1499];
			}
			return StringTable.DecodeAt(1499, 47578, 8);
		}

		public static string GetString1500()
		{
			if (StringTable.Cache[1500] != null)
			{
				return StringTable.Cache[1500];
			}
			// 42 bytes, 47586..47627.
			return StringTable.DecodeAt(1500, 47586, 42);
		}

		public static string GetString1501()
		{
			if (StringTable.Cache[1501] != null)
			{
				return StringTable.Cache[1501];
			}
			return StringTable.DecodeAt(1501, 47628, 61);
		}

		public static string GetString1502()
		{
			if (StringTable.Cache[1502] != null)
			{
				return StringTable.Cache[1502];
			}
			return StringTable.DecodeAt(1502, 47689, 53);
		}

		public static string GetString1503()
		{
			if (StringTable.Cache[1503] != null)
			{
				return StringTable.Cache[1503];
			}
			return StringTable.DecodeAt(1503, 47742, 26);
		}

		public static string GetString1504()
		{
			if (StringTable.Cache[1504] != null)
			{
				return StringTable.Cache[1504];
			}
			return StringTable.DecodeAt(1504, 47768, 43);
		}

		public static string GetString1505()
		{
			if (StringTable.Cache[1505] != null)
			{
				return StringTable.Cache[1505];
			}
			return StringTable.DecodeAt(1505, 47811, 15);
		}

		public static string GetString1506()
		{
			if (StringTable.Cache[1506] != null)
			{
				return StringTable.Cache[1506];
			}
			return StringTable.DecodeAt(1506, 47826, 15);
		}

		public static string GetString1507()
		{
			if (StringTable.Cache[1507] != null)
			{
				return StringTable.Cache[1507];
			}
			return StringTable.DecodeAt(1507, 47841, 22);
		}

		public static string GetString1508()
		{
			if (StringTable.Cache[1508] != null)
			{
				return StringTable.Cache[1508];
			}
			// 80 bytes, 47863..47942.
			return StringTable.DecodeAt(1508, 47863, 80);
		}

		public static string GetString1509()
		{
			if (StringTable.Cache[1509] != null)
			{
				return StringTable.Cache[1509];
			}
			// Entries 1509 and 1510 take 76 bytes each, 47943..48018 and 48019..48094.
			return StringTable.DecodeAt(1509, 47943, 76);
		}

		public static string GetString1510()
		{
			if (StringTable.Cache[1510] != null)
			{
				return StringTable.Cache[1510];
			}
			return StringTable.DecodeAt(1510, 48019, 76);
		}

		public static string GetString1511()
		{
			if (StringTable.Cache[1511] != null)
			{
				return StringTable.Cache[1511];
			}
			return StringTable.DecodeAt(1511, 48095, 15);
		}

		public static string GetString1512()
		{
			if (StringTable.Cache[1512] != null)
			{
				return StringTable.Cache[1512];
			}
			return StringTable.DecodeAt(1512, 48110, 19);
		}

		public static string GetString1513()
		{
			if (StringTable.Cache[1513] != null)
			{
				return StringTable.Cache[1513];
			}
			return StringTable.DecodeAt(1513, 48129, 12);
		}

		public static string GetString1514()
		{
			if (StringTable.Cache[1514] != null)
			{
				return StringTable.Cache[1514];
			}
			return StringTable.DecodeAt(1514, 48141, 16);
		}

		public static string GetString1515()
		{
			if (StringTable.Cache[1515] != null)
			{
				return StringTable.Cache[1515];
			}
			return StringTable.DecodeAt(1515, 48157, 26);
		}

		public static string GetString1516()
		{
			if (StringTable.Cache[1516] != null)
			{
				return StringTable.Cache[1516];
			}
			return StringTable.DecodeAt(1516, 48183, 15);
		}

		public static string GetString1517()
		{
			if (StringTable.Cache[1517] != null)
			{
				return StringTable.Cache[1517];
			}
			return StringTable.DecodeAt(1517, 48198, 19);
		}

		public static string GetString1518()
		{
			if (StringTable.Cache[1518] != null)
			{
				return StringTable.Cache[1518];
			}
			return StringTable.DecodeAt(1518, 48217, 16);
		}

		public static string GetString1519()
		{
			if (StringTable.Cache[1519] != null)
			{
				return StringTable.Cache[1519];
			}
			return StringTable.DecodeAt(1519, 48233, 32);
		}

		public static string GetString1520()
		{
			if (StringTable.Cache[1520] != null)
			{
				return StringTable.Cache[1520];
			}
			return StringTable.DecodeAt(1520, 48265, 8);
		}

		public static string GetString1521()
		{
			if (StringTable.Cache[1521] != null)
			{
				return StringTable.Cache[1521];
			}
			return StringTable.DecodeAt(1521, 48273, 33);
		}

		public static string GetString1522()
		{
			if (StringTable.Cache[1522] != null)
			{
				return StringTable.Cache[1522];
			}
			return StringTable.DecodeAt(1522, 48306, 15);
		}

		public static string GetString1523()
		{
			if (StringTable.Cache[1523] != null)
			{
				return StringTable.Cache[1523];
			}
			return StringTable.DecodeAt(1523, 48321, 6);
		}

		public static string GetString1524()
		{
			if (StringTable.Cache[1524] != null)
			{
				return StringTable.Cache[1524];
			}
			return StringTable.DecodeAt(1524, 48327, 20);
		}

		public static string GetString1525()
		{
			if (StringTable.Cache[1525] != null)
			{
				return StringTable.Cache[1525];
			}
			// 48347 + 106 = 48453.
			return StringTable.DecodeAt(1525, 48347, 106);
		}

		public static string GetString1526()
		{
			if (StringTable.Cache[1526] != null)
			{
				return StringTable.Cache[1526];
			}
			return StringTable.DecodeAt(1526, 48453, 10);
		}

		public static string GetString1527()
		{
			if (StringTable.Cache[1527] != null)
			{
				return StringTable.Cache[1527];
			}
			return StringTable.DecodeAt(1527, 48463, 69);
		}

		public static string GetString1528()
		{
			if (StringTable.Cache[1528] != null)
			{
				return StringTable.Cache[1528];
			}
			return StringTable.DecodeAt(1528, 48532, 6);
		}

		public static string GetString1529()
		{
			if (StringTable.Cache[1529] != null)
			{
				return StringTable.Cache[1529];
			}
			return StringTable.DecodeAt(1529, 48538, 10);
		}

		public static string GetString1530()
		{
			if (StringTable.Cache[1530] != null)
			{
				return StringTable.Cache[1530];
			}
			// Nine bytes, 48548..48556.
			return StringTable.DecodeAt(1530, 48548, 9);
		}

		public static string GetString1531()
		{
			if (StringTable.Cache[1531] != null)
			{
				return StringTable.Cache[1531];
			}
			return StringTable.DecodeAt(1531, 48557, 17);
		}

		public static string GetString1532()
		{
			if (StringTable.Cache[1532] != null)
			{
				return StringTable.Cache[1532];
			}
			return StringTable.DecodeAt(1532, 48574, 24);
		}

		public static string GetString1533()
		{
			if (StringTable.Cache[1533] != null)
			{
				return StringTable.Cache[1533];
			}
			return StringTable.DecodeAt(1533, 48598, 16);
		}

		public static string GetString1534()
		{
			if (StringTable.Cache[1534] != null)
			{
				return StringTable.Cache[1534];
			}
			return StringTable.DecodeAt(1534, 48614, 10);
		}

		public static string GetString1535()
		{
			if (StringTable.Cache[1535] != null)
			{
				return StringTable.Cache[1535];
			}
			return StringTable.DecodeAt(1535, 48624, 18);
		}

		public static string GetString1536()
		{
			if (StringTable.Cache[1536] != null)
			{
				return StringTable.Cache[1536];
			}
			return StringTable.DecodeAt(1536, 48642, 21);
		}

		public static string GetString1537()
		{
			if (StringTable.Cache[1537] != null)
			{
				return StringTable.Cache[1537];
			}
			return StringTable.DecodeAt(1537, 48663, 19);
		}

		public static string GetString1538()
		{
			if (StringTable.Cache[1538] != null)
			{
				return StringTable.Cache[1538];
			}
			return StringTable.DecodeAt(1538, 48682, 16);
		}

		public static string GetString1539()
		{
			if (StringTable.Cache[1539] != null)
			{
				return StringTable.Cache[1539];
			}
			return StringTable.DecodeAt(1539, 48698, 9);
		}

		public static string GetString1540()
		{
			if (StringTable.Cache[1540] != null)
			{
				return StringTable.Cache[1540];
			}
			return StringTable.DecodeAt(1540, 48707, 19);
		}

		public static string GetString1541()
		{
			if (StringTable.Cache[1541] != null)
			{
				return StringTable.Cache[1541];
			}
			return StringTable.DecodeAt(1541, 48726, 23);
		}

		public static string GetString1542()
		{
			if (StringTable.Cache[1542] != null)
			{
				return StringTable.Cache[1542];
			}
			return StringTable.DecodeAt(1542, 48749, 28);
		}

		public static string GetString1543()
		{
			if (StringTable.Cache[1543] != null)
			{
				return StringTable.Cache[1543];
			}
			return StringTable.DecodeAt(1543, 48777, 16);
		}

		public static string GetString1544()
		{
			if (StringTable.Cache[1544] != null)
			{
				return StringTable.Cache[1544];
			}
			return StringTable.DecodeAt(1544, 48793, 13);
		}

		public static string GetString1545()
		{
			if (StringTable.Cache[1545] != null)
			{
				return StringTable.Cache[1545];
			}
			return StringTable.DecodeAt(1545, 48806, 20);
		}

		public static string GetString1546()
		{
			if (StringTable.Cache[1546] != null)
			{
				return StringTable.Cache[1546];
			}
			return StringTable.DecodeAt(1546, 48826, 47);
		}

		public static string GetString1547()
		{
			if (StringTable.Cache[1547] != null)
			{
				return StringTable.Cache[1547];
			}
			return StringTable.DecodeAt(1547, 48873, 41);
		}

		public static string GetString1548()
		{
			if (StringTable.Cache[1548] != null)
			{
				return StringTable.Cache[1548];
			}
			return StringTable.DecodeAt(1548, 48914, 45);
		}

		public static string GetString1549()
		{
			if (StringTable.Cache[1549] != null)
			{
				return StringTable.Cache[1549];
			}
			// 59 bytes, 48959..49017.
			return StringTable.DecodeAt(1549, 48959, 59);
		}

		public static string GetString1550()
		{
			if (StringTable.Cache[1550] != null)
			{
				return StringTable.Cache[1550];
			}
			// 53 bytes, 49018..49070.
			return StringTable.DecodeAt(1550, 49018, 53);
		}

		public static string GetString1551()
		{
			if (StringTable.Cache[1551] != null)
			{
				return StringTable.Cache[1551];
			}
			return StringTable.DecodeAt(1551, 49071, 57);
		}

		public static string GetString1552()
		{
			if (StringTable.Cache[1552] != null)
			{
				return StringTable.Cache[1552];
			}
			return StringTable.DecodeAt(1552, 49128, 26);
		}

		public static string GetString1553()
		{
			if (StringTable.Cache[1553] != null)
			{
				return StringTable.Cache[1553];
			}
			return StringTable.DecodeAt(1553, 49154, 31);
		}

		public static string GetString1554()
		{
			if (StringTable.Cache[1554] != null)
			{
				return StringTable.Cache[1554];
			}
			return StringTable.DecodeAt(1554, 49185, 35);
		}

		public static string GetString1555()
		{
			if (StringTable.Cache[1555] != null)
			{
				return StringTable.Cache[1555];
			}
			return StringTable.DecodeAt(1555, 49220, 37);
		}

		public static string GetString1556()
		{
			if (StringTable.Cache[1556] != null)
			{
				return StringTable.Cache[1556];
			}
			return StringTable.DecodeAt(1556, 49257, 19);
		}

		public static string GetString1557()
		{
			if (StringTable.Cache[1557] != null)
			{
				return StringTable.Cache[1557];
			}
			return StringTable.DecodeAt(1557, 49276, 6);
		}

		public static string GetString1558()
		{
			if (StringTable.Cache[1558] != null)
			{
				return StringTable.Cache[1558];
			}
			return StringTable.DecodeAt(1558, 49282, 11);
		}

		public static string GetString1559()
		{
			if (StringTable.Cache[1559] != null)
			{
				return StringTable.Cache[1559];
			}
			return StringTable.DecodeAt(1559, 49293, 16);
		}

		public static string GetString1560()
		{
			if (StringTable.Cache[1560] != null)
			{
				return StringTable.Cache[1560];
			}
			// 49309 + 15 = 49324.
			return StringTable.DecodeAt(1560, 49309, 15);
		}

		public static string GetString1561()
		{
			if (StringTable.Cache[1561] != null)
			{
				return StringTable.Cache[1561];
			}
			return StringTable.DecodeAt(1561, 49324, 14);
		}

		public static string GetString1562()
		{
			if (StringTable.Cache[1562] != null)
			{
				return StringTable.Cache[1562];
			}
			return StringTable.DecodeAt(1562, 49338, 17);
		}

		public static string GetString1563()
		{
			if (StringTable.Cache[1563] != null)
			{
				return StringTable.Cache[1563];
			}
			return StringTable.DecodeAt(1563, 49355, 46);
		}

		public static string GetString1564()
		{
			if (StringTable.Cache[1564] != null)
			{
				return StringTable.Cache[1564];
			}
			return StringTable.DecodeAt(1564, 49401, 55);
		}

		public static string GetString1565()
		{
			if (StringTable.Cache[1565] != null)
			{
				return StringTable.Cache[1565];
			}
			return StringTable.DecodeAt(1565, 49456, 17);
		}

		public static string GetString1566()
		{
			if (StringTable.Cache[1566] != null)
			{
				return StringTable.Cache[1566];
			}
			return StringTable.DecodeAt(1566, 49473, 10);
		}

		public static string GetString1567()
		{
			if (StringTable.Cache[1567] != null)
			{
				return StringTable.Cache[1567];
			}
			return StringTable.DecodeAt(1567, 49483, 8);
		}

		public static string GetString1568()
		{
			if (StringTable.Cache[1568] != null)
			{
				return StringTable.Cache[1568];
			}
			return StringTable.DecodeAt(1568, 49491, 40);
		}

		public static string GetString1569()
		{
			if (StringTable.Cache[1569] != null)
			{
				return StringTable.Cache[1569];
			}
			return StringTable.DecodeAt(1569, 49531, 31);
		}

		public static string GetString1570()
		{
			if (StringTable.Cache[1570] != null)
			{
				return StringTable.Cache[1570];
			}
			// 64 bytes, 49562..49625.
			return StringTable.DecodeAt(1570, 49562, 64);
		}

		public static string GetString1571()
		{
			if (StringTable.Cache[1571] != null)
			{
				return StringTable.Cache[1571];
			}
			return StringTable.DecodeAt(1571, 49626, 20);
		}

		public static string GetString1572()
		{
			if (StringTable.Cache[1572] != null)
			{
				return StringTable.Cache[1572];
			}
			return StringTable.DecodeAt(1572, 49646, 28);
		}

		public static string GetString1573()
		{
			if (StringTable.Cache[1573] != null)
			{
				return StringTable.Cache[1573];
			}
			return StringTable.DecodeAt(1573, 49674, 33);
		}

		public static string GetString1574()
		{
			if (StringTable.Cache[1574] != null)
			{
				return StringTable.Cache[1574];
			}
			return StringTable.DecodeAt(1574, 49707, 6);
		}

		public static string GetString1575()
		{
			if (StringTable.Cache[1575] != null)
			{
				return StringTable.Cache[1575];
			}
			return StringTable.DecodeAt(1575, 49713, 25);
		}

		public static string GetString1576()
		{
			if (StringTable.Cache[1576] != null)
			{
				return StringTable.Cache[1576];
			}
			return StringTable.DecodeAt(1576, 49738, 10);
		}

		public static string GetString1577()
		{
			if (StringTable.Cache[1577] != null)
			{
				return StringTable.Cache[1577];
			}
			return StringTable.DecodeAt(1577, 49748, 34);
		}

		public static string GetString1578()
		{
			if (StringTable.Cache[1578] != null)
			{
				return StringTable.Cache[1578];
			}
			return StringTable.DecodeAt(1578, 49782, 34);
		}

		public static string GetString1579()
		{
			if (StringTable.Cache[1579] != null)
			{
				return StringTable.Cache[1579];
			}
			return StringTable.DecodeAt(1579, 49816, 35);
		}

		public static string GetString1580()
		{
			if (StringTable.Cache[1580] != null)
			{
				return StringTable.Cache[1580];
			}
			// 23 bytes, 49851..49873.
			return StringTable.DecodeAt(1580, 49851, 23);
		}

		public static string GetString1581()
		{
			if (StringTable.Cache[1581] != null)
			{
				return StringTable.Cache[1581];
			}
			return StringTable.DecodeAt(1581, 49874, 20);
		}

		public static string GetString1582()
		{
			if (StringTable.Cache[1582] != null)
			{
				return StringTable.Cache[1582];
			}
			return StringTable.DecodeAt(1582, 49894, 25);
		}

		public static string GetString1583()
		{
			if (StringTable.Cache[1583] != null)
			{
				return StringTable.Cache[1583];
			}
			return StringTable.DecodeAt(1583, 49919, 22);
		}

		public static string GetString1584()
		{
			if (StringTable.Cache[1584] != null)
			{
				return StringTable.Cache[1584];
			}
			return StringTable.DecodeAt(1584, 49941, 25);
		}

		public static string GetString1585()
		{
			if (StringTable.Cache[1585] != null)
			{
				return StringTable.Cache[1585];
			}
			return StringTable.DecodeAt(1585, 49966, 22);
		}

		public static string GetString1586()
		{
			if (StringTable.Cache[1586] != null)
			{
				return StringTable.Cache[1586];
			}
			return StringTable.DecodeAt(1586, 49988, 10);
		}

		public static string GetString1587()
		{
			if (StringTable.Cache[1587] != null)
			{
				return StringTable.Cache[1587];
			}
			// Four bytes, 49998..50001.
			return StringTable.DecodeAt(1587, 49998, 4);
		}

		public static string GetString1588()
		{
			if (StringTable.Cache[1588] != null)
			{
				return StringTable.Cache[1588];
			}
			return StringTable.DecodeAt(1588, 50002, 9);
		}

		public static string GetString1589()
		{
			if (StringTable.Cache[1589] != null)
			{
				return StringTable.Cache[1589];
			}
			return StringTable.DecodeAt(1589, 50011, 15);
		}

		public static string GetString1590()
		{
			if (StringTable.Cache[1590] != null)
			{
				return StringTable.Cache[1590];
			}
			return StringTable.DecodeAt(1590, 50026, 13);
		}

		public static string GetString1591()
		{
			if (StringTable.Cache[1591] != null)
			{
				return StringTable.Cache[1591];
			}
			return StringTable.DecodeAt(1591, 50039, 19);
		}

		public static string GetString1592()
		{
			if (StringTable.Cache[1592] != null)
			{
				return StringTable.Cache[1592];
			}
			return StringTable.DecodeAt(1592, 50058, 7);
		}

		public static string GetString1593()
		{
			if (StringTable.Cache[1593] != null)
			{
				return StringTable.Cache[1593];
			}
			return StringTable.DecodeAt(1593, 50065, 9);
		}

		public static string GetString1594()
		{
			if (StringTable.Cache[1594] != null)
			{
				return StringTable.Cache[1594];
			}
			return StringTable.DecodeAt(1594, 50074, 12);
		}

		public static string GetString1595()
		{
			if (StringTable.Cache[1595] != null)
			{
				return StringTable.Cache[1595];
			}
			return StringTable.DecodeAt(1595, 50086, 14);
		}

		public static string GetString1596()
		{
			if (StringTable.Cache[1596] != null)
			{
				return StringTable.Cache[1596];
			}
			return StringTable.DecodeAt(1596, 50100, 18);
		}

		public static string GetString1597()
		{
			if (StringTable.Cache[1597] != null)
			{
				return StringTable.Cache[1597];
			}
			return StringTable.DecodeAt(1597, 50118, 8);
		}

		public static string GetString1598()
		{
			if (StringTable.Cache[1598] != null)
			{
				return StringTable.Cache[1598];
			}
			return StringTable.DecodeAt(1598, 50126, 18);
		}

		public static string GetString1599()
		{
			if (StringTable.Cache[1599] != null)
			{
				return StringTable.Cache[1599];
			}
			return StringTable.DecodeAt(1599, 50144, 7);
		}

		public static string GetString1600()
		{
			if (StringTable.Cache[1600] != null)
			{
				return StringTable.Cache[1600];
			}
			// 50151 + 18 = 50169.
			return StringTable.DecodeAt(1600, 50151, 18);
		}

		public static string GetString1601()
		{
			if (StringTable.Cache[1601] != null)
			{
				return StringTable.Cache[1601];
			}
			return StringTable.DecodeAt(1601, 50169, 11);
		}

		public static string GetString1602()
		{
			if (StringTable.Cache[1602] != null)
			{
				return StringTable.Cache[1602];
			}
			return StringTable.DecodeAt(1602, 50180, 17);
		}

		public static string GetString1603()
		{
			if (StringTable.Cache[1603] != null)
			{
				return StringTable.Cache[1603];
			}
			return StringTable.DecodeAt(1603, 50197, 18);
		}

		public static string GetString1604()
		{
			if (StringTable.Cache[1604] != null)
			{
				return StringTable.Cache[1604];
			}
			return StringTable.DecodeAt(1604, 50215, 17);
		}

		public static string GetString1605()
		{
			if (StringTable.Cache[1605] != null)
			{
				return StringTable.Cache[1605];
			}
			return StringTable.DecodeAt(1605, 50232, 25);
		}

		public static string GetString1606()
		{
			if (StringTable.Cache[1606] != null)
			{
				return StringTable.Cache[1606];
			}
			return StringTable.DecodeAt(1606, 50257, 11);
		}

		public static string GetString1607()
		{
			if (StringTable.Cache[1607] != null)
			{
				return StringTable.Cache[1607];
			}
			return StringTable.DecodeAt(1607, 50268, 30);
		}

		public static string GetString1608()
		{
			if (StringTable.Cache[1608] != null)
			{
				return StringTable.Cache[1608];
			}
			return StringTable.DecodeAt(1608, 50298, 32);
		}

		public static string GetString1609()
		{
			if (StringTable.Cache[1609] != null)
			{
				return StringTable.Cache[1609];
			}
			return StringTable.DecodeAt(1609, 50330, 21);
		}

		public static string GetString1610()
		{
			if (StringTable.Cache[1610] != null)
			{
				return StringTable.Cache[1610];
			}
			return StringTable.DecodeAt(1610, 50351, 19);
		}

		public static string GetString1611()
		{
			if (StringTable.Cache[1611] != null)
			{
				return StringTable.Cache[1611];
			}
			return StringTable.DecodeAt(1611, 50370, 14);
		}

		public static string GetString1612()
		{
			if (StringTable.Cache[1612] != null)
			{
				return StringTable.Cache[1612];
			}
			// 100 bytes, 50384..50483.
			return StringTable.DecodeAt(1612, 50384, 100);
		}

		public static string GetString1613()
		{
			if (StringTable.Cache[1613] != null)
			{
				return StringTable.Cache[1613];
			}
			return StringTable.DecodeAt(1613, 50484, 47);
		}

		public static string GetString1614()
		{
			if (StringTable.Cache[1614] != null)
			{
				return StringTable.Cache[1614];
			}
			return StringTable.DecodeAt(1614, 50531, 57);
		}

		public static string GetString1615()
		{
			if (StringTable.Cache[1615] != null)
			{
				return StringTable.Cache[1615];
			}
			return StringTable.DecodeAt(1615, 50588, 46);
		}

		public static string GetString1616()
		{
			if (StringTable.Cache[1616] != null)
			{
				return StringTable.Cache[1616];
			}
			// 64 bytes, 50634..50697.
			return StringTable.DecodeAt(1616, 50634, 64);
		}

		public static string GetString1617()
		{
			if (StringTable.Cache[1617] != null)
			{
				return StringTable.Cache[1617];
			}
			return StringTable.DecodeAt(1617, 50698, 7);
		}

		public static string GetString1618()
		{
			if (StringTable.Cache[1618] != null)
			{
				return StringTable.Cache[1618];
			}
			return StringTable.DecodeAt(1618, 50705, 5);
		}

		public static string GetString1619()
		{
			if (StringTable.Cache[1619] != null)
			{
				return StringTable.Cache[1619];
			}
			return StringTable.DecodeAt(1619, 50710, 8);
		}

		public static string GetString1620()
		{
			if (StringTable.Cache[1620] != null)
			{
				return StringTable.Cache[1620];
			}
			return StringTable.DecodeAt(1620, 50718, 9);
		}

		/// <summary>
		/// The last slot, 1621, takes the same path as the others.
		/// </summary>
		public static string GetString1621()
		{
			// A null slot falls through to DecodeAt; otherwise the stored string comes back
			// unchanged.
			if (StringTable.Cache[1621] != null)
			{
				return StringTable.Cache[1621];
			}
			// Bytes 50727..50738. For every getter to work, encodedText needs at least 50739 bytes
			// and Cache at least 1622 slots.
			return StringTable.DecodeAt(1621, 50727, 12);
		}
}
}
