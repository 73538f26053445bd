using System;

/// <summary>
/// Exception type which encapsulates cache stream handling exceptions
/// </summary>
public class CacheException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CacheException"/> class.
    /// Initializes a new instance of the Exception class with default properties
    /// </summary>
    public CacheException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CacheException"/> class.
    /// Initializes a new instance of the Exception class with a specified error message
    /// </summary>
    /// <param name="message">
    /// error message
    /// </param> 
    public CacheException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CacheException"/> class.
    /// Initializes a new instance of the Exception class 
    /// with a specified error message and a reference to the inner 
    /// exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">
    /// error message
    /// </param>
    /// <param name="innerException">
    /// error inner exception
    /// </param>
    public CacheException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
