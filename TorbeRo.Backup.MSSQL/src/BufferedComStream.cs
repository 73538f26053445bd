using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Wrapper for a single VDT (virtual target device).
/// </summary>
public class BufferedComStream : Stream
{
    /// <summary>
    /// This default is used only by the two-argument constructor. Open passes -1 instead.
    /// </summary>
    private const int DEFAULT_READ_WRITE_TIMEOUT_MS = 300000; // 5min.

    private bool _canRead;
    private bool _disposed;
    private string _name;
    private BufferReader _device;
    private BufferHandle _errorInfo;
    private int _consumed;
    private bool _completed;
    private bool _eof;
    private BufferedComStream(BufferReader device, string name)
        : this(device, name, DEFAULT_READ_WRITE_TIMEOUT_MS)
    {
    }
    private object _thisLock = new object();
    private int _readWriteTimeounMs = DEFAULT_READ_WRITE_TIMEOUT_MS;

    private BufferedComStream(BufferReader device, string name, int readWriteTimeoutMs)
    {
        if (device == null)
        {
            throw new System.ArgumentNullException(Localization.Messages.STR_MSG_0);
        }
        // -1 is accepted along with non-negative values, and anything lower is rejected.
        if (readWriteTimeoutMs < -1)
        {
            throw new System.ArgumentOutOfRangeException(Localization.Messages.STR_MSG_1);
        }
        if (string.IsNullOrEmpty(name))
        {
            throw new System.ArgumentException(Localization.Messages.STR_MSG_2);
        }
        // Streams built here are always read-only. CanWrite, Flush and Write all branch on this
        // flag.
        _canRead = true;
        _name = name;
        _readWriteTimeounMs = readWriteTimeoutMs;
        _device = device;
    }

    /// <summary>
    /// Open the Virtual Target Device.
    /// </summary>
    /// <param name="set">SQL server DB instance to use.</param>
    /// <param name="name">Name of the VDT to use.</param>
    /// <returns>BufferedComStream object.</returns>
    public static BufferedComStream Open(BufferSource set, string name)
    {
        if (set == null)
        {
            throw new System.ArgumentNullException(Localization.Messages.STR_MSG_3);
        }
        if (string.IsNullOrEmpty(name))
        {
            throw new System.ArgumentException(Localization.Messages.STR_MSG_4);

        }

        // The stream takes ownership of the device and releases its COM reference on Dispose.
        BufferReader device = set.GetDatabaseNamed(name);
        // -1 is passed as the wait for GetError, not the default constant.
        return new BufferedComStream(device, name, -1);
    }

