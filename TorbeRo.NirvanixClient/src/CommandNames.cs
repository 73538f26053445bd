/*
 * Builds, once per process, a fixed map from integer codes to texts taken from
 * ResourceText.ResourceStrings, then serves lookups over it in both directions plus two ordered
 * name lists. The static constructor fills m_Id2Text before any static member can be used, and
 * nothing in the class alters the map afterwards, so every lookup sees the same 244 entries.
 * LookupName turns a numeric string into a text, and FindCode turns a text back into its code.
 * SortedNames and NamesByCode give all texts in alphabetical or code order.
 */
using System;
using System.Collections.Generic;

public class CommandNames
{
    /// <summary>
    /// Keyed by code. The keys are not contiguous (2 to 6, 17 to 25 and 243 are absent), so a code
    /// cannot be used as an index into either name list.
    /// </summary>
    private static Dictionary<int, string> m_Id2Text;
    /// <summary>
    /// Dictionary.Add throws on a repeated key, and a throw inside this static constructor would
    /// surface as a TypeInitializationException on every later use of the class, so each code added
    /// here must be new.
    /// </summary>
    static CommandNames()
    {
        m_Id2Text = new Dictionary<int, string>();


        // Code 1 and codes 7 to 16 carry the USEast_ texts in the order Primary, Neverest,
        // PrimaryHA1 to NeverestHA3 in pairs, PrimaryMigration, NeverestMigration, StagingStorage;
        // most groups below follow this eleven-entry order.
        m_Id2Text.Add(1, ResourceText.ResourceStrings.USEast_Primary);
        m_Id2Text.Add(7, ResourceText.ResourceStrings.USEast_Neverest);
        m_Id2Text.Add(8, ResourceText.ResourceStrings.USEast_PrimaryHA1);
        m_Id2Text.Add(9, ResourceText.ResourceStrings.USEast_NeverestHA1);
        m_Id2Text.Add(10, ResourceText.ResourceStrings.USEast_PrimaryHA2);
        m_Id2Text.Add(11, ResourceText.ResourceStrings.USEast_NeverestHA2);
        m_Id2Text.Add(12, ResourceText.ResourceStrings.USEast_PrimaryHA3);
        m_Id2Text.Add(13, ResourceText.ResourceStrings.USEast_NeverestHA3);
        m_Id2Text.Add(14, ResourceText.ResourceStrings.USEast_PrimaryMigration);
        m_Id2Text.Add(15, ResourceText.ResourceStrings.USEast_NeverestMigration);
        m_Id2Text.Add(16, ResourceText.ResourceStrings.USEast_StagingStorage);
        // Codes 26 to 36 hold the USWest_ texts. Here the fifth entry, code 30, is SecondaryHA1,
        // so this group does not match the USEast_ names one for one and a key cannot be derived
        // from a name by offset arithmetic.
        m_Id2Text.Add(26, ResourceText.ResourceStrings.USWest_Primary);
        m_Id2Text.Add(27, ResourceText.ResourceStrings.USWest_Neverest);
        m_Id2Text.Add(28, ResourceText.ResourceStrings.USWest_PrimaryHA1);
        m_Id2Text.Add(29, ResourceText.ResourceStrings.USWest_NeverestHA1);
        m_Id2Text.Add(30, ResourceText.ResourceStrings.USWest_SecondaryHA1);
        m_Id2Text.Add(31, ResourceText.ResourceStrings.USWest_NeverestHA2);
        m_Id2Text.Add(32, ResourceText.ResourceStrings.USWest_PrimaryHA3);
        m_Id2Text.Add(33, ResourceText.ResourceStrings.USWest_NeverestHA3);
        m_Id2Text.Add(34, ResourceText.ResourceStrings.USWest_PrimaryMigration);
        m_Id2Text.Add(35, ResourceText.ResourceStrings.USWest_NeverestMigration);
        m_Id2Text.Add(36, ResourceText.ResourceStrings.USWest_StagingStorage);
        // Codes 37 to 47 hold the USCent_ texts in the eleven-entry order, from Primary at 37 to
        // StagingStorage at 47.
        m_Id2Text.Add(37, ResourceText.ResourceStrings.USCent_Primary);
        m_Id2Text.Add(38, ResourceText.ResourceStrings.USCent_Neverest);
        m_Id2Text.Add(39, ResourceText.ResourceStrings.USCent_PrimaryHA1);
        m_Id2Text.Add(40, ResourceText.ResourceStrings.USCent_NeverestHA1);
        m_Id2Text.Add(41, ResourceText.ResourceStrings.USCent_PrimaryHA2);
        m_Id2Text.Add(42, ResourceText.ResourceStrings.USCent_NeverestHA2);
        m_Id2Text.Add(43, ResourceText.ResourceStrings.USCent_PrimaryHA3);
        m_Id2Text.Add(44, ResourceText.ResourceStrings.USCent_NeverestHA3);
        m_Id2Text.Add(45, ResourceText.ResourceStrings.USCent_PrimaryMigration);
        m_Id2Text.Add(46, ResourceText.ResourceStrings.USCent_NeverestMigration);
        m_Id2Text.Add(47, ResourceText.ResourceStrings.USCent_StagingStorage);
        // Codes 48 to 58 hold the UKSouth_ texts, Primary at 48 through StagingStorage at 58.
        m_Id2Text.Add(48, ResourceText.ResourceStrings.UKSouth_Primary);
        m_Id2Text.Add(49, ResourceText.ResourceStrings.UKSouth_Neverest);
        m_Id2Text.Add(50, ResourceText.ResourceStrings.UKSouth_PrimaryHA1);
        m_Id2Text.Add(51, ResourceText.ResourceStrings.UKSouth_NeverestHA1);
        m_Id2Text.Add(52, ResourceText.ResourceStrings.UKSouth_PrimaryHA2);
        m_Id2Text.Add(53, ResourceText.ResourceStrings.UKSouth_NeverestHA2);
        m_Id2Text.Add(54, ResourceText.ResourceStrings.UKSouth_PrimaryHA3);
        m_Id2Text.Add(55, ResourceText.ResourceStrings.UKSouth_NeverestHA3);
        m_Id2Text.Add(56, ResourceText.ResourceStrings.UKSouth_PrimaryMigration);
        m_Id2Text.Add(57, ResourceText.ResourceStrings.UKSouth_NeverestMigration);
        m_Id2Text.Add(58, ResourceText.ResourceStrings.UKSouth_StagingStorage);
        // Codes 59 to 69 hold the UKWest_ texts in the same order; for example, LookupName("59")
        // returns the UKWest_Primary resource text.
        m_Id2Text.Add(59, ResourceText.ResourceStrings.UKWest_Primary);
        m_Id2Text.Add(60, ResourceText.ResourceStrings.UKWest_Neverest);
        m_Id2Text.Add(61, ResourceText.ResourceStrings.UKWest_PrimaryHA1);
        m_Id2Text.Add(62, ResourceText.ResourceStrings.UKWest_NeverestHA1);
        m_Id2Text.Add(63, ResourceText.ResourceStrings.UKWest_PrimaryHA2);
        m_Id2Text.Add(64, ResourceText.ResourceStrings.UKWest_NeverestHA2);
        m_Id2Text.Add(65, ResourceText.ResourceStrings.UKWest_PrimaryHA3);
        m_Id2Text.Add(66, ResourceText.ResourceStrings.UKWest_NeverestHA3);
        m_Id2Text.Add(67, ResourceText.ResourceStrings.UKWest_PrimaryMigration);
        m_Id2Text.Add(68, ResourceText.ResourceStrings.UKWest_NeverestMigration);
        m_Id2Text.Add(69, ResourceText.ResourceStrings.UKWest_StagingStorage);
        // Codes 70 to 80 hold the SGSing_ texts, Primary at 70 through StagingStorage at 80.
        m_Id2Text.Add(70, ResourceText.ResourceStrings.SGSing_Primary);
        m_Id2Text.Add(71, ResourceText.ResourceStrings.SGSing_Neverest);
        m_Id2Text.Add(72, ResourceText.ResourceStrings.SGSing_PrimaryHA1);
        m_Id2Text.Add(73, ResourceText.ResourceStrings.SGSing_NeverestHA1);
        m_Id2Text.Add(74, ResourceText.ResourceStrings.SGSing_PrimaryHA2);
        m_Id2Text.Add(75, ResourceText.ResourceStrings.SGSing_NeverestHA2);
        m_Id2Text.Add(76, ResourceText.ResourceStrings.SGSing_PrimaryHA3);
        m_Id2Text.Add(77, ResourceText.ResourceStrings.SGSing_NeverestHA3);
        m_Id2Text.Add(78, ResourceText.ResourceStrings.SGSing_PrimaryMigration);
        m_Id2Text.Add(79, ResourceText.ResourceStrings.SGSing_NeverestMigration);
        m_Id2Text.Add(80, ResourceText.ResourceStrings.SGSing_StagingStorage);
        // Codes 81 to 91 hold the HKonge_ texts in the same eleven-entry order.
        m_Id2Text.Add(81, ResourceText.ResourceStrings.HKonge_Primary);
        m_Id2Text.Add(82, ResourceText.ResourceStrings.HKonge_Neverest);
        m_Id2Text.Add(83, ResourceText.ResourceStrings.HKonge_PrimaryHA1);
        m_Id2Text.Add(84, ResourceText.ResourceStrings.HKonge_NeverestHA1);
        m_Id2Text.Add(85, ResourceText.ResourceStrings.HKonge_PrimaryHA2);
        m_Id2Text.Add(86, ResourceText.ResourceStrings.HKonge_NeverestHA2);
        m_Id2Text.Add(87, ResourceText.ResourceStrings.HKonge_PrimaryHA3);
        m_Id2Text.Add(88, ResourceText.ResourceStrings.HKonge_NeverestHA3);
        m_Id2Text.Add(89, ResourceText.ResourceStrings.HKonge_PrimaryMigration);
        m_Id2Text.Add(90, ResourceText.ResourceStrings.HKonge_NeverestMigration);
        m_Id2Text.Add(91, ResourceText.ResourceStrings.HKonge_StagingStorage);
        // Codes 92 to 102 hold the Tokyo_ texts; the blank line before code 94 does not split the
        // group.
        m_Id2Text.Add(92, ResourceText.ResourceStrings.Tokyo_Primary);
        m_Id2Text.Add(93, ResourceText.ResourceStrings.Tokyo_Neverest);

        m_Id2Text.Add(94, ResourceText.ResourceStrings.Tokyo_PrimaryHA1);
        m_Id2Text.Add(95, ResourceText.ResourceStrings.Tokyo_NeverestHA1);
        m_Id2Text.Add(96, ResourceText.ResourceStrings.Tokyo_PrimaryHA2);
        m_Id2Text.Add(97, ResourceText.ResourceStrings.Tokyo_NeverestHA2);
        m_Id2Text.Add(98, ResourceText.ResourceStrings.Tokyo_PrimaryHA3);
        m_Id2Text.Add(99, ResourceText.ResourceStrings.Tokyo_NeverestHA3);
        m_Id2Text.Add(100, ResourceText.ResourceStrings.Tokyo_PrimaryMigration);
        m_Id2Text.Add(101, ResourceText.ResourceStrings.Tokyo_NeverestMigration);
        m_Id2Text.Add(102, ResourceText.ResourceStrings.Tokyo_StagingStorage);
        // Codes 103 to 115 hold thirteen Tel_Aviv texts with their own layout: Primary and
        // Neverest, four HA entries (105 to 108), Migration at 109, four HANeverest entries (110
        // to 113), NeverestMigration at 114 and Staging at 115.
        m_Id2Text.Add(103, ResourceText.ResourceStrings.Tel_Aviv_Primary);
        m_Id2Text.Add(104, ResourceText.ResourceStrings.Tel_Aviv_Neverest);
        m_Id2Text.Add(105, ResourceText.ResourceStrings.Tel_AvivHA1);
        m_Id2Text.Add(106, ResourceText.ResourceStrings.Tel_AvivHA2);
        m_Id2Text.Add(107, ResourceText.ResourceStrings.Tel_AvivHA3);
        m_Id2Text.Add(108, ResourceText.ResourceStrings.Tel_AvivHA4);
        m_Id2Text.Add(109, ResourceText.ResourceStrings.Tel_AvivMigration);
        m_Id2Text.Add(110, ResourceText.ResourceStrings.Tel_AvivHANeverest1);
        m_Id2Text.Add(111, ResourceText.ResourceStrings.Tel_AvivHANeverest2);
        m_Id2Text.Add(112, ResourceText.ResourceStrings.Tel_AvivHANeverest3);
        m_Id2Text.Add(113, ResourceText.ResourceStrings.Tel_AvivHANeverest4);
        m_Id2Text.Add(114, ResourceText.ResourceStrings.Tel_AvivNeverestMigration);
        m_Id2Text.Add(115, ResourceText.ResourceStrings.Tel_Aviv_Staging);
        // Codes 116 and 117 hold the two USEast_check texts, between the Tel_Aviv group and the E2
        // groups.
        m_Id2Text.Add(116, ResourceText.ResourceStrings.USEast_check);
        m_Id2Text.Add(117, ResourceText.ResourceStrings.USEast_check2);
        // Codes 118 to 128 open the E2 groups, which repeat the earlier prefixes with E2 added to
        // the name; USEast_E2_ runs from Primary at 118 to StagingStorage at 128.
        m_Id2Text.Add(118, ResourceText.ResourceStrings.USEast_E2_Primary);
        m_Id2Text.Add(119, ResourceText.ResourceStrings.USEast_E2_Neverest);
        m_Id2Text.Add(120, ResourceText.ResourceStrings.USEast_E2_PrimaryHA1);
        m_Id2Text.Add(121, ResourceText.ResourceStrings.USEast_E2_NeverestHA1);
        m_Id2Text.Add(122, ResourceText.ResourceStrings.USEast_E2_PrimaryHA2);
        m_Id2Text.Add(123, ResourceText.ResourceStrings.USEast_E2_NeverestHA2);
        m_Id2Text.Add(124, ResourceText.ResourceStrings.USEast_E2_PrimaryHA3);
        m_Id2Text.Add(125, ResourceText.ResourceStrings.USEast_E2_NeverestHA3);
        m_Id2Text.Add(126, ResourceText.ResourceStrings.USEast_E2_PrimaryMigration);
        m_Id2Text.Add(127, ResourceText.ResourceStrings.USEast_E2_NeverestMigration);
        m_Id2Text.Add(128, ResourceText.ResourceStrings.USEast_E2_StagingStorage);
        // Codes 129 to 139 hold the USWest_E2_ texts, again with SecondaryHA1 as the fifth entry
        // (code 133), like the USWest_ group.
        m_Id2Text.Add(129, ResourceText.ResourceStrings.USWest_E2_Primary);
        m_Id2Text.Add(130, ResourceText.ResourceStrings.USWest_E2_Neverest);
        m_Id2Text.Add(131, ResourceText.ResourceStrings.USWest_E2_PrimaryHA1);
        m_Id2Text.Add(132, ResourceText.ResourceStrings.USWest_E2_NeverestHA1);
        m_Id2Text.Add(133, ResourceText.ResourceStrings.USWest_E2_SecondaryHA1);
        m_Id2Text.Add(134, ResourceText.ResourceStrings.USWest_E2_NeverestHA2);
        m_Id2Text.Add(135, ResourceText.ResourceStrings.USWest_E2_PrimaryHA3);
        m_Id2Text.Add(136, ResourceText.ResourceStrings.USWest_E2_NeverestHA3);
        m_Id2Text.Add(137, ResourceText.ResourceStrings.USWest_E2_PrimaryMigration);
        m_Id2Text.Add(138, ResourceText.ResourceStrings.USWest_E2_NeverestMigration);
        m_Id2Text.Add(139, ResourceText.ResourceStrings.USWest_E2_StagingStorage);
        // Codes 140 to 150 hold the USCent_E2_ texts in the eleven-entry order.
        m_Id2Text.Add(140, ResourceText.ResourceStrings.USCent_E2_Primary);
        m_Id2Text.Add(141, ResourceText.ResourceStrings.USCent_E2_Neverest);
        m_Id2Text.Add(142, ResourceText.ResourceStrings.USCent_E2_PrimaryHA1);
        m_Id2Text.Add(143, ResourceText.ResourceStrings.USCent_E2_NeverestHA1);
        m_Id2Text.Add(144, ResourceText.ResourceStrings.USCent_E2_PrimaryHA2);
        m_Id2Text.Add(145, ResourceText.ResourceStrings.USCent_E2_NeverestHA2);
        m_Id2Text.Add(146, ResourceText.ResourceStrings.USCent_E2_PrimaryHA3);
        m_Id2Text.Add(147, ResourceText.ResourceStrings.USCent_E2_NeverestHA3);
        m_Id2Text.Add(148, ResourceText.ResourceStrings.USCent_E2_PrimaryMigration);
        m_Id2Text.Add(149, ResourceText.ResourceStrings.USCent_E2_NeverestMigration);
        m_Id2Text.Add(150, ResourceText.ResourceStrings.USCent_E2_StagingStorage);
        // Codes 151 to 161 hold the UKSouth_E2_ texts.
        m_Id2Text.Add(151, ResourceText.ResourceStrings.UKSouth_E2_Primary);
        m_Id2Text.Add(152, ResourceText.ResourceStrings.UKSouth_E2_Neverest);
        m_Id2Text.Add(153, ResourceText.ResourceStrings.UKSouth_E2_PrimaryHA1);
        m_Id2Text.Add(154, ResourceText.ResourceStrings.UKSouth_E2_NeverestHA1);
        m_Id2Text.Add(155, ResourceText.ResourceStrings.UKSouth_E2_PrimaryHA2);
        m_Id2Text.Add(156, ResourceText.ResourceStrings.UKSouth_E2_NeverestHA2);
        m_Id2Text.Add(157, ResourceText.ResourceStrings.UKSouth_E2_PrimaryHA3);
        m_Id2Text.Add(158, ResourceText.ResourceStrings.UKSouth_E2_NeverestHA3);
        m_Id2Text.Add(159, ResourceText.ResourceStrings.UKSouth_E2_PrimaryMigration);
        m_Id2Text.Add(160, ResourceText.ResourceStrings.UKSouth_E2_NeverestMigration);
        m_Id2Text.Add(161, ResourceText.ResourceStrings.UKSouth_E2_StagingStorage);
        // Codes 162 to 172 hold the UKWest_E2_ texts.
        m_Id2Text.Add(162, ResourceText.ResourceStrings.UKWest_E2_Primary);
        m_Id2Text.Add(163, ResourceText.ResourceStrings.UKWest_E2_Neverest);
        m_Id2Text.Add(164, ResourceText.ResourceStrings.UKWest_E2_PrimaryHA1);
        m_Id2Text.Add(165, ResourceText.ResourceStrings.UKWest_E2_NeverestHA1);
        m_Id2Text.Add(166, ResourceText.ResourceStrings.UKWest_E2_PrimaryHA2);
        m_Id2Text.Add(167, ResourceText.ResourceStrings.UKWest_E2_NeverestHA2);
        m_Id2Text.Add(168, ResourceText.ResourceStrings.UKWest_E2_PrimaryHA3);
        m_Id2Text.Add(169, ResourceText.ResourceStrings.UKWest_E2_NeverestHA3);
        m_Id2Text.Add(170, ResourceText.ResourceStrings.UKWest_E2_PrimaryMigration);
        m_Id2Text.Add(171, ResourceText.ResourceStrings.UKWest_E2_NeverestMigration);
        m_Id2Text.Add(172, ResourceText.ResourceStrings.UKWest_E2_StagingStorage);
        // Codes 173 to 183 hold the SGSing_E2_ texts.
        m_Id2Text.Add(173, ResourceText.ResourceStrings.SGSing_E2_Primary);
        m_Id2Text.Add(174, ResourceText.ResourceStrings.SGSing_E2_Neverest);
        m_Id2Text.Add(175, ResourceText.ResourceStrings.SGSing_E2_PrimaryHA1);
        m_Id2Text.Add(176, ResourceText.ResourceStrings.SGSing_E2_NeverestHA1);
        m_Id2Text.Add(177, ResourceText.ResourceStrings.SGSing_E2_PrimaryHA2);
        m_Id2Text.Add(178, ResourceText.ResourceStrings.SGSing_E2_NeverestHA2);
        m_Id2Text.Add(179, ResourceText.ResourceStrings.SGSing_E2_PrimaryHA3);
        m_Id2Text.Add(180, ResourceText.ResourceStrings.SGSing_E2_NeverestHA3);
        m_Id2Text.Add(181, ResourceText.ResourceStrings.SGSing_E2_PrimaryMigration);
        m_Id2Text.Add(182, ResourceText.ResourceStrings.SGSing_E2_NeverestMigration);
        m_Id2Text.Add(183, ResourceText.ResourceStrings.SGSing_E2_StagingStorage);
        // Codes 184 to 194 hold the HKonge_E2_ texts.
        m_Id2Text.Add(184, ResourceText.ResourceStrings.HKonge_E2_Primary);
        m_Id2Text.Add(185, ResourceText.ResourceStrings.HKonge_E2_Neverest);
        m_Id2Text.Add(186, ResourceText.ResourceStrings.HKonge_E2_PrimaryHA1);
        m_Id2Text.Add(187, ResourceText.ResourceStrings.HKonge_E2_NeverestHA1);
        m_Id2Text.Add(188, ResourceText.ResourceStrings.HKonge_E2_PrimaryHA2);
        m_Id2Text.Add(189, ResourceText.ResourceStrings.HKonge_E2_NeverestHA2);
        m_Id2Text.Add(190, ResourceText.ResourceStrings.HKonge_E2_PrimaryHA3);
        m_Id2Text.Add(191, ResourceText.ResourceStrings.HKonge_E2_NeverestHA3);
        m_Id2Text.Add(192, ResourceText.ResourceStrings.HKonge_E2_PrimaryMigration);
        m_Id2Text.Add(193, ResourceText.ResourceStrings.HKonge_E2_NeverestMigration);
        m_Id2Text.Add(194, ResourceText.ResourceStrings.HKonge_E2_StagingStorage);
        // Codes 195 to 205 hold the Tokyo_E2_ texts.
        m_Id2Text.Add(195, ResourceText.ResourceStrings.Tokyo_E2_Primary);
        m_Id2Text.Add(196, ResourceText.ResourceStrings.Tokyo_E2_Neverest);
        m_Id2Text.Add(197, ResourceText.ResourceStrings.Tokyo_E2_PrimaryHA1);
        m_Id2Text.Add(198, ResourceText.ResourceStrings.Tokyo_E2_NeverestHA1);
        m_Id2Text.Add(199, ResourceText.ResourceStrings.Tokyo_E2_PrimaryHA2);
        m_Id2Text.Add(200, ResourceText.ResourceStrings.Tokyo_E2_NeverestHA2);
        m_Id2Text.Add(201, ResourceText.ResourceStrings.Tokyo_E2_PrimaryHA3);
        m_Id2Text.Add(202, ResourceText.ResourceStrings.Tokyo_E2_NeverestHA3);
        m_Id2Text.Add(203, ResourceText.ResourceStrings.Tokyo_E2_PrimaryMigration);
        m_Id2Text.Add(204, ResourceText.ResourceStrings.Tokyo_E2_NeverestMigration);
        m_Id2Text.Add(205, ResourceText.ResourceStrings.Tokyo_E2_StagingStorage);
        // Codes 206 to 218 hold the thirteen Tel_AvivE2 texts, laid out like the Tel_Aviv group,
        // so code 206 + n has the same suffix as code 103 + n (212 Migration matches 109, 218
        // Staging matches 115).
        m_Id2Text.Add(206, ResourceText.ResourceStrings.Tel_AvivE2_Primary);
        m_Id2Text.Add(207, ResourceText.ResourceStrings.Tel_AvivE2_Neverest);
        m_Id2Text.Add(208, ResourceText.ResourceStrings.Tel_AvivE2HA1);
        m_Id2Text.Add(209, ResourceText.ResourceStrings.Tel_AvivE2HA2);
        m_Id2Text.Add(210, ResourceText.ResourceStrings.Tel_AvivE2HA3);
        m_Id2Text.Add(211, ResourceText.ResourceStrings.Tel_AvivE2HA4);
        m_Id2Text.Add(212, ResourceText.ResourceStrings.Tel_AvivE2Migration);
        m_Id2Text.Add(213, ResourceText.ResourceStrings.Tel_AvivE2HANeverest1);
        m_Id2Text.Add(214, ResourceText.ResourceStrings.Tel_AvivE2HANeverest2);
        m_Id2Text.Add(215, ResourceText.ResourceStrings.Tel_AvivE2HANeverest3);
        m_Id2Text.Add(216, ResourceText.ResourceStrings.Tel_AvivE2HANeverest4);
        m_Id2Text.Add(217, ResourceText.ResourceStrings.Tel_AvivE2NeverestMigration);
        m_Id2Text.Add(218, ResourceText.ResourceStrings.Tel_AvivE2Staging);
        // Code 219 holds USEastE2_check, named without an underscore between USEast and E2.
        m_Id2Text.Add(219, ResourceText.ResourceStrings.USEastE2_check);

        // Codes 220 to 230 hold the NA_East_E3_ texts in the eleven-entry order from Primary to
        // StagingStorage.
        m_Id2Text.Add(220, ResourceText.ResourceStrings.NA_East_E3_Primary);
        m_Id2Text.Add(221, ResourceText.ResourceStrings.NA_East_E3_Neverest);
        m_Id2Text.Add(222, ResourceText.ResourceStrings.NA_East_E3_PrimaryHA1);
        m_Id2Text.Add(223, ResourceText.ResourceStrings.NA_East_E3_NeverestHA1);
        m_Id2Text.Add(224, ResourceText.ResourceStrings.NA_East_E3_PrimaryHA2);
        m_Id2Text.Add(225, ResourceText.ResourceStrings.NA_East_E3_NeverestHA2);
        m_Id2Text.Add(226, ResourceText.ResourceStrings.NA_East_E3_PrimaryHA3);
        m_Id2Text.Add(227, ResourceText.ResourceStrings.NA_East_E3_NeverestHA3);
        m_Id2Text.Add(228, ResourceText.ResourceStrings.NA_East_E3_PrimaryMigration);
        m_Id2Text.Add(229, ResourceText.ResourceStrings.NA_East_E3_NeverestMigration);
        m_Id2Text.Add(230, ResourceText.ResourceStrings.NA_East_E3_StagingStorage);
        // Codes 231 to 241 hold the NA_West_E3_ texts with a different layout: SecondaryHA3 at
        // 237, PrimaryHA4 and NeverestHA4 at 238 and 239, and no StagingStorage entry.
        m_Id2Text.Add(231, ResourceText.ResourceStrings.NA_West_E3_Primary);
        m_Id2Text.Add(232, ResourceText.ResourceStrings.NA_West_E3_Neverest);
        m_Id2Text.Add(233, ResourceText.ResourceStrings.NA_West_E3_PrimaryHA1);
        m_Id2Text.Add(234, ResourceText.ResourceStrings.NA_West_E3_NeverestHA1);
        m_Id2Text.Add(235, ResourceText.ResourceStrings.NA_West_E3_PrimaryHA2);
        m_Id2Text.Add(236, ResourceText.ResourceStrings.NA_West_E3_NeverestHA2);
        m_Id2Text.Add(237, ResourceText.ResourceStrings.NA_West_E3_SecondaryHA3);
        m_Id2Text.Add(238, ResourceText.ResourceStrings.NA_West_E3_PrimaryHA4);
        m_Id2Text.Add(239, ResourceText.ResourceStrings.NA_West_E3_NeverestHA4);
        m_Id2Text.Add(240, ResourceText.ResourceStrings.NA_West_E3_PrimaryMigration);
        m_Id2Text.Add(241, ResourceText.ResourceStrings.NA_West_E3_NeverestMigration);
        // Code 242 is USEast_R1 and code 244 is USWest_R1. Code 243 is never added, so
        // LookupName("243") falls through to UnknownLocation.
        m_Id2Text.Add(242, ResourceText.ResourceStrings.USEast_R1);
        m_Id2Text.Add(244, ResourceText.ResourceStrings.USWest_R1);
        // Codes 245 to 255 hold the USSouth_E3_ texts, Primary at 245 through StagingStorage at
        // 255.
        m_Id2Text.Add(245, ResourceText.ResourceStrings.USSouth_E3_Primary);
        m_Id2Text.Add(246, ResourceText.ResourceStrings.USSouth_E3_Neverest);
        m_Id2Text.Add(247, ResourceText.ResourceStrings.USSouth_E3_PrimaryHA1);
        m_Id2Text.Add(248, ResourceText.ResourceStrings.USSouth_E3_NeverestHA1);
        m_Id2Text.Add(249, ResourceText.ResourceStrings.USSouth_E3_PrimaryHA2);
        m_Id2Text.Add(250, ResourceText.ResourceStrings.USSouth_E3_NeverestHA2);
        m_Id2Text.Add(251, ResourceText.ResourceStrings.USSouth_E3_PrimaryHA3);
        m_Id2Text.Add(252, ResourceText.ResourceStrings.USSouth_E3_NeverestHA3);
        m_Id2Text.Add(253, ResourceText.ResourceStrings.USSouth_E3_PrimaryMigration);
        m_Id2Text.Add(254, ResourceText.ResourceStrings.USSouth_E3_NeverestMigration);
        m_Id2Text.Add(255, ResourceText.ResourceStrings.USSouth_E3_StagingStorage);
        // Codes 256 to 259 are four further USEast_R1 variants and the last entries added; 259 is
        // the highest code in the map.
        m_Id2Text.Add(256, ResourceText.ResourceStrings.USEast_R1_VerineForte);
        m_Id2Text.Add(257, ResourceText.ResourceStrings.USEast_R1_SIOverSockets);
        m_Id2Text.Add(258, ResourceText.ResourceStrings.USEast_R1RO_VerineForte);
        m_Id2Text.Add(259, ResourceText.ResourceStrings.USEast_R1RO_SIOverSockets);
    }

