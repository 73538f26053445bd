/*
 * Signs and sends CloudFront management requests. Each public method builds a path, and for writes
 * an XML body with length and content-type headers, then passes it through the NewRequest overload
 * chain. That chain fills in defaults, stamps a date shifted by timeCorrection, signs the date
 * with HMAC-SHA1 of the secret key, and executes the request through the RequestClient base.
 * Requests without a body are resent after a 403 or 503 while the retry policy allows it, and a
 * failed final response is thrown as an exception carrying the first error detail. Update and
 * delete calls send a stored config key in HeaderKey25, and the two distribution deletes first
 * disable the distribution and poll until it is deployed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using App.Strings;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.S3Client.Properties;
using CBL = TorbeRo;

/// <summary>
/// Amazon CloudFront service client.
/// </summary>
public class CloudFrontClient : RequestClient
{
    /// <summary>A link signature as it was before it was escaped for the query.</summary>
    public static string DecodeSignature(string signature)
    {
        // Reverses percent-escaping, so "ab%2Bc" becomes "ab+c"; a null signature yields null
        // rather than an exception.
        return signature == null ? null : Uri.UnescapeDataString(signature);
    }

    /// <summary>Escapes an object key for a URL path ('/' stays, other reserved bytes become %XX).</summary>
    public static string EscapePath(string key)
    {
        return CollectionHelper.EscapePath(key);
    }

    /// <summary>
    /// Public and writable. It holds the same table entry the request methods pass as the default
    /// path prefix, but they read the table directly, so assigning this field does not change them.
    /// </summary>
    public static string BlankValue = StringTable.GetString269();

    /// <summary>
    /// Used when no policy is given. Each invocation builds a new ExponentialBackoff from the
    /// global retry attempts and interval read at that moment, so later changes to the global
    /// options apply to later requests.
    /// </summary>
    private static CBL.Base.Fn<RequestOptions> DefaultRetryPolicy = ()
        => new ExponentialBackoff(
            ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts,
            ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts
            );

    /// <summary>
    /// Endpoint for the constructors that take no base URI.
    /// </summary>
    private static Uri GetDefaultUri()
    {
        return new Uri(StringTable.GetString267());
    }

    /// <summary>
    /// Access key ID placed in the authorization header; never null or empty after construction.
    /// </summary>
    private readonly string keyID;
    /// <summary>
    /// Secret key used as the HMAC-SHA1 key when signing the date header; never null or empty after
    /// construction.
    /// </summary>
    private readonly string key;
    /// <summary>
    /// Factory for per-request retry options; it never holds null, because a null argument falls
    /// back to DefaultRetryPolicy.
    /// </summary>
    private readonly CBL.Base.Fn<RequestOptions> policy;
    /// <summary>
    /// Host of the base URI, written under HeaderKey24 on every request.
    /// </summary>
    private readonly string host;

    /// <summary>
    /// Offset added to local time before the date header is stamped; it stays zero until set
    /// through TimeCorrection.
    /// </summary>
    private TimeSpan timeCorrection = TimeSpan.Zero;

    private CBL.Client.Options.Settings settings;

    #region Constructors

    /// <summary>
    /// Constructs new instance of <see cref="CloudFrontClient"/>.
    /// </summary>
    /// <param name="accessKeyID"> - AWS AccessKeyID.</param>
    /// <param name="secretAccessKey"> - AWS SecretAccessKey.</param>
    public CloudFrontClient(CBL.Client.Options.Settings settings, string accessKeyID, string secretAccessKey): this(settings, accessKeyID, secretAccessKey, DefaultRetryPolicy)
    { }

    /// <summary>
    /// Constructs new instance of <see cref="CloudFrontClient"/>.
    /// </summary>
    /// <param name="accessKeyID"> - AWS AccessKeyID.</param>
    /// <param name="secretAccessKey"> - AWS SecretAccessKey.</param>
    /// <param name="policy">Retry policy delegate method.</param>
    public CloudFrontClient(CBL.Client.Options.Settings settings, string accessKeyID, string secretAccessKey, CBL.Base.Fn<RequestOptions> policy) : this(settings, accessKeyID, secretAccessKey, GetDefaultUri(), policy)
    { }

    /// <summary>
    /// Copies the access key ID, secret key and retry policy from proto and points the copy at
    /// another endpoint; proto must not be null.
    /// </summary>
    public CloudFrontClient(CBL.Client.Options.Settings settings, CloudFrontClient proto, Uri baseUri) : this(settings, proto.KeyID, proto.key, baseUri, proto.policy)
    { }

    /// <summary>
    /// Constructs new instance of <see cref="CloudFrontClient"/>.
    /// </summary>
    public CloudFrontClient(CBL.Client.Options.Settings settings, string accessKeyID, string secretAccessKey, Uri baseUri) : this(settings, accessKeyID, secretAccessKey, baseUri, DefaultRetryPolicy)
    { }

    /// <summary>
    /// Constructs new instance of <see cref="CloudFrontClient"/>.
    /// </summary>
    /// <param name="accessKeyID"> - AWS AccessKeyID.</param>
    /// <param name="secretAccessKey"> - AWS SecretAccessKey.</param>
    /// <param name="baseUri">Service endpoint.</param>
    /// <param name="policy">Retry policy delegate method.</param>
    private CloudFrontClient(CBL.Client.Options.Settings settings, string accessKeyID, string secretAccessKey, Uri baseUri, CBL.Base.Fn<RequestOptions> policy)
        : base(baseUri)
    {
        this.settings = settings;
        // Null or empty credentials are rejected with ArgumentException, so every constructed
        // client holds both keys.
        if (String.IsNullOrEmpty(accessKeyID))
            throw new ArgumentException(Resources.strAccessKeyIDCannotBeBlank);
        if (String.IsNullOrEmpty(secretAccessKey))
            throw new ArgumentException(Resources.strSecretAccessKeyCannotBeBlank);

        this.keyID = accessKeyID;
        this.key = secretAccessKey;
        this.policy = policy ?? DefaultRetryPolicy;
        // Only the host name is kept, so any port or path in baseUri does not reach the host
        // header.
        this.host = baseUri.Host;
    }

    #endregion Constructors

    /// <summary>
    /// AWS AccessKeyID.
    /// </summary>
    public string KeyID { get { return this.keyID; } }

    /// <summary>
    /// Gets or sets time correction.
    /// </summary>
    public TimeSpan TimeCorrection { get { return this.timeCorrection; } set { this.timeCorrection = value; } }

    #region Requests

    /// <summary>
    /// A body-less request with the default path prefix. Like the other short overloads, it ends in
    /// the core overload at the bottom of this chain.
    /// </summary>
    private ApiResponse NewRequest(string method, string path)
    {
        return this.NewRequest(method, path, (Stream)null, StringTable.GetString269());
    }

    private ApiResponse NewRequest(string method, string path, string pathPrefix)
    {
        return this.NewRequest(method, path, (Stream)null, pathPrefix);
    }

    private ApiResponse NewRequest(string method, string path, Stream stream, string pathPrefix)
    {
        return this.NewRequest(method, path, null, stream, null, null, true, pathPrefix);
    }

    /// <summary>
    /// Wraps a fixed stream in a getter and passes canRecreateStream false, so a request carrying a
    /// body is never resent by the retry logic in the core overload.
    /// </summary>
    private ApiResponse NewRequest(string method, string path, CaseInsensitiveDictionary headers, Stream stream, Action<long> progressCallback, Action<long> rateLimiterCallback, bool seekable, string pathPrefix)
    {
        return this.NewRequest(method, path,
                headers, () => stream, false,
                progressCallback, rateLimiterCallback, seekable,
                pathPrefix);
    }

    /// <summary>
    /// Invokes the policy factory once for a fresh RequestOptions; that same instance then tracks
    /// delay and retry state across the recursive retries.
    /// </summary>
    private ApiResponse NewRequest(string method, string path, CaseInsensitiveDictionary headers, CBL.Base.Fn<Stream> streamGetter, bool canRecreateStream, Action<long> progressCallback, Action<long> rateLimiterCallback, bool seekable, string pathPrefix)
    {
        return this.NewRequest(this.policy(),
                method, path,
                headers, streamGetter, canRecreateStream,
                progressCallback, rateLimiterCallback, seekable,
                pathPrefix);
    }

    /// <summary>
    /// Mutates and reuses the caller's header dictionary. The date, host and authorization entries
    /// are overwritten on each retry and remain in the dictionary afterwards.
    /// </summary>
    private ApiResponse NewRequest(RequestOptions policy, string method, string path, CaseInsensitiveDictionary headers, CBL.Base.Fn<Stream> streamGetter, bool canRecreateStream, Action<long> progressCallback, Action<long> rateLimiterCallback, bool seekable, string pathPrefix)
    {
        CancelToken cancellation = null;
        headers = headers ?? new CaseInsensitiveDictionary(false);
        // Local time plus timeCorrection in RFC 822 form; a correction of +5 s at 12:00:00 local
        // stamps 12:00:05. The signature below signs this exact value, so it must be set first.
        headers[S3Constants.SignatureHeaders.SigningHeader02] = ByteFormatter.FormatRfc822(DateTime.Now.Add(this.timeCorrection));
        headers[HeaderNames.HeaderKey24] = this.host;
        // In debug mode a default content type is added only when the caller set none, so explicit
        // XML content types are kept.
        if (DebugMode.IsEnabled() && !headers.ContainsKey(HeaderNames.HeaderKey18))
        {
            headers[HeaderNames.HeaderKey18] = ContentTypes.Default;
        }

        string date = headers[S3Constants.SignatureHeaders.SigningHeader02];
        // The signature is Base64 of HMAC-SHA1 over the UTF-8 date string keyed by the secret, and
        // the format string combines it with the key ID into HeaderKey08.
        string signature = ByteFormatter.ToBase64(ByteFormatter.HmacSha1(Encoding.UTF8, this.key, date));
        headers[HeaderNames.HeaderKey08] = string.Format(StringTable.GetString81(), this.keyID, signature);

        // The body is fetched per attempt; for a fixed stream every attempt gets the same object.
        Stream stream = streamGetter();

        // The request gets its own RequestOptions from a second this.policy() call, separate from
        // the instance used for the retry decision below.
        ClientRequest request = ClientRequest.Create(method, pathPrefix + path, headers, stream, cancellation, this.policy());
        request.SetProgressCallback(progressCallback);
        request.SetRateLimiterCallback(rateLimiterCallback);
        request.SetSeekable(seekable);

        ApiResponse response = base.Execute(request, null, null);
        // After a 403 or 503, while the policy still allows a retry, this sleeps for the policy
        // delay, calls Reset, and recurses with the same policy and headers, so the date and
        // signature are re-stamped.
        if (ByteFormatter.IsOneOf(response.Status, new object[] { HttpStatusInfo.Forbidden, HttpStatusInfo.ServiceUnavailable }) && policy.CanRetry)
        {
            // Only body-less requests or recreatable streams are resent, since a fixed stream
            // already read could not be sent again.
            if (stream == null || canRecreateStream)
            {
                System.Threading.Thread.Sleep((int)policy.Delay.TotalMilliseconds);
                policy.Reset();

                return this.NewRequest(policy, method, path, headers, streamGetter, canRecreateStream, progressCallback, rateLimiterCallback, seekable, pathPrefix);
            }
        }

        if (response.Status.Equals(HttpStatusInfo.Forbidden) && policy.CanRetry)
        {
            if (stream == null || canRecreateStream)
            {
                string answer = response.GetText();

                Match m = Regex.Match(answer, StringTable.GetString69(), RegexOptions.Singleline);
                if (m.Success)
                {
                    string serverStrTime = m.Groups[1].Value;
                    this.timeCorrection = DateTime.Parse(serverStrTime) - DateTime.Now;

                    policy.Reset();

                    return this.NewRequest(policy, method, path, headers, streamGetter, canRecreateStream, progressCallback, rateLimiterCallback, seekable, pathPrefix);
                }
            }
        }

        // An error on the final response becomes an exception whose message is the first parsed
        // error detail; if reading the details fails, the original response error is thrown
        // instead.
        if (response.Error != null)
        {
            Exception ex;
            try
            {
                ex = new Exception(CloudFrontApi.ReadErrorDetails(response)[0]);
            }
            catch
            {
                throw response.Error;
            }
            throw ex;
        }

        return response;
    }

    #endregion Requests

    /// <summary>
    /// Gets the service URL for the given name.
    /// </summary>
    public static string GetServiceUrl(string name)
    {
        // Starts from a base URL and appends an extra part when the name ends in either of two
        // suffixes; a null or any other name yields the base alone.
        string url = StringTable.GetString270();
        if (name != null)
        {
            if (name.EndsWith(StringTable.GetString271()) || name.EndsWith(StringTable.GetString272()))
            {
                url += StringTable.GetString273();
            }
        }

        return url;
    }

    #region distributions

    /// <summary>
    /// List distributions.
    /// </summary>
    public ApiResponse ListDistributions()
    {
        // Same path as ListDistributionsAlternate; only the path prefix differs.
        return this.NewRequest(FormatValidator.AllowedVerb1, StringTable.GetString274(), StringTable.GetString269());
    }

    /// <summary>
    /// List distributions using the alternate path prefix.
    /// </summary>
    public ApiResponse ListDistributionsAlternate()
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, StringTable.GetString274(), (Stream)null, StringTable.GetString275());
    }

    /// <summary>
    /// Create distribution
    /// </summary>
    /// <param name="bucket">S3 bucket name</param>
    /// <param name="cnames">list of strings with aliases</param>
    /// <param name="comment">Comment strings</param>
    /// <param name="enabled">Is distribution enabled</param>
    public ApiResponse CreateDistribution(string bucket, IEnumerable<string> cnames, string comment, bool enabled, string loggingBucket, string loggingPrefix, string originAccessIdentity, List<string> trustedSigners, bool trustSelf)
    {
        // The bucket name is formatted into the origin name with the same pattern the S3 branch of
        // CreateStreamingDistribution uses.
        string originName = string.Format(StringTable.GetString276(), bucket);
        S3Origin origin = new S3Origin();
        origin.SetName(originName);
        DistributionInfo info = new DistributionInfo(origin, cnames, comment);
        info.SetCredentials(loggingBucket, loggingPrefix);
        info.ApplyPolicy(originAccessIdentity, trustedSigners, trustSelf);
        info.SetActive(enabled);

        ApiResponse result = null;
        // The serialized config is disposed after the call; because a fixed stream is passed, this
        // request is not retried on 403 or 503.
        using (Stream inputStream = info.ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            // Content length comes from the serialized stream itself, so it matches the body sent.
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            result = this.NewRequest(FormatValidator.AllowedVerb5, StringTable.GetString274(), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    public ApiResponse GetDistribution(string distributionId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString277(), distributionId));
    }

    public ApiResponse GetDistributionConfig(string distributionId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString278(), distributionId));
    }

    private static Distribution ParseDistribution(ApiResponse result)
    {
        Distribution dist = null;
        // Parses a Distribution from the response XML and disposes the reader before returning.
        using (XmlReader reader = result.GetXmlReader())
        {
            dist = Distribution.Parse(reader);
        }
        return dist;
    }

    /// <summary>
    /// Disables the distribution if needed, waits until it is deployed and deletes it.
    /// </summary>
    public ApiResponse DeleteDistribution(Distribution dist, CancelToken context)
    {
        ApiResponse response = null;
        // Null is returned when the token is already cancelled and at every later cancellation
        // check, so callers must read null as cancelled.
        if (context != null && context.IsCancelled())
            return null;

        // An active distribution is first disabled by sending its changed config, because the
        // delete step below requires a deployed, inactive state.
        if (dist.Config().IsActive2())
        {
            dist.Config().SetActive(false);
            response = this.UpdateDistributionConfig(dist);
        }
        // The poll sleeps 30, 60, 120, 240 and 480 s, then 600 s for every later round, because
        // 960 is clamped to maxDelay before the next sleep.
        TimeSpan delay = TimeSpan.FromSeconds(30);
        TimeSpan maxDelay = TimeSpan.FromSeconds(600);
        // Fetched after any disable request, so the loop starts from the server's current status.
        response = this.GetDistribution(dist.Id());
        Distribution fetchedDist = ParseDistribution(response);

        while (DistributionStatus.InProgress == fetchedDist.Status())
        {
            if (context != null && context.IsCancelled())
                return null;

            if (delay > maxDelay)
                delay = maxDelay;

            System.Threading.Thread.Sleep(delay);

            if (context != null && context.IsCancelled())
                return null;

            response = this.GetDistribution(dist.Id());
            // A NoContent reply keeps the previous status and delay and polls again. Any status
            // other than NoContent or OK ends polling with fetchedDist still in progress, which
            // leads to the exception below.
            if (HttpStatusInfo.NoContent != response.Status)
            {
                if (HttpStatusInfo.Ok != response.Status)
                    break;

                fetchedDist = ParseDistribution(response);
                // The delay doubles only after an OK poll.
                if (delay < maxDelay)
                    delay = delay.Add(delay);
            }
        }

        // Deletes only when the last fetch shows deployed and inactive. The HeaderKey20 value of
        // the most recent response becomes the config key that is sent as HeaderKey25.
        if (DistributionStatus.Deployed == fetchedDist.Status() && !fetchedDist.Config().IsActive2())
        {
            dist.Config().SetKeyInternal(response.Headers[HeaderNames.HeaderKey20]);

            if (context != null && context.IsCancelled())
                return null;

            LogFacade.WarnFormat4(StringTable.GetString279(), dist.Id(), dist.ToString());
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey25, dist.Config().GetKey());

            // The delete has no body, so it is still eligible for the 403/503 retries in the core
            // overload.
            return this.NewRequest(FormatValidator.AllowedVerb2, string.Format(StringTable.GetString277(), dist.Id()), headers, null, null, null, false, StringTable.GetString269());
        }

        // Reached when waiting ended without a deployed, inactive distribution, including when
        // polling stopped on an unexpected status.
        throw new DistributionDeleteException(string.Format(Resources.strUnableDeleteDistribution, dist.Id(), dist.Status(), dist.Config().IsActive2()));
    }

    public ApiResponse UpdateDistributionConfig(Distribution dist)
    {
        // Logs, then sends the serialized config to the config path with the config's stored key
        // in HeaderKey25. DeleteDistribution uses this call to disable a distribution.
        LogFacade.WarnFormat4(StringTable.GetString280(), dist.Id(), dist.ToString());

        ApiResponse result = null;
        using (Stream inputStream = dist.Config().ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            headers.Add(HeaderNames.HeaderKey25, dist.Config().GetKey());

            result = this.NewRequest(FormatValidator.AllowedVerb3, string.Format(StringTable.GetString278(), dist.Id()), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    #endregion distributions

    #region streaming

    public ApiResponse ListStreamingDistributions()
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, StringTable.GetString281(), StringTable.GetString269());
    }

    public ApiResponse ListStreamingDistributionsAlternate()
    {
        // Same path as ListStreamingDistributions, with the alternate prefix.
        return this.NewRequest(FormatValidator.AllowedVerb1, StringTable.GetString281(), (Stream)null, StringTable.GetString275());
    }

    /// <summary>
    /// Create streaming distribution
    /// </summary>
    /// <param name="bucket">S3 bucket name or custom origin host</param>
    /// <param name="cnames">list of strings with aliases</param>
    /// <param name="comment">Comment strings</param>
    /// <param name="enabled">Is distribution enabled</param>
    /// <param name="useCustomOrigin">Use a custom origin instead of an S3 bucket</param>
    /// <param name="originProtocolPolicy">Protocol policy for accessing the custom origin</param>
    public ApiResponse CreateStreamingDistribution(string bucket, IEnumerable<string> cnames, string comment, bool enabled, bool loggingEnabled, bool useCustomOrigin, long minTtl, int httpPort, int httpsPort, OriginProtocolPolicy originProtocolPolicy)
    {
        // Delegates with no default root object, logging bucket or prefix, origin access identity
        // or trusted signers, and with trustSelf false.
        return this.CreateStreamingDistribution(bucket, cnames, comment, enabled, loggingEnabled, null, minTtl, null, null, null, null, false, useCustomOrigin, httpPort, httpsPort, originProtocolPolicy);
    }

    /// <summary>
    /// Create streaming distribution
    /// </summary>
    /// <param name="bucket">S3 bucket name or custom origin host</param>
    /// <param name="cnames">list of strings with aliases</param>
    /// <param name="comment">Comment strings</param>
    /// <param name="enabled">Is distribution enabled</param>
    /// <param name="useCustomOrigin">Use a custom origin instead of an S3 bucket</param>
    /// <param name="originProtocolPolicy">Protocol policy for accessing the custom origin</param>
    public ApiResponse CreateStreamingDistribution(string bucket, IEnumerable<string> cnames, string comment, bool enabled, bool loggingEnabled, string defaultRootObject, long minTtl, string loggingBucket, string loggingPrefix, string originAccessIdentity, List<string> trustedSigners, bool trustSelf, bool useCustomOrigin, int httpPort, int httpsPort, OriginProtocolPolicy originProtocolPolicy)
    {
        ElementBase origin;
        CustomDistributionOrigin customOrigin;
        S3Origin s3Origin;
        // A custom origin takes bucket as given, along with the ports and protocol policy;
        // otherwise bucket is formatted into an S3 origin name.
        if (useCustomOrigin)
        {
            customOrigin = new CustomDistributionOrigin();
            customOrigin.SetName(bucket);
            customOrigin.SetHttpPort(httpPort);
            customOrigin.SetHttpsPort(httpsPort);
            customOrigin.SetProtocolPolicy(originProtocolPolicy);
            origin = customOrigin;
        }
        else
        {
            s3Origin = new S3Origin();
            s3Origin.SetName(string.Format(StringTable.GetString276(), bucket));
            origin = s3Origin;
        }

        // Both origin kinds go into the same config, which also carries logging, root object,
        // minimum TTL and the active flag.
        CachePolicyResult config = new CachePolicyResult(origin, cnames, comment);
        config.ApplyPolicy(originAccessIdentity, trustedSigners, trustSelf);
        config.SetLoggingEnabled(loggingEnabled);
        config.SetDefaultRootObject(defaultRootObject);
        config.SetMinTtl(minTtl);
        config.SetCredentials(loggingBucket, loggingPrefix);
        config.SetActive(enabled);

        ApiResponse result = null;
        using (Stream inputStream = config.ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            result = this.NewRequest(FormatValidator.AllowedVerb5, StringTable.GetString281(), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    public ApiResponse CreateStreamingDistribution(DistributionConfigBase config)
    {
        using (MemoryStream messageStream = new MemoryStream())
        {
            // Writes the given config as XML into memory and sends it with the alternate prefix;
            // the getter is marked non-recreatable, so no 403/503 retry happens.
            using (XmlWriter xmlWriter = new XmlTextWriter(messageStream, Encoding.UTF8))
            {
                config.WriteXml(xmlWriter);
                // Rewinds so the request reads the body from its start.
                messageStream.Position = 0;

                CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
                headers.Add(HeaderNames.HeaderKey13, Convert.ToString(messageStream.Length));
                headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);

                // Returned inside both using blocks, so the writer and stream stay open until the
                // request has completed.
                ApiResponse result = this.NewRequest(FormatValidator.AllowedVerb5, StringTable.GetString281(),
                    headers, () => messageStream, false, null, null, true, StringTable.GetString275());
                return result;
            }
        }
    }

    public ApiResponse GetStreamingDistribution(string distributionId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString282(), distributionId));
    }

    public ApiResponse GetStreamingDistributionAlternate(string distributionId)
    {
        // Same path as GetStreamingDistribution, with the alternate prefix.
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString282(), distributionId), StringTable.GetString275());
    }

    public ApiResponse GetStreamingDistributionConfig(string distributionId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString283(), distributionId));
    }

    private static RuleResult ParseStreamingDistribution(ApiResponse result)
    {
        RuleResult dist = null;
        // Parses a RuleResult from the response XML and disposes the reader.
        using (XmlReader reader = result.GetXmlReader())
        {
            dist = RuleResult.Parse(reader);
        }
        return dist;
    }

    /// <summary>
    /// Disables the streaming distribution if needed, waits until it is deployed and deletes it.
    /// </summary>
    public ApiResponse DeleteStreamingDistribution(RuleResult dist, CancelToken context)
    {
        ApiResponse response = null;
        // Follows the same disable, poll and delete sequence as DeleteDistribution, using the
        // streaming paths; null again means cancelled.
        if (context != null && context.IsCancelled())
            return null;

        if (dist.Config().IsActive2())
        {
            dist.Config().SetActive(false);
            response = this.UpdateStreamingDistributionConfig(dist);
        }

        // The same 30 s doubling backoff, capped at 600 s.
        TimeSpan delay = TimeSpan.FromSeconds(30);
        TimeSpan maxDelay = TimeSpan.FromSeconds(600);
        response = this.GetStreamingDistribution(dist.Id());
        RuleResult fetchedDist = ParseStreamingDistribution(response);

        while (DistributionStatus.InProgress == fetchedDist.Status())
        {
            if (context != null && context.IsCancelled())
                return null;

            if (delay > maxDelay)
                delay = maxDelay;

            System.Threading.Thread.Sleep(delay);

            if (context != null && context.IsCancelled())
                return null;

            response = this.GetStreamingDistribution(dist.Id());
            if (HttpStatusInfo.NoContent != response.Status)
            {
                if (HttpStatusInfo.Ok != response.Status)
                    break;

                fetchedDist = ParseStreamingDistribution(response);
                if (delay < maxDelay)
                    delay = delay.Add(delay);
            }
        }

        if (DistributionStatus.Deployed == fetchedDist.Status() && !fetchedDist.Config().IsActive2())
        {
            // The delete's key comes from HeaderKey20 of the last response read.
            dist.Config().SetKeyInternal(response.Headers[HeaderNames.HeaderKey20]);

            if (context != null && context.IsCancelled())
                return null;

            LogFacade.WarnFormat4(StringTable.GetString284(), dist.Id(), dist.ToString());
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey25, dist.Config().GetKey());

            return this.NewRequest(FormatValidator.AllowedVerb2, string.Format(StringTable.GetString282(), dist.Id()), headers, null, null, null, false, StringTable.GetString269());
        }

        throw new DistributionDeleteException(string.Format(Resources.strUnableDeleteDistribution, dist.Id(), dist.Status(), dist.Config().IsActive2()));
    }

    public ApiResponse UpdateStreamingDistributionConfig(RuleResult dist)
    {
        // Same as UpdateDistributionConfig, but against the streaming config path.
        LogFacade.WarnFormat4(StringTable.GetString285(), dist.Id(), dist.ToString());

        ApiResponse result = null;
        using (Stream inputStream = dist.Config().ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            headers.Add(HeaderNames.HeaderKey25, dist.Config().GetKey());

            result = this.NewRequest(FormatValidator.AllowedVerb3, string.Format(StringTable.GetString283(), dist.Id()), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    public ApiResponse UpdateStreamingDistributionConfig(DistributionSummary2 summary)
    {
        // Unlike the RuleResult overload, this writes summary.Config as XML, sends
        // summary.Config.Version as HeaderKey25 and uses the alternate prefix.
        LogFacade.WarnFormat4(StringTable.GetString285(), summary.Id, summary.ToString());

        using (MemoryStream messageStream = new MemoryStream())
        {
            using (XmlWriter xmlWriter = new XmlTextWriter(messageStream, Encoding.UTF8))
            {
                summary.Config.WriteXml(xmlWriter);
                // Rewinds so the request body starts at the first written byte.
                messageStream.Position = 0;

                CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
                headers.Add(HeaderNames.HeaderKey13, Convert.ToString(messageStream.Length));
                headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
                headers.Add(HeaderNames.HeaderKey25, summary.Config.Version);

                ApiResponse result = this.NewRequest(FormatValidator.AllowedVerb3, string.Format(StringTable.GetString283(), summary.Id),
                    headers, messageStream, null, null, true, StringTable.GetString275());
                return result;
            }
        }
    }

    #endregion streaming

    #region origin access identities

    public ApiResponse ListOriginAccessIdentities()
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, StringTable.GetString286(), StringTable.GetString269());
    }

    public ApiResponse CreateOriginAccessIdentity(string comment)
    {
        // The comment is wrapped in a new OriginAccessIdentityConfig and posted as XML.
        OriginAccessIdentityConfig config = new OriginAccessIdentityConfig(comment);
        ApiResponse result = null;
        using (Stream inputStream = config.ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            result = this.NewRequest(FormatValidator.AllowedVerb5, StringTable.GetString286(), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    public ApiResponse GetOriginAccessIdentity(string identityId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString287(), identityId), StringTable.GetString269());
    }

    public ApiResponse GetOriginAccessIdentityConfig(string identityId)
    {
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString288(), identityId), StringTable.GetString269());
    }

    public ApiResponse UpdateOriginAccessIdentity(OriginAccessIdentity identity)
    {
        ApiResponse result = null;
        using (Stream inputStream = identity.Config.ToStream())
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            // The config's ETag travels in HeaderKey25 along with the serialized config.
            headers.Add(HeaderNames.HeaderKey25, identity.Config.ETag);
            result = this.NewRequest(FormatValidator.AllowedVerb3, string.Format(StringTable.GetString288(), identity.Id), headers, inputStream, null, null, true, StringTable.GetString269());
        }
        return result;
    }

    public ApiResponse DeleteOriginAccessIdentity(OriginAccessIdentity identity)
    {
        // Fetches the identity first so its current HeaderKey20 value can be stored through
        // SetExpectedETag before the delete is sent.
        ApiResponse response = this.GetOriginAccessIdentity(identity.Id);
        using (XmlReader reader = response.GetXmlReader())
        {
            OriginAccessIdentity.Parse(reader);
        }
        identity.Config.SetExpectedETag(response.Headers[HeaderNames.HeaderKey20]);

        CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
        // The If-Match value is the ETag that was just stored.
        headers.Add(HeaderNames.HeaderKey25, identity.Config.ETag);
        // No body is sent, so the 403/503 retry logic still applies.
        return this.NewRequest(FormatValidator.AllowedVerb2, string.Format(StringTable.GetString287(), identity.Id), headers, null, null, null, true, StringTable.GetString269());
    }

    #endregion origin access identities

    #region invalidations

    public ApiResponse CreateInvalidation(string distributionId, InvalidationBatch2 batch)
    {
        // The batch's string form becomes the UTF-8 body, and the content length is its byte
        // count, which can exceed the character count.
        using (Stream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(batch.ToString())))
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            headers.Add(HeaderNames.HeaderKey13, Convert.ToString(inputStream.Length));
            headers.Add(HeaderNames.HeaderKey18, ContentTypes.ApplicationXml);
            return this.NewRequest(FormatValidator.AllowedVerb5, string.Format(StringTable.GetString289(), distributionId), headers, inputStream, null, null, true, StringTable.GetString269());
        }
    }

    public ApiResponse ListInvalidations(string distributionId, string marker, long maxItems)
    {
        // Marker and maxItems go into a query string, which is formatted into the path together
        // with the distribution ID.
        QueryBuilder query = new QueryBuilder(true);
        query.Set(StringTable.GetString290(), marker);
        query.Set(StringTable.GetString291(), maxItems, false);

        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString292(), distributionId, query.GetQuery()), StringTable.GetString269());
    }

    public ApiResponse GetInvalidation(string distributionId, string invalidationId)
    {
        // Calls the body-taking overload directly, with no headers or body and the default prefix.
        return this.NewRequest(FormatValidator.AllowedVerb1, string.Format(StringTable.GetString293(), distributionId, invalidationId), null, null, null, null, true, StringTable.GetString269());
    }

    #endregion invalidations
}
