using System;
using System.IO;

/// <summary>
/// Represents class of memory backed data buffer
/// </summary>
public class MemoryBackedStream : TrackedStream
{
    /// <summary>
    /// Buffer header
    /// </summary>
    private GrowableMemoryStream buffer;

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryBackedStream"/> class
    /// </summary>
    /// <param name="capacity">
    /// buffer capacity
    /// </param>
    /// <param name="dir">
    /// name of the instance
    /// </param>
    public MemoryBackedStream(long capacity, string dir) : base(capacity, dir)
    {
        // The memory buffer is indexed by int, so capacities above int.MaxValue or negative are
        // rejected before the cast.
        if (capacity > int.MaxValue || capacity < 0)
        {
            throw new ArgumentOutOfRangeException(Strings.Messages.CapacityParameter(), string.Format(Strings.Messages.CapacityOutOfRange(), capacity, int.MaxValue));
        }

        this.buffer = new GrowableMemoryStream((int)capacity);
        // Space for memory streams is the buffer capacity, not the length written.
        this.OnCheckSpace(this.buffer.Capacity);
        // Subscribed after the initial space is recorded, so growth inside later writes updates
        // the tracked space through this handler.
        this.buffer.AddCapacityChanged(this.OnBufferCapacityChanged);
    }

