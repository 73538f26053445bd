/*
 * Builds, signs and sends HTTP requests to a storage service on top of the base RequestClient.
 * Almost every public operation ends in the main CreateRequest overload. That overload picks
 * virtual-host or path addressing, fills in the required headers and checks header combinations.
 * It then hands a ClientRequest, tagged with a SignedRequest, to base.Execute. ConfigureRequest,
 * an override of a base member, signs an HttpWebRequest using either HMAC-SHA1 over
 * CanonicalString (computed locally or by a gateway service) or an OAuth token. Shared state
 * includes a static token pool keyed by product id under a lock, a static gateway client, and the
 * per-instance clock skew that a 403 retry can reset. PostObject and CreateSignedUrl also replace
 * base.BaseUri, which later requests on the same instance then use.
 */
using ChunkResponse = ApiResponse;
using HeaderMap = CaseInsensitiveDictionary;
using IRequestSettings = RequestOptions;
using TokenResponse = JsonObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.SG;
using TorbeRo.GoogleClient.Chunks;
using TorbeRo.GoogleClient.Data;
using TorbeRo.GoogleClient.Google;
using TorbeRo.GoogleClient.Properties;
using Strings;

public class StorageClient : RequestClient
{
	/// <summary>
	/// Sent under MetaStorageHeader on every request built by the main CreateRequest overload.
	/// </summary>
	private static string _Version = StringTable.DecodedText310();
	/// <summary>
	/// Guards _TokenPool; because it is static, all StorageClient instances contend on this one
	/// lock.
	/// </summary>
	private static object _LockToken = new object();
	/// <summary>
	/// Static cache of auth tokens keyed by product id, so every instance with the same product id
	/// shares one token until ClearToken removes it.
	/// </summary>
	private static Dictionary<string, TorbeRo.GoogleClient.Data.AuthToken> _TokenPool = new Dictionary<string, TorbeRo.GoogleClient.Data.AuthToken>();

	private string m_ProductId;
	private TorbeRo.GoogleClient.Data.AuthType m_AuthType;

	/// <summary>
	/// IsValidBucketName rejects any name this pattern matches, once the requested naming level is
	/// above BucketNaming.Valid.
	/// </summary>
	private static readonly Regex m_RegIPAddress = new Regex(StringTable.DecodedText311());
	/// <summary>
	/// The pattern is built by joining every name in HeaderNames.All with a separator between a
	/// prefix and a suffix; CanonicalString matches it against the relative path and reads group 1
	/// to decide which subresource enters the string to sign.
	/// </summary>
	private static readonly Regex m_RegSubresource = new Regex(StringTable.DecodedText312() + CollectionHelper.Join<string>(StringTable.DecodedText313(), HeaderNames.All) + StringTable.DecodedText314());

	/// <summary>
	/// Not readonly because ConfigureRequest overwrites it through the out parameter of the gateway
	/// call when UseGateway is set.
	/// </summary>
	private string m_AccessKeyId;
	private readonly string m_SecretAccessKey;
	/// <summary>
	/// Called once per request attempt to produce fresh retry settings; the main CreateRequest
	/// overload calls it a second time for the ClientRequest itself.
	/// </summary>
	private readonly Fn<IRequestSettings> _SettingsFn;
	private readonly bool m_bIsSecured;
	private string m_sAuthority;
	/// <summary>
	/// When true, CreateRequest adds the version header; no constructor shown here assigns it.
	/// </summary>
	private readonly bool m_bSendVersionHeader;
	/// <summary>
	/// Created lazily by GetSecurityGateway from the SessionToken of the first caller; later
	/// instances reuse it whatever their own SessionToken is.
	/// </summary>
	private static TorbeRo.Client.SG.GatewayClient _SecurityGateway = null;

	/// <summary>
	/// GetSecurityGateway uses this as the base URL of the gateway service.
	/// </summary>
	public string SessionToken { get; set; }

	/// <summary>
	/// With AccessAndSecretKey auth, true makes ConfigureRequest ask the gateway for the signature,
	/// passing BucketName, ObjectKey and VersionId, instead of computing the HMAC locally.
	/// </summary>
	public bool UseGateway { get; set; }

	public string BucketName { get; set; }

	public string ObjectKey { get; set; }

	public string VersionId { get; set; }

	public bool SupportsResume
	{
		get { return true; }
	}

	/// <summary>
	/// Runs once before first use of the type and registers a host, built from a table string plus
	/// ObjectAclKey, with the certificate validator.
	/// </summary>
	static StorageClient()
	{
		CertificateValidator.GetInstance().AddIgnoredHost(StringTable.DecodedText315() + GoogleConstants.ObjectAclKey);
	}

