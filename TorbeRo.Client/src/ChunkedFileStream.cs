/*
 * Presents the chunks listed in a ChunkManifest as one forward-only, read-only stream, optionally
 * limited to a byte range of the joined content. The constructors sum the chunk sizes and, for a
 * range, find the first and last chunks and the trim points inside them. Read then serves bytes
 * from a 64 KiB MemoryStream that InternalRead refills by opening one chunk at a time through the
 * storage client and reading it to its expected length. Cancellation through the CancelToken is
 * checked before reads and is also forwarded to each chunk's RangeTracker.
 */
using System;
using System.IO;

using TorbeRo.Client.Chunks;
using TorbeRo.Client.Properties;
using Resources2;

public class ChunkedFileStream : Stream
{
    /// <summary>
    /// Index into chunkManifest.Chunks of the chunk being read; it advances when that chunk is used
    /// up.
    /// </summary>
    private int currentChunk;
    private CancelToken dataTransfer;
    private string blobName;
    private string fileName;
    private ChunkManifest chunkManifest;
    /// <summary>
    /// Open stream for currentChunk, or null between chunks; InternalRead opens it lazily.
    /// </summary>
    private Stream reader;
    /// <summary>
    /// Bytes read from the current reader, compared with the chunk's expected length to decide when
    /// to move on.
    /// </summary>
    private long streamed;
    private readonly long offset;
    private readonly long end;
    private readonly long length;
    /// <summary>
    /// For a range, chunkOffset is where reading starts inside the first chunk and chunkEndTrim is
    /// where it stops inside the last; both are measured from that chunk's own start.
    /// </summary>
    private readonly long chunkEndTrim;
    private readonly long chunkOffset;
    private readonly int lastChunkIndex;
    private readonly int firstChunkIndex;
    private readonly int readBufferSize = 65536;
    /// <summary>
    /// Holds one refill of up to readBufferSize bytes, which Read drains before pulling more.
    /// </summary>
    private System.IO.MemoryStream memChunk;
    /// <summary>
    /// Sum of every chunk's Size, which is the full content length.
    /// </summary>
    private long agrLength;
    private long position;
    private IStorageClient objBlob;

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanWrite
    {
        get { return false; }
    }

    public override long Length
    {
        get { return length; }
    }

