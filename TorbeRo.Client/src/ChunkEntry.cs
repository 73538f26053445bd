/// <summary>
/// Mutable pair of a name and a size, both set by the constructor.
/// </summary>
public class ChunkEntry
{
    public string Name
    {
        get;
        set;
    }

    public long Size
    {
        get;
        set;
    }

    public ChunkEntry(string p, long l)
    {
        Name = p;
        Size = l;
    }
}
