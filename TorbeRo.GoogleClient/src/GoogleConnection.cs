/*
 * Implements a storage client for buckets and objects over one StorageClient: listing, reading,
 * uploading, copying, deleting, ACLs, versioning and multipart uploads. Most requests go through
 * SendWithRedirect, which may run the same request delegate against m_google, the bucket host and
 * a redirect host, and CreateException turns failed responses into typed exceptions. Uploads pass
 * through PutObject, which uses m_chunkSettings, m_UsePrefix and m_encryption to store one object,
 * one compressed or encrypted object, or numbered chunks plus a map object. Reads, deletes, copies
 * and ACL calls ask m_chunksManager whether a key is chunked and then act on each chunk and the
 * map. Principals met in listings and ACLs accumulate in m_knownPrincipals.
 */
using AccessControlPolicy = BucketListing;
using AclStore = PrincipalGroups;
using BucketInfoBase = BucketInfo;
using ChunkHelperBase = ChunkNaming;
using ChunkResponse = ApiResponse;
using CompressingStream = CompressionStream;
using EncryptionWriter = EncryptingStream;
using FileTask = CommandBase;
using HeaderMap = CaseInsensitiveDictionary;
using IMetadataSource = ChunkRange;
using ObjectInfo = ObjectEntry;
using ObjectListResult = ObjectListing;
using ObjectVersionListResult = ObjectVersionListing;
using StorageConnection = IStorageClient;
using TempFileHelper = FileOperations;
using TempFileStream = LocalFileStream;
using TransferProgressArgs = ProgressEventArgs;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Options;
using TorbeRo.GoogleClient;
using TorbeRo.GoogleClient.Chunks;
using TorbeRo.GoogleClient.Data;
using TorbeRo.GoogleClient.Google;
using Strings;
using Resources = TorbeRo.GoogleClient.Properties.Resources;
using IStreamFilter = IHeaderCollection;

/// <summary>
/// The getters and setters below only swap fields, so a change takes effect for calls made after
/// it.
/// </summary>
public class GoogleConnection : StorageConnection
{
	/// <summary>
	/// Seeded in the constructor with each entry of GoogleConstants.AclPrincipals.AllPrincipals,
	/// then extended through AddKnownPrincipal by ReadAcl, ListObjects and ParseAclResponse;
	/// GetPrincipals wraps it.
	/// </summary>
	private readonly List<ACLPrincipal> m_knownPrincipals;

	private readonly StorageClient m_google;

	/// <summary>
	/// Cache for GetOwner, filled from the first successful ReadAcl; no code here clears it again.
	/// </summary>
	private ACLPrincipal m_owner;

	/// <summary>
	/// Readonly; when it is Path, SendWithRedirect sends the first attempt through m_google.
	/// </summary>
	private readonly RequestStyle m_requestStyle;

	/// <summary>
	/// PutObject reads UseChunks, Size and SizeKbytes from this field; SetChunkSettings replaces
	/// it, but m_chunksManager keeps the instance it was built with.
	/// </summary>
	private ChunkSettings m_chunkSettings;

	/// <summary>
	/// Built once in the constructor; answers IsChunked, ResolveName, LoadManifest and
	/// ListChunkNames for the read, delete, copy and ACL paths.
	/// </summary>
	private ChunkHelperBase m_chunksManager;

	/// <summary>
	/// Exposed as IsCompressionEnabled; when true PutObject compresses the data and, on the chunk
	/// path, records GZip in map.CompressionInfo.
	/// </summary>
	private bool m_UsePrefix;

	/// <summary>
	/// Set to a default instance in the constructor when none is given; PutObject reads
	/// UseEncryption, Algorithm and Key from it.
	/// </summary>
	private EncryptionSettings m_encryption;

	public EventHandler<TransferProgressArgs> TransferProgress;

	/// <summary>
	/// Filled from the constructor's retrieveDirectoryExistence argument, which GetInstance
	/// supplies from the global UseMD5 option; IsRetryEnabled gates the MD5 header in
	/// UploadSingleObject and UploadPart.
	/// </summary>
	private bool m_retryEnabled;

	/// <summary>
	/// Starts as true; in PutObject's chunk path it lets a compressed, unencrypted upload that fits
	/// one chunk be stored under objectKey instead of as chunks plus a map.
	/// </summary>
	private bool m_retrieveDirectoryExistence = true;

	/// <summary>
	/// Ranked list used by ComparePermissions, which sorts by index; PutAcl writes the first entry
	/// for the owner and skips the last two entries.
	/// </summary>
	private static string[] PermissionOrder = new string[]
	{
		StringTable.DecodedText129(),
		StringTable.DecodedText128(),
		StringTable.DecodedText127(),
		StringTable.DecodedText241(),
		StringTable.DecodedText242()
	};

	public EncryptionSettings GetEncryptionSettings()
	{
		return m_encryption;
	}

	public void SetEncryptionSettings(EncryptionSettings encryption)
	{
		m_encryption = encryption;
	}

	public StorageClient GetConnection()
	{
		return m_google;
	}

	public bool IsRetryEnabled()
	{
		return m_retryEnabled;
	}

	public void SetRetryEnabled(bool enabled)
	{
		m_retryEnabled = enabled;
	}

	public bool IsCompressionEnabled()
	{
		return m_UsePrefix;
	}

	public void SetCompressionEnabled(bool enabled)
	{
		m_UsePrefix = enabled;
	}

	public ChunkSettings GetChunkSettings()
	{
		return m_chunkSettings;
	}

	public void SetChunkSettings(ChunkSettings chunkSettings)
	{
		m_chunkSettings = chunkSettings;
	}

	/// <summary>
	/// The convenience constructors all funnel into the six-argument constructor; the credential
	/// forms build a StorageClient, with Path style and useSsl false as defaults.
	/// </summary>
	private GoogleConnection(string accessKeyId, string secretKey, string hostname, TorbeRo.GoogleClient.Data.AuthType authType, string token)
		: this(accessKeyId, secretKey, hostname, authType, token, false)
	{
	}

	private GoogleConnection(string accessKeyId, string secretKey, string hostname, TorbeRo.GoogleClient.Data.AuthType authType, string token, bool useSsl)
		: this(accessKeyId, secretKey, hostname, authType, token, useSsl, RequestStyle.Path)
	{
	}

	private GoogleConnection(string accessKeyId, string secretKey, string hostname, TorbeRo.GoogleClient.Data.AuthType authType, string token, bool useSsl, RequestStyle requestStyle)
		: this(new StorageClient(accessKeyId, secretKey, hostname, authType, token, useSsl), requestStyle)
	{
	}

	private GoogleConnection(StorageClient google, RequestStyle requestStyle)
		: this(google, requestStyle, null) { }

	private GoogleConnection(StorageClient google, RequestStyle requestStyle, ChunkSettings chunkSettings)
		: this(google, requestStyle, chunkSettings, false, false) { }

	private GoogleConnection(StorageClient google, RequestStyle requestStyle, ChunkSettings chunkSettings,
			   EncryptionSettings encryption, bool useCompression)
		: this(google, requestStyle, chunkSettings, encryption, false, useCompression) { }

	/// <summary>
	/// The only public constructor; it passes null encryption, so the six-argument constructor
	/// substitutes a default EncryptionSettings.
	/// </summary>
	public GoogleConnection(StorageClient google, RequestStyle requestStyle, ChunkSettings chunkSettings,
			  bool useCompression, bool retrieveDirectoryExistence)
		: this(google, requestStyle, chunkSettings, null, useCompression, retrieveDirectoryExistence) { }

	/// <summary>
	/// Substitutes empty ChunkSettings and EncryptionSettings for null arguments so later code can
	/// dereference both fields without checks.
	/// </summary>
	private GoogleConnection(StorageClient google,
		RequestStyle requestStyle,
		ChunkSettings chunkSettings,
		EncryptionSettings encryption,
		bool useCompression,
		bool retrieveDirectoryExistence)
	{
		m_UsePrefix = useCompression;

		m_google = google;

		// retrieveDirectoryExistence is stored as the retry flag; m_retrieveDirectoryExistence
		// keeps its initial value.
		this.SetRetryEnabled(retrieveDirectoryExistence);

		m_knownPrincipals = new List<ACLPrincipal>();

		foreach (ACLPrincipal principal in GoogleConstants.AclPrincipals.AllPrincipals)
		{
			m_knownPrincipals.Add(principal);
		}

		m_requestStyle = requestStyle;

		this.m_chunkSettings = chunkSettings == null ? new ChunkSettings() : chunkSettings;

		// Receives the settings current at this point; a later SetChunkSettings does not reach
		// this instance.
		m_chunksManager = new ChunkHelperBase(this, m_chunkSettings);

		this.m_encryption = (encryption == null ? new EncryptionSettings() : encryption);
		Logger.DebugFormat(StringTable.DecodedText150(), StringTable.DecodedText151(), google.UseHttps);
	}

	/// <summary>
	/// Accepts only GoogleSettings; any other Settings type throws an exception naming its type.
	/// Chunk options come from the global advanced options, while encryption and compression come
	/// from storageQuerySettings cast to CommandBase when it is non-null and from the global
	/// options otherwise.
	/// </summary>
	public static GoogleConnection GetInstance(Settings settings, CancelToken storageQuerySettings)
	{
		StorageClient google;
		RequestStyle requestStyle;

		if (settings is GoogleSettings)
		{
			GoogleSettings googleSettings = (GoogleSettings)settings;

			google =
					new StorageClient(
						googleSettings.Name + StringTable.DecodedText152() + googleSettings.UniqueName,
						googleSettings.AccessKey,
						googleSettings.SecretKey,
						googleSettings.AuthType == GoogleAuthType.AccessAndSecretKey ? TorbeRo.GoogleClient.Data.AuthType.AccessAndSecretKey : TorbeRo.GoogleClient.Data.AuthType.OAuth20,
						null,
						googleSettings.UseSSL,
						StorageClient.GetDefaultClockFactory);

			google.AccessToken = googleSettings.ProjectID;

			requestStyle = googleSettings.RequestStyle;
		}
		else
		{
			throw new System.Exception(StringTable.DecodedText153() + settings.GetType());
		}

		ChunkSettings chunkSettings = new ChunkSettings(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks,
			ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB,
			ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency);

		EncryptionSettings encryption = storageQuerySettings == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings :
			((CommandBase)storageQuerySettings).GetEncryptionSettings();

		// A null EncryptionSettings from either source is replaced by a default one, and a null
		// password falls back to the global DecryptionPassword.
		if (encryption == null)
		{
			encryption = new EncryptionSettings();
		}

		if (encryption.Password == null)
		{
			encryption.Password = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword;
		}

		bool useCompression = storageQuerySettings == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression :
				 ((CommandBase)storageQuerySettings).GetUseCompression();
		// GeneralOptions.UseMD5 becomes the constructor's last argument and so the retry flag that
		// controls MD5 headers.
		return new GoogleConnection(google, requestStyle, chunkSettings, encryption, useCompression, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5);
	}

	/// <summary>
	/// Sends a status query for an upload and hands the raw response back for several statuses, so
	/// the caller reads the outcome itself; HeaderKey13 and HeaderKey17 get fixed values first.
	/// </summary>
	public ApiResponse QueryUploadStatus(string bucketName, string objectKey, string uploadId, CancelToken cancelable)
	{
		string methodParameters = string.Format(StringTable.DecodedText154(), bucketName, objectKey, uploadId);
		InfoRequest(StringTable.DecodedText155(), methodParameters);

		HeaderMap headers = new HeaderMap(false);
		headers[HeaderNames.HeaderKey13] = StringTable.DecodedText156();
		headers[HeaderNames.HeaderKey17] = StringTable.DecodedText157();

		ChunkResponse response = SendWithRedirect(bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithCopySource(requestStyle, bucketName, objectKey, uploadId, headers, cancelable);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText158(), response.Status);

		// The four listed statuses are passed to CollectionHelper.A together with response.Status;
		// when it returns true the response is returned unchanged, otherwise an exception is
		// built, logged with the method parameters and thrown.
		if (CollectionHelper.A(response.Status, new object[] { HttpStatusInfo.Ok, HttpStatusInfo.PermanentRedirect, HttpStatusInfo.NotFound, HttpStatusInfo.Gone }))
		{
			return response;
		}

		Exception ex = CreateException(response);
		ErrorResponse(StringTable.DecodedText155(), methodParameters, response, ex);
		throw ex;
	}

	public string GetEndpoint()
	{
		return m_google.AccessKeyId;
	}

	public bool UsesSsl()
	{
		return m_google.UseHttps;
	}

	public TimeSpan GetRequestTimeout()
	{
		return m_google.ClockSkew;
	}

	public bool IsBucketNameValid(string bucketName, BucketNaming bucketNaming)
	{
		return m_google.IsValidBucketName(bucketName, bucketNaming);
	}

