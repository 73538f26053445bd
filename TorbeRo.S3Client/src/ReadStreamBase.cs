using System;
using System.IO;
using System.Net;

/// <summary>
/// A read-only stream over a stored object, or a range of it, fetched by ranged requests. A read
/// that fails with a transfer error opens the rest of the range again, up to the given number of
/// attempts. Zk is where the stream starts in the object; Zj is the stream's length (-1 while not
/// known: the first response supplies it).
/// </summary>
public abstract class ReadStreamBase : Stream
{
    private readonly int attempts;
    private readonly int preReadBufferSize;
    private Stream current;
    private long position;

    /// <summary>The stream's length; -1 until known.</summary>
    protected long Zj;

    /// <summary>The offset in the object where the stream starts.</summary>
    protected long Zk;

    protected ReadStreamBase(int attempts, long start, long length, int preReadBufferSize)
    {
        this.attempts = Math.Max(1, attempts);
        this.preReadBufferSize = preReadBufferSize;
        Zk = start;
        Zj = length;
    }

    /// <summary>Where a range starts in the object; 0 for the whole object.</summary>
    public static long A(ChunkRange range)
    {
        return range == null ? 0L : range.A();
    }

    /// <summary>Opens the object from the offset for that many bytes (-1: to the end).</summary>
    protected abstract Stream OpenRange(long offset, long length);

    /// <summary>Sends the first request; the length is known afterwards.</summary>
    public void Open()
    {
        if (current == null)
        {
            current = OpenRange(Zk, Zj);
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (Zj >= 0 && position >= Zj)
        {
            return 0;
        }
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                Open();
                int read = current.Read(buffer, offset, count);
                position += read;
                return read;
            }
            catch (Exception ex) when ((ex is IOException || ex is WebException) && attempt < attempts)
            {
                LogFacade.Warn2(ex.Message, ex);
                CloseCurrent();
                current = OpenRange(Zk + position, Zj < 0 ? -1L : Zj - position);
            }
        }
    }

    private void CloseCurrent()
    {
        if (current != null)
        {
            try
            {
                current.Dispose();
            }
            catch (Exception)
            {
            }
            current = null;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            CloseCurrent();
        }
        base.Dispose(disposing);
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return false; } }

    public override long Length
    {
        get
        {
            Open();
            return Zj;
        }
    }

    public override long Position
    {
        get { return position; }
        set { throw new NotSupportedException(); }
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }
}
