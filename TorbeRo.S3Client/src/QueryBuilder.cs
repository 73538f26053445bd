using System.Collections.Generic;
using System.Text;
using TorbeRo.Base;

/// <summary>
/// Collects the query parameters of a request and writes them as "name=value&amp;name2": a
/// parameter with an empty value is written by its name alone. Values go through the encoder, URL
/// escaping unless the caller sets another one (the signers pass values they escaped themselves).
/// A sorted builder writes the names in ordinal order, otherwise in the order they were added.
/// Several members are the same operation under the names different callers use.
/// </summary>
public class QueryBuilder
{
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();
    private readonly List<string> order = new List<string>();
    private readonly bool sorted;
    private Fn<string, string> encoder;

    public QueryBuilder(bool sorted)
        : this(sorted, new Fn<string, string>(ByteFormatter.UrlEncode))
    {
    }

    public QueryBuilder(bool sorted, Fn<string, string> encoder)
    {
        this.sorted = sorted;
        this.encoder = encoder;
    }

    public int Count
    {
        get { return values.Count; }
    }

    /// <summary>The form body of a POST request: the same text as Build.</summary>
    public string Content
    {
        get { return Build(); }
    }

    public void SetEscapeTwice(Fn<string, string> valueEncoder)
    {
        encoder = valueEncoder;
    }

    public void A(Fn<string, string> valueEncoder)
    {
        SetEscapeTwice(valueEncoder);
    }

    /// <summary>Adds or replaces a parameter; a null value adds nothing.</summary>
    public void Set(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        if (!values.ContainsKey(name))
        {
            order.Add(name);
        }
        values[name] = value;
    }

    /// <summary>Adds a number; zero and negative numbers only when includeNonPositive is set.</summary>
    public void Set(string name, long value, bool includeNonPositive)
    {
        if (value > 0 || includeNonPositive)
        {
            Set(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public void Add(string name, string value) { Set(name, value); }
    public void Add(string name, long value, bool includeNonPositive) { Set(name, value, includeNonPositive); }
    public void A(string name, string value) { Set(name, value); }
    public void A(string name, long value, bool includeNonPositive) { Set(name, value, includeNonPositive); }

    /// <summary>The parameters as given, not encoded.</summary>
    public IDictionary<string, string> C()
    {
        return values;
    }

    public string Build()
    {
        List<string> names = new List<string>(order);
        if (sorted)
        {
            names.Sort(string.CompareOrdinal);
        }
        StringBuilder sb = new StringBuilder();
        foreach (string name in names)
        {
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            sb.Append(name);
            if (values[name].Length > 0)
            {
                sb.Append('=').Append(encoder == null ? values[name] : encoder(values[name]));
            }
        }
        return sb.ToString();
    }

    /// <summary>Build with a leading '?', or an empty text when there are no parameters.</summary>
    public string GetQuery()
    {
        return values.Count == 0 ? string.Empty : "?" + Build();
    }

    public string a()
    {
        return GetQuery();
    }
}
