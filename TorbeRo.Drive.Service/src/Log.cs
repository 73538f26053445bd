/*
 * Routes application logging through one shared AppLogger instance. It exposes five levels, Debug,
 * Info, Warn, Error and Fatal, and each level has the same seven overloads: a plain message, a
 * message with an exception, a format with a params array, a format with one, two or three fixed
 * arguments, and a format with an IFormatProvider. Every method reads the static Logger field and
 * passes its arguments unchanged to the matching AppLogger call, so AppLogger decides level
 * filtering and output. The Is*Enabled properties expose that logger's level checks.
 */
using System;
using LogConfigurator = AppLogger;
using System.Diagnostics;

static class Log
{
    /// <summary>
    /// The static initializer creates this once, on first use of the class. If Messages.ad() or
    /// LogConfigurator.a throws here, the runtime caches a TypeInitializationException, and every
    /// later call to any member of Log throws it again.
    /// </summary>
    static readonly LogConfigurator Logger = LogConfigurator.a(Messages.ad());
    public static void LogDebug(object message)
    {
        LogConfigurator log = Log.Logger;
        log.Debug(message);
    }
    /// <summary>
    /// A string message plus an Exception also fits LogDebug(string, Object), and neither overload
    /// is the better match for both arguments, so the call is ambiguous. Callers cast the message
    /// to object to land on this overload, as MappedDriveManager does with LogError.
    /// </summary>
    public static void LogDebug(object message, Exception exception)
    {
        LogConfigurator log = Log.Logger;
        log.Debug(message, exception);
    }
    /// <summary>
    /// This overload is chosen for four or more format arguments, or when the caller already holds
    /// an object[]. For one to three arguments, C# overload resolution prefers the fixed-arity
    /// overloads below because they apply without expanding the params array.
    /// </summary>
    public static void LogDebug(string format, params object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.DebugFormat(format, args);
    }
    public static void LogDebug(string format, Object arg0)
    {
        LogConfigurator log = Log.Logger;
        log.DebugFormat(format, arg0);
    }
    public static void LogDebug(string format, Object arg0, Object arg1)
    {
        LogConfigurator log = Log.Logger;
        log.DebugFormat(format, arg0, arg1);
    }
    public static void LogDebug(string format, Object arg0, Object arg1, Object arg2)
    {
        LogConfigurator log = Log.Logger;
        log.DebugFormat(format, arg0, arg1, arg2);
    }
    /// <summary>
    /// The provider is forwarded to DebugFormat with the format. This is the only overload in each
    /// level that lets a caller choose the formatting culture.
    /// </summary>
    public static void LogDebug(IFormatProvider provider, string format, params Object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.DebugFormat(provider, format, args);
    }
    public static void LogInfo(object message)
    {
        LogConfigurator log = Log.Logger;
        log.Info(message);
    }
    public static void LogInfo(object message, Exception exception)
    {
        LogConfigurator log = Log.Logger;
        log.Info(message, exception);
    }
    public static void LogInfo(string format, params object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.InfoFormat(format, args);
    }
    public static void LogInfo(string format, Object arg0)
    {
        LogConfigurator log = Log.Logger;
        log.InfoFormat(format, arg0);
    }
    public static void LogInfo(string format, Object arg0, Object arg1)
    {
        LogConfigurator log = Log.Logger;
        log.InfoFormat(format, arg0, arg1);
    }
    public static void LogInfo(string format, Object arg0, Object arg1, Object arg2)
    {
        LogConfigurator log = Log.Logger;
        log.InfoFormat(format, arg0, arg1, arg2);
    }
    public static void LogInfo(IFormatProvider provider, string format, params Object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.InfoFormat(provider, format, args);
    }
    public static void LogWarn(object message)
    {
        LogConfigurator log = Log.Logger;
        log.Warn(message);
    }
    public static void LogWarn(object message, Exception exception)
    {
        LogConfigurator log = Log.Logger;
        log.Warn(message, exception);
    }
    public static void LogWarn(string format, params object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.WarnFormat(format, args);
    }
    public static void LogWarn(string format, Object arg0)
    {
        LogConfigurator log = Log.Logger;
        log.WarnFormat(format, arg0);
    }
    public static void LogWarn(string format, Object arg0, Object arg1)
    {
        LogConfigurator log = Log.Logger;
        log.WarnFormat(format, arg0, arg1);
    }
    public static void LogWarn(string format, Object arg0, Object arg1, Object arg2)
    {
        LogConfigurator log = Log.Logger;
        log.WarnFormat(format, arg0, arg1, arg2);
    }
    public static void LogWarn(IFormatProvider provider, string format, params Object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.WarnFormat(provider, format, args);
    }
    public static void LogError(object message)
    {
        LogConfigurator log = Log.Logger;
        log.Error(message);
    }
    public static void LogError(object message, Exception exception)
    {
        LogConfigurator log = Log.Logger;
        log.Error(message, exception);
    }
    /// <summary>
    /// A caller that passes a string and a plain object, as ServiceEntry does with a non-Exception
    /// unhandled object, binds to LogError(string, Object) rather than here. Either way the string
    /// is treated as a format.
    /// </summary>
    public static void LogError(string format, params object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.ErrorFormat(format, args);
    }
    public static void LogError(string format, Object arg0)
    {
        LogConfigurator log = Log.Logger;
        log.ErrorFormat(format, arg0);
    }
    public static void LogError(string format, Object arg0, Object arg1)
    {
        LogConfigurator log = Log.Logger;
        log.ErrorFormat(format, arg0, arg1);
    }
    public static void LogError(string format, Object arg0, Object arg1, Object arg2)
    {
        LogConfigurator log = Log.Logger;
        log.ErrorFormat(format, arg0, arg1, arg2);
    }
    public static void LogError(IFormatProvider provider, string format, params Object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.ErrorFormat(provider, format, args);
    }
    public static void LogFatal(object message)
    {
        LogConfigurator log = Log.Logger;
        log.Fatal(message);
    }
    public static void LogFatal(object message, Exception exception)
    {
        LogConfigurator log = Log.Logger;
        log.Fatal(message, exception);
    }
    public static void LogFatal(string format, params object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.FatalFormat(format, args);
    }
    public static void LogFatal(string format, Object arg0)
    {
        LogConfigurator log = Log.Logger;
        log.FatalFormat(format, arg0);
    }
    public static void LogFatal(string format, Object arg0, Object arg1)
    {
        LogConfigurator log = Log.Logger;
        log.FatalFormat(format, arg0, arg1);
    }
    public static void LogFatal(string format, Object arg0, Object arg1, Object arg2)
    {
        LogConfigurator log = Log.Logger;
        log.FatalFormat(format, arg0, arg1, arg2);
    }
    public static void LogFatal(IFormatProvider provider, string format, params Object[] args)
    {
        LogConfigurator log = Log.Logger;
        log.FatalFormat(provider, format, args);
    }
    /// <summary>
    /// This is read from the shared logger on every access and not cached. A guard such as if
    /// (Log.IsDebugEnabled) therefore sees its current state and can skip building an expensive
    /// message.
    /// </summary>
    public static bool IsDebugEnabled
    {
        get { return Log.Logger.IsDebugEnabled; }
    }
    public static bool IsInfoEnabled
    {
        get { return Log.Logger.IsInfoEnabled; }
    }
    public static bool IsWarnEnabled
    {
        get { return Log.Logger.IsWarnEnabled; }
    }
    public static bool IsErrorEnabled
    {
        get { return Log.Logger.IsErrorEnabled; }
    }
    public static bool IsFatalEnabled
    {
        get { return Log.Logger.IsFatalEnabled; }
    }
}
