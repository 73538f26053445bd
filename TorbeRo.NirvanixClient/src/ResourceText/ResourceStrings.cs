// The part's table of hidden strings (ResourceText.ResourceStrings). No text of it is known here:
// each accessor returns its own name as a placeholder.
namespace ResourceText
{
    /// <summary>
    /// Every member returns the literal "ResourceStrings." followed by its own name. Each value is
    /// therefore distinct and constant, and no member reads any state.
    /// </summary>
    public static class ResourceStrings
    {
        /// <summary>
        /// The short entries are methods and need parentheses. The longer named entries further
        /// down are get-only properties.
        /// </summary>
        public static string A() { return "ResourceStrings.A"; }
        public static string cM() { return "ResourceStrings.cM"; }
        /// <summary>
        /// CV and Cv differ only in case. C# names are case-sensitive, so CV() returns
        /// "ResourceStrings.CV" while Cv() returns "ResourceStrings.Cv".
        /// </summary>
        public static string CV() { return "ResourceStrings.CV"; }
        public static string Cv() { return "ResourceStrings.Cv"; }
        public static string CW() { return "ResourceStrings.CW"; }
        public static string dA() { return "ResourceStrings.dA"; }
        public static string da() { return "ResourceStrings.da"; }
        public static string dB() { return "ResourceStrings.dB"; }
        public static string db() { return "ResourceStrings.db"; }
        public static string DC() { return "ResourceStrings.DC"; }
        public static string Dc() { return "ResourceStrings.Dc"; }
        public static string dC() { return "ResourceStrings.dC"; }
        public static string dc() { return "ResourceStrings.dc"; }
        public static string DD() { return "ResourceStrings.DD"; }
        public static string Dd() { return "ResourceStrings.Dd"; }
        public static string dD() { return "ResourceStrings.dD"; }
        public static string dd() { return "ResourceStrings.dd"; }
        public static string DE() { return "ResourceStrings.DE"; }
        public static string De() { return "ResourceStrings.De"; }
        public static string dE() { return "ResourceStrings.dE"; }
        public static string de() { return "ResourceStrings.de"; }
        public static string DF() { return "ResourceStrings.DF"; }
        public static string Df() { return "ResourceStrings.Df"; }
        public static string dF() { return "ResourceStrings.dF"; }
        public static string df() { return "ResourceStrings.df"; }
        public static string DG() { return "ResourceStrings.DG"; }
        public static string Dg() { return "ResourceStrings.Dg"; }
        public static string dG() { return "ResourceStrings.dG"; }
        public static string dg() { return "ResourceStrings.dg"; }
        public static string DH() { return "ResourceStrings.DH"; }
        public static string Dh() { return "ResourceStrings.Dh"; }
        public static string dH() { return "ResourceStrings.dH"; }
        public static string dh() { return "ResourceStrings.dh"; }
        public static string DI() { return "ResourceStrings.DI"; }
        public static string Di() { return "ResourceStrings.Di"; }
        public static string dI() { return "ResourceStrings.dI"; }
        public static string di() { return "ResourceStrings.di"; }
        public static string DJ() { return "ResourceStrings.DJ"; }
        public static string Dj() { return "ResourceStrings.Dj"; }
        public static string dJ() { return "ResourceStrings.dJ"; }
        public static string dj() { return "ResourceStrings.dj"; }
        public static string DK() { return "ResourceStrings.DK"; }
        public static string Dk() { return "ResourceStrings.Dk"; }
        public static string dK() { return "ResourceStrings.dK"; }
        public static string dk() { return "ResourceStrings.dk"; }
        public static string DL() { return "ResourceStrings.DL"; }
        public static string Dl() { return "ResourceStrings.Dl"; }
        public static string dL() { return "ResourceStrings.dL"; }
        public static string dl() { return "ResourceStrings.dl"; }
        public static string DM() { return "ResourceStrings.DM"; }
        public static string Dm() { return "ResourceStrings.Dm"; }
        public static string dM() { return "ResourceStrings.dM"; }
        public static string dm() { return "ResourceStrings.dm"; }
        public static string DN() { return "ResourceStrings.DN"; }
        public static string Dn() { return "ResourceStrings.Dn"; }
        public static string dN() { return "ResourceStrings.dN"; }
        public static string dn() { return "ResourceStrings.dn"; }
        /// <summary>
        /// The @ lets the keyword do serve as a method name. The @ is not part of the name, so the
        /// value is "ResourceStrings.do".
        /// </summary>
        public static string @do() { return "ResourceStrings.do"; }
        public static string DO() { return "ResourceStrings.DO"; }
        public static string Do() { return "ResourceStrings.Do"; }
        public static string dO() { return "ResourceStrings.dO"; }
        public static string DP() { return "ResourceStrings.DP"; }
        public static string Dp() { return "ResourceStrings.Dp"; }
        public static string dP() { return "ResourceStrings.dP"; }
        public static string dp() { return "ResourceStrings.dp"; }
        public static string DQ() { return "ResourceStrings.DQ"; }
        public static string Dq() { return "ResourceStrings.Dq"; }
        public static string dQ() { return "ResourceStrings.dQ"; }
        public static string dq() { return "ResourceStrings.dq"; }
        public static string DR() { return "ResourceStrings.DR"; }
        public static string Dr() { return "ResourceStrings.Dr"; }
        public static string dR() { return "ResourceStrings.dR"; }
        public static string dr() { return "ResourceStrings.dr"; }
        public static string DS() { return "ResourceStrings.DS"; }
        public static string Ds() { return "ResourceStrings.Ds"; }
        public static string dS() { return "ResourceStrings.dS"; }
        public static string ds() { return "ResourceStrings.ds"; }
        public static string DT() { return "ResourceStrings.DT"; }
        public static string Dt() { return "ResourceStrings.Dt"; }
        public static string dT() { return "ResourceStrings.dT"; }
        public static string dt() { return "ResourceStrings.dt"; }
        public static string DU() { return "ResourceStrings.DU"; }
        public static string Du() { return "ResourceStrings.Du"; }
        public static string dU() { return "ResourceStrings.dU"; }
        public static string du() { return "ResourceStrings.du"; }
        public static string DV() { return "ResourceStrings.DV"; }
        public static string Dv() { return "ResourceStrings.Dv"; }
        public static string DW() { return "ResourceStrings.DW"; }
        public static string Dw() { return "ResourceStrings.Dw"; }
        public static string DX() { return "ResourceStrings.DX"; }
        public static string Dx() { return "ResourceStrings.Dx"; }
        public static string DY() { return "ResourceStrings.DY"; }
        public static string Dy() { return "ResourceStrings.Dy"; }
        public static string DZ() { return "ResourceStrings.DZ"; }
        public static string Dz() { return "ResourceStrings.Dz"; }
        /// <summary>
        /// These properties have no setter and cannot be assigned. Each read returns the same
        /// literal.
        /// </summary>
        public static string Error_BadNirvanixAccountInfo { get { return "ResourceStrings.Error_BadNirvanixAccountInfo"; } }
        public static string Error_BadNirvanixResponse { get { return "ResourceStrings.Error_BadNirvanixResponse"; } }
        public static string Error_BadNirvanixSubClientAccount { get { return "ResourceStrings.Error_BadNirvanixSubClientAccount"; } }
        public static string Error_BadNirvanixSubClientAccounts { get { return "ResourceStrings.Error_BadNirvanixSubClientAccounts"; } }
        public static string HKonge_E2_Neverest { get { return "ResourceStrings.HKonge_E2_Neverest"; } }
        public static string HKonge_E2_NeverestHA1 { get { return "ResourceStrings.HKonge_E2_NeverestHA1"; } }
        public static string HKonge_E2_NeverestHA2 { get { return "ResourceStrings.HKonge_E2_NeverestHA2"; } }
        public static string HKonge_E2_NeverestHA3 { get { return "ResourceStrings.HKonge_E2_NeverestHA3"; } }
        public static string HKonge_E2_NeverestMigration { get { return "ResourceStrings.HKonge_E2_NeverestMigration"; } }
        public static string HKonge_E2_Primary { get { return "ResourceStrings.HKonge_E2_Primary"; } }
        public static string HKonge_E2_PrimaryHA1 { get { return "ResourceStrings.HKonge_E2_PrimaryHA1"; } }
        public static string HKonge_E2_PrimaryHA2 { get { return "ResourceStrings.HKonge_E2_PrimaryHA2"; } }
        public static string HKonge_E2_PrimaryHA3 { get { return "ResourceStrings.HKonge_E2_PrimaryHA3"; } }
        public static string HKonge_E2_PrimaryMigration { get { return "ResourceStrings.HKonge_E2_PrimaryMigration"; } }
        public static string HKonge_E2_StagingStorage { get { return "ResourceStrings.HKonge_E2_StagingStorage"; } }
        public static string HKonge_Neverest { get { return "ResourceStrings.HKonge_Neverest"; } }
        public static string HKonge_NeverestHA1 { get { return "ResourceStrings.HKonge_NeverestHA1"; } }
        public static string HKonge_NeverestHA2 { get { return "ResourceStrings.HKonge_NeverestHA2"; } }
        public static string HKonge_NeverestHA3 { get { return "ResourceStrings.HKonge_NeverestHA3"; } }
        public static string HKonge_NeverestMigration { get { return "ResourceStrings.HKonge_NeverestMigration"; } }
        public static string HKonge_Primary { get { return "ResourceStrings.HKonge_Primary"; } }
        public static string HKonge_PrimaryHA1 { get { return "ResourceStrings.HKonge_PrimaryHA1"; } }
        public static string HKonge_PrimaryHA2 { get { return "ResourceStrings.HKonge_PrimaryHA2"; } }
        public static string HKonge_PrimaryHA3 { get { return "ResourceStrings.HKonge_PrimaryHA3"; } }
        public static string HKonge_PrimaryMigration { get { return "ResourceStrings.HKonge_PrimaryMigration"; } }
        public static string HKonge_StagingStorage { get { return "ResourceStrings.HKonge_StagingStorage"; } }
        public static string NA_East_E3_Neverest { get { return "ResourceStrings.NA_East_E3_Neverest"; } }
        public static string NA_East_E3_NeverestHA1 { get { return "ResourceStrings.NA_East_E3_NeverestHA1"; } }
        public static string NA_East_E3_NeverestHA2 { get { return "ResourceStrings.NA_East_E3_NeverestHA2"; } }
        public static string NA_East_E3_NeverestHA3 { get { return "ResourceStrings.NA_East_E3_NeverestHA3"; } }
        public static string NA_East_E3_NeverestMigration { get { return "ResourceStrings.NA_East_E3_NeverestMigration"; } }
        public static string NA_East_E3_Primary { get { return "ResourceStrings.NA_East_E3_Primary"; } }
        public static string NA_East_E3_PrimaryHA1 { get { return "ResourceStrings.NA_East_E3_PrimaryHA1"; } }
        public static string NA_East_E3_PrimaryHA2 { get { return "ResourceStrings.NA_East_E3_PrimaryHA2"; } }
        public static string NA_East_E3_PrimaryHA3 { get { return "ResourceStrings.NA_East_E3_PrimaryHA3"; } }
        public static string NA_East_E3_PrimaryMigration { get { return "ResourceStrings.NA_East_E3_PrimaryMigration"; } }
        public static string NA_East_E3_StagingStorage { get { return "ResourceStrings.NA_East_E3_StagingStorage"; } }
        public static string NA_West_E3_Neverest { get { return "ResourceStrings.NA_West_E3_Neverest"; } }
        public static string NA_West_E3_NeverestHA1 { get { return "ResourceStrings.NA_West_E3_NeverestHA1"; } }
        public static string NA_West_E3_NeverestHA2 { get { return "ResourceStrings.NA_West_E3_NeverestHA2"; } }
        public static string NA_West_E3_NeverestHA4 { get { return "ResourceStrings.NA_West_E3_NeverestHA4"; } }
        public static string NA_West_E3_NeverestMigration { get { return "ResourceStrings.NA_West_E3_NeverestMigration"; } }
        public static string NA_West_E3_Primary { get { return "ResourceStrings.NA_West_E3_Primary"; } }
        public static string NA_West_E3_PrimaryHA1 { get { return "ResourceStrings.NA_West_E3_PrimaryHA1"; } }
        public static string NA_West_E3_PrimaryHA2 { get { return "ResourceStrings.NA_West_E3_PrimaryHA2"; } }
        public static string NA_West_E3_PrimaryHA4 { get { return "ResourceStrings.NA_West_E3_PrimaryHA4"; } }
        public static string NA_West_E3_PrimaryMigration { get { return "ResourceStrings.NA_West_E3_PrimaryMigration"; } }
        public static string NA_West_E3_SecondaryHA3 { get { return "ResourceStrings.NA_West_E3_SecondaryHA3"; } }
        public static string ReadOnlyConnectionType { get { return "ResourceStrings.ReadOnlyConnectionType"; } }
        public static string ResponseCode_AccessDenied { get { return "ResourceStrings.ResponseCode_AccessDenied"; } }
        public static string SGSing_E2_Neverest { get { return "ResourceStrings.SGSing_E2_Neverest"; } }
        public static string SGSing_E2_NeverestHA1 { get { return "ResourceStrings.SGSing_E2_NeverestHA1"; } }
        public static string SGSing_E2_NeverestHA2 { get { return "ResourceStrings.SGSing_E2_NeverestHA2"; } }
        public static string SGSing_E2_NeverestHA3 { get { return "ResourceStrings.SGSing_E2_NeverestHA3"; } }
        public static string SGSing_E2_NeverestMigration { get { return "ResourceStrings.SGSing_E2_NeverestMigration"; } }
        public static string SGSing_E2_Primary { get { return "ResourceStrings.SGSing_E2_Primary"; } }
        public static string SGSing_E2_PrimaryHA1 { get { return "ResourceStrings.SGSing_E2_PrimaryHA1"; } }
        public static string SGSing_E2_PrimaryHA2 { get { return "ResourceStrings.SGSing_E2_PrimaryHA2"; } }
        public static string SGSing_E2_PrimaryHA3 { get { return "ResourceStrings.SGSing_E2_PrimaryHA3"; } }
        public static string SGSing_E2_PrimaryMigration { get { return "ResourceStrings.SGSing_E2_PrimaryMigration"; } }
        public static string SGSing_E2_StagingStorage { get { return "ResourceStrings.SGSing_E2_StagingStorage"; } }
        public static string SGSing_Neverest { get { return "ResourceStrings.SGSing_Neverest"; } }
        public static string SGSing_NeverestHA1 { get { return "ResourceStrings.SGSing_NeverestHA1"; } }
        public static string SGSing_NeverestHA2 { get { return "ResourceStrings.SGSing_NeverestHA2"; } }
        public static string SGSing_NeverestHA3 { get { return "ResourceStrings.SGSing_NeverestHA3"; } }
        public static string SGSing_NeverestMigration { get { return "ResourceStrings.SGSing_NeverestMigration"; } }
        public static string SGSing_Primary { get { return "ResourceStrings.SGSing_Primary"; } }
        public static string SGSing_PrimaryHA1 { get { return "ResourceStrings.SGSing_PrimaryHA1"; } }
        public static string SGSing_PrimaryHA2 { get { return "ResourceStrings.SGSing_PrimaryHA2"; } }
        public static string SGSing_PrimaryHA3 { get { return "ResourceStrings.SGSing_PrimaryHA3"; } }
        public static string SGSing_PrimaryMigration { get { return "ResourceStrings.SGSing_PrimaryMigration"; } }
        public static string SGSing_StagingStorage { get { return "ResourceStrings.SGSing_StagingStorage"; } }
        public static string Tel_Aviv_Neverest { get { return "ResourceStrings.Tel_Aviv_Neverest"; } }
        public static string Tel_Aviv_Primary { get { return "ResourceStrings.Tel_Aviv_Primary"; } }
        public static string Tel_Aviv_Staging { get { return "ResourceStrings.Tel_Aviv_Staging"; } }
        public static string Tel_AvivE2_Neverest { get { return "ResourceStrings.Tel_AvivE2_Neverest"; } }
        public static string Tel_AvivE2_Primary { get { return "ResourceStrings.Tel_AvivE2_Primary"; } }
        public static string Tel_AvivE2HA1 { get { return "ResourceStrings.Tel_AvivE2HA1"; } }
        public static string Tel_AvivE2HA2 { get { return "ResourceStrings.Tel_AvivE2HA2"; } }
        public static string Tel_AvivE2HA3 { get { return "ResourceStrings.Tel_AvivE2HA3"; } }
        public static string Tel_AvivE2HA4 { get { return "ResourceStrings.Tel_AvivE2HA4"; } }
        public static string Tel_AvivE2HANeverest1 { get { return "ResourceStrings.Tel_AvivE2HANeverest1"; } }
        public static string Tel_AvivE2HANeverest2 { get { return "ResourceStrings.Tel_AvivE2HANeverest2"; } }
        public static string Tel_AvivE2HANeverest3 { get { return "ResourceStrings.Tel_AvivE2HANeverest3"; } }
        public static string Tel_AvivE2HANeverest4 { get { return "ResourceStrings.Tel_AvivE2HANeverest4"; } }
        public static string Tel_AvivE2Migration { get { return "ResourceStrings.Tel_AvivE2Migration"; } }
        public static string Tel_AvivE2NeverestMigration { get { return "ResourceStrings.Tel_AvivE2NeverestMigration"; } }
        public static string Tel_AvivE2Staging { get { return "ResourceStrings.Tel_AvivE2Staging"; } }
        public static string Tel_AvivHA1 { get { return "ResourceStrings.Tel_AvivHA1"; } }
        public static string Tel_AvivHA2 { get { return "ResourceStrings.Tel_AvivHA2"; } }
        public static string Tel_AvivHA3 { get { return "ResourceStrings.Tel_AvivHA3"; } }
        public static string Tel_AvivHA4 { get { return "ResourceStrings.Tel_AvivHA4"; } }
        public static string Tel_AvivHANeverest1 { get { return "ResourceStrings.Tel_AvivHANeverest1"; } }
        public static string Tel_AvivHANeverest2 { get { return "ResourceStrings.Tel_AvivHANeverest2"; } }
        public static string Tel_AvivHANeverest3 { get { return "ResourceStrings.Tel_AvivHANeverest3"; } }
        public static string Tel_AvivHANeverest4 { get { return "ResourceStrings.Tel_AvivHANeverest4"; } }
        public static string Tel_AvivMigration { get { return "ResourceStrings.Tel_AvivMigration"; } }
        public static string Tel_AvivNeverestMigration { get { return "ResourceStrings.Tel_AvivNeverestMigration"; } }
        public static string Tokyo_E2_Neverest { get { return "ResourceStrings.Tokyo_E2_Neverest"; } }
        public static string Tokyo_E2_NeverestHA1 { get { return "ResourceStrings.Tokyo_E2_NeverestHA1"; } }
        public static string Tokyo_E2_NeverestHA2 { get { return "ResourceStrings.Tokyo_E2_NeverestHA2"; } }
        public static string Tokyo_E2_NeverestHA3 { get { return "ResourceStrings.Tokyo_E2_NeverestHA3"; } }
        public static string Tokyo_E2_NeverestMigration { get { return "ResourceStrings.Tokyo_E2_NeverestMigration"; } }
        public static string Tokyo_E2_Primary { get { return "ResourceStrings.Tokyo_E2_Primary"; } }
        public static string Tokyo_E2_PrimaryHA1 { get { return "ResourceStrings.Tokyo_E2_PrimaryHA1"; } }
        public static string Tokyo_E2_PrimaryHA2 { get { return "ResourceStrings.Tokyo_E2_PrimaryHA2"; } }
        public static string Tokyo_E2_PrimaryHA3 { get { return "ResourceStrings.Tokyo_E2_PrimaryHA3"; } }
        public static string Tokyo_E2_PrimaryMigration { get { return "ResourceStrings.Tokyo_E2_PrimaryMigration"; } }
        public static string Tokyo_E2_StagingStorage { get { return "ResourceStrings.Tokyo_E2_StagingStorage"; } }
        public static string Tokyo_Neverest { get { return "ResourceStrings.Tokyo_Neverest"; } }
        public static string Tokyo_NeverestHA1 { get { return "ResourceStrings.Tokyo_NeverestHA1"; } }
        public static string Tokyo_NeverestHA2 { get { return "ResourceStrings.Tokyo_NeverestHA2"; } }
        public static string Tokyo_NeverestHA3 { get { return "ResourceStrings.Tokyo_NeverestHA3"; } }
        public static string Tokyo_NeverestMigration { get { return "ResourceStrings.Tokyo_NeverestMigration"; } }
        public static string Tokyo_Primary { get { return "ResourceStrings.Tokyo_Primary"; } }
        public static string Tokyo_PrimaryHA1 { get { return "ResourceStrings.Tokyo_PrimaryHA1"; } }
        public static string Tokyo_PrimaryHA2 { get { return "ResourceStrings.Tokyo_PrimaryHA2"; } }
        public static string Tokyo_PrimaryHA3 { get { return "ResourceStrings.Tokyo_PrimaryHA3"; } }
        public static string Tokyo_PrimaryMigration { get { return "ResourceStrings.Tokyo_PrimaryMigration"; } }
        public static string Tokyo_StagingStorage { get { return "ResourceStrings.Tokyo_StagingStorage"; } }
        public static string UKSouth_E2_Neverest { get { return "ResourceStrings.UKSouth_E2_Neverest"; } }
        public static string UKSouth_E2_NeverestHA1 { get { return "ResourceStrings.UKSouth_E2_NeverestHA1"; } }
        public static string UKSouth_E2_NeverestHA2 { get { return "ResourceStrings.UKSouth_E2_NeverestHA2"; } }
        public static string UKSouth_E2_NeverestHA3 { get { return "ResourceStrings.UKSouth_E2_NeverestHA3"; } }
        public static string UKSouth_E2_NeverestMigration { get { return "ResourceStrings.UKSouth_E2_NeverestMigration"; } }
        public static string UKSouth_E2_Primary { get { return "ResourceStrings.UKSouth_E2_Primary"; } }
        public static string UKSouth_E2_PrimaryHA1 { get { return "ResourceStrings.UKSouth_E2_PrimaryHA1"; } }
        public static string UKSouth_E2_PrimaryHA2 { get { return "ResourceStrings.UKSouth_E2_PrimaryHA2"; } }
        public static string UKSouth_E2_PrimaryHA3 { get { return "ResourceStrings.UKSouth_E2_PrimaryHA3"; } }
        public static string UKSouth_E2_PrimaryMigration { get { return "ResourceStrings.UKSouth_E2_PrimaryMigration"; } }
        public static string UKSouth_E2_StagingStorage { get { return "ResourceStrings.UKSouth_E2_StagingStorage"; } }
        public static string UKSouth_Neverest { get { return "ResourceStrings.UKSouth_Neverest"; } }
        public static string UKSouth_NeverestHA1 { get { return "ResourceStrings.UKSouth_NeverestHA1"; } }
        public static string UKSouth_NeverestHA2 { get { return "ResourceStrings.UKSouth_NeverestHA2"; } }
        public static string UKSouth_NeverestHA3 { get { return "ResourceStrings.UKSouth_NeverestHA3"; } }
        public static string UKSouth_NeverestMigration { get { return "ResourceStrings.UKSouth_NeverestMigration"; } }
        public static string UKSouth_Primary { get { return "ResourceStrings.UKSouth_Primary"; } }
        public static string UKSouth_PrimaryHA1 { get { return "ResourceStrings.UKSouth_PrimaryHA1"; } }
        public static string UKSouth_PrimaryHA2 { get { return "ResourceStrings.UKSouth_PrimaryHA2"; } }
        public static string UKSouth_PrimaryHA3 { get { return "ResourceStrings.UKSouth_PrimaryHA3"; } }
        public static string UKSouth_PrimaryMigration { get { return "ResourceStrings.UKSouth_PrimaryMigration"; } }
        public static string UKSouth_StagingStorage { get { return "ResourceStrings.UKSouth_StagingStorage"; } }
        public static string UKWest_E2_Neverest { get { return "ResourceStrings.UKWest_E2_Neverest"; } }
        public static string UKWest_E2_NeverestHA1 { get { return "ResourceStrings.UKWest_E2_NeverestHA1"; } }
        public static string UKWest_E2_NeverestHA2 { get { return "ResourceStrings.UKWest_E2_NeverestHA2"; } }
        public static string UKWest_E2_NeverestHA3 { get { return "ResourceStrings.UKWest_E2_NeverestHA3"; } }
        public static string UKWest_E2_NeverestMigration { get { return "ResourceStrings.UKWest_E2_NeverestMigration"; } }
        public static string UKWest_E2_Primary { get { return "ResourceStrings.UKWest_E2_Primary"; } }
        public static string UKWest_E2_PrimaryHA1 { get { return "ResourceStrings.UKWest_E2_PrimaryHA1"; } }
        public static string UKWest_E2_PrimaryHA2 { get { return "ResourceStrings.UKWest_E2_PrimaryHA2"; } }
        public static string UKWest_E2_PrimaryHA3 { get { return "ResourceStrings.UKWest_E2_PrimaryHA3"; } }
        public static string UKWest_E2_PrimaryMigration { get { return "ResourceStrings.UKWest_E2_PrimaryMigration"; } }
        public static string UKWest_E2_StagingStorage { get { return "ResourceStrings.UKWest_E2_StagingStorage"; } }
        public static string UKWest_Neverest { get { return "ResourceStrings.UKWest_Neverest"; } }
        public static string UKWest_NeverestHA1 { get { return "ResourceStrings.UKWest_NeverestHA1"; } }
        public static string UKWest_NeverestHA2 { get { return "ResourceStrings.UKWest_NeverestHA2"; } }
        public static string UKWest_NeverestHA3 { get { return "ResourceStrings.UKWest_NeverestHA3"; } }
        public static string UKWest_NeverestMigration { get { return "ResourceStrings.UKWest_NeverestMigration"; } }
        public static string UKWest_Primary { get { return "ResourceStrings.UKWest_Primary"; } }
        public static string UKWest_PrimaryHA1 { get { return "ResourceStrings.UKWest_PrimaryHA1"; } }
        public static string UKWest_PrimaryHA2 { get { return "ResourceStrings.UKWest_PrimaryHA2"; } }
        public static string UKWest_PrimaryHA3 { get { return "ResourceStrings.UKWest_PrimaryHA3"; } }
        public static string UKWest_PrimaryMigration { get { return "ResourceStrings.UKWest_PrimaryMigration"; } }
        public static string UKWest_StagingStorage { get { return "ResourceStrings.UKWest_StagingStorage"; } }
        public static string UnknownLocation { get { return "ResourceStrings.UnknownLocation"; } }
        public static string UnshareResponse { get { return "ResourceStrings.UnshareResponse"; } }
        public static string USCent_E2_Neverest { get { return "ResourceStrings.USCent_E2_Neverest"; } }
        public static string USCent_E2_NeverestHA1 { get { return "ResourceStrings.USCent_E2_NeverestHA1"; } }
        public static string USCent_E2_NeverestHA2 { get { return "ResourceStrings.USCent_E2_NeverestHA2"; } }
        public static string USCent_E2_NeverestHA3 { get { return "ResourceStrings.USCent_E2_NeverestHA3"; } }
        public static string USCent_E2_NeverestMigration { get { return "ResourceStrings.USCent_E2_NeverestMigration"; } }
        public static string USCent_E2_Primary { get { return "ResourceStrings.USCent_E2_Primary"; } }
        public static string USCent_E2_PrimaryHA1 { get { return "ResourceStrings.USCent_E2_PrimaryHA1"; } }
        public static string USCent_E2_PrimaryHA2 { get { return "ResourceStrings.USCent_E2_PrimaryHA2"; } }
        public static string USCent_E2_PrimaryHA3 { get { return "ResourceStrings.USCent_E2_PrimaryHA3"; } }
        public static string USCent_E2_PrimaryMigration { get { return "ResourceStrings.USCent_E2_PrimaryMigration"; } }
        public static string USCent_E2_StagingStorage { get { return "ResourceStrings.USCent_E2_StagingStorage"; } }
        public static string USCent_Neverest { get { return "ResourceStrings.USCent_Neverest"; } }
        public static string USCent_NeverestHA1 { get { return "ResourceStrings.USCent_NeverestHA1"; } }
        public static string USCent_NeverestHA2 { get { return "ResourceStrings.USCent_NeverestHA2"; } }
        public static string USCent_NeverestHA3 { get { return "ResourceStrings.USCent_NeverestHA3"; } }
        public static string USCent_NeverestMigration { get { return "ResourceStrings.USCent_NeverestMigration"; } }
        public static string USCent_Primary { get { return "ResourceStrings.USCent_Primary"; } }
        public static string USCent_PrimaryHA1 { get { return "ResourceStrings.USCent_PrimaryHA1"; } }
        public static string USCent_PrimaryHA2 { get { return "ResourceStrings.USCent_PrimaryHA2"; } }
        public static string USCent_PrimaryHA3 { get { return "ResourceStrings.USCent_PrimaryHA3"; } }
        public static string USCent_PrimaryMigration { get { return "ResourceStrings.USCent_PrimaryMigration"; } }
        public static string USCent_StagingStorage { get { return "ResourceStrings.USCent_StagingStorage"; } }
        public static string USEast_check { get { return "ResourceStrings.USEast_check"; } }
        public static string USEast_check2 { get { return "ResourceStrings.USEast_check2"; } }
        public static string USEast_E2_Neverest { get { return "ResourceStrings.USEast_E2_Neverest"; } }
        public static string USEast_E2_NeverestHA1 { get { return "ResourceStrings.USEast_E2_NeverestHA1"; } }
        public static string USEast_E2_NeverestHA2 { get { return "ResourceStrings.USEast_E2_NeverestHA2"; } }
        public static string USEast_E2_NeverestHA3 { get { return "ResourceStrings.USEast_E2_NeverestHA3"; } }
        public static string USEast_E2_NeverestMigration { get { return "ResourceStrings.USEast_E2_NeverestMigration"; } }
        public static string USEast_E2_Primary { get { return "ResourceStrings.USEast_E2_Primary"; } }
        public static string USEast_E2_PrimaryHA1 { get { return "ResourceStrings.USEast_E2_PrimaryHA1"; } }
        public static string USEast_E2_PrimaryHA2 { get { return "ResourceStrings.USEast_E2_PrimaryHA2"; } }
        public static string USEast_E2_PrimaryHA3 { get { return "ResourceStrings.USEast_E2_PrimaryHA3"; } }
        public static string USEast_E2_PrimaryMigration { get { return "ResourceStrings.USEast_E2_PrimaryMigration"; } }
        public static string USEast_E2_StagingStorage { get { return "ResourceStrings.USEast_E2_StagingStorage"; } }
        public static string USEast_Neverest { get { return "ResourceStrings.USEast_Neverest"; } }
        public static string USEast_NeverestHA1 { get { return "ResourceStrings.USEast_NeverestHA1"; } }
        public static string USEast_NeverestHA2 { get { return "ResourceStrings.USEast_NeverestHA2"; } }
        public static string USEast_NeverestHA3 { get { return "ResourceStrings.USEast_NeverestHA3"; } }
        public static string USEast_NeverestMigration { get { return "ResourceStrings.USEast_NeverestMigration"; } }
        public static string USEast_Primary { get { return "ResourceStrings.USEast_Primary"; } }
        public static string USEast_PrimaryHA1 { get { return "ResourceStrings.USEast_PrimaryHA1"; } }
        public static string USEast_PrimaryHA2 { get { return "ResourceStrings.USEast_PrimaryHA2"; } }
        public static string USEast_PrimaryHA3 { get { return "ResourceStrings.USEast_PrimaryHA3"; } }
        public static string USEast_PrimaryMigration { get { return "ResourceStrings.USEast_PrimaryMigration"; } }
        public static string USEast_R1 { get { return "ResourceStrings.USEast_R1"; } }
        public static string USEast_R1_SIOverSockets { get { return "ResourceStrings.USEast_R1_SIOverSockets"; } }
        public static string USEast_R1_VerineForte { get { return "ResourceStrings.USEast_R1_VerineForte"; } }
        public static string USEast_R1RO_SIOverSockets { get { return "ResourceStrings.USEast_R1RO_SIOverSockets"; } }
        public static string USEast_R1RO_VerineForte { get { return "ResourceStrings.USEast_R1RO_VerineForte"; } }
        public static string USEast_StagingStorage { get { return "ResourceStrings.USEast_StagingStorage"; } }
        public static string USEastE2_check { get { return "ResourceStrings.USEastE2_check"; } }
        public static string USSouth_E3_Neverest { get { return "ResourceStrings.USSouth_E3_Neverest"; } }
        public static string USSouth_E3_NeverestHA1 { get { return "ResourceStrings.USSouth_E3_NeverestHA1"; } }
        public static string USSouth_E3_NeverestHA2 { get { return "ResourceStrings.USSouth_E3_NeverestHA2"; } }
        public static string USSouth_E3_NeverestHA3 { get { return "ResourceStrings.USSouth_E3_NeverestHA3"; } }
        public static string USSouth_E3_NeverestMigration { get { return "ResourceStrings.USSouth_E3_NeverestMigration"; } }
        public static string USSouth_E3_Primary { get { return "ResourceStrings.USSouth_E3_Primary"; } }
        public static string USSouth_E3_PrimaryHA1 { get { return "ResourceStrings.USSouth_E3_PrimaryHA1"; } }
        public static string USSouth_E3_PrimaryHA2 { get { return "ResourceStrings.USSouth_E3_PrimaryHA2"; } }
        public static string USSouth_E3_PrimaryHA3 { get { return "ResourceStrings.USSouth_E3_PrimaryHA3"; } }
        public static string USSouth_E3_PrimaryMigration { get { return "ResourceStrings.USSouth_E3_PrimaryMigration"; } }
        public static string USSouth_E3_StagingStorage { get { return "ResourceStrings.USSouth_E3_StagingStorage"; } }
        public static string USWest_E2_Neverest { get { return "ResourceStrings.USWest_E2_Neverest"; } }
        public static string USWest_E2_NeverestHA1 { get { return "ResourceStrings.USWest_E2_NeverestHA1"; } }
        public static string USWest_E2_NeverestHA2 { get { return "ResourceStrings.USWest_E2_NeverestHA2"; } }
        public static string USWest_E2_NeverestHA3 { get { return "ResourceStrings.USWest_E2_NeverestHA3"; } }
        public static string USWest_E2_NeverestMigration { get { return "ResourceStrings.USWest_E2_NeverestMigration"; } }
        public static string USWest_E2_Primary { get { return "ResourceStrings.USWest_E2_Primary"; } }
        public static string USWest_E2_PrimaryHA1 { get { return "ResourceStrings.USWest_E2_PrimaryHA1"; } }
        public static string USWest_E2_PrimaryHA3 { get { return "ResourceStrings.USWest_E2_PrimaryHA3"; } }
        public static string USWest_E2_PrimaryMigration { get { return "ResourceStrings.USWest_E2_PrimaryMigration"; } }
        public static string USWest_E2_SecondaryHA1 { get { return "ResourceStrings.USWest_E2_SecondaryHA1"; } }
        public static string USWest_E2_StagingStorage { get { return "ResourceStrings.USWest_E2_StagingStorage"; } }
        public static string USWest_Neverest { get { return "ResourceStrings.USWest_Neverest"; } }
        public static string USWest_NeverestHA1 { get { return "ResourceStrings.USWest_NeverestHA1"; } }
        public static string USWest_NeverestHA2 { get { return "ResourceStrings.USWest_NeverestHA2"; } }
        public static string USWest_NeverestHA3 { get { return "ResourceStrings.USWest_NeverestHA3"; } }
        public static string USWest_NeverestMigration { get { return "ResourceStrings.USWest_NeverestMigration"; } }
        public static string USWest_Primary { get { return "ResourceStrings.USWest_Primary"; } }
        public static string USWest_PrimaryHA1 { get { return "ResourceStrings.USWest_PrimaryHA1"; } }
        public static string USWest_PrimaryHA3 { get { return "ResourceStrings.USWest_PrimaryHA3"; } }
        public static string USWest_PrimaryMigration { get { return "ResourceStrings.USWest_PrimaryMigration"; } }
        public static string USWest_R1 { get { return "ResourceStrings.USWest_R1"; } }
        public static string USWest_SecondaryHA1 { get { return "ResourceStrings.USWest_SecondaryHA1"; } }
        public static string USWest_StagingStorage { get { return "ResourceStrings.USWest_StagingStorage"; } }
        /// <summary>
        /// Callers that use these values as XML node names get the whole string, including the
        /// "ResourceStrings." prefix and its dot.
        /// </summary>
        public static string XmlNode_City { get { return "ResourceStrings.XmlNode_City"; } }
        public static string XmlNode_Company { get { return "ResourceStrings.XmlNode_Company"; } }
        public static string XmlNode_CountryCode { get { return "ResourceStrings.XmlNode_CountryCode"; } }
        public static string XmlNode_Email { get { return "ResourceStrings.XmlNode_Email"; } }
        public static string XmlNode_Enable { get { return "ResourceStrings.XmlNode_Enable"; } }
        public static string XmlNode_FirstName { get { return "ResourceStrings.XmlNode_FirstName"; } }
        public static string XmlNode_Id { get { return "ResourceStrings.XmlNode_Id"; } }
        public static string XmlNode_Item { get { return "ResourceStrings.XmlNode_Item"; } }
        public static string XmlNode_Key { get { return "ResourceStrings.XmlNode_Key"; } }
        public static string XmlNode_LastName { get { return "ResourceStrings.XmlNode_LastName"; } }
        public static string XmlNode_Phone { get { return "ResourceStrings.XmlNode_Phone"; } }
        public static string XmlNode_ResponseCode { get { return "ResourceStrings.XmlNode_ResponseCode"; } }
        public static string XmlNode_ResponseMessage { get { return "ResourceStrings.XmlNode_ResponseMessage"; } }
        public static string XmlNode_State { get { return "ResourceStrings.XmlNode_State"; } }
        public static string XmlNode_Street { get { return "ResourceStrings.XmlNode_Street"; } }
        public static string XmlNode_SubClientAccount { get { return "ResourceStrings.XmlNode_SubClientAccount"; } }
        public static string XmlNode_SubClientAccounts { get { return "ResourceStrings.XmlNode_SubClientAccounts"; } }
        public static string XmlNode_Success { get { return "ResourceStrings.XmlNode_Success"; } }
        public static string XmlNode_Title { get { return "ResourceStrings.XmlNode_Title"; } }
        public static string XmlNode_UnshareFolderResponse { get { return "ResourceStrings.XmlNode_UnshareFolderResponse"; } }
        public static string XmlNode_Username { get { return "ResourceStrings.XmlNode_Username"; } }
        public static string XmlNode_Value { get { return "ResourceStrings.XmlNode_Value"; } }
        public static string XmlNode_Website { get { return "ResourceStrings.XmlNode_Website"; } }
        public static string XmlNode_Zip { get { return "ResourceStrings.XmlNode_Zip"; } }
    }
}
