/*
 * Represents one object in an S3-style bucket and carries out its reads, uploads, copies, header
 * edits, deletes, version listing and archive restores. Whether the object exists as a plain key
 * or as a chunk group is held in two nullable flags. EnsureExistence resolves them lazily before
 * delete, read and metadata calls, and ResetState clears them so the next call probes again. Reads
 * choose between a ranged raw GET, a distribution download, a decoded direct GET and a
 * chunk-manifest stream. Uploads go to a single PUT, a multipart upload or a set of separate chunk
 * objects with a map. Version items are built from listing pages and handed to subscribers of
 * itemsChanged.
 */
using ProgressEventArgs3 = MessageEventArgs;
using TemporaryAclGrant = PermissionSetter;
using UploadRequest = ChunkUploader;
using ChunkDescriptor = ChunkSegment;
using ChunkInfoHeader = ChunkManifestHeader;
using CompressionHeader = CopyMoveHeaderRules;
using SizeHeader = LegacyHeaderRules;
using CompressingStream = CompressionStream;
using DecompressingStream = LengthLimitedStream;
using ChunkedDownloadStream = ChunkedFileStream;
using DownloadHandle = CancelToken;
using HashHelper = RetrievalTimes;
using ProxyUrlResolver = TorbeRo.ShortUrl.Api.ShortUrlHelper;
using EventRaiser = CancelToken;
using ByteRange = ChunkRange;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.Client.SmartHeaders;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Exceptions;
using TorbeRo.S3Client.Properties;
using TorbeRo.S3Client.S3;

public class S3FileItem : ArchiveObject, IStorageItem, IWebItem, IFileItem, FileInfoBase, IItemSink, IDownloadable
{
	private string bucketName;
	private string objectKey;
	/// <summary>
	/// Bucket item built by GetPermission only when no ancestor node is a bucket, then reused on
	/// later calls.
	/// </summary>
	private CloudFolder cachedBucket;
	/// <summary>
	/// Null means not yet loaded. LoadMetadata fills it, LoadExistence may fill it as a side
	/// effect, and ResetState and IsReadyForDownload set it back to null to force a reload.
	/// </summary>
	private Dictionary<string, string> metadata;
	private bool isPublic;
	/// <summary>
	/// Filled from the last constructor argument, which OnVersionsPage sets from the entry's
	/// delete-marker flag. IsFolder returns it for settings that are not WalrusSettings.
	/// </summary>
	internal bool isPlaceholder;
	/// <summary>
	/// When non-null, this item stands for one version: Delete, metadata requests, reads, copies
	/// and restores all pass it, and Path() returns it.
	/// </summary>
	private string versionId;
	/// <summary>
	/// One-based position among sibling versions, renumbered by SetVersions and AddVersion; Size()
	/// returns it.
	/// </summary>
	private int index;
	/// <summary>
	/// Takes precedence over the key and the short name in GetName, and Rename overwrites it.
	/// </summary>
	internal string displayName;
	/// <summary>
	/// Null until versions are listed or assigned; IsShared and IsFolder test it and GetChildren
	/// returns a copy. Access is guarded by lock(this).
	/// </summary>
	private List<CloudNode> versions;
	protected string etag;
	/// <summary>
	/// Map keys found by a chunk-transparent existence probe; LoadExistence only adds to it.
	/// </summary>
	private List<string> chunkMapKeys;
	/// <summary>
	/// Subscribers are added through Parent, which ignores a second handler with the same target,
	/// and removed through Owner. OnVersionsPage raises it with each page of versions.
	/// </summary>
	private event ItemChangedHandler itemsChanged;
	/// <summary>
	/// Customer-provided encryption key sent with metadata requests and direct reads. After each
	/// upload or copy it is replaced with the target key taken from the command.
	/// </summary>
	[Obsolete("Use GetSseCustomerKey instead!")]
	private SseCustomerKey sseCustomerKey;
	/// <summary>
	/// Tri-state flags: null means not probed yet, and true or false records what a listing or
	/// metadata request found.
	/// </summary>
	private bool? isChunked;
	private bool? chunkChecked;
	private bool? exists;
	private StorageClass storageClass;
	private S3Storage storage;
	/// <summary>
	/// When set and no display name exists, GetName returns the full key instead of the short name.
	/// </summary>
	private bool usesKeyAsName;
	/// <summary>
	/// Delay and time computed by IsReadyForDownload for an archived object, read back through
	/// GetRetrievalDelay and GetRetrievalTime.
	/// </summary>
	private int retrievalDelay;
	private DateTime retrievalTime;

	/// <summary>
	/// Refreshes cached fields from a listing entry. The class text goes through
	/// SetStorageClassName, so a missing or unrecognised name becomes STANDARD.
	/// </summary>
	public void UpdateFrom(ObjectEntry item)
	{
		fileSize = item.GetSize();
		SetStorageClassName(item.GetStorageClass());
		modifiedDate = item.GetLastModified();
		etag = item.GetETag();
	}

	internal bool? GetIsChunked()
	{
		return isChunked;
	}

	internal void SetIsChunked(bool? value)
	{
		isChunked = value;
	}

	internal bool? GetChunkChecked()
	{
		return chunkChecked;
	}

	internal void SetChunkChecked(bool? value)
	{
		chunkChecked = value;
	}

	internal bool? GetExists()
	{
		return exists;
	}

	internal void SetExists(bool? value)
	{
		exists = value;
	}

	/// <summary>
	/// Builds a new client on each call, passing the GetExternal value of the bucket found by
	/// GetPermission along with the storage.
	/// </summary>
	protected StorageClient CreateStorageClient(S3Storage storage)
	{
		return S3ClientFactory.CreateClient(storage, GetPermission().GetExternal());
	}

	/// <summary>
	/// Casts the ACL object that LoadAcl assigns to accessControl.
	/// </summary>
	private ObjectAcl GetObjectAcl()
	{
		return (ObjectAcl)accessControl;
	}

	public virtual StorageClass GetStorageClass()
	{
		return storageClass;
	}

	private void SetStorageClass(StorageClass value)
	{
		storageClass = value;
	}

	public S3Storage GetStorage()
	{
		return storage;
	}

	private void SetStorage(S3Storage value)
	{
		storage = value;
	}

