using System;

namespace TorbeRo.Base
{
    /// <summary>
    /// One logged message as the log's listeners get it.
    /// </summary>
    public class TordaFenLoggerEventArgs : EventArgs
    {
        /// <summary>
        /// Each value is stored as given. Nothing is checked, so nulls reach listeners unchanged.
        /// </summary>
        public TordaFenLoggerEventArgs(LoggingLevel level, string message, string loggerName, Exception exception)
        {
            Level = level;
            Message = message;
            LoggerName = loggerName;
            Exception = exception;
        }

        public LoggingLevel Level { get; private set; }

        public string Message { get; private set; }

        public string LoggerName { get; private set; }

        public Exception Exception { get; private set; }
    }
}
