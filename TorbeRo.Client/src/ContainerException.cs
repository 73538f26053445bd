using System;

/// <summary>
/// Container processing error
/// </summary>
public class ContainerException : Exception
{
    public ContainerException(string message) : base(message)
    {
    }
}
