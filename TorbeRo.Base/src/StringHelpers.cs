using System;

/// <summary>
/// Helper methods for strings
/// checks whether a string starts with some substring
/// </summary>
public static class StringHelpers
{
    /// <summary>
    /// check whether string starts with the specified string with comparison type 
    /// </summary>
    /// <param name="source">string to check</param>
    /// <param name="value">value to seek</param>
    /// <param name="comparision">comparison type to apply</param>
    /// <returns>true if source string starts with the specified value, false otherwise</returns>
    public static bool StartsWith(string source, string value, StringComparison comparision)
    {
        var self = source;
        // Only the invariant ignore-case mode is honoured; every other comparison type compares
        // ordinally and case-sensitively.
        if (comparision == StringComparison.InvariantCultureIgnoreCase)
        {
            self = source.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            value = value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }

        // A longer prefix cannot match, and this guards Substring from throwing.
        if (value.Length > self.Length)
        {
            return false;
        }
        
        // Null source or value throws NullReferenceException.
        return self.Substring(0, value.Length) == value;
    }
}
