/*
 * Builds, signs and sends S3-style REST requests for bucket, object, multipart and
 * bucket-configuration operations, and turns the responses into parsed results or typed
 * exceptions. Every operation starts from CreateRequest, which calls the overridable NewRequest
 * and then applies a configured service point. Most operations then pass an endpoint from
 * GetBucketEndpoint, set the verb, and add query parameters through AddQueryParameter, which keeps
 * the query string and the PathSegments list used for signing in step. They also store a SHA-256
 * hex hash of the body under the StringTable.GetString649 header. Except GeneratePresignedUrl,
 * which signs a URL itself, operations go through SendRequest, which maps failures to exception
 * types by S3 error code and then by HTTP status. Bucket endpoints are cached in a dictionary
 * owned by the S3Storage context, guarded by a lock, filled on first lookup and cleared by
 * DeleteBucket.
 */
using ByteRange = ChunkRange;
using App.Strings;
using TorbeRo.S3Client.Core;

/// <summary>
/// A subclass can change where requests go through the virtual NewRequest, ToBucketLocation and
/// GetDefaultEndpoint, together with the protected CreateRequest overloads and endpoint helpers.
/// Everything else reads the shared S3Storage context.
/// </summary>
internal class S3RequestExecutor : DefaultHttpClient
{
    #region Fields 

    /// <summary>
    /// The storage context is set once by the constructor. It supplies the settings (SSL flag,
    /// service point, keys), the credential provider and both endpoint tables. It is not checked
    /// for null, so a null storage fails on the first member call made on it.
    /// </summary>
    private S3Storage clientContext;

    #endregion

    #region Properties 

    /// <summary>
    /// Subclasses read the context through this accessor. SetClientContext is private and is only
    /// called from the constructor, so the context does not change after construction.
    /// </summary>
    protected S3Storage GetClientContext()
    {
        return clientContext;
    }

    private void SetClientContext(S3Storage storage)
    {
        this.clientContext = storage;
    }

    /// <summary>
    /// This is the scheme prefix for the absolute URIs built here, in TryGetServerTime and
    /// GeneratePresignedUrl. When the settings' UseSSL flag is set it returns
    /// StringTable.GetString67, otherwise the base client's value. The settings are cast to
    /// S3SettingsBase, so a settings object of another type throws InvalidCastException here.
    /// </summary>
    protected override string UriStart
    {
        get
        {
            if (((TorbeRo.Client.Options.S3SettingsBase)((StorageProviderBase)this.GetClientContext()).GetSettings()).UseSSL) { return StringTable.GetString67(); }
            return base.UriStart;
        }
    }

    #endregion

    #region Init 

    /// <summary>
    /// Binds the executor to one storage and makes no request. Endpoint lookups happen lazily, in
    /// GetBucketEndpoint, the first time an operation names a bucket.
    /// </summary>
    public S3RequestExecutor(S3Storage storage)
    {
        this.SetClientContext(storage);
    }

    #endregion

    #region Methods 

