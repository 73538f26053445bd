using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Encryption;

// The chunked-upload pieces of this part, over 005's chunk model: 005's ChunkUploader drives an
// IStreamTransfer (the source of the chunks) and hands each ChunkSegment to an IChunkUpload.

/// <summary>A chunk as a source publishes it (005's ChunkEventArgs); Payload is the chunk. (005's SegmentEventArgs is another class: a written segment's index and length.)</summary>
public class ChunkReadyEventArgs : ChunkEventArgs
{
    public ChunkReadyEventArgs(ChunkSegment payload)
        : base(Segment.Snapshot(payload))
    {
    }

    public ChunkSegment Payload
    {
        get { return Upload; }
    }
}

/// <summary>A chunk that carries its own data.</summary>
public abstract class ChunkPayload : ChunkSegment
{
    protected ChunkPayload(uint index, long offset, long length, bool isFinal)
        : base(index, offset, length, isFinal)
    {
    }

    /// <summary>The chunk's bytes, from the start.</summary>
    public abstract Stream GetStream();
}

/// <summary>A chunk whose bytes are held in memory.</summary>
public class BufferedChunk : ChunkPayload
{
    private readonly byte[] data;

    public BufferedChunk(uint index, long offset, byte[] data, bool isFinal)
        : base(index, offset, data.LongLength, isFinal)
    {
        this.data = data;
    }

    public override Stream GetStream()
    {
        return new MemoryStream(data, false);
    }
}

/// <summary>How a source cuts its data: the chunk size and the IV of the encrypted data.</summary>
public class ChunkPlan : ChunkBase
{
    private readonly long chunkSize;
    private readonly byte[] iv;

    public ChunkPlan(long chunkSize, byte[] iv)
    {
        this.chunkSize = chunkSize;
        this.iv = iv;
    }

    /// <summary>Whether the chunks hold compressed data.</summary>
    public bool UseCompression { get; set; }

    /// <summary>The encryption the chunks were written with; null when none.</summary>
    public EncryptionSettings Encryption { get; set; }

    /// <summary>The IV of the encrypted data (GetIV).</summary>
    public byte[] ChunkInfo
    {
        get { return iv; }
    }

    public long GetChunkSize()
    {
        return chunkSize;
    }

    public byte[] GetIV()
    {
        return iv;
    }
}

/// <summary>
/// A source of chunks for 005's ChunkUploader (IStreamTransfer): TryStart publishes the chunks
/// to the listeners, Stream() (GetPlan()) tells how they were cut.
/// </summary>
public abstract class RestoreSourceBase : IStreamTransfer
{
    private readonly List<EventHandler<ChunkEventArgs>> listeners = new List<EventHandler<ChunkEventArgs>>();

    public abstract bool TryStart(CancelToken flag);

    public virtual ChunkBase Stream()
    {
        return null;
    }

    public ChunkBase GetPlan()
    {
        return Stream();
    }

    public void AddTransferProgressListener(EventHandler<ChunkEventArgs> handler)
    {
        lock (listeners)
        {
            listeners.Add(handler);
        }
    }

    public void RemoveTransferProgressListener(EventHandler<ChunkEventArgs> handler)
    {
        lock (listeners)
        {
            listeners.Remove(handler);
        }
    }

