/*
 * Keeps 154 fixed text values packed into one UTF-8 byte array that is stored in masked form, and
 * hands each one out as a string on first request. The static constructor allocates the cache and
 * then unmasks the array in place by XORing each byte with its own position and the constant 170.
 * The runtime runs it before any static member is touched, so every getter reads unmasked bytes.
 * Each numbered getter hard-codes a cache slot, a start offset and a byte count, returns the
 * cached string when the slot is filled, and otherwise calls Decode, which converts that slice and
 * stores it. The slices run back to back from offset 0 with no gaps or overlaps, ending at byte
 * 3564.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace App.Strings {
/// <summary>
/// LayoutKind.Auto lets the runtime order instance fields freely, and CharSet.Auto only governs how
/// string fields are marshaled; the class declares only static fields, which belong to no instance
/// layout, so neither setting changes how the members below behave.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class StringTable {
 /// <summary>
 /// Masked in the literal, unmasked once by the static constructor's loop, and afterwards plain
 /// UTF-8; within this class only Decode reads it. Because the unmask is an XOR with a
 /// position-dependent mask, running the loop a second time would mask the bytes again and every
 /// later decode would return different text. The field is internal, static and not readonly, so
 /// code elsewhere in the assembly can reach it.
 /// </summary>
 internal static byte[] EncodedBytes;
 /// <summary>
 /// One slot per getter, 154 in all, indexed 0 to 153. A null slot means "not decoded yet".
 /// Encoding.GetString never returns null, so once Decode has filled a slot, its getter keeps
 /// returning that stored instance without touching the bytes again, barring a race on the first
 /// read.
 /// </summary>
 internal static string[] CachedStrings;
 /// <summary>
 /// Turns bytes offset through offset + count - 1 of the unmasked table into a string, stores it at
 /// slot index and returns it. All three numbers come from the caller. If offset + count exceeds
 /// the table length, GetString throws ArgumentOutOfRangeException before anything is stored. If
 /// index is 154 or more, the decode succeeds but the store throws IndexOutOfRangeException. Decode
 /// itself never checks whether the slot is already filled; the getters' ?? does that.
 /// </summary>
 private static string Decode( int index, int offset, int count ) {
  // count is a byte length, not a character count: a slice holding multi-byte UTF-8 sequences
  // yields fewer chars than count, for example a three-byte sequence becomes one char.
  // Encoding.UTF8 replaces malformed sequences with U+FFFD instead of throwing, so a slice that
  // cut through a sequence would produce replacement characters rather than an error.
  string value = System.Text.Encoding . UTF8 . GetString ( EncodedBytes, offset, count );
  // The write is not synchronized. If two threads find the same slot empty at once, both decode
  // and both store, and the later write replaces the earlier with a string of equal content.
  // Callers then differ only in which instance they hold.
  CachedStrings [ index ] = value;
  // Returning the local instead of re-reading the slot gives the caller the string this call
  // produced, even if another thread stored its own copy in between.
  return value;
 }
 /// <summary>
 /// Pattern shared by every getter: ?? evaluates the Decode call only when the slot is null, so
 /// decoding is paid for once per slot, on the first call. Slot 0 starts the table at offset 0 and
 /// takes one byte.
 /// </summary>
 public static string GetString0() {
  return CachedStrings [ 0 ] ?? Decode ( 0, 0, 1 );
 }
 /// <summary>
 /// Offset 1 follows directly from slot 0 (0 + 1). A one-byte slice decodes to one char: that byte
 /// itself when it is below 128, or U+FFFD when it is 128 or above, since such a byte cannot stand
 /// alone in UTF-8.
 /// </summary>
 public static string GetString1() {
  return CachedStrings [ 1 ] ?? Decode ( 1, 1, 1 );
 }
 /// <summary>
 /// Covers bytes 2 through 33 inclusive, 32 bytes. The next slice therefore starts at 2 + 32 = 34,
 /// which is exactly the offset GetString3 uses.
 /// </summary>
 public static string GetString2() {
  return CachedStrings [ 2 ] ?? Decode ( 2, 2, 32 );
 }
 /// <summary>
 /// Every offset in this class equals the previous getter's offset plus its count, across all 154
 /// getters. Changing one count without shifting every later offset would make neighbouring strings
 /// overlap or leave bytes unread.
 /// </summary>
 public static string GetString3() {
  return CachedStrings [ 3 ] ?? Decode ( 3, 34, 47 );
 }
 /// <summary>
 /// Getters can be called in any order: decoding one slot reads only its own slice and the already
 /// unmasked table, and never depends on another slot being filled first.
 /// </summary>
 public static string GetString4() {
  return CachedStrings [ 4 ] ?? Decode ( 4, 81, 27 );
 }
 /// <summary>
 /// The getter tests only for null. A non-null string placed in this slot by any other code that
 /// can reach the internal array is returned as is, and this slice is then never decoded.
 /// </summary>
 public static string GetString5() {
  return CachedStrings [ 5 ] ?? Decode ( 5, 108, 4 );
 }
 public static string GetString6() {
  return CachedStrings [ 6 ] ?? Decode ( 6, 112, 29 );
 }
 public static string GetString7() {
  return CachedStrings [ 7 ] ?? Decode ( 7, 141, 21 );
 }
 public static string GetString8() {
  return CachedStrings [ 8 ] ?? Decode ( 8, 162, 3 );
 }
 public static string GetString9() {
  return CachedStrings [ 9 ] ?? Decode ( 9, 165, 16 );
 }
 public static string GetString10() {
  return CachedStrings [ 10 ] ?? Decode ( 10, 181, 44 );
 }
 public static string GetString11() {
  return CachedStrings [ 11 ] ?? Decode ( 11, 225, 35 );
 }
 public static string GetString12() {
  return CachedStrings [ 12 ] ?? Decode ( 12, 260, 16 );
 }
 public static string GetString13() {
  return CachedStrings [ 13 ] ?? Decode ( 13, 276, 56 );
 }
 public static string GetString14() {
  return CachedStrings [ 14 ] ?? Decode ( 14, 332, 46 );
 }
 public static string GetString15() {
  return CachedStrings [ 15 ] ?? Decode ( 15, 378, 28 );
 }
 public static string GetString16() {
  return CachedStrings [ 16 ] ?? Decode ( 16, 406, 44 );
 }
 public static string GetString17() {
  return CachedStrings [ 17 ] ?? Decode ( 17, 450, 36 );
 }
 public static string GetString18() {
  return CachedStrings [ 18 ] ?? Decode ( 18, 486, 30 );
 }
 public static string GetString19() {
  return CachedStrings [ 19 ] ?? Decode ( 19, 516, 7 );
 }
 public static string GetString20() {
  return CachedStrings [ 20 ] ?? Decode ( 20, 523, 9 );
 }
 public static string GetString21() {
  return CachedStrings [ 21 ] ?? Decode ( 21, 532, 13 );
 }
 public static string GetString22() {
  return CachedStrings [ 22 ] ?? Decode ( 22, 545, 19 );
 }
 public static string GetString23() {
  return CachedStrings [ 23 ] ?? Decode ( 23, 564, 11 );
 }
 public static string GetString24() {
  return CachedStrings [ 24 ] ?? Decode ( 24, 575, 10 );
 }
 public static string GetString25() {
  return CachedStrings [ 25 ] ?? Decode ( 25, 585, 15 );
 }
 public static string GetString26() {
  return CachedStrings [ 26 ] ?? Decode ( 26, 600, 56 );
 }
 public static string GetString27() {
  return CachedStrings [ 27 ] ?? Decode ( 27, 656, 38 );
 }
 public static string GetString28() {
  return CachedStrings [ 28 ] ?? Decode ( 28, 694, 21 );
 }
 public static string GetString29() {
  return CachedStrings [ 29 ] ?? Decode ( 29, 715, 10 );
 }
 public static string GetString30() {
  return CachedStrings [ 30 ] ?? Decode ( 30, 725, 15 );
 }
 public static string GetString31() {
  return CachedStrings [ 31 ] ?? Decode ( 31, 740, 14 );
 }
 public static string GetString32() {
  return CachedStrings [ 32 ] ?? Decode ( 32, 754, 6 );
 }
 public static string GetString33() {
  return CachedStrings [ 33 ] ?? Decode ( 33, 760, 10 );
 }
 public static string GetString34() {
  // Slot index and method number agree here, as in every getter. A getter that passed another
  // getter's index would hand back that other string whenever its slot happened to be filled
  // first, and would otherwise overwrite it with its own slice.
  return CachedStrings [ 34 ] ?? Decode ( 34, 770, 85 );
 }
 public static string GetString35() {
  return CachedStrings [ 35 ] ?? Decode ( 35, 855, 46 );
 }
 public static string GetString36() {
  return CachedStrings [ 36 ] ?? Decode ( 36, 901, 22 );
 }
 public static string GetString37() {
  return CachedStrings [ 37 ] ?? Decode ( 37, 923, 18 );
 }
 public static string GetString38() {
  return CachedStrings [ 38 ] ?? Decode ( 38, 941, 58 );
 }
 public static string GetString39() {
  return CachedStrings [ 39 ] ?? Decode ( 39, 999, 64 );
 }
 public static string GetString40() {
  return CachedStrings [ 40 ] ?? Decode ( 40, 1063, 18 );
 }
 public static string GetString41() {
  return CachedStrings [ 41 ] ?? Decode ( 41, 1081, 21 );
 }
 public static string GetString42() {
  return CachedStrings [ 42 ] ?? Decode ( 42, 1102, 45 );
 }
 public static string GetString43() {
  return CachedStrings [ 43 ] ?? Decode ( 43, 1147, 27 );
 }
 public static string GetString44() {
  return CachedStrings [ 44 ] ?? Decode ( 44, 1174, 8 );
 }
 public static string GetString45() {
  return CachedStrings [ 45 ] ?? Decode ( 45, 1182, 14 );
 }
 public static string GetString46() {
  return CachedStrings [ 46 ] ?? Decode ( 46, 1196, 9 );
 }
 public static string GetString47() {
  return CachedStrings [ 47 ] ?? Decode ( 47, 1205, 14 );
 }
 public static string GetString48() {
  return CachedStrings [ 48 ] ?? Decode ( 48, 1219, 43 );
 }
 public static string GetString49() {
  return CachedStrings [ 49 ] ?? Decode ( 49, 1262, 26 );
 }
 public static string GetString50() {
  return CachedStrings [ 50 ] ?? Decode ( 50, 1288, 11 );
 }
 public static string GetString51() {
  return CachedStrings [ 51 ] ?? Decode ( 51, 1299, 20 );
 }
 public static string GetString52() {
  return CachedStrings [ 52 ] ?? Decode ( 52, 1319, 31 );
 }
 public static string GetString53() {
  return CachedStrings [ 53 ] ?? Decode ( 53, 1350, 29 );
 }
 public static string GetString54() {
  return CachedStrings [ 54 ] ?? Decode ( 54, 1379, 15 );
 }
 public static string GetString55() {
  return CachedStrings [ 55 ] ?? Decode ( 55, 1394, 10 );
 }
 public static string GetString56() {
  return CachedStrings [ 56 ] ?? Decode ( 56, 1404, 36 );
 }
 public static string GetString57() {
  return CachedStrings [ 57 ] ?? Decode ( 57, 1440, 52 );
 }
 public static string GetString58() {
  return CachedStrings [ 58 ] ?? Decode ( 58, 1492, 15 );
 }
 public static string GetString59() {
  return CachedStrings [ 59 ] ?? Decode ( 59, 1507, 13 );
 }
 public static string GetString60() {
  return CachedStrings [ 60 ] ?? Decode ( 60, 1520, 22 );
 }
 public static string GetString61() {
  return CachedStrings [ 61 ] ?? Decode ( 61, 1542, 11 );
 }
 public static string GetString62() {
  return CachedStrings [ 62 ] ?? Decode ( 62, 1553, 16 );
 }
 public static string GetString63() {
  return CachedStrings [ 63 ] ?? Decode ( 63, 1569, 19 );
 }
 public static string GetString64() {
  return CachedStrings [ 64 ] ?? Decode ( 64, 1588, 14 );
 }
 public static string GetString65() {
  return CachedStrings [ 65 ] ?? Decode ( 65, 1602, 15 );
 }
 public static string GetString66() {
  return CachedStrings [ 66 ] ?? Decode ( 66, 1617, 53 );
 }
 public static string GetString67() {
  return CachedStrings [ 67 ] ?? Decode ( 67, 1670, 13 );
 }
 public static string GetString68() {
  return CachedStrings [ 68 ] ?? Decode ( 68, 1683, 21 );
 }
 public static string GetString69() {
  return CachedStrings [ 69 ] ?? Decode ( 69, 1704, 29 );
 }
 public static string GetString70() {
  return CachedStrings [ 70 ] ?? Decode ( 70, 1733, 16 );
 }
 public static string GetString71() {
  return CachedStrings [ 71 ] ?? Decode ( 71, 1749, 7 );
 }
 public static string GetString72() {
  return CachedStrings [ 72 ] ?? Decode ( 72, 1756, 13 );
 }
 public static string GetString73() {
  return CachedStrings [ 73 ] ?? Decode ( 73, 1769, 5 );
 }
 public static string GetString74() {
  return CachedStrings [ 74 ] ?? Decode ( 74, 1774, 71 );
 }
 public static string GetString75() {
  return CachedStrings [ 75 ] ?? Decode ( 75, 1845, 27 );
 }
 public static string GetString76() {
  return CachedStrings [ 76 ] ?? Decode ( 76, 1872, 8 );
 }
 public static string GetString77() {
  return CachedStrings [ 77 ] ?? Decode ( 77, 1880, 12 );
 }
 public static string GetString78() {
  return CachedStrings [ 78 ] ?? Decode ( 78, 1892, 19 );
 }
 public static string GetString79() {
  return CachedStrings [ 79 ] ?? Decode ( 79, 1911, 10 );
 }
 public static string GetString80() {
  return CachedStrings [ 80 ] ?? Decode ( 80, 1921, 54 );
 }
 public static string GetString81() {
  return CachedStrings [ 81 ] ?? Decode ( 81, 1975, 16 );
 }
 public static string GetString82() {
  return CachedStrings [ 82 ] ?? Decode ( 82, 1991, 31 );
 }
 public static string GetString83() {
  return CachedStrings [ 83 ] ?? Decode ( 83, 2022, 77 );
 }
 public static string GetString84() {
  return CachedStrings [ 84 ] ?? Decode ( 84, 2099, 4 );
 }
 public static string GetString85() {
  return CachedStrings [ 85 ] ?? Decode ( 85, 2103, 8 );
 }
 public static string GetString86() {
  return CachedStrings [ 86 ] ?? Decode ( 86, 2111, 4 );
 }
 public static string GetString87() {
  return CachedStrings [ 87 ] ?? Decode ( 87, 2115, 7 );
 }
 public static string GetString88() {
  return CachedStrings [ 88 ] ?? Decode ( 88, 2122, 31 );
 }
 public static string GetString89() {
  return CachedStrings [ 89 ] ?? Decode ( 89, 2153, 28 );
 }
 public static string GetString90() {
  return CachedStrings [ 90 ] ?? Decode ( 90, 2181, 6 );
 }
 public static string GetString91() {
  return CachedStrings [ 91 ] ?? Decode ( 91, 2187, 54 );
 }
 public static string GetString92() {
  return CachedStrings [ 92 ] ?? Decode ( 92, 2241, 47 );
 }
 public static string GetString93() {
  return CachedStrings [ 93 ] ?? Decode ( 93, 2288, 17 );
 }
 public static string GetString94() {
  return CachedStrings [ 94 ] ?? Decode ( 94, 2305, 50 );
 }
 public static string GetString95() {
  return CachedStrings [ 95 ] ?? Decode ( 95, 2355, 37 );
 }
 public static string GetString96() {
  return CachedStrings [ 96 ] ?? Decode ( 96, 2392, 6 );
 }
 public static string GetString97() {
  return CachedStrings [ 97 ] ?? Decode ( 97, 2398, 15 );
 }
 public static string GetString98() {
  // GetString98 to GetString100 each take 9 bytes, at 2413, 2422 and 2431. Equal lengths say
  // nothing about equal contents, and because the mask depends on position, two identical strings
  // stored at different offsets would still have different masked bytes in the literal.
  return CachedStrings [ 98 ] ?? Decode ( 98, 2413, 9 );
 }
 public static string GetString99() {
  return CachedStrings [ 99 ] ?? Decode ( 99, 2422, 9 );
 }
 public static string GetString100() {
  return CachedStrings [ 100 ] ?? Decode ( 100, 2431, 9 );
 }
 public static string GetString101() {
  return CachedStrings [ 101 ] ?? Decode ( 101, 2440, 44 );
 }
 public static string GetString102() {
  return CachedStrings [ 102 ] ?? Decode ( 102, 2484, 37 );
 }
 public static string GetString103() {
  return CachedStrings [ 103 ] ?? Decode ( 103, 2521, 17 );
 }
 public static string GetString104() {
  return CachedStrings [ 104 ] ?? Decode ( 104, 2538, 65 );
 }
 public static string GetString105() {
  return CachedStrings [ 105 ] ?? Decode ( 105, 2603, 30 );
 }
 public static string GetString106() {
  return CachedStrings [ 106 ] ?? Decode ( 106, 2633, 15 );
 }
 public static string GetString107() {
  return CachedStrings [ 107 ] ?? Decode ( 107, 2648, 21 );
 }
 public static string GetString108() {
  return CachedStrings [ 108 ] ?? Decode ( 108, 2669, 29 );
 }
 public static string GetString109() {
  return CachedStrings [ 109 ] ?? Decode ( 109, 2698, 14 );
 }
 public static string GetString110() {
  return CachedStrings [ 110 ] ?? Decode ( 110, 2712, 16 );
 }
 public static string GetString111() {
  return CachedStrings [ 111 ] ?? Decode ( 111, 2728, 22 );
 }
 public static string GetString112() {
  return CachedStrings [ 112 ] ?? Decode ( 112, 2750, 14 );
 }
 public static string GetString113() {
  return CachedStrings [ 113 ] ?? Decode ( 113, 2764, 9 );
 }
 public static string GetString114() {
  return CachedStrings [ 114 ] ?? Decode ( 114, 2773, 15 );
 }
 public static string GetString115() {
  return CachedStrings [ 115 ] ?? Decode ( 115, 2788, 7 );
 }
 public static string GetString116() {
  return CachedStrings [ 116 ] ?? Decode ( 116, 2795, 54 );
 }
 public static string GetString117() {
  return CachedStrings [ 117 ] ?? Decode ( 117, 2849, 43 );
 }
 public static string GetString118() {
  return CachedStrings [ 118 ] ?? Decode ( 118, 2892, 5 );
 }
 public static string GetString119() {
  return CachedStrings [ 119 ] ?? Decode ( 119, 2897, 9 );
 }
 public static string GetString120() {
  return CachedStrings [ 120 ] ?? Decode ( 120, 2906, 37 );
 }
 public static string GetString121() {
  return CachedStrings [ 121 ] ?? Decode ( 121, 2943, 16 );
 }
 public static string GetString122() {
  return CachedStrings [ 122 ] ?? Decode ( 122, 2959, 53 );
 }
 public static string GetString123() {
  return CachedStrings [ 123 ] ?? Decode ( 123, 3012, 33 );
 }
 public static string GetString124() {
  return CachedStrings [ 124 ] ?? Decode ( 124, 3045, 9 );
 }
 public static string GetString125() {
  return CachedStrings [ 125 ] ?? Decode ( 125, 3054, 16 );
 }
 public static string GetString126() {
  return CachedStrings [ 126 ] ?? Decode ( 126, 3070, 8 );
 }
 public static string GetString127() {
  return CachedStrings [ 127 ] ?? Decode ( 127, 3078, 27 );
 }
 public static string GetString128() {
  return CachedStrings [ 128 ] ?? Decode ( 128, 3105, 4 );
 }
 public static string GetString129() {
  return CachedStrings [ 129 ] ?? Decode ( 129, 3109, 19 );
 }
 public static string GetString130() {
  return CachedStrings [ 130 ] ?? Decode ( 130, 3128, 16 );
 }
 public static string GetString131() {
  return CachedStrings [ 131 ] ?? Decode ( 131, 3144, 12 );
 }
 public static string GetString132() {
  // A three-byte slice, 3156 to 3158. Its decoded Length can be anywhere from 1, when the bytes
  // form one complete three-byte UTF-8 sequence, up to 3.
  return CachedStrings [ 132 ] ?? Decode ( 132, 3156, 3 );
 }
 public static string GetString133() {
  return CachedStrings [ 133 ] ?? Decode ( 133, 3159, 1 );
 }
 public static string GetString134() {
  return CachedStrings [ 134 ] ?? Decode ( 134, 3160, 4 );
 }
 public static string GetString135() {
  return CachedStrings [ 135 ] ?? Decode ( 135, 3164, 4 );
 }
 public static string GetString136() {
  return CachedStrings [ 136 ] ?? Decode ( 136, 3168, 5 );
 }
 public static string GetString137() {
  return CachedStrings [ 137 ] ?? Decode ( 137, 3173, 9 );
 }
 public static string GetString138() {
  return CachedStrings [ 138 ] ?? Decode ( 138, 3182, 6 );
 }
 public static string GetString139() {
  return CachedStrings [ 139 ] ?? Decode ( 139, 3188, 4 );
 }
 public static string GetString140() {
  return CachedStrings [ 140 ] ?? Decode ( 140, 3192, 9 );
 }
 public static string GetString141() {
  return CachedStrings [ 141 ] ?? Decode ( 141, 3201, 4 );
 }
 public static string GetString142() {
  return CachedStrings [ 142 ] ?? Decode ( 142, 3205, 5 );
 }
 public static string GetString143() {
  return CachedStrings [ 143 ] ?? Decode ( 143, 3210, 43 );
 }
 public static string GetString144() {
  return CachedStrings [ 144 ] ?? Decode ( 144, 3253, 72 );
 }
 public static string GetString145() {
  // The largest slice: 202 bytes, from 3325 through 3526. The whole slice is decoded in a single
  // call on first use, and later calls return the cached string.
  return CachedStrings [ 145 ] ?? Decode ( 145, 3325, 202 );
 }
 public static string GetString146() {
  return CachedStrings [ 146 ] ?? Decode ( 146, 3527, 25 );
 }
 public static string GetString147() {
  return CachedStrings [ 147 ] ?? Decode ( 147, 3552, 4 );
 }
 public static string GetString148() {
  return CachedStrings [ 148 ] ?? Decode ( 148, 3556, 1 );
 }
 public static string GetString149() {
  // Two bytes, 3557 and 3558. The result's Length is 1 when the pair forms one complete two-byte
  // UTF-8 sequence and 2 otherwise, so Length need not equal count.
  return CachedStrings [ 149 ] ?? Decode ( 149, 3557, 2 );
 }
 public static string GetString150() {
  return CachedStrings [ 150 ] ?? Decode ( 150, 3559, 2 );
 }
 public static string GetString151() {
  return CachedStrings [ 151 ] ?? Decode ( 151, 3561, 2 );
 }
 public static string GetString152() {
  return CachedStrings [ 152 ] ?? Decode ( 152, 3563, 1 );
 }
 public static string GetString153() {
  // The last slice, the single byte at 3564. It ends at 3564 + 1 = 3565, so every getter succeeds
  // only if the table holds at least 3565 bytes. No getter reads any byte beyond 3564.
  return CachedStrings [ 153 ] ?? Decode ( 153, 3564, 1 );
 }
 /// <summary>
 /// The runtime runs this once, before the first access to any static member, so no getter can
 /// observe masked bytes or a null cache array. If it threw, every later use of the type would fail
 /// with TypeInitializationException.
 /// </summary>
 static StringTable( ) {
  // 154 matches getters 0 through 153, and every entry starts null, which the getters read as "not
  // decoded yet". A shorter array would let the highest getters decode their slice and then throw
  // when Decode stores it.
  CachedStrings = new string[154];
  // The literal holds masked values, so they cannot be read as text directly. Position i here is
  // the same offset i the getters use, and each byte's mask depends on that i, so inserting or
  // removing a byte shifts both the later slices and the masks of all later bytes.
  EncodedBytes = new byte[]{144,144,238,200,199,195,201,201,130,215,207,129,213,194,208,133,211,216,215,215,158,196,140,192,146,213,223,195,150,211,198,220,252,238,206,232,231,227,233,233,162,247,239,161,245,226,240,165,252,242,244,252,190,236,229,238,230,246,253,177,248,246,249,240,202,204,147,217,147,200,204,139,141,145,192,133,148,142,146,128,212,184,186,191,173,209,184,152,158,150,132,148,165,131,155,135,171,172,173,225,231,239,170,172,171,175,165,165,136,147,130,150,153,186,182,249,186,186,176,184,166,182,239,235,246,240,175,229,87,12,8,1,79,91,88,95,24,88,17,92,15,100,69,75,65,11,69,25,90,90,80,88,70,86,17,11,22,16,79,4,119,44,102,102,122,76,109,99,68,106,108,100,68,98,64,96,118,126,108,124,122,90,114,104,127,80,124,126,101,114,46,53,77,16,88,20,73,79,68,8,12,22,13,34,18,31,94,30,75,65,32,73,70,2,80,93,19,7,4,3,76,12,70,8,99,14,38,60,35,12,32,34,49,38,36,123,102,96,63,117,39,124,120,113,59,49,41,48,17,39,40,107,45,102,110,13,154,147,213,128,237,195,195,222,199,230,206,212,203,194,214,196,206,210,215,215,251,209,201,208,252,210,221,212,210,228,192,199,239,234,229,250,205,227,227,254,231,185,160,166,253,183,249,162,186,179,253,247,235,242,223,233,234,169,235,160,172,207,164,173,151,199,200,136,154,155,158,215,153,209,157,200,163,137,145,136,180,154,149,156,154,172,136,143,151,146,157,130,181,155,155,134,175,241,232,238,181,255,177,234,226,235,165,175,179,170,135,177,162,225,163,232,228,135,236,229,175,250,147,189,185,164,177,155,75,70,77,77,125,91,94,72,67,78,83,100,72,82,73,64,72,90,76,80,81,81,114,92,95,86,84,17,69,67,70,80,107,102,123,41,107,97,121,96,103,98,114,117,111,104,106,118,58,122,106,124,62,113,115,105,50,96,101,97,102,120,102,97,15,15,43,5,1,28,9,87,66,68,27,81,27,64,72,69,82,24,12,1,68,4,77,71,42,67,72,12,90,22,0,1,56,113,51,123,51,102,15,33,45,48,37,37,61,117,57,127,122,124,35,105,35,120,124,117,49,39,40,107,45,102,110,13,154,147,213,128,134,233,229,227,227,239,137,226,202,200,215,192,252,210,212,220,253,211,211,206,215,229,223,221,195,218,209,143,164,200,228,230,253,234,218,226,238,246,237,228,188,167,169,165,222,212,214,220,221,243,243,238,247,197,255,253,227,250,241,214,152,142,137,157,139,169,133,129,135,160,146,132,135,147,129,161,147,137,157,154,138,144,142,132,137,198,141,203,214,208,143,197,183,236,228,233,175,172,175,168,177,176,239,178,174,166,182,160,224,128,163,232,228,135,236,229,175,233,171,227,236,143,228,225,87,118,8,4,14,116,87,30,95,126,26,122,93,19,89,120,121,73,93,88,74,90,88,7,18,20,75,1,75,16,20,29,105,127,112,51,117,62,54,85,50,59,125,40,42,39,101,113,110,105,34,98,44,98,103,47,111,41,48,54,109,39,105,50,74,67,9,29,26,29,86,22,83,30,73,37,3,11,1,17,31,61,20,16,27,59,25,17,23,7,21,53,31,5,17,22,62,36,58,48,10,42,32,40,54,38,36,123,102,96,63,117,39,124,28,60,50,58,40,56,22,54,60,52,34,50,18,60,198,206,237,199,219,194,227,221,199,205,154,129,129,220,148,216,157,155,144,220,208,202,209,222,198,203,138,202,135,141,236,133,178,246,164,169,232,230,224,232,193,247,248,187,253,178,190,221,170,163,229,181,190,254,232,233,224,169,235,163,235,190,184,181,152,142,155,157,143,157,152,215,194,152,211,156,202,199,137,132,137,144,194,217,133,203,129,184,156,134,157,148,132,150,128,144,174,241,232,238,181,255,177,234,226,235,165,175,179,170,167,177,162,225,163,232,228,135,236,229,175,250,254,241,144,190,184,176,16,11,83,27,83,19,1,0,15,102,78,69,6,72,66,5,86,82,75,77,87,81,91,16,31,30,14,116,88,66,89,80,120,106,124,108,74,102,126,104,97,119,111,115,127,66,106,112,119,85,121,116,123,123,79,105,96,118,113,124,101,45,52,50,17,91,21,78,78,71,9,3,23,14,35,21,30,93,31,84,64,35,72,65,3,83,92,27,27,31,21,50,2,15,78,14,120,113,16,121,118,50,101,8,44,54,45,36,52,38,48,32,62,21,57,52,59,59,15,41,32,54,49,60,37,109,116,114,209,155,213,142,142,135,201,195,215,206,227,213,222,157,223,148,128,227,136,129,195,150,146,157,225,199,194,212,215,218,250,212,231,238,178,169,245,189,241,177,199,237,228,206,224,194,234,240,247,254,234,248,234,246,243,243,172,214,254,228,251,242,230,244,158,142,166,136,131,138,136,190,150,145,133,128,139,148,170,132,151,158,156,217,141,139,142,152,147,158,131,209,147,153,129,152,175,170,186,189,167,160,162,190,226,162,178,164,230,169,171,177,250,168,173,169,174,176,174,169,183,183,254,151,186,162,167,189,16,11,15,82,30,82,11,13,10,64,84,89,28,92,21,31,98,11,0,68,23,17,0,75,93,95,69,92,83,9,114,89,127,120,96,108,106,53,44,42,121,51,125,38,64,107,113,118,114,93,113,117,123,88,121,105,91,125,118,126,44,55,51,110,90,22,79,46,11,27,37,3,4,12,90,65,65,28,84,24,93,91,85,89,45,22,6,24,72,83,11,64,11,91,84,52,62,63,58,32,44,58,56,40,49,121,96,58,116,58,3,32,46,18,54,63,49,101,124,122,41,99,45,118,118,122,116,27,229,255,136,239,225,250,226,233,229,198,212,231,207,203,193,236,212,221,215,254,219,203,250,212,222,214,254,208,219,210,246,204,195,239,178,169,245,191,241,202,231,247,198,232,234,226,202,228,247,254,218,224,215,251,166,189,191,179,192,240,226,255,174,181,205,144,216,148,201,193,171,136,150,165,137,141,131,169,133,136,159,185,129,176,154,197,220,208,210,189,191,165,214,177,187,160,132,143,230,142,171,187,138,164,174,166,142,160,171,162,134,188,147,191,190,176,178,186,149,185,232,168,224,172,145,178,160,147,67,71,77,122,75,76,89,95,75,87,89,27,6,0,95,21,71,28,24,17,93,75,68,7,73,2,10,105,6,15,73,28,77,110,124,79,103,99,105,94,103,96,117,115,111,115,125,63,58,60,99,41,99,56,60,48,50,64,117,114,99,101,125,97,19,47,13,26,13,29,5,29,22,12,18,91,70,28,85,95,34,75,64,4,57,26,8,59,27,31,21,34,19,20,1,7,35,63,49,14,43,59,26,34,46,54,45,36,15,35,126,107,29,62,44,15,49,51,41,48,55,26,52,107,118,122,116,46,154,145,240,153,150,210,235,200,214,245,207,205,211,202,193,236,222,252,221,205,232,208,208,200,223,214,252,208,212,210,216,143,164,204,237,253,216,224,224,248,239,230,204,224,228,226,232,191,186,224,168,228,217,250,232,203,253,255,229,252,243,219,245,247,143,135,175,140,154,153,131,129,151,142,133,178,143,157,129,223,212,188,157,141,168,144,144,136,159,150,163,152,140,146,206,213,231,235,156,166,186,174,160,152,172,170,180,178,252,231,191,245,167,247,248,152,168,190,181,177,179,177,188,180,131,185,189,161,89,17,8,82,31,82,107,72,86,117,79,77,83,74,65,118,83,65,93,112,77,123,85,79,87,80,68,94,68,78,113,88,122,127,113,51,46,116,60,112,75,112,68,104,116,98,103,113,117,105,97,92,115,111,104,100,40,51,55,106,38,106,51,53,71,75,19,88,19,38,31,41,11,17,5,2,18,8,22,28,63,22,8,13,7,50,19,8,28,7,74,95,59,24,1,27,62,113,104,100,110,11,3,3,7,14,47,52,40,51,11,53,63,53,98,121,121,36,108,32,117,115,124,113,53,35,44,111,209,158,146,241,158,151,209,129,130,194,195,194,195,212,215,138,201,211,217,203,219,133,231,198,131,137,232,129,142,202,142,206,184,177,208,185,186,242,209,173,175,163,219,250,181,250,217,191,193,224,172,228,195,208,236,248,252,246,244,171,182,176,239,165,151,204,200,193,141,155,148,215,153,210,218,185,214,223,153,204,181,139,157,151,184,150,144,152,189,131,149,159,160,152,152,128,167,174,242,231,129,191,169,163,148,172,172,180,171,162,254,229,247,251,156,150,144,154,242,146,162,182,190,135,185,187,161,184,79,121,77,72,74,70,66,74,2,88,16,
  92,6,69,93,81,95,72,24,86,88,31,27,70,3,78,23,17,30,84,64,77,48,112,58,51,86,63,52,112,43,35,97,117,38,104,98,99,105,126,108,57,101,44,97,33,92,124,100,49,117,118,120,118,31,7,9,29,11,11,82,63,7,2,4,65,29,87,25,69,24,2,12,28,13,81,92,57,19,7,17,81,30,22,7,29,112,107,51,120,51,111,24,37,39,99,46,52,43,37,33,55,122,52,62,121,60,38,40,56,33,115,34,52,55,51,116,46,154,214,136,205,193,202,223,195,133,215,128,196,215,210,197,201,154,207,208,220,158,209,201,208,208,214,194,145,217,209,148,215,243,255,237,250,174,253,233,252,247,230,243,245,227,227,190,165,225,170,229,203,251,254,248,207,247,242,244,215,255,251,241,216,133,157,141,164,129,153,137,169,139,145,155,210,155,221,196,194,129,203,133,222,222,215,157,137,134,129,202,138,199,138,221,217,234,191,167,233,233,180,254,176,229,184,242,188,252,231,227,190,234,166,255,249,243,255,145,146,132,150,148,241,130,152,244,245,13,80,25,84,9,8,12,89,77,3,7,114,67,83,101,73,86,84,91,88,74,86,83,83,97,90,74,84,12,23,19,78,58,118,47,41,38,108,120,117,56,120,49,59,94,55,60,120,51,55,56,88,114,115,115,126,65,122,106,116,44,55,111,39,23,56,13,29,47,3,0,2,1,2,20,8,9,9,55,12,0,30,66,89,89,4,76,0,85,95,80,48,26,27,27,22,25,34,50,44,116,111,55,124,63,99,109,97,21,2,16,107,9,62,44,24,50,51,51,62,51,39,57,62,56,4,61,47,207,248,205,221,142,201,197,193,199,131,211,200,220,194,132,209,213,155,195,137,195,159,222,196,198,214,195,145,208,216,198,149,173,240,185,244,169,175,164,238,246,251,186,250,180,189,220,181,162,230,177,202,251,235,218,241,251,246,195,248,236,242,174,181,205,144,216,148,201,195,204,190,139,153,133,219,198,156,213,152,218,214,216,189,177,177,185,211,161,150,132,180,185,177,216,213,171,191,188,187,244,239,183,253,248,155,240,249,187,235,228,166,174,225,248,162,238,162,240,253,190,164,234,241,173,231,169,249,10,71,73,19,14,84,28,80,113,70,84,103,79,75,65,100,78,79,74,80,92,74,72,88,65,9,16,17,17,76,4,72,45,43,32,106,122,119,54,118,51,57,88,49,62,122,45,41,58,96,42,100,77,122,104,91,123,127,117,80,98,99,102,124,8,30,28,12,29,85,76,74,25,83,29,70,74,71,31,84,7,91,85,89,58,48,50,56,92,32,21,5,48,30,24,16,11,63,60,59,39,45,57,57,39,48,19,36,50,1,45,41,63,8,61,58,43,45,53,41,43,105,112,118,45,103,41,114,138,131,203,221,214,149,215,156,152,251,144,153,219,142,136,133,233,222,219,204,204,214,200,196,246,214,195,210,196,222,196,193,229,249,178,169,245,189,182,213,178,187,253,210,227,243,194,236,246,254,203,252,253,234,238,244,230,234,170,177,177,236,164,232,205,203,197,201,170,160,162,168,204,176,133,149,160,142,136,128,169,158,155,140,140,150,136,132,161,150,132,167,153,155,129,152,175,135,169,171,171,163,246,237,229,184,240,188,225,148,161,177,140,180,180,172,179,186,144,188,176,182,188,235,246,240,175,229,87,12,8,4,14,107,99,99,103,13,115,68,82,113,75,73,79,86,93,117,95,93,89,81,97,71,95,67,87,80,81,112,96,110,107,125,107,107,54,35,81,119,111,115,103,96,97,64,112,126,123,109,123,123,38,61,63,51,84,94,88,82,71,97,5,25,9,14,11,42,6,8,1,23,5,5,51,9,9,10,15,21,12,67,80,42,18,16,29,6,30,5,76,87,89,85,14,4,6,12,27,33,33,34,55,45,52,22,52,46,48,44,52,60,120,34,110,34,124,63,43,39,53,34,118,56,50,117,141,208,153,212,137,143,132,206,214,219,154,218,148,157,252,149,130,198,145,153,223,203,156,210,212,213,195,212,194,151,207,134,247,220,250,224,250,234,202,228,238,230,186,161,161,252,180,248,189,181,184,226,175,226,188,242,244,179,235,163,235,183,246,236,158,142,155,201,153,157,133,153,150,134,142,207,177,149,141,145,159,172,138,144,138,154,186,148,158,150,139,193,139,215,146,148,163,167,173,173,244,239,183,252,248,155,240,249,187,253,228,190,232,166,246,249,152,182,176,184,232,243,247,170,229,170,243,150,70,68,93,77,108,74,94,95,91,3,100,83,79,81,65,102,91,85,86,86,74,31,75,79,91,71,85,17,82,82,86,64,109,43,100,102,105,47,104,120,103,35,116,110,38,115,108,96,58,125,119,117,114,104,117,115,117,51,117,99,100,120,102,47,74,16,88,20,53,20,92,65,90,89,88,28,92,28,85,73,79,6,66,2,76,69,76,77,15,46,74,81,13,68,9,85,109,48,124,52,105,115,25,35,41,45,47,54,40,121,120,16,52,48,54,54,41,49,124,48,55,39,56,62,50,105,104,6,211,216,220,204,195,145,247,214,146,143,152,155,158,218,158,222,139,151,141,196,132,196,142,135,130,131,205,236,140,151,207,134,247,197,231,231,235,200,233,249,196,234,236,228,200,230,233,224,216,226,222,240,242,250,213,249,192,246,254,240,251,242,219,231,167,132,158,140,168,134,128,136,177,134,148,164,136,131,171,131,188,146,148,156,191,147,144,215,161,150,132,219,177,146,128,223,143,165,189,164,228,138,162,184,175,166,178,160,178,162,146,170,182,174,181,188,152,182,176,184,150,186,162,180,181,163,187,167,83,100,88,76,64,108,64,66,81,70,116,73,67,7,71,74,84,79,93,65,74,31,71,13,8,107,0,9,75,23,70,80,108,110,122,108,96,108,105,126,34,109,117,109,106,39,112,100,104,124,125,109,48,92,125,115,124,124,100,49,117,118,103,97,74,8,7,7,26,10,20,25,66,5,15,19,70,8,6,15,31,24,12,89,17,25,92,9,11,3,21,81,13,71,9,85,62,36,104,1,47,33,40,33,39,0,47,47,50,34,60,49,116,123,23,59,52,58,63,41,104,115,43,96,43,96,97,99,155,157,233,232,235,150,148,159,147,144,227,152,224,225,144,157,131,142,142,128,252,134,132,133,246,241,241,132,240,131,247,134,188,190,206,186,184,183,180,181,196,194,176,180,180,181,188,188,222,175,217,175,216,175,218,165,162,166,209,169,215,212,214,165,171,223,169,216,170,173,212,169,214,215,217,212,167,222,161,166,203,190,189,204,188,204,190,200,197,202,201,200,192,181,181,198,251,136,255,138,250,142,138,136,251,135,248,128,255,246,253,244,238,227,232,234,233,155,232,235,235,224,230,231,225,239,224,236,19,110,30,16,104,107,111,28,23,19,18,20,96,30,103,97,15,120,10,8,124,12,4,13,11,119,6,4,116,0,12,1,51,58,62,60,72,54,79,73,55,64,50,51,68,63,60,65,35,41,46,95,92,91,36,88,43,81,38,87,84,81,44,80,46,90,41,93,89,45,42,46,3,15,12,3,7,4,15,69,31,21,28,28,26,95,11,20,6,27,80,20,4,5,27,7,9,41,14,58,16,19,102,99,104,31,127,111,98};
  // Bounded by EncodedBytes.Length, so every element, including any beyond the last slice, is
  // unmasked exactly once.
  for ( int i = 0; i < EncodedBytes.Length; i++ ) {
   // i is an int, so the XOR is computed as int and the cast keeps only the low 8 bits. Only the
   // low byte of i matters, and positions 256 apart share a mask. For example, at i = 300 the low
   // byte is 44 and 44 ^ 170 = 134; at i = 44 the mask is the same 134. XOR is its own inverse: a
   // plain byte b stored at position i as b ^ i ^ 170 comes back as b here.
   EncodedBytes [ i ] = (byte) ( EncodedBytes [ i ] ^ i ^ 170 );
  }
 }
}
}
