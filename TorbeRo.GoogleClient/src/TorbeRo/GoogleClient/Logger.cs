/*
 * Static front for a single logger obtained under the name "Google", so code can log without
 * holding its own instance. Each method forwards its arguments unchanged to the matching method of
 * that logger. The Is...Enabled properties report whether a level is on, and callers can check
 * them before building costly messages.
 */
using System;

using TorbeRo.Base;
using TordaFenLogger = AppLogger;

namespace TorbeRo.GoogleClient
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal static class Logger
    {
        /// <summary>
        /// Fetched once, when the class is first used, and shared by every call, so all output from
        /// this class goes under the "Google" logger name.
        /// </summary>
        private static readonly TordaFenLogger log = TordaFenLogger.GetLogger("Google");

        /// <summary>
        /// Debug-level forwarders. Level filtering and output happen in the wrapped logger, not
        /// here.
        /// </summary>
        public static void Debug(object message)
        {
            log.Debug(message);
        }

        /// <summary>
        /// Hands the exception on with the message instead of folding it into the text.
        /// </summary>
        public static void Debug(object message, Exception exception)
        {
            log.Debug(message, exception);
        }

        /// <summary>
        /// Formatting is left to the wrapped logger; this class never builds the message text
        /// itself.
        /// </summary>
        public static void DebugFormat(string format, params object[] args)
        {
            log.DebugFormat(format, args);
        }

        /// <summary>
        /// The fixed-argument overloads for one to three values avoid allocating a params array on
        /// each call.
        /// </summary>
        public static void DebugFormat(string format, object arg0)
        {
            log.DebugFormat(format, arg0);
        }

        public static void DebugFormat(string format, object arg0, object arg1)
        {
            log.DebugFormat(format, arg0, arg1);
        }

        public static void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            log.DebugFormat(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Takes an explicit format provider, e.g. an invariant culture for numbers and dates; the
        /// other overloads leave this to the wrapped logger's default.
        /// </summary>
        public static void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            log.DebugFormat(provider, format, args);
        }

        /// <summary>
        /// Info-level forwarders, matching the debug set one for one, including the exception and
        /// format-provider forms.
        /// </summary>
        public static void Info(object message)
        {
            log.Info(message);
        }

        public static void Info(object message, Exception exception)
        {
            log.Info(message, exception);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            log.InfoFormat(format, args);
        }

        public static void InfoFormat(string format, object arg0)
        {
            log.InfoFormat(format, arg0);
        }

        public static void InfoFormat(string format, object arg0, object arg1)
        {
            log.InfoFormat(format, arg0, arg1);
        }

        public static void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            log.InfoFormat(format, arg0, arg1, arg2);
        }

        public static void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            log.InfoFormat(provider, format, args);
        }

        /// <summary>
        /// Warn-level forwarders, built the same way as the lower levels.
        /// </summary>
        public static void Warn(object message)
        {
            log.Warn(message);
        }

        public static void Warn(object message, Exception exception)
        {
            log.Warn(message, exception);
        }

        public static void WarnFormat(string format, params object[] args)
        {
            log.WarnFormat(format, args);
        }

        public static void WarnFormat(string format, object arg0)
        {
            log.WarnFormat(format, arg0);
        }

        public static void WarnFormat(string format, object arg0, object arg1)
        {
            log.WarnFormat(format, arg0, arg1);
        }

        public static void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            log.WarnFormat(format, arg0, arg1, arg2);
        }

        public static void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            log.WarnFormat(provider, format, args);
        }

        /// <summary>
        /// Error-level forwarders. Like every method here, they neither catch nor change anything
        /// the wrapped logger throws.
        /// </summary>
        public static void Error(object message)
        {
            log.Error(message);
        }

        public static void Error(object message, Exception exception)
        {
            log.Error(message, exception);
        }

        public static void ErrorFormat(string format, params object[] args)
        {
            log.ErrorFormat(format, args);
        }

        public static void ErrorFormat(string format, object arg0)
        {
            log.ErrorFormat(format, arg0);
        }

        public static void ErrorFormat(string format, object arg0, object arg1)
        {
            log.ErrorFormat(format, arg0, arg1);
        }

        public static void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            log.ErrorFormat(format, arg0, arg1, arg2);
        }

        public static void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            log.ErrorFormat(provider, format, args);
        }

        /// <summary>
        /// Fatal level, the highest of the five levels this class exposes.
        /// </summary>
        public static void Fatal(object message)
        {
            log.Fatal(message);
        }

        public static void Fatal(object message, Exception exception)
        {
            log.Fatal(message, exception);
        }

        public static void FatalFormat(string format, params object[] args)
        {
            log.FatalFormat(format, args);
        }

        public static void FatalFormat(string format, object arg0)
        {
            log.FatalFormat(format, arg0);
        }

        public static void FatalFormat(string format, object arg0, object arg1)
        {
            log.FatalFormat(format, arg0, arg1);
        }

        public static void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            log.FatalFormat(format, arg0, arg1, arg2);
        }

        public static void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            log.FatalFormat(provider, format, args);
        }

        /// <summary>
        /// Level checks read the wrapped logger's state on each access instead of caching it, so
        /// they reflect its settings at the time of the call.
        /// </summary>
        public static bool IsDebugEnabled
        {
            get
            {
                return log.IsDebugEnabled;
            }
        }

        public static bool IsInfoEnabled
        {
            get
            {
                return log.IsInfoEnabled;
            }
        }

        public static bool IsWarnEnabled
        {
            get
            {
                return log.IsWarnEnabled;
            }
        }

        /// <summary>
        /// Same check for the error level, written on one line.
        /// </summary>
        public static bool IsErrorEnabled
        {
            get { return log.IsErrorEnabled; }
        }

        public static bool IsFatalEnabled
        {
            get
            {
                return log.IsFatalEnabled;
            }
        }
    }
}
