/*
 * Wraps a CloudFront client so that each operation becomes one typed call: log the request, send
 * it through the client, log the returned status, then compare that status with the single status
 * the operation expects (Ok, Created or NoContent). On a mismatch, ReadErrorDetails pulls the
 * error code and message out of the XML body and an exception is thrown. On success the body is
 * parsed into a model, and for many single-item results a response header is stored on it through
 * SetETag or SetVersion. Two further methods skip the client and open plain HTTP download streams
 * that report byte progress to a token. The class holds no state beyond the client given to the
 * constructor.
 */
using LogWrapper = AppLogger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.S3Client.CloudFront;

/// <summary>
/// Every method builds its own request and keeps nothing between calls, so calls on one instance do
/// not depend on each other's order.
/// </summary>
public class CloudFrontApi
{
    /// <summary>
    /// Set once by the constructor and used by every API method except OpenDownloadStream and
    /// OpenUrlStream, which create their own HttpWebRequest.
    /// </summary>
    private readonly CloudFrontClient client;

    /// <summary>
    /// Static, so the static ReadErrorDetails and the instance methods log the same way; the logger
    /// is looked up by a fixed StringTable name on each call rather than held in a field.
    /// </summary>
    public static LogWrapper GetLogger()
    {
        return LogWrapper.GetLogger(StringTable.GetString296());
    }

