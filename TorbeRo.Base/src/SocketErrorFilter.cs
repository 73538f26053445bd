/*
 * Retry filter that accepts an exception only when it is itself a SocketException, not one wrapped
 * inside another exception.
 */
using System;
using System.Net.Sockets;

internal class SocketErrorFilter : RetryFilter
{
    public bool ShouldRetry(Exception exception)
    {
        SocketException ne = exception as SocketException;
        if (ne != null)
        {
            return true;
        }
        return false;
    }
}
