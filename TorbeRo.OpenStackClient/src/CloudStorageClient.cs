/*
 * Talks to an object storage endpoint to list, read stats, set metadata, upload, copy, remove,
 * read ranges and build presigned URLs. Each operation fills a header dictionary and an optional
 * query, calls SendRequest, and accepts only its own expected status codes. Any other status is
 * logged and thrown as whatever CreateErrorFromResponse builds. SendRequest escapes the path,
 * takes the base URL from the settings' AuthEndpoint or from the provider's endpoint catalog,
 * retries once after a 403, and turns a cancelled status into OperationCanceledException.
 * ConfigureRequest adds the token unless SGSettings is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using App.Text;
using TorbeRo.Client.Options;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using AuthProvider = IItemResolver;
using AuthRequest = ClientRequest;
using AuthResponse = ApiResponse;
using ClientBase = RequestClient;
using ClientOptions = RequestOptions;
using CryptoContext = ChunkRange;
using DateHeader = CaseInsensitiveDictionary;
using IObjectLocator = IUploadContent;
using IStreamingStorage = IStreamFactory;
using ListingOptions = CancelToken;
using ResponseStreams = CollectionHelper;
using StreamOptions = TransferMode;

/// <summary>
/// Hands the base class a null address because SendRequest resolves an absolute URL for every
/// request. Apart from c_helper, the state shared by all operations is the client, its provider and
/// the endpoint name, all set in the constructor.
/// </summary>
public class CloudStorageClient : ClientBase, IStreamingStorage
{
    public const string QuerySeparator = "?&";

    /// <summary>
    /// Source of Settings (cloud type, path delimiter, AuthEndpoint, UseInternalUrls, SGSettings),
    /// which is read again on every call.
    /// </summary>
    private readonly CloudProvider c_client;

    /// <summary>
    /// Taken from client.Provider once at construction. SendRequest resolves endpoint catalogs
    /// through it, and ConfigureRequest reads the token from it.
    /// </summary>
    private readonly AuthProvider c_provider;

    /// <summary>
    /// Key passed to the resolved credentials' Endpoints to choose which endpoint SendRequest
    /// targets. It is not used while SGSettings is set.
    /// </summary>
    private string c_endpointName;

    /// <summary>
    /// Used only by OpenStream, to turn a response into a readable stream.
    /// </summary>
    private readonly ProviderFactory c_helper = new ProviderFactory();

    /// <summary>
    /// A null client throws at once. endpointName is stored unchecked and is only looked up later,
    /// in SendRequest.
    /// </summary>
    public CloudStorageClient(CloudProvider client, string endpointName)
        : base((Uri)null)
    {
        if (client == null)
        {
            throw new ArgumentNullException(StringTable.GetString47());
        }

        c_client = client;
        c_provider = client.Provider;
        c_endpointName = endpointName;
    }

    /// <summary>
    /// Reads the global retry count and delay on each call and builds a new ExponentialBackoff, so
    /// every request created in SendRequest picks up the current global values.
    /// </summary>
    private static ClientOptions CreateClientOptions()
    {
        return new ExponentialBackoff(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
    }

    /// <summary>
    /// Casts the locator to ObjectLocation, so any other IObjectLocator implementation fails with
    /// InvalidCastException. A non-null range becomes a single range header. Passing false as the
    /// last SendRequest argument leaves BufferResponse off for this streamed read.
    /// </summary>
    private Stream OpenObjectSequentialInternal(IObjectLocator objectInfo, string hint, CryptoContext rangeConstraint, ListingOptions context, StreamOptions progress)
    {
        var getObjectinfo = (ObjectLocation)objectInfo;

        DateHeader properties = null;
        if (rangeConstraint != null)
        {
            properties = new DateHeader(false);
            properties[HeaderNames.HeaderKey36] = rangeConstraint.ToHeaderValue();
        }

        var result = SendRequest(FormatValidator.AllowedVerb1, getObjectinfo.Bucket, getObjectinfo.PathWithoutBucket(), properties, null, null, context, false);
        // The expected status depends on the range. Without a range the response must be 200 (Ok);
        // with a range it must be 206 (PartialContent). For example, asking for a range and
        // getting 206 returns the wrapped stream.
        if (result.Status == (rangeConstraint == null ? HttpStatusInfo.Ok : HttpStatusInfo.PartialContent))
        {
            return OpenStream(result, hint, progress);
        }
        // A 200 answer to a ranged request means the server sent the whole object instead of the
        // slice. It is refused rather than handed back as if it were the requested bytes.
        if ( rangeConstraint != null && result.Status == HttpStatusInfo.Ok )
        {
            throw new ClientLibException( StringTable.GetString48() );
        }

        var ex = CreateErrorFromResponse(result);
        throw ex;
    }

    /// <summary>
    /// Lists every item under the TailPath of folder using the configured delimiter, drops some
    /// entries, and sends MoveObject for each remaining item, one request at a time. An entry is
    /// dropped when its content type equals GetString11, the value RequestWithHeaders assigns, or
    /// when its name ends with the delimiter.
    /// </summary>
    private void RemoveFolderRecursiveInternal(string bucket, string folder, ListingOptions context)
    {
        var delimiter = ((Settings)c_client.Settings).DefaultPathDelimiter.ToString();
        var list = ListAllItems(bucket, TextUtils.TailPath(folder), delimiter, context, null);
        list.RemoveAll(obj => obj.ContentType == StringTable.GetString11() || obj.Name.EndsWith(delimiter));
        foreach (var result in list)
        {
            // MoveObject accepts 404 as success, so an item that is already gone does not stop the
            // loop. Any other failure throws and leaves the later items in place.
            MoveObject(bucket, result.Name, context);
        }
    }

    /// <summary>
    /// List containers.
    /// </summary>
    /// <param name="marker">Continuation marker</param>
    /// <param name="limit">Specifies the maximum number of containers to be returned from call (default 10000)</param>
    /// <param name="context">Operation context</param>
    /// <returns>Return instance of <see cref="AccountListing"/></returns>
    public AccountListing ListObjects(string marker, int limit, ListingOptions context)
    {
        var tsStart = StringTable.GetString49();
        var queryLimit = limit == -1 ? StringTable.GetString51() : limit.ToString();
        var responseString = string.Format(StringTable.GetString50(), marker, queryLimit);
        LogInfo(tsStart, responseString);

        try
        {
            var query = new RequestBuilder(true);
            query.Add(StringTable.GetString52(), marker);
            query.Add(StringTable.GetString53(), (long)limit, false);
            query.Add(StringTable.GetString54(), StringTable.GetString55());

            // A null bucket and path make BuildObjectPath return an empty string, so this request
            // targets the account root with only the query.
            var result = SendRequest(FormatValidator.AllowedVerb1, null, null, null, null, query.Build(), context, true);
            if (result.Status == HttpStatusInfo.Ok)
            {
                LogNotice(tsStart);
                using (var stream = result.GetStream())
                {
                    var list = AccountListing.Deserialize(stream);
                    // For BackblazeB2, container names are URL-decoded in place before being
                    // returned. This is the same cloud type whose listing inputs ListItemsPage
                    // escapes.
                    if (((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2)
                    {
                        foreach (var node in list.Containers)
                        {
                            node.Name = ResponseStreams.UrlDecode(node.Name);
                        }
                    }

                    // Truncation is inferred from the count. With limit 100, 100 containers set
                    // IsTruncated and 99 clear it; with -1 the cut-off is 10000. A last page that
                    // exactly fills the limit is still reported as truncated.
                    var maxCount = limit == -1 ? 10000 : limit;
                    list.IsTruncated = list.Containers.Count >= maxCount;
                    if (list.Containers.Count > 0)
                    {
                        // The last container name becomes the marker to pass back for the next
                        // page. An empty page leaves the marker unset.
                        list.marker = list.Containers[list.Containers.Count - 1].Name;
                    }
                    LogEvent(tsStart);

                    return list;
                }
            }
            // A 204 is not an error here; it yields an empty listing.
            if (result.Status == HttpStatusInfo.NoContent)
            {
                LogEvent(tsStart);
                return new AccountListing();
            }

            // SendRequest already throws on a cancelled status. This branch covers any other
            // non-success status while the context reports cancellation, returning
            // AccountListing.Create() instead of throwing.
            if (context != null && context.Cancelled)
            {
                return AccountListing.Create();
            }

            var ex = CreateErrorFromResponse(result);
            LogError(tsStart, responseString, result, ex);
            throw ex;
        }
        catch (Exception ex)
        {
            // Any exception, including one thrown from the error path above, is logged again here
            // with the operation label. The plain throw rethrows it with its stack trace intact.
            Logger.Error(string.Format(StringTable.GetString56(), tsStart), ex);
            throw;
        }
    }


    /// <summary>
    /// List information about the account.
    /// </summary>
    /// <param name="context">Operation context.</param>
    /// <param name="header">Collect response headers if not null.</param>
    /// <returns>Returns instance of <see cref="UploadOptions"/>.</returns>
    public UploadOptions GetAccountStats(ListingOptions context, IDictionary<string, string> header)
    {
        var tsStart = StringTable.GetString57();
        var responseString = string.Empty;
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb4, null, null, null, null, null, context, true);
        if (result.Status == HttpStatusInfo.NoContent || result.Status == HttpStatusInfo.Ok)
        {
            if (header != null)
            {
                header.Clear();
            }
            LogNotice(tsStart);

            var accountResult = new UploadOptions();

            foreach (var node in result.Headers)
            {
                if (header != null)
                {
                    header.Add(node.Key, node.Value);
                }

                // Header names are matched without regard to case. Used bytes go to SetRangeStart,
                // free space to SetRangeEnd and content length to SetPartSize. A non-numeric value
                // makes Convert.ToInt64 throw FormatException, which aborts the whole call.
                if (string.Compare(node.Key, ClientConstants.HeaderKeys.UsedBytesHeader, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    accountResult.SetRangeStart(Convert.ToInt64(node.Value));
                }
                if (string.Compare(node.Key, ClientConstants.HeaderKeys.FreeSpaceHeader, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    accountResult.SetRangeEnd(Convert.ToInt64(node.Value));
                }
                if (string.Compare(node.Key, ClientConstants.HeaderKeys.ContentLengthHeader, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    accountResult.SetPartSize(Convert.ToInt64(node.Value));
                }
                // Prefixed headers are stored with the prefix cut off. For example, a key made of
                // MetadataPrefix followed by Color is stored as Color.
                if (node.Key.StartsWith(ClientConstants.HeaderKeys.MetadataPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    var name = node.Key.Substring(ClientConstants.HeaderKeys.MetadataPrefix.Length);
                    accountResult.SetHeader(name, node.Value);
                }
            }
            LogEvent(tsStart);

            return accountResult;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Set account metadata.
    /// </summary>
    /// <param name="metadata">Metadata to the the account</param>
    /// <param name="context">Operation context.</param>
    public void UpdateMetadata(Dictionary<string, string> metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString58();
        var responseString = string.Empty;
        LogInfo(tsStart, responseString);

        if (metadata == null || metadata.Count == 0)
        {
            Logger.Warn(StringTable.GetString59());
            return;
        }

        var properties = new DateHeader(false);
        foreach (var node in metadata)
        {
            properties[ClientConstants.HeaderKeys.MetadataPrefix + node.Key] = node.Value;
        }

        var result = SendRequest(FormatValidator.AllowedVerb5, null, null, properties, null, null, context, true);
        if (result.Status.StatusCode >= 200 && result.Status.StatusCode <= 299)
        {
            LogDetail(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Remove account metadata.
    /// </summary>
    /// <param name="keys">Metadata keys list.</param>
    /// <param name="context">Operation context.</param>
    public void RemoveMetadataKeys(IList<string> keys, ListingOptions context)
    {
        var tsStart = StringTable.GetString60();
        var responseString = string.Empty;
        LogInfo(tsStart, responseString);

        if (keys == null || keys.Count == 0)
        {
            Logger.Warn(StringTable.GetString61());
            return;
        }

        var properties = new DateHeader(false);
        foreach (var key in keys)
        {
            properties[ClientConstants.HeaderKeys.MetadataPrefix + key] = null;
        }

        var result = SendRequest(FormatValidator.AllowedVerb5, null, null, properties, null, null, context, true);
        if (result.Status.StatusCode >= 200 && result.Status.StatusCode <= 299)
        {
            LogDetail(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Actual list objects call.
    /// </summary>
    /// <param name="bucket">Target bucket</param>
    /// <param name="prefix">Search prefix</param>
    /// <param name="marker">Continuation marker</param>
    /// <param name="limit">Number of results limit</param>
    /// <param name="endMarker">End marker</param>
    /// <param name="delimiter">Search delimeter</param>
    /// <param name="context">Operation context</param>
    /// <returns>Returns instance of <see cref="ContainerListing"/></returns>
    public ContainerListing ListItemsPage(string bucket, string prefix, string marker, int limit, string endMarker, string delimiter, ListingOptions context)
    {
        if (string.IsNullOrEmpty(bucket))
        {
            throw new ArgumentNullException(StringTable.GetString62());
        }

        var tsStart = StringTable.GetString63();
        var responseString = string.Format(StringTable.GetString64(), bucket, prefix, marker,
            limit == -1 ? StringTable.GetString51() : limit.ToString(), endMarker, delimiter);
        LogInfo(tsStart, responseString);

        var query = new RequestBuilder(true);
        query.Add(StringTable.GetString52(), marker != null && ((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2 ? CollectionHelper.EscapePath(marker) : marker);
        query.Add(StringTable.GetString65(), prefix != null && ((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2 ? CollectionHelper.EscapePath(prefix) : prefix);
        query.Add(StringTable.GetString53(), (long)limit, false);
        query.Add(StringTable.GetString66(), endMarker != null && ((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2 ? CollectionHelper.EscapePath(endMarker) : endMarker);
        query.Add(StringTable.GetString67(), delimiter);
        query.Add(StringTable.GetString54(), StringTable.GetString55());

        var result = SendRequest(FormatValidator.AllowedVerb1, bucket, null, null, null, query.Build(), context, true);
        if (result.Status == HttpStatusInfo.Ok)
        {
            LogNotice(tsStart);
            using (var stream = result.GetStream())
            {
                var res = ContainerListing.Deserialize(stream);
                if (((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2)
                {
                    foreach (var node in res.Objects)
                    {
                        node.Name = ResponseStreams.UrlDecode(node.Name);
                    }
                    foreach (var node in res.Subdirs)
                    {
                        node.Name = ResponseStreams.UrlDecode(node.Name);
                    }
                }
                // IsLoaded signals that another page may exist, and ListAllItems keeps looping
                // while it is true. With limit -1, a total of 10000 objects plus subdirs sets it
                // and 9999 clears it.
                var maxCount = limit == -1 ? 10000 : limit;
                if ((res.Objects.Count + res.Subdirs.Count) < maxCount)
                {
                    res.IsLoaded = false;
                }
                else
                {
                    res.IsLoaded = true;
                }

                LogEvent(tsStart);
                return res;
            }
        }

        if (result.Status == HttpStatusInfo.NoContent)
        {
            LogEvent(tsStart);
            return new ContainerListing();
        }

        // As in ListObjects, a cancelled context returns ContainerListing.Create() instead of
        // throwing.
        if (context != null && context.Cancelled)
        {
            return ContainerListing.Create();
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Targets the path built from the bucket alone, with no object name. Caller keys get
    /// ObjectMetadataPrefix, and HeaderKey13 gets the same fixed value used by the other requests
    /// here that send no stream. Only 201 (Created) counts as success.
    /// </summary>
    public void UpdateObjectMetadata(string bucket, DateHeader metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString68();
        var responseString = string.Format( StringTable.GetString69(), bucket, metadata == null ? StringTable.GetString70() : metadata.Count.ToString() );
        LogInfo(tsStart, responseString);

        var userMetadata = new DateHeader(false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[ClientConstants.HeaderKeys.ObjectMetadataPrefix + node.Key] = node.Value;
            }
        }

        userMetadata[HeaderNames.HeaderKey13] = StringTable.GetString71();
        var result = SendRequest(FormatValidator.AllowedVerb3, bucket, null, userMetadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Created)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Sends AllowedVerb2 to the bucket path. Only 204 succeeds, so unlike MoveObject a 404 is
    /// reported as an error.
    /// </summary>
    public void DeleteObject(string bucket, ListingOptions context)
    {
        var tsStart = StringTable.GetString72();
        var responseString = string.Format(StringTable.GetString73(), bucket);
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb2, bucket, null, null, null, null, context, true);
        if (result.Status == HttpStatusInfo.NoContent)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Clears the caller's header dictionary before the request, so after a failure it is empty.
    /// Accepts 200 or 204. With returnNullIfNotFound set, a 404 returns null instead of throwing.
    /// </summary>
    public ObjectMetadata GetObjectProperties(string bucket, ListingOptions context, bool returnNullIfNotFound, IDictionary<string, string> header)
    {
        if (header != null)
        {
            header.Clear();
        }

        var tsStart = StringTable.GetString74();
        var responseString = string.Format(StringTable.GetString75(), bucket, returnNullIfNotFound);
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb4, bucket, null, null, null, null, context, true);
        if (result.Status == HttpStatusInfo.NoContent || result.Status == HttpStatusInfo.Ok)
        {
            LogNotice(tsStart);

            var buckResult = new ObjectMetadata();

            foreach (var node in result.Headers)
            {
                if (header != null)
                {
                    header.Add(node.Key, node.Value);
                }

                // LastModifiedHeader is parsed as a number into SetBytes, and ObjectSizeHeader
                // into SetCount. A non-numeric value makes Convert.ToInt64 throw.
                if (string.Compare(node.Key, ClientConstants.HeaderKeys.LastModifiedHeader, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    buckResult.SetBytes(Convert.ToInt64(node.Value));
                }
                if (string.Compare(node.Key, ClientConstants.HeaderKeys.ObjectSizeHeader, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    buckResult.SetCount(Convert.ToInt64(node.Value));
                }
                // Object metadata headers are stored with ObjectMetadataPrefix removed, as in
                // GetAccountStats.
                if (node.Key.StartsWith(ClientConstants.HeaderKeys.ObjectMetadataPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    var name = node.Key.Substring(ClientConstants.HeaderKeys.ObjectMetadataPrefix.Length);
                    buckResult.SetMetadata(name, node.Value);
                }
            }
            LogEvent(tsStart);
            return buckResult;
        }
        if (returnNullIfNotFound && result.Status == HttpStatusInfo.NotFound)
        {
            LogEvent(tsStart);
            return null;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Unlike UpdateObjectMetadata, keys are copied without a prefix, so callers must pass full
    /// header names. Only 202 (Accepted) counts as success.
    /// </summary>
    public void ReplaceObjectMetadata(string bucket, DateHeader metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString76();
        var responseString = string.Format(StringTable.GetString73(), bucket);
        LogInfo(tsStart, responseString);

        var userMetadata = new DateHeader(false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[node.Key] = node.Value;
            }
        }

        userMetadata[HeaderNames.HeaderKey13] = StringTable.GetString71();
        var result = SendRequest(FormatValidator.AllowedVerb3, bucket, null, userMetadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Accepted)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Returns the raw response stream with no range check or progress wrapping, unlike OpenRead.
    /// BufferResponse is off, and the out headers are assigned before the status is tested.
    /// </summary>
    [Obsolete]
    public Stream OpenObjectStream(string bucket, string path, DateHeader headers, ListingOptions context, out DateHeader properties)
    {
        var tsStart = StringTable.GetString77();
        var responseString = string.Format(StringTable.GetString78(), bucket, path);
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb1, bucket, path, headers, null, null, context, false);
        properties = result.Headers;
        if (result.Status == HttpStatusInfo.Ok)
        {
            LogEvent(tsStart);
            return result.GetStream();
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Creates an object with no body. It validates the bucket and name, starts from the
    /// contentType entries, and adds caller metadata under CustomHeaderPrefix. It then assigns
    /// HeaderKey18 the GetString11 value that RemoveFolderRecursiveInternal later filters on.
    /// Returns the response headers on 201.
    /// </summary>
    public DateHeader RequestWithHeaders(string bucket, string remoteName, DateHeader contentType, DateHeader metadata, ListingOptions context)
    {
        if (string.IsNullOrEmpty(bucket))
        {
            throw new ArgumentNullException(StringTable.GetString62());
        }
        if (string.IsNullOrEmpty(remoteName))
        {
            throw new ArgumentNullException(StringTable.GetString79());
        }

        var tsStart = StringTable.GetString80();
        var responseString = string.Format(StringTable.GetString78(), bucket, remoteName);
        LogInfo(tsStart, responseString);

        var userMetadata = contentType == null ? new DateHeader(false) : new DateHeader(contentType, false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[ClientConstants.HeaderKeys.CustomHeaderPrefix + node.Key] = node.Value;
            }
        }
        userMetadata[HeaderNames.HeaderKey18] = StringTable.GetString11();

        var result = SendRequest(FormatValidator.AllowedVerb3, bucket, remoteName, userMetadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Created)
        {
            LogEvent(tsStart);
            return result.Headers;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Validation runs in this order: length below -1, empty bucket, empty name, then length above
    /// MaxSingleUploadSize. A length of -1 passes all of these and is rejected only after logging.
    /// As a result, only lengths from 0 to 5,368,709,120 are ever sent.
    /// </summary>
    public DateHeader UploadFromStream(string bucket, string remoteName, Stream str, long length, DateHeader contentType, DateHeader metadata, ListingOptions context)
    {
        if (length < -1)
        {
            throw new ArgumentException(StringTable.GetString81());
        }
        if (string.IsNullOrEmpty(bucket))
        {
            throw new ArgumentNullException(StringTable.GetString62());
        }
        if (string.IsNullOrEmpty(remoteName))
        {
            throw new ArgumentNullException(StringTable.GetString1());
        }

        // For example, 5,368,709,120 passes, while 5,368,709,121 throws
        // FileSizeExceedLimitException with 5.
        if (length > ClientConstants.MaxSingleUploadSize)
            throw new FileSizeExceedLimitException(5L);

        var tsStart = StringTable.GetString82();
        var responseString = string.Format( StringTable.GetString83(), bucket, remoteName, length == -1 ? StringTable.GetString51() : length.ToString());
        LogInfo(tsStart, responseString);

        var userMetadata = contentType == null ? new DateHeader(false) : new DateHeader(contentType, false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[ClientConstants.HeaderKeys.CustomHeaderPrefix + node.Key] = node.Value;
            }
        }

        // -1 is valid when we are uploading streams with unknown size
        // but this upload does not support it, so we throw meaningfull error.
        if (length == -1)
            throw new NotSupportedException(StringTable.GetString84());

        if (length >= 0) // -1 is not a valid header value for length
        {
            userMetadata[HeaderNames.HeaderKey13] = length.ToString();
        }
        // The content type is looked up from the extension of remoteName and assigned after the
        // caller's contentType and metadata entries.
        userMetadata[HeaderNames.HeaderKey18] = MimeLookup.FindContentType(remoteName);

        string checksum;
        // A checksum is added only when the global UseMD5 option is on, the stream can seek, and
        // no HeaderKey20 value is present yet. A value supplied by the caller is therefore kept.
        if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5 && str.CanSeek && !userMetadata.ContainsKey(HeaderNames.HeaderKey20))
        {
            checksum = ResponseStreams.ComputeChecksum(str);
            userMetadata.Add(HeaderNames.HeaderKey20, checksum);
        }

        var result = SendRequest(FormatValidator.AllowedVerb3, bucket, remoteName, userMetadata, str, null, context, true);
        // Both 201 and 202 count as success, and the response headers are returned.
        if (result.Status == HttpStatusInfo.Created || result.Status == HttpStatusInfo.Accepted)
        {
            LogEvent(tsStart);
            return result.Headers;
        }


        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Check for none URI safe characters
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static bool IsNoEscape(byte source)
    {
        if (StringTable.GetString85().IndexOf((char)source) == -1)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Check for non URI safe characters in the string
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static bool IsUriSafe(string text)
    {
        byte[] buf = Encoding.UTF8.GetBytes(text);
        foreach (byte n in buf)
        {
            if (!ResponseStreams.IsUrlSafeChar(n) || IsNoEscape(n))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Add a link object.
    /// </summary>
    /// <param name="bucket">Target bucket.</param>
    /// <param name="remoteName">Link file.</param>
    /// <param name="target">Target file.</param>
    /// <param name="contentType">Content-Type of new object.</param>
    /// <param name="metadata">Metadata for a new file, not a target file.</param>
    /// <param name="context">Operation context</param>
    public void AddSymlink(string bucket, string remoteName, string target, DateHeader contentType, DateHeader metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString86();
        var responseString = string.Format(StringTable.GetString87(), bucket, remoteName, target);
        LogInfo(tsStart, responseString);

        var userMetadata = contentType == null ? new DateHeader(false) : new DateHeader(contentType, false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[ClientConstants.HeaderKeys.CustomHeaderPrefix + node.Key] = node.Value;
            }
        }
        userMetadata[HeaderNames.HeaderKey13] = StringTable.GetString71();
        userMetadata[ClientConstants.HeaderKeys.ContentLocationHeader] = BuildTargetPath(bucket, target).Substring(1);

        var result = SendRequest(FormatValidator.AllowedVerb3, bucket, remoteName, userMetadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Created)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Sends AllowedVerb6 to the source object and names the destination in the GetString90 header.
    /// That value comes from BuildObjectPath, so it is escaped and keeps its leading separator,
    /// unlike the link target in AddSymlink. Metadata is prefixed as in the other create calls.
    /// </summary>
    public DateHeader CopyObject(string sourceBucket, string sourceName, string destinationBucket, string destinationName, DateHeader contentType, DateHeader metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString88();
        var responseString = string.Format(StringTable.GetString89(), sourceBucket, sourceName, destinationBucket, destinationName);
        LogInfo(tsStart, responseString);

        var userMetadata = contentType == null ? new DateHeader(false) : new DateHeader(contentType, false);
        if (metadata != null)
        {
            foreach (var node in metadata)
            {
                userMetadata[ClientConstants.HeaderKeys.CustomHeaderPrefix + node.Key] = node.Value;
            }
        }

        userMetadata[StringTable.GetString90()] = BuildObjectPath(destinationBucket, destinationName);

        var result = SendRequest(FormatValidator.AllowedVerb6, sourceBucket, sourceName, userMetadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Created)
        {
            LogEvent(tsStart);
            return result.Headers;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Sends AllowedVerb2 to the object and treats 204 and 404 alike as success, so repeating the
    /// call for an object that is already gone does not throw.
    /// </summary>
    public void MoveObject(string bucket, string remoteName, ListingOptions context)
    {
        var responseString = string.Format( StringTable.GetString92(), bucket, remoteName);
        var tsStart = StringTable.GetString93();
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb2, bucket, remoteName, null, null, null, context, true);
        if (result.Status == HttpStatusInfo.NoContent || result.Status == HttpStatusInfo.NotFound)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Pages through ListItemsPage with no limit, starting at marker (null starts from the
    /// beginning). Each next marker is taken from lastItemHash, and the loop stops once IsLoaded is
    /// false. Only Objects are collected; subdirs are dropped, and all pages are held in memory.
    /// </summary>
    public List<ObjectInfo> ListAllItems(string bucket, string prefix, string delimiter, ListingOptions context, string marker)
    {
        ContainerListing res;
        var ret = new List<ObjectInfo>();
        do
        {
            res = ListItemsPage(bucket, prefix, marker, -1, null, delimiter, context);
            marker = res.lastItemHash;
            ret.AddRange(res.Objects);
        } while (res.IsLoaded);

        return ret;
    }

    /// <summary>
    /// When both deleteSegments and the global ChunkTransparency option are set, removes the items
    /// under the path first and then the object itself. Otherwise it sends the request for the
    /// object only.
    /// </summary>
    public void RemoveWithTransparency(string bucket, string remoteName, ListingOptions context, bool deleteSegments)
    {
        if (deleteSegments && ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency)
        {
            RemoveFolderRecursiveInternal(bucket, remoteName, context);
        }
        MoveObject(bucket, remoteName, context);
    }

    /// <summary>
    /// Works like RemoveWithTransparency but ignores ChunkTransparency: deleteSegments alone
    /// decides whether the items under the path go first.
    /// </summary>
    public void RemoveIfFlagged(string bucket, string remoteName, ListingOptions context, bool deleteSegments)
    {
        if (deleteSegments)
        {
            RemoveFolderRecursiveInternal(bucket, remoteName, context);
        }
        MoveObject(bucket, remoteName, context);
    }

    /// <summary>
    /// Returns the raw response headers. Unlike GetObjectProperties, only 200 succeeds, and
    /// returnNullIfNotFound turns a 404 into null.
    /// </summary>
    public DateHeader GetObjectMetadata(string bucket, string remoteName, ListingOptions context, bool returnNullIfNotFound = false)
    {
        var tsStart = StringTable.GetString94();
        var responseString = string.Format( StringTable.GetString95(), bucket, remoteName, returnNullIfNotFound);
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb4, bucket, remoteName, null, null, null, context, true);
        if (result.Status == HttpStatusInfo.Ok)
        {
            LogEvent(tsStart);
            return result.Headers;
        }
        if (returnNullIfNotFound && result.Status == HttpStatusInfo.NotFound)
        {
            LogEvent(tsStart);
            return null;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// Set additional metadata for given object
    /// </summary>
    /// <param name="bucket">Target bucket</param>
    /// <param name="path">Object full path</param>
    /// <param name="metadata">Metadata dictionary</param>
    /// <param name="context">Operation</param>
    public void ReplaceMetadata(string bucket, string path, DateHeader metadata, ListingOptions context)
    {
        var tsStart = StringTable.GetString96();
        var responseString = string.Format(StringTable.GetString97(), bucket, path, metadata == null ? StringTable.GetString70() : metadata.Count.ToString());
        LogInfo(tsStart, responseString);

        var result = SendRequest(FormatValidator.AllowedVerb5, bucket, path, metadata, null, null, context, true);
        if (result.Status == HttpStatusInfo.Accepted)
        {
            LogEvent(tsStart);
            return;
        }

        var ex = CreateErrorFromResponse(result);
        LogError(tsStart, responseString, result, ex);
        throw ex;
    }

    /// <summary>
    /// True whenever SGSettings is set. In that case SendRequest uses the fixed AuthEndpoint
    /// without the 403 retry, and ConfigureRequest adds no token.
    /// </summary>
    private bool CliProxyAuthenticate()
    {
        return ((Settings)c_client.Settings).SGSettings != null;
    }

    /// <summary>
    /// Builds the relative path plus an optional query, creates a request with fresh retry options,
    /// and maps keepAlive onto BufferResponse. The request executes once, and a second time only
    /// after a 403 while SGSettings is unset.
    /// </summary>
    public AuthResponse SendRequest(string method, string bucket, string path, DateHeader userMetadata, Stream str, string query, ListingOptions context, bool keepAlive)
    {
        var relPathBase = BuildObjectPath(bucket, path);
        // The query is appended after the GetString98 separator only when it is non-empty. At the
        // account root the path part is empty, so the result is just the separator and the query.
        var relPath = relPathBase + (!string.IsNullOrEmpty(query) ? StringTable.GetString98() + query : string.Empty);

        var request = AuthRequest.Create(method, relPath, userMetadata, str, context, CreateClientOptions());
        request.BufferResponse = keepAlive;

        string strUrl;
        if (CliProxyAuthenticate())
        {
            strUrl = c_client.Settings.AuthEndpoint;
        }
        else
        {
            var credentials = (EndpointBase)c_provider.Resolve(context);
            var endpoint = credentials.Endpoints(c_endpointName);
            // ?? binds tighter than ?:, so with UseInternalUrls the internal URL is used and falls
            // back to the public one when null. Otherwise the public URL is used.
            strUrl = c_client.Settings.UseInternalUrls ? endpoint.InternalURL ?? endpoint.PublicURL : endpoint.PublicURL;
        }

        // new Uri needs an absolute address string; a null one throws ArgumentNullException.
        var result = Execute(request, (new Uri(strUrl)), null);
        // On a 403 the credentials are resolved again through ResolveOrDefault, and the same
        // request object is executed a second time. The token header itself is set in
        // ConfigureRequest, which resolves with a null context.
        if (!CliProxyAuthenticate() && result.Status == HttpStatusInfo.Forbidden)
        {
            var credentials = (EndpointBase)c_provider.ResolveOrDefault(context);
            var endpoint = credentials.Endpoints(c_endpointName);
            strUrl = c_client.Settings.UseInternalUrls ? endpoint.InternalURL ?? endpoint.PublicURL : endpoint.PublicURL;
            result = Execute(request, (new Uri(strUrl)), null);
        }

        // A cancelled status never reaches callers as a response; it becomes
        // OperationCanceledException here, before any caller checks the status.
        if (result.Status == HttpStatusInfo.Cancelled)
        {
            throw new OperationCanceledException(StringTable.GetString99());
        }
        return result;
    }

    /// <summary>
    /// A null bucket means the account root and returns an empty string, while a name without a
    /// bucket throws. Otherwise the path is the separator plus the bucket, plus the separator and
    /// the name when the name is non-empty. For example, bucket photos and name img/a b.jpg are
    /// joined first, then the whole string goes through EscapePath.
    /// </summary>
    private string BuildObjectPath(string bucket, string remoteName)
    {
        if (bucket == null)
        {
            if (remoteName != null)
            {
                throw new ArgumentException(StringTable.GetString100());
            }
            return string.Empty;
        }

        var pathBuilder = new StringBuilder();
        pathBuilder.Append(StringTable.GetString101()).Append(bucket);
        if (!string.IsNullOrEmpty(remoteName))
        {
            pathBuilder.Append(StringTable.GetString101()).Append(remoteName);
        }

        //Is required in case bucket or/and object name has funny symbols (not the url-safe ones).
        string path = CollectionHelper.EscapePath(pathBuilder.ToString());

        return path;
    }

    /// <summary>
    /// Copies each UTF-8 byte as a char unless it appears in the GetString102 set. In that case it
    /// writes the GetString103 prefix followed by the byte in hex. Multi-byte characters are
    /// handled one byte at a time, and bytes 0x80–0xFF that are not in the set are appended as
    /// U+0080–U+00FF.
    /// </summary>
    private static string UrlEncode(string str)
    {
        var result = new StringBuilder();
        var buf = Encoding.UTF8.GetBytes(str);
        foreach (var n in buf)
        {
            if (StringTable.GetString102().IndexOf((char)n) == -1)
            {
                result.Append((char) n);
                continue;
            }
            result.Append(StringTable.GetString103()).Append(CollectionHelper.ToHex(new[] { n }, true));
        }
        return result.ToString();
    }

    /// <summary>
    /// Uses the same null rules and joining as BuildObjectPath but skips EscapePath. Only
    /// BackblazeB2 paths are encoded, through UrlEncode; other cloud types get the raw joined
    /// string.
    /// </summary>
    private string BuildTargetPath(string bucket, string remoteName)
    {
        if (bucket == null)
        {
            if (remoteName != null)
            {
                throw new ArgumentException(StringTable.GetString100());
            }
            return string.Empty;
        }

        var pathBuilder = new StringBuilder();
        pathBuilder.Append(StringTable.GetString101()).Append(bucket);
        if (!string.IsNullOrEmpty(remoteName))
        {
            pathBuilder.Append(StringTable.GetString101()).Append(remoteName);
        }

        //Is required in case bucket or/and object name has funny symbols (not the url-safe ones).
        if (((Settings)c_client.Settings).CloudType == CloudType.BackblazeB2)
        {
            return UrlEncode(pathBuilder.ToString());
        }

        return pathBuilder.ToString();
    }

    /// <summary>
    /// Unless SGSettings is set, sets AuthorizationHeader to the token from Resolve(null) on each
    /// call. Otherwise nothing is added here.
    /// </summary>
    public override void ConfigureRequest(HttpWebRequest webRequest, AuthRequest req)
    {
        if (!CliProxyAuthenticate())
        {
            var credentials = c_provider.Resolve(null);
            var authToken = credentials.Token;
            webRequest.Headers[ClientConstants.HeaderKeys.AuthorizationHeader] = authToken;
        }
    }

    /// <summary>
    /// A null response throws. Otherwise it logs the status, every header and the body, then throws
    /// directly for 401, 403 and 404, so the callers' LogError and throw lines are skipped for
    /// those. Any other status is returned as a ClientLibException carrying result.Error and the
    /// body, or the status text when the body is empty.
    /// </summary>
    internal static Exception CreateErrorFromResponse(AuthResponse result)
    {
        if (result == null)
        {
            throw new ArgumentNullException(StringTable.GetString43());
        }

        var xml = result.GetText();

        if (result.Status != null)
        {
            Logger.Error(StringTable.GetString104(), result.Status);
        }

        foreach (var node in result.Headers)
        {
            Logger.Error(StringTable.GetString105(), node.Key, node.Value);
        }

        if (!string.IsNullOrEmpty(xml))
        {
            Logger.Error(xml);
        }

        if (result.Status != null)
        {
            if (result.Status.StatusCode == 401)
            {
                throw new UnauthorizedException(result.GetText());
            }
            if (result.Status.StatusCode == 403)
            {
                throw new Status403Exception(result.GetText());
            }
            if (result.Status.StatusCode == 404)
            {
                throw new Status404Exception(result.GetText());
            }
        }

        if (string.IsNullOrEmpty(xml))
        {
            return new ClientLibException(result.Status.ToString(), result.Error);
        }

        return new ClientLibException(xml, result.Error);
    }

    /// <summary>
    /// Casts the locator to ObjectLocation and, when ChunkTransparency is on, removes the items
    /// under the path first. It then invokes source once and hands its stream to UploadFromStream
    /// with empty metadata. UploadFromStream's length rules apply, so a length of -1 ends in
    /// NotSupportedException.
    /// </summary>
    public void OpenWrite(IObjectLocator locator, DateHeader contentType, StreamProvider<Stream> source, bool overwrite, long length, ListingOptions context)
    {
        var location = (ObjectLocation)locator;
        if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency)
        {
            RemoveFolderRecursiveInternal(location.Bucket, location.PathWithoutBucket(), context);
        }

        var metadata = new DateHeader(false);
        UploadFromStream(location.Bucket, location.PathWithoutBucket(), source.Invoke(), length, contentType, metadata, context);
    }

    public Stream OpenRead(IObjectLocator objectInfo, string hint, CryptoContext rangeConstraint, ListingOptions context, StreamOptions progress)
    {
        return OpenObjectSequentialInternal(objectInfo, hint, rangeConstraint, context, progress);
    }

    /// <summary>
    /// Delegates to c_helper.ReadResponseStream with the hint and progress. OpenRead reaches this
    /// only after its status checks.
    /// </summary>
    public Stream OpenStream(AuthResponse result, string hint, StreamOptions progress)
    {
        return c_helper.ReadResponseStream(result, hint, progress);
    }


    ///<inheritdoc />
    public string BuildPresignedUrl(string container, string obj, string suffix, DateTime? expires, string permission)
    {
        if (suffix == null) throw new ArgumentNullException(StringTable.GetString106());
        var   objectUrl   = this.BuildObjectPath(container, obj);
        suffix = suffix.TrimEnd('/') + objectUrl;
        if(expires.HasValue)
            suffix = ComputePresignedSignature(StringTable.GetString107(), suffix, expires.Value, permission);
        return suffix;
    }

    /// <summary>
    /// Checks that method, path and key are non-null, then splits path once at the first
    /// GetString111 separator; if none is found it throws ArgumentException. The expiry must lie
    /// between the Unix epoch and int.MaxValue seconds after it.
    /// </summary>
    public static string ComputePresignedSignature(string method, string path, DateTime expiryTimeUtc, string key)
    {
        if (method == null) throw new ArgumentNullException(StringTable.GetString108());
        if (path == null) throw new ArgumentNullException(StringTable.GetString109());
        if (key == null) throw new ArgumentNullException(StringTable.GetString110());
        var splitPath = path.Split(new[] {StringTable.GetString111()}, 2, StringSplitOptions.None);
        if (splitPath.Length != 2) throw new ArgumentException(string.Format(StringTable.GetString112(), path));

        var jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        if (expiryTimeUtc < jan1970) throw new ArgumentOutOfRangeException(StringTable.GetString113(), expiryTimeUtc, StringTable.GetString114());
        if (expiryTimeUtc > jan1970+TimeSpan.FromSeconds(int.MaxValue)) throw new ArgumentOutOfRangeException(StringTable.GetString113(), expiryTimeUtc, StringTable.GetString115());
        // The range checks above compare ticks regardless of Kind. This subtraction first applies
        // ToUniversalTime, which treats both Local and Unspecified values as local time.
        var offset = expiryTimeUtc.ToUniversalTime()-jan1970;
        // The cast truncates toward zero, so an expiry 90.7 s after the epoch is signed as 90.
        // checked guards the long conversion.
        long secondsSinceUnixEpoch = checked((long)offset.TotalSeconds);

        // Split consumed the separator, so it is put back: with path = A + sep + B, splitPath[0]
        // is A and command is sep + B.
        var command  = StringTable.GetString111() + splitPath[1];
        // Look for the qstring portion of the URL, chop it off, and re-attach it at the end of the returned URL.
        var splitAgain = command.Split(new []{'?'}, 2, StringSplitOptions.RemoveEmptyEntries);
        string optQuery = null;
        // RemoveEmptyEntries with a count of 2 means x?y splits into x and y. A trailing x? yields
        // only x, so no query is reattached.
        if (splitAgain.Length == 2)
        {
            command = splitAgain[0];
            optQuery = splitAgain[1];
        }
        // The HMAC covers the URL-decoded command, while the returned URL keeps command in its
        // original encoded form.
        var decodedCommand      = ResponseStreams.UrlDecode(command);
        var hmacText            = string.Format(StringTable.GetString116(), method, secondsSinceUnixEpoch, decodedCommand);
        // Computes HMAC-SHA1 over the UTF-8 text, keyed with key, and writes it as hex for the
        // signature field.
        var hmacBytes           = CollectionHelper.HmacSha1( Encoding.UTF8, key, hmacText );
        var hmacTextEncoded     = CollectionHelper.ToHex(hmacBytes, true);

        var destinationUrl = new StringBuilder();
        // The URL is assembled by the GetString117 format from the part before the separator, the
        // command, the hex signature and the expiry seconds. Any split-off query follows through
        // the GetString118 format.
        destinationUrl.AppendFormat(StringTable.GetString117(), splitPath[0], command, hmacTextEncoded, secondsSinceUnixEpoch);
        if (!string.IsNullOrEmpty(optQuery))
        {
            destinationUrl.AppendFormat(StringTable.GetString118(), optQuery);
        }
        return destinationUrl.ToString();
    }
}
