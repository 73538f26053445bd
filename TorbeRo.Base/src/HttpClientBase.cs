/*
 * Base for HTTP clients: subclasses supply the URI start and build the request, and this class
 * runs the send pipeline. Send calls SendWithRetry, which repeats SendOnce under a RetryPolicy
 * created fresh for each send and rewinds the body between attempts. SendOnce authorizes the
 * request, lengthens its timeout by body size, waits on the request's throttle, streams the body
 * through wrapper streams and wraps the response. A WebException becomes a LightWebException
 * carrying the error body as text, or an OperationCanceledException when the cancel token is
 * running.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TorbeRo.Base.HttpUtil.Light;

public abstract class HttpClientBase
{
    protected abstract string UriStart { get; }
    static HttpClientBase()
    {
        // Sets a process-wide flag once, when the type is first used, so requests with a body send
        // Expect: 100-continue before the body.
        ServicePointManager.Expect100Continue = true;
    }
    protected abstract WebRequest CreateRequest(RequestBase request);
    protected virtual void AuthorizeRequest(WebRequest wr, RequestBase request)
    {
    }
    /// <summary>
    /// Sets a header the framework normally blocks by calling a non-public method of the header
    /// collection through reflection; the header name comes from Strings.Messages.kU.
    /// </summary>
    protected virtual void SetRestrictedHeader(WebRequest req, string value)
    {
        Type headers = req.Headers.GetType();
        MethodInfo add = headers.GetMethod(Strings.Messages.lH(), BindingFlags.Instance | BindingFlags.NonPublic);
        add.Invoke(req.Headers, new string[] { Strings.Messages.kU(), value });
    }
    /// <summary>
    /// Same reflection path as SetRestrictedHeader with a different header name.
    /// </summary>
    protected void SetHeaderViaReflection(WebRequest req, string value)
    {
        Type headers = req.Headers.GetType();
        MethodInfo add = headers.GetMethod(Strings.Messages.lH(), BindingFlags.Instance | BindingFlags.NonPublic);
        add.Invoke(req.Headers, new string[] { Strings.Messages.LC(), value });
    }
    protected virtual RetryPolicy CreateRetryPolicy()
    {
        return new RetryPolicy(3, 400);
    }
    protected void SetContentLength(WebRequest req, string len)
    {
        // long.Parse throws FormatException on text that is not a whole number; SendOnce does not
        // catch it and no default filter accepts it, so it reaches the caller.
        req.ContentLength = long.Parse(len);
    }
    protected void SetContentType(WebRequest req, string cont)
    {
        req.ContentType = cont;
    }
    protected virtual DateTime GetRequestTime(RequestBase request)
    {
        return DateTime.UtcNow;
    }
    protected virtual void ConfigureRequest(WebRequest wr)
    {
    }
    private HttpResponseWrapper SendOnce(RequestBase request)
    {
        HttpResponseWrapper result;
        try
        {
            WebRequest webRequest = this.CreateRequest(request);
            // Each thread gets its own connection group, so pooled connections are not shared
            // across threads.
            webRequest.ConnectionGroupName = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
            this.AuthorizeRequest(webRequest, request);
            if (webRequest.ContentLength > 0L)
            {
                // Adds one second per whole KiB of body to the timeout: a 5 MiB body adds 5120 *
                // 1000 = 5,120,000 ms, and a 1023-byte body adds nothing. Both caps keep the
                // values within int before the cast.
                long num = webRequest.ContentLength / 1024L * 1000L;
                if (num > (long)int.MaxValue)
                {
                    num = (long)int.MaxValue;
                }
                long num2 = webRequest.Timeout + num;
                if (num2 > (long)int.MaxValue)
                {
                    num2 = (long)int.MaxValue;
                }
                webRequest.Timeout = (int)num2;
            }
            // Runs after the content length and timeout are set, so overrides see the final
            // length.
            this.ConfigureRequest(webRequest);
            System.IO.Stream stream = request.Body;
            if (request.Throttle != null)
            {
                // The throttle blocks here, before any body bytes are written.
                request.Throttle.WaitForSlot();
            }
            if (stream != null)
            {
                using (Stream stream2 = webRequest.GetRequestStream())
                {
                    System.IO.Stream stream4 = new WrappedStream(stream2, null, this.CreateConfiguration());
                    stream4 = new CompressionStream(stream4, CompressionMode.Off);
                    // The body is copied through the wrapper streams using the request's cancel
                    // token and compression flag, and the request stream is flushed before it is
                    // disposed.
                    CollectionHelper.CopyStream(stream, stream4, request.CancelToken, request.IsCompressed);
                    stream2.Flush();
                }
            }
            WebResponse response = webRequest.GetResponse();
            System.IO.Stream responseStream = response.GetResponseStream();
            if (responseStream != null)
            {
                responseStream = new WrappedStream(responseStream, this.CreateFallbackConfiguration(), null);
                responseStream = new CompressionStream(responseStream, CompressionMode.Off);
            }
            // Only attempts that got a response count as successes; every WebException is counted
            // as a failure below.
            RequestStatistics.Instance.RecordSuccess(request.Verb);
            result = new HttpResponseWrapper(response, responseStream, webRequest);
        }
        catch (WebException ex)
        {
            RequestStatistics.Instance.RecordFailure(request.Verb);
            // When the request's cancel token is running, the error is reported as a cancellation
            // rather than a web failure.
            if (request.CancelToken != null && request.CancelToken.IsRunning)
            {
                Logger2.B(Strings.Messages.lh());
                throw new OperationCanceledException(ex.Message, ex);
            }
            string responseText = null;
            // The error body is read fully as text, and the error response is closed in finally
            // even if reading fails.
            WebResponse errorResponse = ex.Response;
            if (errorResponse != null)
            {
                try
                {
                    System.IO.Stream errorStream = errorResponse.GetResponseStream();
                    if (errorStream != null)
                    {
                        errorStream = new CompressionStream(errorStream, CompressionMode.Off);
                        using (TextReader reader = new StreamReader(errorStream))
                        {
                            responseText = reader.ReadToEnd();
                        }
                    }
                }
                finally
                {
                    errorResponse.Close();
                }
            }
            if (Logger2.Current.IsInfoEnabled)
            {
                Logger2.A(responseText ?? string.Empty, ex);
            }
            throw new LightWebException(ex.Message, ex, responseText);
        }
        return result;
    }
    private HttpResponseWrapper SendWithRetry(RequestBase request)
    {
        RetryPolicy policy = this.CreateRetryPolicy();
        // The position is taken once, before the first attempt, so every retry restarts the body
        // from the same point.
        long position = 0L;
        if (request.Body != null)
        {
            position = request.Body.Position;
        }
        HttpResponseWrapper result;
        while (true)
        {
            try
            {
                result = this.SendOnce(request);
                break;
            }
            catch (Exception ex)
            {
                // Cancellation is checked before the policy is asked, so a running cancel token
                // ends the loop without a backoff sleep.
                if (request.CancelToken != null && request.CancelToken.IsRunning)
                {
                    throw new OperationCanceledException();
                }
                // ShouldRetry counts the attempt and does the backoff sleep itself; when it
                // returns false the original exception is rethrown.
                if (!policy.ShouldRetry(ex))
                {
                    throw;
                }
                // A retry needs the body back at its starting point; a body that has moved and
                // cannot seek cannot be replayed, so the error is logged and rethrown.
                if (request.Body != null && request.Body.Position != position)
                {
                    if (!request.Body.CanSeek)
                    {
                        Logger2.C(Strings.Messages.lI());
                        throw;
                    }
                    request.Body.Position = position;
                }
            }
        }
        return result;
    }
    protected virtual HttpResponseWrapper Send(RequestBase request)
    {
        return this.SendWithRetry(request);
    }
    protected virtual ClientConfiguration CreateConfiguration()
    {
        return ClientConfiguration.A();
    }
    protected virtual ClientConfiguration CreateFallbackConfiguration()
    {
        return ClientConfiguration.a();
    }
    protected HttpClientBase()
    {
    }
}
