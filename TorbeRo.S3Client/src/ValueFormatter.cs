/*
 * Converts booleans and decimals to and from text, and splits key/value text around a separator
 * taken from the string table. Decimals use the invariant culture, so the output does not depend
 * on the machine's regional settings.
 */
using System;
using System.Globalization;
using System.Linq;
using App.Strings;

public static class ValueFormatter
{
    public static string FormatBool(bool value)
    {
        return value ? StringTable.mc() : StringTable.mD();
    }
    public static string FormatDecimal(decimal value)
    {
        return FormatDecimal(value, 2);
    }
    public static string FormatDecimal(decimal value, int decimals)
    {
        return value.ToString(StringTable.md(), CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// The text is trimmed first; null text throws on Trim and text that is not a number throws
    /// from Decimal.Parse.
    /// </summary>
    public static decimal ParseDecimal(string text)
    {
        return Decimal.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Accepts, after trimming, exactly the two strings that FormatBool produces, so formatted
    /// values parse back; any other text throws ArgumentOutOfRangeException.
    /// </summary>
    public static bool ParseBool(string text)
    {
        if (text.Trim() == StringTable.mc()) return true;
        if (text.Trim() == StringTable.mD()) return false;

        throw new ArgumentOutOfRangeException(string.Format(StringTable.mE(), text));
    }
    /// <summary>
    /// Returns null when the separator is absent, and otherwise the trimmed text before the first
    /// colon.
    /// </summary>
    public static string GetKeyPart(string text)
    {
        if (!text.Contains(StringTable.GetString73())) return null;
        string result = text.Substring(0, text.IndexOf(':')).Trim();
        return result;
    }
    /// <summary>
    /// Returns null when the separator is absent, and otherwise the trimmed text after the
    /// character at the separator's position.
    /// </summary>
    public static string GetValuePart(string text)
    {
        var index = text.IndexOf(StringTable.GetString73());
        if (index < 0)
            return null;
        var result = text.Substring(index + 1).Trim();
        return result ?? String.Empty;
    }
    /// <summary>
    /// Both table strings must occur in the trimmed text, or the empty string is returned; the key
    /// is everything before the first separator.
    /// </summary>
    public static string GetKeyName(string text)
    {
        text = text.Trim();

        if (!text.Contains(StringTable.GetString4()) || !text.Contains(StringTable.GetString73()))
            return String.Empty;

        int locationOfSeparator = text.IndexOf(StringTable.GetString73());
        return text.Substring(0, locationOfSeparator);
    }
    public static string GetValueName(string text)
    {
        text = text.Trim();

        if (!text.Contains(StringTable.GetString4()) || !text.Contains(StringTable.GetString73()))
            return String.Empty;

        int locationOfSeparator = text.IndexOf(StringTable.GetString73());
        return text.Substring(locationOfSeparator + 1).Trim();
    }
    /// <summary>
    /// Returns the empty string unless the trimmed text starts with the table prefix; otherwise the
    /// first character is dropped and the rest is trimmed again.
    /// </summary>
    public static string StripPrefix(string text)
    {
        if (!text.Trim().StartsWith(StringTable.GetString268()))
            return String.Empty;

        return text.Trim().Substring(1).Trim();
    }
}
