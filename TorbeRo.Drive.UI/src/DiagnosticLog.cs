using System;
using System.IO;
using System.Text;
using App.Text;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using AppPaths2 = AppLogger;
using TrialState = TrialInfo;

/// <summary>
/// Builds the support archive and forwards log calls to one named logger.
/// </summary>
static class DiagnosticLog
{
    static readonly AppPaths2 _log = AppPaths2.GetLogger(StringTable.GetText126());

    /// <summary>
    /// Replaces fileName with a zip holding the log files, data and settings files that exist, plus
    /// a freshly written diagnostic info file.
    /// </summary>
    internal static bool CreateSupportArchive(string fileName)
    {
        // Buffered entries are flushed first, so the copied log file contains them.
        AppPaths2.FlushMemoryEvents();

        // Any old archive is deleted so the zip is created from scratch.
        if (File.Exists(fileName))
            File.Delete(fileName);

        var files = new System.Collections.Generic.List<string>();

        // Each file, and its variant with the same extra suffix, is added only if it exists.
        if (File.Exists(AppPaths2.LogFilePath))
            files.Add(AppPaths2.LogFilePath);
        if (File.Exists(AppPaths2.LogFilePath + StringTable.GetText115()))
            files.Add(AppPaths2.LogFilePath + StringTable.GetText115());

        if (File.Exists(AppPaths.DataFolderPath))
            files.Add(AppPaths.DataFolderPath);
        if (File.Exists(AppPaths.DataFolderPath + StringTable.GetText115()))
            files.Add(AppPaths.DataFolderPath + StringTable.GetText115());

        if (File.Exists(AppInfo.AccountsFilePath()))
            files.Add(AppInfo.AccountsFilePath());
        if (File.Exists(AppInfo.DrivesFilePath()))
            files.Add(AppInfo.DrivesFilePath());

        // The info file is written next to the log file, so that folder is created if it is
        // missing.
        var dir = new FileInfo(AppPaths2.LogFilePath).Directory;

        if (!Directory.Exists(dir.FullName))
            Directory.CreateDirectory(dir.FullName);

        var instlogPath = Path.Combine(dir.FullName, StringTable.GetText116());
        // Overwrites any previous info file instead of appending to it.
        var instLog = new StreamWriter(instlogPath, false);
        var buf = new StringBuilder(AppPaths2.GetDiagnosticInfo(false));
        buf.AppendLine();
        buf.AppendLine(StringTable.GetText117());
        buf.AppendFormat(StringTable.GetText118(), LicenseInfo.f());
        buf.AppendLine();

        // A licensed install reports the user's e-mail. Otherwise the trial state is reported,
        // with the start date for trial and extended trial.
        if (LicenseInfo.A())
        {
            buf.AppendFormat(StringTable.GetText119(), TorbeRo.Drive.Options.LicenseSettings.Instance.UserEmail);
            buf.AppendLine();
        }
        else
        {
            switch (LicenseInfo.C())
            {
                case TrialState.Trial:
                    buf.AppendLine(StringTable.GetText120());
                    buf.AppendFormat(StringTable.GetText121(), TorbeRo.Drive.Options.LicenseSettings.Instance.TrialStartDate);
                    buf.AppendLine();
                    break;
                case TrialState.Expired:
                    buf.AppendLine(StringTable.GetText122());
                    break;
                case TrialState.ExtendedTrial:
                    buf.AppendLine(StringTable.GetText123());
                    buf.AppendFormat(StringTable.GetText121(), TorbeRo.Drive.Options.LicenseSettings.Instance.TrialStartDate);
                    buf.AppendLine();
                    break;
                case TrialState.NotStarted:
                    buf.AppendLine(StringTable.GetText124());
                    break;
                case TrialState.Unknown:
                    buf.AppendLine(StringTable.GetText125());
                    break;
            }
        }

        instLog.Write(buf.ToString());
        instLog.Close();

        // The info file is always included, so the archive gets at least one entry.
        files.Add(instlogPath);

        if (files.Count > 0)
        {
            var zipFile = ZipFile.Create(fileName);
            zipFile.BeginUpdate();
            // Entries are stored by file name only. Two files with the same name from different
            // folders get the same entry name.
            zipFile.NameTransform = new FileNameTransform();

            foreach (var item in files)
            {
                zipFile.Add(item, item);
            }

            zipFile.CommitUpdate();
            zipFile.Close();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Drops directory parts from zip entry names.
    /// </summary>
    private class FileNameTransform : INameTransform
    {
        public string TransformDirectory(string name)
        {
            return TransformFile(name);
        }

        public string TransformFile(string name)
        {
            return Path.GetFileName(name);
        }
    }

    #region												-	Public static methods	-

    #region													*	Debug	*

    /// <summary>
    /// Every method below passes its message, format, arguments and provider unchanged to the one
    /// logger created at class load.
    /// </summary>
    public static void LogDebug(object message)
    {
        _log.Debug(message);
    }

    public static void LogDebug(object message, Exception exception)
    {
        _log.Debug(message, exception);
    }

    public static void LogDebug(string format, params object[] args)
    {
        _log.DebugFormat(format, args);
    }

    public static void LogDebug(string format, object arg0)
    {
        _log.DebugFormat(format, arg0);
    }

    public static void LogDebug(string format, object arg0, object arg1)
    {
        _log.DebugFormat(format, arg0, arg1);
    }

    public static void LogDebug(string format, object arg0, object arg1, object arg2)
    {
        _log.DebugFormat(format, arg0, arg1, arg2);
    }

    public static void LogDebug(IFormatProvider provider, string format, params object[] args)
    {
        _log.DebugFormat(provider, format, args);
    }

    #endregion
    #region													*	Info	*

    public static void LogInfo(object message)
    {
        _log.Info(message);
    }

    public static void LogInfo(object message, Exception exception)
    {
        _log.Info(message, exception);
    }

    public static void LogInfo(string format, params object[] args)
    {
        _log.InfoFormat(format, args);
    }

    public static void LogInfo(string format, object arg0)
    {
        _log.InfoFormat(format, arg0);
    }

    public static void LogInfo(string format, object arg0, object arg1)
    {
        _log.InfoFormat(format, arg0, arg1);
    }

    public static void LogInfo(string format, object arg0, object arg1, object arg2)
    {
        _log.InfoFormat(format, arg0, arg1, arg2);
    }

    public static void LogInfo(IFormatProvider provider, string format, params object[] args)
    {
        _log.InfoFormat(provider, format, args);
    }

    #endregion
    #region													*	Warn	*

    public static void LogWarn(object message)
    {
        _log.Warn(message);
    }

    public static void LogWarn(object message, Exception exception)
    {
        _log.Warn(message, exception);
    }

    public static void LogWarn(string format, params object[] args)
    {
        _log.WarnFormat(format, args);
    }

    public static void LogWarn(string format, object arg0)
    {
        _log.WarnFormat(format, arg0);
    }

    public static void LogWarn(string format, object arg0, object arg1)
    {
        _log.WarnFormat(format, arg0, arg1);
    }

    public static void LogWarn(string format, object arg0, object arg1, object arg2)
    {
        _log.WarnFormat(format, arg0, arg1, arg2);
    }

    public static void LogWarn(IFormatProvider provider, string format, params object[] args)
    {
        _log.WarnFormat(provider, format, args);
    }

    #endregion
    #region													*	Error	*

    public static void LogError(object message)
    {
        _log.Error(message);
    }

    public static void LogError(object message, Exception exception)
    {
        _log.Error(message, exception);
    }

    public static void LogError(string format, params object[] args)
    {
        _log.ErrorFormat(format, args);
    }

    public static void LogError(string format, object arg0)
    {
        _log.ErrorFormat(format, arg0);
    }

    public static void LogError(string format, object arg0, object arg1)
    {
        _log.ErrorFormat(format, arg0, arg1);
    }

    public static void LogError(string format, object arg0, object arg1, object arg2)
    {
        _log.ErrorFormat(format, arg0, arg1, arg2);
    }

    public static void LogError(IFormatProvider provider, string format, params object[] args)
    {
        _log.ErrorFormat(provider, format, args);
    }

    #endregion
    #region													*	Fatal	*

    public static void LogFatal(object message)
    {
        _log.Fatal(message);
    }

    public static void LogFatal(object message, Exception exception)
    {
        _log.Fatal(message, exception);
    }

    public static void LogFatal(string format, params object[] args)
    {
        _log.FatalFormat(format, args);
    }

    public static void LogFatal(string format, object arg0)
    {
        _log.FatalFormat(format, arg0);
    }

    public static void LogFatal(string format, object arg0, object arg1)
    {
        _log.FatalFormat(format, arg0, arg1);
    }

    public static void LogFatal(string format, object arg0, object arg1, object arg2)
    {
        _log.FatalFormat(format, arg0, arg1, arg2);
    }

    public static void LogFatal(IFormatProvider provider, string format, params object[] args)
    {
        _log.FatalFormat(provider, format, args);
    }

    #endregion
    #region													*	Logging	*

    /// <summary>
    /// Callers can check these before building a costly message.
    /// </summary>
    public static bool IsDebugEnabled { get { return _log.IsDebugEnabled; } }
    public static bool IsInfoEnabled { get { return _log.IsInfoEnabled; } }
    public static bool IsWarnEnabled { get { return _log.IsWarnEnabled; } }
    public static bool IsErrorEnabled { get { return _log.IsErrorEnabled; } }
    public static bool IsFatalEnabled { get { return _log.IsFatalEnabled; } }
    #endregion
    #endregion
}
