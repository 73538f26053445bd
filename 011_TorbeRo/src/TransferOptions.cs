using System.Collections.Generic;
using System.Text.RegularExpressions;
using TorbeRo.Client;

/// <summary>
/// The search a listing runs with: a name pattern and how to read it. Filter keeps the listed items
/// whose names match; with no pattern, or a pattern kind other than wildcard or regular expression,
/// every item is kept. The pattern and its kind travel with each page of the listing as its marker
/// and state.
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
        if (string.IsNullOrEmpty(pattern) || (searchType != SearchType.WildcardSymbol && searchType != SearchType.RegularExpression))
        {
            return items;
        }
        Regex regex = searchType == SearchType.RegularExpression
            ? new Regex(pattern, RegexOptions.IgnoreCase)
            : new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        List<CloudNode> result = new List<CloudNode>();
        foreach (CloudNode item in items)
        {
            if (regex.IsMatch(item.Name))
            {
                result.Add(item);
            }
        }
        return result.ToArray();
    }
}
