/*
 * Builds, signs and sends REST requests to an S3-style storage service, as an abstract base over
 * RequestClient. The public operation methods each choose a verb, a subresource query, extra
 * headers and an optional body, then go through a chain of private ExecuteRequest overloads into
 * the public one. That method picks path or virtual-host addressing, stores a RequestContext as
 * the request's Tag, sends it, and retries after an expired token or a clock-skew 403.
 * ConfigureRequest reads that Tag back to stamp the time and write the authorization header,
 * signed locally with HMAC-SHA1 or by the security gateway service. Shared instance state includes
 * the clock offset, the access key (which gateway signing overwrites) and UseSsl.
 * GetSignedUploadUrl and BuildPresignedUrl build signed links without sending anything.
 */
using TextHelper = StringHelpers;
using SecurityGatewayException = TorbeRo.Client.SG.SecurityGatewayException;
using ByteRange = ChunkRange;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.SG;
using TorbeRo.Client.SG.MBS;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Exceptions;
using TorbeRo.S3Client.S3;

/// <summary>
/// Constructs and sends REST requests to the S3 service.
/// </summary>
public abstract class S3ClientBase : RequestClient
{
	/// <summary>
	/// Whether a chunked upload of one chunk may be stored as the object itself (compressed data
	/// under the object's own key). The S3 services allow it.
	/// </summary>
	/// <summary>
	/// When set, every upload asks for the bucket's endpoint before sending its body (otherwise only
	/// large or unseekable bodies do).
	/// </summary>
	public static bool ForceUploadCheck;

	/// <summary>
	/// Reads the static flag, so one assignment changes the answer for every client instance in the
	/// process.
	/// </summary>
	public static bool IsUploadCheckForced()
	{
		return ForceUploadCheck;
	}

	/// <summary>A signed link to the object (GetSignedUploadUrl).</summary>
	public string BuildSignedUrl(string bucketName, string key, DateTime? expires, PolicySettings policy, UrlType urlType)
	{
		// A thin alias: key-file loading, the policy JSON and the RSA signing all happen in
		// GetSignedUploadUrl, which also throws on its failures.
		return GetSignedUploadUrl(bucketName, key, expires, policy, urlType);
	}

	/// <summary>The bucket's notification configuration (the subresource of GetBucketTagging).</summary>
	public ApiResponse GetNotificationConfig(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		// Sends the same request as GetBucketTagging: verb AllowedVerb1, the TaggingParam
		// subresource and no body.
		return GetBucketTagging(style, bucketName, cancellation);
	}

	/// <summary>
	/// Sends the same request as PutBucketTagging, including its forced skew retry for the given
	/// body stream.
	/// </summary>
	public ApiResponse PutNotificationConfig(RequestStyle style, string bucketName, CaseInsensitiveDictionary additionalHeaders, Stream content, CancelToken cancellation)
	{
		return PutBucketTagging(style, bucketName, additionalHeaders, content, cancellation);
	}

	/// <summary>Whether requests are signed through the security gateway.</summary>
	public bool IsGatewayEnabled()
	{
		return UseSecurityGateway;
	}

	/// <summary>Sends the client's requests to another endpoint.</summary>
	protected void SetEndpoint(Uri endpoint)
	{
		// Only BaseUri changes here. HostName keeps the host captured in the constructor, so
		// ExecuteRequest's HostName comparisons and virtual-host names still use the old host.
		BaseUri = endpoint;
	}

	/// <summary>
	/// The base class answers true; derived clients may override it.
	/// </summary>
	public virtual bool AllowsSingleObject()
	{
		return true;
	}

	public const string SignatureV4NotImplementedMessage = "Method not implemented for signature version 4";

	/// <summary>
	/// Used only by IsValidBucketName. A name that matches this pattern fails the Valid and
	/// ValidDNS levels but can still pass Allowed.
	/// </summary>
	private static readonly Regex S3ObjectRegex = new Regex(Messages.StringTable.GetString7());
	/// <summary>
	/// CanonicalizeString tries _versionRegex only when the resource contains at least one of these
	/// two query separators.
	/// </summary>
	private static readonly char[] s_querySeparator = new char[] { '?', '&' };
	/// <summary>
	/// Built once from the SubresourceNames list joined between two table strings, and
	/// CanonicalizeString reads group 1 as the matched subresource name. Adding a name to
	/// ParameterNames.SubresourceNames changes which queries reach the signed resource.
	/// </summary>
	private static readonly Regex _versionRegex = new Regex(
		Messages.StringTable.GetString8()
		+ ByteFormatter.Join<string>(Messages.StringTable.GetString9(), ParameterNames.SubresourceNames)
		+ Messages.StringTable.GetString10());
	/// <summary>
	/// This regex and the two after it are each matched against the resource in CanonicalizeString.
	/// Their matches are appended in a fixed order: _logged, then _logged4, then _logged_v2.
	/// </summary>
	private static readonly Regex _logged4 = new Regex(Messages.StringTable.GetString11());
	private static readonly Regex _logged = new Regex(Messages.StringTable.GetString12());
	private static readonly Regex _logged_v2 = new Regex(Messages.StringTable.GetString13());

	/// <summary>Access Key Id for S3 account</summary>
	protected string AccessKeyId;
	/// <summary>Secret Access Key for S3 account</summary>
	protected string SecretKey;
	/// <summary>
	/// Invoked twice per attempt in ExecuteRequest: once for the retry policy that decides skew
	/// retries, and once for the options handed to ClientRequest.Create. The two are separate
	/// instances.
	/// </summary>
	protected Fn<RequestOptions> ClientFactory;
	/// <summary>Boolean value indicating either to use HTTPS protocol or not</summary>
	protected bool UseSsl;
	/// <summary>
	/// The host of BaseUri, taken in the constructor. ExecuteRequest compares it with the service
	/// point's host to decide how to address the bucket.
	/// </summary>
	protected string HostName;
	/// <summary>
	/// Assigned only when the account has SGSettings. When it is null, ExecuteRequest uses the
	/// default host string from the table and adds no port suffix.
	/// </summary>
	protected string ServicePoint;
	/// <summary>
	/// When true, ExecuteRequest adds SigningHeader11 with ParameterNames.PreserveValue to every
	/// request it sends.
	/// </summary>
	protected bool PreserveMetadata;
	/// <summary>
	/// Copied from SGSettings. When it is set, the constructor leaves MbsLogin and MbsSessionId
	/// unassigned.
	/// </summary>
	protected bool UseWindowsAuth;
	/// <summary>
	/// Settings are read from this on each call rather than cached: the signature version, the
	/// cloud type and SGSettings. It also supplies the service provider that returns temporary
	/// credentials.
	/// </summary>
	protected S3Storage Account;

	private bool _useSecurityGateway;
	private string _mbsAccountID;
	private string _mbsLogin;
	private string _mbsSessionId;
	/// <summary>
	/// Caches the delegate, not a policy. Each invocation of _GetRetryPolicy builds a new
	/// ExponentialBackoff from the current global options.
	/// </summary>
	private static Fn<RequestOptions> _defaultRetryPolicy;
	/// <summary>
	/// Filled lazily in CanonicalizeString with the ordinal StrCompare, which it uses to sort
	/// header names.
	/// </summary>
	private static Comparison<string> _strComparer;
	private static Converter<string, string> _urlEncode;
	/// <summary>
	/// Added to every timestamp by FormatDate. SetClockSkew writes it, and so does the skew retry
	/// in ExecuteRequest, which stores server time minus local time.
	/// </summary>
	private TimeSpan _serverTimeOffset = TimeSpan.Zero;

	public bool UseSecurityGateway
	{
		get { return _useSecurityGateway; }
		set { _useSecurityGateway = value; }
	}

	public string MbsAccountId
	{
		get { return _mbsAccountID; }
		set { _mbsAccountID = value; }
	}

	public string MbsLogin
	{
		get { return _mbsLogin; }
		set { _mbsLogin = value; }
	}

	/// <summary>
	/// The constructor fills this from SGSettings.Password, and only when Windows authentication is
	/// off.
	/// </summary>
	public string MbsSessionId
	{
		get { return _mbsSessionId; }
		set { _mbsSessionId = value; }
	}

	#region Constructors

	/// <summary>
	/// Static because it runs inside the base-constructor call, before any instance field of this
	/// class is set.
	/// </summary>
	protected static Uri BuildEndpointUri(bool useSSL, string servicePoint)
	{
		if (servicePoint == null)
		{
			// A null service point falls back to the default host string from the table.
			servicePoint = Messages.StringTable.GetString0();
		}

		// The scheme part depends on useSSL. Trailing '/' characters are trimmed before the
		// suffix, so "host" and "host//" yield the same URI.
		return new Uri((useSSL ? Messages.StringTable.GetString2() : Messages.StringTable.GetString1()) + Messages.StringTable.GetString3() + servicePoint.TrimEnd(new char[] { '/' }) + Messages.StringTable.GetString4());
	}

	/// <summary>
	/// Constructs a client object using given account info.
	/// </summary>
	/// <exception cref="ArgumentException">AccessKeyID is not specified.</exception>
	/// <exception cref="ArgumentException">SecretAccessKey is not specified.</exception>
	protected S3ClientBase(S3Storage account, bool preserveMetadata, Fn<RequestOptions> clientFactory)
		: base(BuildEndpointUri(account.GetSettings().UseSSL, account.GetSettings().ServicePoint))
	{
		// Stored first because the settings checks below, and later methods, read everything
		// through Account.
		this.Account = account;

		// A gateway account takes its access key and secret from the string table here.
		// ConfigureRequest later overwrites AccessKeyId with the id the gateway returns when it
		// signs.
		if (account.GetSettings().SGSettings != null)
		{
			this.AccessKeyId = Messages.StringTable.GetString5();
			this.SecretKey = Messages.StringTable.GetString6();

			this.UseSecurityGateway = true;
			this.MbsAccountId = account.GetSettings().SGSettings.AccountID;
			// With Windows authentication, login and session id stay null and only the account id
			// is recorded.
			if (!account.GetSettings().SGSettings.UseWindowsAuthentication)
			{
				this.MbsLogin = account.GetSettings().SGSettings.Login;
				this.MbsSessionId = account.GetSettings().SGSettings.Password;
			}
			this.UseWindowsAuth = account.GetSettings().SGSettings.UseWindowsAuthentication;
			// ServicePoint is set only in this branch, so a direct-key account leaves it null and
			// ExecuteRequest falls back to the default host.
			this.ServicePoint = account.GetSettings().ServicePoint;
		}
		else
		{
			this.AccessKeyId = account.GetSettings().AWSKey;
			this.SecretKey = account.GetSettings().AWSSecret;
		}

		this.PreserveMetadata = preserveMetadata;
		// A null factory falls back to the shared retry-policy delegate from
		// GetDefaultClientFactory.
		this.ClientFactory = clientFactory ?? GetDefaultClientFactory();
		this.HostName = BaseUri.Host;
		this.UseSsl = account.GetSettings().UseSSL;

		// These checks run only for non-gateway accounts and after all fields are assigned. A null
		// or empty key or secret throws ArgumentException. A null account has already thrown
		// NullReferenceException in the base-constructor argument.
		if (account.GetSettings().SGSettings == null && String.IsNullOrEmpty(AccessKeyId))
		{
			throw new ArgumentException(TorbeRo.S3Client.Properties.Resources.strAccessKeyIDCannotBeBlank);
		}

		if (account.GetSettings().SGSettings == null && String.IsNullOrEmpty(SecretKey))
		{
			throw new ArgumentException(TorbeRo.S3Client.Properties.Resources.strSecretAccessKeyCannotBeBlank);
		}
	}

	#endregion

	/// <summary>
	/// The lazy cache is a plain static check without a lock. The delegate reads global options on
	/// each call, so changes to retry settings apply to later requests.
	/// </summary>
	internal static Fn<RequestOptions> GetDefaultClientFactory()
	{
		if (_defaultRetryPolicy == null)
		{
			_defaultRetryPolicy = _GetRetryPolicy;
		}

		return _defaultRetryPolicy;
	}

	/// <summary>
	/// Passed to BuildCanonicalUri as useDiffrentEncoding. With encode false, an S3 cloud type gets
	/// '/' in keys percent-encoded in signed resources; with encode true, as in presigned URLs, '/'
	/// stays literal.
	/// </summary>
	private bool IsS3Cloud
	{
		get { return ((StorageProviderBase)Account).GetSettings().CloudType == CloudType.S3; }
	}

