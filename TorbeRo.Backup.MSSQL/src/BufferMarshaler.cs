using System;
using System.Runtime.InteropServices;

/// <summary>
/// The type to support interoperability between unmanaged and mnaged code.
/// </summary>
public class BufferMarshaler : ICustomMarshaler
{
    /// <summary>
    /// One shared instance is handed to the interop layer for every call. It keeps no per-call
    /// state, so a single instance serves all calls.
    /// </summary>
    private static BufferMarshaler _marshaler; // We use Singleton.
    /// <summary>
    /// Support interoperability betweek unmanaged code and managed code.
    /// </summary>
    /// <param name="s">Not used by the function.</param>
    /// <returns>Interface for the managed data.</returns>
    public static ICustomMarshaler GetInstance(string s)
    {
        // Creation is lazy and unlocked. Two racing first calls may each create an instance, and
        // either one behaves the same because the type has no instance fields.
        if (_marshaler == null)
            _marshaler = new BufferMarshaler();

        return _marshaler;
    }
    /// <summary>
    /// Destroy managed data allocated for a native data.
    /// </summary>
    /// <param name="pManagedObj">Pointer to the managed data allocated for an unmanaged data.</param>
    public void CleanUpManagedData(object pManagedObj)
    {
    }
    /// <summary>
    /// Destroy unmanaged data allocated for a managed data.
    /// </summary>
    /// <param name="pNativeObj">Pointer to the unmanaged data allocated for a managed data.</param>
    public void CleanUpNativeData(IntPtr pNativeObj)
    {
    }
    /// <summary>
    /// Return size of native data.
    /// </summary>
    /// <returns>	Type: System.Int32. The size that is (the number of bytes needed in memory) of the native data, or -1 if the objects are of variable sizes.</returns>
    public int GetNativeDataSize()
    {
        // This is the fixed size of the header structure itself, not of the data block it points
        // to.
        return System.Runtime.InteropServices.Marshal.SizeOf(typeof(BufferHeader));
    }
    /// <summary>
    /// Convert managed data to unmanaged data.
    /// </summary>
    /// <param name="pManagedObj">pManagedObj is an instance of BufferHandle.</param>
    /// <returns>Pointer to an unmanaged block of memory.</returns>
    public IntPtr MarshalManagedToNative(object pManagedObj)
    {
        // The native pointer the handle was built from is returned as is, so the native side gets
        // back the same header it produced.
        return ((BufferHandle)pManagedObj).Pointer;
    }
    /// <summary>
    /// Convert unmanaged data to managed data.
    /// </summary>
    /// <param name="pNativeData">Pointer to BufferHeader structure allocated in unmanaged memory.</param>
    /// <returns>BufferHandle object that is constructed based on data encapsulated in buffer pNativeData.</returns>
    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        // A zero pointer ends in ArgumentNullException, thrown by the BufferHandle constructor.
        return new BufferHandle(pNativeData);
    }
}