    /// <summary>
    /// A value of -1 for offs or len means unspecified: (-1, -1) streams everything, (-1, len)
    /// takes the last len bytes, (offs, -1) runs from offs to the end, and (offs, len) takes
    /// exactly that span. For a total of 1000, (-1, 200) gives offset 800 and end 1000, and (300,
    /// -1) gives Length 700. The chained constructor has already computed agrLength.
    /// </summary>
    public ChunkedFileStream(IStorageClient objBlob, string bName, string fName, ChunkManifest map, CancelToken dm,
        long offs, long len) : this(objBlob, bName, fName, map, dm)
    {
        string method = StringTable.GetString5();

        Logger.Info(method, new object[] { bName, fName, offs, len });

        if (offs < -1)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString6());
        }

        if (len < -1)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString7());
        }

        this.length = (len == -1) ? agrLength - (offs == -1 ? 0 : offs) : len;

        // if we are doing partial streaming, i.e. if either offsets were not -1
        if (!((offs == -1) && (len == -1)))
        {
            doPartialStreaming = true;

            if (offs == -1)
            {
                if (agrLength < len)
                {
                    throw new ArgumentOutOfRangeException(StringTable.GetString7(),
                        string.Format(StringTable.GetString8(), len, agrLength));
                }

                this.offset = agrLength - len;
                this.end = agrLength;
            }
            else if (len == -1)
            {
                if (offs > agrLength)
                {
                    throw new ArgumentOutOfRangeException(StringTable.GetString6(),
                        string.Format(StringTable.GetString9(), offs, agrLength));
                }

                this.offset = offs;
                this.end = agrLength;
            }
            else
            {
                if (offs + len > agrLength)
                {
                    throw new ArgumentOutOfRangeException(StringTable.GetString6(),
                        string.Format(StringTable.GetString10(), offs, agrLength));
                }

                this.offset = offs;
                this.end = offs + len;
            }

            long chunkStart;

            chunkStart = 0;
            currentChunk = 0;

            int idx;
            bool foundFirst = false;

            // Walks the chunks, keeping chunkStart as each one's running start. With sizes 400,
            // 400, 200 and the range 300..900, chunk 0 is first with chunkOffset 300, and chunk 2
            // is last with chunkEndTrim 900 - 800 = 100, where the loop stops.
            for (idx = 0; idx < map.Chunks.Count; ++idx)
            {
                var p = map.Chunks[idx];

                // Zero-size chunks never pass this test, so a range never starts inside one.
                if (!foundFirst && this.offset < chunkStart + p.Size)
                {
                    this.chunkOffset = this.offset - chunkStart;
                    this.firstChunkIndex = idx;

                    foundFirst = true;
                }

                if (this.end <= chunkStart + p.Size)
                {
                    this.chunkEndTrim = this.end - chunkStart;
                    this.lastChunkIndex = idx;
                    break;
                }

                chunkStart = chunkStart + p.Size;
            }

            // An offset equal to the total length, or a zero-length range starting exactly at the
            // end of a chunk, finds no first chunk and throws here.
            if (!foundFirst)
            {
                Logger.Fatal(StringTable.GetString11(), new object[] { blobName, fileName,
                    this.offset, this.end, map.ChunkCount, map.Chunks.Count });

                throw new ApplicationException(StringTable.GetString12());
            }

            currentChunk = this.firstChunkIndex;
        }
    }

    /// <summary>
    /// Sets up a full, unranged read with offset 0 and with end and Length both equal to the sum of
    /// all chunk sizes. A null manifest throws ChunkException.
    /// </summary>
    public ChunkedFileStream(IStorageClient objBlob, string bName, string fName, ChunkManifest map, CancelToken dm)
    {
        this.objBlob = objBlob;

        fileName = fName;
        blobName = bName;

        if (map == null)
            throw new ChunkException(Resources.strNoMapFileProvided);

        chunkManifest = map;
        memChunk = new System.IO.MemoryStream(readBufferSize);

        dataTransfer = dm;

        agrLength = 0;

        // calc total chunk size
        foreach (ChunkNode p in map.Chunks)
            agrLength += p.Size;

        offset = 0;
        end = agrLength;

        length = agrLength;
    }

    /// <summary>
    /// Set only when the range constructor gets an offset or length other than -1. It switches
    /// InternalRead to ranged opens and makes lastChunkIndex the stop point.
    /// </summary>
    private bool doPartialStreaming;

    public override long Position
    {
        get
        {
            return position;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Copies from memChunk first. While the request is still unmet, it refills memChunk with up to
    /// 64 KiB from InternalRead, replacing the old contents and rewinding. It returns fewer than
    /// count bytes only when InternalRead yields nothing, which marks the end of the content.
    /// </summary>
    public override int Read(byte[] buffer, int bufferOffset, int count)
    {
        bool everything = false;
        int countLeft = count;
        int countRead = 0;

        while (!everything)
        {
            int read = memChunk.Read(buffer, bufferOffset + countRead, countLeft);

            countRead += read;
            countLeft -= read;

            if (countLeft <= 0)
            {
                everything = true;
            }
            else
            {
                byte[] b = new byte[readBufferSize];
                int added = InternalRead(b, 0, readBufferSize);

                if (added > 0)
                {
                    memChunk.SetLength(0);
                    memChunk.Write(b, 0, added);
                    memChunk.Position = 0;
                }
                else
                {
                    everything = true;
                }
            }
        }

        return countRead;
    }

    /// <summary>
    /// Fills the buffer across as many chunks as needed, until count bytes are read or the final
    /// chunk is finished (lastChunkIndex for a range, the manifest's ChunkCount otherwise).
    /// </summary>
    private int InternalRead(byte[] buffer, int bufferOffset, int count)
    {
        int orgCount = count;

        if (dataTransfer != null && dataTransfer.IsCancelled())
            throw new OperationCanceledException();

        int offset = bufferOffset;
        int countRead = 0;

        while (orgCount != 0 && (doPartialStreaming ? currentChunk <= lastChunkIndex : currentChunk < chunkManifest.ChunkCount))
        {
            ChunkNode currentChunkNode = chunkManifest.Chunks[currentChunk];

            try
            {
                // Only the first chunk of a range starts at chunkOffset; every other chunk starts
                // at 0.
                long dataOffset = (currentChunk == this.firstChunkIndex) ? chunkOffset : 0;
                // Ranged lengths per chunk work like this: when first and last are the same chunk
                // it reads chunkEndTrim - chunkOffset, the last chunk reads chunkEndTrim from 0,
                // and the others read Size - dataOffset. In the 400/400/200 example this gives
                // 100, 400 and 100, totalling 600 = 900 - 300. For a full read this stays 0 and
                // toRead uses the chunk's Size.
                long chunkLength = 0;
                // get length based on situation (the file is continuous or not)
                if (doPartialStreaming)
                {
                    if (this.lastChunkIndex == this.firstChunkIndex)
                    {
                        chunkLength = chunkEndTrim - chunkOffset;
                    }
                    else if (currentChunk == lastChunkIndex)
                    {
                        chunkLength = chunkEndTrim;
                    } // we are in the middle
                    else
                    {
                        chunkLength = currentChunkNode.Size - dataOffset;
                    }
                }

                if (reader == null)
                {
                    // Each opened chunk gets a fresh RangeTracker, and a handler on the
                    // CancelToken forwards cancellation to that tracker's Cancel.
                    CancelRelay relay = new CancelRelay();
                    relay.tracker = new RangeTracker();

                    if (dataTransfer != null)
                        dataTransfer.AddCancelledHandler(new EventHandler(relay.HandleCancel));

                    if (doPartialStreaming)
                    {
                        reader = objBlob.OpenReadRange(blobName, fileName, chunkManifest.GetChunkInfo(currentChunkNode),
                            relay.tracker, dataOffset, chunkLength);
                    }
                    else
                    {
                        reader = objBlob.OpenReadStream(blobName, fileName, chunkManifest.GetChunkInfo(currentChunkNode), relay.tracker);
                    }

                    // streamed counts from zero for each newly opened chunk.
                    streamed = 0;

                    if (dataTransfer != null && dataTransfer.IsCancelled())
                        throw new OperationCanceledException();
                }

                long toRead = doPartialStreaming ? chunkLength : chunkManifest.Chunks[currentChunk].Size;

                // Never requests more than the caller still wants or more than the chunk's
                // expected length.
                int cnt = checked((int)(orgCount < toRead ? orgCount : toRead));

                int read = reader.Read(buffer, offset, cnt);

                offset += read;
                orgCount -= read;

                countRead += read;
                streamed += read;

                // A chunk is finished when its expected length has been read or its stream returns
                // 0 bytes. Either way it is closed, and the next pass opens the following chunk.
                if (streamed == toRead || read == 0)
                {
                    streamed = 0;

                    reader.Dispose();
                    reader = null;

                    currentChunk++;
                }
            }
            catch
            {
                // On any failure the current chunk stream is dropped before rethrowing, so a later
                // call reopens this chunk from the start of its range.
                if (reader != null)
                    reader.Dispose();

                reader = null;

                throw;
            }
        }

        return countRead;
    }

    public override int ReadByte()
    {
        int toRet;

        // The fast path reads straight from memChunk's backing array. This works because Read
        // clears memChunk and writes each refill at position 0, so Position always indexes valid
        // data. Otherwise it falls back to a one-byte Read and returns -1 at the end.
        if (checked(memChunk.Length - memChunk.Position) > 0)
        {
            toRet = memChunk.GetBuffer()[memChunk.Position];

            memChunk.Position = checked(memChunk.Position + 1);

            return toRet;
        }
        else
        {
            byte[] tmpBuf = new byte[1];

            toRet = Read(tmpBuf, 0, 1);

            if (toRet == 0)
                return -1;

            return tmpBuf[0];
        }
    }

    /// <summary>
    /// Writes always throw Exception with the read-only message.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new Exception(Resources.strStreamIsReadOnly);
    }

    public override void WriteByte(byte value)
    {
        throw new Exception(Resources.strStreamIsReadOnly);
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException("This stream does not support seek");
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException("This stream does not support seek");
    }

    /// <summary>
    /// Releases the current chunk stream, if one is open, and the refill buffer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (reader != null)
            {
                reader.Dispose();
                reader = null;
            }

            if (memChunk != null)
            {
                memChunk.Dispose();
                memChunk = null;
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Binds one chunk's RangeTracker to the CancelToken's cancelled event.
    /// </summary>
    private sealed class CancelRelay
    {
        public RangeTracker tracker;

        public void HandleCancel(object sender, EventArgs e)
        {
            tracker.Cancel();
        }
    }
}
