using System;
using System.IO;

/// <summary>
/// What the drive reports for one file or directory: times, attributes and sizes. EndOfFile,
/// Length and Size name the same logical size; AllocationSize is the reserved space.
/// </summary>
public class ItemMetadata : ICloneable
{
    private DateTime creationTime;
    private DateTime lastAccessTime;
    private DateTime lastWriteTime;

    public FileAttributes Attributes { get; set; }

    public bool IsDirectory { get; set; }

    public long EndOfFile { get; set; }

    public long Length
    {
        get { return EndOfFile; }
        set { EndOfFile = value; }
    }

    public long Size
    {
        get { return EndOfFile; }
        set { EndOfFile = value; }
    }

    public long AllocationSize { get; set; }

    public DateTime GetCreationTime()
    {
        return creationTime;
    }

    public void SetCreationTime(DateTime value)
    {
        creationTime = value;
    }

    public DateTime GetLastAccessTime()
    {
        return lastAccessTime;
    }

    public void SetLastAccessTime(DateTime value)
    {
        lastAccessTime = value;
    }

    public DateTime GetLastWriteTime()
    {
        return lastWriteTime;
    }

    public void SetLastWriteTime(DateTime value)
    {
        lastWriteTime = value;
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