    /// <summary>
    /// Reads RetryAttempts and TimeBetweenRetryAttempts from the global options each time a policy
    /// is created, so options changed at run time are picked up by the next policy made.
    /// </summary>
    protected override RetryPolicy CreateRetryPolicy()
    {
        return new ExtendedRetryPolicy(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
    }

    /// <summary>
    /// Server time is used only when UseServerTimeInRequests is on and the probe succeeds. With the
    /// option off, the &amp;&amp; short-circuits, no probe request is sent, and DateTime.UtcNow is
    /// used. A failed probe also falls back to UtcNow, so the option never stops a request from
    /// getting a time.
    /// </summary>
    protected override System.DateTime GetRequestTime(RequestBase request)
    {
        System.DateTime dateTime;
        if (!(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseServerTimeInRequests && this.TryGetServerTime((S3Request)request, out dateTime))) { dateTime = System.DateTime.UtcNow; }
        return dateTime;
    }

    /// <summary>
    /// Reads the server's clock from a response header. It sends a separate request with verb
    /// AllowedVerb4 (the same verb HeadObject sets) to UriStart plus the request's host. That
    /// request goes straight through HttpWebRequest rather than Send, so AuthorizeRequest puts no
    /// Authorization header on it. The method returns true with serverTime set once the
    /// StringTable.GetString84 header parses, and false with DateTime.MinValue otherwise.
    /// </summary>
    private bool TryGetServerTime(S3Request request, out System.DateTime serverTime)
    {
        serverTime = System.DateTime.MinValue;
        bool result = false;

        try
        {
            // Send bucket HEAD request
            System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(this.UriStart + request.Host);
            // Naming the connection group after the managed thread id puts these probe connections
            // into per-thread groups of the service point instead of the default group.
            httpWebRequest.ConnectionGroupName = System.Convert.ToString(System.Threading.Thread.CurrentThread.ManagedThreadId);
            httpWebRequest.Method = FormatValidator.AllowedVerb4;

            // Get date from response
            try
            {
                using (System.Net.WebResponse response = httpWebRequest.GetResponse())
                {
                    serverTime = System.DateTime.Parse(response.Headers[StringTable.GetString84()]);
                    result = true;
                }
            }
            catch (System.Net.WebException ex)
            {
                // HttpWebRequest throws WebException for an error status, but the error response
                // still carries the header, so it is parsed the same way and counts as success. A
                // WebException with no response, such as a name-resolution or connection failure,
                // is swallowed here without a warning and leaves result false.
                if (ex.Response != null)
                {
                    using (System.Net.WebResponse errorResponse = ex.Response)
                    {
                        serverTime = System.DateTime.Parse(errorResponse.Headers[StringTable.GetString84()]);
                        result = true;
                    }
                }
            }
        }
        catch
        {
            // This catch receives everything except a WebException from GetResponse. That includes
            // a missing header (DateTime.Parse(null) throws ArgumentNullException), an unparsable
            // value (FormatException), and failures inside the inner catch's own Parse. The host
            // is logged as a warning and result stays false.
            LogFacade.WarnFormat5(StringTable.GetString85(), request.Host);
        }

        return result;
    }

    /// <summary>
    /// The shorter overloads fill the missing arguments with null. With no bucket, this one gives
    /// the service-level request that ListBuckets sends.
    /// </summary>
    protected S3Request CreateRequest(CancelToken cancelToken)
    {
        return this.CreateRequest(null, null, cancelToken, null);
    }

    protected S3Request CreateRequest(string bucketName, CancelToken cancelToken)
    {
        return this.CreateRequest(bucketName, null, cancelToken, null);
    }

    protected S3Request CreateRequest(string bucketName, Binding endpoint, CancelToken cancelToken)
    {
        return this.CreateRequest(bucketName, endpoint, cancelToken, null);
    }

    protected S3Request CreateRequest(string bucketName, Binding endpoint, CancelToken cancelToken, string objectKey)
    {
        // A configured service point overrides the host name that NewRequest sets by default.
        S3Request iSRequestS = this.NewRequest(bucketName, endpoint, cancelToken, objectKey);

        if (!string.IsNullOrEmpty(this.GetClientContext().GetSettings().ServicePoint))
        {
            iSRequestS.HostName = this.GetClientContext().GetSettings().ServicePoint;
        }

        return iSRequestS;
    }

    /// <summary>
    /// Subclasses can override this to change the default host name and path of new requests.
    /// </summary>
    protected virtual S3Request NewRequest(string bucketName, Binding endpoint, CancelToken cancelToken, string objectKey)
    {
        // The default host comes from StringTable.GetString0 and the default path from
        // GetString544. Bucket, endpoint, token and key travel in the S3Request constructor, and
        // CreateRequest may still replace the host afterwards.
        S3Request iSRequestS = new S3Request(bucketName, endpoint, cancelToken, objectKey);
        iSRequestS.HostName = StringTable.GetString0();
        iSRequestS.Path = StringTable.GetString544();
        return iSRequestS;
    }

    /// <summary>
    /// Sends a prepared request through the base client's Send. On failure it rethrows a more
    /// specific exception: first by the S3 error code in the response document, then by HTTP
    /// status, and otherwise the exception unchanged. Callers dispose or close the returned
    /// wrapper, mostly with an empty using block. GetObject is the exception: it hands the response
    /// stream to its caller.
    /// </summary>
    private HttpResponseWrapper SendRequest(S3Request request)
    {
        // A request that never had headers set gets an empty case-insensitive table, so Send is
        // handed a non-null header dictionary.
        if (request.GetHeaders() == null)
        {
            request.SetHeaders(new CaseInsensitiveDictionary(false));
        }

        try
        {
            try
            {
                return Send(request);
            }
            catch (TorbeRo.Base.HttpUtil.Light.LightWebException ex)
            {
                System.Net.WebException webEx = ex.WebException;
                if (webEx.Response != null)
                {
                    // Keys are matched to StringTable.GetString631 with an ordinal, case-sensitive
                    // compare. On the first match, the header's value is logged through the
                    // GetString632 format and the loop stops. This runs for every failed response
                    // that has a response object, even ones later rethrown unchanged.
                    foreach (object key in webEx.Response.Headers.Keys)
                    {
                        if (string.Compare((string)key, StringTable.GetString631(), System.StringComparison.Ordinal) == 0)
                        {
                            LogFacade.Error3(string.Format(StringTable.GetString632(), ex.WebException.Response.Headers[StringTable.GetString631()]));
                            break;
                        }
                    }
                }

                // An S3WebException is built from the failure. If it has no S3ErrorResponse, the
                // original exception is rethrown; otherwise the wrapper is thrown. Both throws
                // happen inside the outer try, whose catch uses "as" to tell the two apart before
                // mapping.
                TorbeRo.S3Client.Exceptions.S3WebException s3Exception = new TorbeRo.S3Client.Exceptions.S3WebException(ex);
                if (s3Exception.S3ErrorResponse == null)
                {
                    throw;
                }
                throw s3Exception;
            }
        }
        catch (TorbeRo.Base.HttpUtil.Light.LightWebException ex)
        {
            // With no response at all, as after a connection failure, there is no status or error
            // document to map, so the exception goes up unchanged.
            if (ex.WebException.Response == null)
            {
                throw;
            }
            else
            {
                TorbeRo.S3Client.Exceptions.S3WebException s3Exception = ex as TorbeRo.S3Client.Exceptions.S3WebException;
                if (s3Exception != null)
                {
                    // Message and code come from the parsed error document. s3Exception is
                    // non-null only when the inner catch threw the wrapper rather than the
                    // original exception.
                    string text = s3Exception.S3ErrorResponse.ErrorMessage;
                    string errorCode = s3Exception.S3ErrorResponse.ErrorCode;

                    // Error codes are checked before the HTTP status, so a recognized code wins. A
                    // 404 whose document carries the code from GetString642 becomes
                    // ContainerDoesNotExistException with the document's bucket name; a 404 with
                    // an unlisted code falls through to Status404Exception below.
                    // GetLifecycleConfiguration, AbortMultipartUpload and RestoreObject catch
                    // three of the types thrown here.
                    if (errorCode == StringTable.GetString633())
                    {
                        throw new TorbeRo.Base.Exceptions.RequestTooSkewedException();
                    }
                    if (errorCode == StringTable.GetString634())
                    {
                        throw new TorbeRo.Base.Exceptions.NotSignedUpException(text);
                    }
                    if (errorCode == StringTable.GetString635())
                    {
                        throw new TorbeRo.Base.Exceptions.InvalidAccessKeyIdException(text, s3Exception);
                    }
                    if (errorCode == StringTable.GetString636())
                    {
                        throw new TorbeRo.S3Client.Exceptions.ExpiredTokenException(text, s3Exception);
                    }
                    if (errorCode == StringTable.GetString637())
                    {
                        throw new TorbeRo.Base.Exceptions.SignatureDoesNotMatchException(text);
                    }
                    if (errorCode == StringTable.GetString638())
                    {
                        throw new TorbeRo.Base.Exceptions.AccountProblemException(text);
                    }
                    if (errorCode == StringTable.GetString639())
                    {
                        throw new TorbeRo.Base.Exceptions.InvalidPayerException(text);
                    }
                    if (errorCode == StringTable.GetString640())
                    {
                        throw new TorbeRo.Base.Exceptions.InvalidSecurityException(text);
                    }
                    if (errorCode == StringTable.GetString641())
                    {
                        throw new TorbeRo.Base.Exceptions.BucketNotEmptyException(text);
                    }
                    if (errorCode == StringTable.GetString642())
                    {
                        throw new TorbeRo.Base.Exceptions.ContainerDoesNotExistException(string.Format(TorbeRo.S3Client.Properties.Resources.strNoSuchBucketException, s3Exception.S3ErrorResponse.BucketName), s3Exception.S3ErrorResponse.BucketName);
                    }
                    if (errorCode == StringTable.GetString643())
                    {
                        throw new TorbeRo.Base.Exceptions.InvalidBucketNameException(TorbeRo.S3Client.Properties.Resources.strInvalidBucketName, s3Exception.S3ErrorResponse.BucketName);
                    }
                    if (errorCode == StringTable.GetString644())
                    {
                        throw new TorbeRo.S3Client.Exceptions.InvalidObjectStateException(text);
                    }
                    if (errorCode == StringTable.GetString645())
                    {
                        throw new TorbeRo.Base.Exceptions.RequestTimeoutException(text, s3Exception);
                    }
                    if (errorCode == StringTable.GetString646())
                    {
                        throw new TorbeRo.S3Client.Exceptions.NoSuchLifecycleConfigurationException(text, s3Exception);
                    }
                    if (errorCode == StringTable.GetString647())
                    {
                        throw new TorbeRo.S3Client.Exceptions.NoSuchUploadException(text, s3Exception);
                    }
                }

                // Status mapping runs when no error document was parsed or its code matched none
                // of the checks above. Each listed status becomes its own exception, carrying
                // ex.Message with ex as the inner exception. The response is cast to
                // HttpWebResponse to read StatusCode.
                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    throw new TorbeRo.Base.Exceptions.BadRequestException(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    throw new TorbeRo.Base.Exceptions.SignatureException(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    // A 403 whose error code equals GetString648 first logs the canonical request
                    // that AuthorizeRequest stored in request.Credentials, then throws
                    // SignatureDoesNotMatchException. Any other 403 becomes Status403Exception,
                    // which GetBucketEndpoint rewraps with its own message.
                    if (s3Exception != null && s3Exception.S3ErrorResponse.ErrorCode == StringTable.GetString648())
                    {
                        LogFacade.Error3(request.Credentials.CanonicalRequest);
                        throw new TorbeRo.Base.Exceptions.SignatureDoesNotMatchException(ex);
                    }

                    throw new TorbeRo.Base.Exceptions.Status403Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    throw new TorbeRo.Base.Exceptions.Status404Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
                {
                    throw new TorbeRo.Base.Exceptions.Status407Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.Gone)
                {
                    throw new TorbeRo.Base.Exceptions.Status410Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.PreconditionFailed)
                {
                    throw new TorbeRo.Base.Exceptions.Status412Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new TorbeRo.Base.Exceptions.Status500Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.BadGateway)
                {
                    throw new TorbeRo.Base.Exceptions.Status502Exception(ex.Message, ex);
                }

                if (((System.Net.HttpWebResponse)ex.WebException.Response).StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    throw new TorbeRo.Base.Exceptions.Status503Exception(ex.Message, ex);
                }

                // Statuses without a branch, for example 409, rethrow whatever exception reached
                // this handler: the S3WebException or the original light exception.
                throw;
            }
        }
    }

    /// <summary>
    /// Writes a header value through one of two branches. The condition compares two constants, not
    /// anything from the request, so the branch taken is fixed. The first branch finds a non-public
    /// instance method of the header collection by name (StringTable.GetString83) through
    /// reflection and calls it with the GetString84 header name, the header TryGetServerTime reads.
    /// This goes around WebHeaderCollection's public indexer, which throws ArgumentException for
    /// restricted header names. The second branch uses the indexer under SigningHeader02.
    /// </summary>
    protected override void SetRestrictedHeader(System.Net.WebRequest request, string value)
    {
        if (string.Compare(S3Constants.SignatureHeaders.SigningHeader02, HeaderNames.HeaderKey19, System.StringComparison.OrdinalIgnoreCase) == 0)
        {
            System.Type type = request.Headers.GetType();
            System.Reflection.MethodInfo method = type.GetMethod(StringTable.GetString83(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            method.Invoke(request.Headers, new string[]
			{
				StringTable.GetString84(),
				value
			});
        }
        else
        {
            request.Headers[S3Constants.SignatureHeaders.SigningHeader02] = value;
        }
    }

    /// <summary>
    /// Signs one outgoing request. Credentials for the request's endpoint come from the storage's
    /// service provider and are cast to TemporaryCredentials. The string to sign, the signature and
    /// the Authorization value all use the same request date, ResourcePath and the GetString650
    /// service name. A change to any of these inputs must therefore reach all three calls alike.
    /// </summary>
    protected override void AuthorizeRequest(System.Net.WebRequest request, RequestBase requestInfo)
    {
        TemporaryCredentials credentials = (TemporaryCredentials)this.GetClientContext().GetServiceProvider().GetCredentials(((S3Request)requestInfo).Endpoint);
        if (((TorbeRo.Client.Options.Settings)this.GetClientContext().GetSettings()).SGSettings != null)
        {
            // When SGSettings is present, the session token header is added before
            // CreateSortedHeaders reads request.Headers, so it is among the signed headers. Adding
            // it after that call would leave it out of the signature.
            request.Headers[S3Constants.SignatureHeaders.SigningHeader19] = ((BaseCredentials)credentials).Token;
        }

        S3Request iSRequestS = (S3Request)requestInfo;
        CaseInsensitiveDictionary sortedHeaders = SigV4Signer.CreateSortedHeaders(request.Headers, ((System.Net.HttpWebRequest)request).Host);
        // The body hash is read from the request's own header table under the same key that every
        // upload method fills and that each request starts with (the empty body's hash).
        string canonicalRequest = SigV4Signer.BuildCanonicalRequest(sortedHeaders, iSRequestS.PathSegments, iSRequestS.GetMethod(), iSRequestS.Path, ((System.Net.HttpWebRequest)request).Host, requestInfo.GetHeaders()[StringTable.GetString649()], true);
        string stringToSign = SigV4Signer.BuildStringToSignPrefix(iSRequestS.GetDate(), iSRequestS.ResourcePath, canonicalRequest, StringTable.GetString650());
        string signature = SigV4Signer.ComputeSignature(credentials.SecretAccessKey, stringToSign, iSRequestS.GetDate(), iSRequestS.ResourcePath, StringTable.GetString650());
        string authorization = SigV4Signer.BuildAuthorizationHeader(sortedHeaders, signature, credentials.AccessKeyId, iSRequestS.GetDate(), iSRequestS.ResourcePath, StringTable.GetString650());

        // The four parts are stored on the request so that SendRequest can log CanonicalRequest
        // when a 403 reports the GetString648 error code.
        iSRequestS.Credentials = new AuthorizationParts(canonicalRequest, stringToSign, signature, authorization);
        // The Authorization header is written last, after CreateSortedHeaders built the signed
        // header list, so it is not itself one of the signed headers.
        request.Headers[HeaderNames.HeaderKey08] = authorization;
    }

    /// <summary>
    /// Turns a location-constraint string into a key of the storage's location table.
    /// GetBucketEndpoint uses it for every non-empty constraint, and a subclass can replace the
    /// mapping.
    /// </summary>
    protected virtual KeyBase ToBucketLocation(string locationConstraint)
    {
        return DatacenterMapper.ParseBucketLocation(locationConstraint);
    }

    /// <summary>
    /// Returns the Binding for a bucket, asking the service once through GetBucketLocation and
    /// caching the answer in the storage's name table. Names that fail the ValidDNS check, or that
    /// end with StringTable.GetString38, get null. Every operation here passes that null straight
    /// on to CreateRequest as the endpoint.
    /// </summary>
    protected internal Binding GetBucketEndpoint(string bucketName, CancelToken cancelToken)
    {
        if ((S3ClientBase.IsValidBucketName(bucketName, TorbeRo.S3Client.S3.BucketNaming.ValidDNS)) && (!bucketName.EndsWith(StringTable.GetString38())))
        {
            System.Collections.Generic.Dictionary<string, Binding> bucketLocationsAvailability = this.GetClientContext().GetProvidersByName();

            // The lock covers the lookup, the network call and the insert. Two threads asking for
            // the same new bucket therefore cause one location request and one Add; without it,
            // the second Add would throw on the duplicate key. While a location request is in
            // flight, every other lookup on this dictionary waits.
            lock (bucketLocationsAvailability)
            {
                if (bucketLocationsAvailability.ContainsKey(bucketName))
                {
                    return bucketLocationsAvailability[bucketName];
                }
                string locationConstraint;
                try
                {
                    // GetBucketLocation builds its request with a null endpoint and never calls
                    // GetBucketEndpoint. Calling it while holding the lock therefore cannot
                    // recurse back into this method.
                    locationConstraint = GetBucketLocation(bucketName, cancelToken);
                }
                catch (TorbeRo.Base.Exceptions.Status403Exception ex)
                {
                    // Missing permission to read a bucket's location is reported as a 403 carrying
                    // strNoGetBucketLocationPermissions, with the original as the inner exception.
                    // The operation that needed the endpoint fails before sending its own request,
                    // and nothing is cached.
                    throw new TorbeRo.Base.Exceptions.Status403Exception(TorbeRo.S3Client.Properties.Resources.strNoGetBucketLocationPermissions, ex);
                }
                Binding iBucketLocation;
                // An empty constraint maps to GetDefaultEndpoint. Any other value is keyed by
                // ToBucketLocation and looked up in the storage's location table.
                if (locationConstraint == string.Empty)
                {
                    iBucketLocation = this.GetDefaultEndpoint();
                }
                else
                {
                    iBucketLocation = this.GetClientContext().GetProvidersByLocation()[this.ToBucketLocation(locationConstraint)];
                }
                // The entry stays until RemoveBucketEndpoint drops it, so later operations on the
                // bucket skip the location request.
                bucketLocationsAvailability.Add(bucketName, iBucketLocation);
                return iBucketLocation;
            }
        }
        return null;
    }

    /// <summary>
    /// Drops a cached endpoint under the same lock, so the next GetBucketEndpoint call for that
    /// name asks the service again. A name that is not cached is ignored.
    /// </summary>
    protected void RemoveBucketEndpoint(string bucketName)
    {
        System.Collections.Generic.Dictionary<string, Binding> bucketLocationsAvailability = this.GetClientContext().GetProvidersByName();

        lock (bucketLocationsAvailability)
        {
            if (bucketLocationsAvailability.ContainsKey(bucketName))
            {
                bucketLocationsAvailability.Remove(bucketName);
            }
        }
    }

    /// <summary>
    /// Adds a value-less parameter. The builder gets the name with an empty value, and the signing
    /// list gets "name=", which is the form the single parameter of GetBucketLocation,
    /// GetAccessControl and the configuration getters takes. A null name throws
    /// ArgumentNullException.
    /// </summary>
    private static void AddQueryParameter(QueryBuilder queryBuilder, S3Request request, string name)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(StringTable.GetString651());
        }
        queryBuilder.Add(name, string.Empty);
        request.PathSegments.Add(name + '=');
    }

    /// <summary>
    /// The numeric overloads convert with Convert.ToString, so the value is never empty and the
    /// parameter is always sent. For example, maxUploads 1000 becomes the segment "name=1000".
    /// </summary>
    private static void AddQueryParameter(QueryBuilder queryBuilder, S3Request request, string name, int value)
    {
        S3RequestExecutor.AddQueryParameter(queryBuilder, request, name, System.Convert.ToString(value));
    }

    private static void AddQueryParameter(QueryBuilder queryBuilder, S3Request request, string name, long value)
    {
        S3RequestExecutor.AddQueryParameter(queryBuilder, request, name, System.Convert.ToString(value));
    }

    /// <summary>
    /// A null or empty value drops the parameter from both lists, which is how optional arguments
    /// such as prefix, marker or versionId disappear from a request. The builder receives the raw
    /// value and encodes it with the UrlEncode function it was given. The signing segment is
    /// encoded with SigV4Signer.UriEncode(value, true).
    /// </summary>
    private static void AddQueryParameter(QueryBuilder queryBuilder, S3Request request, string name, string value)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(StringTable.GetString651());
        }
        if (!string.IsNullOrEmpty(value))
        {
            queryBuilder.Add(name, value);
            request.PathSegments.Add(name + '=' + SigV4Signer.UriEncode(value, true));
        }
    }

    /// <summary>
    /// Lists one page of a bucket. Prefix, marker and delimiter are sent only when non-empty. The
    /// response is read by ListBucketResultParser from an XmlTextReader with DTDs ignored, and the
    /// nested using blocks dispose the reader, stream and response.
    /// </summary>
    internal TorbeRo.S3Client.Data.InternalListBucketResult ListObjects(string bucketName, string prefix, string marker, int maxKeys, string delimiter, CancelToken cancelState)
    {
        QueryBuilder queryBuilder = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString652(), prefix);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString653(), marker);
        // maxKeys is converted before the string overload sees it, so it is never empty and always
        // sent, even when it is 0.
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString654(), System.Convert.ToString(maxKeys));
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString655(), delimiter);
        // Segments are sorted once all parameters are in, because AuthorizeRequest builds the
        // canonical query from this list. Ordinal order compares character codes, so a segment
        // starting with "B" sorts before one starting with "a".
        iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
        iSRequestS.Query = queryBuilder.Build();

        LogFacade.InfoFormat2(StringTable.GetString656(), new object[]
		{
			bucketName,
			prefix,
			marker,
			maxKeys,
			delimiter
		});
        TorbeRo.S3Client.Data.InternalListBucketResult result;
        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.IO.Stream responseStream = response.GetResponseStream())
            {
                using (System.Xml.XmlTextReader xmlTextReader = new System.Xml.XmlTextReader(responseStream))
                {
                    xmlTextReader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                    TorbeRo.S3Client.Data.ListBucketResultParser listBucketResultParser = new TorbeRo.S3Client.Data.ListBucketResultParser();
                    result = listBucketResultParser.Parse(xmlTextReader);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The shared reader for response documents ignores DTDs and has no resolver, so no external
    /// entity is fetched. CheckCharacters is off, so characters outside the XML character range,
    /// for example in object keys, do not make the reader throw.
    /// </summary>
    private static System.Xml.XmlReader CreateXmlReader(System.IO.Stream stream)
    {
        System.Xml.XmlReaderSettings xmlReaderSettings = new System.Xml.XmlReaderSettings();
        xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
        xmlReaderSettings.XmlResolver = null;
        xmlReaderSettings.CheckCharacters = false;
        return System.Xml.XmlReader.Create(stream, xmlReaderSettings);
    }

    /// <summary>
    /// This service-level request has no bucket, key or endpoint. It goes to the host from
    /// NewRequest or the configured service point, with no query parameters and no hash header set
    /// here.
    /// </summary>
    internal BucketListing ListBuckets()
    {
        LogFacade.Info3(StringTable.GetString657());

        S3Request iSRequestS = this.CreateRequest((CancelToken)null);

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return BucketListing.Parse(reader);
            }
        }
    }

    /// <summary>
    /// Asks for a bucket's location constraint. The request is built with bucketName as both bucket
    /// and object key, a null endpoint and verb AllowedVerb1. The name-only LocationParam parameter
    /// selects the document, and StorageClient.ReadLocationConstraint returns the text that
    /// GetBucketEndpoint maps to an endpoint.
    /// </summary>
    internal string GetBucketLocation(string bucketName, CancelToken cancelToken)
    {
        S3Request iSRequestS = this.CreateRequest(bucketName, null, cancelToken, bucketName);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb1);
        LogFacade.InfoFormat5(StringTable.GetString658(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        // The request style is reset to the enum's default value, overriding whatever style the
        // new request was created with.
        iSRequestS.SetRequestStyle(default(TorbeRo.Base.HttpUtil.RequestStyle));
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.LocationParam);
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return StorageClient.ReadLocationConstraint(reader);
            }
        }
    }

    /// <summary>
    /// Uploads a whole object in one request with verb AllowedVerb3. The caller's headers plus the
    /// encryption headers become the request headers. content.Length is read first for the log
    /// line, so the stream must support Length.
    /// </summary>
    public void PutObject(string bucketName, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, System.IO.Stream content, bool option, CancelToken cancelState)
    {
        LogFacade.InfoFormat3(StringTable.GetString659(), bucketName, key, content.Length);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState, key);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3ClientBase.AddEncryptionHeaders(sseKey, ref headers, false);
        iSRequestS.SetHeaders(headers);
        iSRequestS.SetBody(content);

        // The hash is computed from the same stream that SetBody attached, after the header table
        // has been replaced, so it lands in the table that is sent.
        iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(content);

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Fetches object metadata with verb AllowedVerb4. It starts from a fresh header table holding
    /// only the encryption headers and adds the empty-payload hash, since no body is sent. It
    /// returns the response headers as a CaseInsensitiveDictionary.
    /// </summary>
    public CaseInsensitiveDictionary HeadObject(string bucketName, string key, string versionId, SseCustomerKey sseKey, CancelToken cancelToken)
    {
        LogFacade.InfoFormat3(StringTable.GetString660(), bucketName, key, versionId);
        CaseInsensitiveDictionary encryptionHeaders = new CaseInsensitiveDictionary(false);
        S3ClientBase.AddEncryptionHeaders(sseKey, ref encryptionHeaders, false);

        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.SetHeaders(encryptionHeaders);
        iSRequestS.GetHeaders()[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;

        string text = null;
        // Without a version, Query is set to null and PathSegments is left untouched. With one,
        // the query string comes from ToQueryString on a one-entry dictionary and the single
        // signing segment is built by hand, so the two must use the same QueryParam name.
        if (!string.IsNullOrEmpty(versionId))
        {
            CaseInsensitiveDictionary query = new CaseInsensitiveDictionary(true);
            query[S3ClientBase.ParameterNames.QueryParam] = versionId;
            text = ByteFormatter.ToQueryString(query);
            iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
            iSRequestS.PathSegments.Add(S3ClientBase.ParameterNames.QueryParam + '=' + SigV4Signer.UriEncode(versionId, true));
        }
        iSRequestS.Query = text;
        iSRequestS.SetMethod(FormatValidator.AllowedVerb4);

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            return CaseInsensitiveDictionary.FromNameValueCollection(response.GetResponse().Headers);
        }
    }

    /// <summary>
    /// Reads the access list selected by the name-only ObjectKeyParam parameter for the bucket or
    /// key. The XML is parsed with StorageClient.MapAclGrant converting each grant.
    /// </summary>
    public PrincipalGroups GetAccessControl(S3SignedClient client, string bucketName, string key, CancelToken cancelToken)
    {
        LogFacade.InfoFormat4(StringTable.GetString661(), bucketName, key);

        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);

        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ObjectKeyParam);
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                PrincipalGroups accessControlList = StorageClient.ParseAcl(reader, new System.Converter<string, string>(StorageClient.MapAclGrant));
                // The parsed list is applied to the caller's client before it is returned, so the
                // client is updated even if the caller ignores the result.
                client.ApplyAcl(accessControlList);
                return accessControlList;
            }
        }
    }

    /// <summary>
    /// Starts a multipart upload with verb AllowedVerb5 and the name-only MultipartParam parameter.
    /// No body is sent, so the hash header is the empty-payload hash. The result is parsed from the
    /// GetString54 namespace.
    /// </summary>
    public TorbeRo.S3Client.Data.InitiateMultipartUploadResult InitiateMultipartUpload(string bucketName, string key, SseCustomerKey sseKey, CaseInsensitiveDictionary headers, CancelToken cancelToken)
    {
        LogFacade.InfoFormat4(StringTable.GetString662(), bucketName, key);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb5);
        S3ClientBase.AddEncryptionHeaders(sseKey, ref headers, false);
        // headers may still be null here, because the caller may pass none. In either branch a new
        // dictionary is created, and the content type and hash below go into it.
        if (headers == null)
        {
            headers = new CaseInsensitiveDictionary(false);
        }
        else
        {
            headers = new CaseInsensitiveDictionary(headers, false);
        }
        // The content type is derived from the key by MimeLookup.FindContentType. The assignment
        // overwrites any value the caller put under HeaderKey18.
        headers[HeaderNames.HeaderKey18] = MimeLookup.FindContentType(key);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.MultipartParam);
        iSRequestS.Query = queryBuilder.Build();
        headers[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;
        iSRequestS.SetHeaders(headers);

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            return TorbeRo.Base.HttpUtil.XmlResponseParser<TorbeRo.S3Client.Data.InitiateMultipartUploadResult>.Parse(response.GetResponseStream(), StringTable.GetString54(), null);
        }
    }

    /// <summary>
    /// Uploads one part with verb AllowedVerb3. partNumber, converted to text and always sent, and
    /// uploadId, dropped when empty, become query parameters, sorted into the order they are added.
    /// partSize is only logged, both formatted and raw; the bytes hashed and sent come from
    /// content. The response headers are returned as a CaseInsensitiveDictionary.
    /// </summary>
    public CaseInsensitiveDictionary UploadPart(string bucketName, string key, SseCustomerKey sseKey, string uploadId, long partNumber, long partSize, System.IO.Stream content, CaseInsensitiveDictionary headers, CancelToken cancelToken)
    {
        LogFacade.InfoFormat2(StringTable.GetString663(), new object[]
		{
			bucketName,
			key,
			uploadId,
			partNumber,
			ByteFormatter.FormatSize(partSize),
			partSize
		});
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3ClientBase.AddEncryptionHeaders(sseKey, ref headers, false);
        iSRequestS.SetHeaders(headers);
        iSRequestS.SetBody(content);

        QueryBuilder queryBuilder = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString113(), System.Convert.ToString(partNumber));
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString89(), uploadId);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(content);
        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            return CaseInsensitiveDictionary.FromNameValueCollection(response.GetResponse().Headers);
        }
    }

    /// <summary>
    /// Finishes a multipart upload. uploadId is checked before any network call, so a null or empty
    /// id throws ArgumentNullException without even resolving the endpoint.
    /// </summary>
    public TorbeRo.S3Client.Data.CompleteMultipartUploadResult CompleteMultipartUpload(string bucketName, string key, string uploadId, System.Collections.Generic.List<TorbeRo.S3Client.Data.UploadPart> parts, CancelToken cancelState)
    {
        if (string.IsNullOrEmpty(uploadId))
        {
            throw new System.ArgumentNullException(StringTable.GetString89());
        }

        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState, key);

        iSRequestS.SetMethod(FormatValidator.AllowedVerb5);
        QueryBuilder queryBuilder = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString89(), uploadId);
        iSRequestS.Query = queryBuilder.Build();

        TorbeRo.S3Client.Data.CompleteMultipartUpload completeMultipartUpload = new TorbeRo.S3Client.Data.CompleteMultipartUpload();
        completeMultipartUpload.PartList = parts;
        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TorbeRo.S3Client.Data.CompleteMultipartUpload));
        // The part list is serialized into a memory stream and rewound to 0, so both SetBody and
        // the hash start at the first byte. The length header is taken from the finished stream.
        // The using keeps the stream open until SendRequest has returned.
        using (System.IO.Stream stream = new System.IO.MemoryStream())
        {
            xmlSerializer.Serialize(stream, completeMultipartUpload);
            stream.Position = 0L;
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey13] = System.Convert.ToString(stream.Length);
            iSRequestS.SetBody(stream);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
            {
                return TorbeRo.Base.HttpUtil.XmlResponseParser<TorbeRo.S3Client.Data.CompleteMultipartUploadResult>.Parse(response.GetResponseStream(), StringTable.GetString54(), null);
            }
        }
    }

    /// <summary>
    /// Lists the uploaded parts of one upload. uploadId is dropped when empty, maxParts is always
    /// sent, and partNumberMarker is sent only when non-empty. Segments are sorted before the query
    /// is built.
    /// </summary>
    public TorbeRo.S3Client.Data.ListPartsResult ListParts(string bucketName, string key, string uploadId, long maxParts, string partNumberMarker, CancelToken cancelState)
    {
        LogFacade.InfoFormat2(StringTable.GetString664(), new object[]
		{
			bucketName,
			key,
			uploadId,
			maxParts,
			partNumberMarker
		});
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState, key);
        QueryBuilder queryBuilder = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString89(), uploadId);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString90(), System.Convert.ToString(maxParts));
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString91(), partNumberMarker);
        iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            return TorbeRo.Base.HttpUtil.XmlResponseParser<TorbeRo.S3Client.Data.ListPartsResult>.Parse(response.GetResponseStream(), StringTable.GetString54(), null);
        }
    }

    /// <summary>
    /// Sends verb AllowedVerb2, the same verb used by DeleteBucket, AbortMultipartUpload and the
    /// Delete* configuration methods, to the bucket or key. The QueryParam parameter is added only
    /// when versionId is non-empty.
    /// </summary>
    public void SetBucketAcl(string bucketName, string key, string versionId, string mfaSerial, string mfaToken, CancelToken cancelToken)
    {
        LogFacade.InfoFormat2(StringTable.GetString665(), new object[]
		{
			bucketName,
			key,
			versionId,
			mfaSerial
		});
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.QueryParam, versionId);
        iSRequestS.Query = queryBuilder.Build();

        // Only when both MFA serial and token are non-empty is the header table replaced by one
        // holding the MFA header, formatted with GetString44, plus the empty-payload hash.
        // Otherwise the request keeps the headers CreateRequest gave it.
        if (!string.IsNullOrEmpty(mfaSerial) && !string.IsNullOrEmpty(mfaToken))
        {
            CaseInsensitiveDictionary mfaHeaders = new CaseInsensitiveDictionary(false);
            mfaHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(StringTable.GetString44(), mfaSerial, mfaToken);
            iSRequestS.SetHeaders(mfaHeaders);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;
        }

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Deletes several objects in one request with verb AllowedVerb5 and the name-only XmlBodyParam
    /// parameter. The objects are wrapped in a MultiDeleteRequest with the quiet flag, serialized
    /// to XML, and the result document is parsed from the GetString54 namespace.
    /// </summary>
    public TorbeRo.S3Client.Data.MultiDeleteResult DeleteObjects(string bucketName, System.Collections.Generic.IList<TorbeRo.S3Client.Data.MultiDeleteObject> objects, string mfaSerial, string mfaToken, bool quiet, CancelToken cancelState)
    {
        LogFacade.InfoFormat3(StringTable.GetString666(), bucketName, objects.Count, mfaSerial);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb5);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.XmlBodyParam);
        iSRequestS.Query = queryBuilder.Build();

        if (!string.IsNullOrEmpty(mfaSerial) && !string.IsNullOrEmpty(mfaToken))
        {
            CaseInsensitiveDictionary mfaHeaders = new CaseInsensitiveDictionary(false);
            mfaHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(StringTable.GetString44(), mfaSerial, mfaToken);
            iSRequestS.SetHeaders(mfaHeaders);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;
        }

        TorbeRo.S3Client.Data.MultiDeleteRequest multiDeleteRequest = new TorbeRo.S3Client.Data.MultiDeleteRequest();
        multiDeleteRequest.Quiet = quiet;
        multiDeleteRequest.ObjectList = new System.Collections.Generic.List<TorbeRo.S3Client.Data.MultiDeleteObject>(objects);

        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            // The root element is renamed to GetString53, and GetString54 is declared as the
            // default namespace with an empty prefix. The UTF8Encoding(false) writer emits no
            // byte-order mark, so the body starts directly with the XML.
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TorbeRo.S3Client.Data.MultiDeleteRequest), new System.Xml.Serialization.XmlRootAttribute(StringTable.GetString53()));
            using (System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(memoryStream, new System.Text.UTF8Encoding(false)))
            {
                System.Xml.Serialization.XmlSerializerNamespaces xmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                xmlSerializerNamespaces.Add(string.Empty, StringTable.GetString54());
                xmlSerializer.Serialize(xmlWriter, multiDeleteRequest, xmlSerializerNamespaces);
                memoryStream.Position = 0L;
                iSRequestS.GetHeaders()[HeaderNames.HeaderKey13] = System.Convert.ToString(memoryStream.Length);
                // The MD5 and SHA-256 helpers each read the stream, so it is rewound to 0 before
                // each. The SHA-256 hash is taken after the MD5 header is set, and SetBody then
                // attaches the stream after the hash was taken.
                iSRequestS.GetHeaders()[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(memoryStream));
                memoryStream.Position = 0L;
                iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(memoryStream);

                iSRequestS.SetBody(memoryStream);
                using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
                {
                    return TorbeRo.Base.HttpUtil.XmlResponseParser<TorbeRo.S3Client.Data.MultiDeleteResult>.Parse(response.GetResponseStream(), StringTable.GetString54(), null);
                }
            }
        }
    }

    /// <summary>
    /// Starts a download and returns the open response stream together with the response headers
    /// and status. versionId is sent only when non-empty. The caller owns the returned stream and
    /// must close it; the response wrapper is not disposed here.
    /// </summary>
    internal System.IO.Stream GetObject(string bucketName, string key, string versionId, SseCustomerKey sseKey, ByteRange range, out CaseInsensitiveDictionary responseHeaders, out HttpStatusInfo status, CancelToken cancelState)
    {
        LogFacade.InfoFormat2(StringTable.GetString667(), new object[]
		{
			bucketName,
			key,
			versionId,
			range
		});
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState, key);
        QueryBuilder queryBuilder = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.QueryParam, versionId);
        iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
        iSRequestS.Query = queryBuilder.Build();

        CaseInsensitiveDictionary encryptionHeaders = null;
        S3ClientBase.AddEncryptionHeaders(sseKey, ref encryptionHeaders, false);
        if (encryptionHeaders != null)
        {
            iSRequestS.SetHeaders(encryptionHeaders);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;
        }

        // A Range header is added only when a range is given, with its text from
        // ChunkRange.ToHeaderValue.
        if (range != null)
        {
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey36] = range.ToHeaderValue();
        }

        // Any exception while reading the headers or status closes the response stream before
        // rethrowing, so a failed call leaves nothing open for the caller to clean up.
        HttpResponseWrapper response = this.SendRequest(iSRequestS);
        try
        {
            responseHeaders = CaseInsensitiveDictionary.FromNameValueCollection(response.GetResponse().Headers);
            status = new HttpStatusInfo((int)((System.Net.HttpWebResponse)response.GetResponse()).StatusCode, string.Empty);
            return response.GetResponseStream();
        }
        catch
        {
            if (response.GetResponseStream() != null)
            {
                response.GetResponseStream().Close();
            }
            throw;
        }
    }

    /// <summary>
    /// Asks for the document selected by the name-only GetString46 parameter and returns the bool
    /// that S3DataBucket.ParseRequestPay reads from it.
    /// </summary>
    public bool HasRequestPayment(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString668(), bucketName);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);

        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString46());
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return TorbeRo.S3Client.Data.S3DataBucket.ParseRequestPay(reader);
            }
        }
    }

    /// <summary>
    /// Deletes a bucket with verb AllowedVerb2. It resolves the endpoint first, which can itself
    /// cost a location request.
    /// </summary>
    public void DeleteBucket(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString669(), bucketName);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);

        using (this.SendRequest(iSRequestS))
        {
        }

        // The cache entry is removed only after the send succeeded. If SendRequest throws, control
        // never gets here and the cached endpoint stays.
        this.RemoveBucketEndpoint(bucketName);
    }

    /// <summary>
    /// The default endpoint is the location-table entry for a LocationResult built from
    /// BucketLocation's default value. GetBucketEndpoint uses it for empty constraints, and
    /// GeneratePresignedUrl for its region when no endpoint was found.
    /// </summary>
    protected virtual Binding GetDefaultEndpoint()
    {
        return this.GetClientContext().GetProvidersByLocation()[new LocationResult(default(TorbeRo.Client.IO.BucketLocation))];
    }

    /// <summary>
    /// Creates a bucket with verb AllowedVerb3. For Datacenter.US no body is sent and no hash is
    /// set here. For any other datacenter, the body is GetString50 formatted with
    /// DatacenterMapper.GetRegionName, and its hash is taken from GetBody().
    /// </summary>
    public void CreateBucket(string bucketName, TorbeRo.S3Client.S3.Datacenter datacenter, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString670(), bucketName);
        string text = null;
        if (datacenter != TorbeRo.S3Client.S3.Datacenter.US)
        {
            text = string.Format(StringTable.GetString50(), DatacenterMapper.GetRegionName(datacenter));
        }

        // The endpoint is null rather than the result of GetBucketEndpoint. GetBucketEndpoint
        // would ask the service for the location of the bucket being created and cache that
        // answer.
        S3Request iSRequestS = this.CreateRequest(bucketName, null, cancelToken);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        if (text != null)
        {
            iSRequestS.SetBody(ByteFormatter.ToStream(text));
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(iSRequestS.GetBody());
        }

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Lists object versions. The name-only GetString108 parameter is always sent, maxKeys is
    /// always sent through the int overload, and prefix, keyMarker, versionIdMarker and delimiter
    /// are sent only when non-empty. The segments are sorted, and ListVersionsResultParser reads
    /// the response stream directly.
    /// </summary>
    internal TorbeRo.S3Client.Data.InternalListVersionsResult ListVersions(string bucketName, string prefix, string keyMarker, string versionIdMarker, int maxKeys, string delimiter, CancelToken cancelState)
    {
        LogFacade.InfoFormat2(StringTable.GetString671(), new object[]
		{
			bucketName,
			prefix,
			keyMarker,
			maxKeys,
			delimiter
		});
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString108());
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString652(), prefix);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString93(), keyMarker);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString672(), versionIdMarker);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString654(), maxKeys);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString655(), delimiter);
        iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            TorbeRo.S3Client.Data.ListVersionsResultParser listVersionsResultParser = new TorbeRo.S3Client.Data.ListVersionsResultParser();
            return listVersionsResultParser.Parse(response.GetResponseStream());
        }
    }

    /// <summary>
    /// Sends content with verb AllowedVerb3 under the name-only ObjectKeyParam parameter, the same
    /// parameter GetAccessControl reads, addressed to the bucket and key. The body hash is computed
    /// from content after SetBody.
    /// </summary>
    public void PutBucketPolicy(string bucketName, string key, System.IO.Stream content, CancelToken cancelToken)
    {
        LogFacade.InfoFormat4(StringTable.GetString673(), bucketName, key);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ObjectKeyParam);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        iSRequestS.SetBody(content);

        iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(content);

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Copies an object server-side with verb AllowedVerb3 and no body, so the hash header is the
    /// empty-payload hash. The source location, metadata directive and both sets of encryption
    /// headers all travel as headers. The response document is parsed into LastModified and ETag.
    /// </summary>
    public CopyResult CopyObject(string sourceBucketName, string sourceKey, string sourceVersionId, SseCustomerKey sourceSseKey, string bucketName, string key, SseCustomerKey sseKey, TorbeRo.S3Client.S3.MetadataDirective metadataDirective, CaseInsensitiveDictionary headers, CancelToken cancelState)
    {
        LogFacade.InfoFormat2(StringTable.GetString674(), new object[]
		{
			sourceBucketName,
			sourceKey,
			sourceVersionId,
			bucketName,
			key
		});
        // The copy headers are built in a new dictionary, created from the caller's headers or
        // from an empty one when none are given.
        CaseInsensitiveDictionary copyHeaders = new CaseInsensitiveDictionary(headers ?? new CaseInsensitiveDictionary(false), false);
        // The source header is GetString4, the encoded bucket, GetString4 again, then the encoded
        // key. When sourceVersionId is non-empty, GetString55 plus the raw version id is appended.
        // The metadata directive is the enum member's name upper-cased.
        copyHeaders[S3Constants.SignatureHeaders.SigningHeader04] = StringTable.GetString4() + ByteFormatter.UrlEncode(sourceBucketName) + StringTable.GetString4() + ByteFormatter.UrlEncode(sourceKey);
        copyHeaders[S3Constants.SignatureHeaders.SigningHeader05] = metadataDirective.ToString().ToUpper();
        if (!string.IsNullOrEmpty(sourceVersionId))
        {
            copyHeaders[S3Constants.SignatureHeaders.SigningHeader04] = copyHeaders[S3Constants.SignatureHeaders.SigningHeader04] + StringTable.GetString55() + sourceVersionId;
        }

        // Source encryption headers are added with the flag true, then destination headers with
        // false. Both go into copyHeaders through ref, so the dictionary passed to SetHeaders is
        // whatever AddEncryptionHeaders left there.
        S3ClientBase.AddEncryptionHeaders(sourceSseKey, ref copyHeaders, true);
        S3ClientBase.AddEncryptionHeaders(sseKey, ref copyHeaders, false);
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelState), cancelState, key);
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        iSRequestS.SetHeaders(copyHeaders);
        iSRequestS.GetHeaders()[StringTable.GetString649()] = SigV4Signer.EmptyPayloadHash;
        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                TorbeRo.S3Client.Data.InternalCopyObjectResult internalCopyObjectResult = TorbeRo.S3Client.Data.InternalCopyObjectResult.Parse(reader);
                // The response document is checked separately from the HTTP status. An error
                // document in a response that SendRequest did not reject becomes a plain
                // System.Exception with that document's message.
                if (internalCopyObjectResult.IsError)
                {
                    throw new System.Exception(internalCopyObjectResult.ErrorMessage);
                }
                return new CopyResult(internalCopyObjectResult.LastModified, internalCopyObjectResult.ETag);
            }
        }
    }

    /// <summary>
    /// Reads versioning state with the name-only ParameterNames.GetMethod parameter and parses it
    /// with BucketVersioningInfo.FromXmlReader. Errors go up from SendRequest unchanged.
    /// </summary>
    internal TorbeRo.S3Client.Data.BucketVersioningInfo GetBucketVersioning(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString675(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.GetMethod);
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader xmlReader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return TorbeRo.S3Client.Data.BucketVersioningInfo.FromXmlReader(xmlReader);
            }
        }
    }

    /// <summary>
    /// Writes versioning state with verb AllowedVerb3, sending the XML from
    /// BucketVersioningInfo(enabled, mfaDelete).ToXmlStream under the same GetMethod parameter that
    /// GetBucketVersioning uses. The stream is disposed after the send.
    /// </summary>
    internal void SetBucketVersioning(string bucketName, bool enabled, bool mfaDelete, string mfaSerial, string mfaToken, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString676(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.GetMethod);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        TorbeRo.S3Client.Data.BucketVersioningInfo bucketVersioningInfo = new TorbeRo.S3Client.Data.BucketVersioningInfo(enabled, mfaDelete);
        using (System.IO.Stream stream = bucketVersioningInfo.ToXmlStream())
        {
            // When both MFA values are present, the header table is replaced by one holding only
            // the MFA header, so the hash below is written into that table. Without them, the
            // request keeps the table CreateRequest gave it.
            if (!string.IsNullOrEmpty(mfaSerial) && !string.IsNullOrEmpty(mfaToken))
            {
                CaseInsensitiveDictionary mfaHeaders = new CaseInsensitiveDictionary(false);
                mfaHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(StringTable.GetString44(), mfaSerial, mfaToken);
                iSRequestS.SetHeaders(mfaHeaders);
            }
            iSRequestS.SetBody(stream);

            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
    }

    /// <summary>
    /// A NoSuchLifecycleConfigurationException, which SendRequest raises for the GetString646 error
    /// code, is turned into an empty LifecycleConfiguration, so callers see "no rules" rather than
    /// an error. Other failures propagate. The response is closed in finally on both paths.
    /// </summary>
    public TorbeRo.S3Client.Data.LifecycleConfiguration GetLifecycleConfiguration(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString677(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.LifecycleParam);
        iSRequestS.Query = queryBuilder.Build();
        HttpResponseWrapper response = null;
        TorbeRo.S3Client.Data.LifecycleConfiguration result;
        try
        {
            response = this.SendRequest(iSRequestS);
            result = TorbeRo.S3Client.Data.LifecycleConfiguration.Load(response.GetResponseStream());
        }
        catch (TorbeRo.S3Client.Exceptions.NoSuchLifecycleConfigurationException)
        {
            result = new TorbeRo.S3Client.Data.LifecycleConfiguration();
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Validates the configuration before any request is built. bucketName and configuration must
    /// be non-null, and there must be at least one rule. Each rule needs at least one of
    /// Expiration, Transition, NoncurrentVersionExpiration or NoncurrentVersionTransition, and a
    /// non-null Prefix. An empty prefix passes.
    /// </summary>
    public void SetLifecycleConfiguration(string bucketName, TorbeRo.S3Client.Data.LifecycleConfiguration configuration, CancelToken cancelToken)
    {
        if (bucketName == null)
        {
            throw new System.ArgumentNullException(StringTable.GetString95());
        }

        if (configuration == null)
        {
            throw new System.ArgumentNullException(StringTable.GetString97());
        }

        if (configuration.Rules == null || configuration.Rules.Count == 0)
        {
            throw new System.ArgumentException(StringTable.GetString98(), StringTable.GetString97());
        }

        // The first failing rule throws ArgumentException naming the configuration parameter. A
        // rule with only a Transition and Prefix "" passes, while a rule with Expiration but a
        // null Prefix is rejected.
        foreach (TorbeRo.S3Client.Data.LifecycleRule current in configuration.Rules)
        {
            if (current.Expiration == null && current.Transition == null && current.NoncurrentVersionExpiration == null && current.NoncurrentVersionTransition == null)
            {
                throw new System.ArgumentException(StringTable.GetString99(), StringTable.GetString97());
            }

            if (current.Prefix == null)
            {
                throw new System.ArgumentException(StringTable.GetString100(), StringTable.GetString97());
            }
        }

        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TorbeRo.S3Client.Data.LifecycleConfiguration));
        using (System.IO.Stream stream = new System.IO.MemoryStream())
        {
            xmlSerializer.Serialize(stream, configuration);
            stream.Position = 0L;
            // The MD5 is taken from the serialized bytes and the stream is rewound. Length and MD5
            // go into a new header table that SetHeaders installs, and the SHA-256 hash is then
            // added to that same table.
            string value = System.Convert.ToBase64String(ByteFormatter.ComputeMd5(stream));
            stream.Position = 0L;
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers[HeaderNames.HeaderKey13] = System.Convert.ToString(stream.Length);
            headers[HeaderNames.HeaderKey16] = value;
            QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
            S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
            iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
            S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.LifecycleParam);
            iSRequestS.Query = queryBuilder.Build();
            iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
            iSRequestS.SetBody(stream);
            iSRequestS.SetHeaders(headers);

            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
    }

    /// <summary>
    /// Lists in-progress multipart uploads. MultipartParam and maxUploads are always sent, while
    /// keyMarker and uploadIdMarker are sent only when non-empty. Segments are sorted, and the
    /// result is parsed from the GetString54 namespace.
    /// </summary>
    public TorbeRo.S3Client.Data.ListMultipartUploadsResult ListMultipartUploads(string bucketName, long maxUploads, string keyMarker, string uploadIdMarker, CancelToken cancelToken)
    {
        LogFacade.InfoFormat2(StringTable.GetString678(), new object[]
		{
			bucketName,
			maxUploads,
			keyMarker,
			uploadIdMarker
		});
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.MultipartParam);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString92(), maxUploads);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString93(), keyMarker);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString94(), uploadIdMarker);
        iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            return TorbeRo.Base.HttpUtil.XmlResponseParser<TorbeRo.S3Client.Data.ListMultipartUploadsResult>.Parse(response.GetResponseStream(), StringTable.GetString54(), null);
        }
    }

    /// <summary>
    /// Aborts a multipart upload with verb AllowedVerb2 and the uploadId parameter, which is
    /// dropped when the id is empty.
    /// </summary>
    public void AbortMultipartUpload(string bucketName, string key, string uploadId, CancelToken cancelToken)
    {
        LogFacade.InfoFormat3(StringTable.GetString679(), bucketName, key, uploadId);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString89(), uploadId);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);

        try
        {
            using (this.SendRequest(iSRequestS))
            {
            }
        }
        catch (TorbeRo.S3Client.Exceptions.NoSuchUploadException)
        {
            // A NoSuchUploadException, which SendRequest raises for the GetString647 error code,
            // is logged as a warning and swallowed, so aborting an upload that no longer exists
            // completes without error. Other failures propagate.
            LogFacade.WarnFormat5(StringTable.GetString680(), uploadId);
        }
    }

    /// <summary>
    /// Asks for an object to be restored for the given number of days. It sends a RestoreRequest
    /// serialized to a memory stream, with verb AllowedVerb5, the name-only UploadParam parameter
    /// and, when non-empty, versionId.
    /// </summary>
    public void RestoreObject(string bucketName, string key, string versionId, int days, long size, CancelToken cancelToken)
    {
        LogFacade.InfoFormat3(StringTable.GetString681(), bucketName, key, versionId);
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            TorbeRo.S3Client.Data.RestoreRequest restoreRequest = new TorbeRo.S3Client.Data.RestoreRequest();
            restoreRequest.Days = days;
            restoreRequest.ToStream(memoryStream);
            memoryStream.Position = 0L;
            QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
            S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);
            iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
            S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.UploadParam);
            if (!string.IsNullOrEmpty(versionId))
            {
                S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.QueryParam, versionId);
            }

            iSRequestS.PathSegments.Sort(new System.Comparison<string>(string.CompareOrdinal));
            iSRequestS.Query = queryBuilder.Build();
            iSRequestS.SetMethod(FormatValidator.AllowedVerb5);
            // The MD5 is read from the stream positioned at 0 after serialization. The stream is
            // then rewound again before the SHA-256 helper reads it, because each helper consumes
            // the stream.
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(memoryStream));
            iSRequestS.SetBody(memoryStream);
            memoryStream.Position = 0L;
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(memoryStream);

            try
            {
                using (this.SendRequest(iSRequestS))
                {
                }
            }
            catch (TorbeRo.S3Client.Exceptions.InvalidObjectStateException)
            {
                // An InvalidObjectStateException, which SendRequest raises for the GetString644
                // error code, is logged with the key as a warning and swallowed. Other failures
                // propagate.
                LogFacade.WarnFormat5(StringTable.GetString682(), key);
            }
        }
    }

    /// <summary>
    /// Returns LoggingConfig.Parse of the document selected by the name-only
    /// ParameterNames.DeleteParam parameter. Unlike the CORS, policy and website getters, it does
    /// not catch Status404Exception, so a 404 propagates.
    /// </summary>
    internal LoggingConfig GetBucketLogging(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString683(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.DeleteParam);
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return LoggingConfig.Parse(reader);
            }
        }
    }

    /// <summary>
    /// The body is GetString49 formatted with GetString47 when isPublic is true and GetString48
    /// otherwise. It is sent with ContentTypeParam and verb AllowedVerb3, and its hash is taken
    /// from GetBody() after SetBody.
    /// </summary>
    public void SetBucketPublicAccess(string bucketName, bool isPublic, CancelToken cancelToken)
    {
        LogFacade.InfoFormat4(StringTable.GetString684(), bucketName, isPublic);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ContentTypeParam);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        string value = isPublic ? StringTable.GetString47() : StringTable.GetString48();
        string text = string.Format(StringTable.GetString49(), value);
        iSRequestS.SetBody(ByteFormatter.ToStream(text));
        iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(iSRequestS.GetBody());

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Returns the response text for the ServiceParam document. A 404, mapped by SendRequest to
    /// Status404Exception, returns an empty string instead of throwing.
    /// </summary>
    public string GetBucketPolicy(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString685(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ServiceParam);
        iSRequestS.Query = queryBuilder.Build();

        try
        {
            using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
            {
                return response.ReadResponseText();
            }
        }
        catch (TorbeRo.Base.Exceptions.Status404Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Sends the policy text as UTF-8 bytes under ServiceParam with verb AllowedVerb3. A null
    /// policy throws ArgumentNullException from Encoding.GetBytes before any request is sent.
    /// </summary>
    public void PutBucketPolicyText(string bucketName, string policy, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString686(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ServiceParam);
        iSRequestS.Query = queryBuilder.Build();

        // The stream is created before the try and disposed in finally, so it is released whether
        // or not the send succeeds.
        System.IO.Stream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(policy));
        try
        {
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey13] = System.Convert.ToString(stream.Length);
            iSRequestS.SetBody(stream);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public void DeleteBucketPolicy(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString687(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.ServiceParam);
        iSRequestS.Query = queryBuilder.Build();

        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Reads the document selected by CorsRulesParam into a Tagging object. A 404 returns an empty
    /// Tagging rather than null, unlike GetWebsiteConfiguration.
    /// </summary>
    public Tagging GetBucketCors(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString688(), bucketName);

        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsRulesParam);
        iSRequestS.Query = queryBuilder.Build();

        try
        {
            using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
            {
                return Tagging.Deserialize(response.GetResponseStream());
            }
        }
        catch (TorbeRo.Base.Exceptions.Status404Exception)
        {
            return new Tagging();
        }
    }

    /// <summary>
    /// The Tagging object serializes itself into a StringBuilder through an XmlTextWriter. The
    /// using blocks close the writer before the text is turned into the body stream. The body is
    /// sent under CorsRulesParam with verb AllowedVerb3.
    /// </summary>
    public void SetBucketCors(string bucketName, Tagging cors, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString689(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsRulesParam);
        iSRequestS.Query = queryBuilder.Build();

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        using (System.IO.StringWriter stringWriter = new System.IO.StringWriter(stringBuilder))
        {
            using (System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(stringWriter))
            {
                cors.Serialize(xmlWriter);
            }
        }

        using (System.IO.Stream stream = ByteFormatter.ToStream(stringBuilder.ToString()))
        {
            iSRequestS.SetBody(stream);
            // The MD5 is computed after SetBody and the stream is rewound before the SHA-256 hash.
            // Both helpers read the same stream that is then sent.
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(stream));
            stream.Position = 0L;
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
    }

    /// <summary>
    /// Parses the configuration selected by the name-only TaggingParam parameter through
    /// RRSNotificationParser. Errors, including a 404, go up from SendRequest.
    /// </summary>
    public TorbeRo.S3Client.Data.RRSNotification GetRrsNotification(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString690(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.TaggingParam);
        iSRequestS.Query = queryBuilder.Build();

        using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
        {
            using (System.Xml.XmlReader reader = S3RequestExecutor.CreateXmlReader(response.GetResponseStream()))
            {
                return TorbeRo.S3Client.Data.RRSNotificationParser.Parse(reader);
            }
        }
    }

    /// <summary>
    /// The body comes from RRSNotificationParser.GetStream. Its Length is written to the length
    /// header before SetBody, and the stream is disposed once the send returns.
    /// </summary>
    public void SetRrsNotification(string bucketName, TorbeRo.S3Client.Data.RRSNotification notification, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString691(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.TaggingParam);
        iSRequestS.Query = queryBuilder.Build();

        using (System.IO.Stream stream = TorbeRo.S3Client.Data.RRSNotificationParser.GetStream(notification))
        {
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey13] = System.Convert.ToString(stream.Length);
            iSRequestS.SetBody(stream);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
    }

    /// <summary>
    /// Deserializes the CorsParam document with an XmlSerializer for WebsiteConfiguration in the
    /// GetString54 namespace.
    /// </summary>
    public TorbeRo.S3Client.Data.WebsiteConfiguration GetWebsiteConfiguration(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString692(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsParam);
        iSRequestS.Query = queryBuilder.Build();

        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TorbeRo.S3Client.Data.WebsiteConfiguration), StringTable.GetString54());
        TorbeRo.S3Client.Data.WebsiteConfiguration result;
        try
        {
            using (HttpResponseWrapper response = this.SendRequest(iSRequestS))
            {
                TorbeRo.S3Client.Data.WebsiteConfiguration websiteConfiguration = (TorbeRo.S3Client.Data.WebsiteConfiguration)xmlSerializer.Deserialize(response.GetResponseStream());
                result = websiteConfiguration;
            }
        }
        catch (TorbeRo.Base.Exceptions.Status404Exception)
        {
            // A 404 yields null, so callers must check for null here, whereas GetBucketCors
            // returns an empty object.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// The log line tolerates a null configuration or missing documents by logging empty strings.
    /// The XML is then serialized with the same type and namespace that GetWebsiteConfiguration
    /// reads, and is sent under CorsParam with verb AllowedVerb3.
    /// </summary>
    public void SetWebsiteConfiguration(string bucketName, TorbeRo.S3Client.Data.WebsiteConfiguration configuration, CancelToken cancelToken)
    {
        LogFacade.InfoFormat3(StringTable.GetString693(),
			bucketName,
			(configuration == null || configuration.IndexDocument == null) ? string.Empty : configuration.IndexDocument.Suffix,
			(configuration == null || configuration.ErrorDocument == null) ? string.Empty : configuration.ErrorDocument.Key);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb3);
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsParam);
        iSRequestS.Query = queryBuilder.Build();
        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TorbeRo.S3Client.Data.WebsiteConfiguration), StringTable.GetString54());
        using (System.IO.Stream stream = new System.IO.MemoryStream())
        {
            xmlSerializer.Serialize(stream, configuration);
            stream.Position = 0L;
            iSRequestS.GetHeaders()[HeaderNames.HeaderKey13] = System.Convert.ToString(stream.Length);
            iSRequestS.SetBody(stream);
            iSRequestS.GetHeaders()[StringTable.GetString649()] = ByteFormatter.ComputeSha256Hex(stream);

            using (this.SendRequest(iSRequestS))
            {
            }
        }
    }

    /// <summary>
    /// Uses the same CorsRulesParam parameter as GetBucketCors and SetBucketCors, with verb
    /// AllowedVerb2.
    /// </summary>
    public void DeleteBucketCors(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString694(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsRulesParam);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Uses the same CorsParam parameter as the website getter and setter, with verb AllowedVerb2.
    /// </summary>
    public void DeleteWebsiteConfiguration(string bucketName, CancelToken cancelToken)
    {
        LogFacade.InfoFormat5(StringTable.GetString695(), bucketName);
        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken);
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, S3ClientBase.ParameterNames.CorsParam);
        iSRequestS.Query = queryBuilder.Build();
        iSRequestS.SetMethod(FormatValidator.AllowedVerb2);

        using (this.SendRequest(iSRequestS))
        {
        }
    }

    /// <summary>
    /// Builds a signed URL for the object without sending anything. Credential scope, date and
    /// expiry become query parameters, the canonical request is signed with the settings' secret
    /// and startDate, and the signature is appended last. Endpoint resolution can still cost a
    /// location request.
    /// </summary>
    public string GeneratePresignedUrl(string bucketName, string key, System.DateTime startDate, System.DateTime expirationDate, CancelToken cancelToken)
    {
        System.TimeSpan timeSpan = expirationDate.Subtract(startDate);
        // Spans above seven days are rejected before any lookup, and exactly seven days passes.
        // For example, an expiration seven days and one second after the start gives TotalDays of
        // about 7.00001 and throws.
        if (timeSpan.TotalDays > 7.0)
        {
            throw new System.Exception(TorbeRo.S3Client.Properties.Resources.strExpirationDateTooLate);
        }

        S3Request iSRequestS = this.CreateRequest(bucketName, this.GetBucketEndpoint(bucketName, cancelToken), cancelToken, key);

        // The collection is only a scratch holder. GetString696 and the ISO 8601 form of startDate
        // are parked in it, the date is read back as a query value, and the collection is cleared
        // before signing.
        System.Net.WebHeaderCollection webHeaderCollection = new System.Net.WebHeaderCollection();
        webHeaderCollection[StringTable.GetString696()] = StringTable.GetString697();
        webHeaderCollection[StringTable.GetString698()] = ByteFormatter.ToIso8601(startDate);

        QueryBuilder queryBuilder = new QueryBuilder(false, new TorbeRo.Base.Fn<string, string>(ByteFormatter.UrlEncode));
        iSRequestS.PathSegments = new System.Collections.Generic.List<string>();
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString696(), StringTable.GetString697());
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // The credential scope is AWSKey, the date stamp of startDate, the region, the
        // GetString650 service name and GetString699, joined by slashes. For key K and region R it
        // reads K/stamp/R/service/terminator.
        stringBuilder.Append(((TorbeRo.Client.Options.S3SettingsBase)((StorageProviderBase)this.GetClientContext()).GetSettings()).AWSKey).Append('/').Append(ByteFormatter.ToDateStamp(startDate)).Append('/');
        string region;

        // The region is the Tag of the endpoint the request carries. When GetBucketEndpoint
        // returned null because the name failed its checks, the default endpoint's Tag is used
        // instead.
        if (iSRequestS.Endpoint == null)
        {
            region = this.GetDefaultEndpoint().Tag;
        }
        else
        {
            region = iSRequestS.Endpoint.Tag;
        }

        stringBuilder.Append(region).Append('/').Append(StringTable.GetString650()).Append('/');
        stringBuilder.Append(StringTable.GetString699());

        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString700(), stringBuilder.ToString());
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString698(), webHeaderCollection[StringTable.GetString698()]);
        // Expiry is the whole number of seconds in the span, rounded down; a span of 3600.9 s
        // gives 3600. It goes through the long overload, so it is always sent.
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString701(), (long)System.Math.Floor(timeSpan.TotalSeconds));
        iSRequestS.Query = queryBuilder.Build();

        // After clearing, the signed header list is built from an empty collection plus the host
        // argument, and no other header takes part in the signature.
        webHeaderCollection.Clear();
        CaseInsensitiveDictionary sortedHeaders = SigV4Signer.CreateSortedHeaders(webHeaderCollection, iSRequestS.Host);

        stringBuilder.Clear();
        stringBuilder.Append(StringTable.GetString702());
        // The GetString703 parameter is added before BuildCanonicalRequest reads PathSegments, so
        // it is part of the signed query.
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString703(), stringBuilder.ToString());
        // GetString704 takes the place of the body hash that AuthorizeRequest reads from the
        // request headers, because this URL carries no body at signing time.
        string canonicalRequest = SigV4Signer.BuildCanonicalRequest(sortedHeaders, iSRequestS.PathSegments, iSRequestS.GetMethod(), iSRequestS.Path, iSRequestS.Host, StringTable.GetString704(), true);
        string stringToSign = SigV4Signer.BuildStringToSignPrefix(startDate, iSRequestS.ResourcePath, canonicalRequest, StringTable.GetString650());
        // The secret comes from the settings' AWSSecret and the date from startDate. This differs
        // from AuthorizeRequest, which uses the service provider's credentials and the request's
        // own date.
        string signature = SigV4Signer.ComputeSignature(this.GetClientContext().GetSettings().AWSSecret, stringToSign, startDate, iSRequestS.ResourcePath, StringTable.GetString650());
        // The signature parameter is added after signing and the query is rebuilt, so it is the
        // only parameter outside the canonical request. This replaces the Query built earlier.
        S3RequestExecutor.AddQueryParameter(queryBuilder, iSRequestS, StringTable.GetString705(), signature);
        iSRequestS.Query = queryBuilder.Build();

        // The base is UriStart plus the host, with Path and Query appended. AbsoluteUri returns
        // the escaped absolute form that the caller hands out.
        System.Uri result = new System.Uri(new System.Uri(this.UriStart + iSRequestS.Host), iSRequestS.Path + iSRequestS.Query);

        return result.AbsoluteUri;
    }

    #endregion
}
