/*
 * Serves reads and writes for one path as a file handle over a DefaultStore. A read first asks the
 * store for a one-shot source and falls back to a reader created once and kept until Dispose.
 * Writes, size changes and time changes go through a writer obtained on first need. A modified
 * flag tracks that writer so a closing Commit knows to close it.
 */
using System;
using TorbeRo.Client;

internal class CachedFile : FileHandleBase, IFileHandle, IDisposable
{
    /// <summary>
    /// Long-lived reader, created by EnsureReader only when the store offers no one-shot source,
    /// and released only by Dispose.
    /// </summary>
    private IChunkWriter reader;
    private readonly DefaultStore store;
    private IFileWriter writer;
    /// <summary>
    /// Set only right after EnsureWriter has run, so whenever it is true the writer is non-null and
    /// Commit can close it.
    /// </summary>
    private bool modified;
    private string path;

    public string GetPath()
    {
        return path;
    }
    private void SetPath(string filePath)
    {
        path = filePath;
    }
    public CachedFile(string filePath, DefaultStore fileSystem, bool openForWriting)
    {
        if (fileSystem == null)
        {
            throw new ArgumentNullException("withoutBufferingFileSystem");
        }
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentNullException(@"filepath");
        }
        store = fileSystem;
        SetPath(filePath);
        // Opening for writing fetches the writer at once, so a path the store gives no resource
        // for fails here with ApplicationException; modified is set so a closing commit acts even
        // if nothing is written.
        if (openForWriting)
        {
            EnsureWriter();
            modified = true;
        }
    }
    public int Read(byte[] buffer, int count, long position)
    {
        // A source returned by the store serves this one read and is disposed right after; a null
        // result switches to the long-lived reader.
        IChunkWriter source = ((StoreBase)store).OpenReader(GetPath());
        if (source == null)
        {
            EnsureReader();
            return reader.WriteChunk(buffer, count, position);
        }
        int result;
        using (source)
        {
            result = source.WriteChunk(buffer, count, position);
        }
        return result;
    }

    public void Write(byte[] buffer, int count, long position)
    {
        EnsureWriter();
        writer.WriteChunk(buffer, count, position);
        modified = true;
    }

    public void SetSize(long size)
    {
    }

    public void SetLength(long length)
    {
        EnsureWriter();
        writer.SetLength(length);
        // The store's size for the path is updated along with the writer's length.
        store.SetSize(GetPath(), length);
        modified = true;
    }

    public void SetAttributes(uint attributes, uint mask)
    {
    }

    public void Commit(bool closing)
    {
        // Only the closing commit acts: it closes the writer if anything was modified and clears
        // the flag, so a second closing commit does nothing.
        if (closing)
        {
            if (modified)
            {
                writer.Close();
            }
            modified = false;
        }
    }

    public void SetTimes(uint attributes, DateTime created, DateTime accessed, DateTime written)
    {
        EnsureWriter();
        writer.SetTimestamps(attributes, created, accessed, written);
        store.SetTimes(GetPath(), attributes, created, accessed, written);
    }

    public void Lock()
    {
        throw new NotSupportedException();
    }

    public void Flush()
    {
        if (writer != null)
        {
            writer.Flush();
        }
    }

    private void EnsureWriter()
    {
        if (writer == null)
        {
            writer = ((StoreBase)store).GetResource(GetPath());
            if (writer == null)
            {
                throw new ApplicationException(string.Format("Can't open file {0} for uploading", GetPath()));
            }
        }
    }
    private void EnsureReader()
    {
        if (reader == null)
        {
            reader = store.CreateWriter(GetPath());
            if (reader == null)
            {
                throw new ApplicationException(string.Format("Can't open file {0} for reading", GetPath()));
            }
        }
    }
    /// <summary>
    /// Only the reader is disposed here; the writer is dealt with by the closing Commit.
    /// </summary>
    public void Dispose()
    {
        if (reader != null)
        {
            reader.Dispose();
        }
    }
}
