using System;
using TorbeRo.Base.Data;

/// <summary>
/// One entry of a blob listing: its full name (which is also its key), last change, ETag, size
/// and owner. The parser of the listing fills the values through the protected setters.
/// </summary>
public class IBlobEntry
{
    private string m_name;
    private DateTime m_lastModified;
    private readonly string m_shortName;
    private long m_size;
    private string m_etag;
    private readonly ACLPrincipal m_owner;

    public IBlobEntry(string name, DateTime modified, string shortName, long size, string etag, ACLPrincipal owner)
    {
        m_name = name;
        m_lastModified = modified;
        m_shortName = shortName;
        m_size = size;
        m_etag = etag;
        m_owner = owner;
    }

    public string Name
    {
        get { return m_name; }
        protected set { m_name = value; }
    }

    /// <summary>
    /// The full name of the blob, which is how listings are keyed and paged.
    /// </summary>
    public string Key
    {
        get { return m_name; }
    }

    public DateTime LastModified
    {
        get { return m_lastModified; }
        protected set { m_lastModified = value; }
    }

    public long Size
    {
        get { return m_size; }
        protected set { m_size = value; }
    }

    public string Etag
    {
        get { return m_etag; }
        protected set { m_etag = value; }
    }

    public ACLPrincipal Owner
    {
        get { return m_owner; }
    }
}
