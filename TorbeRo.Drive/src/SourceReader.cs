/*
 * Adapts a CacheEntry to IChunkWriter: WriteChunk reads count bytes at position from the entry and
 * returns its result, Dispose releases nothing, and ToString names the entry.
 */
using System;

internal class SourceReader : IChunkWriter
{
    private CacheEntry entry;
    public SourceReader(CacheEntry cacheEntry)
    {
        if (cacheEntry == null)
        {
            throw new ArgumentNullException("cbfsFile");
        }
        entry = cacheEntry;
    }

    public int WriteChunk(byte[] buffer, int count, long position)
    {
        return entry.Read(buffer, count, position);
    }

    public void Dispose()
    {
    }

    public override string ToString()
    {
        return string.Format("Cached file for {0}", entry.Name);
    }
}
