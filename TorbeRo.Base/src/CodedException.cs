/*
 * An exception that carries an optional error code string alongside its message and inner
 * exception; only the two constructors taking an errorCode set it, so the others leave
 * GetErrorCode returning null.
 */
using System;

public class CodedException : Exception
{
    private string errorCode;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetErrorCode()
    {
        return this.errorCode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetErrorCode(string code)
    {
        this.errorCode = code;
    }

    public CodedException()
    {
    }

    public CodedException(string message)
        : base(message)
    {
    }

    public CodedException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public CodedException(string message, string errorCode)
        : base(message)
    {
        this.SetErrorCode(errorCode);
    }

    public CodedException(string message, Exception innerException, string errorCode)
        : base(message, innerException)
    {
        this.SetErrorCode(errorCode);
    }
}
