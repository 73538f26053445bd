using System;
using log4net;

/// <summary>
/// The host's log: writes through the program's logger (AppLogger).
/// </summary>
internal static class Log
{
    private static readonly ILog Logger = AppLogger.GetLogger(typeof(CallbackFileSystemHost).FullName);

    public static void Error(string message)
    {
        Logger.Error(message);
    }

    public static void Error(object message, Exception exception)
    {
        Logger.Error(message, exception);
    }

    public static void Error(string format, params object[] args)
    {
        Logger.ErrorFormat(format, args);
    }

    public static void Debug(string message)
    {
        Logger.Debug(message);
    }
}
