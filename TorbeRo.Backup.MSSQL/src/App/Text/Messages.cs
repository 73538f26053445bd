namespace App.Text
{
    /// <summary>
    /// Hidden strings of this part. No table in this part holds these members, so each returns its own
    /// name as a placeholder.
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// Each member is an expression-bodied method returning a string literal. None can return
        /// null or throw, and each call yields the same interned instance.
        /// </summary>
        internal static string GetText7() => "Messages.GetText7";
        internal static string GetText21() => "Messages.GetText21";
        internal static string GetText22() => "Messages.GetText22";
        internal static string GetText24() => "Messages.GetText24";
        internal static string GetText25() => "Messages.GetText25";
        internal static string GetText26() => "Messages.GetText26";
        internal static string GetText27() => "Messages.GetText27";
        internal static string GetText28() => "Messages.GetText28";
        internal static string GetText29() => "Messages.GetText29";
        internal static string GetText30() => "Messages.GetText30";
        internal static string GetText31() => "Messages.GetText31";
        internal static string GetText32() => "Messages.GetText32";
        internal static string GetText33() => "Messages.GetText33";
        internal static string GetText34() => "Messages.GetText34";
        internal static string GetText35() => "Messages.GetText35";
        internal static string GetText36() => "Messages.GetText36";
        internal static string GetText37() => "Messages.GetText37";
        internal static string GetText38() => "Messages.GetText38";
        internal static string GetText39() => "Messages.GetText39";
        internal static string GetText40() => "Messages.GetText40";
        internal static string GetText41() => "Messages.GetText41";
        internal static string GetText42() => "Messages.GetText42";
        internal static string GetText43() => "Messages.GetText43";
        internal static string GetText44() => "Messages.GetText44";
        internal static string GetText45() => "Messages.GetText45";
        internal static string GetText46() => "Messages.GetText46";
        internal static string GetText47() => "Messages.GetText47";
        internal static string GetText48() => "Messages.GetText48";
        internal static string GetText49() => "Messages.GetText49";
        internal static string GetText50() => "Messages.GetText50";
        internal static string GetText51() => "Messages.GetText51";
        internal static string GetText52() => "Messages.GetText52";
        internal static string GetText53() => "Messages.GetText53";
        internal static string GetText54() => "Messages.GetText54";
        internal static string GetText55() => "Messages.GetText55";
        internal static string GetText56() => "Messages.GetText56";
        internal static string GetText57() => "Messages.GetText57";
        internal static string GetText58() => "Messages.GetText58";
        internal static string GetText59() => "Messages.GetText59";
        internal static string GetText60() => "Messages.GetText60";
        internal static string GetText61() => "Messages.GetText61";
        internal static string GetText62() => "Messages.GetText62";
        internal static string GetText63() => "Messages.GetText63";
        internal static string GetText64() => "Messages.GetText64";
        internal static string GetText65() => "Messages.GetText65";
        internal static string GetText66() => "Messages.GetText66";
        internal static string GetText67() => "Messages.GetText67";
        internal static string GetText68() => "Messages.GetText68";
        internal static string GetText69() => "Messages.GetText69";
        /// <summary>
        /// The return value always repeats the class name and the member name. Two different
        /// GetText numbers therefore never give equal strings.
        /// </summary>
        internal static string GetText70() => "Messages.GetText70";
        internal static string GetText71() => "Messages.GetText71";
    }
}
