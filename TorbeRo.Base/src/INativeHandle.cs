/*
 * COM interface that works with INativeCollection through Attach and Detach; without PreserveSig,
 * a failing HRESULT from any method is raised as an exception.
 */
using System.Runtime.InteropServices;

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7c23ff90-33af-11d3-95da-00a024a85b51")]
interface INativeHandle
{
    void Attach(INativeCollection collection);
    void Detach(out INativeCollection collection);
    void Open([MarshalAs(UnmanagedType.LPWStr)] string name, int mode, uint flags, uint reserved);
    void Probe([MarshalAs(UnmanagedType.LPWStr)] string name, out int result, ref uint size, uint flags);
    void Count(out int count, ref uint size);
}
