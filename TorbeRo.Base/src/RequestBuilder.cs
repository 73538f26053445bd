/*
 * Turns a ClientRequest into a configured HttpWebRequest for a RequestClient. A builder made by
 * the constructor acts as a template holding the owning client and the body offset. CreateRequest
 * reads that template and returns a new builder carrying the web request, the source request, the
 * options, the callback and a UriParserScope. Along the way the URL is resolved against an
 * endpoint, timeouts are scaled to the declared content length, client default headers are merged
 * in, and each header is routed to a dedicated HttpWebRequest property or to the header collection
 * before the client's ConfigureRequest hook runs.
 */
using System;
using System.Net;

using TorbeRo.Base.Exceptions;

/// <summary>
/// HTTP request that may be sent to a service.
/// </summary>
internal class RequestBuilder
{
    /// <summary>
    /// Timeout in milliseconds used for requests.
    /// </summary>
    private const int BufferSize = 100000;  //100K

    private RequestClient service;

    /// <summary>
    /// This is the position a seekable request body is moved to. Every builder made by
    /// CreateRequest gets the same value.
    /// </summary>
    private long offset;

    /// <summary>
    /// Creates HTTP service request.
    /// </summary>
    /// <param name="_secureHttpService">Owner HTTP service class.</param>
    /// <param name="_offset">Stream's offset.</param>
    public RequestBuilder(RequestClient _secureHttpService, long _offset)
    {
        this.service = _secureHttpService;
        this.offset = _offset;

        this.State = _secureHttpService.Pipeline;
    }

