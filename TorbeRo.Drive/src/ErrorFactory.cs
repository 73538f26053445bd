using System;
using System.ComponentModel;
using TorbeRo.CbfsInterface.Cbfs;

/// <summary>
/// The file-system errors the drive raises; each reaches the driver as its Win32 error code.
/// </summary>
internal static class ErrorFactory
{
    private const int ERROR_FILE_NOT_FOUND = 2;
    private const int ERROR_ACCESS_DENIED = 5;
    private const int ERROR_GEN_FAILURE = 31;
    private const int ERROR_UNEXP_NET_ERR = 59;
    private const int ERROR_FILE_EXISTS = 80;
    private const int ERROR_INVALID_NAME = 123;
    private const int ERROR_DIR_NOT_EMPTY = 145;
    private const int ERROR_ALREADY_EXISTS = 183;
    private const int ERROR_TIMEOUT = 1460;

    /// <summary>
    /// Access denied.
    /// </summary>
    public static Exception AccessDenied()
    {
        return new Win32Exception(ERROR_ACCESS_DENIED);
    }

    /// <summary>
    /// The file is not there.
    /// </summary>
    public static Exception FileNotFound()
    {
        return new Win32Exception(ERROR_FILE_NOT_FOUND);
    }

    /// <summary>
    /// The storage failed on its side.
    /// </summary>
    public static Exception ServerError()
    {
        return new Win32Exception(ERROR_UNEXP_NET_ERR);
    }

    /// <summary>
    /// The storage did not answer in time.
    /// </summary>
    public static Exception Timeout()
    {
        return new Win32Exception(ERROR_TIMEOUT);
    }

    /// <summary>
    /// The name is not valid for the storage.
    /// </summary>
    public static Exception InvalidName()
    {
        return new Win32Exception(ERROR_INVALID_NAME);
    }

    /// <summary>
    /// The folder is not empty.
    /// </summary>
    public static Exception FolderNotEmpty()
    {
        return new Win32Exception(ERROR_DIR_NOT_EMPTY);
    }

    public static Exception ItemAlreadyExists()
    {
        return new Win32Exception(ERROR_ALREADY_EXISTS);
    }

    public static Exception FileAlreadyExists()
    {
        return new Win32Exception(ERROR_FILE_EXISTS);
    }

    /// <summary>
    /// A request to the storage did not complete.
    /// </summary>
    public static Exception RequestFailed()
    {
        return new Win32Exception(ERROR_GEN_FAILURE);
    }
}

/// <summary>
/// Wraps an error that has no file-system error of its own; the drive's host converts the inner one.
/// </summary>
internal static class UnconvertedError
{
    public static Exception Wrap(Exception error)
    {
        return new NotConvertedException(error);
    }
}