	/// <summary>
	/// Each read returns a new delegate, and each call of that delegate builds a new
	/// ExponentialBackoff from the current global options. Changes to RetryAttempts or
	/// TimeBetweenRetryAttempts therefore reach later requests.
	/// </summary>
	internal static Fn<IRequestSettings> GetDefaultClockFactory
	{
		get
		{
			return () => new ExponentialBackoff(ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
		}
	}

	/// <summary>
	/// Makes the five-argument string constructor build a non-secure scheme.
	/// </summary>
	private static bool DefaultUseHttps
	{
		get { return false; }
	}

	/// <summary>
	/// Chooses the scheme prefix from isHttps. Trailing slashes are stripped from uriStr before the
	/// suffix is added, so "host/" and "host" give the same Uri. An empty or null uriStr falls back
	/// to the default host in BucketAclKey.
	/// </summary>
	private static Uri GetUri(bool isHttps, string uriStr)
	{
		if (!string.IsNullOrEmpty(uriStr))
		{
			return new Uri((isHttps ? StringTable.DecodedText317() : StringTable.DecodedText316()) + StringTable.DecodedText297() + uriStr.TrimEnd('/') + StringTable.DecodedText1());
		}
		return new Uri((isHttps ? StringTable.DecodedText317() : StringTable.DecodedText316()) + StringTable.DecodedText297() + GoogleConstants.BucketAclKey);
	}

	/// <summary>
	/// Converts the string with new Uri, so a malformed url throws UriFormatException before any
	/// field is set.
	/// </summary>
	public StorageClient(string productToken, string serviceUrl) : this(productToken, new Uri(serviceUrl))
	{
	}

	/// <summary>
	/// Added to DateTime.Now by FormatDate; zero until set through ClockSkew or by the 403 retry in
	/// CreateRequest.
	/// </summary>
	private TimeSpan _TimeShift = TimeSpan.Zero;

	/// <summary>
	/// Sets only the product id and the default settings factory; credentials, auth type, authority
	/// and the secure flag keep their defaults. Every credentialed constructor chains through here
	/// first.
	/// </summary>
	public StorageClient(string productToken, Uri serviceUrl) : base(serviceUrl)
	{
		this.m_ProductId = productToken;
		this._SettingsFn = GetDefaultClockFactory;
	}

	public StorageClient(string productToken, string accessKeyID, string secretAccessKey, TorbeRo.GoogleClient.Data.AuthType authType, string serviceUrl) : this(productToken, accessKeyID, secretAccessKey, authType, serviceUrl, DefaultUseHttps)
	{
	}

	public StorageClient(string productToken, string accessKeyID, string secretAccessKey, TorbeRo.GoogleClient.Data.AuthType authType, string serviceUrl, bool isHttps) : this(productToken, accessKeyID, secretAccessKey, authType, serviceUrl, isHttps, GetDefaultClockFactory)
	{
	}

	public StorageClient(string productToken, string accessKeyID, string secretAccessKey, TorbeRo.GoogleClient.Data.AuthType authType, string serviceUrl, bool isHttps, Fn<RequestOptions> settingsFn) : this(productToken, accessKeyID, secretAccessKey, authType, GetUri(isHttps, serviceUrl), settingsFn)
	{
	}

	/// <summary>
	/// Copies credentials, auth type and settings factory to a new service URL. The gateway-related
	/// properties are copied only when the source uses the gateway, and ClockSkew is not copied, so
	/// it starts at zero.
	/// </summary>
	public StorageClient(StorageClient other, Uri serviceUrl) : this(other.m_ProductId, other.AccessKeyId, other.m_SecretAccessKey, other.m_AuthType, serviceUrl, other._SettingsFn)
	{
		if (other.UseGateway)
		{
			this.BucketName = other.BucketName;
			this.ObjectKey = other.ObjectKey;
			this.VersionId = other.VersionId;
			this.SessionToken = other.SessionToken;
			this.UseGateway = other.UseGateway;
		}
	}

	protected StorageClient(string productToken, string accessKeyID, string secretAccessKey, TorbeRo.GoogleClient.Data.AuthType authType, Uri serviceUrl) : this(productToken, accessKeyID, secretAccessKey, authType, serviceUrl, GetDefaultClockFactory)
	{
	}

	/// <summary>
	/// A null or empty key id or secret throws ArgumentException after the base constructor has
	/// already run. The authority, including a non-default port, and the secure flag both come from
	/// serviceUrl. The scheme comparison ignores case, so "HTTPS" and "https" both count as
	/// secured.
	/// </summary>
	private StorageClient(string productToken, string accessKeyID, string secretAccessKey, TorbeRo.GoogleClient.Data.AuthType authType, Uri serviceUrl, Fn<RequestOptions> settingsFn) : this(productToken, serviceUrl)
	{
		if (string.IsNullOrEmpty(accessKeyID))
			throw new ArgumentException(Resources.strAccessKeyIDCannotBeBlank);

		if (string.IsNullOrEmpty(secretAccessKey))
			throw new ArgumentException(Resources.strSecretAccessKeyCannotBeBlank);

		this.m_AuthType = authType;
		this.m_AccessKeyId = accessKeyID;
		this.m_SecretAccessKey = secretAccessKey;
		this._SettingsFn = settingsFn ?? GetDefaultClockFactory;
		m_sAuthority = serviceUrl.Authority;
		m_bIsSecured = serviceUrl.Scheme.Equals(StringTable.DecodedText317(), StringComparison.InvariantCultureIgnoreCase);
	}

	public string AccessKeyId
	{
		get { return m_AccessKeyId; }
	}

	public bool UseHttps
	{
		get { return m_bIsSecured; }
	}

	public TimeSpan ClockSkew
	{
		get { return _TimeShift; }
		set { _TimeShift = value; }
	}

	/// <summary>
	/// The first caller for a product id fetches a token while holding the static lock, so
	/// concurrent callers wait on that network call. After that the cached token is returned as is;
	/// only ClearToken makes the next call fetch a new one.
	/// </summary>
	private TorbeRo.GoogleClient.Data.AuthToken GetToken(CancelToken options)
	{
		TorbeRo.GoogleClient.Data.AuthToken rval;
		lock (_LockToken)
		{
			if (!_TokenPool.ContainsKey(m_ProductId))
			{
				rval = ObtainToken(options);
				_TokenPool.Add(m_ProductId, rval);
			}
			else
			{
				rval = _TokenPool[m_ProductId];
			}
		}
		return rval;
	}

	/// <summary>
	/// Removing a product id that has no entry does nothing.
	/// </summary>
	private void ClearToken()
	{
		lock (_LockToken)
		{
			if (_TokenPool.ContainsKey(m_ProductId))
			{
				_TokenPool.Remove(m_ProductId);
			}
		}
	}

	/// <summary>
	/// Requests a token with the stored key id and secret, then parses the response according to
	/// m_AuthType.
	/// </summary>
	private TorbeRo.GoogleClient.Data.AuthToken ObtainToken(CancelToken options)
	{
		OAuthClient login = new OAuthClient(m_AccessKeyId, m_SecretAccessKey);
		TokenResponse ws = login.RequestToken(StringTable.DecodedText318());
		TorbeRo.GoogleClient.Data.AuthToken authToken = TorbeRo.GoogleClient.Data.AuthToken.Parse(m_AuthType, ws);
		return authToken;
	}

	/// <summary>
	/// Passes an empty header map and buffers the response (hinted true).
	/// </summary>
	public ChunkResponse SendGet(RequestStyle type, string bucket)
	{
		HeaderMap headers = new HeaderMap(false);
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, null, HeaderNames.BucketSubresource, headers, null, true, null);
	}