    /// <summary>Hands a chunk to every listener, in the order they were added.</summary>
    protected void Publish(ChunkEventArgs e)
    {
        EventHandler<ChunkEventArgs>[] current;
        lock (listeners)
        {
            current = listeners.ToArray();
        }
        foreach (EventHandler<ChunkEventArgs> handler in current)
        {
            handler(this, e);
        }
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// Cuts a stream into chunks of a fixed size. With compression or encryption the whole stream is
/// first written through them (compression before encryption, one IV for the object) into a
/// temporary file, which is then cut. When resuming, chunks marked in the part map (non-zero at
/// index - 1) are skipped.
/// </summary>
public class StreamChunkSplitter : RestoreSourceBase
{
    private readonly Stream input;
    private readonly long inputSize;
    private readonly long chunkSize;
    private readonly EncryptionSettings encryption;
    private readonly bool compress;
    private readonly byte[] partMap;
    private readonly long offset;
    private byte[] iv;
    private Stream transformed;

    public StreamChunkSplitter(Stream input, long inputSize, long chunkSize, EncryptionSettings encryption, bool compress)
        : this(input, inputSize, chunkSize, encryption, compress, null, 0L)
    {
    }

    public StreamChunkSplitter(Stream input, long inputSize, long chunkSize, EncryptionSettings encryption, bool compress, byte[] partMap, long offset)
    {
        if (input == null)
            throw new ArgumentNullException("input");
        if (chunkSize <= 0L)
            throw new ArgumentOutOfRangeException("chunkSize");
        this.input = input;
        this.inputSize = inputSize;
        this.chunkSize = chunkSize;
        this.encryption = encryption;
        this.compress = compress;
        this.partMap = partMap;
        this.offset = offset;
    }

    /// <summary>Adds a handler for each chunk (the ChunkReadyEventArgs form).</summary>
    public void AddChunkReady(EventHandler<ChunkReadyEventArgs> handler)
    {
        AddTransferProgressListener((sender, e) => handler(sender, (ChunkReadyEventArgs)e));
    }

    /// <summary>Cuts the stream and publishes the chunks; false when cancelled.</summary>
    public bool Run(CancelToken state)
    {
        return TryStart(state);
    }

    public override ChunkBase Stream()
    {
        ChunkPlan plan = new ChunkPlan(chunkSize, iv);
        plan.UseCompression = compress;
        plan.Encryption = encryption;
        return plan;
    }

    public override bool TryStart(CancelToken flag)
    {
        Stream source = Prepare(flag);
        long total = source == input ? inputSize - offset : source.Length;
        long position = 0L;
        uint index = 1;
        byte[] buffer = new byte[(int)Math.Min(chunkSize, Math.Max(total, 1L))];
        do
        {
            if (flag != null && flag.IsCancelled())
            {
                return false;
            }
            long length = Math.Min(chunkSize, total - position);
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = source.Read(data, read, (int)(length - read));
                if (n <= 0)
                    break;
                read += n;
            }
            if (read < length)
            {
                Array.Resize(ref data, read);
            }
            bool isFinal = position + read >= total;
            bool done = partMap != null && index - 1 < partMap.Length && partMap[index - 1] != 0;
            if (!done)
            {
                Publish(new ChunkReadyEventArgs(new BufferedChunk(index, offset + position, data, isFinal)));
            }
            position += read;
            index++;
            if (read == 0)
                break;
        }
        while (position < total);
        return true;
    }

    /// <summary>The stream the chunks are cut from: the input, or its compressed/encrypted copy.</summary>
    private Stream Prepare(CancelToken flag)
    {
        bool encrypt = EncryptionSettings.IsEncryptionUsed(encryption);
        if (!encrypt && !compress)
        {
            return input;
        }
        if (transformed != null)
        {
            transformed.Position = 0L;
            return transformed;
        }
        string path = Path.GetTempFileName();
        transformed = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
        Stream target = transformed;
        EncryptingStream encryptor = null;
        if (encrypt)
        {
            encryptor = new EncryptingStream(new NonClosingStream(transformed), encryption.Algorithm, encryption.Key);
            target = encryptor;
        }
        CompressionStream compressor = null;
        if (compress)
        {
            compressor = new CompressionStream(target, CompressionMode.On, true);
            target = compressor;
        }
        byte[] buffer = new byte[81920];
        int n;
        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            if (flag != null && flag.IsCancelled())
                throw new OperationCanceledException();
            target.Write(buffer, 0, n);
        }
        if (compressor != null)
            compressor.Complete();
        if (encryptor != null)
        {
            encryptor.FinishEncryption();
            iv = encryptor.GetIv();
        }
        transformed.Flush();
        transformed.Position = 0L;
        return transformed;
    }

    public override void Dispose()
    {
        if (transformed != null)
        {
            transformed.Dispose();
            transformed = null;
        }
    }

    /// <summary>Keeps the temporary file open when the encryptor is done with it.</summary>
    private sealed class NonClosingStream : Stream
    {
        private readonly Stream inner;
        public NonClosingStream(Stream inner) { this.inner = inner; }
        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return inner.Length; } }
        public override long Position { get { return inner.Position; } set { throw new NotSupportedException(); } }
        public override void Flush() { inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
        protected override void Dispose(bool disposing) { inner.Flush(); }
    }
}
