using System;
using System.Runtime.InteropServices;

/// <summary>
/// The COM interface of the server's device set that SqlDmoWrapper creates. The methods stand in
/// vtable order, the order SqlDmoWrapper forwards them in.
/// </summary>
[ComImport]
[Guid(SqlDmoGuids.SqlServerInterfaceId)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ISqlDmoServer
{
    void Connect([MarshalAs(UnmanagedType.LPWStr)] string property, ref CommandParameters device);
    CommandParameters GetDatabaseAt(int timeout);
    [return: MarshalAs(UnmanagedType.Interface)]
    BufferReader GetDatabaseNamed([MarshalAs(UnmanagedType.LPWStr)] string deviceName);
    void Disconnect();
    void Refresh();
    void DeleteDatabase([MarshalAs(UnmanagedType.LPWStr)] string name);
    void Invoke(IntPtr pSwitch, out IntPtr ppOrigin);
    void Subscribe(uint InstanceId, IntPtr pPipe);
    void ConnectWithLogin([MarshalAs(UnmanagedType.LPWStr)] string deviceName, [MarshalAs(UnmanagedType.LPWStr)] string templateDeviceName, ref CommandParameters device);
    void LoginWithCredentials([MarshalAs(UnmanagedType.LPWStr)] string deviceName, [MarshalAs(UnmanagedType.LPWStr)] string templateDeviceName);
}

/// <summary>
/// What BufferedComStream.Open opens a device from.
/// </summary>
public interface BufferSource
{
    BufferReader GetDatabaseNamed(string deviceName);
}

/// <summary>
/// One virtual device of the set: GetError waits for the server's next buffer, ClearError hands it
/// back with a completion code. Buffers cross as native headers through BufferMarshaler.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface BufferReader
{
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(BufferMarshaler))]
    BufferHandle GetError(int timeout);
    void ClearError([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(BufferMarshaler))] BufferHandle buffer,
        int completionCode, uint bytesTransferred, ulong position);
}

/// <summary>
/// The device set's configuration, passed by reference when the set is created.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CommandParameters
{
    public uint m_nStripesCount;
    public RequestMode m_nBackupType;
}

public enum RequestMode
{
    Full
}

/// <summary>
/// The native header of one buffer, as BufferHandle reads it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct BufferHeader
{
    public BufferStatus type;
    public uint vssError;
    public ulong offset;
    public IntPtr extra;
}

public enum BufferStatus
{
    VD_ERROR_NONE = 0,
    VD_ERROR_EOM = 1
}

/// <summary>
/// The device's failure codes: HRESULTs whose upper 16 bits are 0x8077 (see ErrorCodeException.Wrap).
/// </summary>
public enum ErrorCode
{
    VD_E_NOTSUPPORTED = unchecked((int)0x80770001),
    VD_E_MEMORY = unchecked((int)0x80770002),
    VD_E_UNEXPECTED = unchecked((int)0x80770003),
    VD_E_PROTOCOL = unchecked((int)0x80770004),
    VD_E_INVALID = unchecked((int)0x80770005),
    VD_E_TIMEOUT = unchecked((int)0x80770006),
    VD_E_BUSY = unchecked((int)0x80770007),
    VD_E_CLOSE = unchecked((int)0x80770008),
    VD_E_FILE_UNEXPECTED_SIZE = unchecked((int)0x80770009),
    VD_E_IO = unchecked((int)0x8077000A),
    VD_E_NETWORK_BUFFER_SIZE_INVALID = unchecked((int)0x8077000B),
    VD_E_ABORTINPROGRESS = unchecked((int)0x8077000C),
    VD_E_NETWORK_FAILURE = unchecked((int)0x8077000D)
}
