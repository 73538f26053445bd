/*
 * Wraps a Glacier-style vault service in signed HTTP calls: vault, archive, multipart-upload, job
 * and download operations. Each public operation builds a GlacierRequest aimed at the endpoint
 * configured for the given region and fills in its resource path, verb, headers and body. It then
 * sends the request through IssueAwsRequest, which attaches the throttle shared by every instance
 * and turns HTTP failures into typed exceptions. The overrides AuthorizeRequest, GetRequestTime,
 * CreateRetryPolicy and UriStart supply the signing, timestamp, retry and URI-prefix behaviour for
 * the base HTTP client. Downloads return the response stream together with a length, job output is
 * parsed lazily as CSV or JSON inventory rows, and GetAllParts follows a marker across pages.
 */
using ByteRange = ChunkRange;
using DataReader = JsonObject;
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using App.Strings;
using TorbeRo.Client.Options;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.Base.Json;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Glacier.Exceptions;
using TorbeRo.S3Client.Glacier.Jobs;

public partial class GlacierClient : DefaultHttpClient
{
    /// <summary>
    /// m_signatureKey is used only by SigV4Signer.ComputeSignature in AuthorizeRequest, and
    /// m_accessKeyID only by the authorization header built there. Both are set once, in the
    /// constructor.
    /// </summary>
    private String m_signatureKey;
    private String m_accessKeyID;
    private GlacierClientSettings m_generalOptions;
    /// <summary>
    /// Built once when the type is initialised, from the global options as they stand at that
    /// moment. It is handed to every request that any GlacierClient instance sends, so all
    /// instances share one throttle, and later changes to those options do not resize it.
    /// </summary>
    private static RequestThrottle requestThrottler = new RequestThrottle(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.RequestThrottlerNumRequests, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.RequestThrottlerTimeFrameWidth);
    /// <summary>
    /// String.Split on this array breaks the CSV header at every comma and ignores quoting.
    /// </summary>
    private static char[] CsvSeparators = new char[] { ',' };

    /// <summary>
    /// Backs onto the same field the constructor sets, so a subclass that assigns Settings changes
    /// what later requests read through m_generalOptions.
    /// </summary>
    protected GlacierClientSettings Settings
    {
        get
        {
            return m_generalOptions;
        }
        set
        {
            m_generalOptions = value;
        }
    }

    public RetrievalTracker EndpointResolver { get; private set; }

    public GlacierClient(GlacierClientSettings generalOptions, String accessKeyID, String signatureKey)
    {
        m_signatureKey = signatureKey;
        m_accessKeyID = accessKeyID;
        m_generalOptions = generalOptions;

        // Built once from the constructor's settings. The casts throw InvalidCastException if
        // generalOptions is not a StorageProviderBase or if the value returned by A() is not a
        // GlacierSettings.
        EndpointResolver = RetrievalTracker.ForGlacierSettings((GlacierSettings)((StorageProviderBase)generalOptions).A());
    }

    /// <summary>
    /// The settings are read on every call, so a change to UseSSL takes effect on the next request.
    /// When UseSSL is set, the property returns a table string instead of the base prefix;
    /// GetServerTimeUtc puts this prefix in front of the request domain.
    /// </summary>
    protected override String UriStart
    {
        get
        {
            if (((GlacierSettings)((StorageProviderBase)m_generalOptions).A()).UseSSL)
            {
                return StringTable.GetString67();
            }
            return base.UriStart;
        }
    }

    /// <summary>
    /// Sends a bare request to the domain only to read a date header from whatever comes back. On
    /// success it returns true with the parsed value in serverTime. On any failure it returns false
    /// and leaves serverTime at DateTime.MinValue.
    /// </summary>
    private bool GetServerTimeUtc(GlacierRequest request, out DateTime serverTime)
    {
        serverTime = DateTime.MinValue;

        bool haveDate = false;

        try
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(this.UriStart + request.GetDomain());

            // Keying the connection group on the managed thread id keeps this probe on connections
            // that other threads do not share.
            httpWebRequest.ConnectionGroupName = Convert.ToString(Thread.CurrentThread.ManagedThreadId);
            httpWebRequest.Method = FormatValidator.AllowedVerb4;

            try
            {
                using (WebResponse response = httpWebRequest.GetResponse())
                {
                    serverTime = DateTime.Parse(response.Headers[StringTable.GetString84()]);

                    haveDate = true;
                }
            }
            catch (WebException ex)
            {
                // Error statuses still carry the header, so a 4xx or 5xx reply is as good as a
                // success for reading the time. Only a failure with no response at all, such as a
                // timeout, gives no date.
                if (ex.Response != null)
                {
                    using (WebResponse errorResponse = ex.Response)
                    {
                        serverTime = DateTime.Parse(errorResponse.Headers[StringTable.GetString84()]);

                        haveDate = true;
                    }
                }
            }
        }
        catch (Exception)
        {
            // Catches everything from the probe, including a DateTime.Parse failure raised inside
            // the WebException handler. Any failure is logged and turned into a false return, so a
            // bad clock source never fails the caller.
            LogFacade.WarnFormat5(StringTable.GetString85(), request.GetDomain());
        }

