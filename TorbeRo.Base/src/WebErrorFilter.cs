/*
 * Retry filter for web failures: it takes a WebException, or the one inside a LightWebException,
 * and accepts it when the inner cause is a socket failure, either direct or under an IOException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using TorbeRo.Base.HttpUtil.Light;

internal class WebErrorFilter : RetryFilter
{
    public bool ShouldRetry(Exception exception)
    {
        WebException wex = exception as WebException;
        if (wex == null)
        {
            LightWebException lwex = exception as LightWebException;
            if (lwex == null)
            {
                return false;
            }
            wex = lwex.WebException;
        }

        // interrupted connection
        SocketException se = wex.InnerException as SocketException;
        if (se != null)
        {
            return true;
        }

        // interrupted connection while we were reading protected stream
        IOException ioe = wex.InnerException as IOException;
        if (ioe != null)
        {
            se = ioe.InnerException as SocketException;
            if (se != null)
            {
                return true;
            }
        }

        // In every other case the answer is the negation of CollectionHelper.A applied to the
        // status and this set of statuses, which includes ProtocolError, SecureChannelFailure and
        // TrustFailure.
        return !CollectionHelper.A(wex.Status, new object[]
            {
                WebExceptionStatus.MessageLengthLimitExceeded,
                WebExceptionStatus.ProtocolError,
                WebExceptionStatus.ProxyNameResolutionFailure,
                WebExceptionStatus.RequestCanceled,
                WebExceptionStatus.RequestProhibitedByProxy,
                WebExceptionStatus.ServerProtocolViolation,
                WebExceptionStatus.Success,
                WebExceptionStatus.SecureChannelFailure,
                WebExceptionStatus.TrustFailure
            });
    }
}
