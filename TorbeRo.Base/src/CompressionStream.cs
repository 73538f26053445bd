using System.IO;
using System.IO.Compression;

/// <summary>
/// With CompressionMode.On, bytes written are gzip-compressed into the inner stream and bytes read
/// are decompressed from it; with Off the stream passes bytes through unchanged. Disposing it
/// disposes the inner stream unless leaveOpen.
/// </summary>
public class CompressionStream : Stream
{
    private readonly Stream inner;

    private readonly CompressionMode mode;

    private readonly bool leaveOpen;

    private GZipStream zip;

    /// <summary>
    /// A gzip stream over inner: writes are compressed, reads are decompressed.
    /// </summary>
    public CompressionStream(Stream inner) : this(inner, CompressionMode.On, false)
    {
    }

    public CompressionStream(Stream inner, CompressionMode mode) : this(inner, mode, false)
    {
    }

    public CompressionStream(Stream inner, CompressionMode mode, bool leaveOpen)
    {
        this.inner = inner;
        this.mode = mode;
        this.leaveOpen = leaveOpen;
    }

    public override bool CanRead { get { return this.inner.CanRead; } }

    public override bool CanSeek { get { return this.mode == CompressionMode.Off && this.inner.CanSeek; } }

    public override bool CanWrite { get { return this.inner.CanWrite; } }

    public override long Length { get { return this.inner.Length; } }

    public override long Position
    {
        get { return this.inner.Position; }
        set { this.inner.Position = value; }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.mode == CompressionMode.Off)
        {
            return this.inner.Read(buffer, offset, count);
        }
        if (this.zip == null)
        {
            this.zip = new GZipStream(this.inner, System.IO.Compression.CompressionMode.Decompress, true);
        }
        return this.zip.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.mode == CompressionMode.Off)
        {
            this.inner.Write(buffer, offset, count);
            return;
        }
        if (this.zip == null)
        {
            this.zip = new GZipStream(this.inner, System.IO.Compression.CompressionMode.Compress, true);
        }
        this.zip.Write(buffer, offset, count);
    }

    public override void Flush()
    {
        if (this.zip != null)
        {
            this.zip.Flush();
        }
        this.inner.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return this.inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        this.inner.SetLength(value);
    }

    /// <summary>
    /// Ends the compressed data: the gzip end is written to the inner stream, which stays open, so
    /// its length is final (an empty input still gives a complete gzip stream).
    /// </summary>
    public void Complete()
    {
        if (this.mode == CompressionMode.Off)
        {
            return;
        }
        if (this.zip == null)
        {
            this.zip = new GZipStream(this.inner, System.IO.Compression.CompressionMode.Compress, true);
        }
        this.zip.Dispose();
        this.zip = null;
        this.inner.Flush();
    }

    public void A()
    {
        Complete();
    }

    /// <summary>
    /// Closing the gzip layer writes its end, so the compressed data is complete.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.zip != null)
            {
                this.zip.Dispose();
            }
            if (!this.leaveOpen)
            {
                this.inner.Dispose();
            }
        }
        base.Dispose(disposing);
    }
}
