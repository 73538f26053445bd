using System;
using System.IO;

/// <summary>
/// A stream that hands every call on to an inner stream; subclasses change what they need. With a
/// given length, Length reports that length instead of the inner stream's.
/// </summary>
public class StreamWrapper : Stream
{
    private readonly Stream inner;
    private readonly long? length;

    public StreamWrapper(Stream inner)
    {
        if (inner == null)
        {
            throw new ArgumentNullException("inner");
        }
        this.inner = inner;
    }

    public StreamWrapper(Stream inner, long length)
        : this(inner)
    {
        this.length = length;
    }

    protected Stream InnerStream
    {
        get { return inner; }
    }

    public override bool CanRead { get { return inner.CanRead; } }

    public override bool CanSeek { get { return inner.CanSeek; } }

    public override bool CanWrite { get { return inner.CanWrite; } }

    public override long Length { get { return length ?? inner.Length; } }

    public override long Position
    {
        get { return inner.Position; }
        set { inner.Position = value; }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return inner.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        inner.Write(buffer, offset, count);
    }

    public override void Flush()
    {
        inner.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        inner.SetLength(value);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            inner.Dispose();
        }
        base.Dispose(disposing);
    }
}
