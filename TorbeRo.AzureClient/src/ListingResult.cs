using IEntry = CloudNode;

/// <summary>
/// One published state of a folder listing: the items listed so far and whether the listing has
/// reached its end. A filtered listing also records the marker and page size it was cut with, and
/// how many files and bytes it counted. The last constructor flag is kept as the lister passes it.
/// </summary>
public class ListingResult
{
    private readonly IEntry[] m_items;
    private readonly bool m_complete;
    private readonly int m_fileCount;
    private readonly long m_fileSize;
    private readonly bool m_flag;

    public ListingResult(IEntry[] items, bool complete, bool flag)
        : this(items, complete, 0, 0L, flag)
    {
    }

    public ListingResult(IEntry[] items, bool complete, int fileCount, long fileSize, bool flag)
    {
        m_items = items ?? new IEntry[0];
        m_complete = complete;
        m_fileCount = fileCount;
        m_fileSize = fileSize;
        m_flag = flag;
    }

    public IEntry[] Items
    {
        get { return m_items; }
    }

    public bool IsComplete
    {
        get { return m_complete; }
    }

    public int FileCount
    {
        get { return m_fileCount; }
    }

    public long FileSize
    {
        get { return m_fileSize; }
    }

    public string Marker { get; set; }

    public int Limit { get; set; }
}
