using System;
using log4net;

/// <summary>
/// The host's log: writes through log4net, which the program configures.
/// </summary>
internal static class Log
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof(CallbackFileSystemHost));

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
