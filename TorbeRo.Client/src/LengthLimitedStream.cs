using System;
using System.IO;

public class LengthLimitedStream : StreamWrapper
{
    private readonly long? limit;
    private long read;

    public LengthLimitedStream(Stream stream) : base(stream)
    {
    }

    /// <summary>
    /// Reads at most length bytes of the stream, counting them itself, so the inner stream need not
    /// report its position (a response stream does not).
    /// </summary>
    public LengthLimitedStream(Stream stream, long length) : base(stream, length)
    {
        limit = length;
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override long Position
    {
        get { return limit.HasValue ? read : base.Position; }
        set { base.Position = value; }
    }

    /// <summary>
    /// Reports end of stream (0) once Length bytes are read, whatever the inner stream still
    /// holds.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (limit.HasValue)
        {
            long left = limit.Value - read;
            if (left <= 0)
                return 0;
            int n = InnerStream.Read(buffer, offset, (int)Math.Min(count, left));
            read += n;
            return n;
        }
        if (this.Position < this.Length)
            return InnerStream.Read(buffer, offset, (int)Math.Min(count, this.Length - this.Position));
        return 0;
    }

    /// <summary>
    /// Returns -1 at the same limit as Read.
    /// </summary>
    public override int ReadByte()
    {
        if (limit.HasValue)
        {
            byte[] one = new byte[1];
            return Read(one, 0, 1) == 1 ? one[0] : -1;
        }
        if (this.Position < this.Length)
            return InnerStream.ReadByte();
        return -1;
    }
}
