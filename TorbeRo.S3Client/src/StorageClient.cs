/*
 * Most operations here build one request lambda for SendRequest. SendRequest chooses between the
 * service endpoint and a bucket-named host, follows permanent and temporary redirects, and returns
 * an ApiResponse. Its status decides whether the XML body is parsed or BuildException derives a
 * typed exception to throw. Chunked objects, found through chunkHelper, are deleted, copied and
 * ACL-updated piece by piece, and read back by stacking decrypting and decompressing streams as
 * their manifest directs. SendRequest may run a lambda more than once, so request bodies are
 * rewound or rebuilt inside it. State shared across calls is the known-principal list, the cached
 * owner and the chunk settings.
 */
using ChunkedDownloadStream = ChunkedFileStream;
using DecompressingStream = LengthLimitedStream;
using DecompressionStream = CompressionStream;
using EncryptedStream = DecryptingStream;
using SignatureHeaders = S3Constants.SignatureHeaders;
using EventRaiser = CancelToken;
using ByteRange = ChunkRange;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Exceptions;
using TorbeRo.S3Client.Log;
using TorbeRo.S3Client.Properties;
using TorbeRo.S3Client.S3;
using BaseStorageClient = System.Object;
using IStorageApi = IStorageClient;

public partial class StorageClient : BaseStorageClient, IStorageApi
{
    /// <summary>
    /// ACL principals known to this client. The constructor seeds it with the predefined
    /// principals, and AddAclPrincipal extends it without duplicates from account listings, object
    /// listings and ACL reads. GetPrincipals hands out a read-only view of it.
    /// </summary>
    private readonly List<ACLPrincipal> principals;
    /// <summary>
    /// Base client for requests on the default host. SendRequest clones it, together with its clock
    /// skew, whenever a request has to go to a bucket-named or redirected host.
    /// </summary>
    protected readonly S3ClientBase ServiceClient;
    /// <summary>
    /// Filled on the first read of Owner and returned on later reads without another request.
    /// </summary>
    private ACLPrincipal owner;
    /// <summary>
    /// Set once in the constructor. A value of 0 makes SendRequest send every request through
    /// ServiceClient with style 0 before it considers the bucket-named host.
    /// </summary>
    private readonly RequestStyle requestStyle;
    /// <summary>
    /// The ChunkSettings setter replaces only this field. chunkHelper keeps the settings object it
    /// was given in the constructor.
    /// </summary>
    private ChunkSettings chunkSettings;
    /// <summary>
    /// Decides whether a key is chunked, lists chunk keys and loads manifests. The delete, read,
    /// copy and ACL paths below ask it before choosing how to proceed.
    /// </summary>
    private ChunkManagerHelper chunkHelper;
    private S3Storage storage;
    public EventHandler<ProgressEventArgs2> Progressed;
    /// <summary>
    /// Turns on MD5 calculation for PutObjectData and UploadPart. The flag is also passed to the
    /// base client's logging in the constructor.
    /// </summary>
    private bool verbose;
    /// <summary>
    /// Lets OpenReadStream wrap a full, non-ranged read in DecompressionStream when the HeaderKey11
    /// response header equals GetString204.
    /// </summary>
    private bool decompressGzip = true;

    /// <summary>
    /// The list parsers come from ServiceClient, so the page parsing used by ListBucketPage and
    /// ListVersionsPage follows the service client in use.
    /// </summary>
    internal ListBucketResultParser CreateBucketListParser()
    {
        return ServiceClient.CreateListBucketParser();
    }

    internal ListVersionsResultParser CreateVersionsParser()
    {
        return ServiceClient.CreateListVersionsParser();
    }

    public S3ClientBase Client
    {
        get { return ServiceClient; }
    }

    public bool Verbose
    {
        get { return verbose; }
        set { verbose = value; }
    }

    public ChunkSettings ChunkSettings
    {
        get { return chunkSettings; }
        set { chunkSettings = value; }
    }

    /// <summary>
    /// Chains to the full constructor with a null S3Storage; every other setting is passed through
    /// unchanged.
    /// </summary>
    public StorageClient(S3ClientBase client, RequestStyle requestStyle, ChunkSettings chunkSettings, bool verbose)
        : this(client, (S3Storage)null, requestStyle, chunkSettings, verbose)
    {
    }

    public StorageClient(S3ClientBase client, S3Storage storage, RequestStyle requestStyle, ChunkSettings chunkSettings, bool verbose)
    {
        this.storage = storage;
        ServiceClient = client;
        Verbose = verbose;
        principals = new List<ACLPrincipal>();
        // The predefined principals are copied in first, so GetPrincipals lists them even before
        // any listing or ACL has been read.
        foreach (ACLPrincipal principal in AclConstants.PredefinedPrincipals.AllPrincipals)
        {
            principals.Add(principal);
        }
        this.requestStyle = requestStyle;
        // A null settings object is replaced by a default one before chunkHelper is built, so the
        // helper always receives a non-null settings object.
        this.chunkSettings = chunkSettings ?? new ChunkSettings();
        // The helper gets this client and the settings in force now. A later assignment to
        // ChunkSettings does not reach the helper.
        chunkHelper = new ChunkManagerHelper(this, this.chunkSettings);
        LogFacade.DebugFormat4(StringTable.GetString708(), StringTable.GetString709(), client.IsSecure());
    }

    public string Endpoint
    {
        get { return ServiceClient.GetAccessKeyId(); }
    }

    public bool IsSecure
    {
        get { return ServiceClient.IsSecure(); }
    }

    public TimeSpan Timeout
    {
        get { return ServiceClient.GetClockSkew(); }
    }

    /// <summary>
    /// A pure name check with no request. SendRequest and CreateBucketInRegion use its ValidDNS
    /// mode to decide whether a bucket can serve as a host name.
    /// </summary>
    public bool CheckBucketName(string bucket, BucketNaming namingMethod)
    {
        return S3ClientBase.IsValidBucketName(bucket, namingMethod);
    }

    /// <summary>
    /// Only a NotFound answer yields true. Every other status, including Forbidden or a server
    /// error, yields false, and nothing is thrown.
    /// </summary>
    public bool BucketIsMissing(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString710(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetObjectContent(bucket));
        LogFacade.InfoFormat4(StringTable.GetString711(), bucket, response.Status.StatusCode);
        return response.Status == HttpStatusInfo.NotFound;
    }

