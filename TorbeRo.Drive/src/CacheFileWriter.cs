/*
 * Adapts a CacheFolder to IFileWriter for one path: chunk writes and length changes are forwarded
 * to the folder under that path, while Flush, Close and SetTimestamps throw NotSupportedException.
 */
using System;

internal class CacheFileWriter : IFileWriter
{
    private CacheFolder cache;
    private string path;
    public string GetPath()
    {
        return path;
    }
    private void SetPath(string value)
    {
        path = value;
    }
    public CacheFileWriter(string filePath, CacheFolder cachedFolder)
    {
        if (cachedFolder == null)
        {
            throw new ArgumentNullException("cachedFS");
        }
        cache = cachedFolder;
        SetPath(filePath);
    }

    /// <summary>
    /// Writes count bytes from buffer at the given byte offset of the cached file, passing the path
    /// stored at construction on every call.
    /// </summary>
    public void WriteChunk(byte[] buffer, int count, long position)
    {
        cache.WriteFile(GetPath(), buffer, count, position);
    }

    public void SetLength(long length)
    {
        cache.SetFileSize(GetPath(), length);
    }

    public void Flush()
    {
        throw new NotSupportedException();
    }

    public void Close()
    {
        throw new NotSupportedException();
    }

    public void SetTimestamps(uint attributes, DateTime created, DateTime accessed, DateTime written)
    {
        throw new NotSupportedException();
    }
}