        return haveDate;
    }

    protected override RetryPolicy CreateRetryPolicy()
    {
        // The global options are read at each call, so retry count and delay follow the current
        // configuration.
        return new ExtendedRetryPolicy(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
    }

    protected override DateTime GetRequestTime(RequestBase requestParameters)
    {
        DateTime serverTime;

        // The && short-circuits, so when the option is off no probe request is sent at all. The
        // local clock in UTC is used both then and when the probe returns false.
        if (!(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseServerTimeInRequests && GetServerTimeUtc((GlacierRequest)requestParameters, out serverTime)))
        {
            serverTime = DateTime.UtcNow;
        }

        return serverTime;
    }

    private HttpResponseWrapper IssueAwsRequest(GlacierRequest request)
    {
        // Every request that goes out through this method shares the one static throttle.
        request.SetThrottle(requestThrottler);
        // A request built without headers gets an empty case-insensitive dictionary, so the header
        // write below always has a target. The cast requires that dictionary to derive from
        // Dictionary<string, string>, and the value written replaces any existing value under that
        // key.
        if (request.GetHeaders() == null)
        {
            request.SetHeaders(new CaseInsensitiveDictionary(false));
        }
        ((Dictionary<string, string>)request.GetHeaders())[StringTable.GetString982()] = StringTable.GetString983();

        try
        {
            try
            {
                return Send(request);
            }
            catch (LightWebException ex)
            {
                // Only LightWebException is handled here. A request id header found on the failed
                // response is logged, and the failure is then wrapped so the outer catch can map
                // it by status code.
                var webException = ex.WebException;
                //get AmzRequestId from headers
                if (webException.Response != null)
                {
                    foreach (object key in webException.Response.Headers.Keys)
                    {
                        // The comparison is ordinal and case-sensitive, so a header whose name
                        // differs only in case is not logged. The loop stops at the first match.
                        if (string.Compare((String)key, StringTable.Gd(), StringComparison.Ordinal) == 0)
                        {
                            LogFacade.Error3(String.Format(StringTable.GetString984(), ex.WebException.Response.Headers[StringTable.Gd()]));
                            break;
                        }
                    }
                }

                var exception = new GlacierWebException(ex);

                // If no service error body could be read from the response, the bare throw
                // rethrows the original LightWebException. The outer catch handles only
                // GlacierWebException, so that exception passes through unmapped.
                if (exception.GlacierErrorResponse == null)
                    throw;

                throw exception;
            }
        }
        catch (GlacierWebException ex)
        {
            // Maps the HTTP status to a specific exception type. For 400, 401 and 403 the
            // GlacierWebException itself becomes the inner exception. For the later codes
            // ex.InnerException is passed instead, so the original LightWebException is what
            // callers see as the cause.
            if (ex.HttpStatusCode == HttpStatusCode.BadRequest)
            {
                throw new BadRequestException(ex.Message, ex);
            }
            if (ex.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                throw new SignatureException(ex.Message, ex);
            }
            if (ex.HttpStatusCode == HttpStatusCode.Forbidden)
            {
                // A 403 whose error code equals the GM() table value is logged and raised as
                // SignatureDoesNotMatchException. Every other 403 becomes Status403Exception.
                if (ex.GlacierErrorResponse.A() == StringTable.GM())
                {
                    LogFacade.Error3(request.C().C());

                    throw new SignatureDoesNotMatchException(ex);
                }
                throw new Status403Exception(ex.Message, ex);
            }
            if (ex.HttpStatusCode == HttpStatusCode.NotFound)
            {
                throw new Status404Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                throw new Status407Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.Gone)
            {
                throw new Status410Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.PreconditionFailed)
            {
                throw new Status412Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.InternalServerError)
            {
                throw new Status500Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.BadGateway)
            {
                throw new Status502Exception(ex.Message, ex.InnerException);
            }
            if (ex.HttpStatusCode == HttpStatusCode.ServiceUnavailable)
            {
                throw new Status503Exception(ex.Message, ex.InnerException);
            }
            // Any status not listed above rethrows the GlacierWebException unchanged.
            throw;
        }
    }

    /// <summary>
    /// A value without the marker string comes back untouched. A value with it is split on spaces
    /// with empty entries removed and rejoined with the GetString17 separator. For example, " a  b
    /// c " becomes a, separator, b, separator, c: leading and trailing spaces are dropped and runs
    /// of spaces collapse to one separator.
    /// </summary>
    private static String FixHeaderValue(String headerValue)
    {
        if (!headerValue.Contains(StringTable.GetString985()))
        {
            return headerValue;
        }

        StringBuilder fixedHeaderValueBuilder = new StringBuilder();

        String[] parts = headerValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < parts.Length; i++)
        {
            if (i > 0 && parts.Length > 1)
                fixedHeaderValueBuilder.Append(StringTable.GetString17());

            fixedHeaderValueBuilder.Append(parts[i]);
        }

        return fixedHeaderValueBuilder.ToString();
    }

    /// <summary>
    /// UploadArchive, InitiateArchiveRetrieval and UploadMultipartPart all call this first, so a
    /// null range fails before any request is built.
    /// </summary>
    private static void CheckUploadRange(ArchiveChecksum uploadRange)
    {
        if (uploadRange == null)
        {
            throw new Exception(StringTable.GetString986());
        }
    }

    /// <summary>
    /// The method is an iterator, so nothing is read and no header check runs until enumeration
    /// begins. Rows come out one line at a time as the caller pulls them, and disposing the
    /// enumerator disposes the reader along with the stream under it.
    /// </summary>
    internal static IEnumerable<ArchiveRecord> ReadInventoryCsv(Stream stream)
    {
        using (TextReader reader = new StreamReader(stream))
        {
            string header = reader.ReadLine();
            // An empty stream gives a null header and fails here, as does a blank first line.
            if (string.IsNullOrEmpty(header))
            {
                throw new Exception(StringTable.GetString1023());
            }

            string[] columns = header.Split(CsvSeparators);
            string[] expectedColumns = new string[] { StringTable.fK(), StringTable.GetString924(), StringTable.fE(), StringTable.GetString944(), StringTable.ff() };
            // The header must contain exactly these five columns in this order, with a
            // case-sensitive match. Extra, missing or reordered columns all throw, and the message
            // lists the expected names.
            if (!columns.SequenceEqual(expectedColumns))
            {
                throw new CSVParseException(StringTable.GetString1024() + string.Join(",", expectedColumns));
            }

            while (true)
            {
                string line;
                try
                {
                    line = reader.ReadLine();
                }
                catch (OutOfMemoryException ex)
                {
                    // A single line too long to fit in memory is reported as a CSV parse error
                    // rather than as OutOfMemoryException.
                    throw new CSVParseException(StringTable.GetString1025(), ex);
                }

                if (line == null)
                {
                    yield break;
                }

                // A null from ArchiveRecord.D means the row is skipped silently, and reading
                // continues with the next line.
                ArchiveRecord record = ArchiveRecord.D(line);
                if (record != null)
                {
                    yield return record;
                }
            }
        }
    }

    /// <summary>
    /// Lazy like ReadInventoryCsv. It looks for the first JSON array in the stream, wherever it
    /// appears, and yields one record per element of that array.
    /// </summary>
    private static IEnumerable<ArchiveRecord> ReadInventoryJson(Stream stream)
    {
        using (TextReader reader = new StreamReader(stream))
        {
            using (JsonReader jsonReader = new JsonReader(reader))
            {
                // The empty loop runs until F() returns false or a() equals StartArray. The check
                // below tells these two exits apart.
                while (jsonReader.F() && jsonReader.a() != JsonToken.StartArray)
                {
                }

                // If the stream ended before any array started, there are no records to read, so
                // the method throws.
                if (jsonReader.a() != JsonToken.StartArray)
                {
                    throw new JsonReaderException(StringTable.GetString1026());
                }

                // Each pass builds a DataReader over the reader at its current position and stops
                // at EndArray or at the end of input. Elements after a missing EndArray are read
                // for as long as input lasts.
                while (jsonReader.F() && jsonReader.a() != JsonToken.EndArray)
                {
                    DataReader jsonReadHelper = new DataReader(jsonReader);

                    yield return ArchiveRecord.A(jsonReadHelper);
                }
            }
        }
    }

    /// <summary>
    /// Signs the request with SigV4Signer in dependent steps: canonical request, then string to
    /// sign, then the ComputeSignature value, then the authorization header. Each step consumes the
    /// output of the one before it, so the order cannot change. All three later calls pass the same
    /// GetString988 service name.
    /// </summary>
    override protected void AuthorizeRequest(WebRequest webRequest, RequestBase parameters)
    {
        GlacierRequest request = (GlacierRequest)parameters;

        CaseInsensitiveDictionary headers = SigV4Signer.CreateSortedHeaders(webRequest.Headers, parameters.GetDomain());
        //Glacier-specific patch for user-defined metadata
        if (headers.ContainsKey(StringTable.GetString987()))
        {
            // The collapsed header value from FixHeaderValue is the one that goes into the
            // canonical request and the signed header list.
            headers[StringTable.GetString987()] = FixHeaderValue(headers[StringTable.GetString987()]);
        }

        // A request with no content is signed with the signer's empty-payload hash.
        String fileHash = SigV4Signer.EmptyPayloadHash;

        if (webRequest.ContentLength > 0)
        {
            // If request.B() is non-null, it is used as the payload hash as is. Only when it is
            // null is the body hashed here, through ByteFormatter.A.
            fileHash = request.B() == null ? ByteFormatter.A(parameters.GetBody()) : request.B();
        }

        String canonicalRequest = SigV4Signer.BuildCanonicalRequest(headers, request.b(), request.GetMethod(), parameters.Resource(), parameters.GetDomain(), fileHash, false);

        String stringToSign = SigV4Signer.BuildStringToSignPrefix(request.GetDate(), request.a(), canonicalRequest, StringTable.GetString988());

        String signingKey = SigV4Signer.ComputeSignature(m_signatureKey, stringToSign, request.GetDate(), request.a(), StringTable.GetString988());

        String signature = SigV4Signer.BuildAuthorizationHeader(headers, signingKey, m_accessKeyID, request.GetDate(), request.a(), StringTable.GetString988());

        // Every intermediate value is kept on the request by request.A, along with the final
        // header.
        request.A(new AuthorizationParts(canonicalRequest, stringToSign, signingKey, signature));

        // The variable named signature holds the full result of BuildAuthorizationHeader, and that
        // result is the value written to the header.
        webRequest.Headers[HeaderNames.HeaderKey08] = signature;
    }

    /// <summary>
    /// Returns the number after the slash, or -1 when it cannot be used. For example, "0-99/1000"
    /// splits into two parts and gives 1000. Three or more parts, a second part equal to Hh(), or a
    /// non-numeric second part all give -1.
    /// </summary>
    private static long ParseContentRange(string contentRange)
    {
        string[] parts = contentRange.Split(new char[] { '/' });
        if (parts.Length != 2)
        {
            return -1;
        }
        if (parts[1] == StringTable.Hh())
        {
            return -1;
        }
        long value;
        if (!long.TryParse(parts[1], out value))
        {
            return -1;
        }
        return value;
    }

    /// <summary>
    /// Downloads specified bytes from archive.
    /// </summary>
    /// <param name="vaultRegion">Aws region.</param>
    /// <param name="vaultName">Name of the Vault.</param>
    /// <param name="jobId">Job id.</param>
    /// <param name="byteRange">Byte range to download.</param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public ContentStream DownloadArchive(StorageKey2 vaultRegion, string vaultName, string jobId, ByteRange byteRange, CancelToken callback)
    {
        // Both names are checked before any request is built. An empty string is rejected the same
        // way as null.
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        if (string.IsNullOrEmpty(jobId))
        {
            throw new ArgumentNullException(StringTable.GetString990());
        }

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString992() + jobId + StringTable.GetString993();

        // Every operation selects its endpoint by indexing m_generalOptions.a() with the region,
        // and sets request.A from B() of that same entry.
        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb1);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());

        // Without a byte range no headers are set here, and IssueAwsRequest then supplies an empty
        // dictionary.
        if (byteRange != null)
        {
            var headers = new CaseInsensitiveDictionary(false);
            headers[HeaderNames.HeaderKey36] = byteRange.C();
            request.SetHeaders(headers);
        }

        request.SetCancelable(callback);

        var response = IssueAwsRequest(request);

        try
        {
            var tmp = (HttpWebResponse)response.GetResponse();

            // The length is -1 unless the status is 200 or 206. On 200, Convert.ToInt64 turns a
            // missing header into 0. On 206 the length comes from ParseContentRange, so it is the
            // number after the slash, or -1.
            var length = -1L;

            if (tmp.StatusCode.Equals(HttpStatusCode.OK))
            {
                length = Convert.ToInt64(tmp.Headers[HeaderNames.HeaderKey13]);
            }
            else if (tmp.StatusCode.Equals(HttpStatusCode.PartialContent))
            {
                length = ParseContentRange(tmp.Headers[HeaderNames.HeaderKey17]);
            }

            // On success the caller owns the response stream through ContentStream and must close
            // it.
            return new ContentStream(response.GetResponseStream(), length);
        }
        catch
        {
            // Any failure after the send closes the response stream before rethrowing, so the
            // connection is not left open.
            if (response.GetResponseStream() != null)
            {
                response.GetResponseStream().Close();
            }
            throw;
        }
    }

    /// <summary>
    /// Downloads an archive.
    /// </summary>
    /// <param name="vaultRegion"></param>
    /// <param name="vaultName"></param>
    /// <param name="jobId"></param>
    /// <param name="byteRange"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public Stream OpenResumableDownload(StorageKey2 vaultRegion, string vaultName, string jobId, ByteRange byteRange, CancelToken callback)
    {
        // The retry count is read from the global options when the stream is created.
        var attempts = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts;

        var stream = new RangedDownloadStream(attempts, this, vaultRegion, vaultName, jobId, byteRange, callback);

        // Open runs before the stream is returned, so a failure on the first request shows up
        // here, not on the first read.
        stream.Open();

        return stream;
    }

    /// <summary>
    /// The vault and upload details are written as a JSON body. The call returns a pair made of the
    /// location header and the GetString995 header from the response.
    /// </summary>
    public virtual TextPair InitiateMultipartUpload(StorageKey2 vaultRegion, string vaultName, ArchiveDescription data, CancelToken callback)
    {
        //Full request URI
        var uri = StringTable.GetString991() + vaultName + StringTable.GetString994();

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb5);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        // encoding content
        var input = new JsonBuilder();
        data.Ei(input);

        // The body stream stays open until the response has been read, because the request and
        // response usings are nested inside it. Content length and request.a are both taken from
        // this stream before SetBody.
        using (var inputStream = ByteFormatter.C(input.ToString()))
        {
            var headers = new CaseInsensitiveDictionary(false);
            headers[HeaderNames.HeaderKey13] = Convert.ToString(inputStream.Length);

            request.a(ByteFormatter.A(inputStream));
            request.SetBody(inputStream);
            request.SetHeaders(headers);

            using (var response = IssueAwsRequest(request))
            {
                // Each header value is read from the response while it is still undisposed.
                var archiveUri = response.GetResponse().Headers[HeaderNames.HeaderKey31];

                var archiveId = response.GetResponse().Headers[StringTable.GetString995()];

                var requestId = response.GetResponse().Headers[StringTable.Gd()];
                LogFacade.InfoFormat2(StringTable.GetString996(), new object[] { vaultRegion, vaultName, requestId, archiveUri, archiveId, requestId });

                return new TextPair(archiveUri, archiveId);
            }
        }
    }

    /// <summary>
    /// Uploads a chunk, using specified information.
    /// </summary>
    public virtual void UploadPart(StorageKey2 vaultRegion, string vaultName, string uploadId, Stream inputStream, byte[] partChecksum, long streamOffset, long length,
        bool rangeHasLength, long totalLength, CancelToken callback)
    {
        // Sends one piece of a multipart upload. Errors come back as the exceptions from
        // IssueAwsRequest, and the response is disposed straight away because only success
        // matters.
        var uri = StringTable.GetString991() + vaultName + StringTable.GetString997() + uploadId;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb3);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);
        request.a(ByteFormatter.A(inputStream));
        request.SetCompressed(false);

        var headers = new CaseInsensitiveDictionary(false);
        headers[StringTable.GetString998()] = ByteFormatter.b(partChecksum);
        headers[StringTable.Gm()] = request.B();
        headers[HeaderNames.HeaderKey13] = Convert.ToString(length);
        // The range covers offset through offset+length-1, both inclusive. For example, offset
        // 1048576 with length 1048576 gives 1048576 and 2097151. The total is written only when
        // rangeHasLength is true; otherwise the Hh() table value is used. length must match the
        // number of bytes inputStream supplies, since it is also the content length.
        headers[HeaderNames.HeaderKey17] = String.Format(StringTable.GetString999(), streamOffset, streamOffset + length - 1, rangeHasLength ? Convert.ToString(totalLength) : StringTable.Hh());
        headers[HeaderNames.HeaderKey18] = ContentTypes.eJ;

        request.SetHeaders(headers);
        request.SetBody(inputStream);

        using (IssueAwsRequest(request))
        {
        }

        LogFacade.InfoFormat4(StringTable.GetString1000(), headers[HeaderNames.HeaderKey17], headers[HeaderNames.HeaderKey13]);
    }

    /// <summary>
    /// Delegates to ListVaults with a null second argument and 1000 as the third.
    /// </summary>
    public virtual IEnumerable<ArchiveRecordContext> ListJobs(StorageKey2 vaultRegion, CancelToken callback)
    {
        return ListVaults(vaultRegion, null, 1000, callback);
    }

    /// <summary>
    /// Lists jobs filtered by status and completion.
    /// </summary>
    /// <param name="vaultRegion">AWS region.</param>
    /// <param name="vaultName">Name of the vault.</param>
    /// <param name="status">Status of the job.</param>
    /// <param name="completed">Whether the job is completed.</param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public virtual IEnumerable<GlacierJob> ListJobsByStatus(StorageKey2 vaultRegion, string vaultName, GlacierJobStatus? status, bool? completed, CancelToken callback)
    {
        // Passes null for the two arguments between vaultName and status.
        return ListJobs(vaultRegion, vaultName, null, null, status, completed, callback);
    }

    /// <summary>
    /// A single request with no body. The response is used only to log the request id header.
    /// </summary>
    public virtual void CreateVault(StorageKey2 vaultRegion, string vaultName, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }

        var uri = StringTable.GetString991() + vaultName;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb3);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat3(StringTable.GetString1001(), vaultRegion, vaultName, id);
        }
    }

    /// <summary>
    /// The id is checked before vaultName, so when both are empty the id error is the one raised.
    /// The id is appended to the path after GetString1003.
    /// </summary>
    public virtual void DeleteArchive(StorageKey2 vaultRegion, string vaultName, string jobId, CancelToken callback)
    {
        if (string.IsNullOrEmpty(jobId))
        {
            throw new ArgumentNullException(StringTable.GetString1002());
        }

        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString1003() + jobId;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb2);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat2(StringTable.GetString1004(), new object[] { vaultRegion, vaultName, jobId, id });
        }
    }

    /// <summary>
    /// Uses the same verb as DeleteArchive, but on the bare vault path.
    /// </summary>
    public virtual void DeleteVault(StorageKey2 vaultRegion, string vaultName, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }

        var uri = StringTable.GetString991() + vaultName;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb2);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat3(StringTable.GetString1005(), vaultRegion, vaultName, id);
        }
    }

    /// <summary>
    /// Sends the same verb to the path used by UploadPart and GetAllParts, vault plus GetString997
    /// plus archiveId, and logs the request id.
    /// </summary>
    public virtual void DeleteVaultPolicy(StorageKey2 vaultRegion, string vaultName, string archiveId, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        if (string.IsNullOrEmpty(archiveId))
        {
            throw new ArgumentNullException(StringTable.GetString1006());
        }

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString997() + archiveId;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb2);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat2(StringTable.GetString1007(), new object[] { vaultRegion, vaultName, archiveId, id });
        }
    }

    /// <summary>
    /// Uploads the whole archive in one request. The result is built from three response headers:
    /// GetString1010, GetString998 and the location header.
    /// </summary>
    public virtual ArchiveUploadResult UploadArchive(StorageKey2 vaultRegion, string vaultName, ArchiveChecksum uploadRange,
        System.IO.Stream data, long dataLength, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        CheckUploadRange(uploadRange);

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString1008();

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);

        var headers = new CaseInsensitiveDictionary(false);
        if (uploadRange != null)
        {
            headers[StringTable.GetString987()] = uploadRange.D();
        }
        // Two headers are computed from data: the tree hash and the ByteFormatter.A value. The
        // declared dataLength becomes the content length.
        headers[StringTable.GetString998()] = ByteFormatter.b(TreeHash.ComputeTreeHash(data));
        headers[StringTable.Gm()] = ByteFormatter.A(data);
        headers[HeaderNames.HeaderKey13] = Convert.ToString(dataLength);

        request.SetMethod(FormatValidator.AllowedVerb5);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);
        request.SetBody(data);
        request.SetHeaders(headers);
        request.SetCompressed(false);

        // The response id is logged together with the GetString1010 header before the result is
        // built.
        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat3(StringTable.GetString1009(), response.GetResponse().Headers[StringTable.GetString1010()], vaultName, id);
            return new ArchiveUploadResult(response.GetResponse().Headers[StringTable.GetString1010()], response.GetResponse().Headers[StringTable.GetString998()], response.GetResponse().Headers[HeaderNames.HeaderKey31]);
        }
    }

    /// <summary>
    /// Sends no body. The range description and datalength go only into headers, and the call
    /// returns the GetString1014 header paired with the location header.
    /// </summary>
    public virtual NameValuePair InitiateArchiveRetrieval(StorageKey2 vaultRegion, string vaultName, ArchiveChecksum uploadRange, long datalength, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        CheckUploadRange(uploadRange);

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString1011();

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb5);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        var headers = new CaseInsensitiveDictionary(false);

        if (uploadRange != null)
        {
            headers[StringTable.GetString987()] = uploadRange.D();
        }
        headers[StringTable.GetString1012()] = Convert.ToString(datalength);

        request.SetHeaders(headers);

        using (var response = IssueAwsRequest(request))
        {
            var id = response.GetResponse().Headers[StringTable.Gd()];
            LogFacade.InfoFormat2(StringTable.GetString1013(), new object[] { response.GetResponse().Headers[StringTable.GetString1014()], vaultRegion, vaultName, id });

            return new NameValuePair(response.GetResponse().Headers[StringTable.GetString1014()], response.GetResponse().Headers[HeaderNames.HeaderKey31]);
        }
    }

    /// <summary>
    /// Sends to the upload's path with the overall tree hash and the archive size in headers. The
    /// response is turned into a StorageKey from the same three headers that UploadArchive reads.
    /// </summary>
    public virtual StorageKey UploadMultipartPart(StorageKey2 vaultRegion, string vaultName, string uploadId, ArchiveChecksum uploadRange, byte[] treeHash, long archiveSize, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        if (string.IsNullOrEmpty(uploadId))
        {
            throw new ArgumentNullException(StringTable.GetString1006());
        }
        CheckUploadRange(uploadRange);

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString997() + uploadId;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb5);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        var headers = new CaseInsensitiveDictionary(false);
        headers[StringTable.GetString998()] = ByteFormatter.b(treeHash);
        headers[StringTable.GetString1015()] = Convert.ToString(archiveSize);

        request.SetHeaders(headers);

        using (var response = IssueAwsRequest(request))
        {
            WebHeaderCollection responseHeaders = response.GetResponse().Headers;
            return new StorageKey(responseHeaders[StringTable.GetString1010()], responseHeaders[StringTable.GetString998()], responseHeaders[HeaderNames.HeaderKey31]);
        }
    }

    public virtual IEnumerable<GlacierVault> ListAllVaults(GlacierVault request, CancelToken callback)
    {
        throw new NotSupportedException();
    }

    public virtual IEnumerable<GlacierVault> ListVaultInventories(StorageKey2 vaultRegion, string vaultName, CancelToken callback)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// This is an iterator, so vault.c is not called and the null check does not run until
    /// enumeration begins. Only then does a null index throw InvalidOperationException.
    /// </summary>
    public virtual IEnumerable<ArchiveRecord> ReadJobOutputRows(ArchiveRecordContext vault, bool inverse, CancelToken callback)
    {
        var curVaultIndex = vault.c(callback);

        if (curVaultIndex == null)
        {
            throw new InvalidOperationException(String.Format(StringTable.GetString1037(), vault));
        }

        var archives = curVaultIndex.EnumerateItems(callback);

        foreach (var archive in archives)
        {
            yield return archive;
        }
    }

    public virtual IEnumerable<ArchiveRecord> ReadVaultInventory(GlacierVault request)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Describes one job.
    /// </summary>
    /// <param name="vaultRegion">AWS region.</param>
    /// <param name="vaultName">Name of the vault.</param>
    /// <param name="jobId">Id of the job.</param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public virtual GlacierJob DescribeJob(StorageKey2 vaultRegion, string vaultName, string jobId, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        if (string.IsNullOrEmpty(jobId))
        {
            throw new ArgumentNullException(StringTable.GetString990());
        }

        var uri = StringTable.GetString991() + vaultName + StringTable.GetString992() + jobId;

        var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        request.SetMethod(FormatValidator.AllowedVerb1);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (var response = IssueAwsRequest(request))
        {
            // The nested usings dispose the JSON reader, text reader, buffered stream and response
            // in reverse order, including when parsing throws.
            using (Stream strm = new BufferedStream(response.GetResponseStream()))
            {
                using (TextReader sr = new StreamReader(strm))
                {
                    using (var jsonReader = new JsonReader(sr))
                    {
                        var jsonReadHelper = new DataReader(jsonReader);

                        var job = GlacierJob.Create(jsonReadHelper, true);

                        LogFacade.InfoFormat3(StringTable.GetString1016(), job, vaultRegion, vaultName);

                        return job;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lazy: the resumable download is not opened until enumeration starts. It stays open until
    /// enumeration finishes or the enumerator is disposed. A format equal to GetString1038 is read
    /// as CSV; any other value, null included, is read as JSON.
    /// </summary>
    public IEnumerable<ArchiveRecord> ReadJobOutput(StorageKey2 vaultRegion, string vaultName, string jobId, string format, CancelToken callback)
    {
        using (Stream stream = new BufferedStream(OpenResumableDownload(vaultRegion, vaultName, jobId, null, callback)))
        {
            if (format == StringTable.GetString1038())
            {
                foreach (var record in ReadInventoryCsv(stream))
                {
                    yield return record;
                }
            }
            else
            {
                foreach (var record in ReadInventoryJson(stream))
                {
                    yield return record;
                }
            }
        }
    }

    public virtual void CancelJob(ArchiveRecordContext vault, CancelToken callback)
    {
    }

    /// <summary>
    /// Collects the whole part list by following the marker returned with each page. The loop
    /// always runs at least once, so partList is non-null when the method returns normally.
    /// </summary>
    public virtual PartList GetAllParts(StorageKey2 vaultRegion, string vaultName, string uploadId, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }
        if (string.IsNullOrEmpty(uploadId))
        {
            throw new ArgumentNullException(StringTable.GetString1006());
        }

        string partMarker = null;
        int? partLimit = null;

        PartList partList = null;

        do
        {
            // A fresh query builder and request are made on every page, so nothing carries over
            // except the marker.
            var dict = new QueryBuilder(true);

            dict.A(new Fn<string, string>(ByteFormatter.IdentityText));

            var request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
            request.A(new List<String>());

            // The marker goes into the query and, URI-encoded, into the list returned by
            // request.b(). That list is sorted after both optional entries are added.
            if (partMarker != null)
            {
                dict.A(StringTable.Go(), partMarker);
                request.b().Add(StringTable.GetString1017() + SigV4Signer.UriEncode(dict.C()[StringTable.Go()], true));
            }
            if (partLimit != null)
            {
                dict.A(StringTable.GetString1018(), (long)partLimit.Value, false);
                request.b().Add(StringTable.GetString1019() + SigV4Signer.UriEncode(dict.C()[StringTable.GetString1018()], true));
            }
            request.b().Sort();

            var uri = StringTable.GetString991() + vaultName + StringTable.GetString997() + uploadId;

            request.Query = dict.a();
            request.SetMethod(FormatValidator.AllowedVerb1);
            request.SetResource(uri);
            request.A(m_generalOptions.a()[vaultRegion].B());
            request.SetCancelable(callback);

            using (var response = IssueAwsRequest(request))
            {
                LogFacade.InfoFormat2(StringTable.GetString1020(), new object[] { uploadId, request.a(), partLimit, partMarker == null ? string.Empty : String.Format(StringTable.GetString1021(), partMarker) });

                // The manual try/finally blocks dispose the JSON reader, the text reader and the
                // buffered stream in reverse order, the same as nested usings.
                Stream strm = new BufferedStream(response.GetResponseStream());
                try
                {
                    TextReader sr = new StreamReader(strm);
                    try
                    {
                        var jsonReader = new JsonReader(sr);
                        try
                        {
                            var jsonReadHelper = new DataReader(jsonReader);

                            // Only the first page creates the PartList. Every later page's array
                            // is passed to partList.A.
                            if (partList == null)
                            {
                                partList = PartList.A(jsonReadHelper);
                            }

                            var list = jsonReadHelper.Get<JsonArray>(StringTable.GetString1022());

                            partList.A(list);

                            // A null marker ends the loop after this page has been added.
                            partMarker = jsonReadHelper.Get<string>(StringTable.GetString290());
                        }
                        finally
                        {
                            if (jsonReader != null)
                                ((IDisposable)jsonReader).Dispose();
                        }
                    }
                    finally
                    {
                        if (sr != null)
                            ((IDisposable)sr).Dispose();
                    }
                }
                finally
                {
                    if (strm != null)
                        ((IDisposable)strm).Dispose();
                }
            }
        }
        while (partMarker != null);

        return partList;
    }

    public virtual GlacierVault GetVaultNotifications(StorageKey2 vaultRegion, string vaultName, string uploadId)
    {
        throw new NotSupportedException();
    }

    public virtual void RemoveVaultNotifications(GlacierVault request)
    {
        throw new NotSupportedException();
    }
}
