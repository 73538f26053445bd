/*
 * An ApplicationException subclass whose constructors pass any message and inner exception
 * straight to the base class.
 */
using System;

public class EndOfSequenceException : ApplicationException
{
    public EndOfSequenceException()
    {
    }

    public EndOfSequenceException(string message)
        : base(message)
    {
    }

    public EndOfSequenceException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
