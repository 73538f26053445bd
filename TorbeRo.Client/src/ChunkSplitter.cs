/*
 * Describes a file as numbered slices of at most maxChunkSize without reading any data. The
 * constructor checks the arguments, and TryStart raises one event per slice, each carrying a
 * ChunkInfo with the slice's number, length, start offset and final flag. Listeners are attached
 * and detached through lock-free compare-and-swap loops.
 */
#region Using Directives

using System;
using System.IO;
using System.Threading;
using TorbeRo.Base;

#endregion

public class ChunkSplitter : IStreamTransfer, IDisposable
{
    #region Variables

    private IOFile fileContext;
    private long bytesToRead;
    private long maxChunkSize;

    #endregion

    #region Constructor

    /// <summary>
    /// bytesToRead may be 0, in which case TryStart raises no events; maxChunkSize must be positive
    /// so the slicing loop advances.
    /// </summary>
    public ChunkSplitter(IOFile file, long bytesToRead, long maxChunkSize)
    {
        if (file == null)
        {
            throw new ArgumentNullException(Resources2.StringTable.GetString53());
        }
        if (bytesToRead < 0)
        {
            throw new ArgumentException(Resources2.StringTable.GetString7());
        }
        if (maxChunkSize <= 0)
        {
            throw new ArgumentException(Resources2.StringTable.GetString54());
        }
        
        this.fileContext = file;
        this.bytesToRead = bytesToRead;
        this.maxChunkSize = maxChunkSize;
    }

    #endregion

    #region Public - IBytesTransferDelegate Members

    /// <summary>
    /// Example: bytesToRead 10 and maxChunkSize 4 give chunk 1 at offset 0 (length 4), chunk 2 at 4
    /// (length 4) and chunk 3 at 8 (length 2, final). With 8 bytes, chunk 2 is final because its
    /// length equals what remains. The result is always true.
    /// </summary>
    public bool TryStart(CancelToken abortFlag)
    {
        long xBytesToRead = this.bytesToRead;
        
        uint chunkNumber = 1;
        while (xBytesToRead > 0)
        {
            long chunkLength = (maxChunkSize < xBytesToRead) ? maxChunkSize : xBytesToRead;
            ChunkInfo chunk = new ChunkInfo(fileContext, chunkNumber, chunkLength, bytesToRead - xBytesToRead, chunkLength == xBytesToRead);

            FireChunkedBytesTranferEvent(chunk);
            xBytesToRead = xBytesToRead - maxChunkSize;
            chunkNumber = chunkNumber + 1;
        }
        return true;
    }

    #endregion
    #region Private - IBytesTransferDelegate Members

    private void FireChunkedBytesTranferEvent(ChunkInfo chunk)
    {
        if (ChunkedBytesTranferEvent != null)
        {
            ChunkedBytesTranferEvent(this, new ChunkEventArgs(chunk));

        }
    }

    #endregion

    #region Ivents - IBytesTransferDelegate Members

    EventHandler<ChunkEventArgs> ChunkedBytesTranferEvent;

    /// <summary>
    /// Combines the handler with the delegate read at the start and publishes the result only if no
    /// other thread replaced the field in between, retrying otherwise. The remove method works the
    /// same way with Delegate.Remove.
    /// </summary>
    public void AddTransferProgressListener(EventHandler<ChunkEventArgs> value)
    {
        EventHandler<ChunkEventArgs> current = ChunkedBytesTranferEvent;
        EventHandler<ChunkEventArgs> oldEvent;
        do
        {
            oldEvent = current;
            EventHandler<ChunkEventArgs> newEvent = (EventHandler<ChunkEventArgs>) global::System.Delegate.Combine(oldEvent, value);
            current = System.Threading.Interlocked.CompareExchange(ref ChunkedBytesTranferEvent, newEvent, oldEvent);
        } while (!ReferenceEquals(current, oldEvent));
    }

    public void RemoveTransferProgressListener(EventHandler<ChunkEventArgs> value)
    {
        EventHandler<ChunkEventArgs> current = ChunkedBytesTranferEvent;
        EventHandler<ChunkEventArgs> oldEvent;
        do
        {
            oldEvent = current;
            EventHandler<ChunkEventArgs> newEvent = (EventHandler<ChunkEventArgs>) global::System.Delegate.Remove(oldEvent, value);
            current = System.Threading.Interlocked.CompareExchange(ref ChunkedBytesTranferEvent, newEvent, oldEvent);
        } while (!ReferenceEquals(current, oldEvent));
    }

    #endregion

    public ChunkBase Stream()
    {
        return null;
    }

    #region Public - IDisposable Members

    public void Dispose()
    {
    }

    #endregion
}