	public ChunkResponse SendGetWithKey(RequestStyle type, string bucket, string objectKey)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, objectKey, HeaderNames.KeySubresource, null);
	}

	/// <summary>
	/// The result depends only on the default host, bucketName and fileName; type, method and
	/// expires do not enter the formatted string.
	/// </summary>
	public string FormatSignedUrl(RequestStyle type, string method, string bucketName, string fileName, DateTime expires)
	{
		return string.Format(StringTable.DecodedText319(), GoogleConstants.BucketAclKey, bucketName, fileName);
	}

	/// <summary>
	/// Asks for VHost style, but CreateRequest overrides requestType whenever the authority differs
	/// from the default host or a bucket is given.
	/// </summary>
	public ChunkResponse SendHead(string bucket)
	{
		ApiResponse rval = CreateRequest(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucket, null, HeaderNames.StateSubresource, null, null, false, null);
		return rval;
	}

	/// <summary>
	/// The XML stream is disposed only after CreateRequest returns. Since a body is present and
	/// retryWithBody ends up false, a 403 here is not retried for clock skew.
	/// </summary>
	public ChunkResponse PutBucketVersioning(string bucket, BucketVersioningInfo versioningInfo)
	{
		ChunkResponse rval = null;
		using (System.IO.Stream xmlstm = versioningInfo.ToXmlStream())
		{
			rval = CreateRequest(RequestStyle.VHost, FormatValidator.AllowedVerb3, bucket, null, HeaderNames.StateSubresource, null, xmlstm, false, null);
		}
		return rval;
	}

	/// <summary>
	/// Same as SendPostWithBody with no object key, so only the bucket and subresource form the
	/// path.
	/// </summary>
	public ChunkResponse SendPost(RequestStyle type, string bucket)
	{
		return SendPostWithBody(type, bucket, null);
	}

	public ChunkResponse SendPostWithBody(RequestStyle type, string bucket, string objectKey)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, objectKey, HeaderNames.BodySubresource, null);
	}

	public ChunkResponse SendPut(RequestStyle type, string bucket, Stream dataStream)
	{
		return SendPutWithStream(type, bucket, null, dataStream);
	}

	/// <summary>
	/// Goes through the overload that passes retryWithBody false, so a 403 with a body attached is
	/// returned without a skew retry.
	/// </summary>
	public ChunkResponse SendPutWithStream(RequestStyle type, string bucket, string objectKey, Stream dataStream)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, HeaderNames.BodySubresource, dataStream, null);
	}

	/// <summary>
	/// No bucket or key, so with the default authority the path-style request stays path-style and
	/// the resource path is empty.
	/// </summary>
	public ChunkResponse ListBuckets()
	{
		return CreateRequest(RequestStyle.Path, FormatValidator.AllowedVerb1, null, null, null, null);
	}

	public ChunkResponse GetBucketRoot()
	{
		return CreateRequest(RequestStyle.Path, FormatValidator.AllowedVerb4, null, null, null, null);
	}

	/// <summary>
	/// Routes to SendWithVersionQuery with no key and no version, so no query is added and the
	/// AllowedVerb4 verb is sent.
	/// </summary>
	public ChunkResponse SendDelete(RequestStyle type, string bucket)
	{
		return SendWithVersionQuery(type, bucket, null, null);
	}

	public ApiResponse SendWithOptions(RequestStyle type, string bucket, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, null, null, options);
	}

	/// <summary>
	/// SendWithHeadersAlt builds exactly the same request; both turn queryParams into the
	/// subresource string.
	/// </summary>
	public ApiResponse SendWithHeaders(RequestStyle type, string bucket, CaseInsensitiveDictionary queryParams, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, null, CollectionHelper.ToQueryString(queryParams), options);
	}

	public ApiResponse SendWithHeadersAlt(RequestStyle type, string bucket, CaseInsensitiveDictionary queryParams, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, null, CollectionHelper.ToQueryString(queryParams), options);
	}

	/// <summary>
	/// The subresource is a table template filled with uploadId; with hinted false the response is
	/// not buffered.
	/// </summary>
	public ApiResponse SendWithCopySource(RequestStyle type, string bucket, string objectKey, string uploadId, CaseInsensitiveDictionary headers, CancelToken options)
	{
		string subResource = string.Format(StringTable.DecodedText320(), uploadId);
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, subResource, headers, null, false, options);
	}

	/// <summary>
	/// The body is a table template filled with one of two state strings chosen by enabled.
	/// </summary>
	public ChunkResponse SendWithVersioning(RequestStyle type, string bucket, bool enabled)
	{
		string state = !enabled ? StringTable.DecodedText322() : StringTable.DecodedText321();
		string body = string.Format(StringTable.DecodedText323(), state);
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, null, StringTable.DecodedText324(), CollectionHelper.ToStream(body), null);
	}

	/// <summary>
	/// Delegates to CreateBucket with Datacenter.US, so it sends the same request as
	/// CreateBucket(bucket, Datacenter.US).
	/// </summary>
	public ChunkResponse GetBucketLocation(string bucket)
	{
		return CreateBucket(bucket, Datacenter.US);
	}

	/// <summary>
	/// For US no location body is built and the request is path style. For any other datacenter the
	/// lower-cased region name from DatacenterMapper is formatted into a body sent in VHost style.
	/// </summary>
	public ChunkResponse CreateBucket(string bucket, Datacenter location)
	{
		string actualNameLocation = null;
		switch (location)
		{
			case Datacenter.US:
				actualNameLocation = null;
				break;
			default:
				actualNameLocation = string.Format(StringTable.DecodedText325(), DatacenterMapper.GetRegionName(location).ToLowerInvariant());
				break;
		}
		if (actualNameLocation == null)
			return CreateRequest(RequestStyle.Path, FormatValidator.AllowedVerb3, bucket, null, null, null);
		return CreateRequest(RequestStyle.VHost, FormatValidator.AllowedVerb3, bucket, null, null, CollectionHelper.ToStream(actualNameLocation), null);
	}

	public ChunkResponse SendWithSubresource(RequestStyle type, string bucket)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb2, bucket, null, null, null);
	}

	public ChunkResponse SendWithQuery(RequestStyle type, string bucket, string objectKey)
	{
		return SendWithVersionQuery(type, bucket, objectKey, null);
	}

	/// <summary>
	/// A version query is added only for a non-empty versionId; a fixed header value is always set
	/// and the response is buffered.
	/// </summary>
	public ChunkResponse SendWithVersionQuery(RequestStyle type, string bucket, string objectKey, string versionId)
	{
		string sQuery = null;
		HeaderMap queryParams;
		if (!string.IsNullOrEmpty(versionId))
		{
			queryParams = new HeaderMap(true);
			queryParams[HeaderNames.VersionIdParam] = versionId;
			sQuery = CollectionHelper.ToQueryString(queryParams);
		}
		HeaderMap headers = new HeaderMap(false);
		headers[global::HeaderNames.HeaderKey03] = StringTable.DecodedText15();
		return CreateRequest(type, FormatValidator.AllowedVerb4, bucket, objectKey, sQuery, headers, null, true, null);
	}

	/// <summary>
	/// Same version-query rule as SendWithVersionQuery, but with the AllowedVerb2 verb and no extra
	/// headers.
	/// </summary>
	public ChunkResponse SendListObjects(RequestStyle type, string bucket, string objectKey, string versionId)
	{
		string sQuery = null;
		if (!string.IsNullOrEmpty(versionId))
		{
			HeaderMap queryParams = new HeaderMap(true);
			queryParams[HeaderNames.VersionIdParam] = versionId;
			sQuery = CollectionHelper.ToQueryString(queryParams);
		}
		return CreateRequest(type, FormatValidator.AllowedVerb2, bucket, objectKey, sQuery, null);
	}

	public ApiResponse SendObject(RequestStyle type, string bucket, string objectKey, string versionId, CancelToken options)
	{
		return SendObjectWithMetadata(type, bucket, objectKey, versionId, null, true, options);
	}

	/// <summary>
	/// When metadata is given, the header map is replaced by a new one. The earlier HeaderKey03
	/// entry is dropped, and only the header holding metadata.ToString() is sent.
	/// </summary>
	public ApiResponse SendObjectWithMetadata(RequestStyle type, string bucket, string objectKey, string versionId, ChunkRange metadata, bool hinted, CancelToken options)
	{
		string sQuery = null;
		HeaderMap queryParams;
		if (!string.IsNullOrEmpty(versionId))
		{
			queryParams = new HeaderMap(true);
			queryParams[HeaderNames.VersionIdParam] = versionId;
			sQuery = CollectionHelper.ToQueryString(queryParams);
		}
		HeaderMap headers = new HeaderMap(false);
		headers[global::HeaderNames.HeaderKey03] = StringTable.DecodedText15();
		if (metadata != null)
		{
			headers = new HeaderMap(false);
			headers[global::HeaderNames.HeaderKey36] = metadata.ToString();
		}
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, objectKey, sQuery, headers, null, hinted, options);
	}

	public ApiResponse SendStream(RequestStyle type, string bucket, string objectKey, Stream dataStream, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, null, dataStream, options);
	}

	/// <summary>
	/// Wraps the caller's stream in a delegate that always returns the same instance.
	/// </summary>
	public ApiResponse SendStreamWithHeaders(RequestStyle type, string bucket, string objectKey, CaseInsensitiveDictionary headers, Stream dataStream, CancelToken options)
	{
		return SendStreamFactory(type, bucket, objectKey, headers, () => dataStream, false, options);
	}

	/// <summary>
	/// dataStreamFn is invoked once, here, and the resulting stream is wrapped again further down,
	/// so a retry reuses that same stream rather than a fresh one.
	/// </summary>
	public ApiResponse SendStreamFactory(RequestStyle type, string bucket, string objectKey, CaseInsensitiveDictionary headers, Fn<Stream> dataStreamFn, bool hinted, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, null, headers, dataStreamFn == null ? null : dataStreamFn(), hinted, options);
	}

	/// <summary>
	/// Writes the copy-source header as the escaped source bucket and key joined by a table
	/// separator. The directive header is the enum name in upper case. requestHeaders is wrapped in
	/// a new HeaderMap before these entries are set.
	/// </summary>
	public ApiResponse CopyObject(RequestStyle type, string sourceBucket, string sourceKey, string requestedVersionID, string targetBucket, string newKey, MetadataDirective metaDirective, CaseInsensitiveDictionary requestHeaders, CancelToken options)
	{
		HeaderMap customHeaders = new HeaderMap(requestHeaders ?? new HeaderMap(false), false);
		customHeaders[GoogleConstants.MetaHeaders.MetaOwnerHeader] = StringTable.DecodedText1() + CollectionHelper.EscapePath(sourceBucket) + StringTable.DecodedText1() + CollectionHelper.EscapePath(sourceKey);
		customHeaders[GoogleConstants.MetaHeaders.MetaCreatedHeader] = metaDirective.ToString().ToUpper();
		// With a requested version, the version id is appended to the copy-source value after a
		// table separator.
		if (!string.IsNullOrEmpty(requestedVersionID))
		{
			customHeaders[GoogleConstants.MetaHeaders.MetaOwnerHeader] = customHeaders[GoogleConstants.MetaHeaders.MetaOwnerHeader] + StringTable.DecodedText326() + requestedVersionID;
		}
		return CreateRequest(type, FormatValidator.AllowedVerb3, targetBucket, newKey, null, customHeaders, null, true, options);
	}

	/// <summary>
	/// Applies stricter checks as bucketNfo rises past Valid and ValidDNS, relying on the enum
	/// ordering. For example, "My_Bucket" (9 chars, allowed characters) passes at Valid but fails
	/// at ValidDNS because it is not lower case. A 100-character lower-case name can pass ValidDNS
	/// but fails the 63-character limit at the stricter level.
	/// </summary>
	public bool IsValidBucketName(string bucket, BucketNaming bucketNfo)
	{
		if (string.IsNullOrEmpty(bucket))
			return false;
		if (bucket.Length < 3 || bucket.Length > 255)
			return false;
		// Every character must be one of '_', '.', '-', an ASCII digit or an ASCII letter;
		// anything else, including non-ASCII letters, fails at once.
		foreach(char c in bucket)
		{
			if (!CollectionHelper.A(c, new object[] { '_', '.', '-' }))
			{
				if ('0' > c || c > '9')
				{
					if  ('A' > c || c > 'Z')
					{
						if ('a' > c || c > 'z')
							return false;
					}
				}
			}
		}
		if (bucketNfo <= BucketNaming.Valid)
			return true;
		if (!char.IsLetterOrDigit(bucket[0]))
			return false;
		if (bucket != bucket.ToLower())
			return false;
		if (m_RegIPAddress.IsMatch(bucket))
			return false;
		if (bucketNfo <= BucketNaming.ValidDNS)
			return true;
		if (bucket.Contains(StringTable.DecodedText327()))
			return false;
		if (bucket.Length < 3 || bucket.Length > 63)
			return false;
		if (bucket[bucket.Length - 1] == '-')
			return false;
		if (bucket.Contains(StringTable.DecodedText328()) || bucket.Contains(StringTable.DecodedText329()))
			return false;
		return true;
	}

	/// <summary>
	/// A C# char is at most 0xFFFF, so only the NUL character makes this return false. A null
	/// nodeText throws NullReferenceException.
	/// </summary>
	public bool IsValidXmlText(String nodeText)
	{
		foreach (char c in nodeText)
		{
			int ic = c;
			if (ic == 0 || ic > 0x10FFFF)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Replaces the five XML special characters with table strings. Other characters are kept when
	/// their code is at least 32 and not 247, or when they are tab, LF or CR. The rest, such as
	/// code 7 or 247, become a character reference. For example, 'A' stays 'A', and the bell
	/// character (7) becomes a reference.
	/// </summary>
	public string EscapeXml(string str)
	{
		StringBuilder sb = new StringBuilder();

		foreach (char c in str)
		{
			int ic = c;
			if (c == '&')
			{
				sb.Append(StringTable.DecodedText330());
				continue;
			}

			if (c == '\"')
			{
				sb.Append(StringTable.DecodedText331());
				continue;
			}

			if (c == '\'')
			{
				sb.Append(StringTable.DecodedText332());
				continue;
			}

			if (c == '<')
			{
				sb.Append(StringTable.DecodedText333());
				continue;
			}

			if (c == '>')
			{
				sb.Append(StringTable.DecodedText334());
				continue;
			}

			if (ic >= 32 && ic != 247 || CollectionHelper.A(ic, new object[] { 9, 10, 13 }))
			{
				sb.Append(c);
				continue;
			}

			sb.Append(CollectionHelper.ToCharReference(c));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Both GetBucket and GetBucketAlt send the path-style request built by SendDelete.
	/// </summary>
	public ChunkResponse GetBucket(string bucket)
	{
		return SendDelete(RequestStyle.Path, bucket);
	}

	public ChunkResponse GetBucketAlt(string bucket)
	{
		return SendDelete(RequestStyle.Path, bucket);
	}

	/// <summary>
	/// Writes a policy document holding an expiration and an array of five single-member condition
	/// objects: bucket, key, acl, a fixed pair and the file name. The form fields written below
	/// must carry the same values for the policy to match.
	/// </summary>
	public void PostObject(string bucket, string objectKey, string fileName, string acl, DateTime expires, Stream dataStream, Action<ApiResponse> respHandler, CancelToken options)
	{
		XmlRequestWriter policyWriter = new XmlRequestWriter();
		using (policyWriter.BeginObject())
		{
			policyWriter.WriteMember(StringTable.DecodedText335(), CollectionHelper.ToIso8601WithMilliseconds(expires));
			policyWriter.WriteName(StringTable.DecodedText336());
			using (policyWriter.BeginArray())
			{
				using (policyWriter.BeginObject())
				{
					policyWriter.WriteMember(StringTable.DecodedText171(), bucket);
				}
				using (policyWriter.BeginObject())
				{
					policyWriter.WriteMember(StringTable.DecodedText337(), objectKey);
				}
				using (policyWriter.BeginObject())
				{
					policyWriter.WriteMember(StringTable.DecodedText338(), acl);
				}
				using (policyWriter.BeginObject())
				{
					policyWriter.WriteMember(StringTable.DecodedText339(), StringTable.DecodedText340());
				}
				using (policyWriter.BeginObject())
				{
					policyWriter.WriteMember(StringTable.DecodedText341(), fileName);
				}
			}
		}
		// Replaces the instance's BaseUri with a bucket-specific address, which stays in effect
		// for later requests made through this client.
		base.BaseUri = new Uri(string.Format(StringTable.DecodedText342(), bucket, GoogleConstants.BucketAclKey));
		// The policy is the UTF-8 bytes of the document passed through CollectionHelper.c. The
		// signature is HMAC-SHA1 of that policy text keyed by the secret, passed through the same
		// helper.
		string policy = CollectionHelper.c(Encoding.UTF8.GetBytes(policyWriter.ToString()));
		string signature = CollectionHelper.c(CollectionHelper.HmacSha1(Encoding.UTF8, m_SecretAccessKey, policy));
		HeaderMap headers = new HeaderMap(false);
		MemoryStream body = new MemoryStream();
		// Headers are handed to the multipart writer along with the body; the file part is written
		// last, after all plain fields.
		using (MultipartBodyWriter form = new MultipartBodyWriter(new BinaryWriter(body), headers))
		{
			form.WriteField(StringTable.DecodedText337(), objectKey);
			form.WriteField(StringTable.DecodedText338(), acl);
			form.WriteField(StringTable.DecodedText341(), fileName);
			form.WriteField(StringTable.DecodedText339(), StringTable.DecodedText340());
			form.WriteField(StringTable.DecodedText343(), AccessKeyId);
			form.WriteField(StringTable.DecodedText344(), policy);
			form.WriteField(StringTable.DecodedText345(), signature);
			form.WriteFile(StringTable.DecodedText41(), StringTable.DecodedText346(), fileName, dataStream);
		}
		// Rewinds the body so Execute reads the form from its first byte; the response goes only
		// to respHandler.
		body.Position = 0L;
		base.Execute(PostRequest.Create(StringTable.DecodedText77(), headers, body, options), respHandler);
	}

	/// <summary>
	/// The expiry is 30 minutes from local time without ClockSkew. The relative location assumes
	/// the formatted URL starts with the text of BaseUri; a shorter URL makes Substring throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void CreateSignedUrl(string bucket, string objectKey, Action<ApiResponse> respHandler, CancelToken options)
	{
		TimeSpan life = TimeSpan.FromMinutes(30);
		base.BaseUri = new Uri(string.Format(StringTable.DecodedText342(), bucket, GoogleConstants.BucketAclKey));
		string url = FormatSignedUrl(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucket, objectKey, DateTime.Now.Add(life));
		string signedLocation = url.Substring(base.BaseUri.ToString().Length);
		base.Execute(GetRequest.Create(signedLocation, options), respHandler);
	}

	/// <summary>
	/// The CreateRequest overloads chain down to the main one. This one adds no stream; the next
	/// adds no headers and buffers the response; the next sets retryWithBody false; the last draws
	/// settings from _SettingsFn.
	/// </summary>
	private ApiResponse CreateRequest(RequestStyle requestType, string method, string bucket, string objectKey, string subResource, CancelToken options)
	{
		return CreateRequest(requestType, method, bucket, objectKey, subResource, null, options);
	}

	private ApiResponse CreateRequest(RequestStyle requestType, string method, string bucket, string objectKey, string subResource, Stream dataStream, CancelToken options)
	{
		return CreateRequest(requestType, method, bucket, objectKey, subResource, null, dataStream, true, options);
	}

	private ApiResponse CreateRequest(RequestStyle requestType, string method, string bucket, string objectKey, string subResource, CaseInsensitiveDictionary requestHeaders, Stream dataStream, bool hinted, CancelToken options)
	{
		return CreateRequest(requestType, method, bucket, objectKey, subResource, requestHeaders, () => dataStream, false, hinted, options);
	}

	private ApiResponse CreateRequest(RequestStyle requestType, string method, string bucket, string objectKey, string subResource, CaseInsensitiveDictionary requestHeaders, Fn<Stream> dataStreamFn, bool retryWithBody, bool hinted, CancelToken options)
	{
		return CreateRequest(_SettingsFn(), requestType, method, bucket, objectKey, subResource, requestHeaders, dataStreamFn, retryWithBody, hinted, options);
	}

	/// <summary>
	/// With the default host as authority and a bucket given, a DNS-valid bucket not ending in the
	/// table suffix switches to VHost at host bucket+suffix+default host; any other bucket forces
	/// Path. With a custom authority every request is VHost on that authority.
	/// </summary>
	public ApiResponse CreateRequest(RequestOptions settings, RequestStyle requestType, string method, string bucket, string objectKey, string subResource, CaseInsensitiveDictionary requestHeaders, Fn<Stream> dataStreamFn, bool retryWithBody, bool hinted, CancelToken options)
	{
		string newHost = GoogleConstants.BucketAclKey;
		if (m_sAuthority == GoogleConstants.BucketAclKey)
		{
			if (bucket != null)
			{
				if (this.IsValidBucketName(bucket, BucketNaming.ValidDNS) && !bucket.EndsWith(StringTable.DecodedText110()))
				{
					requestType = RequestStyle.VHost;
					newHost = bucket + StringTable.DecodedText110() + GoogleConstants.BucketAclKey;
				}
				else
				{
					requestType = RequestStyle.Path;
				}
			}
		}
		else
		{
			requestType = RequestStyle.VHost;
			newHost = m_sAuthority;
		}

		// Built after the style decision, so VHost requests omit the bucket from the path.
		string sResource = BuildResourcePath(bucket, objectKey, subResource, requestType);

		// A caller-supplied dictionary is the same object that receives the entries below, so
		// callers see these headers added to their map.
		requestHeaders = requestHeaders ?? new HeaderMap(false);

		requestHeaders[GoogleConstants.MetaHeaders.MetaStorageHeader] = _Version;
		if (requestType == RequestStyle.VHost)
		{
			requestHeaders[global::HeaderNames.HeaderKey24] = newHost;
		}

		// A default content type is added only when feature flag two is set and the caller gave
		// none.
		if (FeatureFlags.IsFlagTwoSet() && !requestHeaders.ContainsKey(global::HeaderNames.HeaderKey18))
		{
			requestHeaders[global::HeaderNames.HeaderKey18] = ContentTypes.aqy;
		}
		if (m_bSendVersionHeader)
		{
			requestHeaders[GoogleConstants.MetaHeaders.MetaVersionHeader] = HeaderNames.VersionHeaderValue;
		}

		Stream dataStream = dataStreamFn == null ? null : dataStreamFn();
		// Content length is filled in unless both the method and the subresource match their table
		// values. A null stream gives "0", and a non-seekable stream throws NotSupportedException
		// from Length.
		if (method != StringTable.DecodedText347() || subResource != StringTable.DecodedText338())
		{
			if (!requestHeaders.ContainsKey(global::HeaderNames.HeaderKey13))
			{
				long contentLength = dataStream == null ? 0 : dataStream.Length;
				requestHeaders[global::HeaderNames.HeaderKey13] = contentLength.ToString();
			}
		}
		int nHeadersWithContentType = 0;
		// When MetaPrefixedNameE is present, HeaderKey11 with the checked value is rejected
		// outright. Otherwise that header and MetaPrefixedNameA must appear together or not at
		// all: one of them alone gives a count of 1 and throws, while both give 2 and pass.
		if (requestHeaders.ContainsKey(GoogleConstants.MetaHeaders.MetaPrefixedNameE))
		{
			if (requestHeaders.ContainsKey(global::HeaderNames.HeaderKey11) && requestHeaders[global::HeaderNames.HeaderKey11] == StringTable.DecodedText15())
			{
				throw new ClientLibException(
					String.Format(StringTable.DecodedText348(), GoogleConstants.MetaHeaders.MetaPrefixedNameE, global::HeaderNames.HeaderKey11)
					);
			}
		}
		else
		{
			nHeadersWithContentType = 0;
			if (requestHeaders.ContainsKey(global::HeaderNames.HeaderKey11) && requestHeaders[global::HeaderNames.HeaderKey11] == StringTable.DecodedText15())
			{
				++nHeadersWithContentType;
			}
			if (requestHeaders.ContainsKey(GoogleConstants.MetaHeaders.MetaPrefixedNameA))
			{
				++nHeadersWithContentType;
			}
			if (nHeadersWithContentType == 1)
			{
				throw new ClientLibException(
					String.Format(StringTable.DecodedText349(), global::HeaderNames.HeaderKey11, GoogleConstants.MetaHeaders.MetaPrefixedNameA)
					);
			}
		}

		// Calls _SettingsFn again, so the ClientRequest gets its own settings object, separate
		// from the settings used for the retry decision below.
		ClientRequest wsReq = ClientRequest.Create(method, sResource, requestHeaders, dataStream, options, _SettingsFn());
		// The tag carries the style, base path, host, bucket, key and subresource that
		// ConfigureRequest later reads back to sign the request.
		wsReq.Tag = new SignedRequest(requestType, base.BaseUri.AbsolutePath.TrimStart('/'), newHost, bucket, objectKey, subResource);
		wsReq.BufferResponse = hinted;

		// When a Host header was set (always for VHost), the target Uri is rebuilt from the scheme
		// chosen by m_bIsSecured, that host, and the base path and query.
		Uri uri = null;
		if (requestHeaders.ContainsKey(global::HeaderNames.HeaderKey24))
		{
			uri = new Uri((m_bIsSecured ? StringTable.DecodedText351() : StringTable.DecodedText28()) + requestHeaders[global::HeaderNames.HeaderKey24] + base.BaseUri.PathAndQuery);
		}

		ApiResponse response = base.Execute(wsReq, uri, (Action<ApiResponse>)null);
		// A 403 is retried only when settings allow it and either no body was sent or
		// retryWithBody is true. The server time found in the error text sets the skew; for
		// example, server 12:00:10 against local 12:00:00 gives +10 s, which FormatDate then adds.
		// An unparsable date makes DateTime.Parse throw FormatException.
		if (response != null && response.Status.Equals(HttpStatusInfo.Forbidden) && settings.CanRetry)
		{
			if (dataStream == null || retryWithBody)
			{
				string body = response.GetText();
				Match timeMatch = Regex.Match(body, StringTable.DecodedText352(), RegexOptions.Singleline);
				if (timeMatch.Success)
				{
					string serverDate = timeMatch.Groups[1].Value;
					_TimeShift = DateTime.Parse(serverDate) - DateTime.Now;
					settings.Reset();
					return CreateRequest(settings, requestType, method, bucket, objectKey, subResource, requestHeaders, dataStreamFn, retryWithBody, hinted, options);
				}
			}
		}
		return response;
	}

	/// <summary>
	/// Builds the same path as the five-argument form with bSecure false, so '-', '_' and '/' in
	/// keys are escaped.
	/// </summary>
	public static string BuildResourcePath(string bucket, string objectKey, string resource, RequestStyle requestType)
	{
		return BuildResourcePath(bucket, objectKey, resource, requestType, false);
	}

	/// <summary>
	/// Path style starts with the bucket and a separator before the key; VHost style starts
	/// directly with the key. Each key char that is an ASCII letter or digit passes through, and so
	/// does '.' unless flag one is set. With bSecure, '-', '_' and '/' also pass. Any other char is
	/// UTF-8 encoded, and each byte is written as a table prefix plus CollectionHelper.B output;
	/// for example, 'é' yields two such units.
	/// </summary>
	public static string BuildResourcePath(string bucket, string objectKey, string resource, RequestStyle requestType, bool bSecure)
	{
		StringBuilder sbResource = new StringBuilder();
		if (requestType == RequestStyle.Path)
		{
			sbResource.Append(bucket);
		}
		if (objectKey != null)
		{
			if (requestType == RequestStyle.Path)
				sbResource.Append('/');
			foreach (char c in objectKey)
			{
				if (c <= 0x80 && (char.IsLetterOrDigit(c)||(!FeatureFlags.IsFlagOneSet() && c=='.')))
				{
					sbResource.Append(c);
					continue;
				}
				if (bSecure && CollectionHelper.A(c, new object[] { '-', '_' }))
				{
					sbResource.Append(c);
					continue;
				}
				if (bSecure && CollectionHelper.A(c, new object[] { '/' }))
				{
					sbResource.Append(c);
					continue;
				}
				byte[] parts = Encoding.UTF8.GetBytes(new char[] { c });
				foreach (byte b in parts)
				{
					sbResource.Append(StringTable.DecodedText353() + CollectionHelper.B(new byte[] { b }));
				}
			}
		}
		// The subresource, when present, follows a table separator after the path.
		if (resource != null)
		{
			sbResource.Append(StringTable.DecodedText78() + resource);
		}
		return sbResource.ToString();
	}

	/// <summary>
	/// Starts the string to sign with the method and a separator. Only HeaderKey18, HeaderKey16,
	/// HeaderKey19 and meta-prefixed headers take part; keys starting with a table prefix are
	/// lower-cased first.
	/// </summary>
	private static string CanonicalString(RequestStyle requestStyle, string method, string relPath, HeaderMap headers, string date)
	{
		StringBuilder buffer = new StringBuilder();
		buffer.Append(method);
		buffer.Append(StringTable.DecodedText294());

		HeaderMap temp = new HeaderMap(false);
		if (headers != null)
		{
			foreach (string key in headers.Keys)
			{
				if (key.Equals(global::HeaderNames.HeaderKey18, StringComparison.OrdinalIgnoreCase) ||
					key.Equals(global::HeaderNames.HeaderKey16, StringComparison.OrdinalIgnoreCase) ||
					key.Equals(global::HeaderNames.HeaderKey19, StringComparison.OrdinalIgnoreCase) ||
					StringHelpers.StartsWith(key, GoogleConstants.MetaHeaders.MetaPrefixHeader, StringComparison.OrdinalIgnoreCase))
				{
					if (key.StartsWith(StringTable.DecodedText135(), StringComparison.OrdinalIgnoreCase))
					{
						temp[key.ToLowerInvariant()] = headers[key];
					}
					else
					{
						temp[key] = headers[key];
					}
				}
			}
		}

		// When MetaNameHeader is present, the lower-case HeaderKey19 entry is blanked; a non-null
		// date then overrides that entry.
		if (temp.ContainsKey(GoogleConstants.MetaHeaders.MetaNameHeader))
		{
			temp[global::HeaderNames.HeaderKey19.ToLower()] = string.Empty;
		}
		if (date != null)
		{
			temp[global::HeaderNames.HeaderKey19.ToLower()] = date;
		}

		// Guarantees that the content-type and HeaderKey16 lines always appear in the string,
		// empty when the request lacks them.
		foreach (string s in new string[] { global::HeaderNames.HeaderKey18, global::HeaderNames.HeaderKey16 })
		{
			if (!temp.ContainsKey(s))
			{
				temp[s] = string.Empty;
			}
		}

		Comparison<string> comparer = new Comparison<string>(
			(l, r) => string.Compare(l, r, StringComparison.Ordinal)
		);
		// Keys are sorted ordinally. Meta-prefixed keys are written as lower-case name, separator
		// and trimmed value; every other key contributes only its value. Each line ends with the
		// separator.
		foreach (string key in CollectionHelper.Sort<string>(temp.Keys, comparer))
		{
			if (StringHelpers.StartsWith(key, GoogleConstants.MetaHeaders.MetaPrefixHeader, StringComparison.OrdinalIgnoreCase))
			{
				buffer.Append(key.ToLower());
				buffer.Append(StringTable.DecodedText350());
				buffer.Append(temp[key].Trim());
			}
			else
			{
				buffer.Append(temp[key]);
			}
			buffer.Append(StringTable.DecodedText294());
		}

		Converter<string, string> converter = new Converter<string, string>(
			(input) => input.Replace(StringTable.DecodedText366(), StringTable.DecodedText367())
		);

		// Only the path before '?' enters the string, after the converter's replacement; VHost
		// paths without the table separator get one appended.
		int nIdxOfQM = relPath.IndexOf('?');
		if (-1 == nIdxOfQM)
		{
			buffer.Append(StringTable.DecodedText1() + converter(relPath));
		}
		else
		{
			buffer.Append(StringTable.DecodedText1() + converter(relPath.Substring(0, nIdxOfQM)));
		}
		if (requestStyle == RequestStyle.VHost && !relPath.Contains(StringTable.DecodedText1()))
		{
			buffer.Append(StringTable.DecodedText1());
		}
		// A recognised subresource is appended. For the version-id parameter the whole query is
		// taken from a parsed Uri; for any other name only the name is appended after the
		// separator.
		Match reqMatch = m_RegSubresource.Match(relPath);
		if (reqMatch.Success)
		{
			if (reqMatch.Groups[1].Value == HeaderNames.VersionIdParam)
			{
				Uri idParsed = new Uri(StringTable.DecodedText354() + relPath);

				buffer.Append(idParsed.Query);
			}
			else
			{
				buffer.Append(StringTable.DecodedText78() + reqMatch.Groups[1].Value);
			}
		}
		// Round-trips the text through UTF-16 and UTF-8 before returning it; well-formed text
		// comes back unchanged.
		Encoding utf16 = Encoding.Unicode;
		Encoding utf8 = Encoding.UTF8;
		byte[] utf16Buffer = utf16.GetBytes(buffer.ToString());
		byte[] utf8Buffer = Encoding.Convert(utf16, utf8, utf16Buffer);

		return Encoding.UTF8.GetString(utf8Buffer);
	}

	/// <summary>
	/// Subclasses can override this to sign with a different date header; ConfigureRequest and
	/// SetRequestHeader both read it.
	/// </summary>
	protected virtual string GetSignatureHeaderName()
	{
		return global::HeaderNames.HeaderKey19;
	}

	/// <summary>
	/// Adds ClockSkew before formatting, so a skew learned from a 403 moves every later signature
	/// date.
	/// </summary>
	protected virtual string FormatDate(DateTime currentTime)
	{
		return CollectionHelper.A(currentTime.Add(_TimeShift));
	}

	/// <summary>
	/// For HeaderKey19 the value is written by invoking a non-public method of the header
	/// collection through reflection rather than the indexer. If GetMethod finds nothing, Invoke on
	/// null throws NullReferenceException.
	/// </summary>
	protected virtual void SetRequestHeader(HttpWebRequest httpRequest, string date)
	{
		if (String.Compare(GetSignatureHeaderName(), global::HeaderNames.HeaderKey19, true) == 0)
		{
			Type headersType = httpRequest.Headers.GetType();
			MethodInfo forceHeaderIntoCollection = headersType.GetMethod(StringTable.DecodedText355(), BindingFlags.Instance | BindingFlags.NonPublic);
			forceHeaderIntoCollection.Invoke(httpRequest.Headers, new string[] { StringTable.DecodedText356(), date });
			return;
		}
		httpRequest.Headers[GetSignatureHeaderName()] = date;
	}

	/// <summary>
	/// The client is created lazily and without a lock from this instance's SessionToken; a null
	/// SessionToken at first creation throws NullReferenceException.
	/// </summary>
	internal TorbeRo.Client.SG.GatewayClient GetSecurityGateway()
	{
		if (_SecurityGateway == null)
		{
			string servicePath = StringTable.DecodedText357();
			_SecurityGateway = new GatewayClient { Url = this.SessionToken.TrimEnd('/') + servicePath };
		}
		return _SecurityGateway;
	}

	/// <summary>
	/// Rebuilds the resource path in Path style whatever the request style was. The date is set on
	/// the request and in the map before the request headers are copied, so it enters the canonical
	/// string.
	/// </summary>
	public override void ConfigureRequest(HttpWebRequest httpRequest, ClientRequest request)
	{
		string bucket = null;
		string objectKey = null;
		string resource = null;

		SignedRequest httpInfo = (SignedRequest)request.Tag;

		RequestStyle requestType = httpInfo.Style;
		bucket = httpInfo.Method;
		objectKey = httpInfo.ContentType;
		resource = httpInfo.Date;

		string sResource = BuildResourcePath(bucket, objectKey, resource, RequestStyle.Path);

		HeaderMap headers = new HeaderMap(false);

		string headerName = GetSignatureHeaderName();
		string httpDate = FormatDate(DateTime.Now);
		SetRequestHeader(httpRequest, httpDate);
		headers[headerName] = httpDate;

		foreach (string key in httpRequest.Headers.AllKeys)
		{
			headers[key] = httpRequest.Headers[key];
		}

		if (httpRequest.ContentType != null)
		{
			headers[global::HeaderNames.HeaderKey18] = httpRequest.ContentType;
		}

		string authHeader = string.Empty;
		// For key auth, the canonical string is signed either by the gateway, which also returns
		// the key id, or locally with HMAC-SHA1 of the secret.
		if (m_AuthType == TorbeRo.GoogleClient.Data.AuthType.AccessAndSecretKey)
		{
			string canonicalString = CanonicalString(requestType, httpRequest.Method, sResource, headers, null);
			string secret;
			if (UseGateway)
			{
				try
				{
					secret = GetSecurityGateway().GetResourceString(BucketName, ObjectKey, VersionId, canonicalString, resource, out m_AccessKeyId);
					// A table marker returned by the gateway is logged and turned into
					// SecurityGateway403Exception.
					if (String.Compare(secret, StringTable.DecodedText358(), false) == 0)
					{
						TorbeRo.GoogleClient.Logger.Error(StringTable.DecodedText359());
						throw new SecurityGateway403Exception();
					}
				}
				catch (SoapException ex)
				{
					throw new SecurityGatewayException(ex);
				}
				catch (SecurityGateway403Exception)
				{
					throw;
				}
				catch (Exception ex)
				{
					TorbeRo.GoogleClient.Logger.Error(StringTable.DecodedText360(), ex);
					throw;
				}
			}
			else
			{
				secret = CollectionHelper.c(CollectionHelper.HmacSha1(Encoding.UTF8, m_SecretAccessKey, canonicalString));
			}
			authHeader = string.Format(StringTable.DecodedText361(), m_AccessKeyId, secret);
		}
		else if (m_AuthType == TorbeRo.GoogleClient.Data.AuthType.OAuth20)
		{
			authHeader = GetToken(request.Cancellation).ToHttpHeader();
			if (string.IsNullOrEmpty(request.Url))
			{
				httpRequest.Headers[StringTable.DecodedText362()] = AccessToken;
			}
		}

		// Any other auth type leaves the authorization header as an empty string.
		httpRequest.Headers[global::HeaderNames.HeaderKey08] = authHeader;
		httpRequest.Accept = StringTable.DecodedText363();
	}

	public ApiResponse SendObjectWithHeaders(RequestStyle type, string bucket, string objectKey, CaseInsensitiveDictionary headers, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb5, bucket, objectKey, null, headers, null, false, options);
	}

	/// <summary>
	/// Creates the header map when null; otherwise the caller's map receives the status header
	/// built from offset.
	/// </summary>
	public ApiResponse SendUploadStatus(RequestStyle type, string bucket, string objectKey, long offset, string uploadId, CaseInsensitiveDictionary headers, CancelToken options)
	{
		if (headers == null)
		{
			headers = new HeaderMap(false);
		}
		headers[global::HeaderNames.HeaderKey17] = string.Format(StringTable.DecodedText364(), offset);
		string subResource = string.Format(StringTable.DecodedText320(), uploadId);
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, subResource, headers, null, false, options);
	}

	/// <summary>
	/// headers must be non-null because its indexer is written directly. The range runs from offset
	/// to offset+length-1, so offset 0 with length 262144 ends at 262143; the total is given only
	/// for the last chunk, otherwise a table placeholder.
	/// </summary>
	public ApiResponse SendChunk(RequestStyle type, string bucket, string objectKey, string uploadId, long totalLength, long offset, long length, bool isLast, CaseInsensitiveDictionary headers, Fn<Stream> dataStreamFn, CancelToken options)
	{
		headers[global::HeaderNames.HeaderKey17] = string.Format(StringTable.DecodedText365(), offset, offset + length - 1L, isLast ? totalLength.ToString() : StringTable.DecodedText177());
		string subResource = string.Format(StringTable.DecodedText320(), uploadId);
		return CreateRequest(type, FormatValidator.AllowedVerb3, bucket, objectKey, subResource, headers, dataStreamFn, false, false, options);
	}

	/// <summary>
	/// Only the mapped object key and bucket reach the request; uploadId, offset and contentType
	/// are not used.
	/// </summary>
	public ApiResponse SendChunkRequest(RequestStyle type, string bucket, string objectKey, string uploadId, long offset, string contentType, CancelToken options)
	{
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, ChunkHelperNative.MapNameFromKeyName(objectKey), null, null, options);
	}

	/// <summary>
	/// The first listing uses the original key and the second uses the mapped key, and only the
	/// second result is returned. Since response is assigned only after the first call returns, it
	/// is null inside the catch, so the catch never rethrows.
	/// </summary>
	public ApiResponse SendWithFallback(RequestStyle type, string bucket, string objectKey, string versionId, CancelToken options)
	{
		ChunkResponse response = null;
		try
		{
			response = SendListObjects(type, bucket, objectKey, null);
		}
		catch (Exception)
		{
			if (response != null && !response.Status.Equals(HttpStatusInfo.NotFound))
			{
				throw;
			}
		}
		response = SendListObjects(type, bucket, ChunkHelperNative.MapNameFromKeyName(objectKey), null);
		return response;
	}

	/// <summary>
	/// Lists the mapped key only; uploadId and parts do not enter the request.
	/// </summary>
	public ApiResponse SendCompleteUpload(RequestStyle type, string bucket, string objectKey, string uploadId, List<UploadPart> parts, CancelToken options)
	{
		ChunkResponse response = SendListObjects(type, bucket, ChunkHelperNative.MapNameFromKeyName(objectKey), null);
		return response;
	}

	/// <summary>
	/// Lists the multipart uploads in progress in a bucket (GoogleConnection.ListMultipartUploading):
	/// a GET of the bucket's uploads subresource, with the page size and markers as parameters when
	/// given.
	/// </summary>
	public ApiResponse SendNotImplemented(RequestStyle type, string bucket, long maxUploads, string keyMarker, string uploadIdMarker, CancelToken options)
	{
		CaseInsensitiveDictionary queryParams = new CaseInsensitiveDictionary(true);
		// max-uploads is added only when positive; zero or a negative value leaves the service
		// default.
		if (maxUploads > 0)
		{
			queryParams["max-uploads"] = maxUploads.ToString();
		}
		if (keyMarker != null)
		{
			queryParams["key-marker"] = keyMarker;
		}
		if (uploadIdMarker != null)
		{
			queryParams["upload-id-marker"] = uploadIdMarker;
		}
		// With no parameters the subresource is plain "uploads". For maxUploads 100 and null
		// markers it is "uploads&" followed by the query string of max-uploads=100.
		string subResource = queryParams.Count == 0 ? "uploads" : "uploads&" + CollectionHelper.ToQueryString(queryParams);
		return CreateRequest(type, FormatValidator.AllowedVerb1, bucket, null, subResource, options);
	}

	/// <summary>
	/// In OAuth20 mode, ConfigureRequest sends this as an extra header when the request has no Url.
	/// </summary>
	public string AccessToken { get; set; }

	/// <summary>
	/// Subresource and parameter names used by this class. Because this nested class hides the
	/// global HeaderNames, code elsewhere in the class uses the global:: prefix for header keys.
	/// </summary>
	private static class HeaderNames
	{
		public static readonly string BodySubresource = StringTable.DecodedText338();
		public static readonly string KeySubresource = StringTable.DecodedText368();
		public static readonly string BucketSubresource = StringTable.DecodedText369();
		public static readonly string ToggleSubresource = StringTable.DecodedText324();
		public static readonly string VersionHeaderValue = StringTable.DecodedText370();
		public static readonly string StateSubresource = StringTable.DecodedText371();
		public static readonly string ExtraSubresource = StringTable.DecodedText372();
		public static readonly string VersionIdParam = StringTable.DecodedText373();
		/// <summary>
		/// Lists every name above except VersionHeaderValue, and feeds m_RegSubresource. It is
		/// declared after those fields so their initializers have already run when the array is
		/// built.
		/// </summary>
		public static readonly string[] All = new string[] { BodySubresource, KeySubresource, BucketSubresource, ToggleSubresource, StateSubresource, ExtraSubresource, VersionIdParam };
	}
}
