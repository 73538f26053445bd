/*
 * Holds an object's byte size and count, plus a metadata map whose keys compare ordinal-ignoring
 * case. Setting "X-Tag" and then "x-tag" leaves one entry that holds the later value.
 */
using System;
using System.Collections.Generic;

public class ObjectMetadata
{
    private long bytes;
    private long count;
    private Dictionary<string, string> metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public ObjectMetadata()
    {
    }

    public long GetBytes()
    {
        return bytes;
    }

    public void SetBytes(long bytes)
    {
        this.bytes = bytes;
    }

    public long GetCount()
    {
        return count;
    }

    public void SetCount(long count)
    {
        this.count = count;
    }

    /// <summary>
    /// This returns the live dictionary, so any changes the caller makes appear in this object.
    /// </summary>
    public Dictionary<string, string> GetMetadata()
    {
        return metadata;
    }

    public void SetMetadata(string name, string value)
    {
        metadata[name] = value;
    }
}
