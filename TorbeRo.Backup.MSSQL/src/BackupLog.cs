/*
 * Static wrappers that pass each call unchanged to one LogFactory logger, created once when the
 * type is initialised, so every caller writes through the same logger and its level settings. The
 * methods come in five groups, one per level (Debug, Info, Warn, Error, Fatal). The numeric suffix
 * marks the same argument shape in each group: 7 takes a message object, 6 adds an exception, 2
 * takes a format with a params array, 5, 4 and 3 take a format with one, two and three values, and
 * 8 puts an IFormatProvider first. The Is...Enabled properties expose the logger's level flags so
 * callers can test them before logging.
 */
using System;

static class BackupLog
{
  /// <summary>
  /// All output goes under the single logger name "TorbeRo.Backup.MSSQL.MssqlBackupPlugin",
  /// whichever class makes the call.
  /// </summary>
  private static readonly LogFactory LOG = LogFactory.GetLogger("TorbeRo.Backup.MSSQL.MssqlBackupPlugin");

  /// <summary>
  /// The message is handed over as an object, not a string; turning it into text is left to
  /// LogFactory.Debug.
  /// </summary>
  public static void Debug7(object message)
  {
    LOG.Debug(message);
  }

  /// <summary>
  /// The exception travels as its own argument instead of being folded into the message, so the
  /// logger receives both.
  /// </summary>
  public static void Debug6(object message, Exception exception)
  {
    LOG.Debug(message, exception);
  }

  /// <summary>
  /// By C# params rules, a caller that passes one object[] gets it bound as args itself, not as a
  /// single element, so Debug2("{0} {1}", pair) with a two-item array fills both placeholders.
  /// </summary>
  public static void Debug2(string format, params object[] args)
  {
    LOG.DebugFormat(format, args);
  }

  /// <summary>
  /// Unlike Debug2, this overload and Debug4 and Debug3 build no array at the call site and forward
  /// to the DebugFormat overload of the same arity.
  /// </summary>
  public static void Debug5(string format, object arg0)
  {
    LOG.DebugFormat(format, arg0);
  }

  public static void Debug4(string format, object arg0, object arg1)
  {
    LOG.DebugFormat(format, arg0, arg1);
  }

  public static void Debug3(string format, object arg0, object arg1, object arg2)
  {
    LOG.DebugFormat(format, arg0, arg1, arg2);
  }

  public static void Debug8(IFormatProvider provider, string format, params object[] args)
  {
    LOG.DebugFormat(provider, format, args);
  }

  public static void Info7(object message)
  {
    LOG.Info(message);
  }

  public static void Info6(object message, Exception exception)
  {
    LOG.Info(message, exception);
  }

  public static void Info2(string format, params object[] args)
  {
    LOG.InfoFormat(format, args);
  }

  public static void Info5(string format, object arg0)
  {
    LOG.InfoFormat(format, arg0);
  }

  public static void Info4(string format, object arg0, object arg1)
  {
    LOG.InfoFormat(format, arg0, arg1);
  }

  public static void Info3(string format, object arg0, object arg1, object arg2)
  {
    LOG.InfoFormat(format, arg0, arg1, arg2);
  }

  public static void Info8(IFormatProvider provider, string format, params object[] args)
  {
    LOG.InfoFormat(provider, format, args);
  }

  public static void Warn7(object message)
  {
    LOG.Warn(message);
  }

  public static void Warn6(object message, Exception exception)
  {
    LOG.Warn(message, exception);
  }

  public static void Warn2(string format, params object[] args)
  {
    LOG.WarnFormat(format, args);
  }

  public static void Warn5(string format, object arg0)
  {
    LOG.WarnFormat(format, arg0);
  }

  public static void Warn4(string format, object arg0, object arg1)
  {
    LOG.WarnFormat(format, arg0, arg1);
  }

  public static void Warn3(string format, object arg0, object arg1, object arg2)
  {
    LOG.WarnFormat(format, arg0, arg1, arg2);
  }

  public static void Warn8(IFormatProvider provider, string format, params object[] args)
  {
    LOG.WarnFormat(provider, format, args);
  }

  public static void Error7(object message)
  {
    LOG.Error(message);
  }

  public static void Error6(object message, Exception exception)
  {
    LOG.Error(message, exception);
  }

  public static void Error2(string format, params object[] args)
  {
    LOG.ErrorFormat(format, args);
  }

  public static void Error5(string format, object arg0)
  {
    LOG.ErrorFormat(format, arg0);
  }

  public static void Error4(string format, object arg0, object arg1)
  {
    LOG.ErrorFormat(format, arg0, arg1);
  }

  public static void Error3(string format, object arg0, object arg1, object arg2)
  {
    LOG.ErrorFormat(format, arg0, arg1, arg2);
  }

  public static void Error8(IFormatProvider provider, string format, params object[] args)
  {
    LOG.ErrorFormat(provider, format, args);
  }

  public static void Fatal7(object message)
  {
    LOG.Fatal(message);
  }

  public static void Fatal6(object message, Exception exception)
  {
    LOG.Fatal(message, exception);
  }

  public static void Fatal2(string format, params object[] args)
  {
    LOG.FatalFormat(format, args);
  }

  public static void Fatal5(string format, object arg0)
  {
    LOG.FatalFormat(format, arg0);
  }

  public static void Fatal4(string format, object arg0, object arg1)
  {
    LOG.FatalFormat(format, arg0, arg1);
  }

  public static void Fatal3(string format, object arg0, object arg1, object arg2)
  {
    LOG.FatalFormat(format, arg0, arg1, arg2);
  }

  public static void Fatal8(IFormatProvider provider, string format, params object[] args)
  {
    LOG.FatalFormat(provider, format, args);
  }

  /// <summary>
  /// The flag is read from the shared logger on every access, so a level change on that logger
  /// shows on the next read; test it before building costly Debug arguments.
  /// </summary>
  public static bool IsDebugEnabled
  {
    get { return LOG.IsDebugEnabled; }
  }

  public static bool IsInfoEnabled
  {
    get { return LOG.IsInfoEnabled; }
  }

  public static bool IsWarnEnabled
  {
    get { return LOG.IsWarnEnabled; }
  }

  public static bool IsErrorEnabled
  {
    get { return LOG.IsErrorEnabled; }
  }

  public static bool IsFatalEnabled
  {
    get { return LOG.IsFatalEnabled; }
  }
}