    /// <summary>
    /// Gets a value indicating whether stream object is readable
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return this.buffer.CanRead;
        }
    }

    /// <summary>
    /// Gets a value indicating whether stream object is seekable
    /// </summary>
    public override bool CanSeek
    {
        get
        {
            return this.buffer.CanSeek;
        }
    }

    /// <summary>
    /// Gets a value indicating whether stream object is writtable
    /// </summary>
    public override bool CanWrite
    {
        get
        {
            return this.buffer.CanWrite;
        }
    }

    /// <summary>
    /// Gets length of the buffer in bytes
    /// </summary>
    public override long Length
    {
        get
        {
            return this.buffer.Length;
        }
    }

    /// <summary>
    /// Gets or sets the position within the current stream
    /// </summary>
    public override long Position
    {
        get
        {
            return this.buffer.Position;
        }

        set
        {
            try
            {
                this.buffer.Position = value;
            }
            catch (Exception ex)
            {
                this.OnError(string.Format(Strings.Messages.SetPositionFailed(), value), ex);
                throw;
            }

            // Setting the position alone allocates nothing, but the space check runs anyway to
            // keep counters in step.
            this.OnCheckSpace();
        }
    }

    /// <summary>
    /// Clears all buffers and cause any buffered data to be written 
    /// to the underlying device.
    /// </summary>
    public override void Flush()
    {
        try
        {
            this.buffer.Flush();
        }
        catch (Exception ex)
        {
            this.OnError(Strings.Messages.FlushFailed(), ex);
            throw;
        }
    }

    /// <summary>
    /// Reads a sequence of bytes from the current stream and advances 
    /// the position within the stream by the number of bytes read.
    /// </summary>
    /// <param name="array">
    /// buffer to read bytes to
    /// </param>
    /// <param name="offset">
    /// offset in the buffer
    /// </param>
    /// <param name="count">
    /// bytes count to read
    /// </param>
    /// <returns>
    /// Returns actual read bytes count
    /// </returns>
    public override int Read(byte[] array, int offset, int count)
    {
        int actual;
        try
        {
            actual = this.buffer.Read(array, offset, count);
            // Counted inside the try so a failed read adds nothing.
            this.BytesWork(this.Work() + actual);
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.ReadFailed(), count, array == null ? Strings.Messages.NullBuffer() : Strings.Messages.ValidBuffer(), offset), ex);
            throw;
        }

        this.OnCheckSpace();

        return actual;
    }

    /// <summary>
    /// Reads a byte from the file and advances the position within the stream by one byte
    /// </summary>
    /// <returns>
    /// Returns actual read bytes count
    /// </returns>
    public override int ReadByte()
    {
        int result;
        try
        {
            result = this.buffer.ReadByte();
        }
        catch (Exception ex)
        {
            this.OnError(Strings.Messages.ReadByteFailed(), ex);
            throw;
        }

        // Counts one byte even when ReadByte returns -1 at the end.
        this.BytesWork(this.Work() + 1);
        this.OnCheckSpace();

        return result;
    }

    /// <summary>
    /// Sets the position within the current stream
    /// </summary>
    /// <param name="offset">
    /// A byte offset relative to the origin parameter
    /// </param>
    /// <param name="origin">
    /// A value of type System.IO.SeekOrigin to obtain byte offset reference point
    /// </param>
    /// <returns>
    /// the new position within the current stream.
    /// </returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        try
        {
            return this.buffer.Seek(offset, origin);
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.SeekFailed(), offset, origin), ex);
            throw;
        }
    }

    /// <summary>
    /// Set buffer length
    /// </summary>
    /// <param name="value">
    /// The desired length of the current stream in bytes
    /// </param>
    public override void SetLength(long value)
    {
        try
        {
            this.buffer.SetLength(value);
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.SetLengthFailed(), value), ex);
            throw;
        }

        this.OnCheckSpace();
    }

    /// <summary>
    /// Writes a sequence of bytes to the current stream and advances 
    /// the current position within the stream by the number of bytes written
    /// </summary>
    /// <param name="array">
    /// buffer to read bytes from
    /// </param>
    /// <param name="offset">
    /// offset in the buffer
    /// </param>
    /// <param name="count">
    /// bytes count to write
    /// </param>
    public override void Write(byte[] array, int offset, int count)
    {
        try
        {
            this.buffer.Write(array, offset, count);
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.WriteFailed(), count, array == null ? Strings.Messages.NullBuffer() : Strings.Messages.ValidBuffer(), offset), ex);
            throw;
        }

        this.BytesSent(this.Sent() + count);
        this.OnCheckSpace();
    }

    /// <summary>
    /// Writes a byte to the current position in the file 
    /// stream and advances the position within the file stream by one byte
    /// </summary>
    /// <param name="value">
    /// byte to write
    /// </param>
    public override void WriteByte(byte value)
    {
        try
        {
            this.buffer.WriteByte(value);
        }
        catch (Exception ex)
        {
            this.OnError(Strings.Messages.WriteByteFailed(), ex);
            throw;
        }

        this.BytesSent(this.Sent() + 1);
        this.OnCheckSpace();
    }

    /// <summary>
    /// Releases the managed and unmanaged resources used by an object 
    /// and optionally disposes of the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// release only managed resources if true
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.buffer != null)
            {
                // Unsubscribes before disposing so the stream sheds its handler and no capacity
                // events arrive during teardown.
                this.buffer.RemoveCapacityChanged(this.OnBufferCapacityChanged);
                this.buffer.Dispose();
                this.buffer = null;
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// handles capacity changes of the underlying buffer
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event arguments</param>
    private void OnBufferCapacityChanged(object sender, CapacityChangedEventArgs e)
    {
        // Capacity growth from inside a write is turned into a space recheck and an allocation
        // event for the manager.
        this.OnCheckSpace();
    }

    /// <summary>
    /// prepare and raise capacity allocated event
    /// </summary>
    private void OnCheckSpace()
    {
        var oldSpace = this.Space();
        this.OnCheckSpace(this.buffer.Capacity);

        if (oldSpace != this.Space())
        {
            this.OnCapacityAllocated(new CapacityChangedEventArgs(this.Space(), oldSpace));
        }
    }

    /// <summary>
    /// error handling procedure
    /// </summary>
    /// <param name="error">
    /// error message
    /// </param>
    /// <param name="ex">
    /// exception object
    /// </param>
    private void OnError(string error, Exception ex)
    {
        // Logs the whole exception, where the disk stream logs only its message.
        Logger2.Error((object)(Strings.Messages.MemoryStreamError() + error), ex);
        this.CheckSum();
    }

    /// <summary>
    /// build string representation of the class
    /// </summary>
    /// <param name="res">
    /// string builder to use for building
    /// </param>
    /// <returns>
    /// its same argument as a result
    /// </returns>
    protected override System.Text.StringBuilder ToStringBuilder(System.Text.StringBuilder res)
    {
        res = base.ToStringBuilder(res);
        res.Append(Strings.Messages.MemoryStreamHeader());
        if (this.buffer == null)
        {
            res.Append(Strings.Messages.StreamDisposed());
            return res;
        }

        // The buffer may already be disposed when this is logged, so its properties can throw.
        try
        {
            res.Append(Strings.Messages.CapacityLabel());
            res.Append(this.buffer.Capacity);
            res.Append(Strings.Messages.PositionLabel());
            res.Append(this.buffer.Position);
            res.Append(Strings.Messages.LengthLabel());
            res.Append(this.buffer.Length);
        }
        catch (ObjectDisposedException)
        {
            res.Append(Strings.Messages.StreamDisposed());
        }

        return res;
    }
}
