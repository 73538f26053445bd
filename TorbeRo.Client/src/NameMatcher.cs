/// <summary>
/// Abstract set of five header names; Contains checks a non-null name with Base64Helper.IsOneOf
/// against ETag, CacheControl, LastModified, ContentType and ContentEncoding, and gives false for
/// null.
/// </summary>
public abstract class NameMatcher : IHeaderCollection
{
    public abstract string ContentType();

    public abstract string ContentEncoding();

    public abstract string CacheControl();

    public abstract string ETag();

    public abstract string LastModified();

    public bool Contains(string name)
    {
        if (name != null)
            return Base64Helper.IsOneOf(name, new object[] { ETag(), CacheControl(), LastModified(), ContentType(), ContentEncoding() });
        return false;
    }

    protected NameMatcher()
    {
    }
}