    /// <summary>
    /// Turns a failed response into a two-element array: index 0 is the error code and index 1 the
    /// message. The code starts as response.ToString() and the message as empty, so a body without
    /// matching elements still yields a usable code. Every element is scanned, and if a name occurs
    /// more than once the last value wins.
    /// </summary>
    internal static string[] ReadErrorDetails(ApiResponse response)
    {
        string code = response.ToString();
        string message = string.Empty;
        using (XmlReader reader = response.GetXmlReader())
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Element names are matched by exact, case-sensitive string equality against
                    // StringTable entries.
                    if (StringTable.GetString297() == reader.Name)
                    {
                        code = ByteFormatter.ReadElementValue(reader);
                    }
                    if (StringTable.GetString298() == reader.Name)
                    {
                        message = ByteFormatter.ReadElementValue(reader);
                    }
                }
            }
        }
        // DistributionDeleteException and the plain Exception paths use only element 0; the
        // CreateFromErrors factories receive both elements.
        return new string[]
        {
            code,
            message
        };
    }

    /// <summary>
    /// The client is stored as given; nothing here checks it for null.
    /// </summary>
    public CloudFrontApi(CloudFrontClient client)
    {
        this.client = client;
    }

    /// <summary>
    /// Sends the same request as GetDistributionMap and differs only in parsing the body into a
    /// List through ParseList. A non-OK status throws DistributionReadException without an Error
    /// log entry, unlike the single-item reads.
    /// </summary>
    public List<DistributionSummary> ListDistributions()
    {
        List<DistributionSummary> result = null;
        GetLogger().Info(StringTable.GetString299());
        ApiResponse response = client.ListDistributions();
        GetLogger().InfoFormat(StringTable.GetString300(), response.Status.StatusCode);
        // Success is equality with HttpStatusInfo.Ok; any other status is treated as failure,
        // including other success codes.
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            throw error;
        }
        // The using block disposes the reader before the result is returned, so the parsed result
        // cannot rely on the reader afterwards.
        using (XmlReader reader = response.GetXmlReader())
        {
            result = DistributionSummary.ParseList(reader);
        }
        return result;
    }

    /// <summary>
    /// Same request and error handling as ListDistributions, but ParseDictionary returns the
    /// summaries keyed by string.
    /// </summary>
    public Dictionary<string, DistributionSummary> GetDistributionMap()
    {
        Dictionary<string, DistributionSummary> result = null;
        GetLogger().Info(StringTable.GetString299());
        ApiResponse response = client.ListDistributions();
        GetLogger().InfoFormat(StringTable.GetString300(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            result = DistributionSummary.ParseDictionary(reader);
        }
        return result;
    }

    /// <summary>
    /// Fetches one distribution by id and returns the parsed Distribution with the HeaderKey20
    /// header stored in its settings. A non-OK status is logged at Error and thrown as
    /// DistributionReadException.
    /// </summary>
    public Distribution GetDistribution(string id)
    {
        Distribution distribution = null;
        GetLogger().InfoFormat(StringTable.GetString301(), id);
        ApiResponse response = client.GetDistribution(id);
        GetLogger().InfoFormat(StringTable.GetString302(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString303(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            distribution = Distribution.Parse(reader);
        }
        // The header comes from response.Headers, not the body, so it can still be attached after
        // the reader has been closed.
        distribution.GetSettings().SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return distribution;
    }

    /// <summary>
    /// Uses the client's summary request and parses into DistributionInfo; unlike GetDistribution,
    /// no header is copied onto the result.
    /// </summary>
    public DistributionInfo GetDistributionSummary(string id)
    {
        DistributionInfo info = null;
        GetLogger().InfoFormat(StringTable.GetString304(), id);
        ApiResponse response = client.GetDistributionSummary(id);
        GetLogger().InfoFormat(StringTable.GetString305(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString306(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            info = DistributionInfo.FromXml(reader);
        }
        return info;
    }

    /// <summary>
    /// Creates a distribution and requires Created. The body is parsed as a Distribution and tagged
    /// with the HeaderKey20 header, as in GetDistribution.
    /// </summary>
    public Distribution CreateDistribution(string origin, IEnumerable<string> cnames, string comment, bool enabled, string originAccessIdentity, string loggingBucket, string loggingPrefix, List<string> trustedSigners, bool trustedSelf)
    {
        Distribution distribution = null;
        // Filled only when debug logging is enabled; otherwise it stays empty, so the post-request
        // Info message shows an empty cname field.
        StringBuilder cnameList = new StringBuilder();
        if (GetLogger().IsDebugEnabled)
        {
            // When debug is on, cnames is enumerated here before the client receives it, so
            // callers need to pass a sequence that can be enumerated more than once.
            foreach (string cname in cnames)
            {
                cnameList.AppendFormat(StringTable.GetString307(), cname);
            }
            // Although guarded by IsDebugEnabled, the message is written at Info level. TrimEnd
            // drops any trailing '|' characters, so built text "a|b|" becomes "a|b".
            GetLogger().InfoFormat(StringTable.GetString308(), new object[]
            {
                origin,
                cnameList.ToString().TrimEnd(new char[]
                {
                    '|'
                }),
                comment,
                enabled
            });
        }
        // A copy is always passed, and null becomes an empty list, so the client never receives
        // the caller's list or null.
        List<string> signers = (trustedSigners != null) ? new List<string>(trustedSigners) : new List<string>();
        ApiResponse response = client.CreateDistribution(origin, cnames, comment, enabled, originAccessIdentity, loggingBucket, loggingPrefix, signers, trustedSelf);
        GetLogger().InfoFormat(StringTable.GetString309(), new object[]
        {
            origin,
            cnameList.ToString().TrimEnd(new char[]
            {
                '|'
            }),
            comment,
            enabled,
            response.Status.StatusCode
        });
        // Creation succeeds only with Created; an Ok response counts as failure and raises
        // DistributionChangeException.
        if (HttpStatusInfo.Created != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString310(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            distribution = Distribution.Parse(reader);
        }
        distribution.GetSettings().SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return distribution;
    }

    /// <summary>
    /// Sends the whole Distribution and requires Ok. The body is parsed as DistributionInfo rather
    /// than a Distribution, and the HeaderKey20 header is stored on that info; this method does not
    /// write it back to the distribution that was passed in.
    /// </summary>
    public DistributionInfo UpdateDistribution(Distribution distribution)
    {
        DistributionInfo info = null;
        GetLogger().InfoFormat(StringTable.GetString311(), distribution.GetId(), distribution.ToString());
        ApiResponse response = client.UpdateDistribution(distribution);
        GetLogger().InfoFormat(StringTable.GetString312(), distribution.GetId(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString313(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            info = DistributionInfo.FromXml(reader);
        }
        info.SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return info;
    }

    /// <summary>
    /// Deletes a distribution and requires NoContent. A null response counts as a cancellation only
    /// when the token is non-null and IsCancelled returns true; the method then logs a warning and
    /// returns without error.
    /// </summary>
    public void DeleteDistribution(Distribution distribution, CancelToken token)
    {
        ApiResponse response = null;
        GetLogger().InfoFormat(StringTable.GetString314(), distribution.GetId(), distribution.ToString());
        response = client.DeleteDistribution(distribution, token);
        // The token is tested for null before IsCancelled is called, so a null token is never
        // dereferenced.
        if (response == null && token != null && ((CancelToken)(object)token).IsCancelled())
        {
            GetLogger().WarnFormat(StringTable.GetString315(), distribution.GetId(), distribution.ToString());
            return;
        }
        GetLogger().InfoFormat(StringTable.GetString316(), distribution.GetId(), response.Status.StatusCode);
        if (HttpStatusInfo.NoContent != response.Status)
        {
            // Delete failures carry only the error code (element 0) as the message; the error text
            // is dropped.
            Exception error = new DistributionDeleteException(ReadErrorDetails(response)[0]);
            GetLogger().Error(StringTable.GetString317(), error);
            throw error;
        }
    }

    /// <summary>
    /// Marked Obsolete, but it still sends the request and parses the entries into a string-keyed
    /// dictionary of ListEntry. Failure throws without an Error log entry.
    /// </summary>
    [Obsolete]
    public Dictionary<string, ListEntry> ListStreamingDistributions()
    {
        Dictionary<string, ListEntry> result = null;
        GetLogger().Info(StringTable.GetString318());
        ApiResponse response = client.ListStreamingDistributions();
        GetLogger().InfoFormat(StringTable.GetString319(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            result = ListEntry.ParseDictionary(reader);
        }
        return result;
    }

    /// <summary>
    /// Unlike the XmlReader-based reads, the body stream is deserialized in one step by
    /// DistributionList.Deserialize, and only its Items list is returned; no header is copied.
    /// </summary>
    public List<DistributionConfig2> ListDistributionTags()
    {
        GetLogger().Info(StringTable.GetString320());
        ApiResponse response = client.ListDistributionTags();
        GetLogger().InfoFormat(StringTable.GetString321(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            throw error;
        }
        DistributionList list = DistributionList.Deserialize(response.GetStream());
        return list.Items;
    }

    /// <summary>
    /// Same read pattern as GetDistribution, but the body is parsed as a RuleResult with the
    /// HeaderKey20 header stored in its settings.
    /// </summary>
    public RuleResult GetStreamingDistribution(string id)
    {
        RuleResult distribution = null;
        GetLogger().InfoFormat(StringTable.GetString322(), id);
        ApiResponse response = client.GetStreamingDistribution(id);
        GetLogger().InfoFormat(StringTable.GetString323(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString324(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            distribution = RuleResult.Parse(reader);
        }
        distribution.GetSettings().SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return distribution;
    }

    /// <summary>
    /// Deserializes Distribution2 directly from the raw body stream and stores the HeaderKey20
    /// header on result.Config through SetVersion rather than SetETag.
    /// </summary>
    public Distribution2 GetKeyGroup(string id)
    {
        Distribution2 result = null;
        GetLogger().InfoFormat(StringTable.GetString325(), id);
        ApiResponse response = client.GetKeyGroup(id);
        GetLogger().InfoFormat(StringTable.GetString326(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString327(), error);
            throw error;
        }
        result = Distribution2.Deserialize(response.GetStream());
        result.Config.SetVersion(response.Headers[HeaderNames.HeaderKey20]);
        return result;
    }

    /// <summary>
    /// Parses through CachePolicyResult.ReadFrom and attaches no header, unlike
    /// GetStreamingDistributionConfig, which returns the same type with SetETag applied.
    /// </summary>
    public CachePolicyResult GetCachePolicy(string id)
    {
        CachePolicyResult result = null;
        GetLogger().InfoFormat(StringTable.GetString328(), id);
        ApiResponse response = client.GetCachePolicy(id);
        GetLogger().InfoFormat(StringTable.GetString329(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString330(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            result = CachePolicyResult.ReadFrom(reader);
        }
        return result;
    }

    /// <summary>
    /// All four public variants funnel into CreateStreamingDistributionCore. This one passes null
    /// for root object, logging, identity and signers, false for trustedSelf, and custom ports off
    /// (0, 0, OriginProtocolPolicy.NA).
    /// </summary>
    public RuleResult CreateStreamingDistribution(string origin, IEnumerable<string> cnames, string comment, bool enabled, bool isS3Origin, long minTtl)
    {
        return this.CreateStreamingDistributionCore(origin, cnames, comment, enabled, isS3Origin, null, minTtl, null, null, null, null, false, false, 0, 0, OriginProtocolPolicy.NA);
    }

    /// <summary>
    /// Adds root object, logging, identity and signer options but keeps custom ports off.
    /// </summary>
    public RuleResult CreateStreamingDistributionWithComment(string origin, IEnumerable<string> cnames, string comment, bool enabled, bool isS3Origin, string defaultRootObject, long minTtl, string loggingBucket, string loggingPrefix, string originAccessIdentity, List<string> trustedSigners, bool trustedSelf)
    {
        return this.CreateStreamingDistributionCore(origin, cnames, comment, enabled, isS3Origin, defaultRootObject, minTtl, loggingBucket, loggingPrefix, originAccessIdentity, trustedSigners, trustedSelf, false, 0, 0, OriginProtocolPolicy.NA);
    }

    /// <summary>
    /// Turns useCustomPorts on with the given ports and policy and leaves the other optional
    /// settings null or false.
    /// </summary>
    public RuleResult CreateStreamingDistributionWithPolicy(string origin, IEnumerable<string> cnames, string comment, bool enabled, bool isS3Origin, long minTtl, int httpPort, int httpsPort, OriginProtocolPolicy protocolPolicy)
    {
        return this.CreateStreamingDistributionCore(origin, cnames, comment, enabled, isS3Origin, null, minTtl, null, null, null, null, false, true, httpPort, httpsPort, protocolPolicy);
    }

    /// <summary>
    /// Passes every option through and turns useCustomPorts on.
    /// </summary>
    public RuleResult CreateStreamingDistributionWithOptions(string origin, IEnumerable<string> cnames, string comment, bool enabled, bool isS3Origin, string defaultRootObject, long minTtl, string loggingBucket, string loggingPrefix, string originAccessIdentity, List<string> trustedSigners, bool trustedSelf, int httpPort, int httpsPort, OriginProtocolPolicy protocolPolicy)
    {
        return this.CreateStreamingDistributionCore(origin, cnames, comment, enabled, isS3Origin, defaultRootObject, minTtl, loggingBucket, loggingPrefix, originAccessIdentity, trustedSigners, trustedSelf, true, httpPort, httpsPort, protocolPolicy);
    }

    /// <summary>
    /// Mirrors CreateDistribution: the cname text is built only under debug, the signer list is
    /// copied, Created is required, and the HeaderKey20 header is stored on the parsed RuleResult's
    /// settings. The port and policy values are forwarded as given even when useCustomPorts is
    /// false.
    /// </summary>
    private RuleResult CreateStreamingDistributionCore(string origin, IEnumerable<string> cnames, string comment, bool enabled, bool isS3Origin, string defaultRootObject, long minTtl, string loggingBucket, string loggingPrefix, string originAccessIdentity, List<string> trustedSigners, bool trustedSelf, bool useCustomPorts, int httpPort, int httpsPort, OriginProtocolPolicy protocolPolicy)
    {
        RuleResult distribution = null;
        StringBuilder cnameList = new StringBuilder();
        if (GetLogger().IsDebugEnabled)
        {
            foreach (string cname in cnames)
            {
                cnameList.AppendFormat(StringTable.GetString307(), cname);
            }
            GetLogger().InfoFormat(StringTable.GetString331(), new object[]
            {
                origin,
                cnameList.ToString().TrimEnd(new char[]
                {
                    '|'
                }),
                comment,
                enabled,
                isS3Origin,
                defaultRootObject
            });
        }
        // Same null-to-empty copy as in CreateDistribution.
        List<string> signers = (trustedSigners != null) ? new List<string>(trustedSigners) : new List<string>();
        ApiResponse response = client.CreateStreamingDistribution(origin, cnames, comment, enabled, isS3Origin, defaultRootObject, minTtl, loggingBucket, loggingPrefix, originAccessIdentity, signers, trustedSelf, useCustomPorts, httpPort, httpsPort, protocolPolicy);
        GetLogger().InfoFormat(StringTable.GetString332(), new object[]
        {
            origin,
            cnameList.ToString().TrimEnd(new char[]
            {
                '|'
            }),
            comment,
            enabled,
            isS3Origin,
            defaultRootObject,
            response.Status.StatusCode
        });
        if (HttpStatusInfo.Created != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString333(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            distribution = RuleResult.Parse(reader);
        }
        distribution.GetSettings().SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return distribution;
    }

    /// <summary>
    /// Sends the config, requires Created, then stores the HeaderKey20 header on the same config
    /// object through SetVersion, so the caller's object is updated in place. No request is logged
    /// beforehand, and the status is logged only on success.
    /// </summary>
    public void UpdateCachePolicy(DistributionConfigBase config)
    {
        ApiResponse response = client.UpdateCachePolicy(config);
        if (HttpStatusInfo.Created != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString334(), error);
            throw error;
        }
        config.SetVersion(response.Headers[HeaderNames.HeaderKey20]);
        GetLogger().InfoFormat(StringTable.GetString335(), response.Status.StatusCode);
    }

    /// <summary>
    /// Fetches the configuration of a RuleResult and returns it as CachePolicyResult with the
    /// HeaderKey20 header applied. A non-OK status raises DistributionChangeException rather than
    /// the read variant.
    /// </summary>
    public CachePolicyResult GetStreamingDistributionConfig(RuleResult distribution)
    {
        CachePolicyResult result = null;
        GetLogger().InfoFormat(StringTable.GetString336(), distribution.GetId(), distribution.ToString());
        ApiResponse response = client.GetStreamingDistributionConfig(distribution);
        GetLogger().InfoFormat(StringTable.GetString337(), distribution.GetId(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString338(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            result = CachePolicyResult.ReadFrom(reader);
        }
        result.SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return result;
    }

    /// <summary>
    /// Sends the summary, requires Ok and writes the HeaderKey20 header into summary.Config through
    /// SetVersion; the response body is not parsed. The error log message reuses the entry from
    /// GetStreamingDistributionConfig.
    /// </summary>
    public void UpdateOriginAccessRequest(DistributionSummary2 summary)
    {
        GetLogger().InfoFormat(StringTable.GetString339(), summary.Id, summary.ToString());
        ApiResponse response = client.UpdateOriginAccessRequest(summary);
        GetLogger().InfoFormat(StringTable.GetString340(), summary.Id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString338(), error);
            throw error;
        }
        summary.Config.SetVersion(response.Headers[HeaderNames.HeaderKey20]);
    }

    /// <summary>
    /// Same cancellation handling as DeleteDistribution, except that the cancellation is logged at
    /// Info instead of Warn.
    /// </summary>
    public void DeleteStreamingDistribution(RuleResult distribution, CancelToken token)
    {
        ApiResponse response = null;
        GetLogger().InfoFormat(StringTable.GetString341(), distribution.GetId(), distribution.ToString());
        response = client.DeleteStreamingDistribution(distribution, token);
        if (response == null && token != null && ((CancelToken)(object)token).IsCancelled())
        {
            GetLogger().InfoFormat(StringTable.GetString342(), distribution.GetId(), distribution.ToString());
            return;
        }
        GetLogger().InfoFormat(StringTable.GetString343(), distribution.GetId(), response.Status.StatusCode);
        if (HttpStatusInfo.NoContent != response.Status)
        {
            Exception error = new DistributionDeleteException(ReadErrorDetails(response)[0]);
            GetLogger().Error(StringTable.GetString344(), error);
            throw error;
        }
    }

    /// <summary>
    /// Returns identities keyed by string through OriginAccessIdentity2.ParseList. A non-OK status
    /// is logged at Error before DistributionReadException is thrown.
    /// </summary>
    public Dictionary<string, OriginAccessIdentity2> ListOriginAccessIdentities()
    {
        Dictionary<string, OriginAccessIdentity2> result = null;
        GetLogger().Info(StringTable.GetString345());
        ApiResponse response = client.ListOriginAccessIdentities();
        GetLogger().InfoFormat(StringTable.GetString346(), response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString347(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            result = OriginAccessIdentity2.ParseList(reader);
        }
        return result;
    }

    /// <summary>
    /// The id is checked only after the request has been logged. Null and empty ids both throw
    /// ArgumentNullException, and then no request is sent.
    /// </summary>
    public OriginAccessIdentity GetOriginAccessIdentity(string id)
    {
        OriginAccessIdentity identity = null;
        GetLogger().InfoFormat(StringTable.GetString348(), id);
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentNullException(StringTable.GetString151());
        }
        ApiResponse response = client.GetOriginAccessIdentity(id);
        GetLogger().InfoFormat(StringTable.GetString349(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString350(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            identity = OriginAccessIdentity.Parse(reader);
        }
        // The header is stored on identity.Config, not on the identity itself.
        identity.Config.SetETag(response.Headers[HeaderNames.HeaderKey20]);
        return identity;
    }

    /// <summary>
    /// Reads by id into OriginAccessIdentityConfig and requires Ok; no header is attached to the
    /// result.
    /// </summary>
    public OriginAccessIdentityConfig GetInvalidation(string id)
    {
        OriginAccessIdentityConfig config = null;
        GetLogger().InfoFormat(StringTable.GetString351(), id);
        ApiResponse response = client.GetInvalidation(id);
        GetLogger().InfoFormat(StringTable.GetString352(), id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionReadException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString353(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            config = OriginAccessIdentityConfig.Parse(reader);
        }
        return config;
    }

    /// <summary>
    /// Sends a request built from a comment and requires Created rather than Ok. The body is parsed
    /// as OriginAccessIdentity, and unlike GetOriginAccessIdentity no header is copied onto it.
    /// </summary>
    public OriginAccessIdentity GetOriginAccessIdentityConfig(string comment)
    {
        OriginAccessIdentity identity = null;
        GetLogger().InfoFormat(StringTable.GetString354(), comment);
        ApiResponse response = client.GetOriginAccessIdentityConfig(comment);
        GetLogger().InfoFormat(StringTable.GetString355(), comment, response.Status.StatusCode);
        if (HttpStatusInfo.Created != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString356(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            identity = OriginAccessIdentity.Parse(reader);
        }
        return identity;
    }

    /// <summary>
    /// Requires Ok, not Created, and parses the body as OriginAccessIdentityConfig; failures raise
    /// DistributionChangeException.
    /// </summary>
    public OriginAccessIdentityConfig CreateOriginAccessIdentity(OriginAccessIdentity identity)
    {
        OriginAccessIdentityConfig config = null;
        GetLogger().InfoFormat(StringTable.GetString357(), identity.Id, identity.ToString());
        ApiResponse response = client.CreateOriginAccessIdentity(identity);
        GetLogger().InfoFormat(StringTable.GetString358(), identity.Id, response.Status.StatusCode);
        if (HttpStatusInfo.Ok != response.Status)
        {
            Exception error = DistributionChangeException.CreateFromErrors(ReadErrorDetails(response));
            GetLogger().Error(StringTable.GetString359(), error);
            throw error;
        }
        using (XmlReader reader = response.GetXmlReader())
        {
            config = OriginAccessIdentityConfig.Parse(reader);
        }
        return config;
    }

    /// <summary>
    /// Takes no cancellation token, so there is no early return; any status other than NoContent
    /// throws DistributionDeleteException carrying only the error code.
    /// </summary>
    public void DeleteOriginAccessIdentity(OriginAccessIdentity identity)
    {
        ApiResponse response = null;
        GetLogger().InfoFormat(StringTable.GetString360(), identity.Id, identity.ToString());
        response = client.DeleteOriginAccessIdentity(identity);
        GetLogger().InfoFormat(StringTable.GetString361(), identity.Id, response.Status.StatusCode);
        if (HttpStatusInfo.NoContent != response.Status)
        {
            Exception error = new DistributionDeleteException(ReadErrorDetails(response)[0]);
            GetLogger().Error(StringTable.GetString362(), error);
            throw error;
        }
    }

    /// <summary>
    /// Requires Created and parses an Invalidation; any other status throws a plain Exception whose
    /// message is the error code from ReadErrorDetails.
    /// </summary>
    public Invalidation CreateInvalidation(string distributionId, InvalidationBatch2 batch)
    {
        ApiResponse response = null;
        // batch.paths must be non-null because Count is read for this log message before the
        // request. Only the first and last paths are logged: with "/a","/b","/c" the message shows
        // "/a" and "/c". With one path the last slot shows the fallback string, and with none both
        // slots do.
        GetLogger().InfoFormat(StringTable.GetString363(), new object[]
        {
            distributionId,
            (batch.paths.Count > 0) ? batch.paths[0] : StringTable.GetString364(),
            (batch.paths.Count > 1) ? batch.paths[batch.paths.Count - 1] : StringTable.GetString364()
        });
        response = client.CreateInvalidation(distributionId, batch);
        GetLogger().InfoFormat(StringTable.GetString365(), distributionId, response.Status.StatusCode);
        if (response.Status == HttpStatusInfo.Created)
        {
            Invalidation result;
            using (XmlReader reader = response.GetXmlReader())
            {
                Invalidation invalidation = Invalidation.Parse(reader);
                result = invalidation;
            }
            return result;
        }
        Exception error = new Exception(ReadErrorDetails(response)[0]);
        GetLogger().Error(StringTable.GetString366(), error);
        throw error;
    }

    /// <summary>
    /// Looks up one invalidation of a distribution and requires Ok. Otherwise it throws a plain
    /// Exception carrying the error code, and the error log message is pre-formatted with both ids.
    /// </summary>
    public Invalidation GetInvalidationForDistribution(string distributionId, string invalidationId)
    {
        ApiResponse response = null;
        GetLogger().InfoFormat(StringTable.GetString367(), distributionId, invalidationId);
        response = client.GetInvalidationForDistribution(distributionId, invalidationId);
        GetLogger().InfoFormat(StringTable.GetString368(), distributionId, invalidationId, response.Status.StatusCode);
        if (response.Status == HttpStatusInfo.Ok)
        {
            Invalidation result;
            using (XmlReader reader = response.GetXmlReader())
            {
                Invalidation invalidation = Invalidation.Parse(reader);
                result = invalidation;
            }
            return result;
        }
        Exception error = new Exception(ReadErrorDetails(response)[0]);
        GetLogger().Error(string.Format(StringTable.GetString369(), distributionId, invalidationId), error);
        throw error;
    }

    /// <summary>
    /// Sends distributionId with marker and maxItems and parses the Ok body as an InvalidationList.
    /// Failure throws a plain Exception and logs all three inputs.
    /// </summary>
    public InvalidationList CreateKeyGroup(string distributionId, string marker, long maxItems)
    {
        GetLogger().InfoFormat(StringTable.GetString370(), distributionId, marker, maxItems);
        ApiResponse response = client.CreateKeyGroup(distributionId, marker, maxItems);
        GetLogger().InfoFormat(StringTable.GetString371(), distributionId, response.Status.StatusCode);
        if (response.Status == HttpStatusInfo.Ok)
        {
            InvalidationList result;
            using (XmlReader reader = response.GetXmlReader())
            {
                InvalidationList list = InvalidationList.Parse(reader);
                // Extra debug entry through LogFacade, written while the reader is still open.
                LogFacade.Debug3(StringTable.GetString372());
                result = list;
            }
            return result;
        }
        Exception error = new Exception(ReadErrorDetails(response)[0]);
        GetLogger().Error(string.Format(StringTable.GetString373(), distributionId, marker, maxItems), error);
        throw error;
    }

    /// <summary>
    /// Issues an HTTP GET outside the client: the key becomes a path-style canonical URI appended
    /// to baseUrl with a StringTable separator. On 200 the body is wrapped in a ResponseStream that
    /// forwards progress to the token, with the total taken from the HeaderKey13 header. The caller
    /// owns the returned stream.
    /// </summary>
    public Stream OpenDownloadStream(string baseUrl, string key, CancelToken progress)
    {
        GetLogger().DebugFormat(StringTable.GetString374(), baseUrl, key);
        string path = S3ClientBase.BuildCanonicalUri(string.Empty, key, null, TorbeRo.Base.HttpUtil.RequestStyle.Path, true, true);
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(baseUrl + StringTable.GetString4() + path));
        // HttpWebRequest.GetResponse throws WebException for error statuses, so those failures
        // propagate from here and never reach the status check below.
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        // Convert.ToInt64 returns 0 for a missing (null) header, which makes the reported total 0;
        // a non-numeric value throws FormatException.
        long contentLength = Convert.ToInt64(response.Headers[HeaderNames.HeaderKey13]);
        if (HttpStatusCode.OK == response.StatusCode)
        {
            ResponseStream stream = new ResponseStream(response.GetResponseStream());
            // The handler captures progress and contentLength, so each event reports the
            // transferred count against that fixed total, for example 512 of 2048 bytes.
            stream.AddProgressHandler(delegate(object sender, ProgressEventArgs args)
            {
                progress.ReportProgress(new ProgressEventArgs(args.GetBytesTransferred(), contentLength));
            });
            GetLogger().DebugFormat(StringTable.GetString375(), baseUrl, key);
            return stream;
        }
        // Reached only for non-error statuses other than 200; the body is not read, and the
        // ApplicationException carries the status description.
        GetLogger().ErrorFormat(StringTable.GetString376(), baseUrl, key, response.StatusDescription);
        throw new ApplicationException(response.StatusDescription);
    }

    /// <summary>
    /// Same as OpenDownloadStream, but the URL is used as given, with no canonical-path building.
    /// </summary>
    public Stream OpenUrlStream(string url, CancelToken progress)
    {
        GetLogger().DebugFormat(StringTable.GetString377(), url);
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        long contentLength = Convert.ToInt64(response.Headers[HeaderNames.HeaderKey13]);
        if (HttpStatusCode.OK == response.StatusCode)
        {
            ResponseStream stream = new ResponseStream(response.GetResponseStream());
            stream.AddProgressHandler(delegate(object sender, ProgressEventArgs args)
            {
                progress.ReportProgress(new ProgressEventArgs(args.GetBytesTransferred(), contentLength));
            });
            GetLogger().DebugFormat(StringTable.GetString378(), url);
            return stream;
        }
        GetLogger().ErrorFormat(StringTable.GetString379(), url, response.StatusDescription);
        throw new ApplicationException(response.StatusDescription);
    }
}
