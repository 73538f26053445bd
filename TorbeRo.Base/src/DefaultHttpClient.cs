/*
 * Builds an HttpWebRequest from a ServiceRequest, copies the request's headers onto it, chooses
 * write buffering by body size, and resends once after a 301 or 307 reply. Send goes through
 * SendFollowingRedirects, which calls the base retrying send, so each hop gets the full retry
 * policy. The body position is saved before the first send so the body can be rewound for the
 * second one.
 */
using System;
using System.IO;
using System.Net;
using TorbeRo.Base.HttpUtil.Light;

public class DefaultHttpClient : HttpClientBase
{
    private static string userAgent;

    internal static string UserAgent
    {
        get { return userAgent; }
        set { userAgent = value; }
    }

    static DefaultHttpClient()
    {
        // Built once per process from format text, the version of the assembly holding
        // RequestClient cut to three parts, and a trailing string.
        UserAgent = string.Format(Strings.Messages.li(), Strings.Messages.lJ(), typeof(RequestClient).Assembly.GetName().Version.ToString(3), Strings.Messages.lj());
    }

    protected override string UriStart
    {
        get { return Strings.Messages.lK(); }
    }

    /// <summary>
    /// Declared with `new`, so calls made through this class set Accept directly, while calls typed
    /// as HttpClientBase still take the reflection path.
    /// </summary>
    protected new void SetHeaderViaReflection(WebRequest req, string accept)
    {
        ((HttpWebRequest)req).Accept = accept;
    }

    protected override RetryPolicy CreateRetryPolicy()
    {
        // Three retries, so up to four attempts, with waits that start at 400 ms and double each
        // time; it also retries 500 and 408 replies.
        return new ExtendedRetryPolicy(3, 400);
    }

    protected override WebRequest CreateRequest(RequestBase requestBase)
    {
        ServiceRequest request = (ServiceRequest)requestBase;
        // The host is appended to UriStart, and the two prefixes (the RequestBase one, then the
        // ServiceRequest one that hides it) are joined and resolved as a relative URI against that
        // base.
        Uri uri = new Uri(new Uri(this.UriStart + request.Host), ((RequestBase)request).Prefix + request.Prefix);
        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
        // Redirects are turned off so that SendFollowingRedirects sees 301 and 307 replies itself
        // and can resend the request with its body rewound.
        httpWebRequest.AllowAutoRedirect = false;
        httpWebRequest.UserAgent = DefaultHttpClient.UserAgent;
        httpWebRequest.Method = ((RequestBase)request).HttpMethod;
        // The timestamp is written into the HeaderKey19 entry before the loop, so the loop then
        // routes that entry through SetRestrictedHeader.
        request.Timestamp = this.GetRequestTime(request);
        request.Headers[HeaderNames.HeaderKey19] = CollectionHelper.B(request.Timestamp);
        // Headers the framework restricts or exposes as properties go to the matching property or
        // helper; every other key is copied into the header collection.
        foreach (string current in request.Headers.Keys)
        {
            if (current == HeaderNames.HeaderKey19)
            {
                this.SetRestrictedHeader(httpWebRequest, request.Headers[current]);
            }
            else if (current == HeaderNames.HeaderKey01)
            {
                this.SetHeaderViaReflection(httpWebRequest, request.Headers[current]);
            }
            else if (current == HeaderNames.HeaderKey13)
            {
                this.SetContentLength(httpWebRequest, request.Headers[current]);
            }
            else if (current == HeaderNames.HeaderKey18)
            {
                httpWebRequest.ContentType = request.Headers[current];
            }
            else if (current == HeaderNames.HeaderKey36)
            {
                base.SetHeaderViaReflection(httpWebRequest, request.Headers[current]);
            }
            else
            {
                httpWebRequest.Headers[current] = request.Headers[current];
            }
        }
        return httpWebRequest;
    }

    protected override void ConfigureRequest(WebRequest wr)
    {
        HttpWebRequest httpWebRequest = (HttpWebRequest)wr;
        // Bodies under 1048576 bytes (1 MiB) are buffered by the framework, and larger ones are
        // streamed unbuffered; an unset length of -1 also counts as small.
        if (httpWebRequest.ContentLength < 1048576L)
        {
            httpWebRequest.AllowWriteStreamBuffering = true;
            return;
        }
        httpWebRequest.AllowWriteStreamBuffering = false;
    }
    protected override HttpResponseWrapper Send(RequestBase request)
    {
        return this.SendFollowingRedirects(request);
    }
    protected HttpResponseWrapper SendFollowingRedirects(RequestBase request)
    {
        // -1 means no position was saved, because the body is missing or cannot seek.
        long num = -1L;
        if (request.Body != null && request.Body.CanSeek)
        {
            num = request.Body.Position;
        }
        HttpResponseWrapper result = base.Send(request);

        try
        {
            HttpWebResponse httpWebResponse = (HttpWebResponse)result.Response;
            // Only 307 and 301 are followed, and only once: the host of the URI in the HeaderKey31
            // header is stored on the request and the same request is sent again. Other 3xx codes
            // are logged and returned as they are.
            if (httpWebResponse.StatusCode == HttpStatusCode.TemporaryRedirect || httpWebResponse.StatusCode == HttpStatusCode.MovedPermanently)
            {
                string text = httpWebResponse.Headers[HeaderNames.HeaderKey31];
                Logger2.a(Strings.Messages.lk(), httpWebResponse.StatusCode, text);
                result.Close2();
                ((ServiceRequest)request).HttpMethod(new Uri(text).Host);
                if (request.Body != null && request.Body.CanSeek)
                {
                    request.Body.Position = num;
                }
                result = base.Send(request);
            }
            else if ((int)httpWebResponse.StatusCode >= 300 && (int)httpWebResponse.StatusCode < 400)
            {
                Logger2.B(Strings.Messages.lL(), httpWebResponse.StatusCode);
            }
            return result;
        }
        catch
        {
            // If anything fails while inspecting the reply or resending, the current response is
            // closed before rethrowing so its connection is not left open.
            result.Close2();
            throw;
        }
    }
}
