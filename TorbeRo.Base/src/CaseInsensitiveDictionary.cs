/*
 * A string-to-string dictionary whose keys compare with ordinal ignore-case unless a constructor
 * asks otherwise, plus helpers for lookup, bulk loading and conversion. FeatureFlags exposes five
 * static booleans: four are fixed at false and one depends on whether a type name resolves when
 * the class initializes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class CaseInsensitiveDictionary : Dictionary<string, string>
{
    /// <summary>
    /// Passing true gives the base a null comparer, so it falls back to the default case-sensitive
    /// string comparison.
    /// </summary>
    public CaseInsensitiveDictionary(bool caseSensitive = false)
        : base(caseSensitive ? null : StringComparer.OrdinalIgnoreCase)
    {
    }

    /// <summary>
    /// Copying into an ignore-case dictionary can throw: a source holding both "Key" and "KEY"
    /// collides and raises ArgumentException.
    /// </summary>
    public CaseInsensitiveDictionary(CaseInsensitiveDictionary dic, bool caseSensitive = false)
        : base(dic, caseSensitive ? null : StringComparer.OrdinalIgnoreCase)
    {
    }

    public CaseInsensitiveDictionary(IEqualityComparer<string> comparer)
        : base(comparer)
    {
    }

    protected CaseInsensitiveDictionary(CaseInsensitiveDictionary dic, IEqualityComparer<string> comparer)
        : base(dic, comparer)
    {
    }

    /// <summary>
    /// Converts from name value collection.
    /// </summary>
    /// <param name="collection">The collection.</param>
    /// <returns>object</returns>
    public static CaseInsensitiveDictionary FromNameValueCollection(System.Collections.Specialized.NameValueCollection collection)
    {
        CaseInsensitiveDictionary dict = new CaseInsensitiveDictionary();
        // The indexer overwrites rather than adds, so keys that match under the comparer keep the
        // last value seen.
        foreach (var key in collection.AllKeys)
        {
            dict[key] = collection[key];
        }

        return dict;
    }

    /// <summary>
    /// Adds the key/value pair to the dictionary if the key doesn't exist yet.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void AddIfMissing(string key, string value)
    {
        if (!ContainsKey(key))
            this[key] = value;
    }

    /// <summary>
    /// A missing key and a key stored with a null value both return null, so callers cannot tell
    /// them apart.
    /// </summary>
    public string GetValueOrNull(string key)
    {
        if (!ContainsKey(key))
            return null;

        return this[key];
    }

    public override string ToString()
    {
        return CollectionHelper.Join<KeyValuePair<string, string>>(Strings.Messages.aU(), this);
    }

    public bool ContainsAllKeys(params string[] keys)
    {
        // An empty keys array returns true.
        foreach (string key in keys)
            if (!ContainsKey(key))
                return false;
        return true;
    }

    [System.Reflection.Obfuscation]
    public IEnumerable<TOutput> ConvertAll<TOutput>(Converter<KeyValuePair<string, string>, TOutput> converter)
    {
        return CollectionHelper.ConvertAll<KeyValuePair<string, string>, TOutput>(this, converter);
    }

    /// <summary>
    /// Add throws ArgumentException on a key already present, so a duplicate stops the loop partway
    /// with earlier pairs kept.
    /// </summary>
    public void AddRange(IEnumerable<KeyValuePair<string, string>> values)
    {
        foreach (var pair in values)
            this.Add(pair.Key, pair.Value);
    }
}

public static class FeatureFlags
{
    /// <summary>
    /// These are readonly and there is no static constructor, so they stay false.
    /// </summary>
    private static readonly bool flagTwo = false;
    private static readonly bool flagFour = false;
    private static readonly bool flagThree = false;
    private static readonly bool flagFive = false;
    /// <summary>
    /// Computed once at type initialization; Type.GetType returns null rather than throwing when
    /// the name does not resolve, so this is true only when that type is found.
    /// </summary>
    private static readonly bool execution = Type.GetType(Strings.Messages.BH()) != null;

    public static bool IsFlagOneSet()
    {
        return execution;
    }

    public static bool IsFlagTwoSet()
    {
        return flagTwo;
    }

    public static bool IsFlagThreeSet()
    {
        return flagThree;
    }

    public static bool IsFlagFourSet()
    {
        return flagFour;
    }

    public static bool IsFlagFiveSet()
    {
        return flagFive;
    }
}
