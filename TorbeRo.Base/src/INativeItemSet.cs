/*
 * COM interface whose Enumerate yields handle and collection pairs; its three methods return raw
 * HRESULT codes.
 */
using System.Runtime.InteropServices;

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
interface INativeItemSet
{
    [PreserveSig]
    int Enumerate(out INativeHandle handle, out INativeCollection collection, uint count);

    [PreserveSig]
    int Reset();

    [PreserveSig]
    int Clone(out INativeItemSet clone);
}
