using System;

/// <summary>
/// The base library's log: a static facade over the AppLogger named after this assembly. As in the
/// client library's Logger, the one letter members are the levels some files call by those names:
/// A = Info, a = Debug, b = Warn, B = Error, C = Fatal.
/// </summary>
public static class Logger2
{
    private static readonly AppLogger current = AppLogger.GetLogger(typeof(Logger2).Assembly.GetName().Name);

    public static AppLogger Current
    {
        get { return current; }
    }

    public static bool IsDebugEnabled
    {
        get { return current.IsDebugEnabled; }
    }

    public static bool IsTraceEnabled
    {
        get { return current.IsTraceEnabled; }
    }

    /// <summary>
    /// The format filled with the arguments; a format that does not fit them is written as it is,
    /// followed by the arguments.
    /// </summary>
    public static string Format(string format, object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return format;
        }
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            return format + " " + string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a)));
        }
    }

    public static void Trace(string format, params object[] args) { if (current.IsTraceEnabled) current.Trace(Format(format, args)); }
    public static void TraceError(string message) { current.Error(message); }
    public static void Debug(object message) { current.Debug(message); }
    public static void Debug(string format, params object[] args) { if (current.IsDebugEnabled) current.Debug(Format(format, args)); }
    public static void DebugFormat(string format, params object[] args) { Debug(format, args); }
    public static void Info(object message) { current.Info(message); }
    public static void Info(string format, params object[] args) { if (current.IsInfoEnabled) current.Info(Format(format, args)); }
    public static void InfoFormat(string format, params object[] args) { Info(format, args); }
    public static void Warn(object message) { current.Warn(message); }
    public static void Warn(object message, Exception ex) { current.Warn(message, ex); }
    public static void Warn(string message, Exception ex) { current.Warn(message, ex); }
    public static void Warn(string format, params object[] args) { current.Warn(Format(format, args)); }
    public static void WarnFormat(string format, params object[] args) { Warn(format, args); }
    public static void Error(object message) { current.Error(message); }
    public static void Error(object message, Exception ex) { current.Error(message, ex); }
    public static void Error(string message, Exception ex) { current.Error(message, ex); }
    public static void Error(string format, params object[] args) { current.Error(Format(format, args)); }
    public static void Fatal(object message) { current.Fatal(message); }
    public static void log(string message) { current.Error(message); }

    public static void A(object message, Exception ex) { current.Info(message, ex); }
    public static void a(string format, params object[] args) { Debug(format, args); }
    public static void b(object message, Exception ex) { current.Warn(message, ex); }
    public static void b(string message, Exception ex) { current.Warn(message, ex); }
    public static void b(string format, params object[] args) { Warn(format, args); }
    public static void B(string format, params object[] args) { Error(format, args); }
    public static void B(object message, Exception ex) { current.Error(message, ex); }
    public static void B(string message, Exception ex) { current.Error(message, ex); }
    public static void C(object message) { current.Fatal(message); }
}
