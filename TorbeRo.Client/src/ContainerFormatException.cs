using System;

/// <summary>
/// Exception for data in an unexpected container format
/// </summary>
public class ContainerFormatException : AppErrorBase
{
    /// <summary>
    /// Create new exception with specified message
    /// </summary>
    /// <param name="message">exception message</param>
    public ContainerFormatException(string message) : base(message)
    { }
	
    /// <summary>
    /// Create new exception
    /// </summary>
    public ContainerFormatException()
    { }
	
    /// <summary>
    /// Create new exception with specified message and inner exception
    /// </summary>
    /// <param name="message">exception message</param>
    /// <param name="innerException">inner exception</param>
    public ContainerFormatException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
