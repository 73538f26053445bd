using System.IO;

/// <summary>
/// A source that can say whether it is there.
/// </summary>
public interface ISourceEntry
{
    bool Exists { get; }
}

/// <summary>
/// A local file used as the content of an upload.
/// </summary>
public class BlobSource : ISourceEntry
{
    private readonly string m_path;

    public BlobSource(string path)
    {
        m_path = path;
    }

    bool ISourceEntry.Exists
    {
        get { return File.Exists(m_path); }
    }

    public long Length
    {
        get { return new FileInfo(m_path).Length; }
    }

    /// <summary>
    /// Opens the file for reading; the caller closes the stream.
    /// </summary>
    public Stream OpenStream()
    {
        return new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.Read);
    }
}
