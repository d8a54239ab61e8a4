/*
 * Serves a fixed table of text entries by decoding slices of the shared UTF-8 array EncodedBytes
 * on first request and keeping each result in CachedStrings. Each getter pairs a cache slot index
 * with a fixed byte offset and length. It returns the slot's string when that slot is non-null,
 * and otherwise calls DecodeAndCache, which decodes the slice, stores it in that slot and returns
 * it. Both static arrays must be assigned before the first call, and no code in this class assigns
 * them. The byte ranges sit back to back, so resizing one entry shifts every later offset.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace App.Resources
{
    /// <summary>
    /// Text entries decoded lazily from a shared UTF-8 byte block and cached per index.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringTable
    {
        /// <summary>
        /// Holds the bytes of every entry back to back, and getters read it only through their
        /// offset and length pairs. The last byte any getter reads is 8341 (offset 8341, length 1),
        /// so every getter can decode only if the array is at least 8342 bytes long. A null array
        /// makes Encoding.GetString throw ArgumentNullException. A shorter array makes it throw
        /// ArgumentOutOfRangeException for each entry whose range runs past the end.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// One slot per entry index: null means not yet decoded, and a non-null slot is returned as
        /// is. Slots are chosen by the getter's index, not by byte position. The highest index used
        /// is 720, so the array needs at least 721 elements. A shorter array throws
        /// IndexOutOfRangeException for getters past its end, and a null array throws
        /// NullReferenceException in every getter. Assigning a new array drops all cached results,
        /// so each entry is decoded again on its next request.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// Decodes one entry, stores it in its slot and returns that same instance, so the first
        /// call and every later cached call for an index yield the same reference. It does no range
        /// or null checks of its own: all validation comes from Encoding.GetString and the array
        /// store. If decoding throws, the store never happens, the slot stays null and the next
        /// call tries again.
        /// </summary>
        private static string DecodeAndCache(int index, int offset, int length)
        {
            // The length counts bytes, not characters. A 15-byte range gives 15 characters only
            // when every character is single-byte, and fewer when multi-byte sequences occur.
            // Encoding.UTF8 replaces invalid sequences with U+FFFD instead of throwing. Each range
            // must therefore start and end on character boundaries, or a character cut at the edge
            // comes out as replacement characters.
            string value = Encoding.UTF8.GetString(EncodedBytes, offset, length);
            // This store is what lets later calls skip decoding, because the getters test the slot
            // with ?? and GetString never returns null, even for a zero-length range. If two
            // threads call the same getter before either store lands, both decode and both store
            // equal text. The later store replaces the earlier reference, which matters only to
            // code that compares references.
            CachedStrings[index] = value;
            // Returns the local value rather than reading the slot again, so the caller gets the
            // string this call decoded even if another thread replaced the slot in between.
            return value;
        }

        /// <summary>
        /// Each getter follows this pattern. On the first call slot 0 is null, so DecodeAndCache(0,
        /// 0, 15) decodes bytes 0 through 14 and stores the result. On the second call the ??
        /// short-circuits and returns the stored string without touching EncodedBytes. Changing
        /// EncodedBytes after a slot is filled therefore does not change what the getter returns.
        /// </summary>
        public static string GetString0() => CachedStrings[0] ?? DecodeAndCache(0, 0, 15);
        /// <summary>
        /// Starts at 15 because entry 0 ended there: 0 + 15 = 15. Every getter below follows the
        /// same rule, its offset being the previous offset plus the previous length, so entry 1
        /// covers bytes 15 through 43. Lengthening or shortening one entry means moving the offset
        /// of every later getter by the same amount.
        /// </summary>
        public static string GetString1() => CachedStrings[1] ?? DecodeAndCache(1, 15, 29);
        /// <summary>
        /// Entry 2 reads bytes 44 through 59 (44 + 16 = 60), exactly where entry 3 begins. Each
        /// getter touches only its own slot and its own range, so getters can be called in any
        /// order.
        /// </summary>
        public static string GetString2() => CachedStrings[2] ?? DecodeAndCache(2, 44, 16);
        public static string GetString3() => CachedStrings[3] ?? DecodeAndCache(3, 60, 10);
        public static string GetString4() => CachedStrings[4] ?? DecodeAndCache(4, 70, 15);
        public static string GetString5() => CachedStrings[5] ?? DecodeAndCache(5, 85, 17);
        public static string GetString6() => CachedStrings[6] ?? DecodeAndCache(6, 102, 26);
        public static string GetString7() => CachedStrings[7] ?? DecodeAndCache(7, 128, 8);
        public static string GetString8() => CachedStrings[8] ?? DecodeAndCache(8, 136, 5);
        public static string GetString9() => CachedStrings[9] ?? DecodeAndCache(9, 141, 5);
        public static string GetString10() => CachedStrings[10] ?? DecodeAndCache(10, 146, 15);
        public static string GetString11() => CachedStrings[11] ?? DecodeAndCache(11, 161, 13);
        /// <summary>
        /// A longer entry, bytes 174 through 246 (174 + 73 = 247), which is where entry 13 begins.
        /// </summary>
        public static string GetString12() => CachedStrings[12] ?? DecodeAndCache(12, 174, 73);
        public static string GetString13() => CachedStrings[13] ?? DecodeAndCache(13, 247, 65);
        public static string GetString14() => CachedStrings[14] ?? DecodeAndCache(14, 312, 15);
        /// <summary>
        /// Entry 15 spans 109 bytes, from 327 to 435, and entry 16 starts at 436 = 327 + 109.
        /// </summary>
        public static string GetString15() => CachedStrings[15] ?? DecodeAndCache(15, 327, 109);
        public static string GetString16() => CachedStrings[16] ?? DecodeAndCache(16, 436, 13);
        public static string GetString17() => CachedStrings[17] ?? DecodeAndCache(17, 449, 7);
        public static string GetString18() => CachedStrings[18] ?? DecodeAndCache(18, 456, 29);
        public static string GetString19() => CachedStrings[19] ?? DecodeAndCache(19, 485, 36);
        public static string GetString20() => CachedStrings[20] ?? DecodeAndCache(20, 521, 7);
        public static string GetString21() => CachedStrings[21] ?? DecodeAndCache(21, 528, 43);
        public static string GetString22() => CachedStrings[22] ?? DecodeAndCache(22, 571, 53);
        /// <summary>
        /// Entry 23 is two bytes, 624 and 625. It decodes to two characters if both are
        /// single-byte, or to one if the pair forms a two-byte UTF-8 sequence.
        /// </summary>
        public static string GetString23() => CachedStrings[23] ?? DecodeAndCache(23, 624, 2);
        public static string GetString24() => CachedStrings[24] ?? DecodeAndCache(24, 626, 6);
        public static string GetString25() => CachedStrings[25] ?? DecodeAndCache(25, 632, 7);
        public static string GetString26() => CachedStrings[26] ?? DecodeAndCache(26, 639, 3);
        public static string GetString27() => CachedStrings[27] ?? DecodeAndCache(27, 642, 7);
        public static string GetString28() => CachedStrings[28] ?? DecodeAndCache(28, 649, 3);
        public static string GetString29() => CachedStrings[29] ?? DecodeAndCache(29, 652, 7);
        public static string GetString30() => CachedStrings[30] ?? DecodeAndCache(30, 659, 3);
        public static string GetString31() => CachedStrings[31] ?? DecodeAndCache(31, 662, 43);
        public static string GetString32() => CachedStrings[32] ?? DecodeAndCache(32, 705, 56);
        public static string GetString33() => CachedStrings[33] ?? DecodeAndCache(33, 761, 54);
        public static string GetString34() => CachedStrings[34] ?? DecodeAndCache(34, 815, 48);
        /// <summary>
        /// Entry 35 covers bytes 863 through 912. Its 50-byte length is only an upper bound on the
        /// character count, because UTF-8 spends one to four bytes per character.
        /// </summary>
        public static string GetString35() => CachedStrings[35] ?? DecodeAndCache(35, 863, 50);
        public static string GetString36() => CachedStrings[36] ?? DecodeAndCache(36, 913, 49);
        public static string GetString37() => CachedStrings[37] ?? DecodeAndCache(37, 962, 22);
        public static string GetString38() => CachedStrings[38] ?? DecodeAndCache(38, 984, 67);
        public static string GetString39() => CachedStrings[39] ?? DecodeAndCache(39, 1051, 31);
        public static string GetString40() => CachedStrings[40] ?? DecodeAndCache(40, 1082, 50);
        /// <summary>
        /// Entry 41 takes four bytes, 1132 through 1135, enough for anything from one four-byte
        /// character to four single-byte ones.
        /// </summary>
        public static string GetString41() => CachedStrings[41] ?? DecodeAndCache(41, 1132, 4);
        public static string GetString42() => CachedStrings[42] ?? DecodeAndCache(42, 1136, 15);
        public static string GetString43() => CachedStrings[43] ?? DecodeAndCache(43, 1151, 4);
        public static string GetString44() => CachedStrings[44] ?? DecodeAndCache(44, 1155, 15);
        public static string GetString45() => CachedStrings[45] ?? DecodeAndCache(45, 1170, 53);
        public static string GetString46() => CachedStrings[46] ?? DecodeAndCache(46, 1223, 19);
        public static string GetString47() => CachedStrings[47] ?? DecodeAndCache(47, 1242, 49);
        public static string GetString48() => CachedStrings[48] ?? DecodeAndCache(48, 1291, 5);
        public static string GetString49() => CachedStrings[49] ?? DecodeAndCache(49, 1296, 58);
        public static string GetString50() => CachedStrings[50] ?? DecodeAndCache(50, 1354, 21);
        public static string GetString51() => CachedStrings[51] ?? DecodeAndCache(51, 1375, 31);
        public static string GetString52() => CachedStrings[52] ?? DecodeAndCache(52, 1406, 47);
        public static string GetString53() => CachedStrings[53] ?? DecodeAndCache(53, 1453, 44);
        public static string GetString54() => CachedStrings[54] ?? DecodeAndCache(54, 1497, 57);
        public static string GetString55() => CachedStrings[55] ?? DecodeAndCache(55, 1554, 46);
        /// <summary>
        /// A one-byte range, byte 1600 only. Under UTF-8 a single byte can hold only an ASCII
        /// character, so any other content stored here decodes as a replacement character.
        /// </summary>
        public static string GetString56() => CachedStrings[56] ?? DecodeAndCache(56, 1600, 1);
        /// <summary>
        /// Entries 57 and 58 take three bytes each, 1601 through 1603 and 1604 through 1606. The
        /// start at 1601 follows from 1600 + 1 after the one-byte entry 56.
        /// </summary>
        public static string GetString57() => CachedStrings[57] ?? DecodeAndCache(57, 1601, 3);
        public static string GetString58() => CachedStrings[58] ?? DecodeAndCache(58, 1604, 3);
        public static string GetString59() => CachedStrings[59] ?? DecodeAndCache(59, 1607, 49);
        public static string GetString60() => CachedStrings[60] ?? DecodeAndCache(60, 1656, 50);
        public static string GetString61() => CachedStrings[61] ?? DecodeAndCache(61, 1706, 50);
        public static string GetString62() => CachedStrings[62] ?? DecodeAndCache(62, 1756, 23);
        public static string GetString63() => CachedStrings[63] ?? DecodeAndCache(63, 1779, 35);
        public static string GetString64() => CachedStrings[64] ?? DecodeAndCache(64, 1814, 50);
        public static string GetString65() => CachedStrings[65] ?? DecodeAndCache(65, 1864, 48);
        public static string GetString66() => CachedStrings[66] ?? DecodeAndCache(66, 1912, 4);
        public static string GetString67() => CachedStrings[67] ?? DecodeAndCache(67, 1916, 51);
        public static string GetString68() => CachedStrings[68] ?? DecodeAndCache(68, 1967, 5);
        public static string GetString69() => CachedStrings[69] ?? DecodeAndCache(69, 1972, 11);
        public static string GetString70() => CachedStrings[70] ?? DecodeAndCache(70, 1983, 55);
        public static string GetString71() => CachedStrings[71] ?? DecodeAndCache(71, 2038, 4);
        public static string GetString72() => CachedStrings[72] ?? DecodeAndCache(72, 2042, 3);
        public static string GetString73() => CachedStrings[73] ?? DecodeAndCache(73, 2045, 18);
        public static string GetString74() => CachedStrings[74] ?? DecodeAndCache(74, 2063, 3);
        public static string GetString75() => CachedStrings[75] ?? DecodeAndCache(75, 2066, 3);
        public static string GetString76() => CachedStrings[76] ?? DecodeAndCache(76, 2069, 18);
        public static string GetString77() => CachedStrings[77] ?? DecodeAndCache(77, 2087, 11);
        public static string GetString78() => CachedStrings[78] ?? DecodeAndCache(78, 2098, 5);
        public static string GetString79() => CachedStrings[79] ?? DecodeAndCache(79, 2103, 5);
        public static string GetString80() => CachedStrings[80] ?? DecodeAndCache(80, 2108, 4);
        public static string GetString81() => CachedStrings[81] ?? DecodeAndCache(81, 2112, 11);
        public static string GetString82() => CachedStrings[82] ?? DecodeAndCache(82, 2123, 21);
        public static string GetString83() => CachedStrings[83] ?? DecodeAndCache(83, 2144, 15);
        public static string GetString84() => CachedStrings[84] ?? DecodeAndCache(84, 2159, 16);
        public static string GetString85() => CachedStrings[85] ?? DecodeAndCache(85, 2175, 16);
        public static string GetString86() => CachedStrings[86] ?? DecodeAndCache(86, 2191, 18);
        public static string GetString87() => CachedStrings[87] ?? DecodeAndCache(87, 2209, 12);
        public static string GetString88() => CachedStrings[88] ?? DecodeAndCache(88, 2221, 13);
        public static string GetString89() => CachedStrings[89] ?? DecodeAndCache(89, 2234, 8);
        public static string GetString90() => CachedStrings[90] ?? DecodeAndCache(90, 2242, 20);
        public static string GetString91() => CachedStrings[91] ?? DecodeAndCache(91, 2262, 15);
        public static string GetString92() => CachedStrings[92] ?? DecodeAndCache(92, 2277, 16);
        public static string GetString93() => CachedStrings[93] ?? DecodeAndCache(93, 2293, 17);
        public static string GetString94() => CachedStrings[94] ?? DecodeAndCache(94, 2310, 19);
        public static string GetString95() => CachedStrings[95] ?? DecodeAndCache(95, 2329, 21);
        public static string GetString96() => CachedStrings[96] ?? DecodeAndCache(96, 2350, 3);
        public static string GetString97() => CachedStrings[97] ?? DecodeAndCache(97, 2353, 12);
        public static string GetString98() => CachedStrings[98] ?? DecodeAndCache(98, 2365, 15);
        public static string GetString99() => CachedStrings[99] ?? DecodeAndCache(99, 2380, 16);
        public static string GetString100() => CachedStrings[100] ?? DecodeAndCache(100, 2396, 13);
        public static string GetString101() => CachedStrings[101] ?? DecodeAndCache(101, 2409, 19);
        public static string GetString102() => CachedStrings[102] ?? DecodeAndCache(102, 2428, 15);
        /// <summary>
        /// Another one-byte entry at 2443, right after entry 102 ends (2428 + 15 = 2443).
        /// </summary>
        public static string GetString103() => CachedStrings[103] ?? DecodeAndCache(103, 2443, 1);
        public static string GetString104() => CachedStrings[104] ?? DecodeAndCache(104, 2444, 10);
        public static string GetString105() => CachedStrings[105] ?? DecodeAndCache(105, 2454, 8);
        public static string GetString106() => CachedStrings[106] ?? DecodeAndCache(106, 2462, 15);
        public static string GetString107() => CachedStrings[107] ?? DecodeAndCache(107, 2477, 17);
        public static string GetString108() => CachedStrings[108] ?? DecodeAndCache(108, 2494, 6);
        public static string GetString109() => CachedStrings[109] ?? DecodeAndCache(109, 2500, 10);
        public static string GetString110() => CachedStrings[110] ?? DecodeAndCache(110, 2510, 4);
        public static string GetString111() => CachedStrings[111] ?? DecodeAndCache(111, 2514, 57);
        public static string GetString112() => CachedStrings[112] ?? DecodeAndCache(112, 2571, 37);
        public static string GetString113() => CachedStrings[113] ?? DecodeAndCache(113, 2608, 18);
        public static string GetString114() => CachedStrings[114] ?? DecodeAndCache(114, 2626, 30);
        public static string GetString115() => CachedStrings[115] ?? DecodeAndCache(115, 2656, 6);
        /// <summary>
        /// Entries 116 through 119 take 1, 2, 1 and 1 bytes, covering 2662 through 2666 between
        /// them. Non-ASCII content would not fit in the one-byte ranges without decoding to
        /// replacement characters.
        /// </summary>
        public static string GetString116() => CachedStrings[116] ?? DecodeAndCache(116, 2662, 1);
        public static string GetString117() => CachedStrings[117] ?? DecodeAndCache(117, 2663, 2);
        public static string GetString118() => CachedStrings[118] ?? DecodeAndCache(118, 2665, 1);
        public static string GetString119() => CachedStrings[119] ?? DecodeAndCache(119, 2666, 1);
        /// <summary>
        /// Entry 120 has length 0 at offset 2667. With no bytes to read, decoding still yields a
        /// non-null string, so the slot is filled on the first call and the ?? test short-circuits
        /// afterwards. The range overlaps nothing: 2666 + 1 = 2667 and 2667 + 0 = 2667.
        /// </summary>
        public static string GetString120() => CachedStrings[120] ?? DecodeAndCache(120, 2667, 0);
        /// <summary>
        /// Starts at 2667, the same offset as entry 120, because that entry takes no bytes.
        /// </summary>
        public static string GetString121() => CachedStrings[121] ?? DecodeAndCache(121, 2667, 3);
        public static string GetString122() => CachedStrings[122] ?? DecodeAndCache(122, 2670, 5);
        /// <summary>
        /// Entry 123 reads 94 bytes, 2675 through 2768, and entry 124 begins at 2769.
        /// </summary>
        public static string GetString123() => CachedStrings[123] ?? DecodeAndCache(123, 2675, 94);
        public static string GetString124() => CachedStrings[124] ?? DecodeAndCache(124, 2769, 11);
        public static string GetString125() => CachedStrings[125] ?? DecodeAndCache(125, 2780, 12);
        public static string GetString126() => CachedStrings[126] ?? DecodeAndCache(126, 2792, 10);
        public static string GetString127() => CachedStrings[127] ?? DecodeAndCache(127, 2802, 11);
        public static string GetString128() => CachedStrings[128] ?? DecodeAndCache(128, 2813, 8);
        public static string GetString129() => CachedStrings[129] ?? DecodeAndCache(129, 2821, 4);
        public static string GetString130() => CachedStrings[130] ?? DecodeAndCache(130, 2825, 8);
        public static string GetString131() => CachedStrings[131] ?? DecodeAndCache(131, 2833, 4);
        public static string GetString132() => CachedStrings[132] ?? DecodeAndCache(132, 2837, 12);
        public static string GetString133() => CachedStrings[133] ?? DecodeAndCache(133, 2849, 10);
        public static string GetString134() => CachedStrings[134] ?? DecodeAndCache(134, 2859, 16);
        public static string GetString135() => CachedStrings[135] ?? DecodeAndCache(135, 2875, 15);
        public static string GetString136() => CachedStrings[136] ?? DecodeAndCache(136, 2890, 7);
        public static string GetString137() => CachedStrings[137] ?? DecodeAndCache(137, 2897, 4);
        /// <summary>
        /// A getter reads EncodedBytes only on its first call, which may come long after startup.
        /// Bytes 2901 through 2905 for entry 138 must still be present and unchanged at that point,
        /// or the decoded text differs from what the offsets describe.
        /// </summary>
        public static string GetString138() => CachedStrings[138] ?? DecodeAndCache(138, 2901, 5);
        public static string GetString139() => CachedStrings[139] ?? DecodeAndCache(139, 2906, 10);
        public static string GetString140() => CachedStrings[140] ?? DecodeAndCache(140, 2916, 6);
        public static string GetString141() => CachedStrings[141] ?? DecodeAndCache(141, 2922, 20);
        public static string GetString142() => CachedStrings[142] ?? DecodeAndCache(142, 2942, 18);
        public static string GetString143() => CachedStrings[143] ?? DecodeAndCache(143, 2960, 3);
        public static string GetString144() => CachedStrings[144] ?? DecodeAndCache(144, 2963, 4);
        public static string GetString145() => CachedStrings[145] ?? DecodeAndCache(145, 2967, 3);
        public static string GetString146() => CachedStrings[146] ?? DecodeAndCache(146, 2970, 13);
        public static string GetString147() => CachedStrings[147] ?? DecodeAndCache(147, 2983, 23);
        public static string GetString148() => CachedStrings[148] ?? DecodeAndCache(148, 3006, 15);
        public static string GetString149() => CachedStrings[149] ?? DecodeAndCache(149, 3021, 30);
        public static string GetString150() => CachedStrings[150] ?? DecodeAndCache(150, 3051, 11);
        public static string GetString151() => CachedStrings[151] ?? DecodeAndCache(151, 3062, 35);
        public static string GetString152() => CachedStrings[152] ?? DecodeAndCache(152, 3097, 41);
        public static string GetString153() => CachedStrings[153] ?? DecodeAndCache(153, 3138, 19);
        public static string GetString154() => CachedStrings[154] ?? DecodeAndCache(154, 3157, 37);
        public static string GetString155() => CachedStrings[155] ?? DecodeAndCache(155, 3194, 24);
        public static string GetString156() => CachedStrings[156] ?? DecodeAndCache(156, 3218, 16);
        public static string GetString157() => CachedStrings[157] ?? DecodeAndCache(157, 3234, 21);
        public static string GetString158() => CachedStrings[158] ?? DecodeAndCache(158, 3255, 30);
        public static string GetString159() => CachedStrings[159] ?? DecodeAndCache(159, 3285, 9);
        public static string GetString160() => CachedStrings[160] ?? DecodeAndCache(160, 3294, 20);
        public static string GetString161() => CachedStrings[161] ?? DecodeAndCache(161, 3314, 10);
        /// <summary>
        /// Offsets depend only on earlier lengths, so entry 162's start at 3324 equals the sum of
        /// the lengths of entries 0 through 161. Inserting a new entry ahead of it would move this
        /// offset and all later ones.
        /// </summary>
        public static string GetString162() => CachedStrings[162] ?? DecodeAndCache(162, 3324, 16);
        public static string GetString163() => CachedStrings[163] ?? DecodeAndCache(163, 3340, 8);
        public static string GetString164() => CachedStrings[164] ?? DecodeAndCache(164, 3348, 16);
        public static string GetString165() => CachedStrings[165] ?? DecodeAndCache(165, 3364, 17);
        public static string GetString166() => CachedStrings[166] ?? DecodeAndCache(166, 3381, 12);
        public static string GetString167() => CachedStrings[167] ?? DecodeAndCache(167, 3393, 8);
        public static string GetString168() => CachedStrings[168] ?? DecodeAndCache(168, 3401, 14);
        public static string GetString169() => CachedStrings[169] ?? DecodeAndCache(169, 3415, 10);
        public static string GetString170() => CachedStrings[170] ?? DecodeAndCache(170, 3425, 12);
        public static string GetString171() => CachedStrings[171] ?? DecodeAndCache(171, 3437, 8);
        public static string GetString172() => CachedStrings[172] ?? DecodeAndCache(172, 3445, 9);
        public static string GetString173() => CachedStrings[173] ?? DecodeAndCache(173, 3454, 18);
        public static string GetString174() => CachedStrings[174] ?? DecodeAndCache(174, 3472, 6);
        public static string GetString175() => CachedStrings[175] ?? DecodeAndCache(175, 3478, 11);
        public static string GetString176() => CachedStrings[176] ?? DecodeAndCache(176, 3489, 15);
        public static string GetString177() => CachedStrings[177] ?? DecodeAndCache(177, 3504, 15);
        public static string GetString178() => CachedStrings[178] ?? DecodeAndCache(178, 3519, 19);
        public static string GetString179() => CachedStrings[179] ?? DecodeAndCache(179, 3538, 22);
        public static string GetString180() => CachedStrings[180] ?? DecodeAndCache(180, 3560, 12);
        public static string GetString181() => CachedStrings[181] ?? DecodeAndCache(181, 3572, 10);
        public static string GetString182() => CachedStrings[182] ?? DecodeAndCache(182, 3582, 11);
        public static string GetString183() => CachedStrings[183] ?? DecodeAndCache(183, 3593, 14);
        public static string GetString184() => CachedStrings[184] ?? DecodeAndCache(184, 3607, 10);
        public static string GetString185() => CachedStrings[185] ?? DecodeAndCache(185, 3617, 11);
        public static string GetString186() => CachedStrings[186] ?? DecodeAndCache(186, 3628, 5);
        /// <summary>
        /// A one-byte entry at 3633, following entry 186 (3628 + 5 = 3633).
        /// </summary>
        public static string GetString187() => CachedStrings[187] ?? DecodeAndCache(187, 3633, 1);
        public static string GetString188() => CachedStrings[188] ?? DecodeAndCache(188, 3634, 21);
        public static string GetString189() => CachedStrings[189] ?? DecodeAndCache(189, 3655, 6);
        public static string GetString190() => CachedStrings[190] ?? DecodeAndCache(190, 3661, 12);
        public static string GetString191() => CachedStrings[191] ?? DecodeAndCache(191, 3673, 2);
        public static string GetString192() => CachedStrings[192] ?? DecodeAndCache(192, 3675, 7);
        public static string GetString193() => CachedStrings[193] ?? DecodeAndCache(193, 3682, 6);
        public static string GetString194() => CachedStrings[194] ?? DecodeAndCache(194, 3688, 4);
        public static string GetString195() => CachedStrings[195] ?? DecodeAndCache(195, 3692, 7);
        public static string GetString196() => CachedStrings[196] ?? DecodeAndCache(196, 3699, 7);
        public static string GetString197() => CachedStrings[197] ?? DecodeAndCache(197, 3706, 7);
        public static string GetString198() => CachedStrings[198] ?? DecodeAndCache(198, 3713, 2);
        public static string GetString199() => CachedStrings[199] ?? DecodeAndCache(199, 3715, 3);
        public static string GetString200() => CachedStrings[200] ?? DecodeAndCache(200, 3718, 3);
        public static string GetString201() => CachedStrings[201] ?? DecodeAndCache(201, 3721, 3);
        public static string GetString202() => CachedStrings[202] ?? DecodeAndCache(202, 3724, 8);
        public static string GetString203() => CachedStrings[203] ?? DecodeAndCache(203, 3732, 17);
        public static string GetString204() => CachedStrings[204] ?? DecodeAndCache(204, 3749, 5);
        public static string GetString205() => CachedStrings[205] ?? DecodeAndCache(205, 3754, 10);
        public static string GetString206() => CachedStrings[206] ?? DecodeAndCache(206, 3764, 10);
        public static string GetString207() => CachedStrings[207] ?? DecodeAndCache(207, 3774, 8);
        public static string GetString208() => CachedStrings[208] ?? DecodeAndCache(208, 3782, 13);
        public static string GetString209() => CachedStrings[209] ?? DecodeAndCache(209, 3795, 15);
        public static string GetString210() => CachedStrings[210] ?? DecodeAndCache(210, 3810, 20);
        public static string GetString211() => CachedStrings[211] ?? DecodeAndCache(211, 3830, 10);
        public static string GetString212() => CachedStrings[212] ?? DecodeAndCache(212, 3840, 20);
        public static string GetString213() => CachedStrings[213] ?? DecodeAndCache(213, 3860, 34);
        /// <summary>
        /// A one-byte entry at 3894, following entry 213 (3860 + 34 = 3894).
        /// </summary>
        public static string GetString214() => CachedStrings[214] ?? DecodeAndCache(214, 3894, 1);
        public static string GetString215() => CachedStrings[215] ?? DecodeAndCache(215, 3895, 31);
        public static string GetString216() => CachedStrings[216] ?? DecodeAndCache(216, 3926, 11);
        public static string GetString217() => CachedStrings[217] ?? DecodeAndCache(217, 3937, 20);
        public static string GetString218() => CachedStrings[218] ?? DecodeAndCache(218, 3957, 3);
        public static string GetString219() => CachedStrings[219] ?? DecodeAndCache(219, 3960, 3);
        public static string GetString220() => CachedStrings[220] ?? DecodeAndCache(220, 3963, 3);
        public static string GetString221() => CachedStrings[221] ?? DecodeAndCache(221, 3966, 1);
        public static string GetString222() => CachedStrings[222] ?? DecodeAndCache(222, 3967, 3);
        public static string GetString223() => CachedStrings[223] ?? DecodeAndCache(223, 3970, 5);
        public static string GetString224() => CachedStrings[224] ?? DecodeAndCache(224, 3975, 13);
        public static string GetString225() => CachedStrings[225] ?? DecodeAndCache(225, 3988, 27);
        public static string GetString226() => CachedStrings[226] ?? DecodeAndCache(226, 4015, 2);
        public static string GetString227() => CachedStrings[227] ?? DecodeAndCache(227, 4017, 8);
        public static string GetString228() => CachedStrings[228] ?? DecodeAndCache(228, 4025, 8);
        public static string GetString229() => CachedStrings[229] ?? DecodeAndCache(229, 4033, 13);
        public static string GetString230() => CachedStrings[230] ?? DecodeAndCache(230, 4046, 17);
        public static string GetString231() => CachedStrings[231] ?? DecodeAndCache(231, 4063, 7);
        public static string GetString232() => CachedStrings[232] ?? DecodeAndCache(232, 4070, 7);
        public static string GetString233() => CachedStrings[233] ?? DecodeAndCache(233, 4077, 8);
        public static string GetString234() => CachedStrings[234] ?? DecodeAndCache(234, 4085, 4);
        public static string GetString235() => CachedStrings[235] ?? DecodeAndCache(235, 4089, 2);
        public static string GetString236() => CachedStrings[236] ?? DecodeAndCache(236, 4091, 4);
        /// <summary>
        /// Entry 237 runs from 4095 through 4103, nine bytes. The neighbouring short entries of two
        /// to eight bytes follow the same rule, each starting where the one before ends.
        /// </summary>
        public static string GetString237() => CachedStrings[237] ?? DecodeAndCache(237, 4095, 9);
        public static string GetString238() => CachedStrings[238] ?? DecodeAndCache(238, 4104, 4);
        public static string GetString239() => CachedStrings[239] ?? DecodeAndCache(239, 4108, 4);
        public static string GetString240() => CachedStrings[240] ?? DecodeAndCache(240, 4112, 4);
        public static string GetString241() => CachedStrings[241] ?? DecodeAndCache(241, 4116, 3);
        public static string GetString242() => CachedStrings[242] ?? DecodeAndCache(242, 4119, 3);
        public static string GetString243() => CachedStrings[243] ?? DecodeAndCache(243, 4122, 8);
        public static string GetString244() => CachedStrings[244] ?? DecodeAndCache(244, 4130, 4);
        public static string GetString245() => CachedStrings[245] ?? DecodeAndCache(245, 4134, 3);
        public static string GetString246() => CachedStrings[246] ?? DecodeAndCache(246, 4137, 6);
        public static string GetString247() => CachedStrings[247] ?? DecodeAndCache(247, 4143, 5);
        public static string GetString248() => CachedStrings[248] ?? DecodeAndCache(248, 4148, 6);
        public static string GetString249() => CachedStrings[249] ?? DecodeAndCache(249, 4154, 7);
        public static string GetString250() => CachedStrings[250] ?? DecodeAndCache(250, 4161, 3);
        public static string GetString251() => CachedStrings[251] ?? DecodeAndCache(251, 4164, 7);
        public static string GetString252() => CachedStrings[252] ?? DecodeAndCache(252, 4171, 8);
        public static string GetString253() => CachedStrings[253] ?? DecodeAndCache(253, 4179, 24);
        public static string GetString254() => CachedStrings[254] ?? DecodeAndCache(254, 4203, 9);
        public static string GetString255() => CachedStrings[255] ?? DecodeAndCache(255, 4212, 18);
        public static string GetString256() => CachedStrings[256] ?? DecodeAndCache(256, 4230, 20);
        public static string GetString257() => CachedStrings[257] ?? DecodeAndCache(257, 4250, 5);
        public static string GetString258() => CachedStrings[258] ?? DecodeAndCache(258, 4255, 20);
        public static string GetString259() => CachedStrings[259] ?? DecodeAndCache(259, 4275, 8);
        public static string GetString260() => CachedStrings[260] ?? DecodeAndCache(260, 4283, 19);
        public static string GetString261() => CachedStrings[261] ?? DecodeAndCache(261, 4302, 21);
        public static string GetString262() => CachedStrings[262] ?? DecodeAndCache(262, 4323, 46);
        /// <summary>
        /// A one-byte entry at 4369, following entry 262 (4323 + 46 = 4369).
        /// </summary>
        public static string GetString263() => CachedStrings[263] ?? DecodeAndCache(263, 4369, 1);
        public static string GetString264() => CachedStrings[264] ?? DecodeAndCache(264, 4370, 10);
        public static string GetString265() => CachedStrings[265] ?? DecodeAndCache(265, 4380, 5);
        public static string GetString266() => CachedStrings[266] ?? DecodeAndCache(266, 4385, 8);
        public static string GetString267() => CachedStrings[267] ?? DecodeAndCache(267, 4393, 8);
        public static string GetString268() => CachedStrings[268] ?? DecodeAndCache(268, 4401, 7);
        public static string GetString269() => CachedStrings[269] ?? DecodeAndCache(269, 4408, 7);
        public static string GetString270() => CachedStrings[270] ?? DecodeAndCache(270, 4415, 6);
        public static string GetString271() => CachedStrings[271] ?? DecodeAndCache(271, 4421, 9);
        public static string GetString272() => CachedStrings[272] ?? DecodeAndCache(272, 4430, 4);
        public static string GetString273() => CachedStrings[273] ?? DecodeAndCache(273, 4434, 4);
        public static string GetString274() => CachedStrings[274] ?? DecodeAndCache(274, 4438, 7);
        public static string GetString275() => CachedStrings[275] ?? DecodeAndCache(275, 4445, 4);
        public static string GetString276() => CachedStrings[276] ?? DecodeAndCache(276, 4449, 16);
        public static string GetString277() => CachedStrings[277] ?? DecodeAndCache(277, 4465, 3);
        public static string GetString278() => CachedStrings[278] ?? DecodeAndCache(278, 4468, 4);
        public static string GetString279() => CachedStrings[279] ?? DecodeAndCache(279, 4472, 4);
        public static string GetString280() => CachedStrings[280] ?? DecodeAndCache(280, 4476, 7);
        public static string GetString281() => CachedStrings[281] ?? DecodeAndCache(281, 4483, 31);
        public static string GetString282() => CachedStrings[282] ?? DecodeAndCache(282, 4514, 50);
        public static string GetString283() => CachedStrings[283] ?? DecodeAndCache(283, 4564, 16);
        public static string GetString284() => CachedStrings[284] ?? DecodeAndCache(284, 4580, 28);
        public static string GetString285() => CachedStrings[285] ?? DecodeAndCache(285, 4608, 13);
        public static string GetString286() => CachedStrings[286] ?? DecodeAndCache(286, 4621, 14);
        /// <summary>
        /// Entry 287 reads 149 bytes, 4635 through 4783, and entry 288 starts at 4784.
        /// </summary>
        public static string GetString287() => CachedStrings[287] ?? DecodeAndCache(287, 4635, 149);
        public static string GetString288() => CachedStrings[288] ?? DecodeAndCache(288, 4784, 20);
        /// <summary>
        /// Entry 289 reads 213 bytes, 4804 through 5016 (4804 + 213 = 5017).
        /// </summary>
        public static string GetString289() => CachedStrings[289] ?? DecodeAndCache(289, 4804, 213);
        public static string GetString290() => CachedStrings[290] ?? DecodeAndCache(290, 5017, 9);
        public static string GetString291() => CachedStrings[291] ?? DecodeAndCache(291, 5026, 16);
        public static string GetString292() => CachedStrings[292] ?? DecodeAndCache(292, 5042, 32);
        /// <summary>
        /// Entry 293 covers 83 bytes, 5074 through 5156.
        /// </summary>
        public static string GetString293() => CachedStrings[293] ?? DecodeAndCache(293, 5074, 83);
        public static string GetString294() => CachedStrings[294] ?? DecodeAndCache(294, 5157, 22);
        public static string GetString295() => CachedStrings[295] ?? DecodeAndCache(295, 5179, 13);
        public static string GetString296() => CachedStrings[296] ?? DecodeAndCache(296, 5192, 49);
        public static string GetString297() => CachedStrings[297] ?? DecodeAndCache(297, 5241, 13);
        public static string GetString298() => CachedStrings[298] ?? DecodeAndCache(298, 5254, 14);
        public static string GetString299() => CachedStrings[299] ?? DecodeAndCache(299, 5268, 10);
        public static string GetString300() => CachedStrings[300] ?? DecodeAndCache(300, 5278, 6);
        public static string GetString301() => CachedStrings[301] ?? DecodeAndCache(301, 5284, 12);
        public static string GetString302() => CachedStrings[302] ?? DecodeAndCache(302, 5296, 14);
        public static string GetString303() => CachedStrings[303] ?? DecodeAndCache(303, 5310, 11);
        public static string GetString304() => CachedStrings[304] ?? DecodeAndCache(304, 5321, 10);
        public static string GetString305() => CachedStrings[305] ?? DecodeAndCache(305, 5331, 18);
        public static string GetString306() => CachedStrings[306] ?? DecodeAndCache(306, 5349, 13);
        public static string GetString307() => CachedStrings[307] ?? DecodeAndCache(307, 5362, 17);
        public static string GetString308() => CachedStrings[308] ?? DecodeAndCache(308, 5379, 10);
        public static string GetString309() => CachedStrings[309] ?? DecodeAndCache(309, 5389, 5);
        public static string GetString310() => CachedStrings[310] ?? DecodeAndCache(310, 5394, 18);
        public static string GetString311() => CachedStrings[311] ?? DecodeAndCache(311, 5412, 9);
        public static string GetString312() => CachedStrings[312] ?? DecodeAndCache(312, 5421, 4);
        public static string GetString313() => CachedStrings[313] ?? DecodeAndCache(313, 5425, 12);
        public static string GetString314() => CachedStrings[314] ?? DecodeAndCache(314, 5437, 9);
        public static string GetString315() => CachedStrings[315] ?? DecodeAndCache(315, 5446, 9);
        public static string GetString316() => CachedStrings[316] ?? DecodeAndCache(316, 5455, 10);
        public static string GetString317() => CachedStrings[317] ?? DecodeAndCache(317, 5465, 10);
        public static string GetString318() => CachedStrings[318] ?? DecodeAndCache(318, 5475, 21);
        public static string GetString319() => CachedStrings[319] ?? DecodeAndCache(319, 5496, 9);
        public static string GetString320() => CachedStrings[320] ?? DecodeAndCache(320, 5505, 10);
        public static string GetString321() => CachedStrings[321] ?? DecodeAndCache(321, 5515, 10);
        public static string GetString322() => CachedStrings[322] ?? DecodeAndCache(322, 5525, 17);
        public static string GetString323() => CachedStrings[323] ?? DecodeAndCache(323, 5542, 23);
        public static string GetString324() => CachedStrings[324] ?? DecodeAndCache(324, 5565, 21);
        public static string GetString325() => CachedStrings[325] ?? DecodeAndCache(325, 5586, 26);
        public static string GetString326() => CachedStrings[326] ?? DecodeAndCache(326, 5612, 19);
        public static string GetString327() => CachedStrings[327] ?? DecodeAndCache(327, 5631, 15);
        public static string GetString328() => CachedStrings[328] ?? DecodeAndCache(328, 5646, 12);
        public static string GetString329() => CachedStrings[329] ?? DecodeAndCache(329, 5658, 21);
        public static string GetString330() => CachedStrings[330] ?? DecodeAndCache(330, 5679, 4);
        public static string GetString331() => CachedStrings[331] ?? DecodeAndCache(331, 5683, 22);
        public static string GetString332() => CachedStrings[332] ?? DecodeAndCache(332, 5705, 23);
        public static string GetString333() => CachedStrings[333] ?? DecodeAndCache(333, 5728, 17);
        public static string GetString334() => CachedStrings[334] ?? DecodeAndCache(334, 5745, 17);
        public static string GetString335() => CachedStrings[335] ?? DecodeAndCache(335, 5762, 24);
        public static string GetString336() => CachedStrings[336] ?? DecodeAndCache(336, 5786, 13);
        public static string GetString337() => CachedStrings[337] ?? DecodeAndCache(337, 5799, 25);
        public static string GetString338() => CachedStrings[338] ?? DecodeAndCache(338, 5824, 13);
        public static string GetString339() => CachedStrings[339] ?? DecodeAndCache(339, 5837, 11);
        public static string GetString340() => CachedStrings[340] ?? DecodeAndCache(340, 5848, 14);
        public static string GetString341() => CachedStrings[341] ?? DecodeAndCache(341, 5862, 12);
        /// <summary>
        /// From here through entry 359, twelve of the eighteen ranges exceed 100 bytes, and entry
        /// 342 itself reads 174 bytes, 5874 through 6047. Each entry is decoded once per cache
        /// lifetime, so these longer decodes cost time only on the first request.
        /// </summary>
        public static string GetString342() => CachedStrings[342] ?? DecodeAndCache(342, 5874, 174);
        public static string GetString343() => CachedStrings[343] ?? DecodeAndCache(343, 6048, 203);
        /// <summary>
        /// Entry 344 reads 270 bytes, 6251 through 6520, the longest range any getter here uses.
        /// </summary>
        public static string GetString344() => CachedStrings[344] ?? DecodeAndCache(344, 6251, 270);
        public static string GetString345() => CachedStrings[345] ?? DecodeAndCache(345, 6521, 76);
        public static string GetString346() => CachedStrings[346] ?? DecodeAndCache(346, 6597, 236);
        /// <summary>
        /// A short eight-byte entry, 6833 through 6840, between much longer ones. Its start follows
        /// from 6597 + 236 = 6833.
        /// </summary>
        public static string GetString347() => CachedStrings[347] ?? DecodeAndCache(347, 6833, 8);
        public static string GetString348() => CachedStrings[348] ?? DecodeAndCache(348, 6841, 149);
        public static string GetString349() => CachedStrings[349] ?? DecodeAndCache(349, 6990, 168);
        public static string GetString350() => CachedStrings[350] ?? DecodeAndCache(350, 7158, 171);
        public static string GetString351() => CachedStrings[351] ?? DecodeAndCache(351, 7329, 103);
        public static string GetString352() => CachedStrings[352] ?? DecodeAndCache(352, 7432, 30);
        public static string GetString353() => CachedStrings[353] ?? DecodeAndCache(353, 7462, 114);
        public static string GetString354() => CachedStrings[354] ?? DecodeAndCache(354, 7576, 163);
        public static string GetString355() => CachedStrings[355] ?? DecodeAndCache(355, 7739, 175);
        public static string GetString356() => CachedStrings[356] ?? DecodeAndCache(356, 7914, 124);
        public static string GetString357() => CachedStrings[357] ?? DecodeAndCache(357, 8038, 68);
        public static string GetString358() => CachedStrings[358] ?? DecodeAndCache(358, 8106, 37);
        public static string GetString359() => CachedStrings[359] ?? DecodeAndCache(359, 8143, 92);
        public static string GetString360() => CachedStrings[360] ?? DecodeAndCache(360, 8235, 12);
        public static string GetString361() => CachedStrings[361] ?? DecodeAndCache(361, 8247, 12);
        public static string GetString362() => CachedStrings[362] ?? DecodeAndCache(362, 8259, 10);
        /// <summary>
        /// Entry 363 reads bytes 8269 through 8280, and 8269 + 12 = 8281 is the offset the next
        /// getter uses.
        /// </summary>
        public static string GetString363() => CachedStrings[363] ?? DecodeAndCache(363, 8269, 12);
        /// <summary>
        /// Entries from here on are called by the program but their bytes are not in this source:
        /// EncodedBytes does not hold them. Each takes the next free byte range after the last, one
        /// byte long as a placeholder, since its real length is not known here; the named getters
        /// take the next indices after 363.
        /// </summary>
        public static string GetLocalProfileName() => CachedStrings[364] ?? DecodeAndCache(364, 8281, 1);
        /// <summary>
        /// Slot 365, one byte at 8282. It uses the same null test and DecodeAndCache call as the
        /// numbered getters, so once decoded its result stays fixed for the life of the
        /// CachedStrings array.
        /// </summary>
        public static string FJ() => CachedStrings[365] ?? DecodeAndCache(365, 8282, 1);
        public static string fl() => CachedStrings[366] ?? DecodeAndCache(366, 8283, 1);
        public static string hW() => CachedStrings[367] ?? DecodeAndCache(367, 8284, 1);
        public static string hw() => CachedStrings[368] ?? DecodeAndCache(368, 8285, 1);
        public static string ht() => CachedStrings[369] ?? DecodeAndCache(369, 8286, 1);
        public static string fK() => CachedStrings[370] ?? DecodeAndCache(370, 8287, 1);
        public static string fk() => CachedStrings[371] ?? DecodeAndCache(371, 8288, 1);
        /// <summary>
        /// Slot 372 at byte 8289. Index and offset both step by one from getter to getter through
        /// this run: slot 365 reads 8282, so slot 372 reads 8282 + 7.
        /// </summary>
        public static string fL() => CachedStrings[372] ?? DecodeAndCache(372, 8289, 1);
        public static string hU() => CachedStrings[373] ?? DecodeAndCache(373, 8290, 1);
        public static string hu() => CachedStrings[374] ?? DecodeAndCache(374, 8291, 1);
        public static string hV() => CachedStrings[375] ?? DecodeAndCache(375, 8292, 1);
        public static string hv() => CachedStrings[376] ?? DecodeAndCache(376, 8293, 1);
        public static string fj() => CachedStrings[377] ?? DecodeAndCache(377, 8294, 1);
        /// <summary>
        /// Slot 378 at byte 8295. A second call returns the string stored by the first without
        /// reading EncodedBytes.
        /// </summary>
        public static string Alt() => CachedStrings[378] ?? DecodeAndCache(378, 8295, 1);
        public static string kC() => CachedStrings[379] ?? DecodeAndCache(379, 8296, 1);
        /// <summary>
        /// Slot 380 at byte 8297, two bytes after slot 378 in step with the index.
        /// </summary>
        public static string Deg() => CachedStrings[380] ?? DecodeAndCache(380, 8297, 1);
        public static string ha() => CachedStrings[381] ?? DecodeAndCache(381, 8298, 1);
        public static string JZ() => CachedStrings[382] ?? DecodeAndCache(382, 8299, 1);
        public static string lo() => CachedStrings[383] ?? DecodeAndCache(383, 8300, 1);
        /// <summary>
        /// Slot 384 at byte 8301. Slots 0 through 384 are all in use at this point, and the next
        /// getter jumps to slot 422.
        /// </summary>
        public static string re() => CachedStrings[384] ?? DecodeAndCache(384, 8301, 1);
        /// <summary>
        /// From here the cache index no longer tracks byte order: slot 422 reads byte 8302,
        /// directly after slot 384's byte 8301. No getter here uses slots 385 through 421, yet
        /// CachedStrings must still be long enough to hold the highest index.
        /// </summary>
        public static string GetString422() => CachedStrings[422] ?? DecodeAndCache(422, 8302, 1);
        public static string GetString423() => CachedStrings[423] ?? DecodeAndCache(423, 8303, 1);
        public static string GetString424() => CachedStrings[424] ?? DecodeAndCache(424, 8304, 1);
        /// <summary>
        /// Slot 428 reads byte 8305, right after slot 424's byte 8304. Slots 425 through 427 are
        /// skipped while the byte positions stay contiguous.
        /// </summary>
        public static string GetString428() => CachedStrings[428] ?? DecodeAndCache(428, 8305, 1);
        /// <summary>
        /// Slots 435 through 439 are consecutive and read bytes 8306 through 8310, one each.
        /// </summary>
        public static string GetString435() => CachedStrings[435] ?? DecodeAndCache(435, 8306, 1);
        public static string GetString436() => CachedStrings[436] ?? DecodeAndCache(436, 8307, 1);
        public static string GetString437() => CachedStrings[437] ?? DecodeAndCache(437, 8308, 1);
        public static string GetString438() => CachedStrings[438] ?? DecodeAndCache(438, 8309, 1);
        public static string GetString439() => CachedStrings[439] ?? DecodeAndCache(439, 8310, 1);
        /// <summary>
        /// Slot 458 at byte 8311, after a jump of nineteen indices. The offset advances by only
        /// one.
        /// </summary>
        public static string GetString458() => CachedStrings[458] ?? DecodeAndCache(458, 8311, 1);
        public static string GetString466() => CachedStrings[466] ?? DecodeAndCache(466, 8312, 1);
        public static string GetString468() => CachedStrings[468] ?? DecodeAndCache(468, 8313, 1);
        /// <summary>
        /// Slots 494 through 496 read bytes 8314 through 8316. The gap since slot 468 shows up only
        /// in the index, not in the byte offsets.
        /// </summary>
        public static string GetString494() => CachedStrings[494] ?? DecodeAndCache(494, 8314, 1);
        public static string GetString495() => CachedStrings[495] ?? DecodeAndCache(495, 8315, 1);
        public static string GetString496() => CachedStrings[496] ?? DecodeAndCache(496, 8316, 1);
        /// <summary>
        /// Every slot index in this class is distinct, which the cache depends on. If two getters
        /// shared a slot with different ranges, whichever ran first would decide what both return.
        /// Slot 520 is used only here and reads byte 8317.
        /// </summary>
        public static string GetString520() => CachedStrings[520] ?? DecodeAndCache(520, 8317, 1);
        public static string GetString538() => CachedStrings[538] ?? DecodeAndCache(538, 8318, 1);
        /// <summary>
        /// Slots 541 through 546 read bytes 8319 through 8324, one byte per slot in order.
        /// </summary>
        public static string GetString541() => CachedStrings[541] ?? DecodeAndCache(541, 8319, 1);
        public static string GetString542() => CachedStrings[542] ?? DecodeAndCache(542, 8320, 1);
        public static string GetString543() => CachedStrings[543] ?? DecodeAndCache(543, 8321, 1);
        public static string GetString544() => CachedStrings[544] ?? DecodeAndCache(544, 8322, 1);
        public static string GetString545() => CachedStrings[545] ?? DecodeAndCache(545, 8323, 1);
        public static string GetString546() => CachedStrings[546] ?? DecodeAndCache(546, 8324, 1);
        public static string GetString550() => CachedStrings[550] ?? DecodeAndCache(550, 8325, 1);
        public static string GetString551() => CachedStrings[551] ?? DecodeAndCache(551, 8326, 1);
        public static string GetString552() => CachedStrings[552] ?? DecodeAndCache(552, 8327, 1);
        public static string GetString553() => CachedStrings[553] ?? DecodeAndCache(553, 8328, 1);
        /// <summary>
        /// Slots 579 and 580 read bytes 8329 and 8330, after the run ending at slot 553 with byte
        /// 8328.
        /// </summary>
        public static string GetString579() => CachedStrings[579] ?? DecodeAndCache(579, 8329, 1);
        public static string GetString580() => CachedStrings[580] ?? DecodeAndCache(580, 8330, 1);
        /// <summary>
        /// Slots 604 through 611 run consecutively and take bytes 8331 through 8338, one each.
        /// </summary>
        public static string GetString604() => CachedStrings[604] ?? DecodeAndCache(604, 8331, 1);
        public static string GetString605() => CachedStrings[605] ?? DecodeAndCache(605, 8332, 1);
        public static string GetString606() => CachedStrings[606] ?? DecodeAndCache(606, 8333, 1);
        public static string GetString607() => CachedStrings[607] ?? DecodeAndCache(607, 8334, 1);
        public static string GetString608() => CachedStrings[608] ?? DecodeAndCache(608, 8335, 1);
        public static string GetString609() => CachedStrings[609] ?? DecodeAndCache(609, 8336, 1);
        public static string GetString610() => CachedStrings[610] ?? DecodeAndCache(610, 8337, 1);
        public static string GetString611() => CachedStrings[611] ?? DecodeAndCache(611, 8338, 1);
        /// <summary>
        /// Slot 718 reads byte 8339 after a jump over slots 612 through 717, which no getter uses.
        /// The byte offset still advances by exactly one.
        /// </summary>
        public static string GetString718() => CachedStrings[718] ?? DecodeAndCache(718, 8339, 1);
        public static string GetString719() => CachedStrings[719] ?? DecodeAndCache(719, 8340, 1);
        /// <summary>
        /// The final getter reads byte 8341 into slot 720, and these two numbers set the minimum
        /// sizes of the arrays. A getter added after it would start at 8341 + 1 = 8342 and need
        /// both arrays to grow to cover its range and slot.
        /// </summary>
        public static string GetString720() => CachedStrings[720] ?? DecodeAndCache(720, 8341, 1);
    }
}
