/*
 * Turns I/O failures into .NET exceptions with localized messages. Most members just throw one
 * fixed exception. ThrowLastIoError and ThrowLastIoErrorWithoutPath read the last Win32 error
 * code, and ThrowPathIoError and ThrowIoErrorForCode map a code to a specific exception type.
 * Before a path goes into a message it passes through NormalizePath, which keeps the path whole
 * only when it is relative or the caller may discover it, and shortens it otherwise.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

internal static class IoErrorHelper
{
  internal const int AccessDeniedError = 5;
  internal const int FileNotFoundError = 2;
  internal const int InvalidParameterError = 87;
  internal const int PathNotFoundError = 3;
  internal static void ThrowEndOfStream()
  {
    throw new EndOfStreamException(Localizer.GetString(Strings.Messages.Sa()));
  }

  internal static void ThrowInvalidArgument()
  {
    throw new ArgumentException(Localizer.GetString(Strings.Messages.SB()));
  }

  internal static void ThrowInvalidArgumentValue()
  {
    throw new ArgumentException(Localizer.GetString(Strings.Messages.Sb()));
  }

  internal static void ThrowDisposed()
  {
    throw new ObjectDisposedException((string) null, Localizer.GetString(Strings.Messages.SC()));
  }

  /// <summary>
  /// Null, empty, one-character and relative paths come back unchanged unless isInvalidPath is set.
  /// A full path is kept only when a PathDiscovery demand succeeds. Otherwise a path ending in a
  /// separator becomes a fixed localized string, and any other path is reduced to
  /// ModulePaths.GetFileName, so "C:\data\a.txt" comes back as "a.txt".
  /// </summary>
  internal static string NormalizePath(string path, bool isInvalidPath)
  {
    if (!string.IsNullOrEmpty(path))
    {
      bool isFullPath = false;
      if (path.Length < 2)
        return path;
      // A path counts as full when it starts with two separators or when its second character is
      // the volume separator, as in "C:".
      if (ModulePaths.IsDirectorySeparator(path[0]) && ModulePaths.IsDirectorySeparator(path[1]))
        isFullPath = true;
      else if (path[1] == Path.VolumeSeparatorChar)
        isFullPath = true;
      if (!isFullPath && !isInvalidPath)
        return path;
      bool canDiscover = false;
      // ArgumentException, NotSupportedException and SecurityException from the demand are
      // swallowed and leave canDiscover false, so a failed check shortens the path instead of
      // throwing. When isInvalidPath is set, the demand is skipped entirely.
      try
      {
        if (!isInvalidPath)
        {
          PathAccessDemand demand = new PathAccessDemand(FileIOPermissionAccess.PathDiscovery, new string[1] { path }, false, false);
          demand.Demand();
          canDiscover = true;
        }
      }
      catch (ArgumentException ex)
      {
      }
      catch (NotSupportedException ex)
      {
      }
      catch (SecurityException ex)
      {
      }
      if (canDiscover)
        return path;
      if (ModulePaths.IsDirectorySeparator(path[checked (path.Length - 1)]))
      {
        path = Localizer.GetString(Strings.Messages.Sc());
        return path;
      }
      path = ModulePaths.GetFileName(path);
    }
    return path;
  }

  internal static void ThrowNotSupported()
  {
    throw new NotSupportedException(Localizer.GetString(Strings.Messages.SD()));
  }

  internal static void ThrowDisposedHandle()
  {
    throw new ObjectDisposedException((string) null, Localizer.GetString(Strings.Messages.Sd()));
  }

  internal static void ThrowUnsupportedMode()
  {
    throw new NotSupportedException(Localizer.GetString(Strings.Messages.SE()));
  }

  internal static void ThrowUnsupportedSeek()
  {
    throw new NotSupportedException(Localizer.GetString(Strings.Messages.Se()));
  }

  internal static void ThrowDisposedStream()
  {
    throw new ObjectDisposedException((string) null, Localizer.GetString(Strings.Messages.SF()));
  }

  internal static void ThrowLastIoError(string path)
  {
    // Reads the code left by the most recent P/Invoke call marked SetLastError, so this must run
    // before any other such call.
    int lastWin32Error = Marshal.GetLastWin32Error();
    IoErrorHelper.ThrowPathIoError(path, lastWin32Error);
  }

  internal static void ThrowPathIoError(string path, int errorCode)
  {
    // Codes 3 and 15 both become DriveNotFoundException here, with the path inserted as given
    // rather than normalized. Through this method, code 3 therefore never reaches the
    // DirectoryNotFoundException branch.
    if (errorCode == 3 || errorCode == 15)
      throw new DriveNotFoundException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.Sf()), (object) path));
    IoErrorHelper.ThrowIoErrorForCode(errorCode, path);
  }

  internal static void ThrowLastIoErrorWithoutPath()
  {
    IoErrorHelper.ThrowIoErrorForCode(Marshal.GetLastWin32Error(), string.Empty);
  }

  internal static void ThrowIoErrorForCode(int errorCode, string path)
  {
    // Codes 123 and 161 mark the path itself as invalid. NormalizePath then skips the permission
    // demand and shortens the path even when it is relative.
    bool isInvalidPath = errorCode == 123 || errorCode == 161;
    string str = IoErrorHelper.NormalizePath(path, isInvalidPath);
    switch (errorCode)
    {
      case 2:
        // An empty normalized path, as from ThrowLastIoErrorWithoutPath, selects the message
        // without a path; the cases below follow the same pattern.
        if (str.Length == 0)
          throw new FileNotFoundException(Localizer.GetString(Strings.Messages.Sh()));
        throw new FileNotFoundException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.SI()), (object) str), str);
      case 3:
        if (str.Length == 0)
          throw new DirectoryNotFoundException(Localizer.GetString(Strings.Messages.Si()));
        throw new DirectoryNotFoundException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.qS()), (object) str));
      case 5:
        if (str.Length == 0)
          throw new UnauthorizedAccessException(Localizer.GetString(Strings.Messages.qv()));
        throw new UnauthorizedAccessException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.qM()), (object) str));
      case 15:
        throw new DriveNotFoundException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.Sf()), (object) str));
      case 32:
        if (str.Length == 0)
          throw new IOException(Localizer.GetString(Strings.Messages.SG()), ErrorCodeHelper.MakeHResult(errorCode));
        throw new IOException(Localizer.GetString(Strings.Messages.Sg(), (object) str), ErrorCodeHelper.MakeHResult(errorCode));
      case 80:
        if (str.Length != 0)
          throw new IOException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Localizer.GetString(Strings.Messages.SH()), (object) str), ErrorCodeHelper.MakeHResult(errorCode));
        // For codes 80 and 183 with no path, the switch breaks out and the generic IOException at
        // the end is thrown instead.
        break;
      case 87:
        throw new IOException(ErrorCodeHelper.GetErrorMessage(errorCode), ErrorCodeHelper.MakeHResult(errorCode));
      case 183:
        if (str.Length != 0)
          throw new IOException(Localizer.GetString(Strings.Messages.SJ(), (object) str), ErrorCodeHelper.MakeHResult(errorCode));
        break;
      case 206:
        throw new PathTooLongException(Localizer.GetString(Strings.Messages.qO()));
      case 995:
        throw new OperationCanceledException();
    }
    // Codes without a case end here, as do 80 and 183 with an empty path. The message comes from
    // ErrorCodeHelper.GetErrorMessage and the HResult from ErrorCodeHelper.MakeHResult.
    throw new IOException(ErrorCodeHelper.GetErrorMessage(errorCode), ErrorCodeHelper.MakeHResult(errorCode));
  }

  internal static void ThrowUnsupportedAccess()
  {
    throw new NotSupportedException(Localizer.GetString(Strings.Messages.Sj()));
  }

  internal static void ThrowDisposedFile()
  {
    throw new ObjectDisposedException((string) null, Localizer.GetString(Strings.Messages.SK()));
  }

  internal static void ThrowInvalidHandle()
  {
    throw new ArgumentException(Localizer.GetString(Strings.Messages.Sk()));
  }
}
