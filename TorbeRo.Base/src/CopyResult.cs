/// <summary>
/// The result of a server-side copy: the new object's last-modified time and entity tag, as the
/// storage service wrote them.
/// </summary>
public class CopyResult
{
    private readonly string lastModified;
    private readonly string etag;

    public CopyResult(string lastModified, string etag)
    {
        this.lastModified = lastModified;
        this.etag = etag;
    }

    public string LastModified
    {
        get { return lastModified; }
    }

    public string ETag
    {
        get { return etag; }
    }
}