    /// <summary>
    /// Creates a copy of request object with new content and parameters.
    /// </summary>
    /// <returns></returns>
    public RequestBuilder CreateRequest(RequestOptions _options, ClientRequest _request, Uri _endpoint,
        Action<ApiResponse> _progressCallback)
    {
        var newRequest = new RequestBuilder(this.service, this.offset);
        newRequest.service = this.service;
        newRequest.RequestInfo = _request;
        newRequest.Callback = _progressCallback;
        newRequest.Options = _options;

        string uri = _request.Url;

        // A null endpoint falls back to the client's BaseUri. A URL that begins with the endpoint
        // text is cut down to the rest, e.g. the endpoint text followed by "items" becomes
        // "items", so joining it to the endpoint does not repeat the endpoint.
        Uri endpoint = _endpoint ?? (this.service.BaseUri);
        if ((!string.IsNullOrEmpty(uri)) && (endpoint != null))
            if (uri.StartsWith(endpoint.ToString()))
            {
                uri = uri.Substring(endpoint.ToString().Length);
            }

        // When the request carries headers, this is that same collection, so the default headers
        // merged below are written into the caller's ClientRequest.
        CaseInsensitiveDictionary requestHeaders = _request.Headers ?? new CaseInsensitiveDictionary(false);
        Uri uriForRequest = new Uri(endpoint + uri);
        HttpWebRequest request = System.Net.WebRequest.Create(uriForRequest) as HttpWebRequest;
        // Connection groups follow the managed thread id, so requests built on one thread share
        // pooled connections and requests from other threads do not.
        request.ConnectionGroupName = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();


        long contentLength = -1;

        //Buffering is only enabled for small files less than 1MB 
        if (requestHeaders.ContainsKey(HeaderNames.HeaderKey13))
        {
            // long.Parse runs outside the try below, so a non-numeric value throws FormatException
            // straight to the caller. Bodies under 1048576 bytes are buffered, e.g. 524288 is
            // buffered while 2097152 is streamed.
            contentLength = long.Parse(requestHeaders[HeaderNames.HeaderKey13]);

            if (contentLength < (1024 * 1024)) //1MB
            {
                request.AllowWriteStreamBuffering = true;
            }
            else
            {
                request.AllowWriteStreamBuffering = false;
            }
        }

        // BufferSize (100000) is used as milliseconds here, giving 100 seconds.
        request.ReadWriteTimeout = BufferSize;

        if (CollectionHelper.Contains(_request.Method, FormatValidator.AllowedVerb3, FormatValidator.AllowedVerb5) && contentLength > 0)
        {
            // 10 KB chunk size
            long chunkSize = 10240; 
            // Under a rate limit below 10240 bytes per second, the chunk shrinks to four fifths of
            // the rate using integer division, e.g. 5000 gives 4000.
            if (service.CreateTransport().HasLimit())
            {
                // make it small, to avoid interrupt delays
                if (service.CreateTransport().GetBytesPerSecond() < chunkSize)
                    chunkSize = checked((service.CreateTransport().GetBytesPerSecond() / 5) * 4);
            }

            // each 1000ms we send (chunkSize)
            long deltaTimeout = checked(contentLength * 1000) / chunkSize;

            //NOTE: deltaTimeout can cause overflow
            if (deltaTimeout > Int32.MaxValue)
            {
                // deltaTimeout is the milliseconds needed to send the body at chunkSize bytes per
                // second; the checked product throws OverflowException on overflow. A value above
                // Int32.MaxValue becomes -1, which HttpWebRequest treats as no timeout.
                request.Timeout = -1; //INFINITE
            }
            else if (deltaTimeout < 100000) //0.1 M
            {
                // Short transfers keep the 100 second floor, e.g. 500000 bytes at 10240 per second
                // gives 48828 ms, which is raised to 100000.
                request.Timeout = BufferSize; //for GetResponse method    
            }
            else
            {
                // For example, 5242880 bytes at 10240 per second gives 512000 ms.
                request.Timeout = (int)deltaTimeout;
            }
        }
        else
        {
            request.Timeout = BufferSize;
        }

        request.Credentials = this.service.Credentials;
        // Redirect responses are returned to the caller instead of being followed.
        request.AllowAutoRedirect = false;
        request.UserAgent = service.UserAgent;
        request.Method = _request.Method;
        
        // Default headers are added to the request headers.
        foreach (string headerName in service.DefaultHeaders.Keys)
        {
            // Client defaults overwrite request headers of the same name.
            requestHeaders[headerName] = service.DefaultHeaders[headerName];
        }

        string pathAndQuery = null;
        foreach (string headerName in requestHeaders.Keys)
        {
            string headerValue = requestHeaders[headerName];
            // This throw sits outside the try, so it is not rewrapped by the catch below.
            if (CollectionHelper.HasLineBreak(headerValue))
            {
                throw ClientLibException.A(TorbeRo.Base.Properties.Resources.strFormatInvalidHeaderValue,
                    headerName, headerValue);
            }
            try
            {
                // HttpWebRequest refuses some headers through its Headers collection, so matching
                // names go to ContentType, Accept, IfModifiedSince and ContentLength instead.
                // Names are compared ignoring case.
                if (string.Equals(headerName, HeaderNames.HeaderKey18, StringComparison.InvariantCultureIgnoreCase))
                {
                    request.ContentType = headerValue;
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey01, StringComparison.InvariantCultureIgnoreCase))
                {
                    request.Accept = headerValue;
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey26, StringComparison.InvariantCultureIgnoreCase))
                {
                    request.IfModifiedSince = CollectionHelper.ParseHttpDate(headerValue);
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey13, StringComparison.InvariantCultureIgnoreCase))
                {
                    request.ContentLength = long.Parse(headerValue);

                    newRequest.HasContentLength = true;
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey24, StringComparison.InvariantCultureIgnoreCase))
                {
                    // This value is not sent as a header; it is passed to the UriParserScope at
                    // the end.
                    pathAndQuery = headerValue;
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey36, StringComparison.InvariantCultureIgnoreCase))
                {
                    // HeaderSetter calls the non-public AddWithoutValidate method by reflection,
                    // skipping the collection's own checks.
                    HeaderSetter helper = new HeaderSetter(request);
                    helper.SetHeader(headerName, headerValue);
                }
                else if (string.Equals(headerName, HeaderNames.HeaderKey41, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the presence of this header matters; its value is ignored.
                    request.SendChunked = true;
                }
                else
                {
                    request.Headers[headerName] = headerValue;
                }
            }
            catch (Exception e)
            {
                // Any failure while applying a header, such as an unparsable date or length, is
                // rewrapped with the header name, the value and the original message.
                throw ClientLibException.Create(e, Strings.Messages.Mb(),
                    headerName, headerValue, e.Message);
            }
        }

        // This runs after all headers are applied, so the client sees and can change the finished
        // request.
        service.ConfigureRequest(request, _request);

        if (uriForRequest.Scheme != Uri.UriSchemeHttp)
        {
            // For any scheme other than plain http, a request carrying either of these two header
            // names is refused.
            if (requestHeaders.ContainsKey(Strings.Messages.Mc()) ||
                requestHeaders.ContainsKey(Strings.Messages.MD()))
            {
                throw new Exception("AmazonS3 does not support setting of Content-Encoding and Content-MD5 attributes for https connections");
            }
        }

        newRequest.WebRequest = request;

        // Only seekable bodies are repositioned; other bodies are left where they stand.
        if ((_request.Body != null) && (_request.Body.CanSeek == true))
        {
            // Set position in stream
            _request.Body.Position = this.offset;
        }

        // This is built last, after WebRequest is assigned. pathAndQuery is null when that header
        // was absent.
        newRequest.Transfer = new UriParserScope(newRequest.WebRequest, pathAndQuery);

        return newRequest;
    }

    /// <summary>
    /// Gets the request description this request was built from.
    /// </summary>
    public ClientRequest RequestInfo { get; private set; }

    /// <summary>
    /// Gets HTTP request.
    /// </summary>
    public HttpWebRequest WebRequest { get; private set; }

    /// <summary>
    /// Gets the path and query scope of the request.
    /// </summary>
    public UriParserScope Transfer { get; private set; }

    /// <summary>
    /// Gets progress callback.
    /// </summary>
    public Action<ApiResponse> Callback { get; private set; }

    /// <summary>
    /// Gets whether a content length header was set.
    /// </summary>
    public bool HasContentLength { get; private set; }

    /// <summary>
    /// Gets request options.
    /// </summary>
    public RequestOptions Options { get; private set; }

    /// <summary>
    /// Gets the owner service's pipeline.
    /// </summary>
    public RequestThrottle State { get; private set; }
}
