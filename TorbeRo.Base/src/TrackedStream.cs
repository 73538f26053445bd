using System;
using System.IO;
using System.Text;

/// <summary>
/// Base of the cache's buffer streams. It keeps the space reserved for the stream, the space it
/// holds now, the bytes read (work) and written (sent), and tells listeners when the held space
/// changes and when the stream is disposed.
/// </summary>
public abstract class TrackedStream : Stream
{
    private readonly long reserved;

    private readonly string name;

    private long space;

    private long work;

    private long sent;

    private bool faulted;

    private bool disposed;

    private EventHandler<CapacityChangedEventArgs> capacityChanged;

    private EventHandler disposedHandlers;

    protected TrackedStream(long reserved, string name)
    {
        this.reserved = reserved;
        this.name = name;
    }

    public string Name()
    {
        return this.name;
    }

    public long Reserved()
    {
        return this.reserved;
    }

    public long Space()
    {
        return this.space;
    }

    public long Work()
    {
        return this.work;
    }

    public long Sent()
    {
        return this.sent;
    }

    /// <summary>
    /// Disposed once Dispose ran, Faulted once an operation failed, else Open.
    /// </summary>
    public TrackedStreamStatus Status()
    {
        if (this.disposed)
        {
            return TrackedStreamStatus.Disposed;
        }
        return this.faulted ? TrackedStreamStatus.Faulted : TrackedStreamStatus.Open;
    }

    public void AddCapacityChanged(EventHandler<CapacityChangedEventArgs> handler)
    {
        this.capacityChanged += handler;
    }

    public void RemoveCapacityChanged(EventHandler<CapacityChangedEventArgs> handler)
    {
        this.capacityChanged -= handler;
    }

    public void AddDisposed(EventHandler handler)
    {
        this.disposedHandlers += handler;
    }

    public void RemoveDisposed(EventHandler handler)
    {
        this.disposedHandlers -= handler;
    }

    public override string ToString()
    {
        return this.ToStringBuilder(new StringBuilder()).ToString();
    }

    /// <summary>
    /// Records the space the stream holds now.
    /// </summary>
    protected void OnCheckSpace(long value)
    {
        this.space = value;
    }

    protected void BytesWork(long value)
    {
        this.work = value;
    }

    protected void BytesSent(long value)
    {
        this.sent = value;
    }

    protected void OnCapacityAllocated(CapacityChangedEventArgs e)
    {
        EventHandler<CapacityChangedEventArgs> handler = this.capacityChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Marks the stream as faulted after a failed operation; Status reports it from then on.
    /// </summary>
    protected void CheckSum()
    {
        this.faulted = true;
    }

    /// <summary>
    /// The name, the counters and the status, separated by spaces; subclasses append their own.
    /// </summary>
    protected virtual StringBuilder ToStringBuilder(StringBuilder res)
    {
        res.Append(this.GetType().Name).Append(' ').Append(this.name).Append(' ').Append(this.reserved).Append(' ')
            .Append(this.space).Append(' ').Append(this.work).Append(' ').Append(this.sent).Append(' ').Append(this.Status());
        return res;
    }

    /// <summary>
    /// Listeners hear of the first dispose only.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        bool first = !this.disposed;
        this.disposed = true;
        base.Dispose(disposing);
        EventHandler handler = this.disposedHandlers;
        if (first && handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }
}

public enum TrackedStreamStatus
{
    Open = 0,
    Faulted = 1,
    Disposed = 2
}
