using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TorbeRo.Client;

/// <summary>
/// The search a listing runs with, handed on to each page's callback: a name pattern and how to
/// read it, and the page a published result starts after (Marker) and its size (Limit, 0 for no
/// limit). Filter keeps the items whose names match; with no pattern, or a kind other than
/// wildcard or regular expression, every item is kept.
/// </summary>
public class TransferOptions
{
    private readonly string pattern;
    private readonly SearchType searchType;

    public TransferOptions(string pattern, SearchType searchType)
    {
        this.pattern = pattern;
        this.searchType = searchType;
    }

    public string Marker { get; set; }

    public int Limit { get; set; }

    /// <summary>
    /// The pattern the listing travels with.
    /// </summary>
    public string GetMarker()
    {
        return pattern;
    }

    public object GetState()
    {
        return searchType;
    }

    public CloudNode[] Filter(CloudNode[] items)
    {
        return Select(items, false);
    }

    /// <summary>
    /// The matching items whose names sort after Marker, at most Limit of them.
    /// </summary>
    public T[] Apply<T>(T[] items) where T : CloudNode
    {
        return Select(items, true);
    }

    private T[] Select<T>(T[] items, bool page) where T : CloudNode
    {
        Regex regex = null;
        if (!string.IsNullOrEmpty(pattern) && (searchType == SearchType.WildcardSymbol || searchType == SearchType.RegularExpression))
        {
            regex = searchType == SearchType.RegularExpression
                ? new Regex(pattern, RegexOptions.IgnoreCase)
                : new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        }
        List<T> result = new List<T>();
        foreach (T item in items)
        {
            if (regex != null && !regex.IsMatch(item.Name))
            {
                continue;
            }
            if (page && !string.IsNullOrEmpty(Marker) && string.CompareOrdinal(item.Name, Marker) <= 0)
            {
                continue;
            }
            if (page && Limit > 0 && result.Count >= Limit)
            {
                break;
            }
            result.Add(item);
        }
        return result.ToArray();
    }
}
