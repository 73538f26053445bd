using System;
using System.ComponentModel;
using System.Security.Permissions;

/// <summary>
/// Texts of the I/O error helper. Its keys are hidden strings, so the text is the key itself,
/// with the arguments filled in.
/// </summary>
internal static class Localizer
{
    public static string GetString(string key)
    {
        return key;
    }

    public static string GetString(string key, params object[] args)
    {
        return string.Format(key, args);
    }
}

/// <summary>
/// Win32 error codes as HRESULTs and texts.
/// </summary>
internal static class ErrorCodeHelper
{
    /// <summary>
    /// The HRESULT of a Win32 error: facility 7 (Win32) with the failure bit set.
    /// </summary>
    public static int MakeHResult(int errorCode)
    {
        return unchecked((int)0x80070000 | (errorCode & 0xFFFF));
    }

    public static string GetErrorMessage(int errorCode)
    {
        return new Win32Exception(errorCode).Message;
    }
}

/// <summary>
/// A demand for access to paths, as a FileIOPermission makes it.
/// </summary>
internal class PathAccessDemand
{
    private readonly FileIOPermission permission;

    public PathAccessDemand(FileIOPermissionAccess access, string[] paths, bool checkForDuplicates, bool needFullPath)
    {
        this.permission = new FileIOPermission(access, paths);
    }

    public void Demand()
    {
        this.permission.Demand();
    }
}
