// The part's table of hidden strings. Its text is not in the repository: each accessor returns its own
// name as a placeholder.
namespace App.Text
{
    internal class StringTable
    {
        public static string GetString1() { return "StringTable.GetString1"; }
        public static string GetString6() { return "StringTable.GetString6"; }
        public static string GetString7() { return "StringTable.GetString7"; }
        public static string GetString16() { return "StringTable.GetString16"; }
        public static string GetString17() { return "StringTable.GetString17"; }
        public static string GetString18() { return "StringTable.GetString18"; }
        public static string GetString40() { return "StringTable.GetString40"; }
        public static string GetString41() { return "StringTable.GetString41"; }
        public static string GetString42() { return "StringTable.GetString42"; }
        public static string GetString43() { return "StringTable.GetString43"; }
        public static string GetString44() { return "StringTable.GetString44"; }
        public static string GetString45() { return "StringTable.GetString45"; }
        public static string GetString46() { return "StringTable.GetString46"; }
        public static string GetString47() { return "StringTable.GetString47"; }
        public static string GetString48() { return "StringTable.GetString48"; }
        public static string GetString49() { return "StringTable.GetString49"; }
        public static string GetString50() { return "StringTable.GetString50"; }
        public static string GetString51() { return "StringTable.GetString51"; }
        public static string GetString52() { return "StringTable.GetString52"; }
        public static string GetString53() { return "StringTable.GetString53"; }
        public static string GetString54() { return "StringTable.GetString54"; }
        public static string GetString55() { return "StringTable.GetString55"; }
        public static string GetString56() { return "StringTable.GetString56"; }
        public static string GetString57() { return "StringTable.GetString57"; }
        public static string GetString58() { return "StringTable.GetString58"; }
        public static string GetString59() { return "StringTable.GetString59"; }
        public static string GetString60() { return "StringTable.GetString60"; }
        public static string GetString61() { return "StringTable.GetString61"; }
        public static string GetString62() { return "StringTable.GetString62"; }
        public static string GetString63() { return "StringTable.GetString63"; }
        public static string GetString64() { return "StringTable.GetString64"; }
        public static string GetString65() { return "StringTable.GetString65"; }
        public static string GetString66() { return "StringTable.GetString66"; }
        public static string GetString67() { return "StringTable.GetString67"; }
        public static string GetString68() { return "StringTable.GetString68"; }
        public static string GetString69() { return "StringTable.GetString69"; }
        public static string GetString70() { return "StringTable.GetString70"; }
        public static string GetString71() { return "StringTable.GetString71"; }
        public static string GetString72() { return "StringTable.GetString72"; }
        public static string GetString73() { return "StringTable.GetString73"; }
        public static string GetString74() { return "StringTable.GetString74"; }
        public static string GetString81() { return "StringTable.GetString81"; }
        public static string GetString89() { return "StringTable.GetString89"; }
        public static string GetString90() { return "StringTable.GetString90"; }
        public static string GetString91() { return "StringTable.GetString91"; }
        public static string GetString92() { return "StringTable.GetString92"; }
        public static string GetString100() { return "StringTable.GetString100"; }
        public static string GetString104() { return "StringTable.GetString104"; }
        public static string GetString106() { return "StringTable.GetString106"; }
        public static string GetString107() { return "StringTable.GetString107"; }
        public static string GetString108() { return "StringTable.GetString108"; }
        public static string GetString109() { return "StringTable.GetString109"; }
        public static string GetString110() { return "StringTable.GetString110"; }
        public static string GetString111() { return "StringTable.GetString111"; }
        public static string GetString112() { return "StringTable.GetString112"; }
        public static string GetString113() { return "StringTable.GetString113"; }
        public static string GetString114() { return "StringTable.GetString114"; }
        public static string GetString115() { return "StringTable.GetString115"; }
        public static string GetString116() { return "StringTable.GetString116"; }
        public static string GetString117() { return "StringTable.GetString117"; }
        public static string GetString118() { return "StringTable.GetString118"; }
        public static string GetString119() { return "StringTable.GetString119"; }
        public static string GetString164() { return "StringTable.GetString164"; }
        public static string GetString165() { return "StringTable.GetString165"; }
        public static string GetString166() { return "StringTable.GetString166"; }
        public static string GetString167() { return "StringTable.GetString167"; }
        public static string GetString168() { return "StringTable.GetString168"; }
    }

    /// <summary>
    /// The same table under the name some files call it by (Resources.StringTable).
    /// </summary>
    internal static class Resources
    {
        internal class StringTable : App.Text.StringTable
        {
        }
    }
}
