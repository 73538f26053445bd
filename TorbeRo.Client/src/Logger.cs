using System;
using System.Linq;
using log4net;

/// <summary>
/// The client library's log: a static facade over the program's log, AppLogger "TorbeRo.Client".
/// The one letter members are the names some files call the levels by: A = Info, a = Debug,
/// b = Warn, B = Error, C = Fatal.
/// </summary>
public static class Logger
{
    private static readonly ILog Log = AppLogger.GetLogger("TorbeRo.Client");

    private static string Format(string format, object[] args)
    {
        return Logger2.Format(format, args);
    }

    /// <summary>
    /// True when informational lines are written.
    /// </summary>
    public static bool InfoEnabled { get { return Log.IsInfoEnabled; } }

    public static void Trace(object message) { Log.Debug(message); }
    public static void Trace(string format, params object[] args) { if (Log.IsDebugEnabled) Log.Debug(Format(format, args)); }
    public static void Debug(object message) { Log.Debug(message); }
    public static void Debug(string format, params object[] args) { if (Log.IsDebugEnabled) Log.Debug(Format(format, args)); }
    public static void Debug(string message, Exception ex) { Log.Debug(message, ex); }
    public static void Info(object message) { Log.Info(message); }
    public static void Info(string format, params object[] args) { if (Log.IsInfoEnabled) Log.Info(Format(format, args)); }
    public static void Info(string message, Exception ex) { Log.Info(message, ex); }
    public static void Warn(object message) { Log.Warn(message); }
    public static void Warn(string format, params object[] args) { Log.Warn(Format(format, args)); }
    public static void Warn(string message, Exception ex) { Log.Warn(message, ex); }
    public static void Warn(object message, Exception ex) { Log.Warn(message, ex); }
    public static void Warning(string format, params object[] args) { Warn(format, args); }
    public static void Warning(object message) { Warn(message); }
    public static void Error(object message) { Log.Error(message); }
    public static void Error(string format, params object[] args) { Log.Error(Format(format, args), args?.OfType<Exception>().FirstOrDefault()); }
    public static void Error(string message, Exception ex) { Log.Error(message, ex); }
    public static void Error(object message, Exception ex) { Log.Error(message, ex); }
    public static void Fatal(string format, params object[] args) { Log.Fatal(Format(format, args)); }
    public static void Fatal(object message, Exception ex) { Log.Fatal(message, ex); }
    public static void InfoFormat(string format, params object[] args) { Info(format, args); }
    public static void WarnFormat(string format, params object[] args) { Warn(format, args); }
    public static void DebugFormat(string format, params object[] args) { Debug(format, args); }
    public static void ErrorFormat(string format, params object[] args) { Error(format, args); }

    /// <summary>
    /// Writes an informational line; the arguments fill the format's placeholders.
    /// </summary>
    public static void Write(string format, params object[] args) { Info(format, args); }

    /// <summary>
    /// Logs a handled exception with the text saying where it happened.
    /// </summary>
    public static void HandleException(string message, Exception ex) { Log.Error(message, ex); }

    public static void A(object message) { Info(message); }
    public static void A(string format, params object[] args) { Info(format, args); }
    public static void A(string message, Exception ex) { Info(message, ex); }
    public static void a(object message) { Debug(message); }
    public static void a(string format, params object[] args) { Debug(format, args); }
    public static void a(string message, Exception ex) { Debug(message, ex); }
    public static void b(object message) { Warn(message); }
    public static void b(string format, params object[] args) { Warn(format, args); }
    public static void b(string message, Exception ex) { Warn(message, ex); }
    public static void b(object message, Exception ex) { Warn(message, ex); }
    public static void B(object message) { Error(message); }
    public static void B(string format, params object[] args) { Error(format, args); }
    public static void B(string message, Exception ex) { Error(message, ex); }
    public static void B(object message, Exception ex) { Error(message, ex); }
    public static void C(object message) { Log.Fatal(message); }
    public static void C(object message, Exception ex) { Fatal(message, ex); }
}
