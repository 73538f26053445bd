using System;
using System.Runtime.InteropServices;

using System.Security;

/// <summary>
/// Managed wrapper over a native buffer header.
/// </summary>
public class BufferHandle
{
    private IntPtr _ptr;
    private BufferHeader _error;

    /// <summary>
    /// Main constructor
    /// </summary>
    /// <param name="ptr">Pointer to the native buffer header.</param>
    public BufferHandle(IntPtr ptr)
    {
        // A zero pointer is rejected so every handle refers to a real header. The marshaler relies
        // on this when it wraps native pointers.
        if (ptr == System.IntPtr.Zero)
            throw new System.ArgumentNullException(Localization.Messages.STR_MSG_10);
        _ptr = ptr;
        // The header is copied once here, so Status, Size, Token and Data show that snapshot and
        // do not follow later changes on the native side.
        _error = (BufferHeader)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(BufferHeader));
    }
    /// <summary>
    /// Get the buffer status.
    /// </summary>
    public BufferStatus Status { get { return _error.type; } }
    /// <summary>
    /// Get the number of bytes in the buffer.
    /// </summary>
    public uint Size { get { return _error.vssError; } }
    /// <summary>
    /// Get the buffer token.
    /// </summary>
    public ulong Token { get { return _error.offset; } }
    /// <summary>
    /// Get pointer to the buffer data.
    /// </summary>
    public IntPtr Data { get { return _error.extra; } }
    /// <summary>
    /// Get pointer to the native object.
    /// </summary>
    public IntPtr Pointer { get { return _ptr; } }
}
