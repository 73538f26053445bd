/*
 * Signs and sends Azure Blob Service requests for one account, either with the shared key the
 * client holds or by asking a security gateway service to produce the signature. Each public
 * operation picks a verb, share, blob and query string and passes them into the chain of
 * SendRequest overloads. Those overloads fill default and version-dependent headers, tag the
 * request with its target, and retry 500 or 503 responses while the transport allows it. When the
 * base class prepares the outgoing HttpWebRequest it calls ConfigureRequest, which stamps the
 * date, builds the canonical string through GetCanonicalizedString and the six-argument GetUri,
 * and writes the authorization header. Instance state read during signing includes BaseUri, the
 * clock skew and, for gateway clients, the account name the gateway returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.SG;
using CancellationToken = CancelToken;
using ETagValue = ChunkRange;
using HeaderCollection = CaseInsensitiveDictionary;
using HttpTransport = ExponentialBackoff;
using IHttpTransport = RequestOptions;
using RestClientBase = RequestClient;
using StorageEndpoint = TorbeRo.Client.SG.GatewayClient;
using StorageRequest = ClientRequest;
using StorageResponse = ApiResponse;
using StorageStatus = HttpStatusInfo;
using XmlValueReader = CollectionHelper;

/// <summary>
/// Represents connection to Azure Blob Service
/// </summary>
public class AzureStorageClient : RestClientBase
{
    private static readonly Regex rexBlobChars = new Regex(Localization.ServiceNames.da());
    /// <summary>
    /// Matched against query strings while the signed resource is built; only its second capture
    /// group is used, appended after the EL separator.
    /// </summary>
    private static readonly Regex rexPageBlockRange = new Regex(Localization.ServiceNames.dB());

    /// <summary>
    /// Written to the version header by SendRequest when the caller supplies none. It is a public
    /// static field, so changing it affects every client instance, including requests already being
    /// prepared.
    /// </summary>
    public static string ApiVersion = Localization.ServiceNames.db();

    /// <summary>
    /// Not readonly because gateway clients start with an empty name and ConfigureRequest
    /// overwrites it with the account name the gateway returns on each signing call.
    /// </summary>
    private string m_accountName;
    private readonly string m_sharedSecret;
    /// <summary>
    /// Invoked twice on every SendRequest call: once for the transport that decides retries, and
    /// once more for the transport handed to the request itself.
    /// </summary>
    private readonly Fn<IHttpTransport> m_httpStreamFactory;
    private readonly bool m_secureSend;
    private readonly string m_host;

    /// <summary>
    /// Created lazily by GetEndpoint and reused for the rest of the client's life.
    /// </summary>
    private StorageEndpoint m_endpoint;

    #region Security Gateway Data
    private bool m_isPathStyle;

    public bool IsPathStyle
    {
        get { return m_isPathStyle; }
        private set { m_isPathStyle = value; }
    }

    private string m_serviceUrl;

    public string ServiceUrl
    {
        get { return m_serviceUrl; }
        set { m_serviceUrl = value; }
    }

    private bool m_useSecurityGateway;

    public bool UseSecurityGateway
    {
        get { return m_useSecurityGateway; }
        set { m_useSecurityGateway = value; }
    }

    private string m_gatewayAccount;

    public string GatewayAccount
    {
        get { return m_gatewayAccount; }
        set { m_gatewayAccount = value; }
    }

    /// <summary>
    /// Set only by the gateway constructor; sent with the password and GatewayAccount on every
    /// gateway signing call.
    /// </summary>
    private string m_gatewayUserName;

    public string GatewayUserName
    {
        get { return m_gatewayUserName; }
        private set { m_gatewayUserName = value; }
    }

    private string m_gatewayPassword;

    public string GatewayPassword
    {
        get { return m_gatewayPassword; }
        private set { m_gatewayPassword = value; }
    }
    #endregion

    /// <summary>
    /// Added to the local clock when ConfigureRequest stamps the request date; exposed read-write
    /// as ClockSkew.
    /// </summary>
    private TimeSpan m_timeDiff = TimeSpan.Zero;

    #region Constructor
    /// <summary>
    /// Each call of the returned delegate reads the retry count and delay from the global options
    /// at that moment, so option changes apply to transports created afterwards.
    /// </summary>
    private static Fn<IHttpTransport> DefaultTransportFactory
    {
        get
        {
            return delegate
            {
                return new HttpTransport(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
            };
        }
    }

    /// <summary>
    /// Builds the service base address. Path style puts the account after the host as the first
    /// path segment; virtual-host style puts the account before the host, joined by the dE
    /// separator. A null host falls back to the default for the chosen style. Trailing slashes are
    /// trimmed first so the address ends with exactly one separator; for example, a host given as
    /// "h//" becomes "h".
    /// </summary>
    private static Uri BuildServiceUri(bool useHttps, string host, string accountName, bool isPathStyle)
    {
        if (host == null)
        {
            if (isPathStyle)
                host = Localization.ServiceNames.dC();
            else
                host = StorageConstants.DefaultVersion;
        }
        host = host.TrimEnd('/');

        // The dD scheme value is the one the private constructor compares against to set UseHttps.
        string scheme = useHttps ? Localization.ServiceNames.dD() : Localization.ServiceNames.dc();
        if (isPathStyle)
        {
            return new Uri(string.Concat(scheme, Localization.ServiceNames.dd(), host,
                Localization.ServiceNames.g(), accountName, Localization.ServiceNames.g()));
        }
        return new Uri(string.Concat(scheme, Localization.ServiceNames.dd(), accountName,
            Localization.ServiceNames.dE(), host, Localization.ServiceNames.g()));
    }

    /// <summary>
    /// Addresses the gateway host directly; no account name goes into this address.
    /// </summary>
    private static Uri BuildGatewayUri(bool useHttps, string host)
    {
        string scheme = useHttps ? Localization.ServiceNames.dD() : Localization.ServiceNames.dc();
        return new Uri(scheme + Localization.ServiceNames.dd() + host.TrimEnd('/') + Localization.ServiceNames.g());
    }

    /// <summary>
    /// Create a connection to Azure 
    /// </summary>
    /// <param name="accountName">Account name</param>
    /// <param name="sharedSecret">Azure shared key</param>
    /// <param name="baseHost">Base host of the service</param>
    /// <param name="isPathStyle">if the account is addressed in the path</param>
    /// <param name="useHttps">if https should be used</param>
    /// <param name="httpStreamFactory">Factory for creating a transport for requests</param>
    public AzureStorageClient(string accountName, string sharedSecret, string baseHost, bool isPathStyle, bool useHttps, Fn<IHttpTransport> httpStreamFactory)
        : this(accountName, sharedSecret, isPathStyle, BuildServiceUri(useHttps, baseHost, accountName, isPathStyle), httpStreamFactory)
    {
    }

    /// <summary>
    /// Create a connection to Azure that used by Security Gateway Client
    /// </summary>
    /// <param name="userName">Security Gateway user name</param>
    /// <param name="password">Security Gateway password</param>
    /// <param name="accountName">Account name</param>
    /// <param name="serviceUrl">Security Gateway service url</param>
    /// <param name="gatewayHost">Host requests are sent to</param>
    /// <param name="useHttps">if https should be used</param>
    /// <param name="httpStreamFactory">Factory for creating a transport for requests</param>
    public AzureStorageClient(string userName, string password, string accountName, string serviceUrl, string gatewayHost, bool useHttps, Fn<IHttpTransport> httpStreamFactory)
        : this(Localization.ServiceNames.de(), Localization.ServiceNames.dF(), false, BuildGatewayUri(useHttps, gatewayHost), httpStreamFactory)
    {
        // The chained constructor received the de and dF values as account and key, and its checks
        // ran on those. The account is then cleared here; ConfigureRequest fills m_accountName
        // through the gateway's out parameter, while the caller's account is kept in
        // GatewayAccount for the gateway call.
        m_accountName = string.Empty;
        UseSecurityGateway = true;
        GatewayAccount = accountName;
        GatewayUserName = userName;
        GatewayPassword = password;
        ServiceUrl = serviceUrl;
        // An empty password is only logged, not rejected; construction still succeeds.
        if (string.IsNullOrEmpty(password))
            Logger.b(Localization.ServiceNames.df(), userName);
    }

    /// <summary>
    /// Base constructor. Creates a connection to Azure.
    /// </summary>
    /// <param name="accountName">Account name</param>
    /// <param name="sharedSecret">Azure shared key</param>
    /// <param name="isPathStyle">if the account is addressed in the path</param>
    /// <param name="uri">Common Uri for all connections</param>
    /// <param name="httpStreamFactory">Factory for creating a transport for requests</param>
    private AzureStorageClient(string accountName, string sharedSecret, bool isPathStyle, Uri uri, Fn<IHttpTransport> httpStreamFactory)
        : base(uri)
    {
        // These checks run for every client, including the gateway constructor, which passes its
        // own values here.
        if (string.IsNullOrEmpty(accountName))
            throw new ArgumentException(Resources.strAccountNameCannotBeBlank);
        if (string.IsNullOrEmpty(sharedSecret))
            throw new ArgumentException(Resources.strSharedKeyCannotBeBlank);

        m_accountName = accountName;
        m_sharedSecret = sharedSecret;
        // A null factory falls back to a transport built from the global retry settings.
        m_httpStreamFactory = httpStreamFactory ?? DefaultTransportFactory;
        m_host = uri.Host;
        // UseHttps is derived from the final address, so it follows the scheme string chosen in
        // BuildServiceUri or BuildGatewayUri.
        m_secureSend = uri.Scheme.Equals(Localization.ServiceNames.dD(), StringComparison.InvariantCultureIgnoreCase);
        IsPathStyle = isPathStyle;
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Azure Account name 
    /// </summary>
    public string AccountName
    {
        get { return m_accountName; }
    }

    public bool UseHttps
    {
        get { return m_secureSend; }
    }

    public TimeSpan ClockSkew
    {
        get { return m_timeDiff; }
        set { m_timeDiff = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Builds an unsigned URL on BaseUri. An empty blobName, or one ending with the g separator, is
    /// treated as a folder prefix: the path becomes the share name alone and three query fields are
    /// added, the last carrying blobName when it is non-empty. Otherwise the escaped path-style
    /// path from the four-argument GetUri is used, and for the dG share a leading dg is removed by
    /// dropping the first six characters.
    /// </summary>
    public string BuildQueryUrl(string shareName, string blobName)
    {
        string signature = GetUri(shareName, blobName, null, RequestStyle.Path);
        string baseUri = BaseUri.ToString();
        bool appendBucket = string.IsNullOrEmpty(blobName) || blobName.EndsWith(Localization.ServiceNames.g());
        if (appendBucket)
            signature = shareName;
        else if (shareName == Localization.ServiceNames.dG() && signature.StartsWith(Localization.ServiceNames.dg()))
            signature = signature.Substring(6);

        UrlBuilder qs = new UrlBuilder(baseUri + signature, true);
        if (appendBucket)
        {
            qs.AddField(Localization.ServiceNames.dH(), Localization.ServiceNames.CG());
            qs.AddField(Localization.ServiceNames.dh(), Localization.ServiceNames.dI());
            if (!string.IsNullOrEmpty(blobName))
                qs.AddField(Localization.ServiceNames.cH(), blobName);
        }
        return qs.ToUrl();
    }

    /// <summary>
    /// Produces a shared access URL signed locally with the account key; this path never calls the
    /// gateway. The string to sign joins permission, start, expiry, canonical resource and
    /// identifier with the dL separator, then appends the version and five response-header
    /// overrides depending on ApiVersion. The same values go into the query string, followed by the
    /// signature.
    /// </summary>
    public string BuildSharedAccessUrl(RequestStyle requestStyle, string method, string shareName, string blobName,
                                       DateTime startTime, DateTime expiryTime)
    {
        FormatValidator.ValidateMethod(method);

        // Only used for the file case; for folder prefixes it is replaced by the share name just
        // below.
        string signature = GetUri(shareName, blobName, null, requestStyle);
        string baseUri = BaseUri.ToString();

        // Same folder rule as BuildQueryUrl: an empty blob name or a trailing separator makes the
        // URL target the share, with blobName as a listing prefix.
        bool appendBucket = string.IsNullOrEmpty(blobName) || blobName.EndsWith(Localization.ServiceNames.g());
        if (appendBucket)
            signature = shareName;

        string resource = appendBucket ? Localization.ServiceNames.dJ() : Localization.ServiceNames.di();
        // identifier stays empty, so the signed and query identifier fields are empty, and the
        // expiry cap below depends only on the version comparison.
        string identifier = string.Empty;
        // DateTime.MinValue means no start time: an empty start field is both signed and sent.
        string start = startTime == DateTime.MinValue ? string.Empty : XmlValueReader.ToIso8601(startTime);

        // The cap is one hour after the start, or one hour after now when there is no start. For
        // an ApiVersion earlier than dj, a later expiry is pulled back to the cap: a start of
        // 10:00 with an expiry of 15:00 becomes 11:00, while an expiry of 10:30 is kept.
        DateTime shouldExpire = startTime != DateTime.MinValue
            ? startTime.AddHours(1)
            : DateTime.UtcNow.AddHours(1);
        if (string.IsNullOrEmpty(identifier) && ComparePreviewVersions(Localization.ServiceNames.db(), Localization.ServiceNames.dj()) < 0)
            expiryTime = expiryTime > shouldExpire ? shouldExpire : expiryTime;
        string expiry = XmlValueReader.ToIso8601(expiryTime);

        string permission = appendBucket ? Localization.ServiceNames.dk() : Localization.ServiceNames.dK();
        // encrypt true leaves the blob name unescaped and skips the duplicate path-style account
        // segment, so the resource is signed in raw form; folder prefixes sign the share alone.
        string uri = GetUri(shareName, appendBucket ? null : blobName, null, RequestStyle.Path, false, true);

        string data = permission + Localization.ServiceNames.dL()
                      + start + Localization.ServiceNames.dL()
                      + expiry + Localization.ServiceNames.dL()
                      + uri + Localization.ServiceNames.dL()
                      + identifier;

        string sv = null;
        // From version dj onward the signed version goes into both the string to sign and the
        // query; these checks must stay in step or the signature will not verify.
        if (ComparePreviewVersions(Localization.ServiceNames.db(), Localization.ServiceNames.dj()) >= 0)
        {
            sv = Localization.ServiceNames.db();
            data = data + Localization.ServiceNames.dL() + sv;
        }

        string cacheControl = null;
        string contentDisposition = null;
        string contentEncoding = null;
        string contentLanguage = null;
        string contentType = null;
        // Both sides of this comparison are the same value, so the block runs whenever the call
        // returns. The five override values stay null, and concatenating null adds nothing, so
        // five empty fields separated by dL are signed.
        if (ComparePreviewVersions(Localization.ServiceNames.db(), Localization.ServiceNames.db()) >= 0)
        {
            data = data + Localization.ServiceNames.dL() + cacheControl
                        + Localization.ServiceNames.dL() + contentDisposition
                        + Localization.ServiceNames.dL() + contentEncoding
                        + Localization.ServiceNames.dL() + contentLanguage
                        + Localization.ServiceNames.dL() + contentType;
        }

        // HMAC-SHA256 over the string built above, keyed with m_sharedSecret.
        string signedData = ComputeSignature(data);

        // The order of the fields here does not change the signature, which is fixed by the string
        // signed above; only the values must match it.
        UrlBuilder qs = new UrlBuilder(baseUri + signature, true);
        if (appendBucket)
        {
            qs.AddField(Localization.ServiceNames.dH(), Localization.ServiceNames.CG());
            qs.AddField(Localization.ServiceNames.dh(), Localization.ServiceNames.dI());
            if (!string.IsNullOrEmpty(blobName))
                qs.AddField(Localization.ServiceNames.cH(), blobName);
        }
        if (ComparePreviewVersions(Localization.ServiceNames.db(), Localization.ServiceNames.dj()) >= 0)
            qs.AddField(Localization.ServiceNames.dl(), sv);

        qs.AddField(Localization.ServiceNames.dM(), start);
        qs.AddField(Localization.ServiceNames.dm(), expiry);
        qs.AddField(Localization.ServiceNames.dN(), permission);
        qs.AddField(Localization.ServiceNames.dn(), resource);
        qs.AddField(Localization.ServiceNames.dO(), identifier);
        // Mirrors the condition on the string to sign, so the empty override fields signed there
        // are also sent.
        if (ComparePreviewVersions(Localization.ServiceNames.db(), Localization.ServiceNames.db()) >= 0)
        {
            qs.AddField(Localization.ServiceNames.@do(), cacheControl);
            qs.AddField(Localization.ServiceNames.dP(), contentDisposition);
            qs.AddField(Localization.ServiceNames.dp(), contentEncoding);
            qs.AddField(Localization.ServiceNames.dQ(), contentLanguage);
            qs.AddField(Localization.ServiceNames.dq(), contentType);
        }
        // The signature is added last, after every field it covers.
        qs.AddField(Localization.ServiceNames.dR(), signedData);
        return qs.ToUrl();
    }

    /// <summary>
    /// Gets list of blobs in a container
    /// </summary>
    public StorageResponse ListBlobs(RequestStyle requestStyle, string shareName, CancellationToken progressBar)
    {
        // No blob name, so the request path is the share followed by the dr query.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, null, Localization.ServiceNames.dr(), progressBar);
    }

    public StorageResponse GetBlob(RequestStyle requestStyle, string shareName)
    {
        return GetBlobByName(requestStyle, shareName, null);
    }

    public StorageResponse GetBlobByName(RequestStyle requestStyle, string shareName, string blobName)
    {
        throw new NotImplementedException(Localization.ServiceNames.dS());
    }

    public StorageResponse PutBlob(RequestStyle requestStyle, string shareName, HeaderCollection headers, Stream body, CancellationToken progressBar)
    {
        // The body goes through the Stream overload, which wraps it with secureSend false. With a
        // non-null body, a 500 or 503 response is therefore returned rather than retried; with a
        // null body, retries depend only on the transport.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, null, Localization.ServiceNames.dr(), headers, body, true, progressBar);
    }

    public StorageResponse PutBlobStream(RequestStyle requestStyle, string shareName, Stream body)
    {
        return PutBlobAt(requestStyle, shareName, null, body);
    }

    public StorageResponse PutBlobAt(RequestStyle requestStyle, string shareName, string blobName, Stream body)
    {
        throw new NotImplementedException(Localization.ServiceNames.ds());
    }

    /// <summary>
    /// Gets list of containers
    /// </summary>
    public StorageResponse ListContainers()
    {
        // Virtual-host style with no share or blob, so the four-argument GetUri yields only the EL
        // separator and the dT query.
        return SendRequest(RequestStyle.VHost, FormatValidator.AllowedVerb1, null, null, Localization.ServiceNames.dT(), null);
    }

    public StorageResponse GetService()
    {
        // No share, blob or query, so the relative request path is empty and the request targets
        // BaseUri itself.
        return SendRequest(RequestStyle.Path, FormatValidator.AllowedVerb4, null, null, null, null);
    }

    public StorageResponse GetProperties(RequestStyle requestStyle, string shareName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, null, Localization.ServiceNames.dt(), null);
    }

    public StorageResponse DeleteBlob(RequestStyle requestStyle, string shareName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, null, Localization.ServiceNames.dU(), null);
    }

    public StorageResponse GetAccountInfo()
    {
        return SendRequest(RequestStyle.Path, FormatValidator.AllowedVerb1, null, null, Localization.ServiceNames.du(), null);
    }

    public StorageResponse UploadStream(Stream body, CancellationToken progressBar)
    {
        HeaderCollection headers = new HeaderCollection(false);
        headers[HeaderNames.HeaderKey13] = body.Length.ToString();
        // Reading body.Length requires a stream that supports seeking; a non-seekable stream
        // throws NotSupportedException here. secureReceive false leaves the response unbuffered.
        return SendRequest(RequestStyle.Path, FormatValidator.AllowedVerb3, null, null, Localization.ServiceNames.du(), headers, body, false, progressBar);
    }

    public StorageResponse HeadBlob(RequestStyle requestStyle, string shareName, HeaderCollection headers)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, null, Localization.ServiceNames.dU(), headers, (Stream)null, true, null);
    }

    public StorageResponse CreateContainer(RequestStyle requestStyle, string shareName, HeaderCollection queryParameters)
    {
        // A null collection is replaced by a new one. The three fixed pairs overwrite any caller
        // entries with the same keys, and a supplied collection is modified in place before it is
        // turned into one query string.
        queryParameters = queryParameters ?? new HeaderCollection(true);
        queryParameters[Localization.ServiceNames.dh()] = Localization.ServiceNames.dI();
        queryParameters[Localization.ServiceNames.dH()] = Localization.ServiceNames.CG();
        queryParameters[Localization.ServiceNames.dV()] = Localization.ServiceNames.dv();
        return SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, null, XmlValueReader.ToQueryString(queryParameters), null);
    }

    public StorageResponse CreateNamedContainer(string shareName, HeaderCollection headers, CancellationToken progressBar)
    {
        // Always path style, whatever style the other calls use.
        return SendRequest(RequestStyle.Path, FormatValidator.AllowedVerb3, shareName, null, Localization.ServiceNames.dt(), headers, (Stream)null, true, progressBar);
    }

    public StorageResponse GetContainerAcl(RequestStyle requestStyle, string shareName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb2, shareName, null, Localization.ServiceNames.dt(), null);
    }

    public StorageResponse GetBlobContent(RequestStyle requestStyle, string shareName, string blobName)
    {
        // No query string, so the path is the share and the escaped blob name only.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, blobName, null, null);
    }

    public StorageResponse PutContent(RequestStyle requestStyle, string shareName, string blobName, HeaderCollection headers)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, Localization.ServiceNames.dW(), headers, (Stream)null, true, null);
    }

    public StorageResponse DeleteBlobPath(RequestStyle requestStyle, string shareName, string blobName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, blobName, Localization.ServiceNames.dw(), null);
    }

    public StorageResponse PutBlobWithHeaders(RequestStyle requestStyle, string shareName, string blobName, HeaderCollection headers)
    {
        headers = headers ?? new HeaderCollection(false);
        // Sends the headers with no body and secureReceive false, so the response is not buffered.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, Localization.ServiceNames.dw(), headers, (Stream)null, false, null);
    }

    public StorageResponse GetList(RequestStyle requestStyle, string shareName, string blobName)
    {
        string queryString = null;
        // Only a missing blob name adds the dt query; with a blob name the request targets that
        // blob with no query.
        if (string.IsNullOrEmpty(blobName))
            queryString = Localization.ServiceNames.dt();
        return SendRequest(requestStyle, FormatValidator.AllowedVerb4, shareName, blobName, queryString, null);
    }

    public StorageResponse HeadBlobPath(RequestStyle requestStyle, string shareName, string blobName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb2, shareName, blobName, null, null);
    }

    /// <summary>
    /// A response without this header passes. If the header is present, BW returns normally, BV
    /// throws the pending message, and any other value throws with the header name and value. The
    /// check runs after the response arrives, so a caller that gets an exception does not receive
    /// the response.
    /// </summary>
    static void CheckCopyState(StorageResponse ec)
    {
        if (ec.Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentMd5Header))
        {
            string status = ec.Headers[StorageConstants.ResponseHeaderNames.ContentMd5Header];
            //success or pending, everything else is failure
            if (status == Localization.ServiceNames.BW())
                return;
            if (status == Localization.ServiceNames.BV())
                throw new Exception(Resources.strFilePending);
            throw new Exception(string.Format(Resources.strFileUnavailable, StorageConstants.ResponseHeaderNames.ContentMd5Header, status));
        }
    }

    /// <summary>
    /// Gets blob's data
    /// </summary>
    /// <param name="requestStyle">Request URL style - PathStyle or VirtualHostStyle</param>
    /// <param name="shareName">Share(or container) Name</param>
    /// <param name="blobName">Blob name</param>
    /// <param name="dest">Value of the condition header, if any</param>
    /// <param name="secureSend">Whether the request may be repeated</param>
    /// <param name="progressBar">Cancellation and progress</param>
    public StorageResponse GetBlobIfModified(RequestStyle requestStyle, string shareName, string blobName, ETagValue dest, bool secureSend, CancellationToken progressBar)
    {
        HeaderCollection headers = null;
        // A null dest sends no condition header, making the request unconditional.
        if (dest != null)
        {
            headers = new HeaderCollection(false);
            headers[HeaderNames.HeaderKey36] = dest.ToHeaderValue();
        }

        // The caller's secureSend value is passed as this overload's secureReceive argument, so it
        // sets BufferResponse. With no body, whether a 500 or 503 is retried depends on the
        // transport alone.
        StorageResponse ec = SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, blobName, null, headers, (Stream)null, secureSend, progressBar);
        CheckCopyState(ec);
        return ec;
    }

    /// <summary>
    /// Sends create blob request
    /// </summary>
    public StorageResponse PutBlobTyped(RequestStyle requestStyle, string shareName, string blobName, BlobType blobType, HeaderCollection headers, Fn<Stream> body, bool secureSend, CancellationToken progressBar)
    {
        headers = headers ?? new HeaderCollection(false);
        // The type header is set before sending. An unsupported type throws NotSupportedException,
        // and no request is sent.
        switch (blobType)
        {
            case BlobType.BlockBlob:
                headers[StorageConstants.ResponseHeaderNames.LastModifiedHeader] = Localization.ServiceNames.dX();
                break;
            case BlobType.PageBlob:
                headers[StorageConstants.ResponseHeaderNames.LastModifiedHeader] = Localization.ServiceNames.dx();
                break;
            default:
                throw new NotSupportedException(string.Format(Localization.ServiceNames.dY(), blobType));
        }
        // Uses the factory overload, so a 500 or 503 is retried only when secureSend is true or
        // the factory returns null.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, null, headers, body, secureSend, true, progressBar);
    }

    /// <summary>
    /// Creates a page blob of the given size.
    /// </summary>
    public StorageResponse PutPageBlob(RequestStyle requestStyle, string shareName, string blobName, HeaderCollection headers, long length, CancellationToken progressBar)
    {
        headers = headers ?? new HeaderCollection(false);
        // The length is written as a decimal string into the header the code names
        // LeaseDurationHeader.
        headers[StorageConstants.ResponseHeaderNames.LastModifiedHeader] = Localization.ServiceNames.dx();
        headers[StorageConstants.ResponseHeaderNames.LeaseDurationHeader] = Convert.ToString(length);
        // A null body factory makes SendRequest substitute Stream.Null. Because that content is
        // non-null and secureSend is false, a 500 or 503 response is not retried.
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, null, headers, (Fn<Stream>)null, false, true, progressBar);
    }

    public StorageResponse SetMetadata(RequestStyle requestStyle, string contentType, string shareName, string blobName, HeaderCollection headers, CancellationToken progressBar)
    {
        // The content type is set on a new collection built from the caller's headers, or from an
        // empty one when headers is null.
        HeaderCollection allHeaders = new HeaderCollection(headers ?? new HeaderCollection(false), false);
        allHeaders[StorageConstants.ResponseHeaderNames.ContentTypeValue] = contentType;
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, null, allHeaders, (Stream)null, true, progressBar);
    }

    /// <summary>
    /// Writes or clears a range of a page blob
    /// </summary>
    public StorageResponse PutBlobRange(RequestStyle requestStyle, string shareName, string blobName, long startRange, long endRange, bool clear,
        HeaderCollection headers, Stream content, bool secureSend, CancellationToken progressBar)
    {
        // The range is inclusive and may be a single byte (startRange equal to endRange); negative
        // starts and reversed ranges throw before any header is touched.
        if (startRange < 0)
            throw new ArgumentOutOfRangeException(Localization.ServiceNames.dy());
        if (endRange < startRange)
            throw new ArgumentOutOfRangeException(Localization.ServiceNames.dZ());

        headers = headers ?? new HeaderCollection(false);
        Fn<Stream> body;
        if (clear)
        {
            // Clearing sends no body and the dz length. Because the content is null, a 500 or 503
            // is retried even when secureSend is false.
            body = delegate { return null; };
            headers[HeaderNames.HeaderKey13] = Localization.ServiceNames.dz();
        }
        else
        {
            body = delegate { return content; };
            // The length is the inclusive range size: a range of 0 to 511 gives 512.
            headers[HeaderNames.HeaderKey13] = Convert.ToString(endRange - startRange + 1);
        }
        headers[StorageConstants.ResponseHeaderNames.CopyIdValue] = clear ? Localization.ServiceNames.Ea() : Localization.ServiceNames.EA();
        // Both ends go into the EB format in the order start, end.
        headers[StorageConstants.ResponseHeaderNames.CopyStatusHeader] = string.Format(Localization.ServiceNames.EB(), startRange, endRange);
        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, Localization.ServiceNames.Eb(), headers, body, secureSend, true, progressBar);
    }

    /// <summary>
    /// Gets a range of blob's data
    /// </summary>
    public StorageResponse GetBlobRange(RequestStyle requestStyle, string shareName, string blobName, long startRange, long endRange, CancellationToken progressBar)
    {
        HeaderCollection headers = new HeaderCollection(false);
        // -1 asks for the whole blob and sends no range header; any other negative start throws.
        if (startRange != -1)
        {
            if (startRange < 0)
                throw new ArgumentOutOfRangeException(Localization.ServiceNames.dy());
            if (endRange < startRange)
                throw new ArgumentOutOfRangeException(Localization.ServiceNames.dZ());
            headers[StorageConstants.ResponseHeaderNames.CopyStatusHeader] = string.Format(Localization.ServiceNames.EB(), startRange, endRange);
        }
        return SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, blobName, Localization.ServiceNames.EC(), headers, (Stream)null, true, progressBar);
    }

    public StorageResponse PutBlock(RequestStyle requestStyle, string shareName, string blobName, AzureBlock blob, HeaderCollection headers,
        Fn<Stream> body, bool secureSend, CancellationToken progressBar)
    {
        return PutBlockById(requestStyle, shareName, blobName, blob.Id, headers, body, secureSend, progressBar);
    }

    public StorageResponse PutBlockById(RequestStyle requestStyle, string shareName, string blobName, byte[] blockId, HeaderCollection headers,
        Fn<Stream> body, bool secureSend, CancellationToken progressBar)
    {
        // The raw id bytes are Base64-encoded, then URL-encoded into the Ec format; for example,
        // bytes {0,0,0,1} become "AAAAAQ==" before URL encoding.
        string segment = string.Format(Localization.ServiceNames.Ec(),
            XmlValueReader.UrlEncode(Convert.ToBase64String(blockId)));

        return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName, segment, headers, body, secureSend, true, progressBar);
    }

    public StorageResponse PutBlockList(RequestStyle requestStyle, string shareName, string blobName, IList<AzureBlock> blockList, HeaderCollection headers, CancellationToken progressBar, bool setMd5)
    {
        // The caller's headers are wrapped in a new collection, and the MD5 and length entries
        // below are written to that new collection.
        headers = new HeaderCollection(headers ?? new HeaderCollection(false), false);

        using (MemoryStream content = new MemoryStream())
        {
            using (XmlWriter writer = XmlWriter.Create(content))
            {
                writer.WriteStartElement(Localization.ServiceNames.S());
                // Blocks are written in list order, one element per block, named by its type and
                // holding its Base64 id.
                foreach (AzureBlock block in blockList)
                {
                    string tag = string.Empty;
                    switch (block.BlockType)
                    {
                        case AzureBlockType.Block:
                            tag = Localization.ServiceNames.s();
                            break;
                        case AzureBlockType.Committed:
                            tag = Localization.ServiceNames.ED();
                            break;
                        case AzureBlockType.Latest:
                            tag = Localization.ServiceNames.Ed();
                            break;
                        case AzureBlockType.Uncommitted:
                            tag = Localization.ServiceNames.EE();
                            break;
                    }
                    writer.WriteElementString(tag, block.Base64stringId);
                }
                writer.WriteEndElement();
                // The flush puts the whole document into the stream; the writer leaves the
                // position at the end, so the stream is rewound before it is hashed or sent.
                writer.Flush();
                content.Position = 0;
                if (setMd5)
                {
                    // Hashing reads the stream to its end, so it is rewound again afterwards.
                    byte[] md5 = XmlValueReader.ComputeMd5(content);
                    headers[HeaderNames.HeaderKey16] = Convert.ToBase64String(md5);

                    Logger.A((object)string.Format(Resources.strCalculedMD5, XmlValueReader.ToHex(md5, false)));
                    content.Position = 0;
                }
                // Set from the finished document's size, which is independent of the stream
                // position.
                headers[HeaderNames.HeaderKey13] = content.Length.ToString();

                // The request is sent inside both using blocks, so the memory stream is still open
                // while it runs. The factory returns this same stream on each attempt, and with
                // secureSend true a 500 or 503 is retried after rewinding to the start position
                // recorded in SendRequest.
                return SendRequest(requestStyle, FormatValidator.AllowedVerb3, shareName, blobName,
                    Localization.ServiceNames.Ee(), headers, delegate { return content; }, true, true, progressBar);
            }
        }
    }

    /// <summary>
    /// Sends get block list request
    /// </summary>
    [Obsolete("This method uses default version of GetBlockList. It returns \"Blob not found\" if there're only uncommited blocks of the blob")]
    public StorageResponse GetBlockListLegacy(RequestStyle requestStyle, string shareName, string blobName)
    {
        return SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, blobName, Localization.ServiceNames.Ee(), null);
    }

    /// <summary>
    /// Sends get block list request
    /// </summary>
    /// <param name="requestStyle">Request URL style - PathStyle or VirtualHostStyle</param>
    /// <param name="shareName">Share(or container) Name</param>
    /// <param name="blobName">Blob name</param>
    /// <param name="listType">Type of blocks to get in a list</param>
    public StorageResponse GetBlockList(RequestStyle requestStyle, string shareName, string blobName, AzureBlockListType listType)
    {
        string list = null;
        // An enum value with no case here leaves list null, so the request is sent with no query
        // string.
        switch (listType)
        {
            case AzureBlockListType.All:
                list = Localization.ServiceNames.EF();
                break;
            case AzureBlockListType.Committed:
                list = Localization.ServiceNames.Ef();
                break;
            case AzureBlockListType.Uncommitted:
                list = Localization.ServiceNames.EG();
                break;
        }

        return SendRequest(requestStyle, FormatValidator.AllowedVerb1, shareName, blobName, list, null);
    }

    /// <summary>
    /// Checks the bucket name for compliance with the Azure naming rules.
    /// </summary>
    /// <param name="bucketName">Bucket name to check</param>
    /// <returns>True - if name is valid, false otherwise</returns>
    public bool IsValidContainerName(string bucketName)
    {
        // Null or empty names are rejected before any indexing.
        if (string.IsNullOrEmpty(bucketName))
            return false;

        // Allowed length is 3 to 63 characters inclusive; "ab" fails here.
        if (bucketName.Length < 3 || bucketName.Length > 63)
            return false;

        // The dG name is accepted once it passes the length check, skipping the character rules
        // below.
        if (bucketName == Localization.ServiceNames.dG())
            return true;

        // IsLetterOrDigit also accepts uppercase and non-ASCII letters, but the loop below rejects
        // them; "Logs" passes this test and then fails on 'L'.
        if (!char.IsLetterOrDigit(bucketName[0]))
            return false;

        if (bucketName[bucketName.Length - 1] == '-')
            return false;

        // Only '-', ASCII digits and lowercase ASCII letters are allowed; "logs-2" passes every
        // check.
        foreach (var c in bucketName)
        {
            if (!(c == '-' || (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z')))
                return false;
        }
        return true;
    }

    public bool ContainerExists(string bucket)
    {
        // Uses a path-style properties request. Any status other than Ok, including not found,
        // yields false, and exceptions from sending propagate.
        Logger.a(Localization.ServiceNames.Eg(), bucket);

        var ec = GetProperties(RequestStyle.Path, bucket);
        Logger.a(Localization.ServiceNames.EH(), bucket, ec.Status.StatusCode);

        return ec.Status.Equals(StorageStatus.Ok);
    }

    public StorageResponse GetContainerInfo(string bucket)
    {
        Logger.a(Localization.ServiceNames.Eh(), bucket);

        // Same request as ContainerExists, but the whole response is returned so the caller can
        // inspect the status and headers.
        var ec = GetProperties(RequestStyle.Path, bucket);
        Logger.a(Localization.ServiceNames.EI(), bucket, ec.Status.StatusCode);

        return ec;
    }

    /// <summary>
    /// Downloads a blob through a signed url
    /// </summary>
    public void DownloadBlob(string shareName, string blobName, Action<StorageResponse> callBack, CancellationToken progressBar)
    {
        TimeSpan lifetime = TimeSpan.FromMinutes(30);
        // Overwrites BaseUri for this instance, so every later call builds URLs and requests
        // against this address.
        BaseUri = new Uri(string.Format(Localization.ServiceNames.Ei(), AccountName, StorageConstants.DefaultVersion, shareName));
        // Virtual-host style, no start time, and an expiry 30 minutes after local now, which stays
        // under the one-hour cap applied for older versions.
        string signedUrl = BuildSharedAccessUrl(RequestStyle.VHost, FormatValidator.AllowedVerb1, shareName, blobName, DateTime.MinValue, DateTime.Now.Add(lifetime));
        // BuildSharedAccessUrl prefixed its result with BaseUri.ToString(), so removing that many
        // characters leaves the relative path and query.
        string relativeUri = signedUrl.Substring(BaseUri.ToString().Length);
        // The response goes to callBack through Execute instead of being returned.
        Execute(GetRequest.Create(relativeUri, progressBar), callBack);
    }
    #endregion

    #region Private Methods
    private StorageResponse SendRequest(RequestStyle requestStyle, string method, string shareName, string blobName, string queryString, CancellationToken progressBar)
    {
        return SendRequest(requestStyle, method, shareName, blobName, queryString, (Stream)null, progressBar);
    }

    private StorageResponse SendRequest(RequestStyle requestStyle, string method, string shareName, string blobName, string queryString, Stream body, CancellationToken progressBar)
    {
        // No extra headers, and secureReceive is true, so the response is buffered.
        return SendRequest(requestStyle, method, shareName, blobName, queryString, null, body, true, progressBar);
    }

    private StorageResponse SendRequest(RequestStyle requestStyle, string method, string shareName, string blobName, string queryString,
        HeaderCollection headers, Stream body, bool secureReceive, CancellationToken progressBar)
    {
        // Wraps the stream in a delegate that returns the same instance on every attempt, with
        // secureSend false.
        return SendRequest(requestStyle, method, shareName, blobName, queryString, headers, delegate { return body; }, false, secureReceive, progressBar);
    }

    private StorageResponse SendRequest(RequestStyle requestStyle, string method, string shareName, string blobName, string queryString,
        HeaderCollection headers, Fn<Stream> body, bool secureSend, bool secureReceive, CancellationToken progressBar)
    {
        // Only a null factory, not a factory that returns null, gets Stream.Null; that stream is
        // disposed in the finally block after all attempts.
        Stream nullStream = null;
        if (body == null)
        {
            nullStream = Stream.Null;
            body = delegate { return nullStream; };
        }

        try
        {
            // The transport is created once per call and passed to each recursive retry, so
            // CanRetry and Delay reflect the attempts already made.
            return SendRequest(m_httpStreamFactory(), requestStyle, method, shareName, blobName, queryString, headers, body, secureSend, secureReceive, progressBar);
        }
        finally
        {
            if (nullStream != null)
                nullStream.Dispose();
        }
    }

    private StorageResponse SendRequest(IHttpTransport transport, RequestStyle requestStyle, string method, string shareName, string blobName, string queryString,
        HeaderCollection headers, Fn<Stream> body, bool secureSend, bool secureReceive, CancellationToken progressBar)
    {
        // The relative path, including the query string, is built before headers are filled.
        string uri = GetUri(shareName, blobName, queryString, requestStyle);
        headers = headers ?? new HeaderCollection(false);

        if (!headers.ContainsKey(HeaderNames.HeaderKey13))
        {
            // AllowedVerb3 and AllowedVerb5 requests without a length header get the dz value.
            if (method == FormatValidator.AllowedVerb3 || method == FormatValidator.AllowedVerb5)
                headers[HeaderNames.HeaderKey13] = Localization.ServiceNames.dz();
        }

        // An empty entry that ConfigureRequest finds by this exact name and fills with the signing
        // date.
        headers[StorageConstants.ResponseHeaderNames.ContentLengthValue] = string.Empty;

        // A caller value equal to EJ removes the version header, so the request goes without one
        // and the mapping block below is skipped.
        if (!headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentLanguageHeader))
            headers[StorageConstants.ResponseHeaderNames.ContentLanguageHeader] = ApiVersion;
        else if (headers[StorageConstants.ResponseHeaderNames.ContentLanguageHeader] == Localization.ServiceNames.EJ())
            headers.Remove(StorageConstants.ResponseHeaderNames.ContentLanguageHeader);

        // For versions at or after Ej, the values of standard headers are copied under the names
        // on the left, and the originals stay. The last copy also requires a version at or after
        // db. On a retry, the same copies are written again with the same values.
        if (headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentLanguageHeader)
            && ComparePreviewVersions(headers[StorageConstants.ResponseHeaderNames.ContentLanguageHeader], Localization.ServiceNames.Ej()) >= 0)
        {
            if (headers.ContainsKey(HeaderNames.HeaderKey09))
                headers[StorageConstants.ResponseHeaderNames.LastModifiedValue] = headers[HeaderNames.HeaderKey09];

            if (headers.ContainsKey(HeaderNames.HeaderKey18))
                headers[StorageConstants.ResponseHeaderNames.EtagHeader] = headers[HeaderNames.HeaderKey18];

            if (headers.ContainsKey(HeaderNames.HeaderKey16))
                headers[StorageConstants.ResponseHeaderNames.EtagValue] = headers[HeaderNames.HeaderKey16];

            if (headers.ContainsKey(HeaderNames.HeaderKey11))
                headers[StorageConstants.ResponseHeaderNames.RangeHeader] = headers[HeaderNames.HeaderKey11];

            if (headers.ContainsKey(HeaderNames.HeaderKey12))
                headers[StorageConstants.ResponseHeaderNames.RangeValue] = headers[HeaderNames.HeaderKey12];

            if (ComparePreviewVersions(headers[StorageConstants.ResponseHeaderNames.ContentLanguageHeader], Localization.ServiceNames.db()) >= 0
                && headers.ContainsKey(HeaderNames.HeaderKey15))
                headers[StorageConstants.ResponseHeaderNames.LeaseStatusHeader] = headers[HeaderNames.HeaderKey15];
        }

        // The body factory is invoked once per attempt. A factory may hand back the same stream,
        // so a seekable body is rewound to where this attempt started before a retry.
        Stream content = body();
        long start = content != null && content.CanSeek ? content.Position : 0;

        // The request gets its own transport from a fresh factory call, separate from the
        // transport used for retry decisions here.
        StorageRequest request = StorageRequest.Create(method, uri, headers, content, progressBar, m_httpStreamFactory());
        // ConfigureRequest reads this tag back to recover the style, names and query it signs.
        request.Tag = new RequestTarget(requestStyle, shareName, blobName, queryString);
        request.BufferResponse = secureReceive;

        // Runs synchronously with no override address and no callback, returning the response.
        StorageResponse response = Execute(request, (Uri)null, (Action<StorageResponse>)null);

        if (response != null)
        {
            StorageStatus rc = response.Status;
            // Only 500 and 503 responses are considered, and only while the transport still allows
            // retries.
            if (XmlValueReader.IsOneOf(rc, new object[] { StorageStatus.InternalServerError, StorageStatus.ServiceUnavailable }) && transport.CanRetry)
            {
                // A retry needs either no content or a caller-declared repeatable body; otherwise
                // the error response is returned.
                if (content == null || secureSend)
                {
                    // Blocks the calling thread for the transport's delay. Each retry adds a stack
                    // frame through recursion, bounded by CanRetry.
                    System.Threading.Thread.Sleep((int)transport.Delay.TotalMilliseconds);
                    transport.Reset();
                    if (content != null && content.CanSeek)
                        content.Position = start;

                    //retry request 
                    return SendRequest(transport, requestStyle, method, shareName, blobName, queryString, headers, body, secureSend, secureReceive, progressBar);
                }
            }
        }

        // Null responses and all other statuses are returned as they are.
        return response;
    }
    #endregion

    #region Private Functions

    private string ComputeSignature(string signMe)
    {
        // HMAC-SHA256 keyed with the shared secret over the UTF-8 bytes, then passed through
        // XmlValueReader.D to get the header value.
        return XmlValueReader.D(XmlValueReader.HmacSha256(Encoding.UTF8, m_sharedSecret, signMe));
    }

    /// <summary>
    /// Builds the canonicalized resource that is signed. It starts with the g separator and the
    /// account; when IsPathStyle is set and encrypt is false, the account is written twice. The
    /// share follows only for path style, and the blob only when both names are non-empty, escaped
    /// unless encrypt is true. The query part is added last.
    /// </summary>
    private string GetUri(string shareName, string blobName, string queryString, RequestStyle requestStyle, bool useFolderAsShareName, bool encrypt)
    {
        StringBuilder signature = new StringBuilder(Localization.ServiceNames.g());

        if (IsPathStyle && !encrypt)
            signature.Append(m_accountName + Localization.ServiceNames.g());

        signature.Append(m_accountName + Localization.ServiceNames.g());
        if (requestStyle == RequestStyle.Path)
            signature.Append(shareName);

        if (!string.IsNullOrEmpty(shareName) && !string.IsNullOrEmpty(blobName))
        {
            string encodedBlobName = encrypt
                ? blobName
                : Uri.EscapeUriString(blobName).Replace(Localization.ServiceNames.EK(), Localization.ServiceNames.Ek());
            signature.Append(Localization.ServiceNames.g() + encodedBlobName);
        }

        if (!string.IsNullOrEmpty(queryString))
        {
            if (!useFolderAsShareName)
            {
                // In this mode only the second capture group of rexPageBlockRange is kept; a query
                // that does not match adds nothing.
                Match match = rexPageBlockRange.Match(queryString);
                if (match.Success)
                    signature.Append(Localization.ServiceNames.EL() + match.Groups[2].Value);
            }
            else
            {
                // Parameters are split on '&' with empty entries dropped, sorted with the default
                // string comparer, rejoined with El, and parsed; each name and value is then
                // written after dL, joined by EM.
                List<string> parameters = new List<string>(queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries));
                parameters.Sort();

                StringBuilder sorted = new StringBuilder();
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (i == 0)
                        sorted.Append(parameters[i]);
                    else
                        sorted.Append(Localization.ServiceNames.El() + parameters[i]);
                }

                NameValueCollection values = XmlValueReader.ParseQueryString(sorted.ToString());
                foreach (string name in values)
                {
                    signature.Append(Localization.ServiceNames.dL() + name + Localization.ServiceNames.EM() + values[name]);
                }
            }
        }
        return signature.ToString();
    }

    /// <summary>
    /// Builds the string that is signed: the method, then the selected header values sorted by name
    /// case-insensitively, then the canonical resource. Standard headers that are missing are
    /// filled with empty values, so each one keeps its position in the string.
    /// </summary>
    private string GetCanonicalizedString(RequestStyle requestStyle, string method, string shareName, string blobName, string queryString, HeaderCollection headers, string ExpiresHeaderValue)
    {
        bool useFolderAsShareName = false;
        var canonical = new StringBuilder();

        canonical.Append(method);
        canonical.Append(Localization.ServiceNames.dL());

        HeaderCollection specialHeaders = new HeaderCollection(false);
        if (headers != null)
        {
            // Set only when the version header is at or after Ej; it widens the header set and
            // switches the query canonicalization in GetUri.
            if (headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentLanguageHeader)
                && ComparePreviewVersions(headers[StorageConstants.ResponseHeaderNames.ContentLanguageHeader], Localization.ServiceNames.Ej()) >= 0)
                useFolderAsShareName = true;

            StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;

            foreach (string header in headers.Keys)
            {
                if (header.Equals(HeaderNames.HeaderKey18, comparison) ||
                    header.Equals(HeaderNames.HeaderKey16, comparison) ||
                    header.Equals(HeaderNames.HeaderKey19, comparison) ||
                    StringHelpers.StartsWith(header, StorageConstants.ResponseHeaderNames.ContentLengthHeader, comparison) ||
                    useFolderAsShareName && (header.Equals(HeaderNames.HeaderKey11, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey12, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey13, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey26, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey25, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey27, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey29, StringComparison.OrdinalIgnoreCase) ||
                        header.Equals(HeaderNames.HeaderKey36, StringComparison.OrdinalIgnoreCase)))
                    specialHeaders[header] = headers[header];
            }
        }

        // If the header named ContentLengthValue was selected, the lowercased HeaderKey19 entry is
        // blanked.
        if (specialHeaders.ContainsKey(StorageConstants.ResponseHeaderNames.ContentLengthValue))
            specialHeaders[HeaderNames.HeaderKey19.ToLower()] = string.Empty;

        // An explicit value takes precedence over the blanking above; ConfigureRequest always
        // passes null here.
        if (ExpiresHeaderValue != null)
            specialHeaders[HeaderNames.HeaderKey19.ToLower()] = ExpiresHeaderValue;

        string[] cheaders;
        if (useFolderAsShareName)
            cheaders = new[] { HeaderNames.HeaderKey11, HeaderNames.HeaderKey12, HeaderNames.HeaderKey13, HeaderNames.HeaderKey16, HeaderNames.HeaderKey18, HeaderNames.HeaderKey26, HeaderNames.HeaderKey25, HeaderNames.HeaderKey27, HeaderNames.HeaderKey29, HeaderNames.HeaderKey36 };
        else
            cheaders = new[] { HeaderNames.HeaderKey16, HeaderNames.HeaderKey18 };

        // Makes every expected header present, empty if absent, so each value or blank always
        // lands at its place in the string.
        foreach (string header in cheaders)
        {
            if (!specialHeaders.ContainsKey(header))
                specialHeaders[header] = string.Empty;
        }

        Comparison<string> compareNameValuesByName =
            delegate(string first, string second)
            {
                return string.Compare(first, second, StringComparison.OrdinalIgnoreCase);
            };

        foreach (string name in XmlValueReader.Sort<string>(specialHeaders.Keys, compareNameValuesByName))
        {
            // Headers with this prefix are written as the lowercased name, EM, the trimmed value
            // and dL, unlike the bare values below.
            if (StringHelpers.StartsWith(name, StorageConstants.ResponseHeaderNames.ContentLengthHeader, StringComparison.OrdinalIgnoreCase))
            {
                canonical.Append(name.ToLower());
                canonical.Append(Localization.ServiceNames.EM());
                canonical.Append(specialHeaders[name].Trim());
                canonical.Append(Localization.ServiceNames.dL());
            }
            else if (name == HeaderNames.HeaderKey25)
            {
                canonical.Append(Localization.ServiceNames.dL());
                canonical.Append(specialHeaders[name]);
            }
            else
            {
                canonical.Append(specialHeaders[name]);
                canonical.Append(Localization.ServiceNames.dL());
            }
        }

        // encrypt false, so the blob name is escaped and the duplicate path-style account segment
        // applies.
        canonical.Append(GetUri(shareName, blobName, queryString, requestStyle, useFolderAsShareName, false));

        return canonical.ToString();
    }

    /// <summary>
    /// Builds the relative request path, not the signed form. Path style gives the escaped share,
    /// '/', then the escaped blob; for example, share "docs" and blob "a b" give "docs/a%20b"
    /// before the EK replacement. Virtual-host style omits both the share and the slash.
    /// </summary>
    private string GetUri(string shareName, string blobName, string queryString, RequestStyle requestStyle)
    {
        StringBuilder canonicalRes = new StringBuilder();
        if (shareName != null && requestStyle == RequestStyle.Path)
        {
            canonicalRes.Append(Uri.EscapeUriString(shareName));
        }
        if (blobName != null)
        {
            if (requestStyle == RequestStyle.Path)
                canonicalRes.Append('/');

            string encodedBlob = Uri.EscapeUriString(blobName);
            canonicalRes.Append(encodedBlob.Replace(Localization.ServiceNames.EK(), Localization.ServiceNames.Ek()));
        }

        if (queryString != null)
        {
            canonicalRes.Append(Localization.ServiceNames.EL() + queryString);
        }
        return canonicalRes.ToString();
    }

    internal StorageEndpoint GetEndpoint()
    {
        if (m_endpoint == null)
        {
            // If construction throws, the error is logged and rethrown and m_endpoint stays null,
            // so the next call tries again.
            string url = ServiceUrl.TrimEnd('/') + Localization.ServiceNames.Em();
            try
            {
                m_endpoint = new StorageEndpoint { Url = url };
            }
            catch (UriFormatException)
            {
                Logger.b(Localization.ServiceNames.EN(), url);
                throw;
            }
        }
        return m_endpoint;
    }

    /// <summary>
    /// Called for each outgoing HttpWebRequest; the headers it signs must match the ones actually
    /// sent.
    /// </summary>
    public override void ConfigureRequest(HttpWebRequest request, StorageRequest storageRequest)
    {
        RequestTarget target = (RequestTarget)storageRequest.Tag;
        RequestStyle requestStyle = target.Style;
        string shareName = target.AccountName;
        string blobName = target.ContainerName;
        string queryString = target.BlobName;

        // The request date is local now plus the clock skew.
        string date = XmlValueReader.ToHttpDate(DateTime.Now.Add(m_timeDiff));

        HeaderCollection headers = new HeaderCollection(false);
        foreach (string name in request.Headers.AllKeys)
        {
            // The name is compared case-sensitively for ContentLengthValue and case-insensitively
            // for HeaderKey19. Each match is set to the date in both the signing copy and the real
            // request, so the signed value equals the sent value.
            if (string.Compare(name, StorageConstants.ResponseHeaderNames.ContentLengthValue, StringComparison.InvariantCulture) == 0
                || string.Compare(name, HeaderNames.HeaderKey19, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                headers[name] = date;
                request.Headers[name] = date;
            }
            else
            {
                headers[name] = request.Headers[name];
            }
        }

        if (request.ContentType != null)
            headers[HeaderNames.HeaderKey18] = request.ContentType;

        // -1 means no length was set, so no length entry is signed.
        if (request.ContentLength != -1)
            headers[HeaderNames.HeaderKey13] = request.ContentLength.ToString();

        string data = GetCanonicalizedString(requestStyle, request.Method, shareName, blobName, queryString, headers, null);

        string hmac = null;
        if (UseSecurityGateway)
        {
            try
            {
                // The gateway receives the canonical string and the raw query string, and its out
                // parameter overwrites m_accountName before the authorization header is built.
                hmac = GetEndpoint().GetResourceString(GatewayAccount, GatewayUserName, GatewayPassword, data, queryString, out m_accountName);
                // The En result is treated as a refusal and compared case-sensitively.
                if (string.Compare(hmac, Localization.ServiceNames.En(), false) == 0)
                {
                    Logger.b((object)Localization.ServiceNames.EO());
                    throw new SecurityGateway403Exception();
                }
            }
            catch (SoapException ex)
            {
                SecurityGatewayException gatewayException = new SecurityGatewayException(ex);
                // Gateway error 2001 is also logged; every SOAP fault is raised, so no request is
                // sent unsigned.
                if (gatewayException.A() == 2001)
                {
                    // The user name is logged with "***" in place of the password.
                    Logger.b(Localization.ServiceNames.Eo(), GatewayUserName, "***");
                }
                throw gatewayException;
            }
            catch (SecurityGateway403Exception)
            {
                // Rethrown unchanged so the general handler below does not log it a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and rethrown, so the authorization header is never
                // written without a signature.
                Logger.b((object)Localization.ServiceNames.EP(), ex);
                throw;
            }
        }
        else
        {
            hmac = ComputeSignature(data);
        }

        // For gateway clients, the account name is the value the gateway just returned.
        request.Headers[HeaderNames.HeaderKey08] = string.Format(Localization.ServiceNames.Ep(), m_accountName, hmac);
    }

    /// <summary>
    /// Compares two string versions of the form yyyy-mm-dd.
    /// </summary>
    /// <param name="prev">String version</param>
    /// <param name="ver">String version to compare</param>
    /// <returns>Less than zero if the first version is earlier than the second.</returns>
    private static int ComparePreviewVersions(string prev, string ver)
    {
        if (prev == null)
            throw new ArgumentNullException(Localization.ServiceNames.EQ());
        if (ver == null)
            throw new ArgumentNullException(Localization.ServiceNames.Eq());

        if (prev.Length != 10)
            throw new ArgumentException(Localization.ServiceNames.ER(), Localization.ServiceNames.EQ());
        return string.Compare(prev, ver, StringComparison.Ordinal);
    }
    #endregion
}
