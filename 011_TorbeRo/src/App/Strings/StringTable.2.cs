namespace App.Strings
{
	internal partial class StringTable
	{
		/// <summary>
		/// Every accessor in this class follows one pattern. It reads the slot in Cache at the
		/// entry's number. Only when that slot is null does it call DecodeAt with the same number,
		/// a start position in the packed data and a length. The ?? operator falls through on null
		/// alone, so any non-null value already in the slot is returned as it stands and DecodeAt
		/// is not called. Whatever DecodeAt returns goes straight back to the caller, null
		/// included; nothing here substitutes a default. The start positions are not independent.
		/// Each one equals the previous entry's start plus the previous entry's length, so the
		/// entries lie back to back with no gaps and no overlap. Entry 375 starts at 9881 with
		/// length 57, so entry 376 starts at 9881 + 57 = 9938.
		/// </summary>
		public static string ResourceString375()
		{
			// The Cache index and DecodeAt's first argument must be the same number in every
			// accessor. If they differed, the null check would look at one entry's slot while the
			// decode was made for another. Cache has to answer for every number from 375 to 748
			// used in this class.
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

		/// <summary>
		/// Short entries follow: 18, 17, 17 and 8 positions, starting at 10151, 10169, 10186 and
		/// 10203. Entry 384 then begins at 10203 + 8 = 10211.
		/// </summary>
		public static string ResourceString380()
		{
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

		/// <summary>
		/// Length 4 from 10567, so entry 397 starts at 10571.
		/// </summary>
		public static string ResourceString396()
		{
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
			return Cache[401] ?? DecodeAt(401, 10627, 36);
		}

		public static string ResourceString402()
		{
			return Cache[402] ?? DecodeAt(402, 10663, 30);
		}

		public static string ResourceString403()
		{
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
			return Cache[440] ?? DecodeAt(440, 11746, 50);
		}

		/// <summary>
		/// Entries 441 and 442 take 43 positions each, and 444 and 445 take 60 each. The starts run
		/// 11796, 11839, then 11902, 11962, and entry 446 begins at 12022.
		/// </summary>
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
			return Cache[444] ?? DecodeAt(444, 11902, 60);
		}

		public static string ResourceString445()
		{
			return Cache[445] ?? DecodeAt(445, 11962, 60);
		}

		/// <summary>
		/// 130 positions from 12022; 12022 + 130 = 12152, where entry 447 begins.
		/// </summary>
		public static string ResourceString446()
		{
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
			return Cache[451] ?? DecodeAt(451, 12303, 87);
		}

		/// <summary>
		/// This entry takes 311 positions from 12390, and 12390 + 311 = 12701, the start of entry
		/// 453. Any change to this length must move every later start by the same amount. Otherwise
		/// each following entry would decode a slice that begins in the wrong place, through entry
		/// 748.
		/// </summary>
		public static string ResourceString452()
		{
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

		/// <summary>
		/// 121 positions from 12881; 12881 + 121 = 13002, the start of entry 457.
		/// </summary>
		public static string ResourceString456()
		{
			return Cache[456] ?? DecodeAt(456, 12881, 121);
		}

		/// <summary>
		/// Entries 457 to 460 all have length 33, so their starts step by 33: 13002, 13035, 13068,
		/// 13101. Equal lengths do not make them share data. Each has its own start and its own
		/// Cache slot, and entry 461 begins at 13101 + 33 = 13134.
		/// </summary>
		public static string ResourceString457()
		{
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

		/// <summary>
		/// Entries 466, 467 and 468 are long and adjacent. They take 108, 281 and 533 positions,
		/// starting at 13447, 13555 and 13836. 13447 + 108 = 13555 and 13555 + 281 = 13836, so
		/// these three alone span 922 positions.
		/// </summary>
		public static string ResourceString467()
		{
			return Cache[467] ?? DecodeAt(467, 13555, 281);
		}

		/// <summary>
		/// This is the longest slice in the block: 533 positions from 13836, ending just before
		/// 14369, where entry 469 starts. The null check and the call are the same as for the
		/// shortest entries; length changes only the arguments.
		/// </summary>
		public static string ResourceString468()
		{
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

		/// <summary>
		/// A length of 1 is valid here. The slice is the single position 14867, and entry 477
		/// starts right after it at 14868.
		/// </summary>
		public static string ResourceString476()
		{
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
			return Cache[483] ?? DecodeAt(483, 15148, 92);
		}

		/// <summary>
		/// 218 positions from 15240; 15240 + 218 = 15458, where entry 485 starts.
		/// </summary>
		public static string ResourceString484()
		{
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

		/// <summary>
		/// Lengths 57 and 136 follow each other here. 16182 + 57 = 16239 is where entry 500 starts,
		/// and 16239 + 136 = 16375 is where entry 501 starts.
		/// </summary>
		public static string ResourceString499()
		{
			return Cache[499] ?? DecodeAt(499, 16182, 57);
		}

		public static string ResourceString500()
		{
			return Cache[500] ?? DecodeAt(500, 16239, 136);
		}

		/// <summary>
		/// Entries 501, 502 and 503 take 158, 157 and 229 positions. From 16375 that gives starts
		/// of 16533 and 16690, and entry 504 begins at 16690 + 229 = 16919.
		/// </summary>
		public static string ResourceString501()
		{
			return Cache[501] ?? DecodeAt(501, 16375, 158);
		}

		public static string ResourceString502()
		{
			return Cache[502] ?? DecodeAt(502, 16533, 157);
		}

		public static string ResourceString503()
		{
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

		/// <summary>
		/// Entries 512 and 513 both take 18 positions, from 17305 and 17323. Entry 514 starts at
		/// 17341.
		/// </summary>
		public static string ResourceString515()
		{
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

		/// <summary>
		/// Entries 554 and 555 are 80 positions each, from 18221 and 18301. Entry 556 starts at
		/// 18381.
		/// </summary>
		public static string ResourceString551()
		{
			return Cache[551] ?? DecodeAt(551, 18033, 54);
		}

		public static string ResourceString552()
		{
			return Cache[552] ?? DecodeAt(552, 18087, 78);
		}

		public static string ResourceString553()
		{
			return Cache[553] ?? DecodeAt(553, 18165, 56);
		}

		public static string ResourceString554()
		{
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
			return Cache[591] ?? DecodeAt(591, 19221, 4);
		}

		/// <summary>
		/// Entries 593 and 594 are 18 positions each, at 19234 and 19252. Entry 595 follows at
		/// 19270 with a length of 4.
		/// </summary>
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

		/// <summary>
		/// Length 2, covering 19492 and 19493; entry 608 begins at 19494.
		/// </summary>
		public static string ResourceString607()
		{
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

		/// <summary>
		/// Entries 611 to 614 each take 11 positions, starting at 19531, 19542, 19553 and 19564.
		/// Entry 615 therefore starts at 19575.
		/// </summary>
		public static string ResourceString611()
		{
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

		/// <summary>
		/// This entry starts at 20000 only because of the running total of every earlier length
		/// from 9881 onward. Changing any earlier length moves this start too.
		/// </summary>
		public static string ResourceString640()
		{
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

		/// <summary>
		/// Entry 649 ends at 20155 + 20 = 20175. That is where the two-position entry 650 begins.
		/// </summary>
		public static string ResourceString649()
		{
			return Cache[649] ?? DecodeAt(649, 20155, 20);
		}

		/// <summary>
		/// Length 2 again, covering 20175 and 20176; entry 651 starts at 20177.
		/// </summary>
		public static string ResourceString650()
		{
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
			return Cache[663] ?? DecodeAt(663, 20512, 86);
		}

		/// <summary>
		/// 101 positions from 20598; 20598 + 101 = 20699, the start of entry 665.
		/// </summary>
		public static string ResourceString664()
		{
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

		/// <summary>
		/// 104 positions from 21115; 21115 + 104 = 21219, where entry 675 begins.
		/// </summary>
		public static string ResourceString674()
		{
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

		/// <summary>
		/// Entries 685 and 686 take 33 positions each, and 687 to 689 take 34 each. The starts run
		/// 21708, 21741, 21774, 21808, 21842, and entry 690 begins at 21876.
		/// </summary>
		public static string ResourceString685()
		{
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

		/// <summary>
		/// Entries 690 and 691 both take 43 positions, from 21876 and 21919. Entry 692 starts at
		/// 21919 + 43 = 21962.
		/// </summary>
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
			return Cache[700] ?? DecodeAt(700, 22220, 16);
		}

		public static string ResourceString701()
		{
			return Cache[701] ?? DecodeAt(701, 22236, 13);
		}

		public static string ResourceString702()
		{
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

		/// <summary>
		/// This is another single-position entry, at 23644; entry 744 starts at 23645.
		/// </summary>
		public static string ResourceString743()
		{
			return Cache[743] ?? DecodeAt(743, 23644, 1);
		}

		/// <summary>
		/// Entries 744, 745 and 746 take 102, 115 and 106 positions. The starts are 23645, 23747
		/// and 23862, and entry 747 follows at 23862 + 106 = 23968.
		/// </summary>
		public static string ResourceString744()
		{
			return Cache[744] ?? DecodeAt(744, 23645, 102);
		}

		public static string ResourceString745()
		{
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
			// This is the last entry of the block. It covers positions 24016 through 24076, since
			// 24016 + 61 = 24077. Together, entries 375 to 748 span 9881 up to 24077, which is
			// 14196 positions. An entry added after this one would have to start at 24077 to keep
			// the chain unbroken.
			return Cache[748] ?? DecodeAt(748, 24016, 61);
		}
	}
}