    /// <summary>
    /// This method never returns false. Ok returns true, and Forbidden throws Status403Exception
    /// directly. Any other status is converted by BuildException and thrown after logging.
    /// </summary>
    public bool ValidateBucketAccess(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString712(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetObjectByKey(bucket));
        LogFacade.InfoFormat4(StringTable.GetString713(), bucket, response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            return true;
        }
        if (response.Status.Equals(HttpStatusInfo.Forbidden))
        {
            LogFacade.Debug3(StringTable.GetString714() + HttpStatusInfo.Forbidden.Description);
            throw new Status403Exception(HttpStatusInfo.Forbidden.Description);
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString715(), bucket), error);
        throw error;
    }

    public bool ProbeBucket(string bucket)
    {
        return ServiceClient.IsValidXmlString(bucket);
    }

    public DateTime ServerTime
    {
        // No bucket is given, so SendRequest stays on ServiceClient unless the answer is a
        // permanent redirect. Only the status code is logged before the header is read.
        get
        {
            LogFacade.Info3(StringTable.GetString716());
            ApiResponse response = SendRequest(null, null, (client, style) => client.GetServiceRequestNs());
            LogFacade.InfoFormat5(StringTable.GetString717(), response.Status.StatusCode);
            string date = response.Headers[HeaderNames.HeaderKey19];
            // DateTime.Parse turns a value that carries a zone designator into local time, so
            // ToUniversalTime converts it back to UTC.
            return DateTime.Parse(date).ToUniversalTime();
        }
    }

    public RequestStyle RequestStyle
    {
        get { return requestStyle; }
    }

    public ACLPrincipal Owner
    {
        get
        {
            // The first read costs one account listing request through GetAccountDetails, which
            // also adds the owner to the principal list. Later reads use the cached value.
            if (owner == null)
            {
                owner = GetAccountDetails().Owner;
            }
            return owner;
        }
    }

    public bool CanReadAccount
    {
        get
        {
            // Any exception from GetAccountDetails is swallowed and reported as false. That covers
            // a transport failure as well as a service error turned into an exception.
            try
            {
                GetAccountDetails();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    public virtual string GetPresignedUrl(RequestStyle style, string method, string bucket, string key, TimeSpan lifetime, string contentHash = null)
    {
        // A zero lifetime means no expiry, so DateTime.MaxValue is passed. Otherwise the expiry is
        // UTC now plus the lifetime. Example: a 15-minute lifetime requested at 10:00 UTC expires
        // at 10:15 UTC.
        if (TimeSpan.Zero != lifetime)
        {
            DateTime expires = DateTime.UtcNow.Add(lifetime);
            return ServiceClient.BuildPresignedUrl(style, method, bucket, key, expires, contentHash);
        }
        return ServiceClient.BuildPresignedUrl(style, method, bucket, key, DateTime.MaxValue, contentHash);
    }

    public string GetSignedUrl(string bucket, string key, DateTime? expires, PolicySettings policy, UrlType urlType)
    {
        // The caller's expiry is read as local clock time. The remaining span, expires minus local
        // now, is added to UTC now. Example: expires 18:00 local while local now is 17:30 gives
        // UtcNow plus 30 minutes. A null expiry is passed on as null.
        if (expires.HasValue)
        {
            DateTime valueExpires = DateTime.UtcNow.Add(expires.Value - DateTime.Now);
            return ServiceClient.BuildSignedUrl(bucket, key, new DateTime?(valueExpires), policy, urlType);
        }
        return ServiceClient.BuildSignedUrl(bucket, key, default(DateTime?), policy, urlType);
    }

    public virtual BucketListing GetAccountDetails()
    {
        LogFacade.InfoFormat2(StringTable.GetString718(), new object[0]);
        // The request has no bucket, so SendRequest uses ServiceClient with style 0 first.
        ApiResponse response = SendRequest(null, null, (client, style) => client.GetServiceRequest());
        LogFacade.InfoFormat5(StringTable.GetString719(), response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                BucketListing details;
                // If the listing does not parse, the raw body is logged next to the error before
                // the original exception is rethrown.
                try
                {
                    details = BucketListing.Parse(reader);
                }
                catch
                {
                    LogFacade.Error3(StringTable.GetString720());
                    LogFacade.Error3(response.GetText());
                    throw;
                }
                // The account owner joins the principal list, which is also how the first read of
                // Owner populates it.
                AddAclPrincipal(details.Owner);
                return details;
            }
        }
        Exception error = BuildException(response);
        LogFacade.Error2(StringTable.GetString721(), error);
        throw error;
    }

    public virtual bool GetRequestPayer(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString722(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetBucketLocation(style, bucket));
        LogFacade.InfoFormat4(StringTable.GetString723(), bucket, response.Status.StatusCode);
        // Only an Ok answer is parsed, by S3DataBucket.ParseRequestPay on the XML body. Any other
        // status goes through BuildException and is thrown.
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                return S3DataBucket.ParseRequestPay(reader);
            }
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString724(), bucket), error);
        throw error;
    }

    public virtual void SetRequestPayer(string bucket, bool requesterPays)
    {
        LogFacade.InfoFormat5(StringTable.GetString725(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SetAclPolicy(style, bucket, requesterPays));
        LogFacade.InfoFormat4(StringTable.GetString726(), bucket, response.Status.StatusCode);
        Exception error = null;
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            CaseInsensitiveDictionary headers = response.Headers;
            // When requester pays is being enabled, an Ok status alone is not enough. If the
            // response carries SigningHeader10 with a value other than GetString105, the setting
            // is treated as not applied and an exception is thrown. A missing header, or a request
            // that disables the flag, is accepted.
            if (requesterPays && headers.ContainsKey(SignatureHeaders.SigningHeader10) && !headers[SignatureHeaders.SigningHeader10].Equals(StringTable.GetString105()))
            {
                error = new Exception(Resources.strImpossibleSetRequestPayProperly);
                LogFacade.Error2(Resources.strImpossibleSetRequestPayProperly, error);
                throw error;
            }
            return;
        }
        error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString727(), bucket), error);
        throw error;
    }

    public void CreateBucket(string bucketName)
    {
        // Defaults to Datacenter.US, which CreateBucketInRegion exempts from the DNS-name rule.
        CreateBucketInRegion(bucketName, Datacenter.US);
    }

    public virtual void CreateBucketInRegion(string bucketName, Datacenter datacenter)
    {
        Exception error = null;
        LogFacade.InfoFormat4(StringTable.GetString728(), bucketName, datacenter);
        // Outside the US datacenter the name must pass the ValidDNS rule. The check runs before
        // any request, so a rejected name costs no round trip. Example: a name that fails ValidDNS
        // is accepted for Datacenter.US but throws ArgumentException for any other datacenter.
        if (datacenter != Datacenter.US && !CheckBucketName(bucketName, BucketNaming.ValidDNS))
        {
            error = new ArgumentException(Resources.strBucketNameIsNotValidforVHost, StringTable.GetString95());
            LogFacade.Error2(Resources.strBucketNameIsNotValidforVHost, error);
            throw error;
        }
        // The bucket name routes the request, so a DNS-valid name may be sent to its own bucket
        // host.
        ApiResponse response = SendRequest(bucketName, null, (client, style) => client.SendBucketRequestForDatacenter(bucketName, datacenter));
        LogFacade.InfoFormat3(StringTable.GetString729(), bucketName, datacenter, response.Status.StatusCode);
        // Only Ok counts as created. Any other status is converted by BuildException, logged
        // together with the datacenter, and thrown.
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            return;
        }
        error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString730(), bucketName, datacenter), error);
        throw error;
    }

    public virtual void DeleteBucket(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString731(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetBucketTags(style, bucket));
        LogFacade.InfoFormat4(StringTable.GetString732(), bucket, response.Status.StatusCode);
        // Success here is NoContent only. Any other status, Ok included, becomes an exception
        // through BuildException.
        if (response.Status.Equals(HttpStatusInfo.NoContent))
        {
            return;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString733(), bucket), error);
        throw error;
    }

    public virtual void PutObjectText(string bucket, string text, CancelToken token)
    {
        ApiResponse response;
        LogFacade.InfoFormat4(StringTable.GetString734(), bucket, text.Length);
        // The length header counts UTF-8 bytes, not characters. Example: a three-character text
        // containing one é gives 4 bytes, while the log line above records text.Length, which is
        // 3.
        using (MemoryStream content = new MemoryStream(Encoding.UTF8.GetBytes(text)))
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers[HeaderNames.HeaderKey13] = content.Length.ToString();
            response = SendRequest(bucket, null, (client, style) =>
            {
                // The content is rewound on every attempt because SendRequest may repeat the lambda.
                content.Position = 0L;
                return client.PutObjectWithStream(style, bucket, headers, content, token);
            });
        }
        LogFacade.InfoFormat4(StringTable.GetString735(), bucket, response.Status.StatusCode);
        // Only NoContent is success for this upload. The body stream is already disposed here, but
        // the status was read while it was open.
        if (response.Status == HttpStatusInfo.NoContent)
        {
            return;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString736(), bucket, text.Length), error);
        throw error;
    }

    public virtual void DeleteBucketPolicy(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString737(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendCreateRequest(style, bucket, token));
        LogFacade.InfoFormat4(StringTable.GetString738(), bucket, response.Status.StatusCode);
        // Success is NoContent only. The caller's token travels with the request, and any other
        // status goes through BuildException.
        if (response.Status == HttpStatusInfo.NoContent)
        {
            return;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString739(), bucket), error);
        throw error;
    }

    public virtual string GetBucketPolicy(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString740(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendRemoveRequest(style, bucket, token));
        LogFacade.InfoFormat4(StringTable.GetString741(), bucket, response.Status.StatusCode);
        // An Ok body is returned as text. NotFound returns string.Empty instead of throwing, so a
        // missing policy and an empty one look the same to the caller.
        if (response.Status == HttpStatusInfo.Ok)
        {
            return response.GetText();
        }
        if (response.Status == HttpStatusInfo.NotFound)
        {
            return string.Empty;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString742(), bucket), error);
        throw error;
    }

    public ReadOnlyList<ObjectEntry, string> ListObjects(string bucket, CancelToken token)
    {
        // This overload passes an empty prefix, which ListBucketPage still sends as a parameter.
        // The filter overload below passes null, which omits the parameter.
        return ListObjects(bucket, string.Empty, (ItemFilterHandler)null, token);
    }

    public ReadOnlyList<ObjectEntry, string> ListObjects(string bucket, ItemFilterHandler filter, CancelToken token)
    {
        return ListObjects(bucket, (string)null, filter, token);
    }

    public ReadOnlyList<ObjectEntry, string> ListObjects(string bucket, string prefix, ItemFilterHandler filter, CancelToken token)
    {
        return ListAllObjects(bucket, prefix, (string)null, filter, token).Objects;
    }

    public ObjectListing ListAllObjects(string bucket, string prefix, string delimiter, ItemFilterHandler filter, CancelToken token)
    {
        // Supplies a TransferOptions built from GetString743 with SearchType 1. Inside
        // CollectObjects, the options reach only the filter.
        return ListAllObjectsWithFilter(bucket, prefix, delimiter, filter, new TransferOptions(StringTable.GetString743(), (SearchType)1), token);
    }

    public ObjectListing ListAllObjectsWithFilter(string bucket, string prefix, string delimiter, ItemFilterHandler filter, TransferOptions options, CancelToken token)
    {
        ObjectListing result = CollectObjects(bucket, prefix, delimiter, filter, options, token);
        // Each listed object's owner is added to the principal list, so a listing can widen what
        // GetPrincipals returns.
        foreach (ObjectEntry item in result.Objects)
        {
            AddAclPrincipal(item.GetOwner());
        }
        return result;
    }

    public ObjectVersionListing ListAllObjectVersions(string bucket, string prefix, string delimiter, ItemFilterHandler filter, TransferOptions options, CancelToken token)
    {
        ObjectVersionListing result = CollectObjectVersions(bucket, prefix, delimiter, filter, options, token);
        // Same principal bookkeeping as the object listing, applied to every collected version
        // entry.
        foreach (ObjectEntry item in result.Versions)
        {
            AddAclPrincipal(item.GetOwner());
        }
        return result;
    }

    public ObjectVersionListing CollectObjectVersions(string bucket, string prefix, string delimiter, ItemFilterHandler filter, TransferOptions options, CancelToken token)
    {
        // objects accumulates every page, and page holds only the current page for the filter.
        // prefixes collects common prefixes without duplicates, in first-seen order.
        List<ObjectEntry> objects = new List<ObjectEntry>();
        List<ObjectEntry> page = new List<ObjectEntry>();
        List<string> prefixes = new List<string>();
        string keyMarker = null;
        string versionIdMarker = null;
        // Becomes true once any page, or the running total, has had no objects, and then stays
        // true. The filter check below reads it.
        bool empty = false;
        InternalListVersionsResult result;
        do
        {
            page.Clear();
            // Each request asks for up to 1000 entries, continuing from the key and version-id
            // markers of the previous page.
            result = ListVersionsPage(bucket, prefix, keyMarker, versionIdMarker, 1000, delimiter, token);
            // A null page is replaced by an empty, non-truncated one, so the loop ends after it.
            if (result == null)
            {
                result = new InternalListVersionsResult(bucket, prefix, keyMarker, versionIdMarker, null, null, 0, false, delimiter, new List<ObjectVersion>(), new List<string>());
            }
            foreach (ObjectEntry item in result.Objects)
            {
                objects.Add(item);
                page.Add(item);
            }
            empty |= 0 == result.Objects.Count;
            foreach (string commonPrefix in result.CommonPrefixes)
            {
                if (!prefixes.Contains(commonPrefix))
                {
                    prefixes.Add(commonPrefix);
                }
            }
            keyMarker = result.NextKeyMarker;
            versionIdMarker = result.NextVersionIdMarker;
            // When the service reports more pages but gives no next key marker, the last key of
            // this page becomes the marker. For a page with no objects, the last prefix collected
            // so far is used instead. Example: a truncated page ending at key b/7 with no
            // NextKeyMarker continues after b/7.
            if (result.IsTruncated && keyMarker == null)
            {
                if (result.Objects.Count > 0)
                {
                    keyMarker = ((ObjectEntry)result.Objects[result.Objects.Count - 1]).GetKey();
                }
                else if (prefixes.Count > 0)
                {
                    keyMarker = prefixes[prefixes.Count - 1];
                }
            }
            empty |= 0 == objects.Count;
            if (filter != null)
            {
                // The accumulated list is re-sorted on each page with string.CompareTo, which is
                // culture-sensitive, so the filter sees it in key order.
                objects.Sort((x, y) => x.GetKey().CompareTo(y.GetKey()));
                // The filter receives this page's prefixes, this page's entries, everything so
                // far, the options, and whether this is the last page. Returning true stops paging
                // early, keeping only the entries gathered up to this page.
                if ((0 < objects.Count + result.CommonPrefixes.Count || empty) && filter.Invoke(result.CommonPrefixes, page, objects, options, !result.IsTruncated))
                {
                    break;
                }
            }
        }
        while (result.IsTruncated);
        List<ObjectVersion> items = new List<ObjectVersion>();
        // The foreach casts each collected entry back to ObjectVersion to build the typed result.
        foreach (ObjectVersion item in objects)
        {
            items.Add(item);
        }
        return new ObjectVersionListing(items, prefixes);
    }

    public virtual InternalListVersionsResult ListVersionsPage(string bucket, string prefix, string keyMarker, string versionIdMarker, int maxKeys, string delimiter, CancelToken token)
    {
        CaseInsensitiveDictionary parameters = new CaseInsensitiveDictionary(true);
        // GetString108 is always added with a null value. Every other parameter is added only when
        // it has a value, and an empty marker counts as no value.
        parameters[StringTable.GetString108()] = null;
        if (prefix != null)
        {
            parameters[StringTable.GetString652()] = prefix;
        }
        if (!string.IsNullOrEmpty(keyMarker))
        {
            parameters[StringTable.GetString93()] = keyMarker;
        }
        if (!string.IsNullOrEmpty(versionIdMarker))
        {
            parameters[StringTable.GetString672()] = versionIdMarker;
        }
        // A maxKeys of 0 omits the limit parameter from the request.
        if (maxKeys != 0)
        {
            parameters[StringTable.GetString654()] = maxKeys.ToString();
        }
        if (delimiter != null)
        {
            parameters[StringTable.GetString655()] = delimiter;
        }
        LogFacade.InfoFormat2(StringTable.GetString744(), new object[] { bucket, prefix, keyMarker, maxKeys, delimiter });
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendRequestWithHeadersNs(style, bucket, parameters, token));
        // A null response is replaced by an empty NoContent response. The code below then treats
        // it as a failed page instead of dereferencing null.
        if (response == null)
        {
            response = new ApiResponse(HttpStatusInfo.NoContent, new CaseInsensitiveDictionary(false), new MemoryStream());
        }
        LogFacade.InfoFormat2(StringTable.GetString745(), new object[] { bucket, prefix, keyMarker, maxKeys, delimiter, response.Status.StatusCode });
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (Stream content = response.GetStream())
            {
                ListVersionsResultParser parser = CreateVersionsParser();
                return parser.Parse(content);
            }
        }
        // A failure on a cancelled token returns an empty, non-truncated page instead of an
        // exception. That ends CollectObjectVersions' loop quietly.
        if (token != null && token.IsCancelled())
        {
            return new InternalListVersionsResult(bucket, prefix, keyMarker, versionIdMarker, null, null, maxKeys, false, delimiter, new List<ObjectVersion>(), new List<string>());
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString746(), new object[] { bucket, prefix, keyMarker, maxKeys, delimiter }), error);
        throw error;
    }

    public void DeleteObject(string bucket, string key, string versionId)
    {
        DeleteObjectVersion(bucket, key, versionId, (string)null, (string)null);
    }

    public void DeleteObjectVersion(string bucket, string key, string versionId, string mfaSerial, string mfaToken)
    {
        // A plain object takes one delete carrying the version and MFA values. A chunked object is
        // removed piece by piece below.
        if (!chunkHelper.IsChunkedObject(bucket, key))
        {
            DeleteObjectRequest(bucket, key, versionId, mfaSerial, mfaToken);
            return;
        }
        string chunkPrefix = ChunkManagerHelper.GetChunkPrefix(key);
        List<string> chunks = chunkHelper.ListChunks(bucket, chunkPrefix);
        // Chunks are deleted without version or MFA values, and the chunk prefix key is deleted
        // last. A failure partway stops the loop, leaving that key and any later chunks in place.
        foreach (string chunk in chunks)
        {
            DeleteObjectRequest(bucket, chunk, null, null, null);
        }
        DeleteObjectRequest(bucket, chunkPrefix, null, null, null);
    }

    public void DeleteObjectKey(string bucket, string key)
    {
        DeleteObjectRaw(bucket, key, (string)null, (string)null, (string)null);
    }

    public void DeleteObjectRaw(string bucket, string key, string versionId, string mfaSerial, string mfaToken)
    {
        // Deletes exactly the given key with no chunk detection. For a chunked object it therefore
        // removes only that one key.
        DeleteObjectRequest(bucket, key, versionId, mfaSerial, mfaToken);
    }

    protected virtual void DeleteObjectRequest(string bucket, string key, string versionId, string mfaSerial, string mfaToken)
    {
        LogFacade.InfoFormat4(StringTable.GetString747(), bucket, key);
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.SendRequestWithPolicy(style, bucket, key, versionId, mfaSerial, mfaToken));
        LogFacade.InfoFormat3(StringTable.GetString748(), bucket, key, response.Status.StatusCode);
        // IsSuccessStatus decides success and can be overridden; the base class accepts NoContent
        // only.
        if (IsSuccessStatus(response.Status))
        {
            return;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString749(), bucket, key), error);
        throw error;
    }

    public virtual MultiDeleteResult DeleteMultipleObjects(string bucket, IList<MultiDeleteObject> objects, string mfaSerial, string mfaToken, bool quiet, CancelToken token)
    {
        string operation = StringTable.GetString750();
        // The MFA serial and token are formatted into the log details together with the bucket and
        // object count.
        string details = string.Format(StringTable.GetString751(), new object[] { bucket, objects.Count, mfaSerial, mfaToken });
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.DeleteObjects(style, bucket, objects, mfaSerial, mfaToken, quiet, token));
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            LogFacade.InfoFormat5(StringTable.GetString752(), operation);
            MultiDeleteResult result;
            try
            {
                // Failures in this method are reported through LogRequestFailed with the operation
                // name and details, not through a bare error log.
                result = XmlResponseParser<MultiDeleteResult>.Parse(response, StringTable.GetString54(), (string)null);
                LogRequestParsed(operation);
            }
            catch (Exception)
            {
                Exception parseError = BuildException(response);
                LogRequestFailed(operation, details, response, parseError);
                throw parseError;
            }
            // The request as a whole can succeed while single keys fail. Any reported per-key
            // error turns the call into a DeleteObjectsException that carries all of them.
            if (result.DeleteErrors != null && result.DeleteErrors.Count > 0)
            {
                Exception deleteError = new DeleteObjectsException(result.DeleteErrors);
                LogRequestFailed(operation, details, response, deleteError);
                throw deleteError;
            }
            LogFacade.InfoFormat5(StringTable.GetString753(), operation);
            return result;
        }
        Exception error = BuildException(response);
        LogRequestFailed(operation, details, response, error);
        throw error;
    }

    public bool IsPrefixInUse(string bucket, string prefix)
    {
        // Asks for a single key with GetString4 as delimiter, so one object or one common prefix
        // is enough to return true. No token is passed.
        InternalListBucketResult result = ListBucketPage(bucket, prefix, null, 1, StringTable.GetString4(), null);
        return result.CommonPrefixes.Count + result.Objects.Count > 0;
    }

    public bool TryGetObjectMetadata(string bucket, string key, string versionId, out CaseInsensitiveDictionary headers, SseCustomerKey sseKey = null)
    {
        // A null bucket returns false with null headers and sends no request. The core path
        // instead gives an empty dictionary for NotFound.
        if (bucket == null)
        {
            headers = null;
            return false;
        }
        return TryGetObjectMetadataCore(bucket, key, versionId, out headers, sseKey);
    }

    public virtual bool TryGetObjectMetadataCore(string bucket, string key, string versionId, out CaseInsensitiveDictionary headers, SseCustomerKey sseKey = null)
    {
        LogFacade.InfoFormat4(StringTable.GetString754(), bucket, key);
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.SendRequestWithSigning(style, bucket, key, versionId, null));
        LogFacade.InfoFormat3(StringTable.GetString755(), bucket, key, response.Status.StatusCode);
        // BadRequest is treated like Ok: the object counts as existing and the response headers
        // are handed back. NotFound returns false with an empty dictionary, and any other status
        // throws.
        if (response.Status.Equals(HttpStatusInfo.Ok) || response.Status == HttpStatusInfo.BadRequest)
        {
            headers = response.Headers;
            return true;
        }
        if (response.Status.Equals(HttpStatusInfo.NotFound))
        {
            headers = new CaseInsensitiveDictionary(false);
            return false;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString756(), bucket, key), error);
        throw error;
    }

    public CaseInsensitiveDictionary GetObjectMetadata(string bucket, string key, string versionId, SseCustomerKey sseKey)
    {
        return GetObjectMetadataCore(bucket, key, versionId, sseKey);
    }

    public virtual CaseInsensitiveDictionary GetObjectMetadataCore(string bucket, string key, string versionId, SseCustomerKey sseKey)
    {
        LogFacade.InfoFormat4(StringTable.GetString757(), bucket, key);
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.SendRequestWithSigning(style, bucket, key, versionId, sseKey));
        LogFacade.InfoFormat3(StringTable.GetString758(), bucket, key, response.Status.StatusCode);
        // Only Ok is accepted. The headers are returned in a new dictionary built from the
        // response's headers, and other statuses throw through BuildException.
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            return new CaseInsensitiveDictionary(response.Headers, false);
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString759(), bucket, key), error);
        throw error;
    }

    public Stream GetObjectStream(string bucket, string key, string versionId, SseCustomerKey sseKey, bool strict, string password, CancelToken token)
    {
        return GetObjectStreamRange(bucket, key, versionId, sseKey, (ByteRange)null, strict, password, token);
    }

    public Stream GetObjectStreamRange(string bucket, string key, string versionId, SseCustomerKey sseKey, ByteRange range, bool strict, string password, CancelToken token)
    {
        // A token that is already cancelled returns null instead of a stream, so callers must
        // handle null.
        if (token != null && token.IsCancelled())
        {
            return null;
        }
        if (!chunkHelper.IsChunkedObject(bucket, key))
        {
            return OpenReadStream(bucket, key, versionId, sseKey, range, password, strict, token);
        }
        // Ranges are not supported across chunks. They throw NotSupportedException before the
        // manifest is loaded.
        if (range != null)
        {
            throw new NotSupportedException(StringTable.GetString760());
        }
        string chunkPrefix = ChunkManagerHelper.GetChunkPrefix(key);
        // The manifest is loaded without the caller's token, which is given to the chunk stream
        // instead.
        ChunkManifest manifest = chunkHelper.LoadManifest(bucket, chunkPrefix, (CancelToken)null);
        ChunkedDownloadStream chunkStream = new ChunkedDownloadStream(this, bucket, key, manifest, (CancelToken)token);
        Stream result;
        Stream decrypted;
        // Encryption algorithm 0 in the manifest means no encryption, so the chunk stream is used
        // as it is.
        if (manifest.EncryptionInfo != null && manifest.EncryptionInfo.Algo != (EncryptionAlgorithm)0)
        {
            byte[] keyBytes = CryptoHelper.DeriveKey(password, manifest.EncryptionInfo.KeySize);
            // When the manifest stores a hash, the hash chain of the key derived from the password
            // must equal it. A mismatch throws InvalidKeyException naming bucket and key before
            // any stream is returned. Without a stored hash, no check is made.
            if (manifest.EncryptionInfo.Hash != null && !CryptoHelper.BytesEqual(CryptoHelper.ComputeHashChain(keyBytes), manifest.EncryptionInfo.Hash))
            {
                throw new InvalidKeyException(string.Format(Resources.strInvalidDecryptionPassword, StringTable.GetString4() + bucket + StringTable.GetString4() + key));
            }
            decrypted = new EncryptedStream(chunkStream, manifest.EncryptionInfo.Algo, keyBytes, manifest.EncryptionInfo.IV);
        }
        else
        {
            decrypted = chunkStream;
        }
        // Decompression wraps the decryptor, so every read first decrypts the chunk bytes and then
        // decompresses them.
        if (manifest.CompressionInfo != null)
        {
            result = new DecompressionStream(decrypted);
        }
        else
        {
            result = decrypted;
        }
        return result;
    }

    internal virtual Stream GetObjectStreamWithMetadata(string bucket, string key, string versionId, SseCustomerKey sseKey, ByteRange range, bool strict, out CaseInsensitiveDictionary headers, out HttpStatusInfo status, CancelToken token)
    {
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.SendObjectRequest(style, bucket, key, versionId, sseKey, range, strict, token));
        // Ok and PartialContent both count as success, so a ranged read returns its body with the
        // headers and the exact status. The caller owns the returned stream.
        if (ByteFormatter.IsOneOf(response.Status, new object[] { HttpStatusInfo.Ok, HttpStatusInfo.PartialContent }))
        {
            headers = response.Headers;
            status = response.Status;
            return response.GetStream();
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString762(), bucket, key), error);
        throw error;
    }

    private Stream OpenReadStream(string bucket, string key, string versionId, SseCustomerKey sseKey, ByteRange range, string password, bool strict, CancelToken token)
    {
        LogFacade.InfoFormat2(StringTable.GetString763(), new object[] { bucket, key, strict, range == null ? StringTable.GetString364() : range.ToString() });
        // The range stream takes its retry count from the global options. It is opened before
        // anything else, so its response headers are available to the checks below.
        ObjectRangeStream rangeStream = new ObjectRangeStream(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, this, bucket, key, versionId, sseKey, range, strict, token);
        ((ReadStreamBase)rangeStream).Open();
        Stream result = rangeStream;
        CaseInsensitiveDictionary headers = rangeStream.ResponseHeaders;
        // A ranged read, or the global DoNotDecompressDecrypt option, returns the bytes as stored.
        // There is no gzip or manifest handling, only DecompressingStream with the HeaderKey13
        // length, or -1 when that header is absent.
        if (range != null || ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
        {
            long length = headers.ContainsKey(HeaderNames.HeaderKey13) ? Convert.ToInt64(headers[HeaderNames.HeaderKey13]) : -1L;
            result = new DecompressingStream(result, length);
        }
        else
        {
            // With gzip decoding on and HeaderKey11 equal to GetString204, the body is
            // decompressed and returned at once. Any manifest header is then not looked at.
            if (decompressGzip && rangeStream.ResponseHeaders.ContainsKey(HeaderNames.HeaderKey11) && rangeStream.ResponseHeaders[HeaderNames.HeaderKey11] == StringTable.GetString204())
            {
                return new DecompressionStream(result);
            }
            // SigningHeader36 takes precedence over SigningHeader35 when both are present.
            bool hasPrimaryManifest = rangeStream.ResponseHeaders.ContainsKey(SignatureHeaders.SigningHeader36);
            bool hasSecondaryManifest = rangeStream.ResponseHeaders.ContainsKey(SignatureHeaders.SigningHeader35);
            string manifestHeader = null;
            if (hasPrimaryManifest)
            {
                manifestHeader = rangeStream.ResponseHeaders[SignatureHeaders.SigningHeader36];
            }
            else if (hasSecondaryManifest)
            {
                manifestHeader = rangeStream.ResponseHeaders[SignatureHeaders.SigningHeader35];
            }
            // Without either manifest header, the range stream itself is returned undecoded.
            if (manifestHeader != null)
            {
                ChunkManifest manifest = null;
                try
                {
                    manifest = ChunkManifest.CreateFromHeaders(manifestHeader);
                }
                catch (ChunkException ex)
                {
                    // A manifest header that does not parse surfaces as ClientLibException, with
                    // the ChunkException as its inner exception.
                    throw new ClientLibException(StringTable.GetString761(), ex);
                }
                Stream decoded = result;
                // The layering matches the chunked path: decrypt when the algorithm is not 0, then
                // decompress. Decompression applies only for compression algorithm 1; any other
                // value leaves the decrypted bytes as they are.
                if (manifest.EncryptionInfo != null && manifest.EncryptionInfo.Algo != (EncryptionAlgorithm)0)
                {
                    byte[] keyBytes = CryptoHelper.DeriveKey(password, manifest.EncryptionInfo.KeySize);
                    decoded = new EncryptedStream(result, manifest.EncryptionInfo.Algo, keyBytes, manifest.EncryptionInfo.IV);
                }
                if (manifest.CompressionInfo != null && manifest.CompressionInfo.compressionAlgo == (ChunkCompressionInfo.CompressionAlgorithm)1)
                {
                    decoded = new DecompressionStream(decoded);
                }
                return decoded;
            }
        }
        return result;
    }

    public void PutObjectFromString(string bucket, string key, SseCustomerKey sseKey, string text, CancelToken token)
    {
        // The text is encoded as UTF-8 and uploaded through PutObjectFromBytes with an empty
        // header set.
        PutObjectFromBytes(bucket, key, sseKey, new CaseInsensitiveDictionary(false), Encoding.UTF8.GetBytes(text), token);
    }

    public void PutObjectFromBytes(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, byte[] data, CancelToken token)
    {
        // The factory makes a new MemoryStream over the same array on every call. Each invocation
        // therefore starts at position 0, and ShouldCheckBeforeUpload always sees a seekable
        // stream.
        UploadObject(bucket, key, sseKey, headers, () => new MemoryStream(data), true, (long)data.Length, token);
    }

    public void PutObjectFromFile(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, string path, CancelToken token)
    {
        LogFacade.InfoFormat3(StringTable.GetString764(), bucket, key, path);
        // The file is opened once with FileShare.ReadWrite, and the factory returns that same
        // stream on every call, so rewinds in PutObjectData act on it. The length comes from
        // FileInfo, not the stream, and the stream is disposed whether the upload returns or
        // throws.
        using (Stream file = FileOperations.A(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            UploadObject(bucket, key, sseKey, headers, () => file, true, new FileInfo(path).Length, token);
        }
        LogFacade.InfoFormat3(StringTable.GetString765(), bucket, key, path);
    }

    private void UploadObject(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, Fn<Stream> streamFactory, bool flag, long length, CancelToken token)
    {
        UploadObjectCore(bucket, key, sseKey, headers, streamFactory, flag, length, token);
    }

    private void UploadObjectCore(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, Fn<Stream> streamFactory, bool flag, long length, CancelToken token)
    {
        // A cancelled token turns the upload into a silent no-op, with no exception and no byte
        // report.
        if (token != null && token.IsCancelled())
        {
            return;
        }
        PutObjectData(bucket, key, sseKey, headers, streamFactory, flag, length, token);
        // A token that also implements ICloudObject is told the full length, but only after
        // PutObjectData returned without throwing.
        if (token is ICloudObject)
        {
            ((ICloudObject)token).ReportBytes(length);
        }
    }

    private bool ShouldCheckBeforeUpload(S3ClientBase client, Fn<Stream> streamFactory, long length)
    {
        // Returns true when SendRequest should not replay the body: no factory, a forced check, a
        // length above 12582912 bytes, or a non-seekable stream. Example: a seekable
        // 20,000,000-byte file gives true, while a 1,000-byte MemoryStream gives false unless the
        // check is forced.
        if (streamFactory == null)
        {
            return true;
        }
        // The factory is invoked only to inspect the stream. For factories that build a stream per
        // call, this instance is not the one later uploaded.
        Stream stream = streamFactory.Invoke();
        if (S3ClientBase.IsUploadCheckForced() || length > 12582912L || !stream.CanSeek)
        {
            return true;
        }
        return false;
    }

    internal virtual void PutObjectData(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, Fn<Stream> streamFactory, bool flag, long length, CancelToken token)
    {
        LogFacade.InfoFormat3(StringTable.GetString766(), bucket, key, length);
        // A dictionary built from the caller's headers, or an empty one, receives the content type
        // that MimeLookup derives from the key.
        headers = headers ?? new CaseInsensitiveDictionary(false);
        headers = new CaseInsensitiveDictionary(headers, false);
        headers.SetHeader(HeaderNames.HeaderKey18, MimeLookup.FindContentType(key));
        Exception error = null;
        // A canned ACL header whose value CannedAclMapper maps to 0 is rejected before any request
        // is made.
        if (headers.ContainsKey(SignatureHeaders.SigningHeader03) && (int)CannedAclMapper.ParseCannedAcl(headers[SignatureHeaders.SigningHeader03]) == 0)
        {
            error = ClientLibException.A(Resources.strFormatInvalidCannedACl, new object[] { headers[SignatureHeaders.SigningHeader03] });
            LogFacade.Error2(string.Format(StringTable.GetString767(), bucket, key, length), error);
            throw error;
        }
        S3ClientBase requestClient = ServiceClient;
        RequestStyle usedStyle = (RequestStyle)0;
        ApiResponse response = null;
        // For a body that should not be replayed, a metadata probe goes through SendRequest first.
        // Its lambda records which client and style answered, so the upload can go straight to
        // that host once.
        bool checkFirst = ShouldCheckBeforeUpload(requestClient, streamFactory, length);
        if (checkFirst)
        {
            response = SendRequest(bucket, key, (client, style) =>
            {
                requestClient = client;
                usedStyle = style;
                return client.SendRequestWithSigning(style, bucket, key, null, null);
            });
        }
        // Probe answers Ok, NotFound, Forbidden and BadRequest show that a host responded, so the
        // upload proceeds. Any other probe status skips the upload and is thrown through
        // BuildException. Without a probe, response is still null and the upload always proceeds.
        if (response == null || response.Status == HttpStatusInfo.Ok || response.Status == HttpStatusInfo.NotFound || response.Status == HttpStatusInfo.Forbidden || response.Status == HttpStatusInfo.BadRequest)
        {
            // The MD5 header is computed only in verbose mode, and ComputeContentMd5 returns null
            // for non-seekable streams.
            if (Verbose)
            {
                string md5 = ComputeContentMd5(streamFactory);
                if (md5 != null)
                {
                    headers[HeaderNames.HeaderKey16] = md5;
                }
            }
            // The length header is the caller's length, not a value measured from the stream.
            headers[HeaderNames.HeaderKey13] = length.ToString();
            if (checkFirst)
            {
                // After a probe, the body is sent once to the recorded client with no redirect
                // handling.
                response = requestClient.SendStreamRequest(usedStyle, bucket, key, sseKey, headers, streamFactory, flag, token);
            }
            else
            {
                response = SendRequest(bucket, key, (client, style) =>
                {
                    requestClient = client;
                    usedStyle = style;
                    // Without a probe, the upload itself goes through SendRequest and may run
                    // several times. Each attempt rewinds the stream first, which works because
                    // ShouldCheckBeforeUpload only let seekable streams reach this branch.
                    streamFactory.Invoke().Position = 0L;
                    return client.SendStreamRequest(usedStyle, bucket, key, sseKey, headers, streamFactory, flag, token);
                });
            }
            // Only Ok completes the upload. Any other upload status falls through to the
            // BuildException below, which uses the upload response.
            if (response.Status.Equals(HttpStatusInfo.Ok))
            {
                LogFacade.InfoFormat3(StringTable.GetString768(), bucket, key, response.Status.StatusCode);
                return;
            }
        }
        error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString767(), bucket, key, length), error);
        throw error;
    }

    protected string ComputeContentMd5(Fn<Stream> streamFactory)
    {
        byte[] hash = null;
        // Without a factory, a fixed 16-byte hash is encoded instead of hashing a stream.
        if (streamFactory == null)
        {
            hash = new byte[] { 212, 29, 140, 217, 143, 0, 178, 4, 233, 128, 9, 152, 236, 248, 66, 126 };
        }
        else
        {
            Stream stream = streamFactory.Invoke();
            // A non-seekable stream cannot be rewound after hashing, so it is not hashed and null
            // is returned. Callers read null as "send no MD5 header".
            if (!stream.CanSeek)
            {
                LogFacade.Warn3(Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
                hash = null;
            }
            else
            {
                hash = ByteFormatter.ComputeMd5(stream);
                LogFacade.Debug3(string.Format(Resources.strCalculedMD5, ByteFormatter.ToHex(hash, false)));
                // The rewind is needed because a stream shared with the upload must start from its
                // beginning again.
                stream.Position = 0L;
            }
        }
        if (hash != null)
        {
            // The digest bytes are Base64-encoded for the header value.
            return Convert.ToBase64String(hash);
        }
        return null;
    }

    public void PutObjectDirect(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, Fn<Stream> streamFactory, bool flag, long length, CancelToken token)
    {
        // Calls PutObjectData directly, without UploadObjectCore's cancellation check or byte
        // reporting.
        PutObjectData(bucket, key, sseKey, headers, streamFactory, flag, length, token);
    }

    private static void PrepareCopyHeaders(out CaseInsensitiveDictionary headers, out MetadataDirective directive, string cannedAcl, CaseInsensitiveDictionary extraHeaders, string versionId)
    {
        // headers stays null when there is neither a canned ACL nor extra headers. An extra header
        // with the canned-ACL name overrides cannedAcl, because the extra headers are written
        // second.
        headers = null;
        if (cannedAcl != null)
        {
            headers = new CaseInsensitiveDictionary(false);
            headers[SignatureHeaders.SigningHeader03] = cannedAcl;
        }
        if (extraHeaders != null)
        {
            if (headers == null)
            {
                headers = new CaseInsensitiveDictionary(false);
            }
            foreach (KeyValuePair<string, string> pair in extraHeaders)
            {
                headers[pair.Key] = pair.Value;
            }
        }
        // The directive is Copy unless a version id is given, which switches it to Replace.
        // Example: a null versionId gives Copy, and versionId v1 gives Replace.
        directive = MetadataDirective.Copy;
        if (!string.IsNullOrEmpty(versionId))
        {
            directive = MetadataDirective.Replace;
        }
    }

    public CopyResult CopyObject(string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, string cannedAcl, CaseInsensitiveDictionary headers, CancelToken token)
    {
        CaseInsensitiveDictionary copyHeaders;
        MetadataDirective directive;
        // The prepared headers and directive are passed on, and this client decides whether the
        // source is chunked.
        PrepareCopyHeaders(out copyHeaders, out directive, cannedAcl, headers, versionId);
        return CopyObjectInternal(bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, copyHeaders, token);
    }

    public CopyResult CopyObjectFrom(StorageClient source, string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, string cannedAcl, CaseInsensitiveDictionary headers, CancelToken token)
    {
        CaseInsensitiveDictionary copyHeaders;
        MetadataDirective directive;
        // Chunk detection runs against the given source client, so the source decides whether the
        // copy goes chunk by chunk.
        PrepareCopyHeaders(out copyHeaders, out directive, cannedAcl, headers, versionId);
        return CopyObjectInternal(source, bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, copyHeaders, token);
    }

    public CopyResult CopyObject(string bucket, string key, string destinationBucket, string destinationKey, CaseInsensitiveDictionary headers)
    {
        return CopyObjectReplacingMetadata(bucket, key, (string)null, (SseCustomerKey)null, destinationBucket, destinationKey, (SseCustomerKey)null, headers);
    }

    public CopyResult CopyObjectReplacingMetadata(string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, CaseInsensitiveDictionary headers)
    {
        // Always uses Replace, with no token, and this client decides whether the source is
        // chunked.
        return CopyObjectInternal(bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, MetadataDirective.Replace, headers, (CancelToken)null);
    }

    private CopyResult CopyObjectInternal(StorageClient source, string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, MetadataDirective directive, CaseInsensitiveDictionary headers, CancelToken token)
    {
        // The final argument asks the helper to check the given source client rather than this
        // one.
        bool chunked = chunkHelper.IsChunkedObject(source, bucket, key, true);
        return CopyObjectInternal(chunked, bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, headers, token);
    }

    private CopyResult CopyObjectInternal(string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, MetadataDirective directive, CaseInsensitiveDictionary headers, CancelToken token)
    {
        bool chunked = chunkHelper.IsChunkedObject(bucket, key);
        return CopyObjectInternal(chunked, bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, headers, token);
    }

    private CopyResult CopyObjectInternal(bool chunked, string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, MetadataDirective directive, CaseInsensitiveDictionary headers, CancelToken token)
    {
        if (!chunked)
        {
            return CopyObjectCore(bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, headers, token);
        }
        string chunkPrefix = ChunkManagerHelper.GetChunkPrefix(key);
        // The manifest is read from the source chunk prefix. Clone then yields a manifest whose
        // chunk names follow the destination key.
        ChunkManifest manifest = chunkHelper.LoadManifest(bucket, chunkPrefix, token);
        CopyResult result = null;
        ChunkManifest copy = (ChunkManifest)manifest.Clone(destinationKey);
        copy.Completed = false;
        // Chunks are copied one at a time by index, pairing each source manifest name with the
        // clone's name. The version id is not passed for chunks.
        for (int index = 0; index < copy.Chunks.Count; index++)
        {
            result = CopyObjectCore(bucket, manifest.Chunks[index].Name, null, sseKey, destinationBucket, copy.Chunks[index].Name, destinationSseKey, directive, headers, token);
        }
        string manifestKey = ChunkManagerHelper.GetManifestKey(destinationKey);
        // Completed is set only after every chunk copy has returned. The manifest map is uploaded
        // last through PutObjectData, so no manifest is written for a copy that fails partway.
        copy.Completed = true;
        using (Stream map = copy.GetMapStream())
        {
            PutObjectData(destinationBucket, manifestKey, destinationSseKey, headers, () => map, true, map.Length, token);
        }
        // The result is that of the last chunk copy, or null when the manifest lists no chunks.
        return result;
    }

    protected virtual CopyResult CopyObjectCore(string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, MetadataDirective directive, CaseInsensitiveDictionary headers, CancelToken token)
    {
        LogFacade.InfoFormat2(StringTable.GetString769(), new object[] { bucket, key, destinationBucket, destinationKey });
        // This branch covers a version copied onto the same bucket and key with no headers given;
        // the comparisons are case-sensitive. The version's own metadata is fetched and reused as
        // the header set, instead of the empty set used further down.
        if (!string.IsNullOrEmpty(versionId) && string.Compare(bucket, destinationBucket, StringComparison.InvariantCulture) == 0 && string.Compare(key, destinationKey, StringComparison.InvariantCulture) == 0 && headers == null)
        {
            ApiResponse metadata = SendRequest(bucket, key, (client, style) => client.SendRequestWithSigning(style, bucket, key, versionId, sseKey));
            // A failed or missing metadata answer is logged with the version id, and
            // BuildException turns even a null response into an exception.
            if (metadata == null || metadata.Status != HttpStatusInfo.Ok)
            {
                LogFacade.InfoFormat3(StringTable.GetString770(), bucket, key, versionId);
                throw BuildException(metadata);
            }
            headers = metadata.Headers;
            // The listed headers are removed from the fetched set before it travels with the copy.
            // The removal edits the metadata response's own dictionary.
            headers.Remove(HeaderNames.HeaderKey30);
            headers.Remove(HeaderNames.HeaderKey05);
            headers.Remove(HeaderNames.HeaderKey13);
            headers.Remove(HeaderNames.HeaderKey20);
            headers.Remove(HeaderNames.HeaderKey19);
            headers.Remove(HeaderNames.HeaderKey40);
            headers.Remove(HeaderNames.HeaderKey10);
            headers.Remove(SignatureHeaders.SigningHeader31);
            headers.Remove(SignatureHeaders.SigningHeader07);
            headers.Remove(SignatureHeaders.SigningHeader08);
            headers.Remove(SignatureHeaders.SigningHeader02);
            headers.Remove(SignatureHeaders.SigningHeader12);
        }
        headers = headers ?? new CaseInsensitiveDictionary(false);
        // The request is routed by the destination bucket and key, while the source coordinates
        // travel inside the copy call.
        ApiResponse response = SendRequest(destinationBucket, destinationKey, (client, style) => client.CopyObject(style, bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, directive, headers, token));
        LogFacade.InfoFormat2(StringTable.GetString771(), new object[] { bucket, key, destinationBucket, destinationKey, response.Status.StatusCode });
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            InternalCopyObjectResult result;
            using (XmlReader reader = response.GetXmlReader())
            {
                try
                {
                    result = InternalCopyObjectResult.Parse(reader);
                }
                catch (Exception ex)
                {
                    LogFacade.Error2(StringTable.GetString772(), ex);
                    LogFacade.Error3(response.GetText());
                    throw;
                }
            }
            // An Ok copy can still report an error in its body. IsError turns that into an
            // exception carrying the reported message.
            if (result.IsError)
            {
                throw ClientLibException.A(result.ErrorMessage, new object[0]);
            }
            return new CopyResult(result.LastModified, result.ETag);
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString773(), new object[] { bucket, key, destinationBucket, destinationKey }), error);
        throw error;
    }

    internal ApiResponse SendRequest(string bucket, string key, Fn<S3ClientBase, RequestStyle, ApiResponse> request)
    {
        ApiResponse response = null;
        // sendToHost clones ServiceClient onto a URI built from its scheme and the given host,
        // copies the clock skew, and runs the request with style 1, storing the answer in
        // response.
        Action<string> sendToHost = host =>
        {
            S3ClientBase hostClient = new S3Handler((S3Handler)(object)ServiceClient, new Uri(((RequestClient)ServiceClient).BaseUri.Scheme + StringTable.GetString3() + host + StringTable.GetString4()));
            hostClient.SetClockSkew(ServiceClient.GetClockSkew());
            response = request.Invoke(hostClient, (RequestStyle)1);
        };
        // Example: for bucket photos, the candidate host is photos followed by GetString237.
        string bucketHost = bucket + StringTable.GetString237();
        // The direct path with style 0 is taken for an empty bucket, requestStyle 0, a name that
        // fails ValidDNS, a bucket host that does not resolve, or a key equal to GetString774.
        // Otherwise response stays null here.
        if (string.IsNullOrEmpty(bucket) || requestStyle == (RequestStyle)0 || !CheckBucketName(bucket, BucketNaming.ValidDNS) || !ByteFormatter.IsHostResolvable(bucketHost) || key == StringTable.GetString774())
        {
            response = request.Invoke(ServiceClient, (RequestStyle)0);
        }
        // The bucket host is used when the direct path was skipped, returned null, or answered
        // MovedPermanently. A single call can therefore run the request twice.
        if (response == null || response.Status.Equals(HttpStatusInfo.MovedPermanently))
        {
            if (response != null)
            {
                LogFacade.InfoFormat5(StringTable.GetString775(), bucketHost);
            }
            sendToHost(bucketHost);
        }
        // A TemporaryRedirect from either attempt is followed once, to the host of the URI in
        // HeaderKey31. A second redirect is returned as it is. Example: an Ok from the bucket host
        // needs one attempt, while MovedPermanently followed by TemporaryRedirect needs three.
        if (response != null && response.Status.Equals(HttpStatusInfo.TemporaryRedirect))
        {
            string redirectHost = new Uri(response.Headers[HeaderNames.HeaderKey31]).Host;
            LogFacade.InfoFormat5(StringTable.GetString776(), redirectHost);
            sendToHost(redirectHost);
        }
        // The result is the last response received, which is null when every attempt returned
        // null.
        return response;
    }

    protected virtual bool IsSuccessStatus(HttpStatusInfo status)
    {
        // DeleteObjectRequest uses this; an override can accept further statuses.
        return status == HttpStatusInfo.NoContent;
    }

    public static Exception TranslateTokenError(ApiResponse response)
    {
        // A status whose text starts with GetString777 yields null without reading the body.
        if (response.Status.ToString().StartsWith(StringTable.GetString777()))
        {
            return null;
        }
        // Only two error codes are mapped, to ExpiredTokenException and
        // InvalidAccessKeyIdException. A body that yields no error object, or any other code,
        // returns null.
        ErrorResponse2 error = ErrorResponse2.Parse(response.GetText());
        if (error == null)
        {
            return null;
        }
        if (error.Code == StringTable.GetString636())
        {
            return new ExpiredTokenException(error.Message);
        }
        if (error.Code == StringTable.GetString635())
        {
            return new InvalidAccessKeyIdException(error.Message);
        }
        return null;
    }

    public static Exception BuildException(ApiResponse response)
    {
        // A null response, which SendRequest can return, becomes a generic ClientLibException.
        if (response == null)
        {
            return new ClientLibException(StringTable.GetString778());
        }
        // The status, each header and any body are logged at error level before mapping starts.
        string content = response.GetText();
        HttpStatusInfo status = response.Status;
        LogFacade.ErrorFormat5(StringTable.GetString779(), status);
        foreach (KeyValuePair<string, string> header in response.Headers)
        {
            LogFacade.ErrorFormat4(StringTable.GetString780(), header.Key, header.Value);
        }
        if (!string.IsNullOrEmpty(content))
        {
            LogFacade.Error3(content);
        }
        // Statuses 407, 502 and 412 are mapped first, before the body is examined, and keep the
        // transport error as inner exception.
        switch (status.StatusCode)
        {
            case 407:
                return new Status407Exception(HttpStatusInfo.ProxyAuthenticationRequired.Description, response.Error);
            case 502:
                return new Status502Exception(HttpStatusInfo.BadGateway.Description, response.Error);
            case 412:
                return new Status412Exception(status.Description, response.Error);
        }
        // Cancelled becomes OperationCanceledException. Unreachable, Aborted and ConnectionLost
        // become ClientLibException with the body, or the status text when the body is empty.
        if (response.Status == HttpStatusInfo.Cancelled)
        {
            return new OperationCanceledException(response.Status.ToString(), response.Error);
        }
        if (response.Status == HttpStatusInfo.Unreachable || response.Status == HttpStatusInfo.Aborted || response.Status == HttpStatusInfo.ConnectionLost)
        {
            if (string.IsNullOrEmpty(content))
            {
                return new ClientLibException(response.Status.ToString(), response.Error);
            }
            return new ClientLibException(content, response.Error);
        }
        // With no body, only Forbidden and BadRequest get dedicated exception types. Everything
        // else is a ClientLibException with the status text.
        if (string.IsNullOrEmpty(content))
        {
            if (response.Status == HttpStatusInfo.Forbidden)
            {
                return new Status403Exception(StringTable.GetString781());
            }
            if (response.Status == HttpStatusInfo.BadRequest)
            {
                return new BadRequestException(HttpStatusInfo.BadRequest.Description, response.Error);
            }
            return new ClientLibException(response.Status.ToString(), response.Error);
        }
        string message = string.Empty;
        CaseInsensitiveDictionary values = new CaseInsensitiveDictionary(true);
        using (XmlReader reader = response.GetXmlReader())
        {
            // The status text is stored under GetString208 first, so an element of that name in
            // the body overwrites it.
            values.Add(StringTable.GetString208(), status.ToString());
            try
            {
                while (reader.Read())
                {
                    // Every element except GetString782 is stored by name with its text. A
                    // repeated name keeps its last value.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name != StringTable.GetString782())
                    {
                        values[reader.Name] = ByteFormatter.ReadElementText(reader);
                    }
                }
                if (values.ContainsKey(StringTable.GetString297()))
                {
                    message = values[StringTable.GetString297()];
                }
                // When no message element is present and the code equals GetString785, the message
                // is composed from the GetString783 and GetString784 values.
                if (string.IsNullOrEmpty(message) && values.ContainsKey(StringTable.GetString298()) && values.ContainsKey(StringTable.GetString783()) && values.ContainsKey(StringTable.GetString784()) && values[StringTable.GetString298()] == StringTable.GetString785())
                {
                    message = string.Format(StringTable.GetString786(), values[StringTable.GetString783()], values[StringTable.GetString784()]);
                }
            }
            catch (Exception)
            {
                LogFacade.Warn3(StringTable.GetString787());
                if (string.IsNullOrEmpty(message))
                {
                    if (response.Error != null)
                    {
                        message = response.Error.Message;
                    }
                    else
                    {
                        message = response.Status.ToString();
                    }
                }
            }
        }
        // Service error codes take precedence over the HTTP status. Each known code maps to its
        // own exception type, checked in this order, and the first match wins.
        if (values.ContainsKey(StringTable.GetString298()))
        {
            string code = values[StringTable.GetString298()];
            if (code == StringTable.GetString633())
            {
                return new RequestTooSkewedException();
            }
            if (code == StringTable.GetString634())
            {
                return new NotSignedUpException(message);
            }
            if (code == StringTable.GetString635())
            {
                return new InvalidAccessKeyIdException(message);
            }
            if (code == StringTable.GetString637())
            {
                return new SignatureDoesNotMatchException(message);
            }
            if (code == StringTable.GetString638())
            {
                return new AccountProblemException(message);
            }
            if (code == StringTable.GetString639())
            {
                return new InvalidPayerException(message);
            }
            if (code == StringTable.GetString640())
            {
                return new InvalidSecurityException(message);
            }
            if (code == StringTable.GetString641())
            {
                return new BucketNotEmptyException(message);
            }
            // The bucket name for the two bucket exceptions comes from GetString788, or is empty
            // when the body has none.
            string bucketName = values.ContainsKey(StringTable.GetString788()) ? values[StringTable.GetString788()] : string.Empty;
            if (code == StringTable.GetString642())
            {
                return new ContainerDoesNotExistException(string.Format(Resources.strNoSuchBucketException, bucketName), bucketName);
            }
            if (code == StringTable.GetString643())
            {
                return new InvalidBucketNameException(Resources.strInvalidBucketName, bucketName);
            }
            if (code == StringTable.GetString644())
            {
                return new InvalidObjectStateException(message);
            }
            if (code == StringTable.GetString636())
            {
                return new ExpiredTokenException(message);
            }
            if (code == StringTable.GetString645())
            {
                return new RequestTimeoutException(message, response.Error);
            }
        }
        // Unknown codes fall back to the status: Forbidden, NotFound and BadRequest have dedicated
        // types. Any other status is logged as a warning with its code and message.
        if (status == HttpStatusInfo.Forbidden)
        {
            return new Status403Exception(message);
        }
        if (status == HttpStatusInfo.NotFound)
        {
            return new Status404Exception(message);
        }
        if (status == HttpStatusInfo.BadRequest)
        {
            return new BadRequestException(message, response.Error);
        }
        LogFacade.WarnFormat4(StringTable.GetString789(), status.StatusCode, message);
        // An empty message is replaced by the status text before wrapping in ClientLibException.
        if (string.IsNullOrEmpty(message))
        {
            message = response.Status.ToString();
        }
        return new ClientLibException(message, response.Error);
    }

    internal void ApplyAcl(PrincipalGroups acl)
    {
        // Records the ACL owner and every grantee in the principal list.
        AddAclPrincipal(acl.GetOwner());
        foreach (ACLPrincipal principal in acl.GetPrincipals())
        {
            AddAclPrincipal(principal);
        }
    }

    protected void AddAclPrincipal(ACLPrincipal principal)
    {
        // Duplicates are judged by List.Contains, that is by ACLPrincipal's Equals. New principals
        // are appended, keeping insertion order.
        if (!principals.Contains(principal))
        {
            principals.Add(principal);
        }
    }

    internal ObjectListing CollectObjects(string bucket, string prefix, string delimiter, ItemFilterHandler filter, TransferOptions options, CancelToken token)
    {
        List<ObjectEntry> objects = new List<ObjectEntry>();
        List<string> prefixes = new List<string>();
        string marker = null;
        InternalListBucketResult result;
        do
        {
            // Each request asks for up to 1000 keys, starting from the marker the previous page
            // supplied.
            result = ListBucketPage(bucket, prefix, marker, 1000, delimiter, token);
            if (result == null)
            {
                // A null page is treated as an empty, final page.
                result = new InternalListBucketResult(bucket, prefix, marker, 0, false, delimiter, new List<ObjectEntry>(), new List<string>());
            }
            objects.AddRange((IEnumerable<ObjectEntry>)result.Objects);
            foreach (string commonPrefix in result.CommonPrefixes)
            {
                if (!prefixes.Contains(commonPrefix))
                {
                    prefixes.Add(commonPrefix);
                }
            }
            // The next marker is taken from the parsed page's Marker value.
            marker = result.Marker;
            // The filter gets a fresh list of this page's objects plus the accumulated list.
            // Returning true stops paging even if more pages exist, and the objects gathered so
            // far are returned.
            if (filter != null && filter.Invoke(result.CommonPrefixes, new List<ObjectEntry>((IEnumerable<ObjectEntry>)result.Objects), objects, options, !result.IsTruncated))
            {
                break;
            }
        }
        while (result.IsTruncated);
        LogFacade.InfoFormat3(StringTable.GetString790(), bucket, prefix, objects.Count);
        return new ObjectListing(objects, prefixes);
    }

    internal virtual InternalListBucketResult ListBucketPage(string bucket, string prefix, string marker, int maxKeys, string delimiter, CancelToken token)
    {
        CaseInsensitiveDictionary parameters = new CaseInsensitiveDictionary(true);
        // Parameters are added only when set. A null prefix, marker or delimiter, or a maxKeys of
        // 0, is omitted, but an empty prefix is sent.
        if (prefix != null)
        {
            parameters[StringTable.GetString652()] = prefix;
        }
        if (marker != null)
        {
            parameters[StringTable.GetString653()] = marker;
        }
        if (maxKeys != 0)
        {
            parameters[StringTable.GetString654()] = maxKeys.ToString();
        }
        if (delimiter != null)
        {
            parameters[StringTable.GetString655()] = delimiter;
        }
        LogFacade.InfoFormat2(StringTable.GetString791(), new object[] { bucket, prefix, marker, maxKeys, delimiter });
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendRequestWithHeaders(style, bucket, parameters, token));
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            try
            {
                using (Stream content = response.GetStream())
                using (XmlTextReader reader = new XmlTextReader(content))
                {
                    // Clearing XmlResolver stops the reader from fetching external DTDs or
                    // entities that the body references.
                    reader.XmlResolver = null;
                    ListBucketResultParser parser = CreateBucketListParser();
                    InternalListBucketResult result = parser.Parse(reader);
                    LogFacade.InfoFormat3(StringTable.GetString792(), result.Objects.Count, result.CommonPrefixes.Count, response.Status.StatusCode);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // A parse failure logs the body and rethrows the original exception.
                LogFacade.Error2(StringTable.GetString793(), ex);
                LogFacade.Error3(response.GetText());
                throw;
            }
        }
        // A failure on a cancelled token returns an empty, non-truncated page, which ends
        // CollectObjects' loop without an exception.
        if (token != null && token.IsCancelled())
        {
            return new InternalListBucketResult(bucket, prefix, marker, maxKeys, false, delimiter, new List<ObjectEntry>(), new List<string>());
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString794(), new object[] { bucket, prefix, marker, maxKeys, delimiter }), error);
        throw error;
    }

    public virtual BucketVersioningInfo GetVersioningInfo(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString795(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetBucketRequest(bucket));
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            BucketVersioningInfo info = null;
            using (XmlReader reader = response.GetXmlReader())
            {
                info = BucketVersioningInfo.FromXmlReader(reader);
            }
            LogFacade.InfoFormat2(StringTable.GetString796(), new object[] { bucket, response.Status.StatusCode, info.Status, info.MfaEnabled });
            return info;
        }
        // Non-Ok answers are logged at info level only, then thrown from BuildException.
        LogFacade.InfoFormat4(StringTable.GetString797(), bucket, response.Status.StatusCode);
        Exception error = BuildException(response);
        throw error;
    }

    public virtual void SetVersioningInfo(string bucket, bool enabled, bool mfaDelete, string mfaSerial, string mfaToken)
    {
        LogFacade.InfoFormat3(StringTable.GetString798(), bucket, enabled, mfaDelete);
        BucketVersioningInfo info = new BucketVersioningInfo(enabled, mfaDelete);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SetBucketVersioning(bucket, info, mfaSerial, mfaToken));
        LogFacade.InfoFormat4(StringTable.GetString799(), bucket, response.Status.StatusCode);
        // Only Ok is success. The MFA serial and token are handed to the request as given.
        if (!response.Status.Equals(HttpStatusInfo.Ok))
        {
            Exception error = BuildException(response);
            throw error;
        }
    }

    public PrincipalGroups GetBucketAcl(string bucket)
    {
        return ReadBucketAcl(bucket, (string)null, (string)null);
    }

    public PrincipalGroups ReadBucketAcl(string bucket, string key, string versionId)
    {
        // When ServiceClient.SupportsRetry() is false, null is returned without any request.
        if (!ServiceClient.SupportsRetry())
        {
            return null;
        }
        // For chunked data the ACL is read from one key: the manifest key for an object, or the
        // normalized folder key for a chunk folder.
        if (!chunkHelper.IsChunkedObject(bucket, key, false))
        {
            return ReadAclCore(bucket, key);
        }
        string aclKey = null;
        if (!chunkHelper.IsChunkFolder(bucket, key))
        {
            aclKey = ChunkManagerHelper.GetManifestKey(key);
        }
        else
        {
            aclKey = ChunkManagerHelper.NormalizeChunkFolder(key);
        }
        return ReadAclCore(bucket, aclKey);
    }

    protected virtual PrincipalGroups ReadAclCore(string bucket, string key)
    {
        LogFacade.InfoFormat4(StringTable.GetString800(), bucket, key);
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.SendRequestWithQuery(style, bucket, key));
        LogFacade.InfoFormat3(StringTable.GetString801(), bucket, key, response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                // Permission names are localized through MapAclGrant, and every principal in the
                // result is recorded via ApplyAcl.
                PrincipalGroups acl = ParseAcl(reader, MapAclGrant);
                ApplyAcl(acl);
                return acl;
            }
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString802(), bucket, key), error);
        throw error;
    }

    public void SetBucketAcl(string bucket, PrincipalGroups acl)
    {
        // A null key makes SetAclCore send the bucket-level ACL request.
        SetObjectAcl(bucket, (string)null, (string)null, acl);
    }

    public void SetObjectAcl(string bucket, string key, string versionId, PrincipalGroups acl)
    {
        // A plain key or the bucket gets a single ACL request.
        if (!chunkHelper.IsChunkedObject(bucket, key, false))
        {
            SetAclCore(bucket, key, acl);
            return;
        }
        string aclKey = null;
        if (!chunkHelper.IsChunkFolder(bucket, key))
        {
            aclKey = ChunkManagerHelper.GetManifestKey(key);
        }
        else
        {
            aclKey = ChunkManagerHelper.NormalizeChunkFolder(key);
        }
        // Each chunk listed under the ACL key receives the ACL first, and the ACL key itself comes
        // last. A failure stops the loop, leaving the remaining keys unchanged.
        List<string> chunks = chunkHelper.ListChunks(bucket, aclKey);
        foreach (string chunk in chunks)
        {
            SetAclCore(bucket, chunk, acl);
        }
        SetAclCore(bucket, aclKey, acl);
    }

    protected Stream CreateAclStream(string bucket, string key, PrincipalGroups acl, out XmlWriter writer)
    {
        // The ACL document is written into a MemoryStream, which is returned with the writer left
        // open. The caller owns both and must skip the writer's encoding preamble when sending.
        MemoryStream stream = new MemoryStream();
        try
        {
            writer = XmlWriter.Create(stream);
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.GetString803(), StringTable.GetString54());
            // The owner element is written only when the ACL has an owner.
            if (acl.GetOwner() != null)
            {
                writer.WriteStartElement(StringTable.GetString804());
                writer.WriteElementString(StringTable.GetString805(), acl.GetOwner().ID);
                writer.WriteElementString(StringTable.GetString806(), acl.GetOwner().Name);
                writer.WriteEndElement();
            }
            writer.WriteStartElement(StringTable.GetString807());
            AmazonCustomerByEmail customer;
            // One grant element is written per principal and permission pair. Example: a principal
            // holding two permissions produces two grants.
            foreach (ACLPrincipal principal in acl.GetPrincipals())
            {
                foreach (string permission in acl.GetPermissions(principal))
                {
                    writer.WriteStartElement(StringTable.GetString808());
                    writer.WriteStartElement(StringTable.GetString809());
                    // The grantee type attribute depends on the principal's kind. Groups are
                    // written by ID, AmazonCustomerByEmail by e-mail address, and every other
                    // principal by ID with the GetString159 type.
                    if (principal.IsGroup)
                    {
                        writer.WriteAttributeString(StringTable.GetString810(), StringTable.GetString811(), StringTable.GetString812(), StringTable.GetString813());
                        writer.WriteElementString(StringTable.GetString814(), principal.ID);
                    }
                    else
                    {
                        customer = principal as AmazonCustomerByEmail;
                        if (customer != null)
                        {
                            writer.WriteAttributeString(StringTable.GetString810(), StringTable.GetString811(), StringTable.GetString812(), StringTable.GetString815());
                            writer.WriteElementString(StringTable.GetString816(), customer.EmailAddress);
                        }
                        else
                        {
                            writer.WriteAttributeString(StringTable.GetString810(), StringTable.GetString811(), StringTable.GetString812(), StringTable.GetString159());
                            writer.WriteElementString(StringTable.GetString805(), principal.ID);
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteElementString(StringTable.GetString817(), permission);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush pushes the buffered XML into the stream; without it the stream could end
            // before the document does.
            writer.Flush();
        }
        catch
        {
            // On any writer error the stream is closed before rethrowing, since the caller never
            // receives it.
            stream.Close();
            throw;
        }
        return stream;
    }

    protected virtual void SetAclCore(string bucket, string key, PrincipalGroups acl)
    {
        XmlWriter writer;
        Stream content = CreateAclStream(bucket, key, acl, out writer);
        try
        {
            LogFacade.InfoFormat4(StringTable.GetString818(), bucket, key);
            ApiResponse response = SendRequest(bucket, key, (client, style) =>
            {
                // Each attempt starts after the writer's encoding preamble, so no byte-order mark
                // is sent. A UTF-8 preamble is 3 bytes, which puts the body start at position 3.
                content.Position = (long)writer.Settings.Encoding.GetPreamble().Length;
                // An empty key targets the bucket's ACL; any other key targets that object's ACL.
                if (string.IsNullOrEmpty(key))
                {
                    return client.SendUploadRequest(style, bucket, content);
                }
                return client.SendUploadRequestWithKey(style, bucket, key, content);
            });
            LogFacade.InfoFormat3(StringTable.GetString819(), bucket, key, response.Status.StatusCode);
            if (response.Status.Equals(HttpStatusInfo.Ok))
            {
                return;
            }
            Exception error = BuildException(response);
            LogFacade.Error2(string.Format(StringTable.GetString820(), bucket, key), error);
            throw error;
        }
        finally
        {
            // The stream is disposed whatever the outcome, including when SendRequest or
            // BuildException throws.
            if (content != null)
            {
                content.Dispose();
            }
        }
    }

    public ReadOnlyList<ACLPrincipal> GetPrincipals()
    {
        return new ReadOnlyList<ACLPrincipal>(principals);
    }

    public PrincipalGroups CreateOwnerAcl()
    {
        // Reading Owner may send the account listing request on first use.
        PrincipalGroups acl = new PrincipalGroups(false, Owner, MapAclGrant);
        return acl;
    }

    public static string MapAclGrant(string permission)
    {
        // Maps each of the five permission names to its StringTable display string. The table is
        // rebuilt on every call.
        CaseInsensitiveDictionary names = new CaseInsensitiveDictionary(true);
        names.Add(AclConstants.AclPermissionNames.ReadPermission, StringTable.GetString821());
        names.Add(AclConstants.AclPermissionNames.WritePermission, StringTable.GetString822());
        names.Add(AclConstants.AclPermissionNames.ReadAcpPermission, StringTable.GetString823());
        names.Add(AclConstants.AclPermissionNames.WriteAcpPermission, StringTable.GetString824());
        names.Add(AclConstants.AclPermissionNames.FullControlPermission, StringTable.GetString825());
        return names[permission];
    }

    public static PrincipalGroups ParseAcl(XmlReader reader, Converter<string, string> localize)
    {
        PrincipalGroups acl = null;
        ACLPrincipal current = null;
        string permission = null;
        ACLPrincipal aclOwner;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // The owner element creates the result object, so it must come before any
                // permission element. The reader is handed to ACLPrincipal.Parse to consume the
                // element.
                if (reader.Name == StringTable.GetString804())
                {
                    aclOwner = ACLPrincipal.Parse(reader, StringTable.GetString804());
                    acl = new PrincipalGroups(false, aclOwner, localize);
                }
                if (reader.Name == StringTable.GetString809())
                {
                    current = ACLPrincipal.Parse(reader, StringTable.GetString809());
                }
                if (reader.Name == StringTable.GetString817())
                {
                    // Each permission is granted to the grantee read most recently.
                    permission = ByteFormatter.ReadElementText(reader);
                    acl.AddGrant(current, permission);
                }
            }
            // Parsing ends at the end of the GetString803 element, the same root name that
            // CreateAclStream writes.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.GetString803())
            {
                return acl;
            }
        }
        // Reaching the end of input without that end element throws.
        Exception error = ClientLibException.A(Resources.strFaildParseACL, new object[0]);
        LogFacade.Error2(StringTable.GetString826(), error);
        throw error;
    }

    public void SetBucketLogging(string bucket, LoggingConfig config)
    {
        SetLoggingCore(bucket, config, null);
    }

    public virtual void SetLoggingCore(string bucket, LoggingConfig config, string granteeEmail)
    {
        // The source bucket must appear in the account's bucket listing. Otherwise the call fails
        // before any logging request is sent.
        if (GetAccountDetails().Buckets[bucket] == null)
        {
            Exception missing = ClientLibException.A(Resources.strFormatBucketMustExist, new object[] { bucket });
            LogFacade.Error2(string.Format(StringTable.GetString827(), bucket, config), missing);
            throw missing;
        }
        if (config.IsEnabled())
        {
            // When logging is enabled, the target must share the source bucket's region. An
            // existing target in another region throws, and a missing target is created in the
            // source's region.
            Datacenter region = GetBucketRegion(bucket);
            if (GetAccountDetails().Buckets[config.GetTargetBucket()] != null)
            {
                Datacenter targetRegion = GetBucketRegion(config.GetTargetBucket());
                if (region != targetRegion)
                {
                    Exception mismatch = ClientLibException.A(Resources.strFormatLogBucjetDifferentDataCenter, new object[] { bucket, region });
                    LogFacade.Error2(string.Format(StringTable.GetString827(), bucket, config), mismatch);
                    throw mismatch;
                }
            }
            else
            {
                CreateBucketInRegion(config.GetTargetBucket(), region);
            }
            // The LogDelivery group is given write and read-ACP permission on the target. grant
            // adds only what is missing and sets changed, so the ACL is written back only if it
            // grew.
            ACLPrincipal logDelivery = AclConstants.PredefinedPrincipals.LogDelivery;
            PrincipalGroups targetAcl = GetBucketAcl(config.GetTargetBucket());
            bool changed = false;
            ReadOnlyList<string> granted = targetAcl.GetPermissions(logDelivery);
            Action<string> grant = permission =>
            {
                if (!granted.Contains(permission))
                {
                    targetAcl.AddGrant(logDelivery, permission);
                    changed = true;
                }
            };
            grant(AclConstants.AclPermissionNames.WritePermission);
            grant(AclConstants.AclPermissionNames.ReadAcpPermission);
            if (changed)
            {
                SetBucketAcl(config.GetTargetBucket(), targetAcl);
            }
        }
        using (MemoryStream content = new MemoryStream())
        {
            // The writer is flushed before sending so that the whole document is in the stream.
            // Each attempt skips the encoding preamble.
            XmlWriter writer = XmlWriter.Create(content);
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.GetString828(), StringTable.GetString54());
            // A disabled configuration sends the root element alone.
            if (config.IsEnabled())
            {
                writer.WriteStartElement(StringTable.GetString829());
                writer.WriteElementString(StringTable.GetString830(), config.GetTargetBucket());
                writer.WriteElementString(StringTable.GetString831(), config.GetTargetPrefix());
                // With a grantee e-mail, one extra grant for that address is added with the fixed
                // GetString833 permission.
                if (!string.IsNullOrEmpty(granteeEmail))
                {
                    writer.WriteStartElement(StringTable.GetString832());
                    writer.WriteStartElement(StringTable.GetString808());
                    writer.WriteStartElement(StringTable.GetString809());
                    writer.WriteAttributeString(StringTable.GetString810(), StringTable.GetString811(), StringTable.GetString812(), StringTable.GetString815());
                    writer.WriteStartElement(StringTable.GetString816());
                    writer.WriteString(granteeEmail);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement(StringTable.GetString817());
                    writer.WriteString(StringTable.GetString833());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            LogFacade.InfoFormat4(StringTable.GetString834(), bucket, granteeEmail);
            ApiResponse response = SendRequest(bucket, null, (client, style) =>
            {
                content.Position = (long)writer.Settings.Encoding.GetPreamble().Length;
                return client.SendPutRequest(style, bucket, content);
            });
            LogFacade.InfoFormat3(StringTable.GetString835(), bucket, granteeEmail, response.Status.StatusCode);
            if (response.Status.Equals(HttpStatusInfo.Ok))
            {
                return;
            }
            // Any non-Ok answer throws a ClientLibException built from a resource string, not from
            // the response body. Only the status reaches the log.
            Exception error = ClientLibException.A(Resources.strFaildParseACLPrincipal, new object[0]);
            LogFacade.Error2(string.Format(StringTable.GetString827(), bucket, config), error);
            throw error;
        }
    }

    public StreamingLogImportTask CreateLogStream(string bucket, string logBucket, string prefix, string userAgent, bool retry)
    {
        // A non-empty prefix gets the GetString4 separator appended unless it already ends with
        // it. An empty or null prefix is left as it is.
        if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith(StringTable.GetString4()))
        {
            prefix += StringTable.GetString4();
        }
        // retry selects LogReaderRetry instead of the plain StreamingLogImportTask.
        if (!retry)
        {
            return new StreamingLogImportTask(this, bucket, logBucket, prefix, userAgent);
        }
        return new LogReaderRetry(this, bucket, logBucket, prefix, userAgent);
    }

    public LogImportTask CreateLogUploader(string bucket1, string bucket2, string filename)
    {
        return new LogImportTask(this, bucket1, bucket2, filename);
    }

    public IEnumerable<LogRecord> GetLogRecords(string bucket, string prefix, DateTime? from, DateTime? to, CancelToken token)
    {
        // The key list is built eagerly, while records are parsed lazily as the result is
        // enumerated.
        return ParseLogRecords(bucket, ListLogKeys(bucket, prefix, from, to, token), token);
    }

    /// <summary>
    /// The keys of the log files under the prefix whose last write falls in the time span (either
    /// end may be left open), in key order.
    /// </summary>
    public IEnumerable<string> ListLogKeys(string bucket, string prefix, DateTime? from, DateTime? to, CancelToken token)
    {
        List<string> keys = new List<string>();
        // The full listing is collected first, with no delimiter and no filter, before the time
        // test runs.
        foreach (ObjectEntry item in ListAllObjects(bucket, prefix, (string)null, null, token).Objects)
        {
            DateTime modified = item.GetLastModified();
            // Both ends are inclusive: a file modified exactly at from, or exactly at to, is kept.
            if ((from == null || modified >= from.Value) && (to == null || modified <= to.Value))
            {
                keys.Add(item.GetKey());
            }
        }
        return keys;
    }

    public IEnumerable<LogRecord> ParseLogRecords(string bucket, IEnumerable<string> keys, CancelToken token)
    {
        // An iterator: no object is opened until enumeration reaches its key, and abandoning
        // enumeration disposes the stream that is open.
        foreach (string key in keys)
        {
            Stream stream;
            try
            {
                stream = GetObjectStream(bucket, key, (string)null, (SseCustomerKey)null, false, (string)null, token);
            }
            catch (WebException ex)
            {
                // A key whose open fails with a WebException carrying HTTP 403 is skipped. Any
                // other failure ends the enumeration with the exception.
                if (ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Forbidden)
                {
                    continue;
                }
                throw;
            }
            using (stream)
            {
                foreach (string line in ByteFormatter.Lines(stream))
                {
                    LogRecord record = null;
                    try
                    {
                        record = LogRecord.Parse(line);
                    }
                    catch
                    {
                    }
                    // The first line of a file that fails to parse, or parses to null, ends that
                    // file. Its remaining lines are skipped and the next key is read.
                    if (record == null)
                    {
                        break;
                    }
                    yield return record;
                }
            }
        }
    }

    public DateTime? ParseLogTimestamp(string fileName)
    {
        Match match = Regex.Match(fileName, StringTable.GetString836());
        // A name that does not match GetString836 returns null instead of throwing.
        if (!match.Success)
        {
            return null;
        }
        // Group 1 is the date and group 2 the time written with dashes. The dashes become colons
        // so DateTime.Parse, which follows the current culture, can read it. Example: group 2
        // 10-15-30 becomes 10:15:30.
        string date = match.Groups[1].Value;
        string time = match.Groups[2].Value.Replace('-', ':');
        return new DateTime?(DateTime.Parse(date + StringTable.GetString17() + time));
    }

    public virtual LoggingConfig GetLoggingConfig(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString837(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendDeleteRequest(style, bucket));
        LogFacade.InfoFormat4(StringTable.GetString838(), bucket, response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                return LoggingConfig.Parse(reader);
            }
        }
        // Any non-Ok status throws a ClientLibException from a resource string instead of going
        // through BuildException.
        Exception error = ClientLibException.A(Resources.strFaildParseACLPrincipal, new object[0]);
        LogFacade.Error2(string.Format(StringTable.GetString839(), bucket), error);
        throw error;
    }

    public virtual Datacenter GetBucketRegion(string bucket)
    {
        LogFacade.InfoFormat5(StringTable.GetString840(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendRequest(style, bucket));
        LogFacade.InfoFormat4(StringTable.GetString841(), bucket, response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                // DatacenterMapper maps the location text to a Datacenter. A body without the
                // element throws from ReadLocationConstraint.
                string location = ReadLocationConstraint(reader);
                return DatacenterMapper.ParseDatacenter(location);
            }
        }
        Exception error = ClientLibException.A(Resources.strFaildParseLocationConstraint, new object[0]);
        LogFacade.Error2(string.Format(StringTable.GetString842(), bucket), error);
        throw error;
    }

    internal static string ReadLocationConstraint(XmlReader reader)
    {
        // Returns the text of the first GetString843 element; every node before it is read past
        // and discarded.
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.GetString843())
            {
                return ByteFormatter.ReadElementText(reader);
            }
        }
        Exception exception = ClientLibException.A(Resources.strFaildParseLocationConstraint, new object[0]);
        LogFacade.Error2(StringTable.GetString844(), exception);
        throw exception;
    }

    public virtual RRSNotification GetRrsNotification(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString845(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetNotificationConfig(style, bucket, token));
        LogFacade.InfoFormat4(StringTable.GetString846(), bucket, response.Status.StatusCode);
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            using (XmlReader reader = response.GetXmlReader())
            {
                return RRSNotificationParser.Parse(reader);
            }
        }
        // Non-Ok statuses throw a resource-based ClientLibException instead of one built from the
        // response.
        Exception error = ClientLibException.A(Resources.strFaildParseLocationConstraint, new object[0]);
        LogFacade.Error2(string.Format(StringTable.GetString847(), bucket), error);
        throw error;
    }

    public virtual void SetRrsNotification(string bucket, RRSNotification notification, CancelToken token)
    {
        ApiResponse response;
        LogFacade.InfoFormat4(StringTable.GetString848(), bucket, notification.ToString());
        using (Stream content = RRSNotificationParser.GetStream(notification))
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            // The length is read once from the serialized stream. Each attempt rewinds the stream
            // when it can seek before handing it to the request.
            headers[HeaderNames.HeaderKey13] = content.Length.ToString();
            response = SendRequest(bucket, null, (client, style) =>
            {
                if (content.CanSeek)
                {
                    content.Position = 0L;
                }
                return client.PutNotificationConfig(style, bucket, headers, content, token);
            });
        }
        LogFacade.InfoFormat4(StringTable.GetString849(), bucket, response.Status.StatusCode);
        if (response.Status == HttpStatusInfo.Ok)
        {
            return;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString850(), bucket, notification), error);
        throw error;
    }

    public virtual InitiateMultipartUploadResult InitiateMultipartUpload(string bucket, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, CancelToken token)
    {
        string operation = StringTable.GetString851();
        string details = string.Format(StringTable.GetString852(), bucket, key);
        LogRequestStart(operation, details);
        // A new dictionary built from the caller's headers, or an empty one, receives the content
        // type derived from the key.
        headers = headers == null ? new CaseInsensitiveDictionary(false) : new CaseInsensitiveDictionary(headers, false);
        headers.SetHeader(HeaderNames.HeaderKey18, MimeLookup.FindContentType(key));
        // SendRequest is given no key, so only the bucket decides the host.
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SendAclRequest(style, bucket, key, sseKey, headers, token));
        LogRequestSent(operation);
        if (response.Status != HttpStatusInfo.Ok)
        {
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
        try
        {
            // The result is parsed with GetString54 as namespace, and its UploadId is logged. A
            // parse failure logs the body and rethrows.
            InitiateMultipartUploadResult result = XmlResponseParser<InitiateMultipartUploadResult>.Parse(response, StringTable.GetString54(), (string)null);
            LogRequestParsed(operation);
            LogFacade.InfoFormat4(StringTable.GetString853(), operation, result.UploadId);
            return result;
        }
        catch (Exception ex)
        {
            LogFacade.Error2(StringTable.GetString854(), ex);
            LogFacade.Error3(response.GetText());
            throw;
        }
    }

    public virtual CaseInsensitiveDictionary UploadPart(string bucket, string key, SseCustomerKey sseKey, string uploadId, long partNumber, long length, Fn<Stream> streamFactory, CaseInsensitiveDictionary headers, CancelToken token)
    {
        string operation = StringTable.GetString855();
        string details = string.Format(StringTable.GetString856(), new object[] { bucket, key, uploadId, partNumber, ByteFormatter.FormatSize(length), length });
        LogRequestStart(operation, details);
        S3ClientBase requestClient = ServiceClient;
        RequestStyle usedStyle = (RequestStyle)0;
        ApiResponse response = null;
        // Uses the same probe-then-send scheme as PutObjectData, except that a Forbidden probe
        // answer stops the part upload.
        bool checkFirst = ShouldCheckBeforeUpload(requestClient, streamFactory, length);
        if (checkFirst)
        {
            response = SendRequest(bucket, key, (client, style) =>
            {
                requestClient = client;
                usedStyle = style;
                return client.SendRequestWithSigning(style, bucket, key, null, null);
            });
        }
        if (response == null || response.Status == HttpStatusInfo.Ok || response.Status == HttpStatusInfo.NotFound || response.Status == HttpStatusInfo.BadRequest)
        {
            // A dictionary passed by the caller is the one that receives the MD5 and length
            // headers and loses GetString857.
            headers = headers ?? new CaseInsensitiveDictionary(false);
            if (Verbose)
            {
                string md5 = ComputeContentMd5(streamFactory);
                if (md5 != null)
                {
                    headers[HeaderNames.HeaderKey16] = md5;
                }
            }
            headers[HeaderNames.HeaderKey13] = length.ToString();
            headers.Remove(StringTable.GetString857());
            if (checkFirst)
            {
                // After a probe, the part goes once to the recorded client, bypassing redirect
                // handling.
                response = requestClient.PutObjectPart(usedStyle, bucket, key, sseKey, uploadId, partNumber, length, headers, streamFactory, token);
            }
            else
            {
                response = SendRequest(bucket, key, (client, style) =>
                {
                    requestClient = client;
                    usedStyle = style;
                    // Without a probe, each SendRequest attempt rewinds the seekable stream before
                    // sending the part.
                    streamFactory.Invoke().Position = 0L;
                    return client.PutObjectPart(usedStyle, bucket, key, sseKey, uploadId, partNumber, length, headers, streamFactory, token);
                });
            }
            if (response.Status.Equals(HttpStatusInfo.Ok))
            {
                // An Ok part upload must return HeaderKey20. Without it, the headers are logged,
                // the body is logged too when its declared length is between 1 and 65535 bytes,
                // and a plain Exception is thrown. Example: a length header of 512 logs the body,
                // while 0 or 70000 does not.
                if (!response.Headers.ContainsKey(HeaderNames.HeaderKey20))
                {
                    LogRequestFailed(operation, details, response, (Exception)null);
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine(StringTable.GetString858());
                    foreach (KeyValuePair<string, string> pair in response.Headers)
                    {
                        builder.AppendFormat(StringTable.GetString859(), pair.Key, pair.Value);
                    }
                    LogFacade.Error3(builder);
                    if (response.Headers.ContainsKey(HeaderNames.HeaderKey13))
                    {
                        string text = response.Headers[HeaderNames.HeaderKey13];
                        ulong size = 0ul;
                        if (ulong.TryParse(text, out size) && size > 0ul && size < 65536ul)
                        {
                            LogFacade.Error3(response.GetText());
                        }
                    }
                    throw new Exception(StringTable.GetString860());
                }
                LogRequestSent(operation);
                // The caller receives the response headers, which the check above guarantees
                // contain HeaderKey20.
                return response.Headers;
            }
        }
        Exception error = BuildException(response);
        LogRequestFailed(operation, details, response, error);
        throw error;
    }

    public CopyPartResult UploadPartCopy(string bucket, string key, string versionId, SseCustomerKey sseKey, string destinationBucket, string destinationKey, SseCustomerKey destinationSseKey, string uploadId, long partNumber, long firstByte, long length, CaseInsensitiveDictionary headers, CancelToken token)
    {
        string operation = StringTable.GetString861();
        string details = string.Format(StringTable.GetString862(), new object[] { bucket, key, uploadId, partNumber, ByteFormatter.FormatSize(length), length, firstByte });
        LogRequestStart(operation, details);
        headers = headers ?? new CaseInsensitiveDictionary(false);
        // The length and GetString857 headers are removed from the dictionary in place before the
        // copy request.
        headers.Remove(HeaderNames.HeaderKey13);
        headers.Remove(StringTable.GetString857());
        // The request is routed by the destination. firstByte and length are passed unchanged,
        // with MetadataDirective.Copy.
        ApiResponse response = SendRequest(destinationBucket, destinationKey, (client, style) => client.CopyObjectPart(style, bucket, key, versionId, sseKey, destinationBucket, destinationKey, destinationSseKey, uploadId, partNumber, firstByte, length, MetadataDirective.Copy, headers, token));
        CopyPartResult result;
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            LogRequestSent(operation);
            try
            {
                result = XmlResponseParser<CopyPartResult>.Parse(response, StringTable.GetString54(), (string)null);
            }
            catch (Exception ex)
            {
                LogFacade.Error2(StringTable.GetString863(), ex);
                LogFacade.Error3(response.GetText());
                throw;
            }
        }
        else
        {
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
        return result;
    }

    public virtual ListPartsResult ListParts(string bucket, string key, string uploadId, long maxParts, string partNumberMarker, CancelToken token)
    {
        string operation = StringTable.GetString864();
        string details = string.Format(StringTable.GetString865(), new object[] { bucket, key, uploadId, maxParts, partNumberMarker });
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SetBucketWebsite(style, bucket, key, uploadId, maxParts, partNumberMarker, token));
        LogRequestSent(operation);
        // Non-Ok answers throw. An Ok body that does not parse logs the text and rethrows the
        // parse error.
        if (response.Status != HttpStatusInfo.Ok)
        {
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
        try
        {
            return XmlResponseParser<ListPartsResult>.Parse(response, StringTable.GetString54(), (string)null);
        }
        catch (Exception ex)
        {
            LogFacade.Error2(StringTable.GetString866(), ex);
            LogFacade.Error3(response.GetText());
            throw;
        }
    }

    public List<UploadPartDetailed> ListAllParts(string bucket, string key, string uploadId, CancelToken token)
    {
        List<UploadPartDetailed> parts = new List<UploadPartDetailed>();
        // The first request sends part marker 0. Each later request sends the previous page's
        // NextPartNumberMarker, 1000 parts per page, until a page is not truncated.
        long marker = 0L;
        ListPartsResult result;
        do
        {
            result = ListParts(bucket, key, uploadId, 1000L, Convert.ToString(marker), token);
            marker = result.NextPartNumberMarker;
            parts.AddRange((IEnumerable<UploadPartDetailed>)result.PartList);
        }
        while (result.IsTruncated);
        return parts;
    }

    public virtual void AbortMultipartUpload(string bucket, string key, string uploadId, CancelToken token)
    {
        string operation = StringTable.GetString867();
        string details = string.Format(StringTable.GetString868(), bucket, key, uploadId);
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SetObjectAcl(style, bucket, key, uploadId, token));
        LogRequestSent(operation);
        if (response.Status != HttpStatusInfo.NoContent)
        {
            // NotFound means the upload no longer exists. It is logged as a warning instead of
            // thrown, so a missing upload does not make the abort fail.
            if (response.Status == HttpStatusInfo.NotFound)
            {
                LogFacade.WarnFormat4(StringTable.GetString869(), operation, uploadId);
                return;
            }
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
    }

    public virtual CompleteMultipartUploadResult CompleteMultipartUpload(string bucket, string key, string uploadId, List<UploadPart> parts, CancelToken token)
    {
        string operation = StringTable.GetString870();
        string details = string.Format(StringTable.GetString871(), new object[] { bucket, key, uploadId, parts.Count });
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, key, (client, style) => client.CompleteMultipartUpload(style, bucket, key, uploadId, parts, token));
        CompleteMultipartUploadResult result;
        if (response.Status.Equals(HttpStatusInfo.Ok))
        {
            LogFacade.InfoFormat5(StringTable.GetString752(), operation);
            try
            {
                result = XmlResponseParser<CompleteMultipartUploadResult>.Parse(response, StringTable.GetString54(), (string)null);
                LogRequestParsed(operation);
                LogFacade.InfoFormat4(StringTable.GetString872(), operation, parts.Count);
            }
            catch (Exception)
            {
                Exception parseError = BuildException(response);
                LogRequestFailed(operation, details, response, parseError);
                throw parseError;
            }
        }
        else
        {
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
        return result;
    }

    public virtual ListMultipartUploadsResult ListMultipartUploads(RequestStyle listStyle, string bucket, long maxUploads, string keyMarker, string uploadIdMarker, CancelToken token)
    {
        string operation = StringTable.GetString873();
        string details = string.Format(StringTable.GetString874(), new object[] { bucket, maxUploads, keyMarker, uploadIdMarker });
        LogRequestStart(operation, details);
        // The bucket alone routes the request. The markers and limit are passed as given, and a
        // parse failure logs the body and rethrows.
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.ListParts(style, bucket, maxUploads, keyMarker, uploadIdMarker, token));
        LogRequestSent(operation);
        if (response.Status != HttpStatusInfo.Ok)
        {
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
        try
        {
            ListMultipartUploadsResult result = XmlResponseParser<ListMultipartUploadsResult>.Parse(response, StringTable.GetString54(), (string)null);
            LogRequestParsed(operation);
            return result;
        }
        catch (Exception ex)
        {
            LogFacade.Error2(StringTable.GetString875(), ex);
            LogFacade.Error3(response.GetText());
            throw;
        }
    }

    public virtual void DeleteBucketTagging(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString876(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) =>
        {
            // A fresh EventRaiser is made for each attempt. Cancelling it calls token.Cancel(), so
            // a cancellation raised on the inner token reaches the caller's token.
            EventRaiser raiser = new EventRaiser();
            ((CancelToken)raiser).AddCancelHandler((sender, e) => token.Cancel());
            return client.SetBucketCors(style, bucket, (CancelToken)raiser);
        });
        LogFacade.InfoFormat4(StringTable.GetString877(), bucket, response.Status.StatusCode);
        // Success is NoContent only. Any other status is thrown through BuildException.
        if (response.Status != HttpStatusInfo.NoContent)
        {
            Exception error = BuildException(response);
            LogFacade.Error2(string.Format(StringTable.GetString878(), bucket), error);
            throw error;
        }
    }

    public virtual WebsiteConfiguration GetBucketWebsite(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString879(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) =>
        {
            EventRaiser raiser = new EventRaiser();
            ((CancelToken)raiser).AddCancelHandler((sender, e) => token.Cancel());
            return client.GetBucketCors(style, bucket, (CancelToken)raiser);
        });
        LogFacade.InfoFormat4(StringTable.GetString880(), bucket, response.Status.StatusCode);
        if (response.Status == HttpStatusInfo.Ok)
        {
            // The configuration is deserialized with XmlSerializer, using GetString54 as the
            // default namespace. An XmlException logs the body and is rethrown.
            XmlSerializer serializer = new XmlSerializer(typeof(WebsiteConfiguration), StringTable.GetString54());
            try
            {
                return (WebsiteConfiguration)serializer.Deserialize(response.GetStream());
            }
            catch (XmlException ex)
            {
                LogFacade.Error2(string.Format(StringTable.GetString881(), bucket, response.GetText()), ex);
                throw;
            }
        }
        // NotFound means no website configuration, and null is returned.
        if (response.Status == HttpStatusInfo.NotFound)
        {
            return null;
        }
        Exception error = BuildException(response);
        LogFacade.Error2(string.Format(StringTable.GetString882(), bucket), error);
        throw error;
    }

    public virtual void SetBucketWebsite(string bucket, WebsiteConfiguration configuration, CancelToken token)
    {
        LogFacade.InfoFormat3(StringTable.GetString883(), bucket, configuration == null || configuration.IndexDocument == null ? string.Empty : configuration.IndexDocument.Suffix, configuration == null || configuration.ErrorDocument == null ? string.Empty : configuration.ErrorDocument.Key);
        ApiResponse response = SendRequest(bucket, null, (client, style) =>
        {
            // Serialization happens inside the lambda, so every attempt sends a freshly built
            // stream from position 0 with a matching length header.
            XmlSerializer serializer = new XmlSerializer(typeof(WebsiteConfiguration), StringTable.GetString54());
            using (Stream content = new MemoryStream())
            {
                serializer.Serialize(content, configuration);
                content.Position = 0L;
                CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
                headers[HeaderNames.HeaderKey13] = content.Length.ToString();
                CancelToken cancelState;
                // The is-check succeeds for any non-null token, so only a null token reaches the
                // else branch.
                if (token is CancelToken)
                {
                    cancelState = (CancelToken)(object)token;
                }
                else
                {
                    cancelState = new EventRaiser();
                    cancelState.AddCancelledHandler((sender, e) => token.Cancel());
                }
                return client.PutObjectStream(style, bucket, content, cancelState);
            }
        });
        LogFacade.InfoFormat4(StringTable.GetString884(), bucket, response.Status.StatusCode);
        // Only Ok is success; the log entry above uses empty strings when the configuration or its
        // documents are null.
        if (response.Status != HttpStatusInfo.Ok)
        {
            Exception error = BuildException(response);
            LogFacade.Error2(string.Format(StringTable.GetString885(), bucket), error);
            throw error;
        }
    }

    public void DeleteBucketCors(string bucket, CancelToken token)
    {
        string operation = StringTable.GetString886();
        string details = string.Format(StringTable.GetString887(), bucket);
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.DeleteBucketPolicy(style, bucket, token));
        LogRequestSent(operation);
        if (response.Status != HttpStatusInfo.NoContent)
        {
            // NotFound is only logged as a warning, so removing a configuration that is absent
            // succeeds.
            if (response.Status == HttpStatusInfo.NotFound)
            {
                LogFacade.WarnFormat4(StringTable.GetString888(), operation, bucket);
                return;
            }
            Exception error = BuildException(response);
            LogRequestFailed(operation, details, response, error);
            throw error;
        }
    }

    public virtual void SetLifecycle(string bucket, LifecycleConfiguration lifecycle, CancelToken token)
    {
        string operation = StringTable.GetString889();
        string details = string.Format(StringTable.GetString887(), bucket);
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.SetBucketLifecycle(style, bucket, lifecycle, token));
        // Only Ok is success. Any other status is logged with the operation details and thrown.
        if (response.Status == HttpStatusInfo.Ok)
        {
            LogRequestSent(operation);
            return;
        }
        Exception error = BuildException(response);
        LogRequestFailed(operation, details, response, error);
        throw error;
    }

    public virtual LifecycleConfiguration GetLifecycle(string bucket, CancelToken token)
    {
        string operation = StringTable.GetString890();
        string details = string.Format(StringTable.GetString887(), bucket);
        LogRequestStart(operation, details);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.DeleteBucketTagging(style, bucket, token));
        if (response.Status == HttpStatusInfo.Ok)
        {
            LogRequestSent(operation);
            try
            {
                LifecycleConfiguration lifecycle = LifecycleConfiguration.Load(response.GetStream());
                LogRequestParsed(operation);
                return lifecycle;
            }
            catch (Exception ex)
            {
                LogFacade.Error2(StringTable.GetString891(), ex);
                LogFacade.Error3(response.GetText());
                throw;
            }
        }
        // A NotFound whose error code is GetString646 means no lifecycle is set and yields an
        // empty configuration. Any other NotFound, or one whose body cannot be parsed, is thrown
        // via BuildException.
        if (response.Status == HttpStatusInfo.NotFound)
        {
            try
            {
                Error errorInfo = XmlResponseParser<Error>.Parse(response, (string)null, (string)null);
                if (errorInfo.Code == StringTable.GetString646())
                {
                    return new LifecycleConfiguration();
                }
            }
            catch (Exception ex)
            {
                LogFacade.Warn2(StringTable.GetString892(), ex);
            }
        }
        Exception error = BuildException(response);
        LogRequestFailed(operation, details, response, error);
        throw error;
    }

    public virtual void RestoreObject(string bucket, string key, string versionId, int days, long requestTimeout, CancelToken token)
    {
        // With the gateway enabled, the restore is handed to the security gateway service with the
        // request timeout, and nothing else here runs.
        if (ServiceClient.IsGatewayEnabled())
        {
            ServiceClient.GetSecurityGatewayService().GetRestoreJob(requestTimeout, bucket, key);
            return;
        }
        string details = string.Format(StringTable.GetString893(), bucket, key, versionId == null ? string.Empty : StringTable.GetString894() + versionId);
        LogRequestStart(StringTable.GetString895(), details);
        using (MemoryStream content = new MemoryStream())
        {
            // The body is a RestoreRequest holding only Days, rewound before sending.
            new RestoreRequest { Days = days }.ToStream(content);
            content.Position = 0L;
            try
            {
                // Sent straight through ServiceClient with style 1, bypassing SendRequest's host
                // selection and redirect handling.
                ApiResponse response = ServiceClient.PutObjectWithKey((RequestStyle)1, bucket, key, versionId, content, token);
                // Ok and Accepted both count as success.
                if (response.Status != HttpStatusInfo.Ok && response.Status != HttpStatusInfo.Accepted)
                {
                    Exception error = BuildException(response);
                    LogRequestFailed(StringTable.GetString895(), details, response, error);
                    throw error;
                }
                LogRequestSent(StringTable.GetString895());
            }
            catch (InvalidObjectStateException)
            {
                LogFacade.WarnFormat5(StringTable.GetString682(), key);
            }
        }
    }

    /// <summary>
    /// These helpers share the log lines for multipart, multi-delete and similar operations: start,
    /// sent, parsed at debug level, and failed at error level.
    /// </summary>
    private static void LogRequestStart(string operation, string details)
    {
        LogFacade.InfoFormat4(StringTable.GetString896(), operation, details);
    }

    private static void LogRequestSent(string operation)
    {
        LogFacade.InfoFormat5(StringTable.GetString897(), operation);
    }

    private static void LogRequestParsed(string operation)
    {
        LogFacade.DebugFormat5(StringTable.GetString898(), operation);
    }

    /// <summary>
    /// The response status is formatted into the message, so response must not be null here.
    /// </summary>
    private static void LogRequestFailed(string operation, string details, ApiResponse response, Exception error)
    {
        LogFacade.Error2(string.Format(StringTable.GetString899(), operation, response.Status, details), error);
    }

    // 005's chunk readers (IStorageClient) reach the objects through these.
    Stream IStorageClient.OpenReadStream(string container, string key, ChunkEntry entry, CancelToken sync)
    {
        return OpenObjectStream(container, key, sync);
    }

    Stream IStorageClient.OpenReadRange(string container, string key, ChunkEntry entry, CancelToken sync, long offset, long length)
    {
        return OpenObjectRange(container, key, ByteRange.Create(offset, length), sync);
    }

    Stream IStorageClient.ReadObject(string container, string key, CancelToken sync)
    {
        return OpenObjectStream(container, key, sync);
    }

    bool IStorageClient.Exists(string container, string key)
    {
        return ObjectExists(container, key);
    }

    Stream IStorageClient.ReadObjectRange(string container, string key, ChunkRange range, CancelToken sync)
    {
        return OpenObjectRange(container, key, range, sync);
    }

    public Stream OpenObject(string bucket, string key, CloudNode item, CancelToken token)
    {
        SseCustomerKey sseKey = null;
        // The object path comes from item.GetPath(), read without version, customer key, range or
        // password.
        return OpenReadStream(bucket, item.GetPath(), (string)null, sseKey, (ByteRange)null, (string)null, false, token);
    }

    public Stream OpenObjectSpan(string bucket, string key, CloudNode item, CancelToken token, long first, long last)
    {
        SseCustomerKey sseKey = null;
        // first and last go to ByteRange.Create unchanged. Because a range is given,
        // OpenReadStream skips gzip and manifest decoding.
        ByteRange range = ByteRange.Create(first, last);
        return OpenReadStream(bucket, item.GetPath(), (string)null, sseKey, range, (string)null, false, token);
    }

    public Stream OpenObjectStream(string bucket, string key, CancelToken token)
    {
        SseCustomerKey sseKey = null;
        // Goes straight to OpenReadStream, so gzip and manifest decoding apply, but a chunked
        // object is not assembled from its chunks.
        return OpenReadStream(bucket, key, (string)null, sseKey, (ByteRange)null, (string)null, false, token);
    }

    public bool ObjectExists(string bucket, string key)
    {
        CaseInsensitiveDictionary headers = null;
        SseCustomerKey sseKey = null;
        // Existence follows TryGetObjectMetadataCore: Ok or BadRequest gives true, NotFound gives
        // false, and any other status throws.
        return TryGetObjectMetadataCore(bucket, key, null, out headers, sseKey);
    }

    public Stream OpenObjectRange(string bucket, string key, ByteRange range, CancelToken token)
    {
        SseCustomerKey sseKey = null;
        return OpenReadStream(bucket, key, (string)null, sseKey, range, (string)null, false, token);
    }

    public virtual Tagging GetTagging(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString900(), bucket);
        ApiResponse response = SendRequest(bucket, null, (client, style) => client.GetBucketInfo(bucket, token));
        if (response.Status == HttpStatusInfo.Ok)
        {
            using (Stream content = response.GetStream())
            {
                return Tagging.Deserialize(content);
            }
        }
        // NotFound returns an empty Tagging instead of an error.
        if (response.Status == HttpStatusInfo.NotFound)
        {
            return new Tagging();
        }
        Exception error = BuildException(response);
        LogFacade.Error2(StringTable.GetString901(), error);
        throw error;
    }

    public virtual void SetTagging(string bucket, Tagging tagging, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString902(), bucket);
        StringBuilder builder = new StringBuilder();
        using (StringWriter stringWriter = new StringWriter(builder))
        {
            // The writers are disposed before the builder is read, which flushes the XML into it.
            using (XmlWriter writer = new XmlTextWriter(stringWriter))
            {
                tagging.Serialize(writer);
            }
        }
        string xml = builder.ToString();
        using (Stream content = ByteFormatter.ToStream(xml))
        {
            // Sent directly through ServiceClient, without SendRequest's host choice or redirects.
            // Ok and NoContent both succeed.
            ApiResponse response = ServiceClient.PutBucketPayload(bucket, content, token);
            if (!ByteFormatter.IsOneOf(response.Status, new object[] { HttpStatusInfo.Ok, HttpStatusInfo.NoContent }))
            {
                Exception error = BuildException(response);
                LogFacade.Error2(StringTable.GetString903(), error);
                throw error;
            }
        }
    }

    public virtual void DeleteTagging(string bucket, CancelToken token)
    {
        LogFacade.InfoFormat5(StringTable.GetString904(), bucket);
        // Also bypasses SendRequest; only NoContent counts as success.
        ApiResponse response = ServiceClient.GetBucketStatus(bucket, token);
        if (response.Status != HttpStatusInfo.NoContent)
        {
            Exception error = BuildException(response);
            LogFacade.Error2(StringTable.GetString905(), error);
            throw error;
        }
    }
}
