using System;

/// <summary>
/// Base exception for application errors
/// </summary>
public abstract class AppErrorBase : ApplicationException
{
    /// <summary>
    /// Create new exception
    /// </summary>
    protected AppErrorBase()
    { }

    /// <summary>
    /// Create new exception with specified message
    /// </summary>
    /// <param name="message">Exception message</param>
    protected AppErrorBase(string message)
        : base(message)
    { }

    /// <summary>
    /// Create new exception with with specified message and inner exception
    /// </summary>
    /// <param name="message">Exception message</param>
    /// <param name="innerException">Inner exception</param>
    protected AppErrorBase(string message, Exception innerException)
        : base(message, innerException)
    { }
}
