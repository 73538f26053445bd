using System;

/// <summary>
/// A service address that cannot be parsed; Uri is the text that was given.
/// </summary>
public class ServiceAddressFormatException : FormatException
{
    public ServiceAddressFormatException(string message, string uri) : base(message)
    {
        Uri = uri;
    }

    public string Uri { get; private set; }
}
