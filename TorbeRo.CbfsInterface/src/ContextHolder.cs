using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Keeps an object for the driver between callbacks: Backup gives the pointer the driver stores,
/// Restore finds the holder from it again, and Dispose releases the pointer.
/// </summary>
internal class ContextHolder : IDisposable
{
    private readonly object content;
    private GCHandle handle;

    public ContextHolder(object content)
    {
        this.content = content;
    }

    public object GetContent()
    {
        return content;
    }

    public IntPtr Backup()
    {
        if (!handle.IsAllocated)
        {
            handle = GCHandle.Alloc(this);
        }
        return GCHandle.ToIntPtr(handle);
    }

    /// <summary>
    /// Returns null for a zero pointer, that is when nothing was stored.
    /// </summary>
    public static ContextHolder Restore(IntPtr pointer)
    {
        return pointer == IntPtr.Zero ? null : (ContextHolder)GCHandle.FromIntPtr(pointer).Target;
    }

    public void Dispose()
    {
        if (handle.IsAllocated)
        {
            handle.Free();
        }
    }
}

/// <summary>
/// The context of an open file, shared by all its handles; it starts with one handle.
/// </summary>
internal class HandleContext : ContextHolder
{
    private int openCount = 1;

    public HandleContext(object content) : base(content)
    {
    }

    public int GetOpenCount()
    {
        return openCount;
    }

    public void AddHandle()
    {
        Interlocked.Increment(ref openCount);
    }

    /// <summary>
    /// Returns the handles still open.
    /// </summary>
    public int ReleaseHandle()
    {
        return Interlocked.Decrement(ref openCount);
    }
}
