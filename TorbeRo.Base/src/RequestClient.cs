/*
 * Sends HTTP requests through HttpWebRequest and wraps each reply in a response object that
 * buffers its body on demand. Each public verb method builds a typed request and passes it to
 * ExecuteCore, which prepares it with a RequestBuilder and retries transient failures and 5xx
 * replies with a cancellable wait. Each attempt goes through SendOnce, which writes the body, then
 * GetResponse, which works synchronously or through a callback, and finally ReadResponse. Per-key
 * success and failure counts go to the shared RequestStatistics instance, and the static
 * constructor changes ServicePointManager settings for the whole process.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.IO;
using System.Net.Sockets;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;

/// <summary>
/// Each instance holds one base address, one user agent, one credential cache and the start time of
/// its latest attempt, and it can be subclassed to change request keys, transports and the logger.
/// </summary>
public class RequestClient
{
    public static readonly string ProductToken;
    private static readonly string DefaultUserAgent;
    private Uri baseUri;
    private string userAgent;
    /// <summary>
    /// Written at the start of every GetResponse call, so on a shared client it holds the time of
    /// the most recent attempt from any caller.
    /// </summary>
    private DateTime startTime;
    private RequestThrottle pipeline;

    public RequestThrottle Pipeline
    {
        get { return pipeline; }
        protected set { pipeline = value; }
    }

    /// <summary>
    /// Runs once per AppDomain before first use. The two ServicePointManager settings apply to
    /// every web request in the process, not just this client, and a connection limit of
    /// int.MaxValue removes the per-host cap. Version.ToString(3) keeps major, minor and build, for
    /// example "2.5.1".
    /// </summary>
    static RequestClient()
    {
        ProductToken = Strings.Messages.ProductToken();
        ServicePointManager.Expect100Continue = true;
        DefaultUserAgent = string.Format(Strings.Messages.UserAgentFormat(), Strings.Messages.ProductName(), typeof(RequestClient).Assembly.GetName().Version.ToString(3), (object)ProductToken);
        ServicePointManager.DefaultConnectionLimit = int.MaxValue;
    }

    /// <summary>
    /// new Uri(string) throws UriFormatException for a relative or malformed string, so the base
    /// address must be absolute.
    /// </summary>
    public RequestClient(string baseUri) : this(new Uri(baseUri))
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor, which already sets the user agent; the base address
    /// is then stored as given.
    /// </summary>
    public RequestClient(Uri baseUri) : this()
    {
        userAgent = DefaultUserAgent;
        BaseUri = baseUri;
    }

    private CaseInsensitiveDictionary defaultHeaders = new CaseInsensitiveDictionary(false);
    /// <summary>
    /// One cache per client, shared by all its requests. SetCredentials replaces its entries.
    /// </summary>
    private readonly CredentialCache credentials = new CredentialCache();

    public RequestClient()
    {
        userAgent = DefaultUserAgent;
    }

    public DateTime StartTime
    {
        get { return startTime; }
    }

    public Uri BaseUri
    {
        get { return baseUri; }
        set { baseUri = value; }
    }

    public CaseInsensitiveDictionary DefaultHeaders
    {
        get { return defaultHeaders; }
    }

    public string UserAgent
    {
        get { return userAgent; }
        // Assigning null or an empty string restores the default agent, so the property never
        // reads back as empty.
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                value = DefaultUserAgent;
            }

            userAgent = value;
        }
    }

    public CredentialCache Credentials
    {
        get { return credentials; }
    }

    private static IEnumerable<string> GetHeaderNames(WebHeaderCollection headers)
    {
        return headers.AllKeys;
    }

    public void SetCredentials(string path, string userName, string password)
    {
        var uri = new Uri(BaseUri + path);
        var scheme = Strings.Messages.AuthenticationScheme();
        credentials.Remove(uri, scheme);
        credentials.Add(uri, scheme, new NetworkCredential(userName, password));
    }

    /// <summary>
    /// Every verb method here passes no override URI and no callback, so it blocks until the final
    /// response after any retries.
    /// </summary>
    public ApiResponse Send(GetRequest request)
    {
        return Execute(request, null, null);
    }

    public ApiResponse Get(string url, CancelToken cancellation)
    {
        return Send(GetRequest.Create(url, cancellation));
    }

    public ApiResponse Get(string url, CaseInsensitiveDictionary query, CancelToken cancellation)
    {
        return Send(GetRequest.Create(url, query, cancellation));
    }

    public ApiResponse Get(string url, string accept, CaseInsensitiveDictionary query, CancelToken cancellation)
    {
        return Send(GetRequest.Create(url, accept, query, cancellation));
    }

    public ApiResponse Get(string url, string accept, CancelToken cancellation)
    {
        return Send(GetRequest.Create(url, accept, cancellation));
    }

    /// <summary>
    /// Only the modified-since value is placed in the request headers here.
    /// </summary>
    public ApiResponse Get(string url, string accept, DateTime modifiedSince, CancelToken cancellation)
    {
        return Send(GetRequest.Create(url, accept, modifiedSince, cancellation));
    }

    public ApiResponse Delete(DeleteRequest request)
    {
        return Execute(request, null, null);
    }

    public ApiResponse PostText(string url, string contentType, string content, CancelToken cancellation)
    {
        return Post(PostRequest.Create(url, contentType, content, cancellation));
    }

    public ApiResponse PostStream(string url, string contentType, Stream content, CancelToken cancellation)
    {
        return Post(PostRequest.Create(url, contentType, content, cancellation));
    }

    public ApiResponse PostForm(string url, string contentType, CaseInsensitiveDictionary form, CancelToken cancellation)
    {
        return Post(PostRequest.Create(url, contentType, form, cancellation));
    }

    public ApiResponse Post(PostRequest request)
    {
        return Execute(request, null, null);
    }

    public ApiResponse PutText(string url, string contentType, string content, CancelToken cancellation)
    {
        return Put(PutRequest.Create(url, contentType, content, cancellation));
    }

    public ApiResponse PutStream(string url, string contentType, Stream content, CancelToken cancellation)
    {
        return Put(PutRequest.Create(url, contentType, content, cancellation));
    }

    public ApiResponse PutForm(string url, string contentType, CaseInsensitiveDictionary form, CancelToken cancellation)
    {
        return Put(PutRequest.Create(url, contentType, form, cancellation));
    }

    public ApiResponse Put(PutRequest request)
    {
        return Execute(request, null, null);
    }

    public ApiResponse Head(HeadRequest request)
    {
        return Execute(request, null, null);
    }

    public ApiResponse Head(string url)
    {
        return Head(HeadRequest.Create(url));
    }

    /// <summary>
    /// Debug-only dump: status code and description, then every header name with its value.
    /// </summary>
    private void LogResponse(HttpWebResponse response)
    {
        Logger2.DebugFormat(Strings.Messages.ResponseStatusFormat(), (int)response.StatusCode, response.StatusDescription);

        foreach (var name in GetHeaderNames(response.Headers))
        {
            Logger2.DebugFormat(Strings.Messages.HeaderFormat(), name, response.Headers[name]);
        }
    }

    /// <summary>
    /// The Host line comes from RequestUri.Host, and the length line appears only when the builder
    /// reports a length. The value of header HeaderNames.HeaderKey08 is replaced with a placeholder
    /// so it never reaches the log. ProtocolVersion.ToString(2) prints, for example, "1.1".
    /// </summary>
    private void LogRequest(HttpWebRequest request, bool hasContentLength)
    {
        string contentLength = null;
        Logger2.DebugFormat(Strings.Messages.RequestLineFormat(), request.Method, CollectionHelper.FormatUri(request.RequestUri), request.ProtocolVersion.ToString(2));
        contentLength = request.ContentLength.ToString();
        Logger2.DebugFormat(Strings.Messages.HeaderFormat(), HeaderNames.HeaderKey24, request.RequestUri.Host);

        if (hasContentLength)
        {
            Logger2.DebugFormat(Strings.Messages.HeaderFormat(), HeaderNames.HeaderKey13, contentLength);
        }

        foreach (var name in GetHeaderNames(request.Headers))
        {
            Logger2.DebugFormat(Strings.Messages.HeaderFormat(), name, name == HeaderNames.HeaderKey08 ? Strings.Messages.HiddenValue() : request.Headers[name]);
        }
    }

    /// <summary>
    /// Fire-and-forget form. The return value of ExecuteCore is dropped, and the result reaches the
    /// caller only through the callback.
    /// </summary>
    protected void Execute(ClientRequest request, Action<ApiResponse> callback)
    {
        ExecuteCore(request, null, callback);
    }

    protected ApiResponse Execute(ClientRequest request, Uri uri)
    {
        return ExecuteCore(request, uri, null);
    }

    protected ApiResponse Execute(ClientRequest request, Uri uri, Action<ApiResponse> callback)
    {
        return ExecuteCore(request, uri, callback);
    }

    /// <summary>
    /// Runs the whole retry loop for one logical request and returns the final response. With a
    /// callback it returns an Aborted placeholder as soon as the asynchronous receive starts, and
    /// the real result goes to the callback. It throws only when an attempt fails with a
    /// non-transient exception, or with any exception after cancellation, which it turns into
    /// OperationCanceledException.
    /// </summary>
    private ApiResponse ExecuteCore(ClientRequest request, Uri uri, Action<ApiResponse> callback)
    {
        // The starting position of a seekable body is read before any attempt consumes it and is
        // given to the builder with this client.
        long position = 0L;

        if (request.Body != null && request.Body.CanSeek)
        {
            position = request.Body.Position;
        }

        var builder = new RequestBuilder(this, position);
        builder = builder.CreateRequest(request.RetryPolicy, request, uri, callback);

        if (Logger2.IsDebugEnabled)
        {
            this.LogRequest(builder.WebRequest, builder.HasContentLength);
        }

        // Checked after building and logging, so a request cancelled by now is never sent and
        // comes back as a synthetic Cancelled response.
        if (request.Cancellation != null && request.Cancellation.IsCancelled())
        {
            return new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
        }

        // A non-seekable body is used up by the first attempt and cannot be resent, so it blocks a
        // later retry.
        var canRepeat = request.Body == null || request.Body.CanSeek;
        ApiResponse response = null;
        var attemptCount = 0;
        Exception lastException = null;
        var asyncStarted = false;
        // Runs one attempt. It returns null for a transient failure that may still be retried and
        // for a request whose callback gets the response, turns any failure after cancellation
        // into OperationCanceledException, and rethrows everything else.
        Fn<RequestBuilder, ApiResponse> send = delegate (RequestBuilder current)
        {
            try
            {
                Logger2.DebugFormat(Strings.Messages.AttemptFormat(), current.WebRequest.RequestUri, current.Options.CurrentAttempt());
                // Counted before sending, so failed attempts are included. The count appears in
                // the exhausted-retries message.
                attemptCount++;
                var sent = SendOnce(current);
                // Stays true only when the callback path started an asynchronous receive. It ends
                // the loop without treating the null result as a failure.
                asyncStarted = sent == null && current.Callback != null;
                return sent;
            }
            catch (Exception ex)
            {
                if (request.Cancellation != null && request.Cancellation.IsCancelled())
                {
                    throw new OperationCanceledException(ex.Message, ex);
                }

                lastException = ex;

                if (current.Options.CanRetry && IsTransient(ex))
                {
                    // The warning logs the attempt number minus one.
                    Logger2.Warn(string.Format(Strings.Messages.RetryWarningFormat(), current.Options.CurrentAttempt() - 1), ex);
                    return null;
                }

                throw;
            }
        };
        RequestOptions options = builder.Options;
        response = send(builder);
        var failureRecorded = false;

        // Loops while the last attempt was a transient failure (null result and no asynchronous
        // receive), or while the reply is one of the four gateway or server errors. For example, a
        // 503 reply enters the loop, is recorded as a failure, waits the policy delay and is sent
        // again. A 404 reply leaves at once.
        while ((response == null && !asyncStarted) || (response != null && CollectionHelper.IsOneOf(response.Status, new object[] { HttpStatusInfo.InternalServerError, HttpStatusInfo.ServiceUnavailable, HttpStatusInfo.BadGateway, HttpStatusInfo.GatewayTimeout })))
        {
            // Each failed pass is recorded here. The flag stops the final bookkeeping from
            // counting the same failure twice.
            RequestStatistics.Instance.RecordFailure(GetRequestKey(request));
            failureRecorded = true;

            if (request.Cancellation != null && request.Cancellation.IsCancelled())
            {
                response = new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
                break;
            }

            options.Reset();

            if (options.CanRetry)
            {
                if (canRepeat)
                {
                    // The wait is cut into 1000 ms slices with a cancellation check after each
                    // one. For example, 2500 ms sleeps 1000, 1000, then 500, so a cancel is seen
                    // within about a second.
                    var delay = options.Delay;
                    int remaining = (int)delay.TotalMilliseconds;
                    var cancelled = false;

                    while (remaining > 0 && !cancelled)
                    {
                        if (remaining > 1000)
                        {
                            Thread.Sleep(1000);
                            remaining -= 1000;
                        }
                        else
                        {
                            Thread.Sleep(remaining);
                            remaining = 0;
                        }

                        cancelled = request.Cancellation != null && request.Cancellation.IsCancelled();
                    }

                    if (cancelled)
                    {
                        response = new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
                        break;
                    }

                    Logger2.DebugFormat(Strings.Messages.RetryingFormat(), options);
                    // A fresh builder and web request is made for each retry, because an
                    // HttpWebRequest cannot be sent a second time.
                    builder = builder.CreateRequest(options, request, uri, callback);
                    response = send(builder);
                    // Cleared so that the outcome of the new attempt is recorded, whether it
                    // succeeds or fails.
                    failureRecorded = false;
                    continue;
                }

                // Retries remain but the body cannot be replayed, so the loop stops with
                // ConnectionLost and the last exception.
                response = new ApiResponse(HttpStatusInfo.ConnectionLost, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty), lastException);
                break;
            }
            else
            {
                Logger2.Error(Strings.Messages.RetriesExhausted());

                // A 5xx reply is returned as it is once retries run out. A synthetic Unreachable
                // response is built only when no reply exists at all.
                if (response != null)
                {
                    break;
                }

                var message = string.Empty;

                // The body text is the last exception's message, or the attempt count when there
                // is no usable message. For example, four attempts with no exception text give the
                // FailedAttemptsFormat text for 4.
                if (lastException == null || string.IsNullOrEmpty(lastException.Message))
                {
                    message = string.Format(Strings.Messages.FailedAttemptsFormat(), attemptCount);
                }
                else
                {
                    message = lastException.Message;
                }

                response = new ApiResponse(HttpStatusInfo.Unreachable, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(message), lastException);
                break;
            }
        }

        // The loop can end with no response only when an asynchronous receive began, so this
        // Aborted value is what a callback-mode caller gets back at once.
        if (response == null)
        {
            response = new ApiResponse(HttpStatusInfo.Aborted, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty), lastException);
        }

        if (response.Status != null)
        {
            // Success means a positive status code outside the four retried 5xx statuses.
            // Synthetic statuses whose code is not positive fall to the failure branch, unless the
            // loop already counted them or the callback path owns the outcome.
            if (response.Status.StatusCode > 0 && response.Status != HttpStatusInfo.InternalServerError && response.Status != HttpStatusInfo.ServiceUnavailable && response.Status != HttpStatusInfo.BadGateway && response.Status != HttpStatusInfo.GatewayTimeout)
            {
                RequestStatistics.Instance.RecordSuccess(GetRequestKey(request));
            }
            else if (!failureRecorded && !asyncStarted)
            {
                RequestStatistics.Instance.RecordFailure(GetRequestKey(request));
            }
        }

        return response;
    }

    /// <summary>
    /// Decides whether an exception from one attempt may be retried. A SocketException always
    /// qualifies. A WebException qualifies when its inner exception's inner is a socket error, or
    /// when its status is outside the six listed statuses; for example, Timeout or ConnectFailure
    /// are retried, while TrustFailure is not. An IOException qualifies when it directly wraps a
    /// socket error, and any other exception qualifies when it wraps an IOException that wraps one.
    /// </summary>
    private bool IsTransient(Exception exception)
    {
        if (exception is SocketException)
        {
            return true;
        }

        var inner = exception.InnerException;

        if (exception is WebException)
        {
            if (inner != null && inner.InnerException is SocketException)
            {
                return true;
            }

            object status = ((WebException)exception).Status;

            if (!CollectionHelper.IsOneOf(status, new object[] { WebExceptionStatus.ServerProtocolViolation, WebExceptionStatus.RequestProhibitedByProxy,
                WebExceptionStatus.Success, WebExceptionStatus.ProxyNameResolutionFailure,
                WebExceptionStatus.TrustFailure, WebExceptionStatus.SecureChannelFailure }))
            {
                return true;
            }
        }
        else if (exception is IOException)
        {
            if (inner is SocketException)
            {
                return true;
            }
        }
        else if (inner != null && inner is IOException && inner.InnerException is SocketException)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The key under which RequestStatistics counts successes and failures. By default it is only
    /// the HTTP method, so all GETs share one entry; override it to key more finely.
    /// </summary>
    protected virtual string GetRequestKey(ClientRequest request)
    {
        return request.Method;
    }

    /// <summary>
    /// Used to wrap the upload stream in SendOnce. The download side uses CreateLegacyTransport
    /// instead.
    /// </summary>
    public virtual ClientConfiguration CreateTransport()
    {
        return ClientConfiguration.Create();
    }

    public virtual ClientConfiguration CreateLegacyTransport()
    {
        return ClientConfiguration.CreateLegacy();
    }

    /// <summary>
    /// Performs exactly one send: it checks cancellation, waits for a slot when the builder has
    /// state, writes the body, checks cancellation again and then receives. It returns null only
    /// when the callback path starts an asynchronous receive. Exceptions propagate so that the send
    /// delegate in ExecuteCore can classify them.
    /// </summary>
    private ApiResponse SendOnce(RequestBuilder builder)
    {
        var request = builder.RequestInfo;
        var webRequest = builder.WebRequest;
        var scope = builder.Transfer;
        var callback = builder.Callback;

        if (request.Cancellation != null && request.Cancellation.IsCancelled())
        {
            webRequest.Abort();
            return new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
        }

        if (builder.State != null)
        {
            builder.State.WaitForSlot();
        }

        // The body is written for every verb except the one DeleteRequest uses, HTTP's DELETE.
        if (request.Body != null && request.Method != FormatValidator.AllowedVerb2)
        {
            Stream stream = null;

            try
            {
                // Order matters: the compression layer sits outside the transport wrapper. It is
                // off: the request's Content-Length counts the body as it is.
                stream = webRequest.GetRequestStream();
                stream = new WrappedStream(stream, null, CreateTransport());
                stream = new CompressionStream(stream, CompressionMode.Off);
                this.WriteBody(request, stream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Closing the request stream in finally ends the upload, whether the write
                // succeeded or failed, before the response is requested.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        if (request.Cancellation != null && request.Cancellation.IsCancelled())
        {
            webRequest.Abort();
            return new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
        }

        return GetResponse(request, callback, webRequest, scope);
    }

    /// <summary>
    /// The token is cast to CancellationState for the copy. A null token casts to null, but a
    /// non-null token of another type throws InvalidCastException. With flag two set, the target is
    /// flushed only when the copy was not cancelled.
    /// </summary>
    private void WriteBody(ClientRequest request, Stream target)
    {
        if (request.Cancellation != null && request.Cancellation.IsCancelled())
        {
            return;
        }

        if (FeatureFlags.IsFlagTwoSet())
        {
            CollectionHelper.CopyStream(request.Body, target, (CancellationState)request.Cancellation);

            if (request.Cancellation != null && request.Cancellation.IsCancelled())
            {
                return;
            }

            target.Flush();
        }
        else
        {
            CollectionHelper.CopyStream(request.Body, target, (CancellationState)request.Cancellation);
        }
    }

    /// <summary>
    /// Receives the reply for one attempt, either synchronously or through BeginGetResponse with
    /// the callback. A WebException that carries a response, such as a 404 or a 503, is turned into
    /// a normal response. One without a response is rethrown by ReadResponse, so it counts as a
    /// failed attempt.
    /// </summary>
    private ApiResponse GetResponse(ClientRequest request, Action<ApiResponse> callback, HttpWebRequest webRequest, UriParserScope scope)
    {
        startTime = DateTime.Now;

        if (callback != null)
        {
            // Runs on a thread-pool thread. If the request is cancelled, the callback is never
            // invoked. Any failure other than cancellation while reading, including a rethrown
            // WebException with no response, is passed to the callback as an Unreachable response.
            AsyncCallback onResponse = delegate (IAsyncResult result)
            {
                HttpWebResponse asyncResponse = null;
                WebException asyncError = null;

                try
                {
                    using (scope)
                    {
                        if (request.Cancellation != null && request.Cancellation.IsCancelled())
                        {
                            webRequest.Abort();

                            if (request.Cancellation != null && request.Cancellation.IsCancelled())
                            {
                                return;
                            }
                        }

                        asyncResponse = webRequest.EndGetResponse(result) as HttpWebResponse;
                    }
                }
                catch (WebException ex)
                {
                    asyncError = ex;
                    asyncResponse = ex.Response as HttpWebResponse;
                }

                if (request.Cancellation != null && request.Cancellation.IsCancelled())
                {
                    webRequest.Abort();
                    return;
                }

                ApiResponse asyncResult;

                try
                {
                    asyncResult = ReadResponse(webRequest, asyncResponse, asyncError, request.BufferResponse, request.DownloadProgress, request.Cancellation);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    asyncResult = new ApiResponse(HttpStatusInfo.Unreachable, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(ex.Message ?? string.Empty), ex);
                }

                callback(asyncResult);
            };

            if (request.Cancellation != null && request.Cancellation.IsCancelled())
            {
                webRequest.Abort();
                return new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
            }

            webRequest.BeginGetResponse(onResponse, null);
            // Null tells ExecuteCore that the callback now owns the outcome.
            return null;
        }

        HttpWebResponse response = null;
        WebException error = null;

        try
        {
            // The scope is disposed as soon as the response headers arrive or the request fails,
            // before the body is read.
            using (scope)
            {
                if (request.Cancellation != null && request.Cancellation.IsCancelled())
                {
                    webRequest.Abort();
                    return new ApiResponse(HttpStatusInfo.Cancelled, new CaseInsensitiveDictionary(false), CollectionHelper.ToStream(string.Empty));
                }

                response = webRequest.GetResponse() as HttpWebResponse;
            }
        }
        catch (WebException ex)
        {
            error = ex;
            response = ex.Response as HttpWebResponse;
        }

        long requestLength = 0;

        // These lengths are used only for the summary log line. A seekable body reports its own
        // length, and otherwise the request's ContentLength is used.
        if (request.Body != null)
        {
            if (request.Body.CanSeek)
            {
                requestLength = request.Body.Length;
            }
            else
            {
                requestLength = webRequest.ContentLength;
            }
        }

        var result = ReadResponse(webRequest, response, error, request.BufferResponse, request.DownloadProgress, request.Cancellation);
        long responseLength = 0L;

        if (result.GetStream().CanSeek)
        {
            responseLength = result.GetStream().Length;
        }
        else if (response != null)
        {
            responseLength = response.ContentLength;
        }

        if (response != null)
        {
            Logger2.DebugFormat(Strings.Messages.RequestSummaryFormat(), response.StatusCode, response.Method, response.ProtocolVersion, requestLength, responseLength,
                response.ResponseUri);
        }

        return result;
    }

    /// <summary>
    /// Turns a received HttpWebResponse into an ApiResponse. With no response it rethrows the
    /// captured WebException. Cancellation aborts the request and throws
    /// OperationCanceledException. The status and headers are copied before the body is handled.
    /// </summary>
    private ApiResponse ReadResponse(HttpWebRequest webRequest, HttpWebResponse response, WebException error, bool bufferResponse, Action<long> progress, CancelToken cancellation)
    {
        if (response == null)
        {
            throw error;
        }

        if (cancellation != null && cancellation.IsCancelled())
        {
            webRequest.Abort();
            throw new OperationCanceledException();
        }

        if (Logger2.IsDebugEnabled)
        {
            this.LogResponse(response);
        }

        var status = HttpStatusInfo.FromHttpStatus(response.StatusCode);
        var headers = CaseInsensitiveDictionary.FromNameValueCollection(response.Headers);

        // With flag one set, a NoContent reply gets an empty body, and its response stream is
        // never opened.
        if (FeatureFlags.IsFlagOneSet() && status.Equals(HttpStatusInfo.NoContent))
        {
            return new ApiResponse(status, headers, CollectionHelper.ToStream(string.Empty), error);
        }

        Stream stream = null;

        if (cancellation != null && cancellation.IsCancelled())
        {
            webRequest.Abort();
            throw new OperationCanceledException();
        }

        stream = response.GetResponseStream();

        if (stream != null)
        {
            // Mirror of the upload chain: the compression layer sits outside the transport
            // wrapper, and is off as it is for uploads.
            stream = new WrappedStream(stream, CreateLegacyTransport(), null);
            stream = new CompressionStream(stream, CompressionMode.Off);
        }

        // Buffering is the default, since ClientRequest sets it to true, and it is also forced
        // when trace logging is on. The whole body is copied into memory and the connection is
        // closed. Without buffering, the live stream is returned and the caller must read and
        // dispose it.
        if (bufferResponse || Logger2.IsTraceEnabled)
        {
            var buffer = new MemoryStream();

            if (stream != null)
            {
                using (stream)
                {
                    if (cancellation != null && webRequest != null)
                    {
                        // If the request is cancelled during the copy, the handler aborts the web
                        // request, which stops a blocked read.
                        cancellation.AddCancelledHandler(
                            delegate (object sender, EventArgs args)
                            {
                                webRequest.Abort();
                            });
                    }

                    CollectionHelper.CopyStream(stream, buffer, (CancellationState)cancellation);

                    if (cancellation != null && cancellation.IsCancelled())
                    {
                        throw new OperationCanceledException();
                    }

                    // Rewound so that readers of the ApiResponse start at the first byte.
                    buffer.Position = 0L;
                    response.Close();
                }
            }

            var result = new ApiResponse(status, headers, buffer, error);

            if (Logger2.IsTraceEnabled)
            {
                if (buffer.Length > 0)
                {
                    Logger2.Debug(Strings.Messages.ResponseBodyStart());
                    Logger2.Debug(result.GetText());
                    Logger2.Debug(Strings.Messages.ResponseBodyEnd());
                }
                else
                {
                    Logger2.Debug(Strings.Messages.EmptyResponseBody());
                }
            }

            return result;
        }
        if (cancellation != null && cancellation.IsCancelled())
        {
            throw new OperationCanceledException();
        }

        return new ApiResponse(status, headers, stream, error);
    }

    /// <summary>
    /// Callback forms for GET and POST. They return at once when an asynchronous receive starts.
    /// </summary>
    public void Send(GetRequest request, Action<ApiResponse> callback)
    {
        Execute((ClientRequest)request, callback);
    }

    public void Post(PostRequest request, Action<ApiResponse> callback)
    {
        Execute((ClientRequest)request, callback);
    }

    /// <summary>
    /// False when no default proxy is set. True for any proxy that is not a WebProxy, because its
    /// address cannot be inspected. A WebProxy counts only when its Address is set.
    /// </summary>
    public static bool HasProxy()
    {
        if (WebRequest.DefaultWebProxy == null)
        {
            return false;
        }

        if (!(WebRequest.DefaultWebProxy is WebProxy))
        {
            return true;
        }

        return ((WebProxy)WebRequest.DefaultWebProxy).Address != null;
    }

    /// <summary>
    /// Empty here; subclasses may override it to adjust a web request.
    /// </summary>
    public virtual void ConfigureRequest(HttpWebRequest webRequest, ClientRequest request)
    {
    }

    /// <summary>
    /// Every Log helper below goes through this method, so overriding it redirects all of them.
    /// </summary>
    protected virtual AppLogger GetLogger()
    {
        return Logger2.Current;
    }

    protected void LogInfo(string name, string value)
    {
        GetLogger().InfoFormat(Strings.Messages.InfoPairFormat(), name, value);
    }

    protected void LogNotice(string message)
    {
        GetLogger().InfoFormat(Strings.Messages.NoticeFormat(), message);
    }

    protected void LogEvent(string message)
    {
        GetLogger().InfoFormat(Strings.Messages.EventFormat(), message);
    }

    protected void LogDetail(string message)
    {
        GetLogger().InfoFormat(Strings.Messages.DetailFormat(), message);
    }

    /// <summary>
    /// Reads response.Status, so the response must not be null.
    /// </summary>
    protected void LogError(string operation, string details, ApiResponse response, Exception exception)
    {
        GetLogger().Error(string.Format(Strings.Messages.ErrorFormat(), operation, response.Status, details), exception);
    }
}

/// <summary>
/// A description of one HTTP call: the method, URL, headers and body are fixed at construction,
/// while the progress hooks, buffering flag and tag can be changed afterwards. The static settings
/// are defaults shared by every request in the process.
/// </summary>
public class ClientRequest
{
    private readonly string method;
    private readonly string url;
    private readonly CaseInsensitiveDictionary headers;
    private Action<long> uploadProgress;
    private Action<long> downloadProgress;
    private bool bufferResponse;
    private Stream body;
    private CancelToken cancellation;
    private RequestOptions retryPolicy;
    /// <summary>
    /// Static and shared by all requests. They are read only when a request without an explicit
    /// policy is constructed, so changing them affects later requests only.
    /// </summary>
    private static int maxRetryCount;
    private static int retryBackoffMs;
    private static int maxParallelRequests;
    private object tag;

    public static int MaxRetryCount
    {
        get { return maxRetryCount; }
        set { maxRetryCount = value; }
    }

    public static int RetryBackoffMs
    {
        get { return retryBackoffMs; }
        set { retryBackoffMs = value; }
    }

    public static int MaxParallelRequests
    {
        get { return maxParallelRequests; }
        set { maxParallelRequests = value; }
    }

    /// <summary>
    /// Defaults: 3 retries, a 400 ms backoff base and 2 parallel requests.
    /// </summary>
    static ClientRequest()
    {
        MaxRetryCount = 3;
        RetryBackoffMs = 400;
        MaxParallelRequests = 2;
    }

    protected ClientRequest(string method, string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation) : this(method, url, headers, body, cancellation, null)
    {
    }

    protected ClientRequest(string method, string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation, RequestOptions retryPolicy)
    {
        this.method = method;
        this.url = url;
        this.headers = headers ?? new CaseInsensitiveDictionary(false);
        this.body = body;

        // For the PUT and POST verbs (AllowedVerb3, AllowedVerb5), header HeaderKey13 is set to
        // the zero-length value when the caller has not set it and the body is missing or a
        // seekable stream of length 0. A non-seekable body is left alone, because its length is
        // unknown.
        if (method == FormatValidator.AllowedVerb3 || method == FormatValidator.AllowedVerb5)
        {
            if (!this.headers.ContainsKey(HeaderNames.HeaderKey13))
            {
                if (body == null || body.CanSeek && body.Length == 0)
                {
                    this.headers[HeaderNames.HeaderKey13] = Strings.Messages.ZeroLength();
                }
            }
        }

        bufferResponse = true;
        this.cancellation = cancellation;

        // Without an explicit policy, each request gets its own ExponentialBackoff built from the
        // current static values, for example 3 and 400.
        if (retryPolicy == null)
        {
            this.retryPolicy = new ExponentialBackoff(MaxRetryCount, RetryBackoffMs);
        }
        else
        {
            this.retryPolicy = retryPolicy;
        }
    }

    public CancelToken Cancellation
    {
        get { return cancellation; }
    }

    public string Method
    {
        get { return method; }
    }

    public string Url
    {
        get { return url; }
    }

    public CaseInsensitiveDictionary Headers
    {
        get { return headers; }
    }

    public Stream Body
    {
        get { return body; }
    }

    public Action<long> UploadProgress
    {
        get { return uploadProgress; }
        set { uploadProgress = value; }
    }

    public Action<long> DownloadProgress
    {
        get { return downloadProgress; }
        set { downloadProgress = value; }
    }

    public bool BufferResponse
    {
        get { return bufferResponse; }
        set { bufferResponse = value; }
    }

    public RequestOptions RetryPolicy
    {
        get { return retryPolicy; }
    }

    /// <summary>
    /// Public route to a request with any method and a caller-supplied retry policy. The typed
    /// subclasses below always use the default policy.
    /// </summary>
    public static ClientRequest Create(string method, string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation, RequestOptions retryPolicy)
    {
        return new ClientRequest(method, url, headers, body, cancellation, retryPolicy);
    }

    public object Tag
    {
        get { return tag; }
        set { tag = value; }
    }
}

/// <summary>
/// Always bodiless and always uses the default retry policy. The query overloads append the
/// dictionary to the URL through CollectionHelper.AppendQuery.
/// </summary>
public class GetRequest : ClientRequest
{
    private GetRequest(string url, CaseInsensitiveDictionary headers, CancelToken cancellation) : base(FormatValidator.AllowedVerb1, url, headers, null, cancellation)
    {
    }

    public static GetRequest Create(string url, CancelToken cancellation)
    {
        return new GetRequest(url, null, cancellation);
    }

    public static GetRequest Create(string url, CaseInsensitiveDictionary query, CancelToken cancellation)
    {
        return new GetRequest(CollectionHelper.AppendQuery(url, query), null, cancellation);
    }

    public static GetRequest Create(string url, string accept, CancelToken cancellation)
    {
        var headers = new CaseInsensitiveDictionary(false);
        headers[HeaderNames.HeaderKey01] = accept;
        return new GetRequest(url, headers, cancellation);
    }

    public static GetRequest Create(string url, string accept, CaseInsensitiveDictionary query, CancelToken cancellation)
    {
        var headers = new CaseInsensitiveDictionary(false);
        headers[HeaderNames.HeaderKey01] = accept;
        return new GetRequest(CollectionHelper.AppendQuery(url, query), headers, cancellation);
    }

    public static GetRequest Create(string url, string accept, DateTime modifiedSince, CancelToken cancellation)
    {
        var headers = new CaseInsensitiveDictionary(false);
        // The date is formatted by CollectionHelper.ToHttpDate and stored under HeaderKey26.
        headers[HeaderNames.HeaderKey26] = CollectionHelper.ToHttpDate(modifiedSince);
        return new GetRequest(url, headers, cancellation);
    }
}

/// <summary>
/// Built with no cancellation token, so the cancellation checks in the send path never trigger for
/// it.
/// </summary>
public class HeadRequest : ClientRequest
{
    private HeadRequest(string url, CaseInsensitiveDictionary headers) : base(FormatValidator.AllowedVerb4, url, headers, null, null)
    {
    }

    public static HeadRequest Create(string url)
    {
        return new HeadRequest(url, null);
    }

    public static HeadRequest Create(string url, CaseInsensitiveDictionary query)
    {
        return new HeadRequest(CollectionHelper.AppendQuery(url, query), null);
    }
}

/// <summary>
/// Has no body and no cancellation token. SendOnce also skips body writing for its verb.
/// </summary>
public class DeleteRequest : ClientRequest
{
    private DeleteRequest(string url, CaseInsensitiveDictionary headers) : base(FormatValidator.AllowedVerb2, url, headers, null, null)
    {
    }

    public static DeleteRequest Create(string url)
    {
        return new DeleteRequest(url, null);
    }

    public static DeleteRequest Create(string url, CaseInsensitiveDictionary query)
    {
        return new DeleteRequest(CollectionHelper.AppendQuery(url, query), null);
    }
}

/// <summary>
/// The string overloads encode the text as UTF-8 into a MemoryStream. That stream can seek, so the
/// request can be retried and gets an exact length.
/// </summary>
public class PostRequest : ClientRequest
{
    private PostRequest(string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation) : base(FormatValidator.AllowedVerb5, url, headers, body, cancellation)
    {
    }

    public static PostRequest Create(string url, CaseInsensitiveDictionary query, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation)
    {
        return new PostRequest(CollectionHelper.AppendQuery(url, query), headers, body, cancellation);
    }

    public static PostRequest Create(string url, string contentType, CaseInsensitiveDictionary form, CancelToken cancellation)
    {
        return Create(url, contentType, CollectionHelper.ToFormData(form), cancellation);
    }

    public static PostRequest Create(string url, Stream body, CancelToken cancellation)
    {
        return new PostRequest(url, null, body, cancellation);
    }

    public static PostRequest Create(string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation)
    {
        return new PostRequest(url, headers, body, cancellation);
    }

    public static PostRequest Create(string url, string contentType, string content, CancelToken cancellation)
    {
        Stream body = new MemoryStream(Encoding.UTF8.GetBytes(content));
        return Create(url, contentType, body, cancellation);
    }

    public static PostRequest Create(string url, string contentType, Stream body, CancelToken cancellation)
    {
        var headers = new CaseInsensitiveDictionary(false);
        // The content type is stored under HeaderKey18. All headers other than this one start
        // empty.
        headers[HeaderNames.HeaderKey18] = contentType;
        return Create(url, headers, body, cancellation);
    }
}

public class PutRequest : ClientRequest
{
    private PutRequest(string url, CaseInsensitiveDictionary headers, Stream body, CancelToken cancellation) : base(FormatValidator.AllowedVerb3, url, headers, body, cancellation)
    {
    }

    public static PutRequest Create(string url, string contentType, CaseInsensitiveDictionary form, CancelToken cancellation)
    {
        return Create(url, contentType, CollectionHelper.ToFormData(form), cancellation);
    }

    public static PutRequest Create(string url, string contentType, string content, CancelToken cancellation)
    {
        Stream body = new MemoryStream(Encoding.UTF8.GetBytes(content));
        return Create(url, contentType, body, cancellation);
    }

    public static PutRequest Create(string url, string contentType, Stream body, CancelToken cancellation)
    {
        var headers = new CaseInsensitiveDictionary(false);
        headers[HeaderNames.HeaderKey18] = contentType;
        return new PutRequest(url, headers, body, cancellation);
    }
}

/// <summary>
/// Holds the status, headers, optional error and body stream of one reply. The body can be buffered
/// once into a byte array and then read many times. syncRoot guards that buffer so that concurrent
/// readers do not buffer it twice.
/// </summary>
public class ApiResponse
{
    private readonly HttpStatusInfo status;
    private readonly CaseInsensitiveDictionary headers;
    private readonly Stream stream;
    private readonly Exception error;
    private string text;
    private byte[] content;

    public ApiResponse(HttpStatusInfo status, CaseInsensitiveDictionary headers, Stream stream) : this(status, headers, stream, null)
    {
    }

    public ApiResponse(HttpStatusInfo status, CaseInsensitiveDictionary headers, Stream stream, Exception error)
    {
        this.status = status;
        this.headers = headers;
        this.stream = stream;
        this.error = error;
    }

    public CaseInsensitiveDictionary Headers
    {
        get { return headers; }
    }

    public HttpStatusInfo Status
    {
        get { return status; }
    }

    public Exception Error
    {
        get { return error; }
    }

    /// <summary>
    /// Once buffered, each call returns a new read-only MemoryStream over the same bytes. A
    /// seekable source is buffered first; buffering reads it from position 0 to the end and
    /// disposes it. A non-seekable source is returned as it is, so it can be read only once, and
    /// only if nothing buffered it earlier.
    /// </summary>
    public Stream GetStream()
    {
        lock (syncRoot)
        {
            if (content != null)
            {
                return new MemoryStream(content, false);
            }
        }

        if (stream.CanSeek)
        {
            BufferContent();
            return new MemoryStream(content, false);
        }

        return stream;
    }

    /// <summary>
    /// Null when there was no exception. Otherwise the body text follows the message on a new line,
    /// which buffers the body.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            if (error == null)
            {
                return null;
            }
            return error.Message + Environment.NewLine + GetText();
        }
    }

    public TextReader GetTextReader()
    {
        lock (syncRoot)
        {
            if (content == null)
            {
                return new StreamReader(GetStream());
            }

            return new StreamReader(new MemoryStream(content, false));
        }
    }

    /// <summary>
    /// Decodes the buffered bytes as UTF-8 on the first call and returns the cached string after
    /// that. An empty body gives an empty string.
    /// </summary>
    public string GetText()
    {
        BufferContent();

        if (text == null)
        {
            text = Encoding.UTF8.GetString(content);
        }

        return text;
    }

    /// <summary>
    /// DTDs are ignored and no resolver is set, so no external entities or documents are fetched.
    /// CheckCharacters is false, so characters outside the XML range do not stop parsing.
    /// </summary>
    public XmlReader GetXmlReader()
    {
        var settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.XmlResolver = null;
        settings.CheckCharacters = false;
        return XmlReader.Create(GetTextReader(), settings);
    }

    public TorbeRo.Base.Json.JsonReader GetJsonReader()
    {
        return new TorbeRo.Base.Json.JsonReader(GetTextReader());
    }

    public XmlDocument GetXmlDocument()
    {
        var document = new XmlDocument();
        // A null resolver stops Load from fetching any external resource named by the document.
        document.XmlResolver = null;
        document.Load(GetTextReader());
        return document;
    }

    public override string ToString()
    {
        return GetText();
    }

    private object syncRoot = new object();

    /// <summary>
    /// Copies the whole source in 512-byte chunks into an array and then disposes the source, so
    /// later calls find the array and do nothing. A seekable source is rewound first, so its full
    /// content is taken even if it was read before. An empty source gives a zero-length array.
    /// </summary>
    private void BufferContent()
    {
        lock (syncRoot)
        {
            if (content == null)
            {
                    if (stream.CanSeek)
                    {
                        stream.Position = 0L;
                    }

                    var byteBuffer = new byte[512];

                    using (var memoryStream = new MemoryStream(512))
                    {
                        using (Stream source = stream)
                        {
                            int count;
                            while ((count = source.Read(byteBuffer, 0, 512)) > 0)
                            {
                                memoryStream.Write(byteBuffer, 0, count);
                            }

                            memoryStream.Position = 0L;
                            content = new byte[memoryStream.Length];
                            memoryStream.Read(content, 0, content.Length);
                        }
                    }
            }
        }
    }
}


/// <summary>
/// A header dictionary whose keys compare with OrdinalIgnoreCase, so "Accept" and "ACCEPT" refer to
/// the same entry. The copy constructors copy the entries with the same comparer. KeepHeaders is
/// only stored, and it keeps the enum's default value unless it is passed in or set.
/// </summary>
public class CaseInsensitiveHeaders : Dictionary<string, HttpFileHeader>
{
    public CaseInsensitiveHeaders() : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    public CaseInsensitiveHeaders(KeepHeadersType keepHeaders) : base(StringComparer.OrdinalIgnoreCase)
    {
        KeepHeaders = keepHeaders;
    }

    public CaseInsensitiveHeaders(CaseInsensitiveHeaders source) : base(source, StringComparer.OrdinalIgnoreCase)
    {
    }

    public CaseInsensitiveHeaders(CaseInsensitiveHeaders source, KeepHeadersType keepHeaders) : base(source, StringComparer.OrdinalIgnoreCase)
    {
        KeepHeaders = keepHeaders;
    }

    private KeepHeadersType keepHeaders;

    public KeepHeadersType KeepHeaders
    {
        get { return keepHeaders; }
        set { keepHeaders = value; }
    }
}