	/// <summary>
	/// Virtual so derived clients can supply their own parser. This method and
	/// CreateListVersionsParser only construct a parser; they send nothing.
	/// </summary>
	internal virtual ListBucketResultParser CreateListBucketParser()
	{
		return new ListBucketResultParser();
	}

	internal virtual ListVersionsResultParser CreateListVersionsParser()
	{
		return new ListVersionsResultParser();
	}

	#region S3 REST Requests and Public Methods

	/// <summary>
	/// Returns Access Key Id.
	/// </summary>
	public string GetAccessKeyId()
	{
		return this.AccessKeyId;
	}

	/// <summary>
	/// Checks whether HTTPS protocol is used or not.
	/// </summary>
	public bool IsSecure()
	{
		return UseSsl;
	}

	/// <summary>
	/// Gets server time offset.
	/// </summary>
	public TimeSpan GetClockSkew()
	{
		return _serverTimeOffset;
	}

	/// <summary>
	/// Sets server time offset.
	/// </summary>
	public void SetClockSkew(TimeSpan value)
	{
		// The value is also overwritten whenever ExecuteRequest's skew retry parses a server time,
		// so a manual setting can be replaced later.
		_serverTimeOffset = value;
	}

	/// <summary>
	/// A bucket-level request with no key or body: verb AllowedVerb1 and the LocationParam
	/// subresource.
	/// </summary>
	public ApiResponse SendRequest(RequestStyle style, string bucketName)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.LocationParam, null);
	}

	/// <summary>
	/// Same as SendRequest but for an object key, with the AclParam subresource.
	/// </summary>
	public ApiResponse SendRequestWithKey(RequestStyle style, string bucketName, string objectKey)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, objectKey, ParameterNames.AclParam, null);
	}

	/// <summary>
	/// Builds a link signed with an RSA key read from the PEM file at policySettings.PrivateKey.
	/// The policy JSON is signed with SHA-1. A canned policy puts only the expiry time in the URL,
	/// while a custom policy puts the whole policy JSON, URL-safe base64 encoded.
	/// </summary>
	public string GetSignedUploadUrl(
		string bucketName,
		string path,
		DateTime? timeout,
		PolicySettings policySettings,
		UrlType urlType
		)
	{
		string baseUrl;
		// The URL scheme string depends on urlType. Any value other than the three handled ones
		// throws NotSupportedException before any file is read.
		switch (urlType)
		{
			case UrlType.Rtmp: baseUrl = Messages.StringTable.GetString14(); break;
			case UrlType.Normal: baseUrl = Messages.StringTable.GetString1(); break;
			case UrlType.Security: baseUrl = Messages.StringTable.GetString2(); break;
			default: throw new NotSupportedException(string.Format(Messages.StringTable.GetString15(), urlType));
		}
		// This string is both the URL prefix returned at the end and, for Normal and Security
		// links with a canned policy, the resource written into the policy.
		string canonicalString = baseUrl + Messages.StringTable.GetString3() + bucketName + Messages.StringTable.GetString4() + path;
		// Stays -1 without a timeout. The policy then has no time condition, and the canned branch
		// below still appends -1 to the URL.
		long unixSeconds = -1; //Canned Policy doesn't include time

		if (timeout != null)
		{
			// Local times are converted to UTC first, and the cast drops fractions. For example,
			// 1970-01-01 00:01:40.9 UTC gives 100.
			unixSeconds = (long)((timeout.Value.ToUniversalTime() - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc)).TotalSeconds);
		}

		// The using scopes set the JSON nesting: an outer object holding an array of one object,
		// which holds the resource and a condition object.
		JsonBuilder policy = new JsonBuilder();
		using (policy.Object())
		{
			policy.Add(Messages.StringTable.GetString16());
			using (policy.Array())
			{
				using (policy.Object())
				{
					// Canned policies take the resource from urlType: Rtmp uses the bare path,
					// while Normal and Security use the full canonicalString.
					if (policySettings.IsCanned)
					{
						string resource;

						switch (urlType)
						{
							case UrlType.Rtmp: resource = path; break;
							case UrlType.Normal: case UrlType.Security: resource = canonicalString; break;
							default: throw new NotSupportedException(string.Format(Messages.StringTable.GetString15(), urlType));
						}

						// The resource can only be null here when urlType is Rtmp and path is
						// null. In that case the replacement is skipped and null goes into the
						// policy.
						if (resource != null)
						{
							// The same table substitution as the private UrlEncode helper, applied
							// before the resource enters the JSON.
							resource = resource.Replace(Messages.StringTable.GetString17(), Messages.StringTable.GetString18());
						}
						policy.Add(Messages.StringTable.GetString19(), resource);
					}
					else if (!string.IsNullOrEmpty(policySettings.Resource))
					{
						// A custom policy writes a resource only when policySettings.Resource is
						// non-empty; otherwise the statement has no resource entry.
						string resource = policySettings.Resource.Replace(Messages.StringTable.GetString17(), Messages.StringTable.GetString18());
						policy.Add(Messages.StringTable.GetString19(), resource);
					}
					policy.Add(Messages.StringTable.GetString20());
					using (policy.Object())
					{
						// The IP condition applies to custom policies only and is skipped when
						// IpRange is empty.
						if (!policySettings.IsCanned && !string.IsNullOrEmpty(policySettings.IpRange))
						{
							policy.Add(Messages.StringTable.GetString21());
							using (policy.Object())
							{
								policy.Add(Messages.StringTable.GetString22(), policySettings.IpRange);
							}
						}
						// The time condition is written only when a timeout was given, using the
						// seconds value computed above.
						if (timeout != null)
						{
							policy.Add(Messages.StringTable.GetString23());
							using (policy.Object())
							{
								policy.Add(Messages.StringTable.GetString24(), unixSeconds);
							}
						}
					}

				}
			}
		}
		// The same JSON text is both base64 encoded for the URL and signed below, so the signature
		// covers exactly what the URL carries.
		string policyJson = policy.ToString();
		string policyBase64 = ByteFormatter.ToUrlSafeBase64(Encoding.UTF8.GetBytes(policyJson));
		RSACryptoServiceProvider oRSA = null;
		string keyData = null;
		try
		{
			// The key file must exist, be 1 to 50000 bytes long, yield non-empty text and decode
			// as PEM. Each failure is logged by the catch below and rethrown.
			FileInfo fi = new FileInfo(policySettings.PrivateKey);
			if (!fi.Exists)
				throw new FileNotFoundException(Messages.StringTable.GetString25(), policySettings.PrivateKey);
			// A file of 50001 bytes or 0 bytes fails here before it is opened.
			if (fi.Length > 50000L || fi.Length == 0)
				throw new Exception(string.Format(Messages.StringTable.GetString26(), policySettings.PrivateKey, fi.Length));

			using (Stream stm = FileStreamFactory.Open(policySettings.PrivateKey))
			using (StreamReader stmRdr = new StreamReader(stm))
			{
				keyData = stmRdr.ReadToEnd();
				if (string.IsNullOrEmpty(keyData))
					throw new Exception(string.Format(Messages.StringTable.GetString27(), policySettings.PrivateKey));
			}

			// A null result from the decoder is turned into an exception, so oRSA is not null
			// after the try block.
			oRSA = PemFormat.DecodePEMKey(keyData, true);
			if (oRSA == null)
				throw new Exception(string.Format(Messages.StringTable.GetString28(), policySettings.PrivateKey));
		}
		catch (Exception ex)
		{
			// "throw;" rethrows the original exception with its stack trace, after one log entry.
			LogFacade.Error2(Messages.StringTable.GetString29(), ex);
			throw;
		}

		// RSA signs the UTF-8 bytes of policyJson with a SHA-1 digest. The signature is then
		// written in URL-safe base64.
		byte[] policySignature = oRSA.SignData(Encoding.UTF8.GetBytes(policyJson), new SHA1CryptoServiceProvider());
		string sig = ByteFormatter.ToUrlSafeBase64(policySignature);

		// The URL is canonicalString, then the query separator, then the expiry or the policy, the
		// signature, and the key pair id.
		StringBuilder sb = new StringBuilder(canonicalString);
		sb.Append(Messages.StringTable.GetString30());
		// Canned links carry only unixSeconds, and the service must rebuild the policy from the
		// URL. Custom links carry the whole policy.
		if (policySettings.IsCanned)
		{
			sb.AppendFormat(Messages.StringTable.GetString31(), unixSeconds);
		}
		else
		{
			sb.AppendFormat(Messages.StringTable.GetString32(), policyBase64);
		}
		sb.AppendFormat(Messages.StringTable.GetString33(), sig);
		sb.AppendFormat(Messages.StringTable.GetString34(), policySettings.KeyPairId);

		return sb.ToString();

	}

	/// <summary>
	/// Returns a time-limited URL to an object. Authenticated users can hit this URL
	/// until the expiration time elapses.
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="method">HTTP method the URL is signed for</param>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="objectKey">Object key name</param>
	/// <param name="expireTime">Expiration time</param>
	/// <param name="versionId">The versionId of an object</param>
	/// <returns>Object URL</returns>
	public string BuildPresignedUrl(
		RequestStyle style,
		string method,
		string bucketName,
		string objectKey,
		DateTime expireTime,
		string versionId)
	{
		// A virtual-host request is downgraded to path style when the client does not support
		// virtual hosting, so the URL and its signature agree.
		if (style == RequestStyle.VHost && !UsesVirtualHostedStyle())
		{
			style = RequestStyle.Path;
		}

		// The method is checked before anything is built, so an unsupported verb fails without
		// signing.
		FormatValidator.ValidateMethod(method);

		// Null means no version. An empty string is rejected, so a bare version parameter with no
		// value is never signed.
		if (versionId == string.Empty)
		{
			throw new ArgumentException(Messages.StringTable.GetString35());
		}

		// The version subresource becomes part of both the URL path string and the signed
		// resource.
		string subresource = (versionId == null ? null : Messages.StringTable.GetString36() + versionId);
		// With encode true, '-', '_' and '/' stay literal in the link's path.
		string uri = BuildCanonicalUri(bucketName, objectKey, subresource, style, true, IsS3Cloud);
		string signUri = uri;
		string baseUri = BaseUri.ToString();

		// For a virtual host the URL omits the bucket from its path, but the string to sign is
		// built from the path-style resource that includes it.
		if (style == RequestStyle.VHost)
		{
			signUri = BuildCanonicalUri(bucketName, objectKey, subresource, RequestStyle.Path, true, IsS3Cloud);
			// Whichever branch runs, servicePoint ends up equal to HostName, which becomes the
			// host part after the bucket name.
			string servicePoint = Messages.StringTable.GetString0();
			if (servicePoint != HostName)
			{
				servicePoint = HostName;
			}

			baseUri = Messages.StringTable.GetString37() + bucketName + Messages.StringTable.GetString38() + servicePoint + Messages.StringTable.GetString4();
		}

		// For example, an expiry 30 minutes after 1970-01-01 00:00 UTC gives "1800". This text is
		// used both as the signed date and as the expiry parameter.
		long unixSeconds = (long)((expireTime.ToUniversalTime() - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc)).TotalSeconds);
		string unixSecondsStr = unixSeconds.ToString();

		// For GETs the only string to sign is the expire time, which serves as the date.
		string stringToSign = CanonicalizeString(style, method, signUri, null, unixSecondsStr);
		// A local HMAC-SHA1 with the instance SecretKey. Gateway signing is not used for presigned
		// links.
		string b64Sig = ByteFormatter.ToBase64(ByteFormatter.ComputeHmacSha1(Encoding.UTF8, this.SecretKey, stringToSign));

		// Build the URL.
		CaseInsensitiveDictionary am = new CaseInsensitiveDictionary(true);
		am[Messages.StringTable.GetString39()] = this.AccessKeyId;
		am[Messages.StringTable.GetString40()] = unixSecondsStr;
		am[Messages.StringTable.GetString41()] = b64Sig;

		StringBuilder sb = new StringBuilder();
		sb.Append(baseUri).Append(uri);

		// When a version subresource already opened the query, the three parameters are joined
		// with the second separator. Otherwise the first of them opens the query.
		bool first = (subresource == null);
		foreach (KeyValuePair<string, string> entry in am)
		{
			if (first)
			{
				sb.Append(Messages.StringTable.GetString30());
				first = false;
			}
			else
			{
				sb.Append(Messages.StringTable.GetString42());
			}

			// Values are URL-encoded because a base64 signature can contain '+', '/' and '='.
			sb.AppendFormat(Messages.StringTable.GetString43(), entry.Key, ByteFormatter.UrlEncode(entry.Value));
		}

		return sb.ToString();
	}

	/// <summary>
	/// VHost is requested, but ExecuteRequest may still switch to path style for a non-DNS name or
	/// an IP host. The response is buffered and there is no cancellation.
	/// </summary>
	public ApiResponse GetBucketRequest(string bucketName)
	{
		ApiResponse bucketVersioningInfoResult = ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.GetMethod, null, null, true, null);
		return bucketVersioningInfoResult;
	}

	/// <summary>
	/// Changes the versioning state of an existing bucket.
	/// </summary>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="request">Versioning State</param>
	/// <param name="mfaSerialNumber">Serial number of the authentication device</param>
	/// <param name="mfaCode">Authentication code displayed on the authentication device</param>
	/// <returns>S3 service response.</returns>
	public ApiResponse SetBucketVersioning(string bucketName, BucketVersioningInfo request, string mfaSerialNumber, string mfaCode)
	{
		// The MFA header is sent only when both the serial and the code are non-empty. When it is
		// sent, ExecuteRequest switches the instance to HTTPS for this and all later requests.
		ApiResponse MFA = null;
		CaseInsensitiveDictionary additionalHeaders = null;

		// send MFA only if both values exist
		if (!string.IsNullOrEmpty(mfaSerialNumber) && !string.IsNullOrEmpty(mfaCode))
		{
			additionalHeaders = new CaseInsensitiveDictionary(false);
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(Messages.StringTable.GetString44(), mfaSerialNumber, mfaCode);
		}

		// The XML stream is disposed when the request returns, and bufferResponse is false.
		using (Stream content = request.ToXmlStream())
		{
			MFA = ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.GetMethod, additionalHeaders, content, false, null);
		}

		return MFA;
	}

	/// <summary>
	/// Delegates with a null key, so it becomes a bucket-level request with the ObjectKeyParam
	/// subresource.
	/// </summary>
	public ApiResponse SendRequestNoBody(RequestStyle style, string bucketName)
	{
		return SendRequestWithQuery(style, bucketName, null);
	}

	/// <summary>
	/// Despite its name, this takes no query argument. The query is fixed to ObjectKeyParam, and
	/// objectKey may be null.
	/// </summary>
	public ApiResponse SendRequestWithQuery(RequestStyle style, string bucketName, string objectKey)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, objectKey, ParameterNames.ObjectKeyParam, null);
	}

	/// <summary>
	/// Sends content as the body of a bucket-level AllowedVerb3 request with ObjectKeyParam. This
	/// goes through the Stream overload, so no skew retry is made.
	/// </summary>
	public ApiResponse SendUploadRequest(RequestStyle style, string bucketName, Stream content)
	{
		return SendUploadRequestWithKey(style, bucketName, null, content);
	}

	/// <summary>
	/// The body's starting position is remembered in ExecuteRequest, so it can be rewound for the
	/// expired-token resend when the stream is seekable.
	/// </summary>
	public ApiResponse SendUploadRequestWithKey(RequestStyle style, string bucketName, string objectKey, Stream content)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, objectKey, ParameterNames.ObjectKeyParam, content, null);
	}

	/// <summary>
	/// A bucket-level AllowedVerb1 request with the DeleteParam subresource and no body.
	/// </summary>
	public ApiResponse SendDeleteRequest(RequestStyle style, string bucketName)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.DeleteParam, null);
	}

	/// <summary>
	/// The same subresource as SendDeleteRequest, but with verb AllowedVerb3 and a body.
	/// </summary>
	public ApiResponse SendPutRequest(RequestStyle style, string bucketName, Stream content)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.DeleteParam, content, null);
	}

	/// <summary>
	/// No bucket, and path style. ExecuteRequest sends the table's method string as AllowedVerb1 on
	/// the wire but keeps the original string in the request context.
	/// </summary>
	public ApiResponse GetServiceRequest()
	{
		return ExecuteRequest(RequestStyle.Path, Messages.StringTable.GetString45(), null, null, null, null);
	}

	/// <summary>
	/// Like GetServiceRequest, but with verb AllowedVerb4.
	/// </summary>
	public ApiResponse GetServiceRequestNs()
	{
		return ExecuteRequest(RequestStyle.Path, FormatValidator.AllowedVerb4, null, null, null, null);
	}

	/// <summary>
	/// Path through SendRequestWithEncryption to SendRequestWithSigning with no key, version or
	/// encryption, so it sends verb AllowedVerb4.
	/// </summary>
	public ApiResponse SendGetRequest(RequestStyle style, string bucketName)
	{
		return SendRequestWithEncryption(style, bucketName, null, null);
	}

	/// <summary>
	/// Same as SendRequestWithHeaders with no query arguments.
	/// </summary>
	public ApiResponse SendRequestWithOptions(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		return SendRequestWithHeaders(style, bucketName, null, cancellation);
	}

	public ApiResponse SendRequestWithHeaders(RequestStyle style, string bucketName, CaseInsensitiveDictionary queryArgs, CancelToken cancellation)
	{
		// A null or empty dictionary gives no query string at all, rather than an empty one.
		return ExecuteRequest(style, Messages.StringTable.GetString45(), bucketName, null,
			queryArgs == null || queryArgs.Count == 0 ? null : ByteFormatter.ToQueryString(queryArgs), cancellation);
	}

	/// <summary>
	/// Unlike SendRequestWithHeaders, this formats queryArgs unconditionally, so it expects a
	/// non-null dictionary.
	/// </summary>
	public ApiResponse SendRequestWithHeadersNs(RequestStyle style, string bucketName, CaseInsensitiveDictionary queryArgs, CancelToken cancellation)
	{
		return ExecuteRequest(style, Messages.StringTable.GetString45(), bucketName, null, ByteFormatter.ToQueryString(queryArgs), cancellation);
	}

	/// <summary>
	/// Uses the same subresource string that ParameterNames exposes as ContentTypeParam.
	/// </summary>
	public ApiResponse GetBucketLocation(RequestStyle style, string bucketName)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, Messages.StringTable.GetString46(), null);
	}

	public ApiResponse SetAclPolicy(RequestStyle style, string bucketName, bool _UsEast)
	{
		// The flag picks one of two region strings from the table, which is then formatted into
		// the XML body below.
		string region = !_UsEast ? Messages.StringTable.GetString48() : Messages.StringTable.GetString47();
		string xml = string.Format(Messages.StringTable.GetString49(), region);
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, null, Messages.StringTable.GetString46(), ByteFormatter.ToStream(xml), null);
	}

	public ApiResponse GetBucketRegion(string bucketName)
	{
		return SendBucketRequestForDatacenter(bucketName, Datacenter.US);
	}

	/// <summary>
	/// The US datacenter sends no body and asks for path style. Any other datacenter sends an XML
	/// body with the mapped region name and asks for VHost, which ExecuteRequest may still
	/// override.
	/// </summary>
	public ApiResponse SendBucketRequestForDatacenter(string bucketName, Datacenter location)
	{
		string data = null;
		// The null assignment is the signal checked below; both branches then call ExecuteRequest
		// directly.
		if (location == Datacenter.US)
		{
			data = null;
		}
		else
		{
			data = string.Format(Messages.StringTable.GetString50(), DatacenterMapper.GetRegionName(location));
		}
		if (data == null)
		{
			return ExecuteRequest(RequestStyle.Path, FormatValidator.AllowedVerb3, bucketName, null, null, null);
		}
		return ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb3, bucketName, null, null, ByteFormatter.ToStream(data), null);
	}

	/// <summary>
	/// A bucket-level AllowedVerb2 request with no subresource and no body.
	/// </summary>
	public ApiResponse GetBucketTags(RequestStyle style, string bucketName)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, null, null, null);
	}

	/// <summary>
	/// forceSkewFix is true, so a 403 with a server time is retried even though there is a body.
	/// The lambda returns this same stream, which ExecuteRequest rewinds before the retry.
	/// </summary>
	public ApiResponse PutObjectWithStream(RequestStyle style, string bucketName, CaseInsensitiveDictionary additionalHeaders, Stream content, CancelToken cancellation)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, null, Messages.StringTable.GetString51(), additionalHeaders, () => content, true, true, cancellation);
	}

	/// <summary>
	/// The ServiceParam subresource with verb AllowedVerb2 and no body.
	/// </summary>
	public ApiResponse SendCreateRequest(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, null, Messages.StringTable.GetString51(), cancellation);
	}

	/// <summary>
	/// Unlike most wrappers this passes the cancellation through the full overload, with a buffered
	/// response.
	/// </summary>
	public ApiResponse SendRemoveRequest(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.ServiceParam, null, null, true, cancellation);
	}

	public ApiResponse SendRequestWithEncryption(RequestStyle style, string bucketName, string objectKey, SseCustomerKey encryptionKey)
	{
		return SendRequestWithSigning(style, bucketName, objectKey, null, encryptionKey);
	}

	/// <summary>
	/// Virtual so derived clients can change how object metadata is requested. The version goes
	/// into the query and the encryption headers into a new dictionary.
	/// </summary>
	public virtual ApiResponse SendRequestWithSigning(RequestStyle style, string bucketName, string objectKey, string versionId, SseCustomerKey encryptionKey)
	{
		string queryString = null;
		// An empty version id is treated like null and adds no query.
		if (!string.IsNullOrEmpty(versionId))
		{
			CaseInsensitiveDictionary queryArgs = new CaseInsensitiveDictionary(true);
			queryArgs[ParameterNames.QueryParam] = versionId;
			queryString = ByteFormatter.ToQueryString(queryArgs);
		}
		CaseInsensitiveDictionary additionalHeaders = null;
		// The dictionary stays null unless encryption is set; ExecuteRequest creates one in that
		// case.
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		return ExecuteRequest(style, FormatValidator.AllowedVerb4, bucketName, objectKey, queryString, additionalHeaders, null, true, null);
	}

	/// <summary>
	/// The header dictionary is created even without MFA, so ExecuteRequest receives the
	/// caller-independent instance either way.
	/// </summary>
	public ApiResponse SendRequestWithPolicy(RequestStyle style, string bucketName, string objectKey, string versionId, string mfaSerialNumber, string mfaCode)
	{
		// A fresh dictionary keeps the MFA header and the headers ExecuteRequest adds out of any
		// caller-owned object.
		CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(false);
		string queryString = null;
		if (!string.IsNullOrEmpty(versionId))
		{
			CaseInsensitiveDictionary queryArgs = new CaseInsensitiveDictionary(true);
			queryArgs[ParameterNames.QueryParam] = versionId;
			queryString = ByteFormatter.ToQueryString(queryArgs);
		}
		if (!string.IsNullOrEmpty(mfaSerialNumber) && !string.IsNullOrEmpty(mfaCode))
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(Messages.StringTable.GetString44(), mfaSerialNumber, mfaCode);
		}
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, objectKey, queryString, additionalHeaders, null, true, null);
	}

	/// <summary>
	/// Makes <c>Delete Multiple Objects</c> request to S3 service.
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="objects">List of MultiDeleteObjects</param>
	/// <param name="mfaSerialNumber">Serial number of the authentication device</param>
	/// <param name="mfaCode">Authentication code displayed on the authentication device</param>
	/// <param name="quiet">Flag</param>
	/// <param name="cancellation">Cancellation state.</param>
	/// <returns>S3 service response.</returns>
	public ApiResponse DeleteObjects(RequestStyle style, string bucketName, IList<MultiDeleteObject> objects, string mfaSerialNumber, string mfaCode, bool quiet, CancelToken cancellation)
	{
		// The body's length and MD5 are computed from the serialized XML itself, so both headers
		// match the bytes sent.
		CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(false);
		additionalHeaders[HeaderNames.HeaderKey18] = Messages.StringTable.GetString52();
		// send MFA only if both values exist
		if (!String.IsNullOrEmpty(mfaSerialNumber) && !String.IsNullOrEmpty(mfaCode))
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader13] = string.Format(Messages.StringTable.GetString44(), mfaSerialNumber, mfaCode);
		}

		// The Quiet flag and the object list are serialized into the XML body below.
		MultiDeleteRequest request = new MultiDeleteRequest();
		request.Quiet = quiet;
		// The input is copied into a new list, so changes the caller makes to objects later do not
		// affect the request object.
		request.ObjectList = new List<MultiDeleteObject>(objects);

		ApiResponse response;

		using (MemoryStream ms = new MemoryStream())
		{
			// The serializer is built on each call with the root element name from the table.
			XmlSerializer multiDeleteRequestSerializer = new XmlSerializer(typeof(MultiDeleteRequest), new XmlRootAttribute(Messages.StringTable.GetString53()));
			using (XmlWriter xw = new XmlTextWriter(ms, new UTF8Encoding(false)))
			{
				// An explicit namespace map with an empty prefix makes XmlSerializer write the
				// default namespace, without its usual xsi and xsd declarations.
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add(string.Empty, Messages.StringTable.GetString54());
				multiDeleteRequestSerializer.Serialize(xw, request, ns);

				// The stream is rewound before hashing and again before sending, because the MD5
				// pass reads it to the end.
				ms.Position = 0;
				additionalHeaders[HeaderNames.HeaderKey13] = ms.Length.ToString();
				additionalHeaders[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(ms));
				ms.Position = 0;
				// This goes through the Stream overload, so forceSkewFix is false and a 403 skew
				// response is returned as is.
				response = ExecuteRequest(style, FormatValidator.AllowedVerb5, bucketName, null, ParameterNames.XmlBodyParam, additionalHeaders, ms, true, cancellation);
			}
		}
		return response;

	}

	/// <summary>
	/// Range and encryption headers are added only when given. The caller chooses whether the
	/// response is buffered, which suits large downloads.
	/// </summary>
	public ApiResponse SendObjectRequest(RequestStyle style, string bucketName, string objectKey, string versionId,
		SseCustomerKey encryptionKey, ByteRange range, bool bufferResponse, CancelToken cancellation)
	{
		string queryString = null;
		if (!string.IsNullOrEmpty(versionId))
		{
			CaseInsensitiveDictionary queryArgs = new CaseInsensitiveDictionary(true);
			queryArgs[ParameterNames.QueryParam] = versionId;
			queryString = ByteFormatter.ToQueryString(queryArgs);
		}
		CaseInsensitiveDictionary additionalHeaders = null;
		// A null range sends the whole object. Otherwise HeaderKey36 carries the range's own
		// header text.
		if (range != null)
		{
			additionalHeaders = new CaseInsensitiveDictionary(false);
			additionalHeaders[HeaderNames.HeaderKey36] = range.ToHeaderValue();
		}
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, objectKey, queryString, additionalHeaders, null, bufferResponse, cancellation);
	}

	/// <summary>
	/// The factory is invoked here, once, and the stream is then wrapped by the overload below. A
	/// skew 403 is therefore not retried, and a null factory sends no body.
	/// </summary>
	public ApiResponse SendStreamRequest(RequestStyle style, string bucketName, string objectKey, SseCustomerKey encryptionKey,
		CaseInsensitiveDictionary additionalHeaders, Fn<Stream> dataStreamFn, bool bufferResponse, CancelToken cancellation)
	{
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, objectKey, null, additionalHeaders,
			dataStreamFn == null ? null : dataStreamFn.Invoke(), bufferResponse, cancellation);
	}

	/// <summary>
	/// Copies an object to a destination bucket and key.
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="srcBucketName">Source bucket name</param>
	/// <param name="srcObjectKey">Source object key</param>
	/// <param name="srcVersionId">Source object version</param>
	/// <param name="srcEncryptionKey">Source object encryption key</param>
	/// <param name="dstBucketName">Destination bucket name</param>
	/// <param name="dstObjectKey">Destination object key</param>
	/// <param name="dstEncryptionKey">Destination object encryption key</param>
	/// <param name="metadataDirective">Metadata directive</param>
	/// <param name="metadata">Optional. Destination object metadata</param>
	/// <param name="cancellation">Cancellation state.</param>
	/// <returns>S3 service response.</returns>
	public ApiResponse CopyObject(RequestStyle style,
		string srcBucketName, string srcObjectKey, string srcVersionId, SseCustomerKey srcEncryptionKey,
		string dstBucketName, string dstObjectKey, SseCustomerKey dstEncryptionKey,
		MetadataDirective metadataDirective, CaseInsensitiveDictionary metadata, CancelToken cancellation)
	{

		// Metadata goes into a new dictionary that also receives the copy headers below. A null
		// metadata starts from an empty one.
		CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(metadata ?? new CaseInsensitiveDictionary(false), false);
		// The copy source is a separator, the URL-encoded source bucket, another separator, and
		// the URL-encoded key.
		additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] = Messages.StringTable.GetString4() + ByteFormatter.UrlEncode(srcBucketName) + Messages.StringTable.GetString4() + ByteFormatter.UrlEncode(srcObjectKey);
		// The directive enum's member name in upper case, for example a member named Replace is
		// sent as REPLACE.
		additionalHeaders[S3Constants.SignatureHeaders.SigningHeader05] = metadataDirective.ToString().ToUpper();
		// The source version is appended to the copy-source header only when it is non-empty.
		if (!string.IsNullOrEmpty(srcVersionId))
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] = additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] + Messages.StringTable.GetString55() + srcVersionId;
		}

		// Source keys go into the copy-source header names (forCopySource true), and destination
		// keys into the normal ones.
		AddEncryptionHeaders(srcEncryptionKey, ref additionalHeaders, true);
		AddEncryptionHeaders(dstEncryptionKey, ref additionalHeaders, false);

		// The request targets the destination bucket and key, has no body, and uses a buffered
		// response.
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, dstBucketName, dstObjectKey, null, additionalHeaders, null, true, cancellation);
	}

	/// <summary>
	/// True for any IPv4 or IPv6 literal that IPAddress.TryParse accepts. ExecuteRequest uses it to
	/// avoid virtual hosting on IP hosts.
	/// </summary>
	private bool isIP(string server)
	{
		System.Net.IPAddress result;
		return System.Net.IPAddress.TryParse(server, out result);
	}

	/// <summary>
	/// Verifies that the bucketName is a valid name.
	/// </summary>
	/// <param name="bucketName">Bucket name.</param>
	/// <param name="rules">Bucket naming rules.</param>
	/// <returns>True if bucketName is a valid name.</returns>
	public static bool IsValidBucketName(string bucketName, BucketNaming rules)
	{
		// There are three levels. Allowed needs 3 to 255 characters from A-Z, a-z, 0-9, '.', '_'
		// and '-'. Valid also needs a letter or digit first, all lower case, and no match of
		// S3ObjectRegex. Any other rules value adds the DNS checks below.
		if (string.IsNullOrEmpty(bucketName))
			return false;
		// For example, "ab" fails at every level, and a null or empty name returns false before
		// this point.
		if (bucketName.Length < 3 || bucketName.Length > 255)
			return false;
		foreach (char c in bucketName)
		{
			if (!(c == '_' || c == '.' || c == '-' || c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z'))
			{
				return false;
			}
		}
		// "My_Bucket" stops here as valid for Allowed, but fails Valid later because it is not all
		// lower case.
		if (rules == BucketNaming.Allowed)
			return true;
		// Only ASCII characters get this far, so this requires an ASCII letter or digit first.
		if (!char.IsLetterOrDigit(bucketName[0]))
			return false;

		// Uses the culture-sensitive ToLower, but only ASCII letters remain at this point.
		if (bucketName != bucketName.ToLower())
			return false;
		// A match with S3ObjectRegex rejects the name at both the Valid and the DNS levels.
		if (S3ObjectRegex.IsMatch(bucketName))
			return false;

		// Every rules value other than Allowed and Valid continues to the DNS-name checks.
		if (rules == BucketNaming.Valid)
			return true;
		if (bucketName.Contains(Messages.StringTable.GetString56()))
			return false;
		// continue with valid DNS name checks.
		if (bucketName.Length < 3 || bucketName.Length > 63)
			return false;
		// The DNS level also limits the length to 63. For example, "bucket-" fails here because it
		// ends with '-'.
		if (bucketName[bucketName.Length - 1] == '-')
			return false;
		// Two more table substrings are rejected only at the DNS level.
		if (bucketName.Contains(Messages.StringTable.GetString57()) || bucketName.Contains(Messages.StringTable.GetString58()))
			return false;

		return true;
	}

	/// <summary>
	/// A char holds 0 to 65535, so the loop returns false exactly when the string contains '\0'. A
	/// null string throws NullReferenceException in the foreach.
	/// </summary>
	public bool IsValidXmlString(string data)
	{
		// An empty string has no characters and returns true.
		foreach (char c in data)
		{
			int nC = c;
			if (nC <= 0 || nC > 1114111)
			{
				return false;
			}
		}
		return true;
	}

	public string EscapeXml(string data)
	{
		StringBuilder sb = new StringBuilder();

		foreach (char c in data)
		{
			int n = c;
			// The local n is the character's code, which the range test below uses.
			if (c == '&')
				sb.Append(Messages.StringTable.GetString59());
			else if (c == '"')
				sb.Append(Messages.StringTable.GetString60());
			else if (c == '\'')
				sb.Append(Messages.StringTable.GetString61());
			else if (c == '<')
				sb.Append(Messages.StringTable.GetString62());
			else if (c == '>')
				sb.Append(Messages.StringTable.GetString63());
			else if ((n >= 32 && n != 0xf7) || n == 9 || n == 10 || n == 13)
				sb.Append(c);
			else
				sb.Append(ByteFormatter.EscapeChar(c));
		}

		return sb.ToString();
	}

	/// <summary>
	/// This and GetObjectByKey send the same request: path style, no key, and verb AllowedVerb4
	/// through SendRequestWithSigning.
	/// </summary>
	public ApiResponse GetObjectContent(string bucketName)
	{
		return SendGetRequest(RequestStyle.Path, bucketName);
	}

	/// <summary>
	/// Identical to GetObjectContent: the bucket only, with no object key.
	/// </summary>
	public ApiResponse GetObjectByKey(string bucketName)
	{
		return SendGetRequest(RequestStyle.Path, bucketName);
	}

	/// <summary>
	/// Sends an asynchronous read through a presigned link, and originalCallback receives the
	/// response. The client's BaseUri is not changed; only this request is resolved against the
	/// bucket URI.
	/// </summary>
	public void ReadObjectAsync(string bucketName, string objectName, SseCustomerKey encryptionKey, Action<ApiResponse> originalCallback, CancelToken cancellation)
	{
		// The link expires 30 minutes after DateTime.Now, which BuildPresignedUrl converts to UTC.
		TimeSpan timeSpan = TimeSpan.FromMinutes(30);
		// Only this request goes to the bucket-specific host; ServiceURI of the client stays as it
		// is. The signed URL is valid for 30 minutes from local time.
		Uri bucketUri = new Uri(String.Format(Messages.StringTable.GetString64(), bucketName, Messages.StringTable.GetString0()));
		// The path below is correct only if this URL starts with exactly the text of bucketUri.
		// That holds when BuildPresignedUrl keeps virtual-host style and its host string matches
		// the template used above.
		string url = BuildPresignedUrl(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucketName, objectName, DateTime.Now.Add(timeSpan),
									 null);

		// Only the part after the bucket URI is passed on, because the request is resolved
		// relative to that URI.
		string path =
			url.Substring(bucketUri.ToString().Length);

		// The request carries no RequestContext tag, so GetRequestKey falls back to the base key
		// for it.
		Execute((ClientRequest)GetRequest.Create(path, cancellation), bucketUri, originalCallback);
	}

	/// <summary>
	/// This overload and the next three form a chain. It adds a null body and passes on to the
	/// Stream overload.
	/// </summary>
	private ApiResponse ExecuteRequest(RequestStyle style, string method, string bucketName, string objectKey,
			string queryString, CancelToken cancellation)
	{
		return ExecuteRequest(style, method, bucketName, objectKey, queryString, (Stream)null, cancellation);
	}

	/// <summary>
	/// Adds no extra headers and a buffered response.
	/// </summary>
	private ApiResponse ExecuteRequest(RequestStyle style, string method, string bucketName, string objectKey,
			string queryString, Stream content, CancelToken cancellation)
	{
		return ExecuteRequest(style, method, bucketName, objectKey, queryString, null, content, true, cancellation);
	}

	/// <summary>
	/// Wraps the stream in a factory that returns the same instance, and fixes forceSkewFix to
	/// false. Callers that want skew retries with a body must use the Fn overload directly.
	/// </summary>
	private ApiResponse ExecuteRequest(RequestStyle style, string method, string bucketName, string objectKey,
			string queryString, CaseInsensitiveDictionary additionalHeaders, Stream content, bool bufferResponse, CancelToken cancellation)
	{
		return ExecuteRequest(style, method, bucketName, objectKey, queryString, additionalHeaders, () => content, false, bufferResponse, cancellation);
	}

	/// <summary>
	/// Creates the retry policy for this call from ClientFactory; the skew retry later reuses and
	/// resets that same object.
	/// </summary>
	private ApiResponse ExecuteRequest(RequestStyle style, string method, string bucketName, string objectKey,
			string queryString, CaseInsensitiveDictionary additionalHeaders, Fn<Stream> dataStreamFn, bool forceSkewFix, bool bufferResponse, CancelToken cancellation)
	{
		return ExecuteRequest(ClientFactory.Invoke(), style, method, bucketName, objectKey, queryString, additionalHeaders, dataStreamFn, forceSkewFix, bufferResponse, cancellation);
	}

	/// <summary>
	/// Every request passes through here. It picks the addressing style, adds headers, sends the
	/// request, then handles an expired token once and a clock-skew 403 by recursion. The caller's
	/// additionalHeaders dictionary, when given, is changed in place.
	/// </summary>
	public ApiResponse ExecuteRequest(
		RequestOptions retryPolicyWrapper, RequestStyle style, string method, string bucketName, string objectKey,
		string queryString, CaseInsensitiveDictionary additionalHeaders, Fn<Stream> dataStreamFn,
		bool forceSkewFix, bool bufferResponse, CancelToken cancellation)
	{
		// Signature version 4 accounts fail before credentials are fetched or anything is sent.
		if (((S3SettingsBase)((StorageProviderBase)Account).GetSettings()).SignatureVersion == 4)
		{
			throw new NotImplementedException(Messages.StringTable.GetString65());
		}

		// The table's method string goes out on the wire as AllowedVerb1, but the request context
		// receives the caller's original string.
		string originalMethod = method;
		if (originalMethod == Messages.StringTable.GetString45())
		{
			method = FormatValidator.AllowedVerb1;
		}

		// In federated mode this may call the service provider for temporary credentials before
		// the request is built.
		TemporaryCredentials credentials = CreateCredentials(cancellation);

		// The host comes from ServicePoint when it is set, otherwise from the default host string.
		string requestHost = ServicePoint == null ? Messages.StringTable.GetString0() : new Uri(Messages.StringTable.GetString37() + ServicePoint).Host;
		string requestPort = string.Empty;

		// A port other than 80 becomes requestPort, which is used only when the virtual-host URI
		// is built below; port 80 leaves it empty.
		if (ServicePoint != null)
		{
			int port = new Uri(Messages.StringTable.GetString37() + ServicePoint).Port;
			if (port != 80)
			{
				requestPort = string.Format(Messages.StringTable.GetString66(), port);
			}
		}

		string virtualHost = requestHost;

		// When the client's host is the service host and a bucket is named, the bucket's own name
		// decides the style: VHost needs support, a DNS-valid name not ending in the table's
		// separator, and a host that is not an IP. With no bucket, the caller's style is kept.
		if (HostName == requestHost)
		{
			if (bucketName != null)
			{
				if (this.UsesVirtualHostedStyle() && IsValidBucketName(bucketName, BucketNaming.ValidDNS) && !bucketName.EndsWith(Messages.StringTable.GetString38()) && !this.isIP(HostName))
				{
					style = RequestStyle.VHost;
					virtualHost = bucketName + Messages.StringTable.GetString38() + HostName;
				}
				else
				{
					style = RequestStyle.Path;
				}
			}
		}
		else
		{
			// On any other host the style depends only on support and the IP test, and the virtual
			// host is the host name itself, without the bucket.
			style = this.UsesVirtualHostedStyle() && !this.isIP(HostName) ? RequestStyle.VHost : RequestStyle.Path;
			virtualHost = HostName;
		}

		// The resource is built after the style is final, so VHost resources leave out the bucket
		// name.
		string resource = BuildCanonicalResource(bucketName, objectKey, queryString, style);

		// From here on this dictionary receives the host, content-type, preserve and session-token
		// headers, and it is passed along to any recursive retry.
		additionalHeaders = additionalHeaders ?? new CaseInsensitiveDictionary(false);

		// The host header carries the bucket-prefixed host that the containing URI below is built
		// from.
		if (UsesVirtualHostedStyle() && style == RequestStyle.VHost)
		{
			additionalHeaders[HeaderNames.HeaderKey24] = virtualHost;
		}

		// A default content type is added only under the debug flag, and only when the caller set
		// none.
		if (DebugMode.IsContentTypeForced() && !additionalHeaders.ContainsKey(HeaderNames.HeaderKey18))
		{
			additionalHeaders[HeaderNames.HeaderKey18] = ContentTypes.Default;
		}

		// See PreserveMetadata: this header then goes on every request.
		if (PreserveMetadata)
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader11] = ParameterNames.PreserveValue;
		}

		// The stream factory is invoked here exactly once per attempt. The recursive skew retry
		// invokes it again after rewinding this stream, so the factory must produce a fresh stream
		// or this one.
		Stream dataStream = dataStreamFn.Invoke();
		// A seekable body's start position is saved so both retries can rewind to it. An
		// unseekable body is recorded as 0 and is never rewound.
		long dataStart = dataStream != null && dataStream.CanSeek ? dataStream.Position : 0L;

		// A second RequestOptions from ClientFactory goes with the request; it is not the
		// retryPolicyWrapper instance.
		ClientRequest restRequest = ClientRequest.Create(method, resource, additionalHeaders, dataStream, cancellation, ClientFactory.Invoke());
		// The context's base path is BaseUri's path without leading slashes, and ConfigureRequest
		// reads the bucket, key and query back from this context.
		restRequest.Tag = new RequestContext(style, BaseUri.AbsolutePath.TrimStart(new char[] { '/' }), virtualHost, bucketName, objectKey, queryString, originalMethod, credentials);
		restRequest.BufferResponse = bufferResponse;

		// Writes the instance field, so after one MFA request HTTPS stays on for all later
		// requests of this client.
		if (additionalHeaders.ContainsKey(S3Constants.SignatureHeaders.SigningHeader13))
		{
			this.UseSsl = true;
		}

		// Path style sends to BaseUri. VHost builds the scheme prefix from UseSsl, then the host
		// header, requestPort and BaseUri's path.
		Uri containingBucket = style == RequestStyle.Path ? BaseUri : new Uri((UseSsl ? Messages.StringTable.GetString67() : Messages.StringTable.GetString37()) + additionalHeaders[HeaderNames.HeaderKey24] + requestPort + BaseUri.AbsolutePath);

		// In federated mode the session token header is added before the request is sent.
		if (ReuseBucketContainer())
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader19] = ((BaseCredentials)credentials).GetSessionToken();
		}

		// A synchronous send, with no callback.
		ApiResponse response = Execute(restRequest, containingBucket, null);

		// An expired-token error triggers exactly one refresh and resend with new credentials and
		// context, and the body from where it started. A second expiry is returned to the caller
		// as is.
		if (response != null)
		{
			ExpiredTokenException expired = StorageClient.TranslateTokenError(response) as ExpiredTokenException;
			if (expired != null)
			{
				LogFacade.Info3(Messages.StringTable.GetString68());
				// The same restRequest object is sent again with a new session token and a new
				// context, so ConfigureRequest signs with the refreshed secret.
				credentials = (TemporaryCredentials)Account.GetServiceProvider().RefreshTemporaryCredentials((CancelToken)cancellation);
				additionalHeaders[S3Constants.SignatureHeaders.SigningHeader19] = ((BaseCredentials)credentials).GetSessionToken();
				restRequest.Tag = new RequestContext(style, BaseUri.AbsolutePath.TrimStart(new char[] { '/' }), virtualHost, bucketName, objectKey, queryString, originalMethod, credentials);
				// An unseekable body cannot be rewound and is resent from wherever the first
				// attempt left it.
				if (dataStream != null && dataStream.CanSeek)
				{
					dataStream.Position = dataStart;
				}
				response = Execute(restRequest, containingBucket, null);
			}
		}

		// The skew fix applies only to a 403 while the retry policy still allows a retry.
		if (response != null && response.Status.Equals(HttpStatusInfo.Forbidden) && retryPolicyWrapper.CanRetry)
		{
			// Bodies are retried only when the caller opted in with forceSkewFix, since the
			// factory must be able to supply the body again.
			if (dataStream == null || forceSkewFix)
			{
				// The table pattern reads the server's time from the error text. Its first group
				// is the time value, parsed below.
				string xmlError = response.GetText();
				Match match = Regex.Match(xmlError, Messages.StringTable.GetString69(), RegexOptions.Singleline);
				if (match.Success)
				{
					string serverTime = match.Groups[1].Value;
					// For example, a server time of 12:00:30 against a local 12:00:00 stores +30
					// s, which FormatDate then adds. The parse uses the current culture, and
					// unparsable text throws FormatException to the caller.
					_serverTimeOffset = DateTime.Parse(serverTime) - DateTime.Now;

					// Reset lets the recursive call retry again, so the recursion continues while
					// the server keeps answering with a skew 403 that contains a time.
					retryPolicyWrapper.Reset();

					if (dataStream != null && dataStream.CanSeek)
					{
						dataStream.Position = dataStart;
					}
					// The recursion reuses the same headers dictionary and invokes dataStreamFn
					// again for the body.
					return ExecuteRequest(retryPolicyWrapper, style, method, bucketName, objectKey, queryString, additionalHeaders, dataStreamFn, forceSkewFix, bufferResponse, cancellation);
				}
			}
		}

		return response;
	}

	/// <summary>
	/// Virtual so derived clients can change the request path. The base version uses encode false
	/// with the cloud-type flag.
	/// </summary>
	internal virtual string BuildCanonicalResource(string bucketName, string objectKey, string queryArgs, RequestStyle style)
	{
		return BuildCanonicalUri(bucketName, objectKey, queryArgs, style, false, IsS3Cloud);
	}

	/// <summary>
	/// Encodes a resource name into a normalized string
	/// </summary>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="objectKey">Object key</param>
	/// <param name="queryArgs">Query arguments</param>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="encode">Keeps '-', '_' and '/' unescaped when set.</param>
	/// <param name="useDiffrentEncoding">Escapes '/' when set.</param>
	/// <returns>Normalized resource string.</returns>
	public static string BuildCanonicalUri(string bucketName, string objectKey, string queryArgs, RequestStyle style, bool encode, bool useDiffrentEncoding)
	{
		// Path style puts the bucket first. A null bucket appends nothing, because StringBuilder
		// ignores a null string. VHost style starts directly with the key.
		StringBuilder sb = new StringBuilder();
		// In VHost style neither the bucket nor the separating '/' is written.
		if (style == RequestStyle.Path)
		{
			sb.Append(bucketName);
		}

		// A null key gives a bucket-only resource, and any query is still appended below.
		if (objectKey != null)
		{
			if (style == RequestStyle.Path)
			{
				sb.Append('/');
			}

			for (int i = 0; i < objectKey.Length; i++)
			{
				char ch = objectKey[i];
				// '/' stays literal unless useDiffrentEncoding is set. In that case it is kept
				// only when encode is true; otherwise it is percent-encoded.
				if (ch == '/' && !useDiffrentEncoding)
				{
					sb.Append(ch);
					continue;
				}

				// Only ASCII letters and digits pass here. Non-ASCII letters such as 'é' are
				// always byte-encoded.
				if (ch <= 128)
				{
					// '.' stays literal unless the dot-encoding debug flag is on.
					if (char.IsLetterOrDigit(ch) || !DebugMode.IsDotEncodingEnabled() && ch == '.')
					{
						sb.Append(ch);
						continue;
					}
				}

				// With encode set, '-' and '_' stay literal. Otherwise they are percent-encoded,
				// for example '-' becomes the prefix plus the hex of byte 0x2D.
				if (encode && (ch == '-' || ch == '_'))
				{
					sb.Append(ch);
					continue;
				}

				if (encode && ch == '/')
				{
					sb.Append(ch);
					continue;
				}

				// A surrogate pair is encoded as one code point of four UTF-8 bytes, and i skips
				// the low surrogate. For example, 'é' gives the two bytes C3 and A9.
				byte[] bytes = Encoding.UTF8.GetBytes(char.IsSurrogatePair(objectKey, i) ? new char[] { ch, objectKey[++i] } : new char[] { ch });
				foreach (byte b in bytes)
				{
					// Each byte becomes the table prefix plus two hex digits. A space, for
					// example, becomes the prefix plus the hex of 0x20.
					sb.Append(Messages.StringTable.GetString70() + ByteFormatter.ToHex(new byte[] { b }));
				}
			}
		}

		// The query text is appended as given, after the table separator, without any encoding.
		if (queryArgs != null)
		{
			sb.Append(Messages.StringTable.GetString30() + queryArgs);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Builds the string to sign for a request.
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="method">HTTP method</param>
	/// <param name="objectKey">Resource with optional query string</param>
	/// <param name="additionalHeaders">Request headers</param>
	/// <param name="expires">Expiration value used in place of the date</param>
	/// <returns>Encoded string for signing</returns>
	private static string CanonicalizeString(RequestStyle style, string method,
		string objectKey, CaseInsensitiveDictionary additionalHeaders, string expires)
	{
		// "VERB\n" +
		// Content-MD5 + "\n" + 
		// Content-Type + "\n" +
		// Date + "\n"
		// CanonicalizedAmzHeaders +
		// CanonicalizedResource;
		StringBuilder sb = new StringBuilder();
		// The verb comes first, then each selected header value in ordinal key order, then the
		// resource and its subresources. Headers are picked by exact name or by one of two
		// prefixes.
		sb.Append(method);
		sb.Append(Messages.StringTable.GetString71());

		// A separate dictionary holds only the headers that take part in signing; the caller's
		// dictionary is left as it is.
		CaseInsensitiveDictionary adHeaders = new CaseInsensitiveDictionary(false);
		if (additionalHeaders != null)
		{
			foreach (string key in additionalHeaders.Keys)
			{
				// Only content type, MD5 and date, plus keys starting with SigningHeader01 or the
				// table prefix, are signed; other headers do not affect the signature.
				if (key.Equals(HeaderNames.HeaderKey18, StringComparison.OrdinalIgnoreCase) ||
					key.Equals(HeaderNames.HeaderKey16, StringComparison.OrdinalIgnoreCase) ||
					key.Equals(HeaderNames.HeaderKey19, StringComparison.OrdinalIgnoreCase) ||
					TextHelper.StartsWith(key, S3Constants.SignatureHeaders.SigningHeader01, StringComparison.OrdinalIgnoreCase) ||
					key.StartsWith(Messages.StringTable.GetString72(), StringComparison.OrdinalIgnoreCase))
				{
					// Keys with the table prefix are lower-cased, so their order and text do not
					// depend on the caller's casing.
					if (key.StartsWith(Messages.StringTable.GetString72(), StringComparison.OrdinalIgnoreCase))
					{
						adHeaders[key.ToLowerInvariant()] = additionalHeaders[key];
					}
					else
					{
						adHeaders[key] = additionalHeaders[key];
					}
				}
			}
		}

		// When the SigningHeader02 time header is present, the date slot is emptied. The expires
		// value, used for presigned links, then overrides it.
		if (adHeaders.ContainsKey(S3Constants.SignatureHeaders.SigningHeader02))
			adHeaders[HeaderNames.HeaderKey19.ToLower()] = string.Empty;
		if (expires != null)
			adHeaders[HeaderNames.HeaderKey19.ToLower()] = expires;

		// A missing content type or MD5 is added as empty, so each still contributes an empty
		// line.
		string[] keysToProcess = new string[] { HeaderNames.HeaderKey18, HeaderNames.HeaderKey16 };
		foreach (string key in keysToProcess)
		{
			if (!adHeaders.ContainsKey(key))
				adHeaders[key] = string.Empty;
		}

		// Ordinal sorting puts, for example, 'B' (66) before 'a' (97), so key casing changes the
		// line order.
		if (_strComparer == null)
		{
			_strComparer = StrCompare;
		}

		//append all Amazon headers
		foreach (string key in ByteFormatter.Sort<string>(adHeaders.Keys, _strComparer))
		{
			// Prefixed headers are written as lowercase key, separator and trimmed value. All
			// other headers contribute only their value.
			if (TextHelper.StartsWith(key, S3Constants.SignatureHeaders.SigningHeader01, StringComparison.OrdinalIgnoreCase))
			{
				sb.Append(key.ToLower());
				sb.Append(Messages.StringTable.GetString73());
				sb.Append(adHeaders[key].Trim());
			}
			else
			{
				sb.Append(adHeaders[key]);
			}
			sb.Append(Messages.StringTable.GetString71());
		}

		// A lazy cache of the table substitution helper, not a full URL encoder.
		if (_urlEncode == null)
		{
			_urlEncode = UrlEncode;
		}

		//append resource string
		int qsOffset = objectKey.IndexOf('?');
		// Everything after the first '?' is excluded here, and the subresource rules below decide
		// which query parts are signed.
		string objectKeyWithoutQueryString = qsOffset == -1 ? objectKey : objectKey.Substring(0, qsOffset);

		// The path part of the resource is signed after the single table substitution.
		sb.Append(Messages.StringTable.GetString4() + _urlEncode(objectKeyWithoutQueryString));
		if (style == RequestStyle.VHost)
		{
			// In VHost style, a non-empty resource without the table separator gets one appended.
			if (!objectKeyWithoutQueryString.Contains(Messages.StringTable.GetString4()) && objectKey != string.Empty)
			{
				sb.Append(Messages.StringTable.GetString4());
			}
		}

		bool first = false;

		// The subresources in the canonical resource must be in lexicographic order.
		if (objectKey.IndexOfAny(s_querySeparator) >= 0)
		{
			// The existing comment's ordering relies on these appends happening in a fixed order:
			// the subresource match first, then the three table regexes.
			Match urlMatch = _versionRegex.Match(objectKey);
			if (urlMatch.Success)
			{
				// When the matched subresource is QueryParam, the whole parsed query is signed,
				// including Uri.Query's leading '?'. Otherwise only the separator and the
				// subresource name are signed.
				if ((urlMatch.Groups[1].Value) == ParameterNames.QueryParam)
				{
					Uri url = new Uri(Messages.StringTable.GetString74() + objectKey);
					sb.Append(url.Query);
				}
				else
				{
					sb.Append(Messages.StringTable.GetString30() + urlMatch.Groups[1].Value);
				}


				// Later matches are joined with the second separator instead of opening a new
				// query.
				first = true;
			}
		}

		// Each of these three regex matches is written into its own table template, joined with
		// the second separator once any part has been written.
		Match delMatch = _logged.Match(objectKey);
		if (delMatch.Success)
		{
			sb.Append((first ? Messages.StringTable.GetString42() : Messages.StringTable.GetString30()));
			first = true;
			sb.AppendFormat(Messages.StringTable.GetString75(), delMatch.Value);
		}

		Match del4Match = _logged4.Match(objectKey);
		if (del4Match.Success)
		{
			sb.Append((first ? Messages.StringTable.GetString42() : Messages.StringTable.GetString30()));
			first = true;
			sb.AppendFormat(Messages.StringTable.GetString76(), del4Match.Value);
		}

		Match match = _logged_v2.Match(objectKey);
		if (match.Success)
		{
			sb.Append((first ? Messages.StringTable.GetString42() : Messages.StringTable.GetString30()));
			first = true;
			sb.AppendFormat(Messages.StringTable.GetString77(), match.Value);
		}

		// For a resource without any query, the string ends with the encoded path and possibly the
		// VHost separator.
		return sb.ToString();
	}

	public ApiResponse GetBucketTagging(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		// A bucket-level AllowedVerb1 request with the TaggingParam subresource and no body.
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.TaggingParam, cancellation);
	}

	public ApiResponse PutBucketTagging(RequestStyle style, string bucketName, CaseInsensitiveDictionary additionalHeaders, Stream content, CancelToken cancellation)
	{
		// forceSkewFix is true, so a skew 403 is retried with this stream rewound to its recorded
		// start.
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.TaggingParam, additionalHeaders, () => content, true, true, cancellation);
	}

	#endregion

	internal MBSSGServiceBase GetSecurityGatewayService()
	{
		// A new service object is requested from the factory on each call, using the account's
		// current SGSettings.
		return WebServiceFactory.GetSG(((StorageProviderBase)Account).GetSettings().SGSettings);
	}

	private bool ReuseBucketContainer()
	{
		// True only when the gateway is on, the global federated-credentials option is set and the
		// cloud type is S3. In that case temporary credentials and a session token are used, and
		// ConfigureRequest signs locally.
		return UseSecurityGateway && ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseFederatedUserCredentialsForSG && ((StorageProviderBase)Account).GetSettings().CloudType == CloudType.S3;
	}

	public override void ConfigureRequest(HttpWebRequest httpWebRequest, ClientRequest request)
	{
		string bucketName = null;
		string objectKey = null;
		string queryString = null;

		// The cast assumes ExecuteRequest set the Tag. A request without a RequestContext throws
		// InvalidCastException here, and a null Tag leads to NullReferenceException below.
		RequestContext requestContainer = (RequestContext)request.Tag;

		RequestStyle style = requestContainer.Style;

		// The context's Region, AccessKey and ObjectKey properties are read as the bucket, the
		// object key and the query, and are signed as such.
		bucketName = requestContainer.Region;
		objectKey = requestContainer.AccessKey;
		queryString = requestContainer.ObjectKey;

		CaseInsensitiveDictionary adHeaders = new CaseInsensitiveDictionary(false);

		string timestampHeader = GetAuthHeaderName();
		DateTime requestTime;
		// With the server-time option on, TryGetServerTime makes an extra request for each signed
		// request. Its failure falls back to UtcNow.
		if (!ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseServerTimeInRequests || !TryGetServerTime(out requestTime))
		{
			requestTime = DateTime.UtcNow;
		}
		// FormatDate adds the stored clock offset to whichever time was chosen.
		string timestamp = FormatDate(requestTime);
		SetRequestHeader(httpWebRequest, timestamp);
		adHeaders[timestampHeader] = timestamp;

		// Every header already on the web request is copied in, so the timestamp and any header
		// set earlier can enter the signature.
		foreach (string key in httpWebRequest.Headers.AllKeys)
		{
			adHeaders[key] = httpWebRequest.Headers[key];
		}

		// A content type set through the property replaces any value copied above under
		// HeaderKey18.
		if (httpWebRequest.ContentType != null)
		{
			adHeaders[HeaderNames.HeaderKey18] = httpWebRequest.ContentType;
		}

		// Goes through the virtual GetRequestString, so derived clients can change the canonical
		// form.
		string canonicalRequest = GetRequestString(style, httpWebRequest.Method, bucketName, objectKey, queryString, adHeaders);

		string signature;
		// Gateway signing is used only outside federated mode. The gateway returns the signature
		// and, through out, the access key id.
		if (UseSecurityGateway && !ReuseBucketContainer())
		{
			try
			{
				// The out argument writes the shared AccessKeyId field, and the value is also
				// copied into this request's credentials, which the header below uses.
				signature = GetSecurityGatewayService().GetResourceString(canonicalRequest, queryString, out AccessKeyId);
				requestContainer.Credentials.AccessKeyId = AccessKeyId;
				// A signature equal to the table's marker string is treated as a refusal: it is
				// logged and thrown as SecurityGateway403Exception.
				if (string.Compare(signature, Messages.StringTable.GetString78(), false) == 0)
				{
					LogFacade.Error3(Messages.StringTable.GetString79());
					throw new SecurityGateway403Exception();
				}
			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				// SOAP faults from the gateway are wrapped in SecurityGatewayException.
				throw new SecurityGatewayException(ex);
			}
			catch (SecurityGateway403Exception)
			{
				// This catch comes before the general one, so a refusal that is already logged is
				// rethrown without a second log entry.
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure is logged and rethrown unchanged.
				LogFacade.Error2(Messages.StringTable.GetString80(), ex);
				throw;
			}
		}
		else
		{
			// A local HMAC-SHA1 over the canonical string with the context credentials' secret,
			// which is either temporary or the account's own.
			signature = ByteFormatter.ToBase64(ByteFormatter.ComputeHmacSha1(
				Encoding.UTF8, requestContainer.Credentials.SecretAccessKey, canonicalRequest));
		}

		// The authorization value is the table template filled with the key id and the signature.
		httpWebRequest.Headers[HeaderNames.HeaderKey08] = string.Format(Messages.StringTable.GetString81(), requestContainer.Credentials.AccessKeyId, signature);
		// A virtual that returns true in the base class.
		httpWebRequest.KeepAlive = this.IsKeepAliveEnabled();
	}

	internal virtual bool IsKeepAliveEnabled()
	{
		return true;
	}

	protected override string GetRequestKey(ClientRequest request)
	{
		// A null request throws ArgumentNullException before the tag is checked.
		if (request == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString82());
		}

		if (request.Tag is RequestContext)
		{
			// Tagged requests are keyed by the context's ContentType value; untagged requests use
			// the base key.
			return ((RequestContext)request.Tag).ContentType;
		}

		return base.GetRequestKey(request);
	}

	protected virtual string GetRequestString(RequestStyle style, string method, string bucketName, string objectKey, string queryString, CaseInsensitiveDictionary headers)
	{
		// The resource is built path-style for signing, while the given style still controls
		// CanonicalizeString's VHost separator rule.
		return CanonicalizeString(style, method, BuildResourceString(bucketName, objectKey, queryString, style), headers, null);
	}

	protected virtual bool UsesVirtualHostedStyle()
	{
		// The base class supports virtual hosting; derived clients can turn it off. Both
		// ExecuteRequest and BuildPresignedUrl check this.
		return true;
	}

	protected virtual string BuildResourceString(string bucketName, string objectKey, string queryString, RequestStyle style)
	{
		// For example, a BaseUri path of "/" adds nothing, and "/s3/" adds "s3/" before the bucket
		// and key.
		return BaseUri.AbsolutePath.TrimStart(new char[] { '/' })
			   + BuildCanonicalResource(bucketName, objectKey, queryString, RequestStyle.Path);
	}

	protected virtual string GetAuthHeaderName()
	{
		// The base class uses SigningHeader02; SetRequestHeader treats the HeaderKey19 name
		// specially.
		return S3Constants.SignatureHeaders.SigningHeader02;
	}

	protected virtual string FormatDate(DateTime time)
	{
		// For example, a UTC time of 10:00:00 with a +30 s offset is formatted as 10:00:30.
		return ByteFormatter.FormatHttpDate(time.Add(_serverTimeOffset));
	}

	protected virtual void SetRequestHeader(HttpWebRequest httpWebRequest, string timestamp)
	{
		// The name is compared case-insensitively.
		if (string.Compare(GetAuthHeaderName(), HeaderNames.HeaderKey19, true) == 0)
		{
			Type type = httpWebRequest.Headers.GetType();
			// The header is set through a non-public method found by reflection instead of the
			// indexer. If the method is not found, methodInfo is null and the Invoke throws
			// NullReferenceException.
			MethodInfo methodInfo = type.GetMethod(Messages.StringTable.GetString83(), BindingFlags.NonPublic | BindingFlags.Instance);
			methodInfo.Invoke(httpWebRequest.Headers, new object[] { Messages.StringTable.GetString84(), timestamp });
			return;
		}

		// All other header names are set through the public indexer.
		httpWebRequest.Headers[GetAuthHeaderName()] = timestamp;
	}

	protected TemporaryCredentials CreateCredentials(CancelToken cancellation)
	{
		// In federated mode each call may reach the service provider for temporary credentials.
		if (ReuseBucketContainer())
		{
			return (TemporaryCredentials)Account.GetServiceProvider().GetTemporaryCredentials((CancelToken)cancellation);
		}
		// Otherwise the credentials are built from the fields, and AccessKeyId may already hold an
		// id written by gateway signing.
		return new TemporaryCredentials(AccessKeyId, SecretKey);
	}

	public virtual bool SupportsRetry()
	{
		// This flag and SupportsPathStyle return true in the base class and are virtual so derived
		// clients can change them.
		return true;
	}

	public virtual bool SupportsPathStyle()
	{
		return true;
	}

	/// <summary>
	/// Reads the current server time from the service endpoint.
	/// </summary>
	/// <param name="d">Server time, or <see cref="DateTime.MinValue"/> if unavailable.</param>
	/// <returns>True if the server time was obtained.</returns>
	public virtual bool TryGetServerTime(out DateTime d)
	{
		// On any failure d stays MinValue and false is returned. A missing date header makes Parse
		// throw, which the outer catch logs.
		d = DateTime.MinValue;
		bool ret = false;
		try
		{
			// The probe goes to the endpoint's authority root with verb AllowedVerb4 and does not
			// use the signing pipeline.
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Messages.StringTable.GetString37() + BaseUri.Authority);
			// The connection group is keyed by the managed thread id, so each thread's probes
			// share their own connection pool.
			req.ConnectionGroupName = Thread.CurrentThread.ManagedThreadId.ToString();
			req.Method = FormatValidator.AllowedVerb4;
			try
			{
				using (WebResponse resp = req.GetResponse())
				{
					// The response is disposed by the using block after its date header is read.
					d = DateTime.Parse(resp.Headers[Messages.StringTable.GetString84()]);
					ret = true;
				}
			}
			catch (WebException ex)
			{
				// An HTTP error response still carries the date header, so error statuses are used
				// as well. Failures without a response leave ret false.
				if (ex.Response != null)
				{
					using (WebResponse errorResponse = ex.Response)
					{
						d = DateTime.Parse(errorResponse.Headers[Messages.StringTable.GetString84()]);
						ret = true;
					}
				}
			}
		}
		catch (Exception)
		{
			// Only a warning with the endpoint is logged; callers fall back to local time.
			LogFacade.WarnFormat5(Messages.StringTable.GetString85(), BaseUri);
		}
		return ret;
	}

	public ApiResponse SendAclRequest(RequestStyle style, string bucketName, string objectKey, SseCustomerKey encryptionKey,
		CaseInsensitiveDictionary additionalHeaders, CancelToken cancellation)
	{
		// Verb AllowedVerb5 with the MultipartParam subresource, the given headers and no body.
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		return ExecuteRequest(style, FormatValidator.AllowedVerb5, bucketName, objectKey, ParameterNames.MultipartParam, additionalHeaders, null, true, cancellation);
	}

	public ApiResponse CopyObjectPart(RequestStyle style,
		string srcBucketName, string srcObjectKey, string srcVersionId, SseCustomerKey srcEncryptionKey,
		string dstBucketName, string dstObjectKey, SseCustomerKey dstEncryptionKey,
		string uploadId, long partNumber, long startPos, long length,
		MetadataDirective metadataDirective, CaseInsensitiveDictionary metadata, CancelToken cancellation)
	{
		// The encryption headers are added before the copy headers, into the same dictionary.
		CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(metadata ?? new CaseInsensitiveDictionary(false), false);
		AddEncryptionHeaders(srcEncryptionKey, ref additionalHeaders, true);
		AddEncryptionHeaders(dstEncryptionKey, ref additionalHeaders, false);
		additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] = Messages.StringTable.GetString4() + ByteFormatter.UrlEncode(srcBucketName) + Messages.StringTable.GetString4() + ByteFormatter.UrlEncode(srcObjectKey);
		// The end is inclusive: startPos 100 with length 50 gives 100 and 149. A length of 0 gives
		// an end one below the start.
		additionalHeaders[S3Constants.SignatureHeaders.CopySourceRangeHeader] = string.Format(Messages.StringTable.GetString86(), startPos, startPos + length - 1);
		if (!string.IsNullOrEmpty(srcVersionId))
		{
			additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] = additionalHeaders[S3Constants.SignatureHeaders.SigningHeader04] + Messages.StringTable.GetString55() + srcVersionId;
		}

		// The headers are built before this check, but nothing is sent when the upload id is
		// missing.
		if (String.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}

		// The part number and upload id are filled into the table template that forms the query.
		string queryStringExtra = String.Format(Messages.StringTable.GetString88(), partNumber, uploadId);

		ApiResponse response = null;
		response = ExecuteRequest(style, FormatValidator.AllowedVerb3, dstBucketName, dstObjectKey, queryStringExtra, additionalHeaders, null, true, cancellation);
		return response;
	}

	/// <summary>
	/// Uploads a part in a multipart upload
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="objectKey">Object key</param>
	/// <param name="encryptionKey">Object encryption key</param>
	/// <param name="uploadId">Multipart upload ID</param>
	/// <param name="partNumber">The part number</param>
	/// <param name="offset">Offset of the part</param>
	/// <param name="additionalHeaders">Additional request headers.</param>
	/// <param name="dataStreamFn">Fn that can produce the data stream for S3 to put.</param>
	/// <param name="cancellation">Cancellation state.</param>
	/// <returns>S3 service response.</returns>
	public ApiResponse PutObjectPart(RequestStyle style,
		string bucketName, string objectKey, SseCustomerKey encryptionKey,
		string uploadId, long partNumber, long offset,
		CaseInsensitiveDictionary additionalHeaders, Fn<Stream> dataStreamFn, CancelToken cancellation)
	{
		// The upload id is checked before the encryption headers are added or the body factory is
		// touched.
		if (String.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		// The same query template as CopyObjectPart.
		string queryString = string.Format(Messages.StringTable.GetString88(), partNumber, uploadId);

		// dataStreamFn is passed straight through, so ExecuteRequest invokes it. With forceSkewFix
		// false and an unbuffered response, a skew 403 is returned and not retried.
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, objectKey, queryString, additionalHeaders, dataStreamFn, false, false, cancellation);
	}

	public ApiResponse SetBucketWebsite(RequestStyle style, string bucketName, string objectKey, string uploadId,
		long maxParts, string partNumberMarker, CancelToken cancellation)
	{
		if (string.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}

		// The QueryBuilder holds the upload id, maxParts and partNumberMarker under table names.
		QueryBuilder queryArgs = new QueryBuilder(true);
		queryArgs.Add(Messages.StringTable.GetString89(), uploadId);
		queryArgs.Add(Messages.StringTable.GetString90(), maxParts, false);
		queryArgs.Add(Messages.StringTable.GetString91(), partNumberMarker);

		// The table method string is sent as AllowedVerb1 by ExecuteRequest.
		return ExecuteRequest(style, Messages.StringTable.GetString45(), bucketName, objectKey, queryArgs.Build(), (Stream)null, cancellation);
	}

	public ApiResponse SetBucketPolicy(RequestStyle style, string bucketName, string objectKey, SseCustomerKey encryptionKey,
		string uploadId, string marker, CancelToken cancellation)
	{
		if (string.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}

		CaseInsensitiveDictionary additionalHeaders = null;
		// The dictionary stays null without encryption.
		AddEncryptionHeaders(encryptionKey, ref additionalHeaders, false);
		QueryBuilder queryArgs = new QueryBuilder(true);
		queryArgs.Add(Messages.StringTable.GetString89(), uploadId);

		return ExecuteRequest(style, FormatValidator.AllowedVerb4, bucketName, objectKey, queryArgs.Build(), additionalHeaders, null, true, cancellation);
	}

	public ApiResponse SetObjectAcl(RequestStyle style, string bucketName, string objectKey, string uploadId, CancelToken cancellation)
	{
		if (string.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}

		// The table template with the upload id forms the whole query; the verb is AllowedVerb2.
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, objectKey, string.Format(Messages.StringTable.GetString76(), uploadId), cancellation);
	}

	/// <summary>
	/// Completes a multipart upload from the given parts.
	/// </summary>
	public ApiResponse CompleteMultipartUpload(RequestStyle style, string bucketName,
		string objectKey, string uploadId, List<UploadPart> parts, CancelToken cancellation)
	{
		if (string.IsNullOrEmpty(uploadId))
		{
			throw new ArgumentNullException(Messages.StringTable.GetString87());
		}

		// The parts are serialized in list order.
		CompleteMultipartUpload completeMultipartUpload = new CompleteMultipartUpload();
		completeMultipartUpload.PartList = parts;
		XmlSerializer serializer = new XmlSerializer(typeof(CompleteMultipartUpload));

		ApiResponse response;
		using (Stream writer = new MemoryStream())
		{
			// The stream is rewound before the length is read and the request is sent.
			serializer.Serialize(writer, completeMultipartUpload);
			writer.Position = 0;
			CaseInsensitiveDictionary addHeaders = new CaseInsensitiveDictionary(false);
			// Only the length is sent, not an MD5. This uses the Stream overload, so no skew retry
			// is made.
			addHeaders[HeaderNames.HeaderKey13] = writer.Length.ToString();

			// The response is returned after the using block disposes the MemoryStream.
			response = ExecuteRequest(
						   style,
						   FormatValidator.AllowedVerb5,
						   bucketName,
						   objectKey,
						   string.Format(Messages.StringTable.GetString76(), uploadId),
						   addHeaders, writer, true, cancellation);
		}
		return response;
	}

	public ApiResponse ListParts(RequestStyle style, string bucketName, long maxUploads, string keyMarker,
		string uploadIdMarker, CancelToken cancellation)
	{
		// A bucket-level listing: the three arguments under table names, with maxUploads passed as
		// a long.
		QueryBuilder queryArgs = new QueryBuilder(true);
		queryArgs.Add(Messages.StringTable.GetString92(), maxUploads, false);
		queryArgs.Add(Messages.StringTable.GetString93(), keyMarker);
		queryArgs.Add(Messages.StringTable.GetString94(), uploadIdMarker);

		// MultipartParam comes first, then the second separator, then the built arguments.
		return ExecuteRequest(style, Messages.StringTable.GetString45(), bucketName, null,
			ParameterNames.MultipartParam + Messages.StringTable.GetString42() + queryArgs.Build(), cancellation);
	}

	public ApiResponse GetBucketCors(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		// GetBucketCors, SetBucketCors and PutObjectStream all use CorsParam, with verbs
		// AllowedVerb1, AllowedVerb2 and AllowedVerb3.
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.CorsParam, cancellation);
	}

	public ApiResponse SetBucketCors(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		// No body, and verb AllowedVerb2.
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, null, ParameterNames.CorsParam, cancellation);
	}

	public ApiResponse PutObjectStream(RequestStyle style, string bucketName, Stream content, CancelToken cancellation)
	{
		// The body is sent through the Stream overload, without a skew retry.
		return ExecuteRequest(style, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.CorsParam, null, content, true, cancellation);
	}

	public ApiResponse PutObjectWithKey(RequestStyle style,
		string bucketName, string objectKey, string queryValue, Stream content, CancelToken cancellation)
	{
		// A null bucket throws before any hashing.
		if (bucketName == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString95());
		}

		CaseInsensitiveDictionary additionalData = new CaseInsensitiveDictionary(false);
		// UploadParam always forms the query. A non-empty queryValue adds a QueryParam argument
		// after the second separator.
		string uploadArgs = ParameterNames.UploadParam;

		if (!string.IsNullOrEmpty(queryValue))
		{
			CaseInsensitiveDictionary queryArgs = new CaseInsensitiveDictionary(true);
			queryArgs[ParameterNames.QueryParam] = queryValue;
			uploadArgs = uploadArgs + Messages.StringTable.GetString42() + ByteFormatter.ToQueryString(queryArgs);
		}

		// Hashing reads the content, so it must be seekable. It is then set to position 0, not
		// back to the position it had when passed in.
		additionalData[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(content));
		content.Position = 0;

		// Goes through the Stream overload with verb AllowedVerb5.
		return ExecuteRequest(style, FormatValidator.AllowedVerb5, bucketName, objectKey, uploadArgs, content, cancellation);
	}

	public ApiResponse DeleteBucketTagging(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		// The null check comes first; this call and DeleteBucketPolicy both target LifecycleParam.
		if (bucketName == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString96());
		}
		return ExecuteRequest(style, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.LifecycleParam, cancellation);
	}

	public ApiResponse DeleteBucketPolicy(RequestStyle style, string bucketName, CancelToken cancellation)
	{
		if (bucketName == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString96());
		}
		// LifecycleParam with verb AllowedVerb2.
		return ExecuteRequest(style, FormatValidator.AllowedVerb2, bucketName, null, ParameterNames.LifecycleParam, cancellation);
	}

	/// <summary>
	/// Sets a lifecycle configuration to a bucket
	/// </summary>
	/// <param name="style">Specifies REST addressing style to be used (path or virtual host).</param>
	/// <param name="bucketName">Name of the bucket</param>
	/// <param name="policy">Lifecycle configuration</param>
	/// <param name="cancellation">Cancellation state.</param>
	/// <returns>S3 service response.</returns>
	public ApiResponse SetBucketLifecycle(RequestStyle style, string bucketName, LifecycleConfiguration policy, CancelToken cancellation)
	{
		// The policy must be non-null and have at least one rule. Each rule needs at least one of
		// its four actions and a non-null prefix, and an empty prefix is accepted.
		if (bucketName == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString96());
		}
		if (policy == null)
		{
			throw new ArgumentNullException(Messages.StringTable.GetString97());
		}
		// A null and an empty rule list both throw ArgumentException, naming the policy parameter.
		if (policy.Rules == null || policy.Rules.Count == 0)
		{
			throw new ArgumentException(Messages.StringTable.GetString98(), Messages.StringTable.GetString97());
		}

		// The first rule that fails a check stops validation with its own message.
		foreach (LifecycleRule rule in policy.Rules)
		{
			if (rule.Expiration == null &&
			    rule.Transition == null &&
			    rule.NoncurrentVersionExpiration == null &&
			    rule.NoncurrentVersionTransition == null)
			{
				throw new ArgumentException(Messages.StringTable.GetString99(), Messages.StringTable.GetString97());
			}
			// A rule with no prefix fails even when its actions are set.
			if (rule.Prefix == null)
			{
				throw new ArgumentException(Messages.StringTable.GetString100(), Messages.StringTable.GetString97());
			}
		}
		// The XML is serialized once into memory, so the MD5 and length below describe the exact
		// body.
		XmlSerializer serializer = new XmlSerializer(typeof(LifecycleConfiguration));
		using (Stream writer = new MemoryStream())
		{
			serializer.Serialize(writer, policy);

			// The stream is rewound after serializing and again after hashing.
			writer.Position = 0;
			string data = Convert.ToBase64String(ByteFormatter.ComputeMd5(writer));
			writer.Position = 0;

			CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(false);

			additionalHeaders[HeaderNames.HeaderKey13] = writer.Length.ToString();
			additionalHeaders[HeaderNames.HeaderKey16] = data;

			// forceSkewFix is true, and the factory returns the same MemoryStream, so a skew retry
			// rewinds to 0 and resends it. The return inside the using block disposes the stream
			// only after the response arrives.
			ApiResponse rv =
				ExecuteRequest(
					style, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.LifecycleParam, additionalHeaders, () => writer, true, true, cancellation);
			return rv;
		}
	}

	internal ApiResponse GetBucketInfo(string bucketName, CancelToken cancellation)
	{
		// GetBucketInfo, PutBucketPayload and GetBucketStatus all use BucketConfigParam with VHost
		// requested.
		return ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb1, bucketName, null, ParameterNames.BucketConfigParam, null, null, true, cancellation);
	}

	internal ApiResponse PutBucketPayload(string bucketName, Stream content, CancelToken cancellation)
	{
		CaseInsensitiveDictionary additionalHeaders = new CaseInsensitiveDictionary(false);
		// The content must be seekable: it is hashed, then sent from position 0.
		additionalHeaders[HeaderNames.HeaderKey16] = ByteFormatter.ToBase64(ByteFormatter.ComputeMd5(content));
		content.Position = 0;
		return ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb3, bucketName, null, ParameterNames.BucketConfigParam, additionalHeaders, content, true, cancellation);
	}

	internal ApiResponse GetBucketStatus(string bucketName, CancelToken cancellation)
	{
		// BucketConfigParam with verb AllowedVerb2 and no body.
		return ExecuteRequest(RequestStyle.VHost, FormatValidator.AllowedVerb2, bucketName, null, ParameterNames.BucketConfigParam, null, null, true, cancellation);
	}

	#region Request Helpers

	internal static void AddEncryptionHeaders(SseCustomerKey encryptionKey, ref CaseInsensitiveDictionary headers, bool forCopySource = false)
	{
		// Without encryption the headers are left as they are, possibly null.
		if (!SseCustomerKey.HasEncryption(encryptionKey))
		{
			return;
		}

		// The ref parameter lets this create the dictionary, and the caller's variable then points
		// to it.
		headers = headers ?? new CaseInsensitiveDictionary(false);

		// A normal request gets the algorithm name and the two base64 key values under
		// SigningHeader20 to SigningHeader22.
		if (!forCopySource)
		{
			headers[S3Constants.SignatureHeaders.SigningHeader20] = encryptionKey.Encryption.ToString();
			headers[S3Constants.SignatureHeaders.SigningHeader21] = Convert.ToBase64String(encryptionKey.KeyMaterial);
			headers[S3Constants.SignatureHeaders.SigningHeader22] = Convert.ToBase64String(encryptionKey.CopyKeyMaterial);
			return;
		}

		// For a copy source the same three values go under SigningHeader23 to SigningHeader25, so
		// CopyObject can send both sets on one request.
		headers[S3Constants.SignatureHeaders.SigningHeader23] = encryptionKey.Encryption.ToString();
		headers[S3Constants.SignatureHeaders.SigningHeader24] = Convert.ToBase64String(encryptionKey.KeyMaterial);
		headers[S3Constants.SignatureHeaders.SigningHeader25] = Convert.ToBase64String(encryptionKey.CopyKeyMaterial);
	}

	private static RequestOptions _GetRetryPolicy()
	{
		// The attempt count and the wait time are read from the global options at each call.
		return new ExponentialBackoff(
			ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.RetryAttempts,
			ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.TimeBetweenRetryAttempts);
	}

	private static int StrCompare(string x, string y)
	{
		// Ordinal comparison, so ordering depends on character codes and not on culture.
		return string.Compare(x, y, StringComparison.Ordinal);
	}

	private static string UrlEncode(string value)
	{
		// One table substitution only; other characters pass through unchanged.
		return value.Replace(Messages.StringTable.GetString17(), Messages.StringTable.GetString18());
	}

	#endregion

	/// <summary>
	/// Subresource and query names from the string table. ParameterNames initializes its fields in
	/// textual order when first used, which happens while S3ClientBase builds _versionRegex.
	/// </summary>
	internal static class ParameterNames
	{
		public static readonly string ObjectKeyParam = Messages.StringTable.GetString101();
		public static readonly string AclParam = Messages.StringTable.GetString102();
		public static readonly string DeleteParam = Messages.StringTable.GetString103();
		public static readonly string LocationParam = Messages.StringTable.GetString104();
		public static readonly string ContentTypeParam = Messages.StringTable.GetString46();
		public static readonly string PreserveValue = Messages.StringTable.GetString105();
		public static readonly string GetMethod = Messages.StringTable.GetString106();
		public static readonly string BucketConfigParam = Messages.StringTable.GetString107();
		public static readonly string HeadMethod = Messages.StringTable.GetString108();
		public static readonly string QueryParam = Messages.StringTable.GetString109();
		public static readonly string ServiceParam = Messages.StringTable.GetString51();
		public static readonly string TaggingParam = Messages.StringTable.GetString110();
		public static readonly string MultipartParam = Messages.StringTable.GetString111();
		public static readonly string CorsParam = Messages.StringTable.GetString112();
		/// <summary>The CORS rules subresource (the signed client's name for CorsParam).</summary>
		public static readonly string CorsRulesParam = CorsParam;
		/// <summary>
		/// This field and UploadIdParam are not in SubresourceNames, so they do not feed
		/// _versionRegex. The same holds for PreserveValue and CorsRulesParam, which is declared
		/// after CorsParam and so receives its initialized value.
		/// </summary>
		public static readonly string ListParam = Messages.StringTable.GetString113();
		/// <summary>
		/// The same table string that the multipart methods use as the upload-id query key.
		/// </summary>
		public static readonly string UploadIdParam = Messages.StringTable.GetString89();
		public static readonly string XmlBodyParam = Messages.StringTable.GetString114();
		public static readonly string LifecycleParam = Messages.StringTable.GetString115();
		public static readonly string UploadParam = Messages.StringTable.GetString116();

		/// <summary>
		/// These 16 names are joined, in this order, into the alternation of _versionRegex. In an
		/// alternation the earlier alternative is tried first where two could match at the same
		/// position.
		/// </summary>
		public static readonly string[] SubresourceNames = new string[]
		{
			ObjectKeyParam,
			AclParam,
			DeleteParam,
			LocationParam,
			ContentTypeParam,
			GetMethod,
			HeadMethod,
			QueryParam,
			ServiceParam,
			TaggingParam,
			MultipartParam,
			CorsParam,
			XmlBodyParam,
			LifecycleParam,
			BucketConfigParam,
			UploadParam
		};
	}
}
