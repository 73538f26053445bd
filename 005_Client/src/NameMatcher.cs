public abstract class NameMatcher : IHeaderCollection
{
    public abstract string ContentType { get; }

    public abstract string ContentEncoding { get; }

    public abstract string CacheControl { get; }

    public abstract string ETag { get; }

    public abstract string LastModified { get; }

    /// <summary>
    /// A null name always gives false. Otherwise the name is compared with the five header names.
    /// </summary>
    public bool Contains(string name)
    {
        if (name != null)
            return Base64Helper.IsOneOf(name, new object[] { ETag, CacheControl, LastModified, ContentType, ContentEncoding });
        return false;
    }

    protected NameMatcher()
    {
    }
}