    /// <summary>
    /// Starts an asynchronous read.
    /// </summary>
    /// <param name="buffer">The buffer to read the data into.</param>
    /// <param name="offset">The byte offset in buffer at which to begin writing data read from the stream.</param>
    /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
    /// <param name="callback">Asynchoronous callback.</param>
    /// <param name="state">A user-provided object that distinguishes this particular asynchronous read request from other requests.</param>
    /// <returns>An IAsyncResult object that references the asynchronous read.</returns>
    public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, Object state)
    {
        return base.BeginRead(buffer, offset, count, callback, state);
    }

    /// <summary>
    /// Begins an asynchronous write.
    /// </summary>
    /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
    /// <param name="offset">The byte offset in buffer at which to begin copying bytes to the current stream. </param>
    /// <param name="count">The number of bytes to be written to the current stream.</param>
    /// <param name="callback">An optional asynchronous callback, to be called when the write is complete.</param>
    /// <param name="state">A user-provided object that distinguishes this particular asynchronous write request from other requests.</param>
    /// <returns>An IAsyncResult object that references the asynchronous write.</returns>
    public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, Object state)
    {
        return base.BeginWrite(buffer, offset, count, callback, state);
    }

    /// <summary>
    /// Ends a pending asynchronous read.
    /// </summary>
    /// <param name="asyncResult">The reference to the pending asynchronous request to finish.</param>
    /// <returns>The number of bytes read from the stream, between zero (0) and the number of bytes you requested. Streams return zero (0) only at the end of the stream, otherwise, they should block until at least one byte is available.</returns>
    public override int EndRead(IAsyncResult asyncResult)
    {
        return base.EndRead(asyncResult);
    }

    /// <summary>
    /// Ends an asynchronous write.
    /// </summary>
    /// <param name="asyncResult">The reference to the pending asynchronous request to finish.</param>
    public override void EndWrite(IAsyncResult asyncResult)
    {
        base.EndWrite(asyncResult);
    }

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
    /// </summary>
    /// <returns>true if the stream supports reading; otherwise, false.</returns>
    public override bool CanRead
    {
        get
        {
            if (_disposed)
            {
                return false;
            }
            return _canRead;
        }
    }

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking. Not supported.
    /// </summary>
    /// <returns>true if the stream supports seeking; otherwise, false.</returns>
    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value that determines whether the current stream can time out. Not supported.
    /// </summary>
    /// <returns>A value that determines whether the current stream can time out.</returns>
    public override bool CanTimeout
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports writing. Not supported.
    /// </summary>
    /// <returns>true if the stream supports writing; otherwise, false.</returns>
    public override bool CanWrite
    {
        get
        {
            if (_disposed)
            {
                return false;
            }
            // Writing is offered only when the stream is not readable, and the constructors never
            // produce that state.
            return !_canRead;
        }
    }

    /// <summary>
    /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream. Use this method instead of Dispose().
    /// </summary>
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device. Throws NotImplementedException if attempted to write to the stream.
    /// </summary>
    public override void Flush()
    {
        CheckDisposed();
        if (_canRead)
        {
            // A read-only stream has nothing buffered to push out, so Flush returns without doing
            // any work.
            return; // Nothing to do.
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// When overridden in a derived class, gets the length in bytes of the stream. Not supported.
    /// </summary>
    /// <example>long length = stream.Length;</example>
    /// <returns>A long value representing the length of the stream in bytes.</returns>
    public override long Length
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// When overridden in a derived class, gets or sets the position within the current stream. Not supported.
    /// </summary>
    /// <returns>The current position within the stream.</returns>
    public override long Position
    {
        get
        {
            throw new System.NotImplementedException();
        }
        set
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Gets or sets a value, in miliseconds, that determines how long the stream will attempt to read before timing out.
    /// Not supported.
    /// </summary>
    /// <returns>A value, in miliseconds, that determines how long the stream will attempt to read before timing out.</returns>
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

    /// <summary>
    /// Gets or sets a value, in miliseconds, that determines how long the stream will attempt to write before timing out.
    /// Not supported.
    /// </summary>
    /// <returns>A value, in miliseconds, that determines how long the stream will attempt to write before timing out.</returns>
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

    private int BytesAvailable()
    {
        // Only a buffer with status VD_ERROR_NONE carries readable bytes. No buffer, or any other
        // status, counts as empty.
        if ((_errorInfo != null) && (_errorInfo.Status == BufferStatus.VD_ERROR_NONE))
        {
            // This is the number of bytes left in the current buffer. For example, Size 65536 with
            // 60000 consumed leaves 5536.
            return (int)_errorInfo.Size - _consumed;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
    /// </summary>
    /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
    /// <param name="offset">The byte offset in buffer at which to begin storing the data read from the current stream.</param>
    /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
    /// <returns>The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.</returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
        CheckDisposed();
        if (!_canRead)
        {
            throw new System.InvalidOperationException(Localization.Messages.STR_MSG_5);
        }

        // Zero is rejected too, so a return of 0 never comes from an empty request.
        if (count <= 0)
        {
            throw new System.ArgumentException(Localization.Messages.STR_MSG_6, Localization.Messages.STR_MSG_7);
        }
        int totalConsumed = 0;

        // Bytes still held from the previous native buffer are served first, before the device is
        // asked for more.
        int bytesAvailable = BytesAvailable();
        if (bytesAvailable > 0)
        {
            // Consume remaining bytes.
            int toCopy = count <= bytesAvailable ? count : bytesAvailable;
            Marshal.Copy(IntPtr.Add(_errorInfo.Data, _consumed), buffer, offset, toCopy);
            _consumed += toCopy;
            totalConsumed += toCopy;
            bytesAvailable -= toCopy;
        }

        // Once the current buffer is exhausted, the next one is fetched in this call even if bytes
        // were already copied. Those new bytes are left for the following call.
        bool fetchNewBufIfNeeded = (bytesAvailable <= 0);
        while (!_eof && fetchNewBufIfNeeded)
        {
            // The previous buffer is handed back to the device before another is requested. The
            // loop repeats while buffers arrive with a status other than VD_ERROR_NONE.
            ReleaseBuffer();
            try
            {
                GetBuffer();

                BufferStatus type = _errorInfo.Status;
                if (type == BufferStatus.VD_ERROR_NONE)
                    fetchNewBufIfNeeded = false; // Even zero buffer.
            }
            catch (ErrorCodeException x)
            {
                // An abort in progress, and the server closing the device set once it has written
                // everything, end the stream quietly, and later reads return 0 instead of throwing.
                // Any other device error propagates to the caller.
                if (x.Kind == ErrorCode.VD_E_ABORTINPROGRESS || x.Kind == ErrorCode.VD_E_CLOSE)
                {
                    fetchNewBufIfNeeded = false;
                    _eof = true; // Canceled or done.
                }
                else
                {
                    throw;
                }
            }
        } // while()

        // The freshly fetched buffer is read only when nothing was copied yet, so one call never
        // mixes bytes from two buffers.
        if (!_eof && totalConsumed == 0)
        {
            // Previous block was empty. Return it.
            bytesAvailable = BytesAvailable();
            if (bytesAvailable > 0)
            {
                // Consume remaining bytes.
                int toCopy = count <= bytesAvailable ? count : bytesAvailable;
                Marshal.Copy(IntPtr.Add(_errorInfo.Data, _consumed), buffer, offset, toCopy);
                _consumed += toCopy;
                totalConsumed += toCopy;
                bytesAvailable -= toCopy;
            }
        }
        // 0 comes back after an abort or the set's close, and also when a fetched buffer with status
        // VD_ERROR_NONE has size zero.
        return totalConsumed;
    }

    /// <summary>
    /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written. Not supported.
    /// </summary>
    /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
    /// <param name="offset">The byte offset in buffer at which to begin copying bytes to the current stream.</param>
    /// <param name="count">The number of bytes to be written to the current stream.</param>
    public override void Write(byte[] buffer, int offset, int count)
    {
        CheckDisposed();
        if (_canRead)
        {
            throw new System.InvalidOperationException(Localization.Messages.STR_MSG_8);
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// When overridden in a derived class, sets the position within the current stream. Not supported.
    /// </summary>
    /// <param name="offset">A byte offset relative to the origin parameter.</param>
    /// <param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new position.</param>
    /// <returns>The new position within the current stream.</returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// When overridden in a derived class, sets the length of the current stream. Not supported.
    /// </summary>
    /// <param name="value">The desired length of the current stream in bytes.</param>
    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Returns a System.String that represents the current System.Object.
    /// </summary>
    /// <returns>A System.String that represents the current System.Object.</returns>
    public override string ToString()
    {
        return _name;
    }

    /// <summary>
    /// Release the VDC device.
    /// </summary>
    /// <param name="disposing">If true then dispose unmanged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // The device is released only once, and only on the Dispose(true) path. The finalizer path
        // leaves it alone. A buffer still held is first completed to the device as aborted.
        if (disposing && !_disposed)
        {
            lock (_thisLock)
            {
                if (_device != null)
                {
                    _completed = true;
                    ReleaseBuffer();
                    // A stand-in that is no COM object holds no COM reference to release.
                    if (Marshal.IsComObject(_device))
                        Marshal.ReleaseComObject(_device);
                    _device = null;
                }
                _disposed = true;
            }
        }
        base.Dispose(disposing);
    }

    private void CheckDisposed()
    {
        // This lock pairs with the one in Dispose, so the check never sees a half-finished
        // disposal.
        lock (_thisLock)
        {
            if (_disposed)
            {
                throw new System.ObjectDisposedException(string.Format(Localization.Messages.STR_MSG_9, _name));
            }
        }
    }

    private void ReleaseBuffer()
    {
        try
        {
            if (_errorInfo != null)
            {
                int completionCode = 0;
                // After RequestFlush, and on Dispose, every buffer released from then on is
                // completed with a non-zero code instead of 0.
                if (_completed)
                {
                    completionCode = 995;
                }
                else if (_errorInfo.Status != BufferStatus.VD_ERROR_NONE && _errorInfo.Status != BufferStatus.VD_ERROR_EOM)
                {
                    // Buffers whose status is neither VD_ERROR_NONE nor VD_ERROR_EOM get a
                    // separate non-zero code. Success and end-of-media buffers report 0.
                    completionCode = 50;
                }
                // The full Size is reported back, whether or not the caller consumed all of it.
                _device.ClearError(_errorInfo, completionCode, _errorInfo.Size, 0);
                // The handle and offset are cleared only after a successful release. If the
                // release throws, the buffer is kept and the next Read tries again.
                _errorInfo = null;
                _consumed = 0;
            }
        }
        catch (System.Runtime.InteropServices.COMException x)
        {
            throw ErrorCodeException.Wrap(x);
        }
    }

    private void GetBuffer()
    {
        try
        {
            // The wait is the timeout given at construction. Device-range COM failures come out as
            // ErrorCodeException, and other COM failures are rethrown unchanged.
            _errorInfo = _device.GetError(_readWriteTimeounMs);
        }
        catch (System.Runtime.InteropServices.COMException x)
        {
            throw ErrorCodeException.Wrap(x);
        }
    }


    /// <summary>
    /// Interrupt any stream operations immediately.
    /// </summary>
    public void RequestFlush()
    {
        CheckDisposed();
        // A GetBuffer call already waiting is not interrupted. Only the completion code for
        // buffers released after this point changes.
        _completed = true;
    }
}
