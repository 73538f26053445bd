namespace Localization
{
    /// <summary>
    /// Hidden strings of the virtual device code. No table in this part holds these members, so each
    /// returns its own name as a placeholder.
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// Each member is expression-bodied over a string literal, so every read returns the same
        /// interned instance with no lookup or formatting. The text is the class name and member
        /// name joined by a dot, so output built from it shows which member supplied it.
        /// </summary>
        internal static string STR_MSG_0 => "Messages.STR_MSG_0";
        internal static string STR_MSG_1 => "Messages.STR_MSG_1";
        internal static string STR_MSG_2 => "Messages.STR_MSG_2";
        internal static string STR_MSG_3 => "Messages.STR_MSG_3";
        internal static string STR_MSG_4 => "Messages.STR_MSG_4";
        internal static string STR_MSG_5 => "Messages.STR_MSG_5";
        internal static string STR_MSG_6 => "Messages.STR_MSG_6";
        internal static string STR_MSG_7 => "Messages.STR_MSG_7";
        internal static string STR_MSG_8 => "Messages.STR_MSG_8";
        internal static string STR_MSG_9 => "Messages.STR_MSG_9";
        internal static string STR_MSG_10 => "Messages.STR_MSG_10";
        internal static string STR_MSG_11 => "Messages.STR_MSG_11";
        internal static string STR_MSG_12 => "Messages.STR_MSG_12";
        internal static string STR_MSG_13 => "Messages.STR_MSG_13";
        internal static string STR_MSG_14 => "Messages.STR_MSG_14";
        internal static string STR_MSG_15 => "Messages.STR_MSG_15";
        internal static string STR_MSG_16 => "Messages.STR_MSG_16";
        internal static string STR_MSG_17 => "Messages.STR_MSG_17";
        internal static string STR_MSG_18 => "Messages.STR_MSG_18";
        internal static string STR_MSG_19 => "Messages.STR_MSG_19";
        internal static string STR_MSG_20 => "Messages.STR_MSG_20";
        internal static string STR_MSG_21 => "Messages.STR_MSG_21";
        internal static string STR_MSG_22 => "Messages.STR_MSG_22";
        internal static string STR_MSG_23 => "Messages.STR_MSG_23";
        internal static string STR_MSG_24 => "Messages.STR_MSG_24";
    }
}
