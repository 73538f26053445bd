using System;
using log4net;

/// <summary>
/// The S3 client's log: a static facade over the program's log, AppLogger "TorbeRo.S3Client". The numbered
/// members are the log4net overloads by argument count: 2 = (format, params object[]) or
/// (message, exception), 3 = three format arguments or (message), 4 = two format arguments,
/// 5 = one format argument.
/// </summary>
internal static class LogFacade
{
    /// <summary>
    /// One logger serves the whole client, looked up once when the class is first used.
    /// </summary>
    private static readonly ILog Log = AppLogger.GetLogger("TorbeRo.S3Client");

    public static bool IsInfoEnabled
    {
        get { return Log.IsInfoEnabled; }
    }

    public static bool IsDebugEnabled()
    {
        return Log.IsDebugEnabled;
    }

    /// <summary>
    /// A message passed as an object is logged as it is, not as a format, so any braces in it are
    /// kept.
    /// </summary>
    public static void Debug3(object message) { Log.Debug(message); }
    public static void DebugFormat3(string format, object arg0, object arg1, object arg2) { Log.DebugFormat(format, arg0, arg1, arg2); }
    public static void DebugFormat4(string format, object arg0, object arg1) { Log.DebugFormat(format, arg0, arg1); }
    /// <summary>
    /// For example, DebugFormat5("Read {0} bytes", 512) writes "Read 512 bytes" when debug is
    /// enabled.
    /// </summary>
    public static void DebugFormat5(string format, object arg0) { Log.DebugFormat(format, arg0); }

    public static void Info3(object message) { Log.Info(message); }
    /// <summary>
    /// A single object array passed as args becomes the argument list, not one argument.
    /// </summary>
    public static void InfoFormat2(string format, params object[] args) { Log.InfoFormat(format, args); }
    public static void InfoFormat3(string format, object arg0, object arg1, object arg2) { Log.InfoFormat(format, arg0, arg1, arg2); }
    public static void InfoFormat4(string format, object arg0, object arg1) { Log.InfoFormat(format, arg0, arg1); }
    public static void InfoFormat5(string format, object arg0) { Log.InfoFormat(format, arg0); }

    /// <summary>
    /// The exception's details are logged along with the message.
    /// </summary>
    public static void Warn2(object message, Exception exception) { Log.Warn(message, exception); }
    public static void Warn3(object message) { Log.Warn(message); }
    public static void WarnFormat2(string format, params object[] args) { Log.WarnFormat(format, args); }
    public static void WarnFormat3(string format, object arg0, object arg1, object arg2) { Log.WarnFormat(format, arg0, arg1, arg2); }
    public static void WarnFormat4(string format, object arg0, object arg1) { Log.WarnFormat(format, arg0, arg1); }
    public static void WarnFormat5(string format, object arg0) { Log.WarnFormat(format, arg0); }

    public static void Error2(object message, Exception exception) { Log.Error(message, exception); }
    public static void Error3(object message) { Log.Error(message); }
    public static void ErrorFormat4(string format, object arg0, object arg1) { Log.ErrorFormat(format, arg0, arg1); }
    public static void ErrorFormat5(string format, object arg0) { Log.ErrorFormat(format, arg0); }
}
