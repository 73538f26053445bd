using System;
using System.IO;

/// <summary>
/// Represents class of disk backed data buffer
/// </summary>
public class FileBackedStream : TrackedStream
{
    /// <summary>
    /// Buffer header
    /// </summary>
    private FileStream buffer;

    /// <summary>
    /// Backing store position
    /// </summary>
    private long length;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileBackedStream"/> class 
    /// using the specified file as backing store
    /// </summary>
    /// <param name="max">
    /// buffer capacity
    /// </param>
    /// <param name="dir">
    /// path of the backing file
    /// </param>
    public FileBackedStream(long max, string dir) : base(max, dir)
    {
        // The file is created fresh and removed by the OS when the handle closes, so no backing
        // file outlives the stream; an existing path makes this throw IOException.
        var temp = new FileStream(
            dir,
            FileMode.CreateNew,
            FileAccess.ReadWrite,
            FileShare.None,
            65536,
            FileOptions.DeleteOnClose | FileOptions.SequentialScan);

        // Read, write and seek are all needed because the logical length lives apart from the file
        // length and reads clip against it.
        if (!temp.CanSeek || !temp.CanWrite || !temp.CanRead)
        {
            temp.Dispose();
            throw new NotSupportedException(Strings.Messages.TempFileNotSupported());
        }

        this.buffer = temp;
        // The whole capacity is reserved on disk up front, so the file length is the allocated
        // space while the logical length starts at zero.
        this.buffer.SetLength(max);
        this.length = 0;

        // Reports the preallocated file size as the initial space before any write; tracking code
        // reads this as the allocation.
        this.OnCheckSpace(temp.Length);
    }

    #region Properties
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
            // This is the logical length, not the file length; the file may be longer because of
            // preallocation.
            return this.length;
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
        }
    }
    #endregion

    #region Methods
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
        // Reads stop at the logical length so the zero-filled preallocated tail is never returned
        // as data.
        if (this.Position >= this.length)
        {
            return 0;
        }

        // Clips the request to the logical end, e.g. length 100, position 90, count 50 reads only
        // 10 bytes.
        if (this.Position + count > this.length)
        {
            count = (int)(this.length - this.Position);
        }

        int actual;
        try
        {
            actual = this.buffer.Read(array, offset, count);
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.ReadFailed(), count, array == null ? Strings.Messages.NullBuffer() : Strings.Messages.ValidBuffer(), offset), ex);
            throw;
        }

        // Counts bytes actually read, not the requested count.
        this.BytesWork(this.Work() + actual);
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
        // Returns end-of-stream at the logical length even though the file holds more bytes.
        if (this.Position >= this.length)
        {
            return -1;
        }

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
            if (origin == SeekOrigin.End)
            {
                return this.buffer.Seek(this.length + offset, SeekOrigin.Begin);
            }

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
            // The logical length is set first; the file only grows, never shrinks, so preallocated
            // space stays reserved.
            this.length = value;

            if (value > this.buffer.Length)
            {
                this.buffer.SetLength(value);
            }

            // Pulls the position back so it never sits past the new logical end.
            if (value < this.Position)
            {
                this.Position = value;
            }
        }
        catch (Exception ex)
        {
            this.OnError(string.Format(Strings.Messages.SetLengthFailed(), value), ex);
            throw;
        }

        // Runs only after success, because a failed resize rethrows above.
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

        // A write past the logical end extends it; a write inside it leaves the length unchanged.
        if (this.Position > this.length)
        {
            this.length = this.Position;
        }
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

        if (this.Position > this.length)
        {
            this.length = this.Position;
        }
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
                this.buffer.Dispose();
                this.buffer = null;
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// prepare and raise capacity allocated event
    /// </summary>
    private void OnCheckSpace()
    {
        // Raises the allocation event only when the tracked space actually changes, so listeners
        // see deltas, not every call.
        var oldSpace = this.Space();
        this.OnCheckSpace(this.buffer.Length);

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
        // Logged as fatal, unlike the memory stream, and only the exception message is kept, not
        // the exception object.
        Logger2.Fatal((object)(Strings.Messages.FileStreamError() + error + (ex == null ? string.Empty : ex.Message)));
        this.CheckSum();
    }
    #endregion
}
