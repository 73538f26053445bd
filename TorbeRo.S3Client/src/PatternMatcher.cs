/*
 * Tests strings against a single regular expression, built once from the string table and shared
 * by all calls.
 */
using System.Text.RegularExpressions;
using App.Strings;

public class PatternMatcher
{
    static readonly Regex Pattern = new Regex(StringTable.GetString1565());

    public static bool IsMatch(string value)
    {
        return Pattern.IsMatch(value);
    }
}
