using System;
using System.IO;

/// <summary>
/// Hands every call on to a shared stream but leaves it open when disposed, so a reader or writer
/// over it can be closed while the stream goes on being used.
/// </summary>
internal class NonClosingStream : StreamWrapper
{
    public NonClosingStream(Stream inner)
        : base(inner)
    {
    }

    protected override void Dispose(bool disposing)
    {
        Flush();
    }
}

/// <summary>
/// Reads at most length bytes of the inner stream and never reads past them, so the bytes after
/// stay for the next reader; closes the inner stream only when told to.
/// </summary>
internal class BoundedStream : StreamWrapper
{
    private readonly long length;
    private readonly bool closeInner;
    private long read;

    public BoundedStream(Stream inner, long length, bool closeInner)
        : base(inner)
    {
        this.length = length;
        this.closeInner = closeInner;
    }

    public override bool CanSeek { get { return false; } }

    public override bool CanWrite { get { return false; } }

    public override long Length { get { return length; } }

    public override long Position
    {
        get { return read; }
        set { throw new NotSupportedException(); }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        long left = length - read;
        if (left <= 0)
        {
            return 0;
        }
        int n = InnerStream.Read(buffer, offset, (int)Math.Min(count, left));
        read += n;
        return n;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        if (closeInner)
        {
            base.Dispose(disposing);
        }
    }
}

/// <summary>
/// Reads the inner stream and counts the bytes taken from it (TotalIn).
/// </summary>
internal class InflaterStream : StreamWrapper
{
    private readonly bool closeInner;
    private long totalIn;

    public InflaterStream(Stream inner, bool closeInner)
        : base(inner)
    {
        this.closeInner = closeInner;
    }

    public long TotalIn()
    {
        return totalIn;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int n = InnerStream.Read(buffer, offset, count);
        totalIn += n;
        return n;
    }

    public override int ReadByte()
    {
        int b = InnerStream.ReadByte();
        if (b >= 0)
        {
            totalIn++;
        }
        return b;
    }

    protected override void Dispose(bool disposing)
    {
        if (closeInner)
        {
            base.Dispose(disposing);
        }
    }
}

/// <summary>
/// Gives the bytes already taken from a stream (prefix) first and then the rest of the stream, so
/// a stream that was probed reads as a whole again.
/// </summary>
internal class DecryptStream : StreamWrapper
{
    private readonly byte[] prefix;
    private int prefixPos;
    private long position;

    public DecryptStream(Stream inner, byte[] prefix)
        : base(inner)
    {
        this.prefix = prefix ?? new byte[0];
    }

    public override bool CanSeek { get { return false; } }

    public override bool CanWrite { get { return false; } }

    public override long Position
    {
        get { return position; }
        set { throw new NotSupportedException(); }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int n;
        if (prefixPos < prefix.Length)
        {
            n = Math.Min(count, prefix.Length - prefixPos);
            Array.Copy(prefix, prefixPos, buffer, offset, n);
            prefixPos += n;
        }
        else
        {
            n = InnerStream.Read(buffer, offset, count);
        }
        position += n;
        return n;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// A download that starts at a position: the first position bytes of the inner stream are skipped
/// on the first read.
/// </summary>
internal class BoundedStream2 : StreamWrapper
{
    private long skip;

    public BoundedStream2(Stream inner, long position)
        : base(inner)
    {
        skip = position;
    }

    public override bool CanSeek { get { return false; } }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (skip > 0)
        {
            byte[] scratch = new byte[65536];
            while (skip > 0)
            {
                int n = InnerStream.Read(scratch, 0, (int)Math.Min(scratch.Length, skip));
                if (n <= 0)
                {
                    skip = 0;
                    return 0;
                }
                skip -= n;
            }
        }
        return InnerStream.Read(buffer, offset, count);
    }
}
