using System.IO;

public class LengthLimitedStream : StreamWrapper
{
    public LengthLimitedStream(Stream stream) : base(stream)
    {
    }

    /// <summary>
    /// Reads at most length bytes of the stream.
    /// </summary>
    public LengthLimitedStream(Stream stream, long length) : base(stream, length)
    {
    }

    public override bool CanRead
    {
        get { return true; }
    }

    /// <summary>
    /// Reports end of stream (0) once Position reaches Length, whatever the inner stream still
    /// holds.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.Position < this.Length)
            return InnerStream.Read(buffer, offset, count);
        return 0;
    }

    /// <summary>
    /// Returns -1 at the same limit as Read.
    /// </summary>
    public override int ReadByte()
    {
        if (this.Position < this.Length)
            return InnerStream.ReadByte();
        return -1;
    }
}
