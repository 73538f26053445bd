/*
 * Imports a COM interface by its GUID and uses it through IUnknown; its methods read, seek, size,
 * link and chain native collections, and Create takes an INativeHandle.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
interface INativeCollection
{
    /// <summary>
    /// Under PreserveSig each method returns its HRESULT as an int instead of throwing, so callers
    /// must check the value.
    /// </summary>
    [PreserveSig]
    int Read(uint index, IntPtr buffer, uint size);

    [PreserveSig]
    int ReadInto(uint index, IntPtr buffer, ref uint size);

    [PreserveSig]
    int Close();

    [PreserveSig]
    int Seek(IntPtr position, ref uint size, uint flags);

    [PreserveSig]
    int Create(object first, object second, INativeHandle handle, [MarshalAs(UnmanagedType.LPWStr)] string name, long size, int mode, uint flags, out int result);

    [PreserveSig]
    int GetInfo(out uint info, out int status);

    [PreserveSig]
    int GetSize(out uint low, out uint high);

    [PreserveSig]
    int Link(INativeCollection collection, uint flags);

    [PreserveSig]
    int Next(out INativeCollection next);
}
