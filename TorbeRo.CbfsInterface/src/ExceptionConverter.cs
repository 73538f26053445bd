using System;
using System.ComponentModel;
using System.IO;
using CallbackFS;
using TorbeRo.CbfsInterface.Cbfs;
using TorbeRo.CbfsInterface.Cbfs.Win32;

/// <summary>
/// Turns an exception from the drive into the driver error that the caller of the file system sees.
/// A NotConvertedException is converted from its inner exception.
/// </summary>
internal static class ExceptionConverter
{
    public static ECBFSError Convert(Exception ex)
    {
        if (ex is NotConvertedException && ex.InnerException != null)
        {
            return Convert(ex.InnerException);
        }
        ECBFSError error = ex as ECBFSError;
        return error ?? new ECBFSError(GetErrorCode(ex), ex.Message);
    }

    private static uint GetErrorCode(Exception ex)
    {
        if (ex is FileNotFoundException) return Error.ERROR_FILE_NOT_FOUND;
        if (ex is DirectoryNotFoundException) return Error.ERROR_PATH_NOT_FOUND;
        if (ex is UnauthorizedAccessException) return Error.ERROR_ACCESS_DENIED;
        if (ex is Win32Exception) return (uint)((Win32Exception)ex).NativeErrorCode;
        // An HRESULT of the Win32 facility carries the Win32 error in its low word.
        if (((uint)ex.HResult & 0xFFFF0000u) == 0x80070000u) return (uint)ex.HResult & 0xFFFFu;
        if (ex is NotImplementedException) return Error.ERROR_CALL_NOT_IMPLEMENTED;
        if (ex is NotSupportedException) return Error.ERROR_NOT_SUPPORTED;
        if (ex is TimeoutException) return Error.WAIT_TIMEOUT;
        if (ex is OperationCanceledException) return Error.ERROR_OPERATION_ABORTED;
        if (ex is ArgumentException) return Error.ERROR_INVALID_PARAMETER;
        return Error.ERROR_GEN_FAILURE;
    }
}

/// <summary>
/// Driver errors that the host raises itself.
/// </summary>
internal static class CbfsErrors
{
    public static ECBFSError OpenFailed()
    {
        return new ECBFSError(Error.ERROR_OPEN_FAILED);
    }
}
