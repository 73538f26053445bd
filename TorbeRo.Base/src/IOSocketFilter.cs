/*
 * Retry filter that accepts only an IOException whose direct inner exception is a SocketException.
 */
using System;
using System.IO;
using System.Net.Sockets;

internal class IOSocketFilter : RetryFilter
{
    public bool ShouldRetry(Exception exception)
    {
        IOException ioe = exception as IOException;
        if (ioe == null)
        {
            return false;
        }
        SocketException se = ioe.InnerException as SocketException;
        return (se != null);
    }
}
