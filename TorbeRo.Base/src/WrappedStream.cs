using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

/// <summary>
/// Passes reads and writes to the inner stream, holding each direction to the speed limit of its
/// transport settings (none when the settings are null or set no limit). Disposing it disposes
/// the inner stream.
/// </summary>
public class WrappedStream : Stream
{
    private readonly Stream inner;

    private readonly ClientConfiguration readConfig;

    private readonly ClientConfiguration writeConfig;

    private readonly Stopwatch clock = Stopwatch.StartNew();

    private long bytesRead;

    private long bytesWritten;

    public WrappedStream(Stream inner, ClientConfiguration readConfig, ClientConfiguration writeConfig)
    {
        this.inner = inner;
        this.readConfig = readConfig;
        this.writeConfig = writeConfig;
    }

    public override bool CanRead { get { return this.inner.CanRead; } }

    public override bool CanSeek { get { return this.inner.CanSeek; } }

    public override bool CanWrite { get { return this.inner.CanWrite; } }

    public override long Length { get { return this.inner.Length; } }

    public override long Position
    {
        get { return this.inner.Position; }
        set { this.inner.Position = value; }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = this.inner.Read(buffer, offset, count);
        this.bytesRead += read;
        this.Throttle(this.readConfig, this.bytesRead);
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.inner.Write(buffer, offset, count);
        this.bytesWritten += count;
        this.Throttle(this.writeConfig, this.bytesWritten);
    }

    public override void Flush()
    {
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

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.inner.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Sleeps until the bytes moved so far fit the limit: 1,000,000 bytes at 500,000 bytes a second
    /// take at least two seconds.
    /// </summary>
    private void Throttle(ClientConfiguration config, long total)
    {
        if (config == null || !config.HasLimit())
        {
            return;
        }
        long due = total * 1000 / config.GetBytesPerSecond();
        long wait = due - this.clock.ElapsedMilliseconds;
        if (wait > 0)
        {
            Thread.Sleep((int)Math.Min(wait, int.MaxValue));
        }
    }
}
