/*
 * Builds a Regex that matches the given text literally: the text is passed through Regex.Escape,
 * two string-table substitutions are applied, and the result is wrapped in a string-table prefix
 * and suffix.
 */
using System;
using System.Text.RegularExpressions;
using App.Strings;

public class LiteralRegex : Regex
{
    public LiteralRegex(string text) : base(BuildPattern(text))
    {
    }

    public LiteralRegex(string text, RegexOptions options) : base(BuildPattern(text), options)
    {
    }

    private static string BuildPattern(string text)
    {
        // A null pattern is handed on to the base Regex constructor, which throws
        // ArgumentNullException.
        if (text == null)
        {
            return null;
        }

        return StringTable.GetString148() + Escape(text).Replace(StringTable.GetString149(), StringTable.GetString150()).Replace(StringTable.GetString151(), StringTable.GetString152()) + StringTable.GetString153();
    }
}
