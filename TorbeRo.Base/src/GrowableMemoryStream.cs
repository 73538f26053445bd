/*
 * Wraps MemoryStream so that each real change of Capacity is reported to subscribers with the old
 * and new sizes, and so that writes grow large buffers in whole 10 MB steps. Write and WriteByte
 * call EnsureCapacity before handing the bytes to MemoryStream. While capacity is at or below one
 * step, no growth happens here and MemoryStream is left to grow the buffer itself. Above one step,
 * EnsureCapacity sets Capacity through this class's setter, so the step growth also raises the
 * event. MemoryBackedStream subscribes to this event to keep its space figure, and through it
 * CacheManager's memory counters, up to date. Most other overrides forward to MemoryStream
 * unchanged.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;

/// <summary>
/// Memory stream which reports capacity changes and grows large buffers in fixed steps
/// </summary>
public class GrowableMemoryStream : MemoryStream
{
    /// <summary>
    /// capacity growth step for large buffers (10 MB)
    /// </summary>
    private const int GrowthStep = 10485760;

    /// <summary>
    /// capacity changed handlers
    /// </summary>
    private EventHandler<CapacityChangedEventArgs> capacityChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="GrowableMemoryStream"/> class
    /// </summary>
    /// <param name="capacity">initial capacity</param>
    public GrowableMemoryStream(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// subscribe to capacity changes
    /// </summary>
    /// <param name="handler">handler to add</param>
    public void AddCapacityChanged(EventHandler<CapacityChangedEventArgs> handler)
    {
        // Handlers combine as a multicast delegate, so a handler added twice is called twice per
        // change.
        this.capacityChanged += handler;
    }

    /// <summary>
    /// unsubscribe from capacity changes
    /// </summary>
    /// <param name="handler">handler to remove</param>
    public void RemoveCapacityChanged(EventHandler<CapacityChangedEventArgs> handler)
    {
        this.capacityChanged -= handler;
    }

    public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        return base.BeginRead(buffer, offset, count, callback, state);
    }

    public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        return base.BeginWrite(buffer, offset, count, callback, state);
    }

    public override bool CanRead
    {
        get
        {
            return base.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return base.CanSeek;
        }
    }

    public override bool CanTimeout
    {
        get
        {
            return base.CanTimeout;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return base.CanWrite;
        }
    }

    /// <summary>
    /// Gets or sets the capacity and reports changes
    /// </summary>
    public override int Capacity
    {
        get
        {
            return base.Capacity;
        }

        set
        {
            // The old capacity is captured before the change so the event can carry both values;
            // if the base setter throws, the failure is logged and rethrown and no event is
            // raised.
            var oldCapacity = this.Capacity;
            try
            {
                base.Capacity = value;
            }
            catch (Exception)
            {
                Logger2.Error(Strings.Messages.CapacityChangeFailed(), value, oldCapacity);
                throw;
            }

            // Setting the capacity it already has raises nothing, so subscribers only ever see
            // real size changes.
            if (oldCapacity != value && this.capacityChanged != null)
            {
                this.capacityChanged(this, new CapacityChangedEventArgs(value, oldCapacity));
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override ObjRef CreateObjRef(Type requestedType)
    {
        return base.CreateObjRef(requestedType);
    }

    [Obsolete("CreateWaitHandle will be removed eventually.  Please use \"new ManualResetEvent(false)\" instead.")]
    protected override WaitHandle CreateWaitHandle()
    {
        return base.CreateWaitHandle();
    }

    /// <summary>
    /// Subscribers are not detached here; MemoryBackedStream removes its own handler before it
    /// disposes this buffer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    public override int EndRead(IAsyncResult asyncResult)
    {
        return base.EndRead(asyncResult);
    }

    public override void EndWrite(IAsyncResult asyncResult)
    {
        base.EndWrite(asyncResult);
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override void Flush()
    {
        base.Flush();
    }

    public override byte[] GetBuffer()
    {
        return base.GetBuffer();
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override object InitializeLifetimeService()
    {
        return base.InitializeLifetimeService();
    }

    public override long Length
    {
        get
        {
            return base.Length;
        }
    }

    public override long Position
    {
        get
        {
            return base.Position;
        }

        set
        {
            base.Position = value;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return base.Read(buffer, offset, count);
    }

    public override int ReadByte()
    {
        return base.ReadByte();
    }

    public override int ReadTimeout
    {
        get
        {
            return base.ReadTimeout;
        }

        set
        {
            base.ReadTimeout = value;
        }
    }

    public override long Seek(long offset, SeekOrigin loc)
    {
        return base.Seek(offset, loc);
    }

    public override void SetLength(long value)
    {
        base.SetLength(value);
    }

    public override byte[] ToArray()
    {
        return base.ToArray();
    }

    public override string ToString()
    {
        return base.ToString();
    }

    /// <summary>
    /// grow large buffers in fixed steps before writing
    /// </summary>
    /// <param name="count">bytes about to be written</param>
    private void EnsureCapacity(int count)
    {
        var position = this.Position;
        var capacity = this.Capacity;

        // The sum is checked as a long before the int cast below, so that cast cannot wrap; for
        // example, position int.MaxValue with count 1 throws instead.
        if (position + count > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException(Strings.Messages.CountParameter(), Strings.Messages.StreamTooLong());
        }

        var required = (int)position + count;
        // Step growth applies only above 10485760 bytes and only when the write would pass the
        // current capacity. For example, capacity 12,000,000, position 11,999,000 and count 5,000
        // give required 12,004,000. Then (4,000 - 1) / 10485760 is 0, plus 1 is one step, so the
        // new capacity is 22,485,760. The minus 1 keeps an overshoot of exactly one step from
        // adding a second step.
        if (capacity > GrowthStep && required > capacity)
        {
            this.Capacity = capacity + (((required - capacity - 1) / GrowthStep) + 1) * GrowthStep;
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // Growing first means base.Write finds room already allocated, so growth above the
        // threshold follows the fixed steps.
        this.EnsureCapacity(count);
        base.Write(buffer, offset, count);
    }

    public override int WriteTimeout
    {
        get
        {
            return base.WriteTimeout;
        }

        set
        {
            base.WriteTimeout = value;
        }
    }

    public override void WriteByte(byte value)
    {
        // The same step rule as Write, applied to a single byte.
        this.EnsureCapacity(1);
        base.WriteByte(value);
    }

    public override void WriteTo(Stream stream)
    {
        base.WriteTo(stream);
    }
}
