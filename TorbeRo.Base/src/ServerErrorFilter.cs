/*
 * Retry filter that accepts a LightWebException whose WebException holds an HTTP response with
 * status 500; errors without an HTTP response are declined.
 */
using System;
using System.Net;
using TorbeRo.Base.HttpUtil.Light;

internal class ServerErrorFilter : RetryFilter
{
    public bool ShouldRetry(Exception exception)
    {
        LightWebException wex = exception as LightWebException;
        if (wex == null)
        {
            return false;
        }
        HttpWebResponse resp = wex.WebException.Response as HttpWebResponse;
        if (resp == null)
        {
            return false;
        }
        return resp.StatusCode == HttpStatusCode.InternalServerError;
    }
}