    /// <summary>
    /// Convert.ToInt32 parses with the current culture. A null id yields 0, which is not a key, so
    /// it maps to UnknownLocation, while non-numeric text throws FormatException and values beyond
    /// Int32 throw OverflowException. For example, "30" gives the USWest_SecondaryHA1 text and "5"
    /// gives UnknownLocation.
    /// </summary>
    public static string LookupName(string id)
    {
        int idAsInt = Convert.ToInt32(id);
        // Checked first so that a missing code returns the fallback text instead of letting the
        // indexer throw KeyNotFoundException.
        if (m_Id2Text.ContainsKey(idAsInt))
            return m_Id2Text[idAsInt];

        return ResourceText.ResourceStrings.UnknownLocation;
    }

    /// <summary>
    /// A linear scan comparing with string ==, which is ordinal and case-sensitive, so the text
    /// must match a resource string exactly. A miss returns -1, which is never a key.
    /// FindCode(LookupName("48")) gives 48 as long as no other code maps to the same text; if two
    /// codes shared a text, the one returned would be whichever the dictionary enumerates first.
    /// </summary>
    public static int FindCode(string text)
    {
        foreach (KeyValuePair<int, string> kvt in m_Id2Text)
        {
            if (kvt.Value == text)
            {
                return kvt.Key;
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies the texts into a fresh array on every call, so callers may change it without touching
    /// the map. Array.Sort on strings uses the current culture's comparison, so the order can
    /// differ between cultures, and a position in this array says nothing about the code.
    /// </summary>
    public static string[] SortedNames
    {
        get
        {
            String[] sortedTitles = new String[m_Id2Text.Count];
            m_Id2Text.Values.CopyTo(sortedTitles, 0);
            Array.Sort(sortedTitles);
            return sortedTitles;
        }
    }
    /// <summary>
    /// Sorts the codes ascending and emits each code's text in that order, so index i is the text
    /// of the i-th smallest code, not of code i: index 0 is code 1, index 1 is code 7, and index 11
    /// is code 26.
    /// </summary>
    public static string[] NamesByCode
    {
        get
        {
            String[] sortedTitles = new String[m_Id2Text.Count];
            Int32[] sortedKeys = new Int32[m_Id2Text.Count];
            m_Id2Text.Keys.CopyTo(sortedKeys, 0);
            Array.Sort(sortedKeys);

            // Every indexer lookup here succeeds because each key was copied from the map itself.
            for (int i = 0; i < sortedKeys.Length; i++)
            {
                sortedTitles[i] = m_Id2Text[sortedKeys[i]];
            }

            return sortedTitles;
        }
    }

}