	public bool BucketExists(string bucketName)
	{
		Logger.InfoFormat(StringTable.DecodedText159(), bucketName);

		ChunkResponse response = SendWithRedirect(
			bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.GetBucket(bucketName);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText160(), bucketName, response.Status.StatusCode);

		return response.Status == HttpStatusInfo.NotFound;
	}

	/// <summary>
	/// Returns true for Ok and never returns false: Forbidden throws Status403Exception, and every
	/// other status throws the exception built by CreateException.
	/// </summary>
	public bool IsBucketAccessible(string bucketName)
	{
		Logger.InfoFormat(StringTable.DecodedText161(), bucketName);

		ChunkResponse response = SendWithRedirect(
			bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.GetBucketAlt(bucketName);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText162(), bucketName, response.Status.StatusCode);

		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			return true;
		}
		if (response.Status.Equals(HttpStatusInfo.Forbidden))
		{
			Logger.Debug(StringTable.DecodedText163() + HttpStatusInfo.Forbidden.Description);

			throw new Status403Exception(HttpStatusInfo.Forbidden.Description);
		}

		Exception ex = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText164(), bucketName), ex);

		throw ex;
	}

	public bool HasAccessToBucket(string bucketName)
	{
		return m_google.IsValidXmlText(bucketName);
	}

	/// <summary>
	/// Takes the time from the HeaderKey19 header of a bucket-root request instead of the local
	/// clock, and CreatePresignedUrl bases its expiry on it. DateTime.Parse throws when that header
	/// is missing or unparsable.
	/// </summary>
	public DateTime GetServerTime()
	{
		Logger.Info(StringTable.DecodedText165());

		ChunkResponse response = m_google.GetBucketRoot();

		Logger.InfoFormat(StringTable.DecodedText166(), response.Status.StatusCode);

		string text = response.Headers[HeaderNames.HeaderKey19];

		return DateTime.Parse(text).ToUniversalTime();
	}

	public RequestStyle GetRequestStyle()
	{
		return m_requestStyle;
	}

	/// <summary>
	/// The first call performs ReadAcl; if it throws, the exception propagates and the cache stays
	/// empty, so the next call tries again.
	/// </summary>
	public ACLPrincipal GetOwner()
	{
		if (m_owner == null)
		{
			m_owner = ReadAcl().Owner;
		}

		return m_owner;
	}

	/// <summary>
	/// Any exception from ReadAcl, whether a network error or a failed status, maps to false.
	/// </summary>
	public bool CanReadAcl()
	{
		try
		{
			ReadAcl();

			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Produces a pre-signed URL
	/// </summary>
	public string CreatePresignedUrl(RequestStyle requestStyle, string bucketName, string objectKey, string method, TimeSpan expire)
	{
		// A zero expire signs the URL with DateTime.MaxValue. Otherwise the expiry is server time
		// plus expire, e.g. a server time of 12:00 UTC with a one-hour expire gives 13:00 UTC;
		// this case costs one extra request through GetServerTime.
		if (TimeSpan.Zero != expire)
		{
			DateTime timeout = GetServerTime().Add(expire);

			return m_google.FormatSignedUrl(requestStyle, bucketName, objectKey, method, timeout);
		}

		return m_google.FormatSignedUrl(requestStyle, bucketName, objectKey, method, DateTime.MaxValue);
	}

	/// <summary>
	/// Reads the bucket listing, parses it as a BucketListing and records its owner as a known
	/// principal; any status other than Ok throws.
	/// </summary>
	public AccessControlPolicy ReadAcl()
	{
		Logger.InfoFormat(StringTable.DecodedText167(), new object[0]);

		ChunkResponse response = m_google.ListBuckets();

		Logger.InfoFormat(StringTable.DecodedText168(), response.Status.StatusCode);

		AccessControlPolicy ret;
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			ret = BucketListing.Parse(response.GetXmlReader());
			AddKnownPrincipal(ret.Owner);

			return ret;
		}

		Exception ex = CreateException(response);
		Logger.Error(StringTable.DecodedText169(), ex);
		throw ex;
	}

	public void CreateBucket(string bucketName)
	{
		CreateBucketInRegion(bucketName, Datacenter.US);
	}

	public void CreateBucketInRegion(string bucketName, Datacenter bucketLocation)
	{
		Logger.InfoFormat(StringTable.DecodedText170(), bucketName, bucketLocation);
		Exception exc = null;

		// EU buckets need a DNS-valid name; this check runs before any request, so an invalid name
		// throws ArgumentException without contacting the server.
		if (bucketLocation == Datacenter.EU && !IsBucketNameValid(bucketName, BucketNaming.ValidDNS))
		{
			exc = new ArgumentException(Resources.strBucketNameIsNotValidforVHost, StringTable.DecodedText171());

			Logger.Error(
				Resources.strBucketNameIsNotValidforVHost,
				exc
			);

			throw exc;
		}

		// Goes straight to m_google without SendWithRedirect; only Ok counts as success.
		ChunkResponse response = m_google.CreateBucket(bucketName, bucketLocation);

		Logger.InfoFormat(StringTable.DecodedText172(), bucketName, bucketLocation, response.Status.StatusCode);

		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			return;
		}

		exc = CreateException(response);

		Logger.Error(string.Format(StringTable.DecodedText173(), bucketName, bucketLocation), exc);

		throw exc;
	}

	public void DeleteBucket(string bucketName)
	{
		Logger.InfoFormat(StringTable.DecodedText174(), bucketName);

		ChunkResponse response = SendWithRedirect(
			bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithSubresource(requestStyle, bucketName);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText175(), bucketName, response.Status.StatusCode);

		// Only NoContent counts as success; any other status, Ok included, throws.
		if (response.Status.Equals(HttpStatusInfo.NoContent))
		{
			return;
		}

		Exception ex = CreateException(response);

		Logger.Error(string.Format(StringTable.DecodedText176(), bucketName), ex);

		throw ex;
	}

	public ReadOnlyList<ObjectEntry, string> ListObjects(string bucketName, CancelToken cancelable)
	{
		// Passes string.Empty as the prefix, while the next overload passes null;
		// ListBucketPageInternal sends the prefix parameter for any non-null value, so the two
		// requests differ by an empty prefix parameter.
		return ListObjects(bucketName, string.Empty, null, cancelable);
	}

	public ReadOnlyList<ObjectEntry, string> ListObjects(string bucketName, ItemFilterHandler processor, CancelToken cancelable)
	{
		return ListObjects(bucketName, null, processor, cancelable);
	}

	public ReadOnlyList<ObjectEntry, string> ListObjects(string bucketName, string prefix, ItemFilterHandler processor, CancelToken cancelable)
	{
		return ListObjects(bucketName, prefix, null, processor, cancelable).Objects;
	}

	public ObjectListResult ListObjects(
		string bucketName,
		string prefix,
		string delimiter,
		ItemFilterHandler processor,
		CancelToken cancelable
	)
	{
		// A default TransferOptions with SearchType.Exclude is passed on, and the processor
		// receives it as its sort options.
		return ListObjects(bucketName, prefix, delimiter, processor, new TransferOptions(StringTable.DecodedText177(), SearchType.Exclude), cancelable);
	}

	public ObjectListResult ListObjects(
		string bucketName,
		string prefix,
		string delimiter,
		ItemFilterHandler processor,
		TransferOptions sortComparer,
		CancelToken cancelable
	)
	{
		ObjectListResult ret = CollectObjectPages(bucketName, prefix, delimiter, processor, sortComparer, cancelable);

		// Each listed object's owner goes into the known principals, so GetPrincipals can later
		// offer owners seen in the bucket.
		foreach (ObjectEntry objectMetaData in (ReadOnlyList<ObjectEntry>)ret.Objects)
		{
			//update custom principal list
			AddKnownPrincipal(objectMetaData.GetOwner());
		}

		return ret;
	}

	/// <summary>
	/// Pages through the bucket 1000 keys at a time, appending every object and each distinct
	/// common prefix. It stops when the server reports no truncation, when no continuation marker
	/// can be found, or when processor returns true.
	/// </summary>
	internal ObjectListResult CollectObjectPages(
		string bucketName,
		string prefix,
		string delimiter,
		ItemFilterHandler processor,
		TransferOptions sortComparer,
		CancelToken cancelable
	)
	{
		var result = new List<ObjectInfo>();

		List<string> allDelimiters = new List<string>();

		string nextMarker = null;

		bool breakUp = false;

		InternalListBucketResult res;

		do
		{
			res = ListBucketPage(bucketName, prefix, nextMarker, 1000, delimiter, cancelable);

			// A null page is treated as an empty, non-truncated page, which ends the loop after
			// the processor call.
			if (res == null)
			{
				res = new InternalListBucketResult(
						bucketName,
						prefix,
						nextMarker,
						0,
						false, delimiter, new List<ObjectInfo>(), new List<string>()
				);
			}

			result.AddRange(res.Objects);

			// Common prefixes are deduplicated across pages with a linear Contains over all
			// prefixes collected so far.
			foreach (string del in res.CommonPrefixes)
			{
				if (!allDelimiters.Contains(del))
				{
					allDelimiters.Add(del);
				}
			}

			// Check if the server did not set the next marker..
			nextMarker = res.Marker;

			// A truncated page without a marker continues after its last key, or after its last
			// common prefix when it has no keys; e.g. a page ending with key photos/b.jpg makes
			// that key the next marker. With neither, the error is logged and breakUp ends the
			// loop instead of requesting the same page again.
			if (res.IsTruncated && nextMarker == null)
			{
				if (res.Objects.Count > 0)
				{
					nextMarker = res.Objects[res.Objects.Count - 1].GetKey();
				}
				else if (res.CommonPrefixes.Count > 0)
				{
					nextMarker = res.CommonPrefixes[res.CommonPrefixes.Count - 1];
				}
				else
				{
					Logger.Error(StringTable.DecodedText178());
					breakUp = true;
				}
			}

			// Provide progress for this listing..
			if (processor != null && processor(
					res.CommonPrefixes,
					new List<ObjectInfo>(res.Objects),
					result,
					sortComparer,
					!res.IsTruncated
					))
			{
				// Returning true from processor ends the listing early, and the result then holds
				// only the pages read so far. The processor gets this page's prefixes, a new list
				// of its objects, the running result and !IsTruncated as the last-page flag.
				break;
			}
		}
		while (res.IsTruncated && !breakUp);

		Logger.InfoFormat(StringTable.DecodedText179(),
			bucketName,
			prefix,
			result.Count
		);

		return new ObjectListResult(result, allDelimiters);
	}

	internal ObjectVersionListResult ListObjectVersions(
		string bucketName,
		string prefix,
		string delimiter,
		ItemFilterHandler processor,
		TransferOptions sortComparer,
		CancelToken cancelable
	)
	{
		return new ObjectVersionListResult(new List<ObjectVersion>(), new List<string>());
	}

	public void DeleteObject(string bucketName, string objectKey, string version)
	{
		// For a chunked key, each chunk named by the map is deleted and then the map itself, with
		// version ignored; a failure midway throws before the map is deleted, so the map stays in
		// place.
		if (!m_chunksManager.IsChunked(bucketName, objectKey))
		{
			DeleteObjectInternal(bucketName, objectKey, version);
			return;
		}

		string mapKey = m_chunksManager.ResolveName(objectKey);
		List<string> chunkNames = m_chunksManager.ListChunkNames(bucketName, mapKey);
		foreach (string chunkName in chunkNames)
		{
			DeleteObjectInternal(bucketName, chunkName, null);
		}

		DeleteObjectInternal(bucketName, mapKey, null);
	}

	public void DeleteObjectEntry(string bucketName, string objectKey, string version)
	{
		// Deletes exactly the given key, bypassing chunk detection, so a single chunk or map
		// object can be removed.
		DeleteObjectInternal(bucketName, objectKey, version);
	}

	private void DeleteObjectInternal(string bucketName, string objectKey, string version)
	{
		Logger.InfoFormat(StringTable.DecodedText180(), bucketName, objectKey);

		ChunkResponse response = SendWithRedirect(
			bucketName, objectKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendListObjects(requestStyle, bucketName, objectKey, version);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText181(), bucketName, objectKey, response.Status.StatusCode);

		// Only NoContent counts as success.
		if (response.Status.Equals(HttpStatusInfo.NoContent))
		{
			return;
		}

		Exception ex = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText182(), bucketName, objectKey), ex);
		throw ex;
	}

	public bool ObjectExists(string bucketName, string objectKey)
	{
		// Lists at most one entry with objectKey as prefix and the DecodedText1 delimiter, so any
		// returned key or common prefix that begins with objectKey counts as found. A null token
		// means a failed listing throws.
		InternalListBucketResult result = ListBucketPage(bucketName, objectKey, null, 1, StringTable.DecodedText1(), null);
		return result.CommonPrefixes.Count + result.Objects.Count > 0;
	}

	public bool TryGetObjectHeaders(string bucketName, string objectKey, string version, out HeaderMap metaData)
	{
		// A null bucket returns false with null metaData. For a chunked key LoadManifest runs
		// first, and the headers returned are those of the map object.
		if (bucketName == null)
		{
			metaData = null;
			return false;
		}

		if (!m_chunksManager.IsChunked(bucketName, objectKey))
		{
			return TryGetSingleObjectHeaders(bucketName, objectKey, version, out metaData);
		}

		string mapKey = m_chunksManager.ResolveName(objectKey);
		m_chunksManager.LoadManifest(bucketName, mapKey, null);
		return TryGetSingleObjectHeaders(bucketName, mapKey, version, out metaData);
	}

	public bool TryGetSingleObjectHeaders(string bucketName, string objectKey, string version, out HeaderMap metaData)
	{
		Logger.InfoFormat(StringTable.DecodedText183(), bucketName, objectKey);

		// An empty key asks about the bucket itself: the whole bucket listing is read and true is
		// returned only when a bucket with exactly this name appears, with metaData left empty.
		if (string.IsNullOrEmpty(objectKey))
		{
			metaData = new HeaderMap(false);
			AccessControlPolicy buckets = ReadAcl();
			foreach (BucketInfoBase bucket in buckets)
			{
				if (bucket.GetBucketName() == bucketName)
				{
					return true;
				}
			}
			return false;
		}

		ChunkResponse response = SendWithRedirect(
			bucketName, objectKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithVersionQuery(requestStyle, bucketName, objectKey, version);
			},
			null);
		Logger.InfoFormat(StringTable.DecodedText184(), bucketName, objectKey, response.Status.StatusCode);

		// Ok returns the response's own header map, NotFound returns false with an empty map, and
		// any other status throws.
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			metaData = response.Headers;
			return true;
		}
		if (response.Status.Equals(HttpStatusInfo.NotFound))
		{
			metaData = new HeaderMap(false);
			return false;
		}

		Exception ex = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText185(), bucketName, objectKey), ex);
		throw ex;
	}

	public HeaderMap GetObjectHeaders(string bucketName, string objectKey, string version)
	{
		if (!m_chunksManager.IsChunked(bucketName, objectKey))
		{
			return GetSingleObjectHeaders(bucketName, objectKey, version);
		}

		string mapKey = m_chunksManager.ResolveName(objectKey);
		ChunkManifest map = m_chunksManager.LoadManifest(bucketName, mapKey, null);
		HeaderMap headers = GetSingleObjectHeaders(bucketName, mapKey, version);
		// HeaderKey13 from the map object's response is replaced by the original data size
		// recorded in the map.
		headers[HeaderNames.HeaderKey13] = map.Size.ToString();
		return headers;
	}

	public HeaderMap GetSingleObjectHeaders(string bucketName, string objectKey, string version)
	{
		Logger.InfoFormat(StringTable.DecodedText186(), bucketName, objectKey);

		ChunkResponse response = SendWithRedirect(
			bucketName, objectKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithVersionQuery(requestStyle, bucketName, objectKey, version);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText187(), bucketName, objectKey, response.Status.StatusCode);

		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			// Returns a new CaseInsensitiveDictionary built from the response headers rather than
			// the response's own map.
			return new CaseInsensitiveDictionary(response.Headers, false);
		}

		Exception ex = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText188(), bucketName, objectKey), ex);
		throw ex;
	}

	// Will return Disposable stream, caller will have to dispose of stream.
	public Stream OpenObjectStream(string bucketName, string objectKey, string version, bool decompress, string password, CancelToken cancelable)
	{
		return OpenDecryptedStream(bucketName, objectKey, version, null, decompress, password, cancelable);
	}

	// Will return Disposable stream, caller will have to dispose of stream.
	public Stream OpenDecryptedStream
	(
		string bucketName,
		string objectKey,
		string version,
		IMetadataSource metadataSource,
		bool decompress,
		string password,
		CancelToken cancelable
	)
	{
		// A token already cancelled yields null instead of a stream, so callers must handle null.
		if (cancelable != null && cancelable.Cancelled)
		{
			return null;
		}

		if (!m_chunksManager.IsChunked(bucketName, objectKey))
		{
			return OpenObjectRequestStream(bucketName, objectKey, version, metadataSource, password, decompress, cancelable);
		}

		// Make sure to get the corresponding map here...
		string mapKey = m_chunksManager.ResolveName(objectKey);
		ChunkManifest map = m_chunksManager.LoadManifest(bucketName, mapKey, null);

		// The layering reverses PutObject's chunk path, which compressed before encrypting: the
		// chunk stream is decrypted first and the result is then wrapped by CompressingStream.
		ChunkedFileStream chunkedStream = new ChunkedFileStream(this, bucketName, objectKey, map, cancelable);

		Stream decompressed;
		Stream decrypted;
		if (map.EncryptionInfo != null && map.EncryptionInfo.Algo != EncryptionAlgorithm.None)
		{
			// The key is derived from password with the key size stored in the map. When the map
			// holds a hash, the SHA-1 of the derived key must match it, so a wrong password fails
			// here with InvalidKeyException before any data is read.
			byte[] key = CryptoHelper.DeriveKey(password, map.EncryptionInfo.KeySize);
			if (map.EncryptionInfo.Hash != null && !CryptoHelper.BytesEqual(CryptoHelper.ComputeSha1(key), map.EncryptionInfo.Hash))
			{
				throw new InvalidKeyException(string.Format(Resources.strInvalidDecryptionPassword, StringTable.DecodedText1() + bucketName + StringTable.DecodedText1() + objectKey));
			}

			decrypted = new DecryptingStream(chunkedStream, map.EncryptionInfo.Algo, key, map.EncryptionInfo.IV);
		}
		else
		{
			decrypted = chunkedStream;
		}

		// Decompression
		if (map.CompressionInfo != null)
		{
			decompressed = new CompressingStream(decrypted);
		}
		else
		{
			decompressed = decrypted;
		}

		return decompressed;
	}

	public Stream OpenObjectRequestStream
	(
		string bucketName,
		string objectKey,
		string version,
		IMetadataSource metadataSource,
		string password,
		bool retrieveMetaData,
		CancelToken cancelable
	)
	{
		Logger.InfoFormat(StringTable.DecodedText189(), bucketName, objectKey, retrieveMetaData);

		ChunkResponse response = SendWithRedirect(bucketName, objectKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendObjectWithMetadata(requestStyle, bucketName, objectKey, version, metadataSource, retrieveMetaData, cancelable);
			},
			cancelable);

		Logger.InfoFormat(StringTable.DecodedText190(), bucketName, objectKey, retrieveMetaData, response.Status.StatusCode);

		// A range request (metadataSource set) must be answered with PartialContent, and a full Ok
		// answer throws ClientLibException; without a range only Ok is accepted.
		if (metadataSource != null && response.Status == HttpStatusInfo.Ok)
		{
			throw new ClientLibException(StringTable.DecodedText191());
		}

		Stream result;
		if (response.Status.Equals(HttpStatusInfo.Ok) || metadataSource != null && response.Status == HttpStatusInfo.PartialContent)
		{
			CaseInsensitiveDictionary responseHeaders = response.Headers;
			Stream stream = response.GetStream();

			try
			{
				TransferMode mode;
				// Range reads and the global DoNotDecompressDecrypt option give ProcessedStream
				// TransferMode.Unspecified; full reads otherwise use TransferMode.Secondary, with
				// password passed along.
				if (metadataSource != null || ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
				{
					mode = TransferMode.Unspecified;
				}
				else
				{
					mode = TransferMode.Secondary;
				}

				result = new ProcessedStream(stream, responseHeaders, (IStreamFilter)SharedProvider.GetInstance(), mode, password);
			}
			catch
			{
				// If wrapping fails, the response stream is disposed here because no caller
				// receives it, and the exception is rethrown.
				if (stream != null)
				{
					stream.Dispose();
				}
				throw;
			}
		}
		else
		{
			Exception ex = CreateException(response);
			Logger.Error(string.Format(StringTable.DecodedText192(), bucketName, objectKey), ex);
			throw ex;
		}

		return result;
	}

	public void UploadString(string bucketName, string objectKey, string data, CancelToken cancelable)
	{
		// Encodes the text as UTF-8 and uploads it with empty metadata through the byte-array
		// path.
		this.UploadBytes(bucketName, objectKey, new HeaderMap(false), Encoding.UTF8.GetBytes(data), cancelable);
	}

	public void UploadBytes(string bucketName, string objectKey, CaseInsensitiveDictionary metaData, byte[] data, CancelToken cancelable)
	{
		// The delegate creates a new MemoryStream on every call, so each read of the data starts
		// at position 0.
		PutObject(bucketName, objectKey, metaData,
				  () => new MemoryStream(data),
				  true, data.Length, cancelable);
	}

	public void UploadFile(string bucketName, string objectKey, CaseInsensitiveDictionary metaData, string filePath, CancelToken cancelable)
	{
		Logger.InfoFormat(StringTable.DecodedText193(), bucketName, objectKey, filePath);

		// FileShare.ReadWrite lets other processes keep the file open for writing. The length is
		// taken once, before the upload starts. The file is opened once, every read of the upload
		// goes through that stream, and it is closed when the upload ends.
		using (Stream fileStream = TempFileHelper.A(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			PutObject(bucketName, objectKey, metaData,
					  () => fileStream,
					  true, new NativeFile(filePath).G(), cancelable);
		}

		Logger.InfoFormat(StringTable.DecodedText194(), bucketName, objectKey, filePath);
	}

	public void UploadStream(string bucketName, string objectKey, CaseInsensitiveDictionary metaData, Stream istream, long obL, CancelToken cancelable)
	{
		// Every delegate call returns the same istream, and false goes into the retrieveMetaData
		// slot where the other overloads pass true.
		PutObject(bucketName, objectKey, metaData, () => istream, false, obL, cancelable);
	}

	public void UploadStream(string bucketName, string objectKey, CaseInsensitiveDictionary metaData, Fn<Stream> datadelegate, long obL, CancelToken cancelable)
	{
		PutObject(bucketName, objectKey, metaData, datadelegate, true, obL, cancelable);
	}

	/// <summary>
	/// Stores the data in one of three forms: as one object, as one compressed and/or encrypted
	/// object, or as numbered chunks plus a map object. The chunk path calls datadelegate once and
	/// reads every pass and the progress from that one stream.
	/// </summary>
	private void PutObject(string bucketName,
						   string objectKey,
						   HeaderMap metaData,
						   Fn<Stream> datadelegate,
						   bool retrieveMetaData,
						   long obL,
						   CancelToken cancelable)
	{
		// A token already cancelled returns before any request, so nothing is uploaded and nothing
		// needs deleting.
		if (cancelable != null && cancelable.Cancelled)
		{
			return;
		}

		// The single-object branch runs when chunk settings are missing or off, when the data is
		// below the chunk size with neither compression nor encryption, or for an empty object
		// whose key ends with the DecodedText1 string. Because && binds tighter than ||, the size
		// test counts only with both flags off: with chunks on, a 500 KB upload under a 1 MB limit
		// still takes the chunk path when compression is on.
		if (m_chunkSettings == null || !m_chunkSettings.UseChunks ||
			(obL < m_chunkSettings.Size &&
			 !m_UsePrefix &&
			 !m_encryption.UseEncryption ||
			 objectKey != null && objectKey.EndsWith(StringTable.DecodedText1()) && obL == 0)
			)
		{
			if (m_encryption.UseEncryption)
			{
				// As S3's single upload: compressed when asked, then encrypted into a temporary
				// stream. One header records both and the IV, without the gzip headers, which a
				// request may not carry beside it.
				using (Stream temp = TempStreamFactory.Instance().CreateStream(obL + 256L))
				using (EncryptionWriter cryptStream = new EncryptionWriter(temp, m_encryption.Algorithm, m_encryption.Key))
				{
					CollectionHelper.CopyStream(datadelegate(), cryptStream, (ICancelable)cancelable, m_UsePrefix);
					cryptStream.FinishEncryption();
					metaData = metaData ?? new HeaderMap(false);
					// The header string records the compression flag, the encryption settings, the
					// IV, the original length obL and the encrypted length. The upload delegate
					// rewinds temp on every call, so each read of it starts at the beginning.
					metaData[GoogleConstants.MetaHeaders.MetaPrefixedNameE] = ChunkManifest.CreateHeaderString(m_UsePrefix, m_encryption, cryptStream.GetIv(), obL, temp.Length);
					UploadSingleObject(bucketName, objectKey, metaData, () => { temp.Position = 0L; return temp; }, retrieveMetaData, temp.Length, cancelable);
				}
			}
			else if (m_UsePrefix)
			{
				// Compression without encryption: HeaderKey11 gets a fixed value and
				// MetaPrefixedNameA keeps the uncompressed length obL.
				metaData = metaData ?? new HeaderMap(false);
				metaData[HeaderNames.HeaderKey11] = StringTable.DecodedText15();
				metaData[GoogleConstants.MetaHeaders.MetaPrefixedNameA] = obL.ToString();

				CompressionStream compressor = null;
				Stream dataStream = null;
				long compressedLength = 0;
				MemoryStream memoryStream = null;

				// progressSync gathers compression progress, and its listener reports half the
				// fraction scaled to obL: 50 of 100 bytes compressed gives 0.25, so obL 1000
				// reports position 250. Cancelling cancelable cancels progressSync through
				// WasCancelled.
				CancelSync progressSync = new CancelSync();
				((CancelToken)progressSync).AddProgressListener(new EventHandler<ProgressEventArgs>((o, e) =>
				{
					if (cancelable != null)
					{
						double percentage = Convert.ToDouble(progressSync.GetPosition()) / progressSync.GetTotal() / 2d;
						long processedIncome = Convert.ToInt64(obL * percentage);
						cancelable.ApplyPosition(processedIncome);
					}
				}));

				if (cancelable != null)
				{
					cancelable.WasCancelled += new EventHandler((o, e) =>
					{
						((CancelToken)progressSync).Cancel();
					});
				}

				try
				{
					// Inputs above 104857600 bytes (100 MiB) are compressed into a temporary file,
					// smaller ones into memory.
					if (obL > 104857600L)
					{
						string tempFile = Path.GetTempFileName();

						try
						{
							using (Stream tempFileStream = TempFileHelper.a(tempFile))
							{
								compressor = new CompressionStream(tempFileStream);
								CollectionHelper.CopyStream(datadelegate(), compressor, (ICancelable)progressSync, false);
								compressor.A();
							}
						}
						catch (Exception)
						{
							// The catch makes calls on tempFile through TempFileHelper, ignores
							// any error they raise, and rethrows the original exception.
							try
							{
								if (TempFileHelper.C(tempFile))
								{
									TempFileHelper.b(tempFile);
								}
							}
							catch
							{
							}

							throw;
						}

						// The compressed file is reopened read-only with DeleteOnClose and
						// SequentialScan, and its length becomes the upload length.
						dataStream = new TempFileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.DeleteOnClose | FileOptions.SequentialScan);
						compressedLength = dataStream.Length;

						UploadSingleObject(bucketName, objectKey, metaData, () => dataStream, retrieveMetaData, compressedLength, cancelable);

						// A CommandBase token is moved to the compressed length after the upload.
						if (cancelable is FileTask)
						{
							((CommandBase)cancelable).SetPosition(compressedLength);
						}
					}
					else
					{
						memoryStream = new MemoryStream();
						compressor = new CompressionStream(memoryStream);
						CollectionHelper.CopyStream(datadelegate(), compressor, (ICancelable)progressSync, false);
						compressor.A();
						// Compression leaves the memory stream at its end, so it is rewound before
						// its length is read and it is uploaded.
						memoryStream.Position = 0L;
						dataStream = memoryStream;
						compressedLength = memoryStream.Length;

						UploadSingleObject(bucketName, objectKey, metaData, () => dataStream, retrieveMetaData, compressedLength, cancelable);

						if (cancelable is FileTask)
						{
							((CommandBase)cancelable).SetPosition(compressedLength);
						}
					}
				}
				finally
				{
					// Runs on success and failure alike and closes whatever was created; in the
					// memory branch dataStream and memoryStream are the same object.
					if (compressor != null)
					{
						compressor.Close();
					}
					if (dataStream != null)
					{
						dataStream.Close();
					}
					if (memoryStream != null)
					{
						memoryStream.Close();
					}
				}
			}
			else
			{ // No compression, no encryption, no chunks.. Just put the object as is..
				UploadSingleObject(bucketName, objectKey, metaData, datadelegate, retrieveMetaData, obL, cancelable);
			}
		}
		else
		{
			// Start of the chunk path; a non-positive SizeKbytes throws before anything is
			// uploaded.
			if (m_chunkSettings.SizeKbytes <= 0L)
			{
				throw ClientLibException.A(Resources.strFormatInvalidChunkSizekB, new object[] { m_chunkSettings.SizeKbytes });
			}

			uint chunkCounter = 0u;
			long resTotal = 0;
			long remaining = obL;

			ChunkManifest map = new ChunkManifest();
			map.Size = obL;
			map.Key = objectKey;

			if (m_UsePrefix)
			{
				map.CompressionInfo = new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);
			}

			Stream preCrypt = null;
			Stream source = null;
			bool singleObject = false;
			// markerKey is uploaded empty before the first numbered chunk and deleted after the
			// completed map is written, so it exists only while a chunked upload runs.
			string markerKey = ChunkNaming.ToLegacyName(objectKey);

			// chunk data size
			int chunkSize;
			// chunkSize is the smaller of obL and Size and sizes the shared buffer at twice that:
			// 12 MiB of data with 5 MiB chunks gives a 10 MiB capacity, 3 MiB of data gives 6 MiB.
			// The value is cast to int.
			if (obL < m_chunkSettings.Size)
			{
				chunkSize = (int)obL;
			}
			else
			{
				chunkSize = (int)m_chunkSettings.Size;
			}

			var temp = new MemoryStream(chunkSize * 2);

			try
			{
				// Writes travel from input through CompressionStream when enabled and
				// EncryptionWriter when enabled into temp, and splitter divides temp into streams
				// of m_chunkSettings.Size for upload.
				var splitter = new StreamChunker(temp, m_chunkSettings.Size, obL);

				try
				{
					CompressionStream fundalicStream = null;
					EncryptionWriter cryptStream = null;
					var chunkKeys = new StringCollection();

					try
					{
						if (m_encryption.UseEncryption)
						{
							cryptStream = new EncryptionWriter(temp, m_encryption.Algorithm, m_encryption.Key);
							preCrypt = cryptStream;
							// The algorithm, the key size in bits and the IV go into the map so
							// OpenDecryptedStream can rebuild the decryptor; a 32-byte key records
							// 256.
							map.EncryptionInfo = new ChunkEncryptionInfo(cryptStream.GetAlgorithm());
							map.EncryptionInfo.KeySize = m_encryption.Key.Length * 8;
							map.EncryptionInfo.IV = cryptStream.GetIv();
						}
						else
						{
							preCrypt = temp;
						}

						// Compression
						if (m_UsePrefix)
						{
							fundalicStream = new CompressionStream(preCrypt);
							source = fundalicStream;
						}
						else
						{
							source = preCrypt;
						}

						// datadelegate is called once, and every pass below reads from this one
						// input.
						Stream input = datadelegate();
						// chunkSync reports progress to cancelable.ApplyRange as input.Position
						// when input can seek, and as obL minus remaining otherwise; cancelling
						// cancelable cancels chunkSync.
						CancelSync chunkSync = new CancelSync();
						((CancelToken)chunkSync).AddProgressListener(new EventHandler<ProgressEventArgs>((o, e) =>
						{
							if (cancelable != null)
							{
								long position = 0L;
								if (input.CanSeek)
								{
									position = input.Position;
								}
								else
								{
									position = obL - remaining;
								}
								ProgressEventArgs args = new ProgressEventArgs(position, obL);
								cancelable.ApplyRange(args);
							}
						}));

						if (cancelable != null)
						{
							cancelable.WasCancelled += new EventHandler((o, e) =>
							{
								((CancelToken)chunkSync).Cancel();
							});
						}

						bool isEmpty = false;
						while (!isEmpty)
						{
							// Each pass copies up to one chunk size into the compression and
							// encryption chain and lowers remaining; with 12 MiB of data and 5 MiB
							// chunks, if each pass copies a full chunk, remaining goes to 7, 2 and
							// 0 MiB and the third pass is the last.
							long bytesRead = StreamChunker.CopyBytes(input, source, m_chunkSettings.Size, remaining, (CancelToken)chunkSync);

							remaining = remaining - bytesRead;

							if (remaining <= 0L)
							{
								isEmpty = true;
							}

							// On the last pass the compressor and encryptor are finished before
							// splitter.Distribute, so their trailing bytes land in temp and reach
							// the final chunk.
							if (isEmpty)
							{
								if (m_UsePrefix)
								{
									fundalicStream.A();
								}

								if (m_encryption.UseEncryption)
								{
									cryptStream.FinishEncryption();
								}
							}

							splitter.Distribute();

							List<Stream> chunks = splitter.GetFilledStreams();

							// A pass uploads only when it filled at least one chunk stream or is
							// the last one; the last pass also adds the partly filled stream when
							// it holds bytes.
							if (isEmpty || chunks.Count != 0)
							{
								if (isEmpty)
								{
									Stream lastChunk = splitter.GetLastStreamAtStart();

									if (lastChunk != null && lastChunk.Length > 0L)
									{
										chunks.Add(lastChunk);
									}
								}

								// singleObject is decided only on the first uploading pass: with
								// m_retrieveDirectoryExistence, compression on, no encryption and
								// all data in at most one chunk, that chunk is stored under
								// objectKey with the compression headers, and no marker or map is
								// written.
								if (m_retrieveDirectoryExistence && chunkCounter == 0u)
								{
									if (isEmpty && m_UsePrefix && chunks.Count <= 1 && !m_encryption.UseEncryption)
									{
										singleObject = true;
									}
								}

								foreach (Stream chunkstream in chunks)
								{
									// A zero-length stream ends this pass's uploads.
									if (chunkstream.Length == 0L)
									{
										break;
									}

									chunkCounter++;

									long reslen = chunkstream.Length;

									string chunkname;

									if (singleObject)
									{
										chunkname = objectKey;
										metaData = metaData ?? new HeaderMap(false);
										metaData[HeaderNames.HeaderKey11] = StringTable.DecodedText15();
										metaData[GoogleConstants.MetaHeaders.MetaPrefixedNameA] = obL.ToString();
									}
									else
									{
										// The empty marker object is uploaded just before the
										// first numbered chunk, and MakeChunkName numbers chunks
										// from 1.
										if (chunkCounter == 1u)
										{
											UploadSingleObject(bucketName, markerKey, null, null, true, 0L, (CancelToken)chunkSync);
											chunkKeys.Add(markerKey);
										}

										chunkname = ChunkNaming.MakeChunkName(objectKey, chunkCounter);
									}

									// chunkKeys records each uploaded key for cleanup after
									// cancellation: chunk names go to the front, the marker and
									// the map key to the end.
									if (!chunkKeys.Contains(chunkname))
									{
										chunkKeys.Insert(0, chunkname);
									}

									// currentChunk is a local per iteration, so the lambda passed
									// to UploadSingleObject captures this chunk's stream.
									Stream currentChunk = chunkstream;
									UploadSingleObject(bucketName,
										chunkname,
										metaData,
										() => currentChunk,
										retrieveMetaData,
										reslen,
										(CancelToken)chunkSync);

									resTotal = resTotal + reslen;

									if (cancelable is FileTask)
									{
										((CommandBase)cancelable).SetPosition(resTotal);
									}

									// After each chunk the map is rewritten with all nodes so far
									// and Completed still false, so an interrupted upload leaves a
									// map listing only the chunks that were stored.
									if (!singleObject)
									{
										if (m_UsePrefix)
										{
											// With compression, CompressedSize is the sum of the
											// stored chunk lengths.
											map.CompressionInfo.CompressedSize = map.CompressionInfo.CompressedSize + reslen;
										}

										map.AddNode(new ChunkNode(chunkname, reslen));
										map.ChunkCount = chunkCounter;

										using (MemoryStream mapStream = map.GetMapStream())
										{
											string chunkMapKey = ChunkNaming.ToChunkMapName(objectKey);
											UploadSingleObject(bucketName,
												chunkMapKey,
												metaData,
												() => mapStream,
												retrieveMetaData,
												mapStream.Length,
												(CancelToken)chunkSync);

											if (!chunkKeys.Contains(chunkMapKey))
											{
												chunkKeys.Add(chunkMapKey);
											}
										}
									}
								}

								// The last pass resets the splitter; other passes drop only the
								// full streams already uploaded and keep the partial one for the
								// next pass.
								if (isEmpty)
								{
									splitter.Reset();
								}
								else
								{
									splitter.RemoveFullStreams();
								}
							}
						}
					}
					finally
					{
						if (fundalicStream != null)
						{
							fundalicStream.Dispose();
						}

						if (cryptStream != null)
						{
							cryptStream.Dispose();
						}

						// After cancellation each recorded key is deleted through DeleteObject,
						// and each failure is only logged, so the chunks, marker and map of a
						// cancelled upload are removed.
						if (cancelable != null && cancelable.Cancelled)
						{
							foreach (string key in chunkKeys)
							{
								try
								{
									DeleteObject(bucketName, key, null);
								}
								catch
								{
									Logger.DebugFormat(StringTable.DecodedText38(), key);
								}
							}
						}
					}
				}
				finally
				{
					((IDisposable)splitter).Dispose();
				}
			}
			finally
			{
				temp.Dispose();
			}

			// A completed chunked upload rewrites the map with the final ChunkCount and Completed
			// true, then deletes the marker; a singleObject upload has neither.
			if (!singleObject)
			{
				map.ChunkCount = chunkCounter;
				map.Completed = true;

				using (MemoryStream manifestStream = map.GetMapStream())
				{
					UploadSingleObject(bucketName,
						ChunkNaming.ToChunkMapName(objectKey),
						metaData,
						() => manifestStream,
						retrieveMetaData,
						manifestStream.Length,
						cancelable);
				}

				DeleteObject(bucketName, markerKey, null);
			}
		}

		// Reached after either path finishes without an exception; if the token was cancelled
		// meanwhile, objectKey itself is deleted and any failure ignored.
		if (cancelable != null && cancelable.Cancelled)
		{
			try
			{
				DeleteObject(bucketName, objectKey, null);
			}
			catch
			{ }
		}
	}

	internal void UploadSingleObject(string bucketName,
							string objectKey,
							HeaderMap metaData,
							Fn<Stream> streamdelegate,
							bool retrieveMetaData,
							long expectedLength,
							CancelToken cancelable)
	{
		// Sends one request straight to m_google in Path style, without SendWithRedirect, and
		// throws unless the status is Ok.
		Logger.InfoFormat(StringTable.DecodedText195(), bucketName, objectKey);

		metaData = metaData ?? new HeaderMap(false);

		// A null metaData becomes an empty map, and a new HeaderMap built from it receives the
		// headers set below.
		metaData = new HeaderMap(metaData, false);

		// With the retry flag on, an MD5 header is added: fixed bytes when there is no delegate,
		// the stream's hash when it can seek, nothing when it cannot. The delegate is called here
		// and again by the send, and after hashing the stream is rewound to position 0.
		if (IsRetryEnabled())
		{
			if (streamdelegate == null)
			{
				// MD5 checksum of empty stream
				byte[] MD5ValOriginal = new byte[] { 212, 29, 140, 217, 143, 0, 178, 4, 233, 128, 9, 152, 236, 248, 66, 126 };
				metaData[HeaderNames.HeaderKey16] = Convert.ToBase64String(MD5ValOriginal);
				Logger.Debug(string.Format(Resources.strCalculedMD5, CollectionHelper.ToHex(MD5ValOriginal, false)));
			}
			else
			{
				Stream streamdata = streamdelegate();

				if (!streamdata.CanSeek)
				{
					Logger.Warn(Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
				}
				else
				{
					byte[] MD5ValOriginal = CollectionHelper.a(streamdata);
					metaData[HeaderNames.HeaderKey16] = Convert.ToBase64String(MD5ValOriginal);
					Logger.Debug(string.Format(Resources.strCalculedMD5, CollectionHelper.ToHex(MD5ValOriginal, false)));
					streamdata.Position = 0L;
				}
			}
		}

		// HeaderKey18 gets the URL-encoded key only when it is not already set, while HeaderKey13
		// is always overwritten with expectedLength.
		metaData.AddIfMissing(HeaderNames.HeaderKey18, UrlEncoder.Encode(objectKey));

		Exception exc = null;

		StorageClient amz = m_google;

		RequestStyle rs = RequestStyle.Path;

		ChunkResponse response = null;

		metaData[HeaderNames.HeaderKey13] = expectedLength.ToString();

		response = amz.SendStreamFactory(rs, bucketName, objectKey, metaData, streamdelegate, retrieveMetaData, cancelable);

		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			Logger.InfoFormat(
				StringTable.DecodedText196(),
				bucketName, objectKey, response.Status.StatusCode
			);
			return;
		}

		exc = CreateException(response);

		Logger.Error(
			string.Format(
				StringTable.DecodedText197(),
				bucketName, objectKey
			),
			exc
		);

		throw exc;
	}

	public void PutSingleObject(string bucketName,
							string objectKey,
							HeaderMap metaData,
							Fn<Stream> streamdelegate,
							bool retrieveMetaData,
							long expectedLength,
							CancelToken cancelable)
	{
		// Public entry that skips PutObject's chunking, compression and encryption and uploads the
		// stream as given.
		UploadSingleObject(bucketName, objectKey, metaData, streamdelegate, retrieveMetaData, expectedLength, cancelable);
	}

	public CopyResult CopyObject(string bucketName, string objectKey, HeaderMap metaData)
	{
		Logger.InfoFormat(StringTable.DecodedText198(), bucketName, objectKey);

		CopyResult result = null;

		try
		{
			// The ACL is read before the in-place copy with Replace and written back after it, so
			// the grants after the copy match those before; any failure is logged and rethrown.
			AclStore acl = GetObjectAccessControl(bucketName, objectKey, null);
			result = CopyObjectInternal(bucketName, objectKey, null, bucketName, objectKey, MetadataDirective.Replace, metaData, null);
			SetObjectAcl(bucketName, objectKey, null, acl);
			Logger.InfoFormat(StringTable.DecodedText199(), bucketName, objectKey);
		}
		catch (Exception e)
		{
			Logger.Error(string.Format(StringTable.DecodedText200(), bucketName, objectKey), e);
			throw;
		}

		return result;
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string destinationBucket, string destinationKey)
	{
		return CopyObject(sourceBucket, sourceKey, null, destinationBucket, destinationKey, (string)null);
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey)
	{
		return CopyObject(sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, (string)null);
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey, string metaValue)
	{
		return CopyObject(sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, metaValue, null);
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey, string metaValue, HeaderMap metaData)
	{
		HeaderMap headers = null;

		// metaValue goes into MetaValueHeader first, and entries of metaData are then copied over,
		// replacing it when metaData has the same key.
		if (metaValue != null)
		{
			headers = new HeaderMap(false);
			headers[GoogleConstants.MetaHeaders.MetaValueHeader] = metaValue;
		}

		if (metaData != null)
		{
			if (headers == null)
			{
				headers = new HeaderMap(false);
			}

			foreach (KeyValuePair<string, string> pair in metaData)
			{
				headers[pair.Key] = pair.Value;
			}
		}

		// Metadata is copied unless a source version is given; then Replace is used with headers,
		// which may be null.
		MetadataDirective directive = MetadataDirective.Copy;
		if (!string.IsNullOrEmpty(sourceVersion))
		{
			directive = MetadataDirective.Replace;
		}

		return CopyObjectInternal(sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, directive, headers, null);
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string destinationBucket, string destinationKey, HeaderMap metaData)
	{
		return CopyObject(sourceBucket, sourceKey, null, destinationBucket, destinationKey, metaData);
	}

	public CopyResult CopyObject(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey, HeaderMap metaData)
	{
		return CopyObjectInternal(sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, MetadataDirective.Replace, metaData, null);
	}

	private CopyResult CopyObjectInternal(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey, MetadataDirective directive, CaseInsensitiveDictionary metaData, CancelToken cancelable)
	{
		if (!m_chunksManager.IsChunked(sourceBucket, sourceKey))
		{
			return CopySingleObject(sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, directive, metaData, cancelable);
		}

		// The source chunk names are taken from the map before the nodes are renamed. nodes holds
		// the same ChunkNode objects as map.Chunks, so renaming them also changes the loaded map's
		// nodes.
		string mapKey = m_chunksManager.ResolveName(sourceKey);
		ChunkManifest map = m_chunksManager.LoadManifest(sourceBucket, mapKey, cancelable);
		List<string> chunkNames = map.GetChunkNameList();

		CopyResult result = null;

		ChunkManifest newMap = new ChunkManifest();
		List<ChunkNode> nodes = new List<ChunkNode>(map.Chunks);

		// Destination chunks are renamed 1..n after destinationKey, e.g. the third node becomes
		// MakeChunkName(destinationKey, 3).
		for (int i = 0; i < nodes.Count; i++)
		{
			nodes[i].Name = ChunkNaming.MakeChunkName(destinationKey, (uint)i + 1u);
		}

		newMap.Key = destinationKey;
		newMap.Size = map.Size;
		newMap.Chunks = nodes;
		newMap.ChunkCount = (uint)nodes.Count;

		// Each source chunk is copied to the node with the same index, which relies on chunkNames
		// and Chunks having the same order and count; result keeps the last chunk's CopyResult.
		for (int i = 0; i < chunkNames.Count; i++)
		{
			result = CopySingleObject(sourceBucket, chunkNames[i], null, destinationBucket, nodes[i].Name, directive, metaData, cancelable);
		}

		string newMapKey = ChunkNaming.ToChunkMapName(destinationKey);
		newMap.Completed = true;

		// The completed map is uploaded under destinationKey's map name, then destinationKey is
		// copied onto itself with Copy directly through m_google.
		using (Stream mapStream = newMap.GetMapStream())
		{
			UploadSingleObject(destinationBucket, newMapKey, metaData, () => mapStream, true, mapStream.Length, cancelable);
			m_google.CopyObject(this.GetRequestStyle(), null, destinationBucket, destinationKey, destinationBucket, destinationKey, MetadataDirective.Copy, metaData, cancelable);
		}

		return result;
	}

	private CopyResult CopySingleObject(string sourceBucket, string sourceKey, string sourceVersion, string destinationBucket, string destinationKey, MetadataDirective directive, CaseInsensitiveDictionary metaData, CancelToken cancelable)
	{
		Logger.InfoFormat(StringTable.DecodedText201(), sourceBucket, sourceKey, destinationBucket, destinationKey);

		// Copying a version onto its own key without metadata first reads that version's headers
		// and strips the listed response and meta headers, and the rest is sent as the replacement
		// metadata.
		if (!string.IsNullOrEmpty(sourceVersion) &&
			string.Compare(sourceBucket, destinationBucket, StringComparison.InvariantCulture) == 0 &&
			string.Compare(sourceKey, destinationKey, StringComparison.InvariantCulture) == 0 &&
			metaData == null)
		{
			ChunkResponse sourceResponse = SendWithRedirect(sourceBucket, sourceKey,
				delegate(StorageClient g, RequestStyle requestStyle)
				{
					return g.SendWithVersionQuery(requestStyle, sourceBucket, sourceKey, sourceVersion);
				},
				cancelable);

			// A null or non-Ok response throws; CreateException also handles a null response.
			if (sourceResponse == null || sourceResponse.Status != HttpStatusInfo.Ok)
			{
				Logger.InfoFormat(StringTable.DecodedText202(), sourceBucket, sourceKey, sourceVersion);
				throw CreateException(sourceResponse);
			}

			metaData = sourceResponse.Headers;
			metaData.Remove(HeaderNames.HeaderKey10);
			metaData.Remove(HeaderNames.HeaderKey49);
			metaData.Remove(HeaderNames.HeaderKey13);
			metaData.Remove(HeaderNames.HeaderKey20);
			metaData.Remove(HeaderNames.HeaderKey19);
			metaData.Remove(HeaderNames.HeaderKey30);
			metaData.Remove(HeaderNames.HeaderKey45);
			metaData.Remove(GoogleConstants.MetaHeaders.MetaExpiryHeader);
			metaData.Remove(GoogleConstants.MetaHeaders.MetaModifiedHeader);
			metaData.Remove(GoogleConstants.MetaHeaders.MetaSizeHeader);
			metaData.Remove(GoogleConstants.MetaHeaders.MetaNameHeader);
			metaData.Remove(GoogleConstants.MetaHeaders.MetaTypeHeader);
		}

		ChunkResponse response = SendWithRedirect(destinationBucket, destinationKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.CopyObject(requestStyle, sourceBucket, sourceKey, sourceVersion, destinationBucket, destinationKey, directive, metaData, cancelable);
			},
			cancelable);

		Logger.InfoFormat(StringTable.DecodedText203(), sourceBucket, sourceKey, destinationBucket, destinationKey, response.Status.StatusCode);

		// After a successful copy the source is requested again with its version, and its
		// HeaderKey30 and HeaderKey20 values become the result's last-modified and ETag.
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			ChunkResponse headResponse = SendWithRedirect(sourceBucket, sourceKey,
				delegate(StorageClient g, RequestStyle requestStyle)
				{
					return g.SendWithVersionQuery(requestStyle, sourceBucket, sourceKey, sourceVersion);
				},
				cancelable);

			string lastModified = headResponse.Headers[HeaderNames.HeaderKey30];
			string etag = headResponse.Headers[HeaderNames.HeaderKey20];
			return new CopyResult(lastModified, etag);
		}

		Exception ex = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText204(), sourceBucket, sourceKey, destinationBucket, destinationKey), ex);
		throw ex;
	}

	/// <summary>
	/// Sends the request and repeats it against the bucket host or the redirect host when needed
	/// </summary>
	internal ChunkResponse SendWithRedirect(string bucketName,
						   string objectKey,
						   Fn<StorageClient, RequestStyle, ChunkResponse> operation,
						   CancelToken cancelable)
	{
		ChunkResponse response = null;

		// cmd builds a client for another host on the same scheme, carries over ClockSkew, runs
		// operation in Path style and overwrites response.
		System.Action<string> cmd = delegate(string host)
		{
			var g = new StorageClient(m_google, new Uri(((RequestClient)m_google).BaseUri.Scheme + StringTable.DecodedText297() + host + StringTable.DecodedText1()));
			g.ClockSkew = m_google.ClockSkew;
			response = operation(g, RequestStyle.Path);
		};

		// bucketHost joins the bucket name and GoogleConstants.BucketAclKey with a fixed
		// separator.
		string bucketHost = bucketName + StringTable.DecodedText110() + GoogleConstants.BucketAclKey;

		// The direct request on m_google is made only in four cases: REST style, a bucket name
		// that is not DNS-valid, a bucket host that fails the CollectionHelper.IsDnsName check, or this one
		// object key. In every other case response stays null here and the first request goes
		// straight to the bucket host.
		if (m_requestStyle == RequestStyle.Path ||
			!IsBucketNameValid(bucketName, BucketNaming.ValidDNS) ||
			!CollectionHelper.IsDnsName(bucketHost) ||
			objectKey == StringTable.DecodedText205())
		{
			response = operation(m_google, RequestStyle.Path);
		}

		// A skipped direct attempt or a MovedPermanently answer sends the request to bucketHost,
		// so operation may run up to three times and must be repeatable.
		if (response == null || response.Status.Equals(HttpStatusInfo.MovedPermanently))
		{
			Logger.InfoFormat(StringTable.DecodedText206(), bucketHost);

			cmd(bucketHost);
		}

		if (response != null)
		{
			// A TemporaryRedirect or Found answer from either earlier attempt is followed once to
			// the host in HeaderKey31; a further redirect from there is returned as it is.
			if (response.Status.Equals(HttpStatusInfo.TemporaryRedirect) ||
				response.Status.Equals(HttpStatusInfo.Found))
			{
				string redirectHost = new Uri(response.Headers[HeaderNames.HeaderKey31]).Host;
				Logger.InfoFormat(StringTable.DecodedText207(), redirectHost);
				cmd(redirectHost);
			}
		}

		return response;
	}

	public Exception CreateException(ChunkResponse response)
	{
		// A null response becomes a generic ClientLibException.
		if (response == null)
		{
			return new ClientLibException(StringTable.DecodedText208());
		}

		HttpStatusInfo status = response.Status;
		Logger.ErrorFormat(StringTable.DecodedText209(), status);
		Logger.Error(response.GetText());

		// Six status codes map directly to typed exceptions carrying response.Error; cancellation
		// and connection failures are handled next, and only then is the body parsed.
		switch (status.StatusCode)
		{
			case 400:
				return new BadRequestException(HttpStatusInfo.BadRequest.Description, response.Error);
			case 404:
				return new Status404Exception(HttpStatusInfo.NotFound.Description, response.Error);
			case 407:
				return new Status407Exception(HttpStatusInfo.ProxyAuthenticationRequired.Description, response.Error);
			case 410:
				return new Status410Exception(HttpStatusInfo.Gone.Description, response.Error);
			case 502:
				return new Status502Exception(HttpStatusInfo.BadGateway.Description, response.Error);
			case 503:
				return new Status503Exception(HttpStatusInfo.ServiceUnavailable.Description, response.Error);
		}

		if (response.Status == HttpStatusInfo.Cancelled)
		{
			return new OperationCanceledException(response.Status.ToString(), response.Error);
		}

		if (response.Status == HttpStatusInfo.Unreachable || response.Status == HttpStatusInfo.Aborted || response.Status == HttpStatusInfo.ConnectionLost)
		{
			if (string.IsNullOrEmpty(response.GetText()))
			{
				return new ClientLibException(response.Status.ToString(), response.Error);
			}

			return new ClientLibException(response.GetText(), response.Error);
		}

		// An empty body yields the status text, so a 403 without a body becomes ClientLibException
		// rather than Status403Exception.
		if (string.IsNullOrEmpty(response.GetText()))
		{
			return new ClientLibException(response.Status.ToString(), response.Error);
		}

		string message = string.Empty;
		HeaderMap errorFields = new HeaderMap(true);
		errorFields.Add(StringTable.DecodedText210(), status.ToString());

		try
		{
			try
			{
				// Every element except the one named by DecodedText211 is stored by name, a later
				// element replacing an earlier one with the same name; a parse error is only
				// logged and keeps the fields read so far.
				XmlReader reader = response.GetXmlReader();
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name != StringTable.DecodedText211())
					{
						errorFields[reader.Name] = CollectionHelper.GetValue(reader);
					}
				}
			}
			catch
			{
				Logger.Warn(StringTable.DecodedText212());
			}

			// One code value maps to ContainerDoesNotExistException. Otherwise the message is a
			// named field or the whole body, with a formatted fallback from two other fields for a
			// second code value.
			if (errorFields.ContainsKey(StringTable.DecodedText213()) && errorFields[StringTable.DecodedText213()] == StringTable.DecodedText214())
			{
				return new ContainerDoesNotExistException(Resources.strSpecifiedContainerDoNotExist, string.Empty);
			}

			message = errorFields.ContainsKey(StringTable.DecodedText215()) ? errorFields[StringTable.DecodedText215()] : response.GetText();

			if (string.IsNullOrEmpty(message) && errorFields.ContainsKey(StringTable.DecodedText213()) && errorFields[StringTable.DecodedText213()] == StringTable.DecodedText216())
			{
				message = string.Format(StringTable.DecodedText217(), errorFields[StringTable.DecodedText218()], errorFields[StringTable.DecodedText219()]);
			}
		}
		catch (Exception)
		{
			Logger.Warn(StringTable.DecodedText212());
		}

		// 403 is checked only after the message has been built, so it carries the parsed message.
		if (403 == status.StatusCode)
		{
			return new Status403Exception(message);
		}

		return new ClientLibException(message);
	}

	private void AddKnownPrincipal(AclStore acl)
	{
		// Adds the store's owner and then every principal in it.
		AddKnownPrincipal(acl.Owner);

		foreach (ACLPrincipal principal in acl.AllPrincipals)
		{
			AddKnownPrincipal(principal);
		}
	}

	private void AddKnownPrincipal(ACLPrincipal aclPrincipal)
	{
		// Duplicates are skipped through List.Contains, which uses ACLPrincipal's equality.
		if (!m_knownPrincipals.Contains(aclPrincipal))
		{
			m_knownPrincipals.Add(aclPrincipal);
		}
	}

	internal InternalListBucketResult ListBucketPage(string bucketName, string prefix, string marker, int maxKeys, string delimiter, CancelToken cancelable)
	{
		return ListBucketPageInternal(bucketName, prefix, marker, maxKeys, delimiter, cancelable);
	}

	private InternalListBucketResult ListBucketPageInternal(string bucketName, string prefix, string marker, int maxKeys, string delimiter, CancelToken cancelable)
	{
		// Only non-null prefix, marker and delimiter and a non-zero maxKeys become query
		// parameters, so maxKeys 0 leaves the page size to the server.
		HeaderMap parameters = new HeaderMap(true);

		if (prefix != null)
		{
			parameters[StringTable.DecodedText220()] = prefix;
		}

		if (marker != null)
		{
			parameters[StringTable.DecodedText221()] = marker;
		}

		if (maxKeys != 0)
		{
			parameters[StringTable.DecodedText222()] = maxKeys.ToString();
		}

		if (delimiter != null)
		{
			parameters[StringTable.DecodedText223()] = delimiter;
		}

		Logger.InfoFormat(StringTable.DecodedText224(), bucketName, prefix, marker, maxKeys, delimiter);

		ChunkResponse response = SendWithRedirect(bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithHeaders(requestStyle, bucketName, parameters, cancelable);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText225(), bucketName, prefix, marker, maxKeys, delimiter, response.Status.StatusCode);

		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			string strXml = response.GetText();

			// Before parsing, each regex match is rewritten by EscapeMatch.
			strXml = Regex.Replace(strXml, StringTable.DecodedText226(), EscapeMatch, RegexOptions.Singleline);

			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.CheckCharacters = false;
			readerSettings.ProhibitDtd = false;
			readerSettings.XmlResolver = null;

			try
			{
				using (XmlReader reader = XmlReader.Create(CollectionHelper.ToStream(strXml), readerSettings))
				{
					return InternalListBucketResult.Parse(reader);
				}
			}
			catch (Exception ex)
			{
				// A parse failure logs the rewritten XML and rethrows.
				Logger.Error(StringTable.DecodedText227(), ex);
				Logger.Error(strXml);
				throw;
			}
		}

		// A failed request under a cancelled token returns an empty, non-truncated page, which
		// ends CollectObjectPages without an error; otherwise the failure throws.
		if (cancelable != null && cancelable.Cancelled)
		{
			return new InternalListBucketResult(bucketName, prefix, marker, maxKeys, false, delimiter, new List<ObjectInfo>(), new List<string>());
		}

		Exception exc = CreateException(response);
		Logger.Error(string.Format(StringTable.DecodedText228(), bucketName, prefix, marker, maxKeys, delimiter), exc);
		throw exc;
	}

	public bool IsVersioningEnabled(string bucketName)
	{
		Logger.InfoFormat(StringTable.DecodedText229(), bucketName);

		ChunkResponse response = SendWithRedirect(bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendHead(bucketName);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText230(), bucketName, response.Status.StatusCode);

		bool enabled = false;

		// True only when the parsed versioning status is Enabled; any other parsed status gives
		// false, and a non-Ok response throws without logging.
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			using (XmlReader reader = response.GetXmlReader())
			{
				BucketVersioningInfo info = BucketVersioningInfo.FromXmlReader(reader);
				enabled = info.Status == BucketVersioningInfo.BucketVersioningInfoStatus.Enabled;
			}
		}
		else
		{
			Exception ex = CreateException(response);
			throw ex;
		}

		return enabled;
	}

	public void SetVersioning(string bucketName, bool isEnabled)
	{
		Logger.InfoFormat(StringTable.DecodedText231(), bucketName);

		// isEnabled false sends the Suspended status.
		BucketVersioningInfo status = isEnabled ? BucketVersioningInfo.Enabled : BucketVersioningInfo.Suspended;

		ChunkResponse response = SendWithRedirect(bucketName, null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.PutBucketVersioning(bucketName, status);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText232(), bucketName, response.Status.StatusCode);

		if (!response.Status.Equals(HttpStatusInfo.Ok))
		{
			Exception ex = CreateException(response);
			throw ex;
		}
	}

	public AclStore GetAccessControl(string bucketName)
	{
		return GetObjectAccessControl(bucketName, null, null);
	}

	public AclStore GetObjectAccessControl(string bucketName, string objectKey, string version)
	{
		// IsChunked gets false as its third argument. For a chunked key the ACL is read from the
		// map object: a key that MatchesChunkName is normalized, any other key is turned into its
		// map name.
		if (!m_chunksManager.IsChunked(bucketName, objectKey, false))
		{
			return GetAclInternal(bucketName, objectKey);
		}

		string mapKey = null;
		if (!m_chunksManager.MatchesChunkName(bucketName, objectKey))
		{
			mapKey = ChunkNaming.ToChunkMapName(objectKey);
		}
		else
		{
			mapKey = ChunkNaming.NormalizeName(objectKey);
		}

		return GetAclInternal(bucketName, mapKey);
	}

	private AclStore GetAclInternal(string bucketName, string objectKey)
	{
		Converter<XmlReader, AclStore> convert = ParseAclResponse;

		Logger.InfoFormat(StringTable.DecodedText233(), bucketName, objectKey);

		ChunkResponse response = SendWithRedirect(bucketName, objectKey,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendPostWithBody(requestStyle, bucketName, objectKey);
			},
			null);

		Logger.InfoFormat(StringTable.DecodedText234(), bucketName, objectKey, response.Status.StatusCode);

		AclStore acl;
		// An Ok body goes through ParseAclResponse, which also records the principals; any other
		// status throws.
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			using (XmlReader reader = response.GetXmlReader())
			{
				acl = convert(reader);
			}
		}
		else
		{
			Exception ex = CreateException(response);
			Logger.Error(string.Format(StringTable.DecodedText235(), bucketName, objectKey), ex);
			throw ex;
		}

		return acl;
	}

	public void SetBucketAcl(string bucketName, AclStore acl)
	{
		SetObjectAcl(bucketName, null, null, acl);
	}

	public void SetObjectAcl(string bucketName, string objectKey, string version, AclStore acl)
	{
		if (!m_chunksManager.IsChunked(bucketName, objectKey, false))
		{
			PutAcl(bucketName, objectKey, acl);
			return;
		}

		string mapKey = null;
		if (!m_chunksManager.MatchesChunkName(bucketName, objectKey))
		{
			mapKey = ChunkNaming.ToChunkMapName(objectKey);
		}
		else
		{
			mapKey = ChunkNaming.NormalizeName(objectKey);
		}

		// The same ACL is written to every chunk and then to the map, so a failure midway leaves
		// the map with its old ACL.
		List<string> chunkNames = m_chunksManager.ListChunkNames(bucketName, mapKey);
		foreach (string chunkName in chunkNames)
		{
			PutAcl(bucketName, chunkName, acl);
		}

		PutAcl(bucketName, mapKey, acl);
	}

	private int ComparePermissions(string first, string second)
	{
		// Compares by position in PermissionOrder: the entry at index 0 against the one at index 2
		// gives -2, so List.Sort puts earlier entries first. A permission absent from the list
		// throws.
		int high = -1;
		int low = high;

		for (int i = 0; i < PermissionOrder.Length; i++)
		{
			if (PermissionOrder[i] == first) high = i;
			if (PermissionOrder[i] == second) low = i;
		}

		if (high == -1 || low == -1)
		{
			throw new Exception(string.Format(StringTable.DecodedText236(), first, second));
		}

		return high - low;
	}

	private void PutAcl(string bucketName, string objectKey, AclStore acl)
	{
		MemoryStream stream = new MemoryStream();

		try
		{
			// Builds the access control document in stream, which the finally disposes whatever
			// the outcome.
			XmlWriter writer = XmlWriter.Create(stream);

			writer.WriteStartDocument();
			writer.WriteStartElement(StringTable.DecodedText237());

			writer.WriteStartElement(StringTable.DecodedText238());
			writer.WriteElementString(StringTable.DecodedText239(), acl.Owner.ID);
			writer.WriteEndElement(); // end of Owner element

			writer.WriteStartElement(StringTable.DecodedText240());

			// Unknown principals and grantees with no permissions write nothing; each grantee's
			// permissions are written in PermissionOrder order, and an unlisted permission makes
			// the sort throw.
			foreach (ACLPrincipal grantee in acl.AllPrincipals)
			{
				if (grantee.PrincipalType == PrincipalType.Unknown)
				{
					continue;
				}

				List<string> grees = new List<string>(acl.GroupsOf(grantee));

				grees.Sort(ComparePermissions);

				if (grees.Count == 0)
				{
					continue;
				}

				foreach (string permission in grees)
				{
					// The last two PermissionOrder entries are not written, and ResumableUploadUrl
					// is left out for object ACLs.
					if (permission == StringTable.DecodedText241() || permission == StringTable.DecodedText242())
					{
						continue;
					}

					if (objectKey != null && permission == GoogleConstants.ResumableHeaders.ResumableUploadUrl)
					{
						continue;
					}

					writer.WriteStartElement(StringTable.DecodedText243());

					writer.WriteStartElement(StringTable.DecodedText244());

					// The type attribute and ID element depend on the principal's class:
					// SecurityGroup, BasicGroup with its ID in two elements, SecurityGroupEntry,
					// an owner-type group, or any other group by its PrincipalType name;
					// non-groups are written by email or by ID.
					if (grantee.IsGroup)
					{
						if (grantee is SecurityGroup)
						{
							SecurityGroup groupPrincipal = (SecurityGroup)grantee;

							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText245());
							writer.WriteElementString(StringTable.DecodedText239(), groupPrincipal.ID);
						}
						else if (grantee is BasicGroup)
						{
							BasicGroup uriGroupPrincipal = (BasicGroup)grantee;

							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText246());
							writer.WriteElementString(StringTable.DecodedText247(), uriGroupPrincipal.ID);
							writer.WriteElementString(StringTable.DecodedText248(), uriGroupPrincipal.ID);
						}
						else if (grantee is SecurityGroupEntry)
						{
							SecurityGroupEntry domainPrincipal = (SecurityGroupEntry)grantee;

							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText249());
							writer.WriteElementString(StringTable.DecodedText250(), domainPrincipal.EntryId);
						}
						else if (grantee.PrincipalType == PrincipalType.Owner)
						{
							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText251());
						}
						else
						{
							writer.WriteAttributeString(StringTable.DecodedText90(), grantee.PrincipalType.ToString());
						}
					}
					else
					{
						AmazonCustomerByEmail customerByEmail = grantee as AmazonCustomerByEmail;
						if (customerByEmail != null)
						{
							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText252());
							writer.WriteElementString(StringTable.DecodedText247(), customerByEmail.EmailAddress);
						}
						else
						{
							writer.WriteAttributeString(StringTable.DecodedText90(), StringTable.DecodedText253());
							writer.WriteElementString(StringTable.DecodedText239(), grantee.ID);
						}
					}
					writer.WriteEndElement(); // end of Grantee element

					// A grantee whose ID equals the owner's gets one grant with the first
					// PermissionOrder entry and no other.
					if (grantee.ID == acl.Owner.ID)
					{
						writer.WriteElementString(StringTable.DecodedText254(), StringTable.DecodedText129());
						// end of Grant element
						writer.WriteEndElement();
						break;
					}

					writer.WriteElementString(StringTable.DecodedText254(), permission);
					// end of Grant element
					writer.WriteEndElement();

					// After a ResumableUploadOffset or ResumableUploadUrl grant, the grantee's
					// remaining permissions are skipped.
					if (permission == GoogleConstants.ResumableHeaders.ResumableUploadOffset || permission == GoogleConstants.ResumableHeaders.ResumableUploadUrl)
					{
						break;
					}
				}
			}

			writer.WriteEndElement(); // end of AccessControlList element
			writer.WriteEndElement(); // end of AccessControlPolicy element
			writer.WriteEndDocument();

			writer.Flush();

			Logger.InfoFormat(StringTable.DecodedText255(), bucketName, objectKey);

			stream.Position = 0L;

			ChunkResponse response = SendWithRedirect(bucketName, objectKey,
				delegate(StorageClient g, RequestStyle requestStyle)
				{
					// Position is set inside the delegate, past the writer encoding's preamble, so
					// every attempt made by SendWithRedirect sends the document from its start
					// without the byte-order mark.
					stream.Position = writer.Settings.Encoding.GetPreamble().Length;

					// An empty key writes the bucket ACL.
					if (string.IsNullOrEmpty(objectKey))
					{
						return g.SendPut(requestStyle, bucketName, stream);
					}

					return g.SendPutWithStream(requestStyle, bucketName, objectKey, stream);
				},
				null);

			Logger.InfoFormat(StringTable.DecodedText256(), bucketName, objectKey, response.Status.StatusCode);

			if (response.Status.Equals(HttpStatusInfo.Ok))
			{
				return;
			}

			Exception ex = CreateException(response);
			Logger.Error(string.Format(StringTable.DecodedText257(), bucketName, objectKey), ex);
			throw ex;
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	public ReadOnlyList<ACLPrincipal> GetPrincipals()
	{
		return new ReadOnlyList<ACLPrincipal>(m_knownPrincipals);
	}

	public AclStore CreateAccessControl()
	{
		// Starts an empty store owned by GetOwner, which may trigger ReadAcl, with
		// TranslatePermission as the permission converter.
		AclStore acl = new AclStore(false, this.GetOwner(), new Converter<string, string>(TranslatePermission));
		return acl;
	}

	public static string TranslatePermission(string permission)
	{
		// Builds a three-entry map on every call and returns its value for permission.
		HeaderMap grants = new HeaderMap(true);

		grants.Add(GoogleConstants.ResumableHeaders.ResumableUploadId, StringTable.DecodedText258());
		grants.Add(GoogleConstants.ResumableHeaders.ResumableUploadUrl, StringTable.DecodedText259());
		grants.Add(GoogleConstants.ResumableHeaders.ResumableUploadOffset, StringTable.DecodedText260());

		return grants[permission];
	}

	public static AclStore ParseAccessControl(XmlReader reader, Converter<string, string> convert)
	{
		AclStore ret = null;

		ACLPrincipal owner = null;

		// Reads until the end of the element named by DecodedText237, the same name PutAcl writes
		// as its root; reaching the end of input first throws.
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// The owner element creates the store; the element named by DecodedText261 is
				// parsed and its result discarded.
				if (reader.Name == StringTable.DecodedText238())
				{
					owner = ACLPrincipal.Parse(reader, StringTable.DecodedText238());

					ret = new AclStore(false, owner, convert);
				}

				if (reader.Name == StringTable.DecodedText261())
				{
					ACLPrincipal.Parse(reader, StringTable.DecodedText261());
				}

				if (reader.Name == StringTable.DecodedText243())
				{
					// Grants are read by ReadGrant with the owner and store found so far.
					ReadGrant(reader, owner, ret);
				}
			}

			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.DecodedText237())
			{
				// A group owner is also passed to the store as a SecurityGroup.
				if (owner != null && owner.IsGroup)
				{
					ret.AddWithoutPermission(new SecurityGroup(owner.ID, owner.Name));
				}

				return ret;
			}
		}

		Exception ex = ClientLibException.A(Resources.strFaildParseACL, new object[0]);
		Logger.Error(StringTable.DecodedText262(), ex);
		throw ex;
	}

	private static void ReadGrant(XmlReader reader, ACLPrincipal owner, AclStore acl)
	{
		ACLPrincipal grantee = null;

		while (reader.Read())
		{
			if (reader.Name == StringTable.DecodedText244())
			{
				grantee = ACLPrincipal.Parse(reader, StringTable.DecodedText244());

				// A grantee with the owner's ID is replaced by the owner instance, turned into a
				// group first when the grantee is one, so owner grants attach to the store's
				// owner.
				if (owner != null && grantee.ID == owner.ID)
				{
					if (grantee.IsGroup)
					{
						owner.ConvertToGroup();
					}

					grantee = owner;
				}
			}

			// Each permission element adds the current grantee to that permission's group.
			if (reader.Name == StringTable.DecodedText254())
			{
				string permission = CollectionHelper.GetValue(reader);
				acl.AddToGroup(grantee, permission);
			}

			// Stops at the end of the grant element.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.DecodedText243())
			{
				return;
			}
		}
	}

	public Datacenter GetBucketLocation(string bucketName)
	{
		Logger.InfoFormat(StringTable.DecodedText263(), bucketName);

		// Sent directly on m_google in Path style without redirect handling; a non-Ok status
		// throws the location-parse exception rather than one from CreateException.
		ApiResponse response = m_google.SendGet(RequestStyle.Path, bucketName);

		Logger.InfoFormat(StringTable.DecodedText264(), bucketName, response.Status.StatusCode);

		Datacenter location;
		if (response.Status.Equals(HttpStatusInfo.Ok))
		{
			using (XmlReader reader = response.GetXmlReader())
			{
				string constraint = ReadLocationConstraint(reader);
				location = DatacenterMapper.ParseDatacenter(constraint);
			}
		}
		else
		{
			Exception ex = ClientLibException.A(Resources.strFaildParseLocationConstraint, new object[0]);
			Logger.Error(string.Format(StringTable.DecodedText265(), bucketName), ex);
			throw ex;
		}

		return location;
	}

	internal static string ReadLocationConstraint(XmlReader reader)
	{
		// Returns the first matching element's value; input without one throws.
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element &&
				reader.Name == StringTable.DecodedText266())
			{
				return CollectionHelper.GetValue(reader);
			}
		}

		Exception ex = ClientLibException.A(Resources.strFaildParseLocationConstraint, new object[0]);
		Logger.Error(StringTable.DecodedText267(), ex);
		throw ex;
	}

	public InitiateMultipartUploadResult InitiateMultipartUpload(string bucketName, string key, CaseInsensitiveDictionary headerCollection, CancelToken cancelable)
	{
		// A fixed header is added to the caller's map, or to a new one when it is null.
		headerCollection = headerCollection ?? new HeaderMap(false);
		headerCollection[StringTable.DecodedText268()] = StringTable.DecodedText269();

		string methodName = StringTable.DecodedText270(),
		methodparameters = string.Format(StringTable.DecodedText5(), bucketName, key);

		InfoRequest(methodName, methodparameters);

		ChunkResponse response = SendWithRedirect(
			bucketName,
			key,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendObjectWithHeaders(requestStyle, bucketName, key, headerCollection, cancelable);
			},
			cancelable);

		InfoResponse(methodName);

		// Only Created counts as success.
		if (response.Status != HttpStatusInfo.Created)
		{
			Exception ex = CreateException(response);

			ErrorResponse(methodName, methodparameters, response, ex);

			throw ex;
		}

		try
		{
			InitiateMultipartUploadResult iRes = new InitiateMultipartUploadResult();

			iRes.Bucket = bucketName;
			iRes.Key = key;

			// The upload ID is the text after the last '=' in the query of the URI from a response
			// header: a query ?x=1&id=abc splits into ?x, 1&id and abc, giving abc. A missing or
			// malformed header throws, which is logged with the body and rethrown.
			var responseUri = new Uri(response.Headers[StringTable.DecodedText105()]);
			var queryParts = responseUri.Query.Split(new char[] { '=' });
			iRes.UploadId = queryParts[queryParts.Length - 1];

			Logger.InfoFormat(StringTable.DecodedText271(), methodName, iRes.UploadId);

			return iRes;
		}
		catch (Exception e)
		{
			Logger.Error(StringTable.DecodedText272(), e);
			Logger.Error(response.GetText());

			throw;
		}
	}

	public HeaderMap UploadPart(string bucketName,
								string key,
								string uploadId,
								long firstByte,
								long partNumber,
								long dataLength,
								bool retrieveMetaData,
								Fn<Stream> streamdelegate,
								HeaderMap headerCollection,
								CancelToken cancelable)
	{
		string methodName = StringTable.DecodedText273();
		string methodpatameters = string.Format(StringTable.DecodedText274(),
			bucketName,
			key,
			uploadId,
			partNumber,
			firstByte,
			dataLength,
			retrieveMetaData);

		InfoRequest(methodName, methodpatameters);

		// The delegate overwrites connection and style on each run, so the chunk below goes to
		// whichever client answered last in SendWithRedirect.
		StorageClient connection = m_google;
		RequestStyle style = RequestStyle.Path;

		ChunkResponse response = SendWithRedirect(
			bucketName,
			key,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				connection = g;
				style = requestStyle;
				return g.SendWithQuery(requestStyle, bucketName, key);
			},
			cancelable);

		if (response == null)
		{
			return null;
		}

		// Ok or NotFound from the first query lets the chunk be sent.
		if (response.Status == HttpStatusInfo.Ok || response.Status == HttpStatusInfo.NotFound)
		{
			headerCollection = headerCollection ?? new HeaderMap(false);

			// An MD5 header is added only with the retry flag on and a seekable stream or no
			// delegate.
			if (IsRetryEnabled())
			{
				string encodedMD5Value = ComputeMD5(streamdelegate);

				if (encodedMD5Value != null)
				{
					headerCollection[HeaderNames.HeaderKey16] = encodedMD5Value;
				}
			}

			// HeaderKey13 is set to dataLength and one named header is removed before the chunk
			// request.
			headerCollection[HeaderNames.HeaderKey13] = dataLength.ToString();
			headerCollection.Remove(StringTable.DecodedText275());

			response = connection.SendChunk(style, bucketName, key, uploadId, firstByte, partNumber, dataLength, retrieveMetaData, headerCollection, streamdelegate, cancelable);

			// Ok or PermanentRedirect returns the chunk response's headers; any other status from
			// either request throws.
			if (response.Status.Equals(HttpStatusInfo.Ok) || response.Status.Equals(HttpStatusInfo.PermanentRedirect))
			{
				InfoResponse(methodName);
				return response.Headers;
			}
		}

		Exception ex = CreateException(response);

		ErrorResponse(methodName, methodpatameters, response, ex);

		throw ex;
	}

	public ListPartsResult ListParts(string bucketName, string key, string uploadId, long maxParts, string extraQuery, CancelToken cancelable)
	{
		string methodName = StringTable.DecodedText276(),
			methodParameters = string.Format(StringTable.DecodedText277(),
			bucketName, key, uploadId, maxParts, extraQuery);

		InfoRequest(methodName, methodParameters);

		ChunkResponse response = SendWithRedirect(
			bucketName,
			null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendChunkRequest(requestStyle, bucketName, key, uploadId, maxParts, extraQuery, cancelable);
			},
			cancelable);

		InfoResponse(methodName);

		if (response.Status != HttpStatusInfo.Ok)
		{
			Exception ex = CreateException(response);
			ErrorResponse(methodName, methodParameters, response, ex);
			throw ex;
		}

		try
		{
			// The result claims one complete page: not truncated, both markers 0 and MaxParts
			// int.MaxValue; its parts come from the body deserialized as ChunkManifestNative.
			ListPartsResult result = new ListPartsResult();
			result.IsTruncated = false;
			result.Key = key;
			result.MaxParts = int.MaxValue;
			result.NextPartNumberMarker = 0L;
			result.PartNumberMarker = 0L;
			result.UploadId = uploadId;

			XmlSerializer serializer = new XmlSerializer(typeof(ChunkManifestNative));
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.XmlResolver = null;
			ChunkManifestNative manifest;
			using (XmlReader reader = XmlReader.Create(response.GetStream(), readerSettings))
			{
				manifest = (ChunkManifestNative)serializer.Deserialize(reader);
			}

			result.PartList = new List<UploadPartDetailed>();
			result.PartList.AddRange(manifest.UploadPartList);

			return result;
		}
		catch (Exception e)
		{
			Logger.Error(StringTable.DecodedText278(), e);
			Logger.Error(response.GetText());
			throw;
		}
	}

	public void AbortMultipartUpload(string bucketName, string key, string uploadId, CancelToken cancelable)
	{
		string methodName = StringTable.DecodedText279(),
			methodParameters = string.Format(StringTable.DecodedText154(), bucketName, key, uploadId);

		InfoRequest(methodName, methodParameters);

		ChunkResponse response = SendWithRedirect(
			bucketName,
			null,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithFallback(requestStyle, bucketName, key, uploadId, cancelable);
			},
			cancelable);

		InfoResponse(methodName);

		// NoContent is success and NotFound only logs a warning, so aborting an unknown upload
		// does not throw.
		if (response.Status != HttpStatusInfo.NoContent)
		{
			if (response.Status == HttpStatusInfo.NotFound)
			{
				Logger.WarnFormat(StringTable.DecodedText280(), methodName, uploadId);
				return;
			}

			Exception ex = CreateException(response);
			ErrorResponse(methodName, methodParameters, response, ex);
			throw ex;
		}
	}

	public CompleteMultipartUploadResult CompleteMultipartUpload(string bucketName, string key, string uploadId, List<UploadPartDetailed> partList, CancelToken cancelable)
	{
		string methodName = StringTable.DecodedText281(),
			methodParameters = string.Format(StringTable.DecodedText282(),
			bucketName, key, uploadId, partList.Count);

		InfoRequest(methodName, methodParameters);

		ChunkResponse response = SendWithRedirect(
			bucketName,
			key,
			delegate(StorageClient g, RequestStyle requestStyle)
			{
				return g.SendWithQuery(requestStyle, bucketName, key);
			},
			cancelable);

		// Only Ok produces a result, with ETag from HeaderKey20 and Location set to uploadId;
		// NotFound passes the outer test but still reaches the throw below.
		if (response.Status == HttpStatusInfo.Ok || response.Status == HttpStatusInfo.NotFound)
		{
			if (response.Status.Equals(HttpStatusInfo.Ok))
			{
				Logger.InfoFormat(StringTable.DecodedText283(), methodName);

				try
				{
					CompleteMultipartUploadResult eRes = new CompleteMultipartUploadResult();

					eRes.Bucket = bucketName;
					eRes.Key = key;
					eRes.Location = uploadId;
					eRes.ETag = response.Headers[HeaderNames.HeaderKey20];

					Logger.InfoFormat(StringTable.DecodedText284(), methodName);

					LogCompleted(methodName);

					return eRes;
				}
				catch (Exception)
				{
					Exception ex = CreateException(response);
					ErrorResponse(methodName, methodParameters, response, ex);
					throw ex;
				}
			}
		}

		Exception exc = CreateException(response);
		ErrorResponse(methodName, methodParameters, response, exc);
		throw exc;
	}

	public ListMultipartUploadsResult ListMultipartUploads(RequestStyle requestStyle,
														   string bucketName,
														   long maxUploads, string keyMarker, string uploadIDMarker,
														   CancelToken cancelable)
	{
		string methodName = StringTable.DecodedText285(),
			methodParameters = string.Format(StringTable.DecodedText286(),
					bucketName, maxUploads, keyMarker, uploadIDMarker);

		InfoRequest(methodName, methodParameters);

		ChunkResponse response = SendWithRedirect(
			bucketName,
			null,
			delegate(StorageClient g, RequestStyle iRequestStyle)
			{
				return g.SendNotImplemented(iRequestStyle, bucketName,
					maxUploads, keyMarker, uploadIDMarker,
					cancelable);
			},
			cancelable);

		InfoResponse(methodName);

		if (response.Status != HttpStatusInfo.Ok)
		{
			Exception ex = CreateException(response);
			ErrorResponse(methodName, methodParameters, response, ex);
			throw ex;
		}

		try
		{
			// The body is parsed by XmlResponseParser with GoogleConstants.AclBucketHeader; a
			// parse failure logs the body and rethrows.
			return XmlResponseParser<ListMultipartUploadsResult>.Parse(response, GoogleConstants.AclBucketHeader, null);
		}
		catch (Exception ex)
		{
			Logger.Error(StringTable.DecodedText287(), ex);
			Logger.Error(response.GetText());
			throw;
		}
	}

	private static void InfoRequest(string methodName, string args)
	{
		Logger.InfoFormat(StringTable.DecodedText288(), methodName, args);
	}

	private static void InfoResponse(string methodName)
	{
	}

	private static void LogCompleted(string methodName)
	{
		Logger.DebugFormat(StringTable.DecodedText289(), methodName);
	}

	private static void ErrorResponse(string methodName, string args, ChunkResponse response, Exception exception)
	{
		Logger.Error(string.Format(StringTable.DecodedText290(), methodName, response.Status, args), exception);
	}

	private string ComputeMD5(Fn<Stream> streamdelegate)
	{
		// Returns the Base64 MD5 of the stream, fixed bytes when there is no delegate, or null for
		// a non-seekable stream so the caller adds no header; it restores the stream's earlier
		// position, whereas UploadSingleObject rewinds to 0.
		byte[] MD5ValOriginal = null;

		if (streamdelegate == null)
		{
			// MD5 checksum of empty stream
			MD5ValOriginal = new byte[] { 212, 29, 140, 217, 143, 0, 178, 4, 233, 128, 9, 152, 236, 248, 66, 126 };
		}
		else
		{
			Stream streamdata = streamdelegate();

			if (!streamdata.CanSeek)
			{
				Logger.Warn(Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
				MD5ValOriginal = null;
			}
			else
			{
				long stream_position = streamdata.Position;
				MD5ValOriginal = CollectionHelper.a(streamdata);
				Logger.Debug(string.Format(Resources.strCalculedMD5, CollectionHelper.ToHex(MD5ValOriginal, false)));
				streamdata.Position = stream_position;
			}
		}

		if (MD5ValOriginal != null)
		{
			return Convert.ToBase64String(MD5ValOriginal);
		}

		return null;
	}

	/// <summary>
	/// Get an object from the server. It is up to the caller to dispose of the
	/// Stream.
	/// </summary>
	public Stream OpenReadStream(string bucketName, string objectKey, ChunkEntry source, CancelToken cancelable)
	{
		// Reads the object named by source.Name with no version, range or password.
		return OpenObjectRequestStream(bucketName, source.Name, null, null, null, false, cancelable);
	}

	public Stream OpenReadRange(string bucketName, string objectKey, ChunkEntry source, CancelToken cancelable, long offset, long expectedLength)
	{
		// Only offset and expectedLength both -1 are supported; any other value throws
		// NotImplementedException.
		if (offset != -1 || expectedLength != -1)
		{
			throw new NotImplementedException(StringTable.DecodedText291());
		}

		return OpenReadStream(bucketName, objectKey, source, cancelable);
	}

	public Stream ReadObject(string bucketName, string objectKey, CancelToken cancelable)
	{
		return OpenObjectRequestStream(bucketName, objectKey, null, null, null, false, cancelable);
	}

	public bool Exists(string bucketName, string objectKey)
	{
		HeaderMap metaData = null;

		// Checks the given key only, with no chunk resolution; an empty key checks the bucket
		// instead.
		return TryGetSingleObjectHeaders(bucketName, objectKey, null, out metaData);
	}

	public Stream ReadObjectRange(string bucketName, string objectKey, ChunkRange source, CancelToken cancelable)
	{
		// A null range throws; otherwise the read must be answered with PartialContent.
		if (source == null)
		{
			throw new NotImplementedException(StringTable.DecodedText292());
		}

		return OpenObjectRequestStream(bucketName, objectKey, null, source, null, false, cancelable);
	}

	private static string EscapeMatch(Match match)
	{
		// Replaces two strings in the match's first group with character references for '\r' and
		// '\n' and wraps the result in two fixed strings.
		string value = match.Groups[1].Value
			.Replace(StringTable.DecodedText293(), CollectionHelper.ToCharReference('\r'))
			.Replace(StringTable.DecodedText294(), CollectionHelper.ToCharReference('\n'));
		return StringTable.DecodedText295() + value + StringTable.DecodedText296();
	}

	private AclStore ParseAclResponse(XmlReader reader)
	{
		// Parses with TranslatePermission as converter and records the owner and every principal
		// of the result.
		AclStore acl = ParseAccessControl(reader, new Converter<string, string>(TranslatePermission));
		AddKnownPrincipal(acl);
		return acl;
	}
}