	/// <summary>
	/// Maps three known class names to enum values. Null or any other text becomes STANDARD, so
	/// IsArchived never sees UNKNOWN from this path.
	/// </summary>
	internal void SetStorageClassName(string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text == StringTable.GetString1324())
			{
				SetStorageClass(StorageClass.STANDARD);
				return;
			}
			if (text == StringTable.GetString1254())
			{
				SetStorageClass(StorageClass.REDUCED_REDUNDANCY);
				return;
			}
			if (text == StringTable.GetString1325())
			{
				SetStorageClass(StorageClass.GLACIER);
				return;
			}
		}
		SetStorageClass(StorageClass.STANDARD);
	}

	public string GetBucketName()
	{
		return bucketName;
	}

	/// <summary>
	/// Full form used for version entries. OnVersionsPage passes the version id as requestId, the
	/// one-based position as itemId, IsLatest as isPublic and IsDeleteMarker as ignoreRestore.
	/// </summary>
	internal S3FileItem(S3Storage bucket, IParentItem parent, string container, string key, long size, DateTime lastModified, string title, string fileName, string requestId, int itemId, bool isPublic, bool ignoreRestore)
		: this(bucket, parent, container, key, size, lastModified, title)
	{
		displayName = fileName;
		versionId = requestId;
		this.isPublic = isPublic;
		index = itemId;
		isPlaceholder = ignoreRestore;
	}

	/// <summary>
	/// Delegates with a null title, so the etag stays null until UpdateFrom sets it.
	/// </summary>
	internal S3FileItem(S3Storage bucket, IParentItem parent, string container, string key, long size, DateTime lastModified)
		: this(bucket, parent, container, key, size, lastModified, (string)null)
	{
	}

	/// <summary>
	/// Guards propertyCache in GetProperties; the versions list is locked on the instance instead.
	/// </summary>
	private object syncRoot = new object();

	internal S3FileItem(S3Storage bucket, IParentItem parent, string container, string key, long size, DateTime lastModified, string title)
		: base(((StorageProviderBase)bucket).GetContext(), parent, size, lastModified)
	{
		// The short name is the last '/'-separated segment: "a/b/c.txt" gives "c.txt", while
		// "a/b/" gives an empty name.
		string[] array = key.Split(new char[]
		{
			'/'
		});
		name = array[array.Length - 1];
		bucketName = container;
		etag = title;
		objectKey = key;
		SetStorage(bucket);
	}

	public override ITextProvider GetTextProvider()
	{
		return ResourceTextProvider.Instance;
	}

	/// <summary>
	/// Returns DateTime.MinValue when the custom date header is missing or does not match the exact
	/// format; a parsed value is read as UTC. Each Headers access rebuilds the set from metadata
	/// and may trigger a metadata request.
	/// </summary>
	public override DateTime GetCustomModifyDate()
	{
		DateTime result = DateTime.MinValue;
		if (Headers.ContainsKey(CustomModifyDateHeaderName))
		{
			try
			{
				result = DateTime.ParseExact(Headers[CustomModifyDateHeaderName].Value, StringTable.GetString1326(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();
			}
			catch (Exception)
			{
			}
		}
		return result;
	}

	/// <summary>
	/// True once a versions list exists, whether it came from a listing, SetVersions or AddVersion.
	/// </summary>
	public bool IsShared()
	{
		return versions != null;
	}

	public bool UsesKeyAsName()
	{
		return usesKeyAsName;
	}

	public void SetUsesKeyAsName(bool value)
	{
		usesKeyAsName = value;
	}

	public override string GetETag()
	{
		if (etag != null)
		{
			// An etag containing this marker string is reported as null. Any other etag has its
			// surrounding quotes removed, so "\"abc\"" becomes "abc".
			if (etag.Contains(StringTable.GetString268()))
			{
				return null;
			}
			return etag.Trim(new char[]
			{
				'"'
			});
		}
		return null;
	}

	public override string GetName()
	{
		if (!String.IsNullOrEmpty(displayName))
		{
			return displayName;
		}
		if (UsesKeyAsName())
		{
			return objectKey;
		}
		return GetShortName();
	}

	public override string GetKey()
	{
		return objectKey;
	}

	/// <summary>
	/// Clears the existence, chunk and metadata caches and the versions list, so the next call
	/// probes the server again. chunkChecked is left unchanged.
	/// </summary>
	public override void ResetState()
	{
		SetIsChunked(null);
		SetExists(null);
		metadata = null;
		versions = null;
	}

	/// <summary>
	/// Drops only the version list; the existence and metadata caches stay.
	/// </summary>
	public void Refresh()
	{
		versions = null;
	}

	/// <summary>
	/// A version item is deleted directly, with no existence probe and no chunk cleanup.
	/// </summary>
	public override void Delete(CancelToken token)
	{
		StorageClient client = CreateStorageClient(GetStorage());
		if (versionId != null)
		{
			DeleteObject(client, token);
			return;
		}
		// Local cancel handle linked to the caller's token, so the chunk listing and deletion loop
		// stops when the command is cancelled.
		DownloadHandle handle = new DownloadHandle();
		if (token != null)
		{
			((CancelToken)token).AddCancelledHandler((sender, e) => handle.Cancel());
		}
		EnsureExistence();
		// Chunks are removed before the plain object. The flags are updated afterwards, so a later
		// CheckExists returns false without another request.
		if (GetIsChunked() == true)
		{
			DeleteChunks(client, handle);
			SetIsChunked(false);
		}
		if (GetExists() == true)
		{
			DeleteObject(client, token);
			SetExists(false);
		}
	}

	/// <summary>
	/// Lists every key under the object's chunk prefix and deletes them one by one. If cancelled
	/// midway it returns quietly, leaving the remaining chunks in place.
	/// </summary>
	private void DeleteChunks(StorageClient client, DownloadHandle handle)
	{
		if (handle.IsCancelled())
		{
			return;
		}
		LogFacade.DebugFormat4(StringTable.GetString1327(), bucketName, objectKey);
		ObjectListing listing = client.CollectObjects(bucketName, GetKey() + StringTable.GetString1328(), StringTable.GetString4(), null, null, handle);
		long count = 0L;
		foreach (ObjectEntry item in listing.Objects)
		{
			if (handle.IsCancelled())
			{
				return;
			}
			client.DeleteObjectKey(bucketName, item.GetKey());
			count++;
		}
		LogFacade.DebugFormat3(StringTable.GetString1329(), bucketName, objectKey, count);
	}

	/// <summary>
	/// With a version id it uses the raw delete, which carries the version, the MFA serial from
	/// S3Settings and a code. The code is prompted only when the bucket's versioning has MFA
	/// enabled and the token is a command. Without a version it deletes by key.
	/// </summary>
	private void DeleteObject(StorageClient client, CancelToken token)
	{
		string mfaCode = null;
		if (!String.IsNullOrEmpty(Path()))
		{
			BucketItem bucket = GetPermission() as BucketItem;
			if (bucket != null)
			{
				BucketVersioningInfo versioning = bucket.GetVersioningInfo();
				if (versioning.MfaEnabled && (object)token is CommandBase)
				{
					MfaPrompt prompt = new MfaPrompt();
					CloudNode.ResolveOverwrite((ICloudObject)(object)token, (UserResponseHandler)prompt);
					mfaCode = prompt.GetCode();
				}
			}
			string serialNumber = null;
			if (GetSettings() is S3Settings)
			{
				serialNumber = ((S3Settings)GetSettings()).MFASerialNumber;
			}
			client.DeleteObjectRaw(bucketName, objectKey, versionId, serialNumber, mfaCode);
			return;
		}
		client.DeleteObjectKey(bucketName, objectKey);
	}

	/// <summary>
	/// Probes only when both flags are unknown. If a listing already called SetChunked(true),
	/// exists stays null and CheckExists answers true without any request.
	/// </summary>
	private void EnsureExistence()
	{
		bool? flag = GetExists();
		if (!flag.HasValue)
		{
			if (!GetIsChunked().HasValue)
			{
				LoadExistence();
			}
		}
	}

	/// <summary>
	/// Counts the object as present when either the plain key or the chunk map exists.
	/// </summary>
	public override bool CheckExists()
	{
		EnsureExistence();
		if (GetExists() != true)
		{
			return GetIsChunked() == true;
		}
		return true;
	}

	private void LoadExistence()
	{
		// Chunk-transparent mode makes one listing with the key as prefix. An exact key match
		// marks the plain object, and a match on the map key marks it chunked. Other keys sharing
		// the prefix, such as "v.mp4.bak" for "v.mp4", match neither and are ignored.
		if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency)
		{
			StorageClient client = CreateStorageClient(GetStorage());
			ObjectListing listing = client.CollectObjects(bucketName, objectKey, StringTable.GetString4(), null, null, null);
			foreach (ObjectEntry item in listing.Objects)
			{
				if (objectKey == item.GetKey())
				{
					SetExists(true);
				}
				else if (ChunkManagerHelper.GetMapKey(GetKey()) == item.GetKey())
				{
					chunkMapKeys = chunkMapKeys ?? new List<string>();
					chunkMapKeys.Add(item.GetKey());
					SetIsChunked(true);
				}
			}
			// Flags still null after the listing mean nothing matched, so they become false.
			if (!GetExists().HasValue)
			{
				SetExists(false);
			}
			if (!GetIsChunked().HasValue)
			{
				SetIsChunked(false);
			}
		}
		else
		{
			CaseInsensitiveDictionary headers;
			// Without chunk transparency a metadata request decides existence. Its headers are
			// kept as metadata so LoadMetadata does not fetch them again, and chunking is recorded
			// as false.
			SetExists(CreateStorageClient(GetStorage()).TryGetObjectMetadata(bucketName, objectKey, versionId, out headers, GetSseCustomerKey()));
			metadata = headers;
			SetChunkChecked(false);
			SetIsChunked(false);
		}
	}

	/// <summary>
	/// Runs only while metadata is null. A plain object uses its own metadata, a chunk group uses
	/// the map object's metadata with the file size header overwritten by GetLength, and a missing
	/// object ends with an empty dictionary. On failure the error is logged and rethrown, and
	/// metadata stays null so the next call retries.
	/// </summary>
	private void LoadMetadata()
	{
		if (metadata == null)
		{
			try
			{
				EnsureExistence();
				if (GetExists() == true)
				{
					// The ?? reuses headers already stored by LoadExistence instead of issuing a
					// second request.
					metadata = metadata ?? CreateStorageClient(GetStorage()).GetObjectMetadata(bucketName, objectKey, versionId, GetSseCustomerKey());
				}
				else if (GetIsChunked() == true)
				{
					StorageClient client = CreateStorageClient(GetStorage());
					string mapKey = ChunkManagerHelper.GetMapKey(objectKey);
					new ChunkManagerHelper(client, client.ChunkSettings).LoadManifest(bucketName, mapKey, null);
					metadata = metadata ?? CreateStorageClient(GetStorage()).GetObjectMetadata(bucketName, mapKey, null, GetSseCustomerKey());
					metadata[HeaderKeys.FileSizeHeader] = Convert.ToString(GetLength());
				}
				else
				{
					metadata = null;
				}
			}
			catch (Exception ex)
			{
				LogFacade.Warn2(String.Format(StringTable.GetString1330(), bucketName, objectKey), ex);
				throw;
			}
			if (metadata == null)
			{
				metadata = new Dictionary<string, string>();
			}
		}
	}

	/// <summary>
	/// Casts the owning bucket to BucketItem. Returns null when the bucket has no container
	/// settings, when the distribution DNS name is empty, or when distribution download is
	/// disabled. Otherwise it copies the HTTPS, private-content and key settings.
	/// </summary>
	public DistributionCopySettings GetDistributionSettings()
	{
		DistributionCopySettings distributionCopySettings = null;
		BucketItem bucket = (BucketItem)GetPermission();
		S3ContainerSettings containerSettings = (S3ContainerSettings)bucket.GetSettings().GetContainerSettings(bucket.GetName());
		if (containerSettings == null)
		{
			return null;
		}
		string text = null;
		bool useHttps = true;
		if (!String.IsNullOrEmpty(containerSettings.DistributionDnsName) && containerSettings.DistibutionDownloadEnabled)
		{
			text = containerSettings.DistributionDnsName;
			useHttps = containerSettings.DistributionUseHttps;
		}
		if (text != null)
		{
			distributionCopySettings = new DistributionCopySettings();
			distributionCopySettings.DistributionDnsName = text;
			distributionCopySettings.UseHttps = useHttps;
			distributionCopySettings.UsePrivateContent = containerSettings.DistributionIsPrivate;
			distributionCopySettings.PrivateKeyFile = containerSettings.DistributionPolicyFileName;
			distributionCopySettings.PrivateKeyId = containerSettings.DitributionKeyPairId;
		}
		return distributionCopySettings;
	}

	/// <summary>
	/// Returns null for public content, which OpenObjectStream treats as the unsigned distribution
	/// path.
	/// </summary>
	private PolicySettings CreatePolicy(DistributionCopySettings cs)
	{
		if (!cs.UsePrivateContent)
		{
			return null;
		}
		return new PolicySettings(true)
		{
			PrivateKey = cs.PrivateKeyFile,
			KeyPairId = cs.PrivateKeyId
		};
	}

	public virtual Stream OpenRead(long position, long length, CancelToken state)
	{
		ByteRange range;
		// Position -1, or position 0 with length -1, means the whole object and needs no range.
		// For example (0, -1) reads everything, while (100, 50) builds a range.
		if (position == -1L || (position == 0L && length == -1L))
		{
			range = null;
		}
		else
		{
			range = ByteRange.Create(position, length);
		}
		EnsureExistence();
		// A plain object wins over a chunk group when both exist.
		if (GetExists() == true)
		{
			return OpenObjectStream(range, false, state);
		}
		// The chunk stream gets the raw position and length rather than the range, and reads the
		// pieces listed in the manifest stored under the map key.
		if (GetIsChunked() == true)
		{
			EventRaiser raiser = null;
			if (state != null)
			{
				raiser = new EventRaiser();
				state.AddCancelledHandler((sender, e) => raiser.Cancel());
			}
			StorageClient client = CreateStorageClient(GetStorage());
			string mapKey = ChunkManagerHelper.GetMapKey(objectKey);
			ChunkManifest chunkManifest = new ChunkManagerHelper(client, client.ChunkSettings).LoadManifest(bucketName, mapKey, raiser);
			return new ChunkedDownloadStream(client, bucketName, objectKey, chunkManifest, raiser, position, length);
		}
		throw new FileNotFoundException(String.Format(StringTable.GetString1331(), GetKey()));
	}

	public override Stream OpenReadStream(CancelToken state)
	{
		return OpenObjectStream(null, false, state);
	}

	public override Stream OpenDecodedStream(CancelToken state)
	{
		return OpenObjectStream(null, true, state);
	}

	/// <summary>
	/// An invalid-object-state error is rethrown for raw reads. For decoded reads it becomes
	/// PreparingRequiredException, and a class still at its default value is marked GLACIER so
	/// IsArchived reports it.
	/// </summary>
	private Stream OpenObjectStream(ByteRange range, bool requirePreparing, CancelToken state)
	{
		try
		{
			return OpenObjectStream(range, state);
		}
		catch (InvalidObjectStateException ex)
		{
			if (!requirePreparing)
			{
				throw;
			}
			LogFacade.Warn2(ex.Message, ex);
			if (GetStorageClass() == default(StorageClass))
			{
				SetStorageClass(StorageClass.GLACIER);
			}
			throw new PreparingRequiredException();
		}
	}

	private Stream OpenObjectStream(ByteRange range, CancelToken state)
	{
		StorageClient client = CreateStorageClient(GetStorage());
		// Ranged reads, and reads with decompression and decryption turned off, return the raw
		// bytes directly from the bucket and skip distributions.
		if (range != null || ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
		{
			return client.OpenObjectRange(bucketName, objectKey, range, state);
		}
		IDictionary<string, RuleResult> distributions = ((BucketItem)GetPermission()).GetDistributions();
		// A distribution is tried only when the bucket has one and GetDistributionSettings returns
		// settings. Private content is fetched through a signed URL valid for 10 minutes from the
		// local clock.
		if ((distributions != null && distributions.Count > 0) || ((BucketItem)GetPermission()).HasStreamingDistribution())
		{
			DistributionCopySettings distributionCopySettings = GetDistributionSettings();
			if (distributionCopySettings != null)
			{
				CloudFrontApi api = S3ClientFactory.CreateSigner(GetSettings());
				PolicySettings ps = CreatePolicy(distributionCopySettings);
				if (ps == null)
				{
					return new DecompressingStream(api.OpenDownloadStream(distributionCopySettings.ToRootUri(), objectKey, state), fileSize);
				}
				UrlType urlType = distributionCopySettings.UseHttps ? UrlType.Security : UrlType.Normal;
				string text = client.GetSignedUrl(distributionCopySettings.DistributionDnsName, objectKey, DateTime.Now.AddMinutes(10.0), ps, urlType);
				return new DecompressingStream(api.OpenUrlStream(text, state), fileSize);
			}
		}
		// Direct GET carrying the version, the customer key and the configured decryption
		// password, wrapped with the stored length.
		return new DecompressingStream(client.GetObjectStreamRange(bucketName, objectKey, versionId, GetSseCustomerKey(), range, false, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, state), GetStoredLength());
	}

	/// <summary>
	/// Copies only non-system headers. The dictionary is case-insensitive, so a later header with
	/// the same name overwrites an earlier one.
	/// </summary>
	private void CopyCustomHeaders(CaseInsensitiveDictionary customHeaders, HeaderSet hc)
	{
		foreach (KeyValuePair<string, HttpFileHeader> keyValuePair in hc)
		{
			if (!keyValuePair.Value.System)
			{
				customHeaders[keyValuePair.Value.Name] = keyValuePair.Value.Value;
			}
		}
	}

	/// <summary>
	/// Returns null unless the token is a command.
	/// </summary>
	protected ObjectInfoBase GetUploadInfo(ICloudObject settings)
	{
		CommandBase command = (object)settings as CommandBase;
		if (command == null)
		{
			return null;
		}
		return CopyPermissionHelper.GetTransferInfo((ICloudObject)command);
	}

	/// <summary>
	/// Order of steps: the OnBeforeUpload hook, the size check, then headers and routing. With
	/// chunks enabled and supported, multipart is used when the settings allow it, otherwise
	/// separate chunk objects; without chunks a single PUT is used.
	/// </summary>
	public void Upload(Stream sourceStream, long length, CancelToken token, CommandObserver link)
	{
		OnBeforeUpload();
		CheckSizeLimit(length);
		CreateStorageClient(GetStorage());
		CaseInsensitiveDictionary customHeaders = null;
		if (token != null && ((CommandBase)(object)token).GetHeaders() != null)
		{
			// The command's custom headers are added to the link, and the local dictionary is then
			// reset. The storage class and encryption headers below therefore start from an empty
			// set.
			customHeaders = new CaseInsensitiveDictionary(false);
			CopyCustomHeaders(customHeaders, ((CommandBase)(object)token).GetHeaders());
			base.AddHeaders(customHeaders, link);
			customHeaders = null;
		}
		base.ApplyDefaultHeaders(link);
		ApplyStorageClass(bucketName, ref customHeaders, token);
		// Encryption and compression come from the command when a token is given, otherwise from
		// the global options.
		EncryptionSettings encryptionSettings = (token == null) ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings : ((CommandBase)(object)token).GetEncryptionSettings();
		bool useCompression = (token == null) ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression : ((CommandBase)(object)token).GetUseCompression();
		if (GetSettings() is S3Settings)
		{
			ObjectInfoBase info = GetUploadInfo((object)token as ICloudObject);
			// The AES256 server-side encryption header is added only for S3Settings, when
			// server-side encryption is requested or the command's transfer info has it enabled.
			if ((encryptionSettings != null && encryptionSettings.UseServerSideEncryption) || (info != null && info.enabled == true))
			{
				customHeaders = customHeaders ?? new CaseInsensitiveDictionary(false);
				customHeaders[S3Constants.SignatureHeaders.SigningHeader16] = ServerSideEncryption.AES256.ToString();
			}
		}
		link.SetCustomHeaders(customHeaders);
		if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks && GetSettings().IsChunksSupported())
		{
			if (!GetSettings().IsMultipartSupported)
			{
				UploadChunked(sourceStream, length, token, encryptionSettings, useCompression, link);
				return;
			}
			UploadMultipart(sourceStream, length, token, encryptionSettings, useCompression, link);
			return;
		}
		UploadSingle(sourceStream, length, token, encryptionSettings, useCompression, link);
	}

	protected override void UploadFrom(Stream stream, long length, CancelToken token, CommandObserver observer)
	{
		Upload(stream, length, token, observer);
	}

	/// <summary>005's header form: the headers are saved with the tracker as the token.</summary>
	void IWebItem.SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
	{
		SaveHeaders(headers, sync);
	}

	/// <summary>
	/// The default limit is 5368709120 bytes (5 GiB). With chunks enabled it is 5497558138880 bytes
	/// (5 TiB) for IBMBluemix and unlimited otherwise. The exception reports the limit in GiB, so 5
	/// GiB gives 5 and 5 TiB gives 5120.
	/// </summary>
	private void CheckSizeLimit(long length)
	{
		long num = 5368709120L;
		if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks)
		{
			if (GetSettings().CloudType == CloudType.IBMBluemix)
			{
				num = 5497558138880L;
			}
			else
			{
				num = Int64.MaxValue;
			}
		}
		if (length > num)
		{
			throw new FileSizeExceedLimitException(num / 1024L / 1024L / 1024L);
		}
	}

	public override CloudNode CopyTo(IParentItem destFolder, string newName, CancelToken token)
	{
		CloudNode result = null;
		// A server-side copy is tried only into a CloudFolder whose settings have the same type as
		// this item's and when fast mode is on; every other case uses the base copy.
		if (destFolder is CloudFolder && ((CloudNode)destFolder).GetSettings().GetType() == GetSettings().GetType())
		{
			string text = newName ?? GetName();
			S3FileItem destFile = (S3FileItem)destFolder.CreateChild(text);
			if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.UseFastMode())
			{
				CommandBase command = (CommandBase)(object)token;
				// The overwrite question is put to the user only when the command is not
				// unattended. An answer of No or AllNo, whether given now or earlier, skips the
				// copy and returns null.
				if (command.GetOverwriteQuestion() != null && destFile.CheckExists())
				{
					if (!token.IsUnattended())
					{
						CloudNode.ResolveOverwrite((ICloudObject)(object)token, command.GetOverwriteQuestion());
					}
					if (UserResponse.No == command.GetOverwriteQuestion().GetResponse() || UserResponse.AllNo == command.GetOverwriteQuestion().GetResponse())
					{
						return null;
					}
				}
				CaseInsensitiveDictionary headers = null;
				if (command.GetHeaders() != null)
				{
					headers = new CaseInsensitiveDictionary(false);
					CopyCustomHeaders(headers, command.GetHeaders());
				}
				StorageClient destClient = S3ClientFactory.CreateClient((S3Storage)((CloudNode)destFolder).GetAccount(), true);
				HandleDateModifyHeader(ref headers, GetModifiedDate());
				ApplyStorageClass(((CloudFolder)destFolder).GetBucketName(), ref headers, token);
				// Same credentials on both sides copy directly. With different credentials a 403
				// leads to a temporary grant to the destination root's owner, a retry, and a
				// revoke in the finally block. A second 403 falls back to the base copy when that
				// option is on and is rethrown otherwise.
				if (((S3SettingsBase)GetSettings()).CompareS3Credential((S3SettingsBase)((CloudNode)destFolder).GetSettings()))
				{
					StorageClient sourceClient = S3ClientFactory.CreateClient(GetStorage());
					result = CopyObject(sourceClient, destClient, destFile, headers, token);
				}
				else
				{
					StorageClient sourceClient = S3ClientFactory.CreateClient(GetStorage());
					try
					{
						result = CopyObject(sourceClient, destClient, destFile, headers, token);
					}
					catch (Status403Exception)
					{
						LogFacade.WarnFormat2(StringTable.GetString1332(), new object[] { bucketName, objectKey, ((CloudFolder)destFolder).GetBucketName(), ((CloudNode)destFolder).GetKey() });
						try
						{
							TemporaryAclGrant grant = new TemporaryAclGrant(bucketName, objectKey, versionId, sourceClient, (ACLPrincipal)(object)((CloudNode)((CloudFolder)destFolder).GetRoot()).GetAcl().GetOwner());
							grant.Grant();
							try
							{
								LogFacade.InfoFormat2(StringTable.GetString1333(), new object[] { bucketName, objectKey, ((CloudFolder)destFolder).GetBucketName(), ((CloudNode)destFolder).GetKey() });
								result = CopyObject(sourceClient, destClient, destFile, headers, token);
							}
							finally
							{
								grant.Revoke();
							}
						}
						catch (Status403Exception)
						{
							LogFacade.WarnFormat2(StringTable.GetString1334(), new object[] { bucketName, objectKey, ((CloudFolder)destFolder).GetBucketName(), ((CloudNode)destFolder).GetKey() });
							if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.FallbackToDownloadUpload())
							{
								LogFacade.InfoFormat2(StringTable.GetString1335(), new object[] { bucketName, objectKey, ((CloudFolder)destFolder).GetBucketName(), ((CloudNode)destFolder).GetKey() });
								result = base.CopyTo(destFolder, newName, token);
							}
							else
							{
								throw;
							}
						}
					}
				}
			}
			else
			{
				result = base.CopyTo(destFolder, newName, token);
			}
		}
		else
		{
			result = base.CopyTo(destFolder, newName, token);
		}
		return result;
	}

	/// <summary>
	/// Objects up to 5 GiB (5368709120 bytes) use a single copy request and larger ones a multipart
	/// copy. A cancelled copy returns null, and a successful one adds the full length to the
	/// transfer counter.
	/// </summary>
	private CloudNode CopyObject(StorageClient source, StorageClient dest, S3FileItem destFile, CaseInsensitiveDictionary headers, CancelToken token)
	{
		if (AdvancedOptions.Instance.EncryptionSettings.UseServerSideEncryption && GetSettings() is S3Settings)
		{
			headers[S3Constants.SignatureHeaders.SigningHeader16] = ServerSideEncryption.AES256.ToString();
		}
		if (GetLength() <= 5368709120L)
		{
			CopySingle(source, dest, destFile, headers, token);
		}
		else
		{
			CopyMultipart(source, dest, destFile, headers, token);
		}
		if (token != null && ((CancelToken)token).IsCancelled())
		{
			return null;
		}
		TransferCounter counter = (object)token as TransferCounter;
		if (counter != null)
		{
			counter.AddTransferred(GetLength());
		}
		return destFile;
	}

	private void CopySingle(StorageClient source, StorageClient dest, S3FileItem destFile, CaseInsensitiveDictionary headers, CancelToken token)
	{
		SseCustomerKey sourceKey = CopyPermissionHelper.GetSourceAcl((object)token as ICloudObject);
		SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)token as ICloudObject);
		CommandBase command = (object)token as CommandBase;
		KeepHeadersType keepHeadersType;
		// The keep type comes from the command's headers unless it is the default value. Otherwise
		// the global KeepHeaders option picks KeepAllAddOnlyNew or ResetAllApplyNew.
		if (command == null || command.GetHeaders() == null || command.GetHeaders().GetKeepType() == default(KeepHeadersType))
		{
			keepHeadersType = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.KeepHeaders() ? KeepHeadersType.KeepAllAddOnlyNew : KeepHeadersType.ResetAllApplyNew;
		}
		else
		{
			keepHeadersType = command.GetHeaders().GetKeepType();
		}
		bool keepHeaders = keepHeadersType == KeepHeadersType.KeepAllOverwrite || keepHeadersType == KeepHeadersType.KeepAllAddOnlyNew;
		// A plain copy is used when copying a version, when headers are not kept, or when the
		// destination is new. Only an existing destination that keeps headers gets a
		// metadata-replacing copy with the standard headers and this object's modify-date header.
		if (versionId != null || !keepHeaders || !destFile.CheckExists())
		{
			dest.CopyObjectFrom(source, bucketName, objectKey, versionId, sourceKey, ((CloudFolder)destFile.GetParent()).GetBucketName(), destFile.GetKey(), targetKey, null, headers, token);
		}
		else
		{
			base.AddStandardHeaders(ref headers, true);
			CopyModifyDateHeader(ref headers, true);
			dest.CopyObjectReplacingMetadata(bucketName, objectKey, versionId, sourceKey, ((CloudFolder)destFile.GetParent()).GetBucketName(), destFile.GetKey(), targetKey, headers);
		}
		SetSseCustomerKey(targetKey);
	}

	/// <summary>
	/// Splits the length into parts computed by CalculateMultipartSize and copies them server-side,
	/// in parallel when that option is on. Progress is forwarded to the token. SaveHeaders also
	/// uses this with the same client on both sides and this item as the destination.
	/// </summary>
	private void CopyMultipart(StorageClient source, StorageClient dest, S3FileItem destFile, CaseInsensitiveDictionary headers, CancelToken token)
	{
		SseCustomerKey sourceKey = CopyPermissionHelper.GetSourceAcl((object)token as ICloudObject);
		SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)token as ICloudObject);
		long numberOfParts = S3Storage.CalculateMultipartSize(GetLength(), objectKey);
		bool allowParallelUpload = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseParallelUpload;
		ServerSideCopyUpload copyUpload = new ServerSideCopyUpload(destFile.GetBucketName(), destFile.GetKey(), targetKey, bucketName, objectKey, versionId, sourceKey, GetLength(), dest, headers, null, (ICloudObject)(object)token);
		ChunkSplitter context = new ChunkSplitter(this, GetLength(), numberOfParts);
		UploadRequest request = new UploadRequest(context, allowParallelUpload, true, copyUpload);
		request.AddProgressHandler((sender, e) =>
		{
			if (token != null)
			{
				((CancelToken)token).ReportProgress(e);
			}
		});
		request.Start(GetLength(), token);
		SetSseCustomerKey(targetKey);
	}

	protected void ApplyStorageClass(string destPath, ref CaseInsensitiveDictionary customHeaders, CancelToken token)
	{
		if (GetSettings() != null)
		{
			// The container's class is applied only when no class header is present yet, and an
			// unrecognised class setting throws.
			if (customHeaders == null || !customHeaders.ContainsKey(S3Constants.SignatureHeaders.SigningHeader14))
			{
				S3ContainerSettings containerSettings = GetSettings().GetContainerSettings(destPath) as S3ContainerSettings;
				if (containerSettings != null)
				{
					switch (containerSettings.StorageClass)
					{
					case StorageClassType.Standart:
						customHeaders = customHeaders ?? new CaseInsensitiveDictionary(false);
						customHeaders[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.STANDARD.ToString();
						break;
					case StorageClassType.RRS:
						customHeaders = customHeaders ?? new CaseInsensitiveDictionary(false);
						customHeaders[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.REDUCED_REDUNDANCY.ToString();
						break;
					case StorageClassType.Glacier:
						customHeaders = customHeaders ?? new CaseInsensitiveDictionary(false);
						customHeaders[S3Constants.SignatureHeaders.SigningHeader14] = StorageClass.GLACIER.ToString();
						break;
					default:
						throw new Exception(String.Format(StringTable.GetString440(), containerSettings.StorageClass));
					}
				}
			}
		}
		// A storage class in the command's transfer info is written last, so it overrides both the
		// container setting and any header already present.
		ObjectInfoBase info = GetUploadInfo((object)token as ICloudObject);
		if (info != null && info.storageClass.HasValue)
		{
			customHeaders = customHeaders ?? new CaseInsensitiveDictionary(false);
			customHeaders[S3Constants.SignatureHeaders.SigningHeader14] = info.storageClass.ToString();
		}
	}

	/// <summary>
	/// The default mode adds nothing. Error mode writes one date header and Fatal mode the other;
	/// any other mode only creates the dictionary.
	/// </summary>
	protected void SetLastModifiedHeader(ref CaseInsensitiveDictionary h, DateTime dt)
	{
		if (Settings2.GetSettings().GetModifiedDateMode() != default(DateHeaderMode))
		{
			h = h ?? new CaseInsensitiveDictionary(false);
			if (Settings2.GetSettings().GetModifiedDateMode() == DateHeaderMode.Error)
			{
				h[S3Constants.SignatureHeaders.SigningHeader29] = ByteFormatter.FormatDate(dt);
				return;
			}
			if (Settings2.GetSettings().GetModifiedDateMode() == DateHeaderMode.Fatal)
			{
				h[S3Constants.SignatureHeaders.SigningHeader28] = ByteFormatter.FormatDate(dt);
			}
		}
	}

	/// <summary>
	/// When copying from this object, the value of the first header is preferred over the second.
	/// It is written under the first name and the second is removed; if neither exists, both are
	/// stripped from h. When not copying, both are stripped.
	/// </summary>
	private void CopyModifyDateHeader(ref CaseInsensitiveDictionary h, bool copyFromThis)
	{
		if (copyFromThis)
		{
			if (Headers != null)
			{
				bool flag = Headers.ContainsKey(S3Constants.SignatureHeaders.SigningHeader36);
				bool flag2 = Headers.ContainsKey(S3Constants.SignatureHeaders.SigningHeader35);
				string text = null;
				if (flag)
				{
					text = Headers[S3Constants.SignatureHeaders.SigningHeader36].Value;
				}
				else if (flag2)
				{
					text = Headers[S3Constants.SignatureHeaders.SigningHeader35].Value;
				}
				if (text != null)
				{
					h = h ?? new CaseInsensitiveDictionary(false);
					h[S3Constants.SignatureHeaders.SigningHeader36] = text;
					h.Remove(S3Constants.SignatureHeaders.SigningHeader35);
					return;
				}
				if (h != null)
				{
					h.Remove(S3Constants.SignatureHeaders.SigningHeader36);
					h.Remove(S3Constants.SignatureHeaders.SigningHeader35);
					return;
				}
			}
		}
		else if (h != null)
		{
			h.Remove(S3Constants.SignatureHeaders.SigningHeader36);
			h.Remove(S3Constants.SignatureHeaders.SigningHeader35);
		}
	}

	/// <summary>
	/// With no parent node, a folder is built from the key's parent path. The local key, name and
	/// display name are updated only after MoveTo returns.
	/// </summary>
	public override void Rename(string value, CancelToken token)
	{
		IParentItem parent = (IParentItem)GetParent();
		if (parent == null)
		{
			parent = new CloudFolder((S3Storage)GetAccount(), GetBucketName(), PathUtil.GetParentPath(GetKey()));
		}
		MoveTo(parent, value, token);
		objectKey = PathUtil.GetParentPath(objectKey) + StringTable.GetString4() + value;
		name = value;
		displayName = value;
	}

	/// <summary>
	/// Builds the object ACL and, for each distribution with an origin, adds that origin identity's
	/// principal. Enabled distributions have the bucket settings applied first.
	/// </summary>
	protected override void LoadAcl()
	{
		CloudFolder bucket = GetPermission();
		accessControl = new ObjectAcl(GetStorage(), bucketName, objectKey, bucket.GetExternal());
		BucketItem bucketItem = GetPermission() as BucketItem;
		if (bucketItem != null)
		{
			if (bucketItem.HasDistributions())
			{
				foreach (RuleResult distribution in bucketItem.GetDistributions().Values)
				{
					if (((DistributionEntity)distribution).IsEnabled())
					{
						((DistributionEntity)distribution).ApplySettings(bucketItem.GetSettings());
					}
					if (distribution.HasOrigin)
					{
						AddDistributionPrincipal((IS3Account)distribution.GetSettings());
					}
				}
			}
			if (bucketItem.streamingDistribution != null && bucketItem.streamingDistribution.HasOrigin)
			{
				AddDistributionPrincipal((IS3Account)bucketItem.streamingDistribution.GetSettings());
			}
		}
	}

	/// <summary>
	/// Adds the origin access identity's canonical user once, comparing IDs without regard to case.
	/// Any error is logged and swallowed, so the ACL loads without that principal.
	/// </summary>
	private void AddDistributionPrincipal(IS3Account account)
	{
		try
		{
			OriginAccessIdentity identity = account.CreateClient((S3Settings)GetSettings());
			if (identity != null)
			{
				bool flag = true;
				foreach (CloudClientACE cloudClientACE in accessControl)
				{
					if (String.Compare(cloudClientACE.Principal.ID, identity.S3CanonicalUserId, true) == 0)
					{
						flag = false;
					}
				}
				if (flag)
				{
					accessControl.AddPrincipal(new ACLPrincipal(identity.S3CanonicalUserId, String.Format(StringTable.GetString1336(), identity.Id), false), false, false, false, false, false);
				}
			}
		}
		catch (Exception ex)
		{
			LogFacade.Warn2(StringTable.GetString1337(), ex);
		}
	}

	/// <summary>
	/// The first call builds the cache from metadata plus the owner name and ID, the bucket name
	/// and an empty entry. Later calls return the same cached dictionary.
	/// </summary>
	public override Dictionary<string, string> GetProperties()
	{
		lock (syncRoot)
		{
			if (propertyCache == null)
			{
				propertyCache = new Dictionary<string, string>(GetMetadata());
				if (base.GetAcl() == null)
				{
					return null;
				}
				propertyCache.Add(StringTable.GetString1338(), GetObjectAcl().GetOwnerPrincipal().Name);
				propertyCache.Add(StringTable.GetString1339(), GetObjectAcl().GetOwnerPrincipal().ID);
				propertyCache.Add(StringTable.GetString788(), bucketName);
				propertyCache.Add(StringTable.GetString1340(), Resources.strEmpty);
			}
		}
		return propertyCache;
	}

	public override bool CanHaveChildren()
	{
		return false;
	}

	public override string ToString()
	{
		return GetKey();
	}

	public string GetUrl(UrlType urlType, string httpMethod, DateTime? expiresDateTime)
	{
		return GetSignedUrl(urlType, httpMethod, expiresDateTime, null);
	}

	public string GetUrl(UrlType urlType, string httpMethod, DateTime? expiresDateTime, bool withTorrent, bool tcp)
	{
		return GetUrl2(urlType, httpMethod, expiresDateTime, withTorrent, tcp, null);
	}

	public string GetSignedUrl(UrlType urlType, string httpMethod, DateTime? expiresDateTime, PolicySettings ps)
	{
		return GetUrl2(urlType, httpMethod, expiresDateTime, false, false, ps);
	}

	public string GetUrl2(UrlType urlType, string httpMethod, DateTime? expiresDateTime, bool withTorrent, bool tcp, PolicySettings ps)
	{
		// A plain URL for an item of File object type is presigned with a null expiry, so the
		// expiry argument applies only to other object types.
		if (!withTorrent && !tcp)
		{
			if (ObjectType.File == base.GetObjectType())
			{
				return S3ClientFactory.GetPresignedUrl(GetStorage(), bucketName, objectKey, httpMethod, urlType, null, ps, null);
			}
			return S3ClientFactory.GetPresignedUrl(GetStorage(), bucketName, objectKey, httpMethod, urlType, expiresDateTime, ps, null);
		}
		if (withTorrent)
		{
			// The torrent form is the presigned URL with a fixed suffix appended.
			return S3ClientFactory.GetPresignedUrl(GetStorage(), bucketName, objectKey, httpMethod, urlType, null, ps, null) + StringTable.GetString1341();
		}
		if (tcp)
		{
			// The tcp form shortens the presigned URL through the default proxy. For a Security
			// URL that starts with the checked prefix, a fixed string is inserted after the first
			// four characters.
			ProxyUrlResolver resolver = new ProxyUrlResolver(WebRequest.DefaultWebProxy as WebProxy);
			string text = S3ClientFactory.GetPresignedUrl(GetStorage(), bucketName, objectKey, httpMethod, urlType, expiresDateTime, ps, null);
			text = resolver.GetShortUrl(text, ProxyUrlResolver.ShortenUrlSite.ChilpIt);
			if (UrlType.Security == urlType && text.StartsWith(StringTable.GetString37()))
			{
				text = text.Insert(4, StringTable.GetString1342());
			}
			return text;
		}
		return String.Empty;
	}

	/// <summary>
	/// Walks up the parents to the first Bucket or ExternalBucket node. If no ancestor is a bucket,
	/// the cached BucketItem is used. A bucket whose name is in SharedToMe has its type changed to
	/// ExternalBucket in place.
	/// </summary>
	public CloudFolder GetPermission()
	{
		CloudNode item = this;
		while (item != null && item.GetObjectType() != ObjectType.Bucket && item.GetObjectType() != ObjectType.ExternalBucket)
		{
			item = item.GetParent();
		}
		if (item == null)
		{
			if (cachedBucket == null)
			{
				cachedBucket = new BucketItem((S3Storage)GetAccount(), bucketName);
			}
			item = cachedBucket;
		}
		if (GetSettings() is S3SettingsBase && ((S3SettingsBase)GetSettings()).SharedToMe.Contains(item.GetName()))
		{
			item.SetObjectType(ObjectType.ExternalBucket);
		}
		return item as CloudFolder;
	}

	private static HeaderSet ToHeaderCollection(Dictionary<string, string> customHeaders)
	{
		HeaderSet hc = new HeaderSet();
		foreach (KeyValuePair<string, string> keyValuePair in customHeaders)
		{
			HttpHeaderRegistry headerRegistry = ClientEnvironment.Instance().GetGlobalOptions().HttpHeaders;
			// A header counts as system when the registry says so, except that any name starting
			// with the checked prefix is always treated as custom.
			bool isSystem = headerRegistry.IsSystemHeader(keyValuePair.Key) && !keyValuePair.Key.StartsWith(S3Constants.SignatureHeaders.SigningHeader06);
			HttpFileHeader value = new HttpFileHeader(keyValuePair.Key, keyValuePair.Value, isSystem);
			hc.Add(value.Name, value);
		}
		return hc;
	}

	/// <summary>
	/// Returns the cached dictionary itself, so callers that change it change the cache.
	/// </summary>
	public Dictionary<string, string> GetMetadata()
	{
		LoadMetadata();
		return metadata;
	}

	public override HeaderSet Headers
	{
		get
		{
			// A new HeaderSet is built on every access, so editing the returned set leaves
			// metadata untouched until SaveHeaders runs.
			return ToHeaderCollection(GetMetadata());
		}
	}

	/// <summary>
	/// Writes headers by copying the object onto itself with replaced metadata. The current custom
	/// headers are removed from the link first, then the new non-system headers are added along
	/// with the server-side encryption header even though that one is a system header. Defaults,
	/// storage class, content type and a canned ACL follow.
	/// </summary>
	public void SaveHeaders(HeaderSet headers, CancelToken token)
	{
		StorageClient client = CreateStorageClient(GetStorage());
		CaseInsensitiveDictionary values;
		CommandObserver link = new CommandObserver(this);
		values = new CaseInsensitiveDictionary(false);
		foreach (KeyValuePair<string, HttpFileHeader> keyValuePair in Headers)
		{
			if (!keyValuePair.Value.System)
			{
				values[keyValuePair.Key] = keyValuePair.Value.Value;
			}
		}
		base.RemoveHeaders(values, link);
		values = new CaseInsensitiveDictionary(false);
		foreach (KeyValuePair<string, HttpFileHeader> keyValuePair2 in headers)
		{
			if (!keyValuePair2.Value.System || String.Equals(keyValuePair2.Key, S3Constants.SignatureHeaders.SigningHeader16, StringComparison.OrdinalIgnoreCase))
			{
				values[keyValuePair2.Key] = keyValuePair2.Value.Value;
			}
		}
		base.AddHeaders(values, link);
		base.ApplyDefaultHeaders(link);
		values = new CaseInsensitiveDictionary(false);
		values.AddHeader(S3Constants.SignatureHeaders.SigningHeader14, GetStorageClass().ToString());
		values.AddHeader(HeaderNames.HeaderKey18, MimeLookup.FindContentType(objectKey));
		AclPermission permission = AclPermission.Private;
		if (GetSettings().IsAclSupported)
		{
			// A canned ACL header is sent only when the access list maps to a non-default
			// permission.
			permission = ObjectAcl.GetPermissionFor(((ObjectAcl)base.GetAcl()).GetAccessList(), null);
			if (permission != default(AclPermission))
			{
				values[S3Constants.SignatureHeaders.SigningHeader03] = CannedAclMapper.GetCannedAclText(permission);
			}
		}
		link.SetCustomHeaders(values);
		CaseInsensitiveDictionary requestHeaders = link.ToRequestHeaders();
		// Up to 5 GiB uses one copy request; larger objects go through CopyMultipart onto
		// themselves.
		if (GetLength() <= 5368709120L)
		{
			SseCustomerKey sourceKey = CopyPermissionHelper.GetSourceAcl((object)token as ICloudObject);
			SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)token as ICloudObject);
			client.CopyObjectReplacingMetadata(bucketName, objectKey, versionId, sourceKey, bucketName, objectKey, targetKey, requestHeaders);
			SetSseCustomerKey(targetKey);
		}
		else
		{
			CopyMultipart(client, client, this, requestHeaders, token);
		}
		// When no canned ACL was mapped, the full access list is written back after the copy.
		if (GetSettings().IsAclSupported && permission == default(AclPermission))
		{
			client.SetObjectAcl(bucketName, objectKey, null, ((ObjectAcl)base.GetAcl()).GetAccessList());
		}
	}

	/// <summary>
	/// Passes CustomModifyDateHeaderName, the header that GetCustomModifyDate and GetModifiedDate
	/// read.
	/// </summary>
	public void HandleDateModifyHeader(ref CaseInsensitiveDictionary h, DateTime responsesDate)
	{
		PathHelper.A(ref h, responsesDate, CustomModifyDateHeaderName);
	}

	public string CustomModifyDateHeaderName
	{
		get
		{
			return S3Constants.SignatureHeaders.SigningHeader34;
		}
	}

	/// <summary>
	/// The default value removes the encryption header. Any other value is saved only when it
	/// differs from the stored one. After saving, the cached metadata is patched to match, so no
	/// reload is needed.
	/// </summary>
	public void SetServerSideEncryption(ServerSideEncryption sse, CancelToken token)
	{
		HeaderSet hc = Headers;
		if (sse == default(ServerSideEncryption))
		{
			hc.Remove(S3Constants.SignatureHeaders.SigningHeader16);
			SaveHeaders(hc, token);
			if (metadata != null)
			{
				metadata.Remove(S3Constants.SignatureHeaders.SigningHeader16);
			}
		}
		else
		{
			HttpFileHeader httpFileHeader = new HttpFileHeader(S3Constants.SignatureHeaders.SigningHeader16, sse.ToString(), false);
			if (hc.ContainsKey(S3Constants.SignatureHeaders.SigningHeader16) && hc[S3Constants.SignatureHeaders.SigningHeader16].Value == httpFileHeader.Value)
			{
				return;
			}
			hc[S3Constants.SignatureHeaders.SigningHeader16] = httpFileHeader;
			SaveHeaders(hc, token);
			if (metadata != null)
			{
				metadata[S3Constants.SignatureHeaders.SigningHeader16] = httpFileHeader.Value;
			}
		}
	}

	/// <summary>
	/// Copies the current headers with their keep type and sets the class header. The local class
	/// changes only after SaveHeaders returns, so a failed save leaves it as it was.
	/// </summary>
	public void ChangeStorageClass(StorageClass newStorageClass, CancelToken token)
	{
		HttpFileHeader httpFileHeader = new HttpFileHeader(S3Constants.SignatureHeaders.SigningHeader14, newStorageClass.ToString(), false);
		HeaderSet hc = new HeaderSet(Headers, Headers.KeepType);
		hc[S3Constants.SignatureHeaders.SigningHeader14] = httpFileHeader;
		SaveHeaders(hc, token);
		SetStorageClass(newStorageClass);
	}

	/// <summary>
	/// The custom header is parsed with DateTime.Parse under the current culture, unlike the exact
	/// invariant parse in GetCustomModifyDate. A parse failure falls back to the base date.
	/// </summary>
	public override DateTime GetModifiedDate()
	{
		if (Headers.ContainsKey(CustomModifyDateHeaderName))
		{
			try
			{
				DateTime result = DateTime.Parse(Headers[CustomModifyDateHeaderName].Value);
				return result;
			}
			catch
			{
			}
		}
		return base.GetModifiedDate();
	}

	public override string GetFullPath()
	{
		return bucketName + StringTable.GetString4() + GetKey();
	}

	public string Path()
	{
		return versionId;
	}

	public int Size()
	{
		return index;
	}

	/// <summary>
	/// For WalrusSettings the item is a folder once versions are listed and none of them is marked
	/// public. For other settings the placeholder flag decides.
	/// </summary>
	public override bool IsFolder()
	{
		if (GetSettings() is WalrusSettings)
		{
			if (versions == null)
			{
				return false;
			}
			bool hasPublic = versions.Find(item => ((S3FileItem)item).IsPublic()) != null;
			return !hasPublic;
		}
		return isPlaceholder;
	}

	public bool IsPublic()
	{
		return isPublic;
	}

	/// <summary>
	/// A listed item returns a copy of its versions made under the lock. Otherwise it starts a
	/// version listing, whose pages arrive through OnVersionsPage and itemsChanged, and returns
	/// null.
	/// </summary>
	public CloudNode[] GetChildren(CancelToken state)
	{
		CloudNode[] result;
		if (versions != null)
		{
			lock (this)
			{
				result = versions.ToArray();
			}
		}
		else
		{
			StorageClient client = S3ClientFactory.CreateClient(GetStorage());
			client.ListAllObjectVersions(bucketName, objectKey, StringTable.GetString4(), new ItemFilterHandler(OnVersionsPage), null, state);
			return null;
		}
		return result;
	}

	/// <summary>
	/// Adds the handler unless a subscriber with the same target already exists. A second handler
	/// from the same object is therefore ignored even if it is a different method.
	/// </summary>
	public void Parent(ItemChangedHandler handler)
	{
		if (itemsChanged != null)
		{
			foreach (Delegate subscriber in itemsChanged.GetInvocationList())
			{
				if (subscriber.Target == handler.Target)
				{
					return;
				}
			}
		}
		itemsChanged += handler;
	}

	public void Owner(ItemChangedHandler handler)
	{
		itemsChanged -= handler;
	}

	/// <summary>
	/// True while any handler is subscribed; OnVersionsPage builds version items only in that case.
	/// </summary>
	public bool IsReadOnly()
	{
		return itemsChanged != null;
	}

	private bool OnVersionsPage(ReadOnlyList<string> prefixes, List<ObjectEntry> folders, List<ObjectEntry> objects, TransferOptions options, bool cancel)
	{
		// Sorts by key and then by last-modified time, oldest first. Two entries for "a.txt"
		// modified at t2 and then t1 end up as t1 with index 1 and t2 with index 2.
		objects.Sort((left, right) =>
		{
			if (left.GetKey() == right.GetKey())
			{
				return left.GetLastModified().CompareTo(right.GetLastModified());
			}
			return left.GetKey().CompareTo(right.GetKey());
		});
		if (IsReadOnly())
		{
			CloudNode[] items = new CloudNode[objects.Count];
			int position = 1;
			foreach (ObjectVersion entry in objects)
			{
				ObjectEntry item = (ObjectEntry)entry;
				string[] parts = item.GetKey().Split(new char[]
				{
					'/'
				});
				S3FileItem version = new S3FileItem(GetStorage(), (IParentItem)parentItem, bucketName, item.GetKey(), item.GetSize(), item.GetLastModified(), item.GetETag(), parts[parts.Length - 1], entry.VersionId, position, entry.IsLatest, entry.IsDeleteMarker);
				items[position - 1] = version;
				position++;
			}
			// The versions list is cleared and refilled with this page's items under the lock
			// before subscribers are told.
			lock (this)
			{
				if (versions == null)
				{
					versions = new List<CloudNode>();
				}
				else
				{
					versions.Clear();
				}
				versions.AddRange(items);
			}
			ItemsChangedArgs args = new ItemsChangedArgs(items, cancel, false);
			itemsChanged(this, args);
			// The page callback's result is whatever cancel state the subscribers leave in the
			// event arguments.
			return args.IsCancelled();
		}
		return cancel;
	}

	/// <summary>
	/// Only the first assignment takes effect, numbering the items 1 to n. Later calls are ignored
	/// while a list exists, and the caller's list is stored as is.
	/// </summary>
	internal void SetVersions(List<CloudNode> list)
	{
		lock (this)
		{
			if (versions == null)
			{
				versions = list;
				int num = 1;
				foreach (S3FileItem item in list)
				{
					item.index = num++;
				}
			}
		}
	}

	// The listing state CloudFolder keeps on its files: whether the object is chunked, whether its
	// chunk set is complete, and whether the file is hidden from listings.
	private bool isComplete;
	private bool isHidden;

	internal void SetChunked(bool value)
	{
		SetIsChunked(value);
	}

	internal bool? GetChunked()
	{
		return GetIsChunked();
	}

	internal void SetComplete(bool value)
	{
		isComplete = value;
	}

	internal void SetHidden(bool value)
	{
		isHidden = value;
	}

	internal bool IsHidden()
	{
		return isHidden;
	}

	/// <summary>
	/// True while the file is neither marked complete nor known to have its chunk map: a chunk
	/// group whose map has not been listed.
	/// </summary>
	internal bool IsIncomplete
	{
		get { return !isComplete && GetIsChunked() != true; }
	}

	/// <summary>The object's size in bytes.</summary>
	public long Length
	{
		get { return GetLength(); }
	}

	/// <summary>The object's key in its bucket.</summary>
	public string ObjectKey
	{
		get { return objectKey; }
	}

	/// <summary>Adds a version of this object (a chunk group overrides it to add a chunk).</summary>
	internal virtual void AddChild(S3FileItem child)
	{
		AddVersion(child);
	}

	/// <summary>
	/// The new item takes index 1 and every existing item shifts up by one, yet it is appended at
	/// the end. Adding A then B leaves the list as [A, B] with indexes 2 and 1.
	/// </summary>
	internal void AddVersion(S3FileItem fi)
	{
		lock (this)
		{
			if (versions == null)
			{
				versions = new List<CloudNode>();
			}
			fi.index = 1;
			foreach (CloudNode item in versions)
			{
				S3FileItem s3File = item as S3FileItem;
				if (s3File != null)
				{
					s3File.index++;
				}
			}
			versions.Add(fi);
		}
	}

	/// <summary>
	/// The template must contain the checked marker or an exception is thrown. The query is the
	/// part of the presigned URL after the method-plus-escaped-key path. With a policy and a path
	/// ending in the checked suffix, the query starts four characters earlier and the path loses
	/// its last five.
	/// </summary>
	public string ExpandUrl(string expandUrl, string httpMethod, DateTime? expiresDateTime, PolicySettings ps)
	{
		string fileKey = GetKey();
		string path = httpMethod + CloudFrontClient.EscapePath(fileKey);
		if (!expandUrl.Contains(StringTable.GetString1343()))
		{
			throw new Exception(StringTable.GetString1344());
		}
		string text = GetUrl2(UrlType.Normal, httpMethod, expiresDateTime, false, false, ps);
		string query;
		if (ps != null && path.EndsWith(StringTable.GetString1345()))
		{
			query = text.Substring(text.IndexOf(path) + path.Length - 4);
			path = path.Substring(0, path.Length - 5);
		}
		else
		{
			query = text.Substring(text.IndexOf(path) + path.Length);
		}
		path = path.TrimEnd(new char[]
		{
			'/'
		});
		// The query is substituted into the template as argument 0 after the EscapeBraces
		// replacements, and the path as argument 1.
		string escaped = EscapeBraces(query);
		return String.Format(expandUrl, escaped, path);
	}

	private static string EscapeBraces(string url)
	{
		// Three replacements applied in fixed order, each one working on the output of the
		// previous one.
		return url.Replace(StringTable.GetString30(), StringTable.GetString1346()).Replace(StringTable.GetString1174(), StringTable.GetString1347()).Replace(StringTable.GetString42(), StringTable.GetString1348());
	}

	protected SseCustomerKey GetSseCustomerKey()
	{
		return sseCustomerKey;
	}

	/// <summary>The customer key of the object (SetSseCustomerKey).</summary>
	public void SetEncryptionKey(SseCustomerKey value)
	{
		SetSseCustomerKey(value);
	}

	public void SetSource(SseCustomerKey value)
	{
		SetSseCustomerKey(value);
	}

	/// <summary>Changes the server-side encryption of the object (SetServerSideEncryption).</summary>
	public void ChangeEncryption(ServerSideEncryption sse, CancelToken token)
	{
		SetServerSideEncryption(sse, token);
	}

	/// <summary>Whether this item stands for one version of the object.</summary>
	public bool IsVersion()
	{
		return versionId != null;
	}

	/// <summary>Makes this item stand for one version of the object.</summary>
	public override void SetVersion(string value)
	{
		versionId = value;
	}

	public void SetSseCustomerKey(SseCustomerKey value)
	{
		sseCustomerKey = value;
	}

	/// <summary>
	/// Supplied settings are cloned only when they enable encryption; otherwise a fresh default
	/// settings object is used. Compression applies only to inputs over 22 bytes.
	/// </summary>
	protected void UploadSingle(Stream inputStream, long inputStreamSize, CancelToken state, EncryptionSettings encSettings, bool useCompression, CommandObserver link)
	{
		CopyPermissionHelper.GetSourceAcl((object)state as ICloudObject);
		SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)state as ICloudObject);
		StorageClient client = CreateStorageClient(GetStorage());
		EncryptionSettings encryptionSettings = (encSettings == null || !encSettings.UseEncryption) ? new EncryptionSettings() : encSettings.Clone();
		bool encrypt = EncryptionSettings.IsEncryptionUsed(encryptionSettings);
		if (useCompression && inputStreamSize > 22L)
		{
			// The temp buffer is 1.0005 times the input size, plus 100 bytes below 100000 bytes.
			// For example 50000 gives 50125 and 1000000 gives 1000500.
			double ratio = 1.0005;
			long bufferSize = Convert.ToInt64(ratio * inputStreamSize);
			if (inputStreamSize < 100000L)
			{
				bufferSize += 100L;
			}
			using (Stream tempStream = TempStreamFactory.Instance().CreateStream(bufferSize))
			{
				using (EncryptingStream encryptionPipeline = new EncryptingStream(tempStream, encryptionSettings.Algorithm, encryptionSettings.Key))
				{
					using (CompressingStream compressionPipeline = new CompressingStream(encryptionPipeline))
					{
						EventRaiser raiser = new EventRaiser();
						if (state != null)
						{
							state.AddCancelledHandler((sender, e) => raiser.Cancel());
						}
						// Data flows from the input through compression and then encryption into
						// the temp stream. Compression is completed before encryption is finished
						// so that its final bytes are encrypted too.
						ByteFormatter.CopyStream(inputStream, compressionPipeline, raiser, false);
						compressionPipeline.Complete();
						encryptionPipeline.Finish();
						// An encrypted upload records the IV, the original size and the stored
						// size in one header. An unencrypted compressed upload gets a compression
						// marker and the original size instead.
						if (encrypt)
						{
							ChunkInfoHeader chunkInfoHeader = new ChunkInfoHeader(S3Constants.SignatureHeaders.SigningHeader36, ChunkManifest.CreateHeaderString(useCompression, encryptionSettings, encryptionPipeline.GetIV(), inputStreamSize, tempStream.Length));
							link.AddHeader(chunkInfoHeader, Sources.FinalPreparation);
						}
						else
						{
							CompressionHeader compressionHeader = new CompressionHeader(StringTable.GetString204());
							link.AddHeader(compressionHeader, Sources.FinalPreparation);
							SizeHeader sizeHeader = new SizeHeader(S3Constants.SignatureHeaders.SigningHeader32, inputStreamSize);
							link.AddHeader(sizeHeader, Sources.FinalPreparation);
						}
						CaseInsensitiveDictionary headers = link.ToRequestHeaders();
						// The stream factory rewinds the temp stream each time it is asked, so
						// every read of the body starts at byte 0.
						client.PutObjectData(bucketName, objectKey, targetKey, headers, () =>
						{
							tempStream.Position = 0L;
							return tempStream;
						}, false, tempStream.Length, state);
						if ((object)state is ICloudObject)
						{
							((ICloudObject)(object)state).SetTransferredBytes(tempStream.Length);
						}
						// Progress is set to 100 only when the upload was not cancelled.
						if (state != null && !state.IsCancelled())
						{
							ProgressEventArgs progress = ProgressEventArgs.Create(100);
							state.ApplyRange(progress);
						}
					}
				}
			}
		}
		else if (encrypt)
		{
			// The encrypt-only path buffers the input in a temp stream 256 bytes larger than the
			// input.
			using (Stream tempStream = TempStreamFactory.Instance().CreateStream(inputStreamSize + 256L))
			{
				using (EncryptingStream encryptionPipeline = new EncryptingStream(tempStream, encryptionSettings.Algorithm, encryptionSettings.Key))
				{
					ByteFormatter.CopyStream(inputStream, encryptionPipeline, null, false);
					encryptionPipeline.Finish();
					ChunkInfoHeader chunkInfoHeader = new ChunkInfoHeader(S3Constants.SignatureHeaders.SigningHeader36, ChunkManifest.CreateHeaderString(useCompression, encryptionSettings, encryptionPipeline.GetIV(), inputStreamSize, tempStream.Length));
					link.AddHeader(chunkInfoHeader, Sources.FinalPreparation);
					CaseInsensitiveDictionary headers = link.ToRequestHeaders();
					client.PutObjectData(bucketName, objectKey, targetKey, headers, () =>
					{
						tempStream.Position = 0L;
						return tempStream;
					}, false, tempStream.Length, state);
				}
			}
		}
		else
		{
			CaseInsensitiveDictionary headers = link.ToRequestHeaders();
			// The unencoded path sends the caller's stream as is, and the factory returns it
			// without rewinding.
			client.PutObjectData(bucketName, objectKey, targetKey, headers, () => inputStream, false, inputStreamSize, state);
			if ((object)state is ICloudObject)
			{
				((ICloudObject)(object)state).SetTransferredBytes(inputStreamSize);
			}
		}
		SetSseCustomerKey(targetKey);
	}

	/// <summary>
	/// Starts at offset 0, used for uploads that are not resumed.
	/// </summary>
	protected bool UploadMultipart(Stream inputStream, long inputStreamSize, CancelToken state, EncryptionSettings encSettings, bool useCompression, CommandObserver link)
	{
		return UploadMultipart(inputStream, inputStreamSize, state, encSettings, useCompression, 0L, link);
	}

	protected bool UploadMultipart(Stream inputStream, long inputStreamSize, CancelToken state, EncryptionSettings encSettings, bool useCompression, long offset, CommandObserver link)
	{
		long numberOfParts = S3Storage.CalculateMultipartSize(inputStreamSize, objectKey);
		SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)state as ICloudObject);
		StorageClient client = CreateStorageClient(GetStorage());
		CaseInsensitiveDictionary headers = link.ToRequestHeaders();
		string uploadId = null;
		// An upload id from the token resumes an earlier multipart upload; with one, the token's
		// part map and the offset are handed to the splitter.
		if ((object)state is MetadataProvider)
		{
			uploadId = ((MetadataProvider)(object)state).GetUploadId();
		}
		MultipartUploadBase upload = new ObjectUploader(bucketName, objectKey, targetKey, inputStreamSize, client, headers, uploadId, (object)state as ICloudObject);
		upload.AddProgressChanged(new EventHandler<ProgressEventArgs3>(OnUploadProgress));
		// This flag is set only when the ETag option is on and the input is under 5 GiB.
		upload.IsComplete = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.FixETagAfterMultipartUpload && inputStreamSize < 5368709120L;
		StreamChunkSplitter splitter;
		if (String.IsNullOrEmpty(uploadId))
		{
			splitter = new StreamChunkSplitter(inputStream, inputStreamSize, numberOfParts, encSettings, useCompression);
		}
		else
		{
			byte[] partMap = null;
			if ((object)state is MetadataTarget)
			{
				partMap = ((MetadataTarget)(object)state).GetPartMap();
			}
			splitter = new StreamChunkSplitter(inputStream, inputStreamSize, numberOfParts, encSettings, useCompression, partMap, offset);
		}
		using (splitter)
		{
			bool allowParallelUpload = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseParallelUpload;
			UploadRequest request = new UploadRequest(splitter, allowParallelUpload, true, upload);
			request.AddProgressHandler((sender, e) =>
			{
				if (state != null)
				{
					state.ReportProgress(e);
				}
			});
			request.Start(inputStreamSize, state);
		}
		SetSseCustomerKey(targetKey);
		// Always returns true; failures arrive as exceptions.
		return true;
	}

	private void OnUploadProgress(object sender, ProgressEventArgs3 e)
	{
		// Forwards the uploader's progress to the base item's progress reporting.
		base.ReportProgress(e);
	}

	/// <summary>
	/// Empty hook that subclasses can override; Upload calls it before any check or request.
	/// </summary>
	protected virtual void OnBeforeUpload()
	{
	}

	/// <summary>
	/// Uploads fixed-size pieces as separate objects and rewrites a map after each one. The chunk
	/// size must be positive or the method throws. If cancelled, every key it recorded is deleted.
	/// </summary>
	private void UploadChunked(Stream inputStream, long inputStreamSize, CancelToken state, EncryptionSettings encSettings, bool useCompression, CommandObserver link)
	{
		CopyPermissionHelper.GetSourceAcl((object)state as ICloudObject);
		SseCustomerKey targetKey = CopyPermissionHelper.GetTargetAcl((object)state as ICloudObject);
		string fileKey = objectKey;
		long chunkSize = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSize;
		if (chunkSize <= 0L)
		{
			throw ClientLibException.Create(Resources.strFormatInvalidChunkSize, new object[] { chunkSize });
		}
		StorageClient client = CreateStorageClient(GetStorage());
		new ChunkManagerHelper(client, new ChunkSettings(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB));
		long uploadedBytes = 0L;
		ChunkManifest chunkManifest = new ChunkManifest();
		chunkManifest.Size = inputStreamSize;
		chunkManifest.Key = fileKey;
		if (useCompression)
		{
			chunkManifest.CompressionInfo = new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);
		}
		chunkManifest.EncryptionInfo = null;
		string chunkPrefix = ChunkManagerHelper.GetChunkPrefix(fileKey);
		string mapKey = ChunkManagerHelper.GetMapKey(fileKey);
		List<string> uploadedKeys = new List<string>();
		EventRaiser chunkRaiser = new EventRaiser();
		chunkRaiser.AddProgressHandler((sender, e) =>
		{
			if (state != null)
			{
				// Reported progress is the bytes of finished chunks plus the bytes of the current
				// chunk, out of the input size.
				long bytes = e.GetBytes();
				ProgressEventArgs progress = new ProgressEventArgs(uploadedBytes + bytes, inputStreamSize);
				state.ReportProgress(progress);
			}
		});
		EventHandler<ChunkReadyEventArgs> onChunkReady = (sender, e) =>
		{
			ChunkPayload payload = (ChunkPayload)(object)e.Payload;
			ChunkDescriptor descriptor = (ChunkDescriptor)payload;
			string chunkKey;
			// One object is written at the plain key when the first chunk is also the last and the
			// client allows single objects, compression is off, or encryption is used.
			bool singleObject = (client.Client.AllowsSingleObject() || !useCompression || EncryptionSettings.IsEncryptionUsed(encSettings)) && descriptor.GetIndex() == 1u && descriptor.IsLast();
			if (state != null)
			{
				state.AddCancelledHandler((s, a) => chunkRaiser.Cancel());
			}
			if (singleObject)
			{
				if (EncryptionSettings.IsEncryptionUsed(encSettings))
				{
					ChunkInfoHeader chunkInfoHeader = new ChunkInfoHeader(S3Constants.SignatureHeaders.SigningHeader36, ChunkManifest.CreateHeaderString(useCompression, encSettings, ((ChunkPlan)(object)((RestoreSourceBase)sender).GetPlan()).GetIV(), inputStreamSize, descriptor.GetLength()));
					link.AddHeader(chunkInfoHeader, Sources.FinalPreparation);
				}
				else if (useCompression)
				{
					CompressionHeader compressionHeader = new CompressionHeader(StringTable.GetString204());
					link.AddHeader(compressionHeader, Sources.FinalPreparation);
					SizeHeader sizeHeader = new SizeHeader(S3Constants.SignatureHeaders.SigningHeader32, inputStreamSize);
					link.AddHeader(sizeHeader, Sources.FinalPreparation);
				}
				chunkKey = fileKey;
				CaseInsensitiveDictionary headers = link.ToRequestHeaders();
				client.PutObjectData(bucketName, chunkKey, targetKey, headers, () => payload.GetStream(), false, descriptor.GetLength(), chunkRaiser);
			}
			else
			{
				// Before the first chunk, an empty marker object is written at the chunk prefix,
				// and the encryption info with the plan's IV is recorded in the manifest once.
				if (descriptor.GetIndex() == 1u)
				{
					client.PutObjectData(bucketName, chunkPrefix, null, null, null, true, 0L, chunkRaiser);
					uploadedKeys.Add(chunkPrefix);
					if (encSettings != null && encSettings.UseEncryption && chunkManifest.EncryptionInfo == null)
					{
						chunkManifest.EncryptionInfo = new ChunkEncryptionInfo(encSettings.Algorithm);
						chunkManifest.EncryptionInfo.KeySize = encSettings.Key.Length * 8;
						chunkManifest.EncryptionInfo.IV = ((ChunkPlan)(object)((RestoreSourceBase)sender).GetPlan()).GetIV();
					}
				}
				chunkKey = ChunkManagerHelper.GetChunkKey(fileKey, descriptor.GetIndex());
				CaseInsensitiveDictionary headers = link.ToRequestHeaders();
				client.PutObjectData(bucketName, chunkKey, targetKey, headers, () => payload.GetStream(), false, descriptor.GetLength(), chunkRaiser);
				if (!uploadedKeys.Contains(chunkKey))
				{
					// Chunk keys go to the front and the prefix and map keys to the end. Three
					// chunks give [c3, c2, c1, prefix, map], so cleanup deletes chunks before the
					// marker and the map.
					uploadedKeys.Insert(0, chunkKey);
				}
			}
			uploadedBytes += descriptor.GetLength();
			if ((object)state is ICloudObject)
			{
				((ICloudObject)(object)state).SetTransferredBytes(uploadedBytes);
			}
			if (!singleObject)
			{
				if (useCompression)
				{
					chunkManifest.CompressionInfo.CompressedSize += descriptor.GetLength();
				}
				// The map is rewritten after every chunk with the chunk count and a completed
				// flag. A stopped upload therefore leaves a map that is not marked complete.
				chunkManifest.AddNode(new ChunkNode(chunkKey, descriptor.GetLength()));
				chunkManifest.ChunkCount = descriptor.GetIndex();
				chunkManifest.Completed = descriptor.IsLast();
				EventRaiser mapRaiser = null;
				if (state != null)
				{
					mapRaiser = new EventRaiser();
					state.AddCancelledHandler((s, a) => mapRaiser.Cancel());
				}
				using (MemoryStream mapStream = chunkManifest.GetMapStream())
				{
					CaseInsensitiveDictionary mapHeaders = link.ToRequestHeaders();
					client.PutObjectData(bucketName, mapKey, targetKey, mapHeaders, () => mapStream, true, mapStream.Length, mapRaiser);
					if (!uploadedKeys.Contains(mapKey))
					{
						uploadedKeys.Add(mapKey);
					}
				}
				// The marker at the chunk prefix is removed once the last chunk is stored.
				if (descriptor.IsLast())
				{
					client.DeleteObjectKey(bucketName, chunkPrefix);
				}
			}
		};
		using (StreamChunkSplitter splitter = new StreamChunkSplitter(inputStream, inputStreamSize, chunkSize, encSettings, useCompression))
		{
			splitter.AddChunkReady(onChunkReady);
			bool completed = splitter.Run(state);
			// A splitter run that did not finish is only logged; no exception is raised here.
			if (!completed)
			{
				LogFacade.Error3(StringTable.GetString1349());
			}
		}
		if (state != null && !state.IsCancelled())
		{
			ProgressEventArgs progress = ProgressEventArgs.Create(100);
			state.ApplyRange(progress);
		}
		SetSseCustomerKey(targetKey);
		// On cancellation every recorded key is deleted. A failed delete is logged and the loop
		// continues.
		if (state != null && state.IsCancelled())
		{
			foreach (string uploadedKey in uploadedKeys)
			{
				try
				{
					client.DeleteObjectKey(bucketName, uploadedKey);
				}
				catch
				{
					LogFacade.DebugFormat5(StringTable.GetString1350(), uploadedKey);
				}
			}
		}
	}

	public override CommandExecutor GetCopyWorker()
	{
		return PermissionCopyWorker.GetInstance();
	}

	public override StorageProviderBase GetAccount()
	{
		return GetStorage();
	}

	/// <summary>
	/// STANDARD, REDUCED_REDUNDANCY and the default class are readable at once, and any class other
	/// than GLACIER throws. For GLACIER, metadata is reloaded and a present restore header sets the
	/// remaining time. Otherwise a restore is requested if the retrieval tracker allows it, or the
	/// tracker's delay is stored and logged.
	/// </summary>
	public bool IsReadyForDownload(CancelToken token)
	{
		if (GetStorageClass() == StorageClass.STANDARD || GetStorageClass() == StorageClass.REDUCED_REDUNDANCY)
		{
			return true;
		}
		if (GetStorageClass() == default(StorageClass))
		{
			return true;
		}
		if (GetStorageClass() != StorageClass.GLACIER)
		{
			throw new InvalidOperationException(StringTable.GetString1351() + GetStorageClass());
		}
		metadata = null;
		if (Headers.ContainsKey(S3Constants.SignatureHeaders.SigningHeader18))
		{
			string restoreValue = Headers[S3Constants.SignatureHeaders.SigningHeader18].Value;
			ExpiryInfo expiry = ExpiryInfo.Parse(restoreValue);
			DateTime restoredTime;
			SetRetrievalDelay(HashHelper.GetRemainingTime(DateTime.UtcNow, out restoredTime));
			SetRetrievalTime(restoredTime);
			// Returns the negation of the parsed restore value's NeverExpires flag.
			return !expiry.NeverExpires;
		}
		S3Settings s3Settings = (S3Settings)GetSettings();
		RetrievalTracker tracker = RetrievalTracker.ForS3Settings(s3Settings);
		RangeResult retrieval = tracker.RecordRetrieval(GetLength());
		if (retrieval.IsAllowed())
		{
			DateTime expectedTime;
			SetRetrievalDelay(HashHelper.GetExpectedTime(DateTime.UtcNow, out expectedTime));
			SetRetrievalTime(expectedTime);
			StorageClient client = S3ClientFactory.CreateClient(GetStorage());
			// Passes 1 and the object length to the restore request. The method still returns
			// false, so the caller waits for the restore to finish.
			client.RestoreObject(bucketName, objectKey, versionId, 1, GetLength(), null);
		}
		else
		{
			SetRetrievalDelay(retrieval.GetDelay());
			TimeSpan delay = TimeSpan.FromMilliseconds(GetRetrievalDelay());
			LogFacade.InfoFormat4(StringTable.GetString1352(), this, delay);
		}
		return false;
	}

	public int GetRetrievalDelay()
	{
		return retrievalDelay;
	}

	private void SetRetrievalDelay(int value)
	{
		retrievalDelay = value;
	}

	public DateTime GetRetrievalTime()
	{
		return retrievalTime;
	}

	private void SetRetrievalTime(DateTime value)
	{
		retrievalTime = value;
	}

	/// <summary>
	/// True for GLACIER and UNKNOWN; other classes, including the default, are not archived.
	/// </summary>
	public bool IsArchived()
	{
		return GetStorageClass() == StorageClass.GLACIER || GetStorageClass() == StorageClass.UNKNOWN;
	}

	public void MarkArchived()
	{
		SetStorageClass(StorageClass.GLACIER);
	}

	public virtual ObjectInfo GetObjectInfo()
	{
		return new ObjectInfoReader(this).GetObjectInfo();
	}
}
