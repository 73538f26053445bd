using System;
using System.Text;

/// <summary>
/// Builds a URL from a base address and query fields added one by one, in the order they are
/// added. A null value is sent as an empty field, so "name=" still appears in the query.
/// </summary>
public class UrlBuilder
{
    private readonly StringBuilder m_url;
    private readonly bool m_escape;
    private bool m_hasQuery;

    /// <param name="url">Base address; it may already carry a query.</param>
    /// <param name="escape">Whether names and values are escaped for the query.</param>
    public UrlBuilder(string url, bool escape)
    {
        m_url = new StringBuilder(url);
        m_escape = escape;
        m_hasQuery = url.IndexOf('?') >= 0;
    }

    /// <summary>
    /// Appends one query field.
    /// </summary>
    public void AddField(string name, string value)
    {
        m_url.Append(m_hasQuery ? '&' : '?');
        m_hasQuery = true;
        m_url.Append(m_escape ? Uri.EscapeDataString(name) : name);
        m_url.Append('=');
        if (!string.IsNullOrEmpty(value))
        {
            m_url.Append(m_escape ? Uri.EscapeDataString(value) : value);
        }
    }

    /// <summary>
    /// The URL with every field added so far.
    /// </summary>
    public string ToUrl()
    {
        return m_url.ToString();
    }
}
