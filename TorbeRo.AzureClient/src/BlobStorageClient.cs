/*
 * Wraps an AzureStorageClient REST client in blob, container and access-list operations. Nearly
 * every public method logs, sends one request through restClient and accepts only the status it
 * expects. Any other response is turned into an exception by ToException, logged and thrown, so
 * callers get either a result or an exception. Large uploads are split by
 * UploadBlobBlockWithPutBlocksList into blocks sent with UploadBufferStreamBlockId and then
 * committed with PutBlocksList, which has to come after every block. Listings page through
 * GetStorageBlobList in GetBlobListInternal by continuation marker. Principals seen in ownership
 * responses, listings and parsed access lists are gathered into one shared list, and the current
 * user is fetched once and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Azure.Exceptions;
using TorbeRo.AzureClient.Properties;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using ServiceNames = Localization.ServiceNames;
using CancellationToken = CancelToken;
using DecompressMode = TransferMode;
using ETagValue = ChunkRange;
using HeaderCollection = CaseInsensitiveDictionary;
using IBlobEntry = ObjectEntry;
using IStorageItem = ChunkEntry;
using ListOptions = TransferOptions;
using StorageResponse = ApiResponse;
using StorageStatus = HttpStatusInfo;
using XmlValueReader = CollectionHelper;

public class BlobStorageClient : IBlobStorage {
  /// <summary>
  /// Principals met so far, filled by FetchOwnership, GetBlobList and ParseAccessList.
  /// AddToAccessList skips entries already present, and no shown code removes any, so the list only
  /// grows.
  /// </summary>
  private readonly List<ACLPrincipal> accessList;
  private readonly AzureStorageClient restClient;
  /// <summary>
  /// Null until the CurrentUser getter first succeeds; after that it is reused without another
  /// request.
  /// </summary>
  private ACLPrincipal currentUser;
  private readonly RequestStyle requestStyle;
  private bool useSSL;
  private EncryptionSettings encryptionSettings;
  /// <summary>
  /// Gates GetAccessList and UpdateOwnership: while false they return null or do nothing, without
  /// sending a request.
  /// </summary>
  private bool useAccessControl;
  private bool checkMD5Sum;
  /// <summary>
  /// Size of each block when UploadBlobBlockWithPutBlocksList splits an upload.
  /// </summary>
  private long minFileSize;
  /// <summary>
  /// Upload length above which UploadBlobBlockWithPutBlocksList splits into blocks instead of
  /// sending one put.
  /// </summary>
  private long maxFileSize;

  #region Public
  public bool UseAccessControl { get { return useAccessControl; } }
  internal AzureStorageClient RestClient { get { return restClient; } }

  /// <summary>
  /// Orders listing entries by their keys; GetBlobListInternal sorts the accumulated results with
  /// it before each callback, so the callback sees keys in order.
  /// </summary>
  private static int CompareEntries(IBlobEntry t, IBlobEntry v) {
    return t.GetKey().CompareTo( v.GetKey() );
  }
  #endregion

  public EncryptionSettings EncryptionSettings {
    get { return encryptionSettings; }
    set { encryptionSettings = value; }
  }
  public bool CheckMD5Sum { get { return checkMD5Sum; } set { checkMD5Sum = value; } }
  public bool UseSsl { get { return useSSL; } set { useSSL = value; } }

  public long MinFileSize { get { return minFileSize; } set { minFileSize = value; } }
  public long MaxFileSize { get { return maxFileSize; } set { maxFileSize = value; } }

  /// <summary>
  /// Passes null encryption settings, which the main constructor replaces with a default
  /// EncryptionSettings instance.
  /// </summary>
  public BlobStorageClient(AzureStorageClient restClient, RequestStyle requestStyle, bool useSSL, bool checkMD5Sum) : this(restClient, requestStyle, null, useSSL, checkMD5Sum) {
  }
  public BlobStorageClient(AzureStorageClient restClient, RequestStyle requestStyle, EncryptionSettings encryptionSettings, bool useSSL, bool checkMD5Sum) {
    this.useSSL = useSSL;
    this.restClient = restClient;
    accessList = new List<ACLPrincipal>();
    this.requestStyle = requestStyle;

    CheckMD5Sum = checkMD5Sum;
    // 4194304 is 4 MiB and 67108864 is 64 MiB. A 100 MiB upload exceeds 64 MiB, so it goes as 25
    // blocks of 4 MiB; an upload of exactly 64 MiB is sent in one put.
    MinFileSize = 4194304L;
    MaxFileSize = 67108864L;

    // After construction the field is not null unless a caller later sets null through the
    // property.
    this.encryptionSettings = encryptionSettings ?? new EncryptionSettings();

    Logger.Debug( ServiceNames.ClientInit(), ServiceNames.ClientInitName(), restClient.UseHttps );
  }

  #region IBlobStorage Members
  /// <summary> Name of storage account </summary>
  public string AccountName { get { return restClient.AccountName; } }
  public bool UseHttps { get { return restClient.UseHttps; } }
  public TimeSpan ClockSkew { get { return restClient.ClockSkew; } }
  public bool IsValidContainerName(string key) { return restClient.IsValidContainerName(key); }
  public bool ContainerExists(string key) { return restClient.ContainerExists(key); }

  /// <summary>
  /// Returns true only for Ok and never returns false: Forbidden throws a Status403Exception built
  /// here, and every other status, NotFound included, throws through ToException.
  /// </summary>
  public bool CheckContainer(string key) {
    Logger.Info( ServiceNames.CheckContainer(), key );

    StorageResponse rr = restClient.GetContainerInfo(key);

    Logger.Info( ServiceNames.CheckContainerDone(), key, rr.Status.StatusCode );

    if (rr.Status.Equals(StorageStatus.Ok))
      return true;

    if (rr.Status.Equals(StorageStatus.Forbidden)) {
      Logger.Debug( ServiceNames.ContainerForbidden() + StorageStatus.Forbidden.Description );
      throw new Status403Exception(StorageStatus.Forbidden.Description);
    }

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToCheckContainer(), key), ex );
    throw ex;
  }
  /// <summary>
  /// The XML reader is disposed as soon as the ServiceProperties constructor returns, so everything
  /// is read from it inside that constructor.
  /// </summary>
  public ServiceProperties GetServiceProperties(Settings op) {
    Logger.Info( ServiceNames.GetServiceProperties() );
    StorageResponse rr = restClient.GetAccountInfo();
    Logger.Info( ServiceNames.GetServicePropertiesDone(), rr.Status.StatusCode );

    if (rr.Status.Equals(StorageStatus.Ok)) {
      using (XmlReader r = rr.GetXmlReader())
        return new ServiceProperties(r, op);
    }
    Exception ex = ToException(rr);
    Logger.Error( ServiceNames.UnableToGetServiceProperties(), ex );
    throw ex;
  }
  /// <summary>
  /// Only Accepted counts as success; Ok or any other status throws.
  /// </summary>
  public void SetServiceProperties(ServiceProperties properties, CancellationToken token) {
    Logger.Info( ServiceNames.SetServiceProperties() );
    StorageResponse rr = restClient.UploadStream(properties.ToStream(), token);
    Logger.Info( ServiceNames.SetServicePropertiesDone(), rr.Status.StatusCode );
    if (rr.Status.Equals(StorageStatus.Accepted))
      return;
    Exception ex = ToException(rr);
    Logger.Error( ServiceNames.UnableToSetServiceProperties(), ex );
    throw ex;
  }
  /// <summary>
  /// Each read of this property sends a request. The status is only logged; the time comes from the
  /// HeaderKey19 response header, is parsed, converted to universal time and marked as Utc.
  /// </summary>
  public DateTime ServerTime {
    get {
      Logger.Info( ServiceNames.GetServerTime() );
      StorageResponse rr = restClient.GetService();
      Logger.Info( ServiceNames.GetServerTimeDone(), rr.Status.StatusCode );

      string timeString = rr.Headers[HeaderNames.HeaderKey19];

      return DateTime.SpecifyKind( DateTime.Parse( timeString ).ToUniversalTime(), DateTimeKind.Utc);
    }
  }
  public RequestStyle RequestStyle { get { return requestStyle; } }
  /// <summary>
  /// The first read calls FetchOwnership, which also records the principal in the access list. If
  /// that call throws, the cache stays null and the next read tries again.
  /// </summary>
  public ACLPrincipal CurrentUser {
    get {
      if (currentUser == null)
        currentUser = FetchOwnership().Principal;
      return currentUser;
    }
  }
  /// <summary>
  /// Any exception from FetchOwnership yields false, whatever its cause. A successful check also
  /// records the principal but does not fill the currentUser cache.
  /// </summary>
  public bool CredentialsValid {
    get {
      try {
        FetchOwnership();
        return true;
      } catch {
        return false;
      }
    }
  }
  public string CreateSAS(string key, string permissions) { return restClient.BuildQueryUrl( key, permissions ); }
  public string CreateSAS(RequestStyle style, string key, string permissions, string blob, TimeSpan offset) {
    // A zero offset gives an open window from DateTime.MinValue to DateTime.MaxValue without
    // contacting the server. Otherwise the start is the server time, read with one request, so
    // client clock skew does not shift the window. For a one-hour offset and a server time of
    // 12:00 UTC, the window is 12:00 to 13:00 UTC.
    if (TimeSpan.Zero != offset) {
      DateTime start = ServerTime;
      return restClient.BuildSharedAccessUrl( style, key, permissions, blob, start, start.Add( offset ) );
    }
    return restClient.BuildSharedAccessUrl( style, key, permissions, blob, DateTime.MinValue, DateTime.MaxValue );
  }
  /// <summary>
  /// Sends the ListContainers request, reads an AccessControlList from the XML body and records its
  /// principal before returning it.
  /// </summary>
  public AccessControlList FetchOwnership() {
    Logger.Info( ServiceNames.FetchOwnership() );
    StorageResponse rr = restClient.ListContainers();
    Logger.Info( ServiceNames.FetchOwnershipDone(), rr.Status.StatusCode );
    if (rr.Status.Equals(StorageStatus.Ok)) {
      using (XmlReader r = rr.GetXmlReader()) {
        AccessControlList so = AccessControlList.Read(r);
        AddToAccessList(so.Principal);
        return so;
      }
    }

    Exception ex = ToException(rr);
    Logger.Error( ServiceNames.UnableToFetchOwnership(), ex );
    throw ex;
  }

  public void CreateContainer(string container) {
    CreateContainer(container, ContainerPublicAccessType.None);
  }
  public void CreateContainer(string container, ContainerPublicAccessType type) {
    Logger.Info( ServiceNames.CreateContainer(), container );

    Exception exception = null;
    // The name is checked locally before any request, so an invalid name throws ArgumentException
    // without reaching the service.
    if (!IsValidContainerName(container)) {
      exception = new ArgumentException(Resources.strContainerNameIsNotValidDNS, ServiceNames.ContainerParameterName());
      Logger.Error(Resources.strContainerNameIsNotValidDNS, exception);
      throw exception;
    }

    HeaderCollection hh = new HeaderCollection(false);
    // For None the header is removed from the new, empty collection, so no access header is sent;
    // every other type sends its access string under ExpiresHeader. SetContainerAccess builds its
    // headers the same way.
    switch (type)
    {
      case ContainerPublicAccessType.None:
        hh.Remove(StorageConstants.ResponseHeaderNames.ExpiresHeader);
        break;
      default:
        hh[StorageConstants.ResponseHeaderNames.ExpiresHeader] = ContainerAccessConverter.ToAccessString(type);
        break;
    }

    StorageResponse rr = restClient.CreateNamedContainer(container, hh, null);
    Logger.Info(ServiceNames.CreateContainerDone(), container, rr.Status.StatusCode);

    // Only Created is success; an existing container or any other status throws through
    // ToException.
    if (rr.Status == StorageStatus.Created)
      return;

    exception = ToException(rr);
    Logger.Error(string.Format(ServiceNames.UnableToCreateContainer(), container), exception);
    throw exception;
  }

  public void DeleteContainer(string key) {
    Logger.Info( ServiceNames.DeleteContainer(), key );
    // Sends restClient.GetContainerAcl with the client's request style; only Accepted counts as
    // success.
    StorageResponse rr = restClient.GetContainerAcl(RequestStyle, key);
    Logger.Info( ServiceNames.DeleteContainerDone(), key, rr.Status.StatusCode );
    if (rr.Status.Equals(StorageStatus.Accepted))
      return;

    var exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToDeleteContainer(), key), exception );
    throw exception;
  }
  /// <summary> Fetch blob list </summary>
  public ReadOnlyList<BlobProperties, string> GetBlobList(string container, CancellationToken token) { return GetBlobList(container, string.Empty, null, token); }
  /// <summary> Fetch blob list </summary>
  public ReadOnlyList<BlobProperties, string> GetBlobList(string container, Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> fn, CancellationToken token) { return GetBlobList(container, (string)null, fn, token); }
  /// <summary> Fetch blob list </summary>
  public ReadOnlyList<BlobProperties, string> GetBlobList(string container, string prefix, Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> fn, CancellationToken token) { return GetBlobList(container, prefix, (string)null, fn, token).Blobs; }
  /// <summary> Fetch blob list </summary>
  public BlobListing GetBlobList(string container, string prefix, string delimiter, Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> fn, CancellationToken token) {
    // Defaults the listing options to the search prefix from ServiceNames with
    // SearchType.PrefixedSubSet.
    return GetBlobList(container, prefix, delimiter, fn, new ListOptions(ServiceNames.SearchPrefix(), SearchType.PrefixedSubSet), token);
  }
  /// <summary> Fetch blob list </summary>
  public BlobListing GetBlobList(string container, string prefix, string delimiter, Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> fn, ListOptions o, CancellationToken token) {
    BlobListing result = GetBlobListInternal(container, prefix, delimiter, fn, o, token);
    // Each listed blob's owner goes into the shared access list, so listing also grows what
    // GetAccessList returns.
    foreach (IBlobEntry cesi in result.Blobs) {
      AddToAccessList(cesi.GetOwner());
    }
    return result;
  }
  /// <summary>
  /// Both public methods pass the same arguments to SetPermissionsOnContainer, so they send the
  /// same request.
  /// </summary>
  public void AddPermissionsOnContration(string container, string signature) { SetPermissionsOnContainer(container, signature); }
  public void RemovePermissionsOnContration(string container, string signature) { SetPermissionsOnContainer(container, signature); }
  private void SetPermissionsOnContainer(string container, string signature) {
    Logger.Info( ServiceNames.SetPermissions(), container, signature );

    // Sends restClient.HeadBlobPath with the signature; Ok and Accepted both count as success.
    StorageResponse rr = restClient.HeadBlobPath(RequestStyle, container, signature);

    Logger.Info( ServiceNames.SetPermissionsDone(), container, signature, rr.Status.StatusCode );

    if (rr.Status == StorageStatus.Ok || rr.Status == StorageStatus.Accepted)
      return;

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToSetPermissions(), container, signature), ex );
    throw ex;
  }
  public bool LockListAvailable(string container, string blob) {
    // Lists at most one entry, with the blob name as prefix, the default delimiter, no marker and
    // no token. Any blob or virtual folder whose name starts with that prefix counts: for
    // "locks/x", a blob "locks/x1" also makes the result true. A failed listing throws here,
    // because a null token never takes the empty-result path in GetStorageBlobList.
    var sgl = GetStorageBlobList(container, blob, null, 1, ServiceNames.DefaultDelimiter(), null);
    return 0 < (sgl.Values.Count + sgl.Items.Count);
  }
  /// <summary>
  /// Takes the lock only in the sense that GetMetaData finds the blob: true with its headers, false
  /// with an empty collection.
  /// </summary>
  public bool LockObtain(string container, string blobKey, out HeaderCollection metaData) {
    return GetMetaData(container, blobKey, out metaData);
  }
  public bool GetMetaData(string container, string blobKey, out HeaderCollection metaData) {
    Logger.Info( ServiceNames.GetMetadata(), container, blobKey );

    var rr = restClient.GetList(RequestStyle, container, blobKey);

    Logger.Info( ServiceNames.GetMetadataDone(), container, blobKey, rr.Status.StatusCode );

    // Ok hands back the response's Headers; NotFound is not an error here and gives false with an
    // empty collection, which BlobExists relies on. Every other status throws.
    if (rr.Status.Equals(StorageStatus.Ok)) {
      metaData = rr.Headers;
      return true;
    } else if (rr.Status.Equals(StorageStatus.NotFound)) {
      metaData = new HeaderCollection(false);
      return false;
    }

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetMetadata(), container, blobKey), ex );
    throw ex;
  }
  public HeaderCollection GetBlobProperties(string container, string blobKey) {
    return GetPropertiesOfBlob(container, blobKey);
  }
  /// <summary>
  /// Sends the same GetList request as GetMetaData but returns a new HeaderCollection built from
  /// the response headers, and NotFound throws here instead of returning false.
  /// </summary>
  public HeaderCollection GetPropertiesOfBlob(string container, string blobKey) {
    Logger.Info( ServiceNames.GetProperties(), container, blobKey );

    StorageResponse rr = restClient.GetList(RequestStyle, container, blobKey);

    Logger.Info( ServiceNames.GetPropertiesDone(), container, blobKey, rr.Status.StatusCode );

    if (rr.Status.Equals(StorageStatus.Ok))
      return new HeaderCollection(rr.Headers, false);

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetProperties(), container, blobKey), ex );
    throw ex;
  }
  public Stream GetReadStream(string container, string blobKey, ETagValue es, bool usecompression, string pwAlg, CancellationToken token) {
    // A token already cancelled stops the read before any request is sent.
    if (token != null && token.Cancelled)
      throw new OperationCanceledException(string.Format(ServiceNames.ReadCancelled(), container, blobKey));
    return GetBlock(container, blobKey, es, pwAlg, usecompression, token);
  }
  public Stream GetBlock(string container, string blobKey, ETagValue es, string pwAlg, bool usecompression, CancellationToken token) {
    Logger.Info( ServiceNames.Download(), container, blobKey, usecompression, es == null ? ServiceNames.NullText() : es.ToString() );

    // This first request decides the status checks below; the data itself comes from the
    // UploadStream built next, whose DoWork runs before any status is checked.
    StorageResponse rr = restClient.GetBlobIfModified(RequestStyle, container, blobKey, es, usecompression, token);

    // The compression level comes from the global options, not from an argument; the
    // UploadStream's Headers are what the ProcessedStream receives.
    UploadStream rs = new UploadStream(this, container, blobKey, ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.CompressionLevel, es, usecompression, token);
    ((IDoWork)rs).DoWork();
    Stream s = rs;
    HeaderCollection ho = rs.Headers;

    Logger.Info( ServiceNames.DownloadDone(), container, blobKey, usecompression, rr.Status.StatusCode );

    // With a range or tag es, a plain Ok (whole blob) is rejected, so a ranged read only gets past
    // this check with PartialContent.
    if (es != null && rr.Status == StorageStatus.Ok)
      throw new ClientLibException(ServiceNames.NotEncrypted());

    if (XmlValueReader.IsOneOf(rr.Status, new object[] { StorageStatus.Ok, StorageStatus.PartialContent })) {
      long size;
      // The length limit prefers CopyProgressHeader when present and otherwise uses HeaderKey13;
      // either must parse as a 64-bit number, or Convert.ToInt64 throws.
      if (rr.Headers.ContainsKey(StorageConstants.ResponseHeaderNames.CopyProgressHeader))
        size = Convert.ToInt64(rr.Headers[StorageConstants.ResponseHeaderNames.CopyProgressHeader]);
      else
        size = Convert.ToInt64(rr.Headers[HeaderNames.HeaderKey13]);

      // Caps reads at that size, so readers never pass the length the response reported.
      s = new LengthLimitedStream(s, size);
      try
      {
        DecompressMode cdo = DecompressMode.Unspecified;
        // Decompression and decryption stay off (Unspecified) when es is set or
        // DoNotDecompressDecrypt is on; otherwise Secondary mode is used.
        if (es != null || ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
          cdo = DecompressMode.Unspecified;
        else if (!ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
          cdo = DecompressMode.Secondary;

        return new ProcessedStream(s, ho, DefaultNameProvider.Instance, cdo, pwAlg);
      }
      catch {
        s.Dispose();
        throw;
      }
    }

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToDownload(), container, blobKey), ex );
    throw ex;
  }
  public void UploadFile(string container, string blobKey, string sourcePath) {
    // A missing source file throws before any request is sent.
    BlobSource source = new BlobSource(sourcePath);
    if (!((ISourceEntry)source).Exists)
      throw new ArgumentException(string.Format(ServiceNames.SourceNotFound(), sourcePath));

    // The whole file becomes one block, and its id is the UTF-8 bytes of the placeholder from
    // ServiceNames.
    AzureBlock block = new AzureBlock(Encoding.UTF8.GetBytes(ServiceNames.PlaceholderBlockId()), source.Length);
    // The block has to be uploaded before the commit on the next line; the commit names the same
    // block object. The block upload always passes true for useSSL and no token.
    UploadBufferStreamBlockId(container, blobKey, block, () => source.OpenStream(), true, source.Length, null);
    PutBlocksList(container, blobKey, new List<AzureBlock> { block }, null, null);
  }
  public void UploadBlobBlock(string container, string blobKey, BlobType type, HeaderCollection metadata, Fn<Stream> fns, bool useSSL, CancellationToken token) {
    Exception exception;
    // Creates the blob in one typed put; only Created counts as success, and only that path writes
    // the done log.
    var rr = restClient.PutBlobTyped(RequestStyle, container, blobKey, type, metadata, fns, useSSL, token);

    if (rr.Status.Equals(StorageStatus.Created)) {
      Logger.Info(ServiceNames.UploadDone(), container, blobKey, rr.Status.StatusCode );
      return;
    }

    exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToUpload(), container, blobKey), exception );
    throw exception;
  }

  public String UploadBlobBlock(string container, string blobKey, HeaderCollection ho, long fileLength, CancellationToken token) {
    // Creates a page blob of fileLength bytes. On Created it returns the HeaderKey20 response
    // header value to the caller.
    var rr = restClient.PutPageBlob(RequestStyle, container, blobKey, ho, fileLength, token);

    if (rr.Status.Equals(StorageStatus.Created)) {
      Logger.Info( ServiceNames.UploadDone(), container, blobKey, rr.Status.StatusCode );
      return rr.Headers[HeaderNames.HeaderKey20];
    }

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToUpload(), container, blobKey), ex );
    throw ex;
  }
  public List<PageRange> GetPageRanges(string container, string blobKey, CancellationToken token) {
    // The -1 start and end are passed to GetBlobRange as given; the Ok body is deserialized as a
    // PageList, and its stream is disposed once parsing ends.
    StorageResponse rr = restClient.GetBlobRange(RequestStyle, container, blobKey, -1L, -1L, token);

    if (rr.Status.Equals(StorageStatus.Ok)) {
      Logger.Info( ServiceNames.GetPageRangesDone(), container, blobKey, rr.Status.StatusCode );
      using (Stream s = rr.GetStream()) {
        return PageList.Deserialize(s).PageRanges;
      }
    }

    Exception ex = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetPageRanges(), container, blobKey), ex );
    throw ex;
  }
  /// <summary>
  /// Sends one uncommitted block. It only becomes part of the blob after PutBlocksList names it.
  /// </summary>
  public void UploadBufferStreamBlockId(string container, string blobKey, AzureBlock block, Fn<Stream> fns, bool useSSL, long length, CancellationToken token) {
    Logger.Info( ServiceNames.UploadBlock(), container, blobKey, block.Base64stringId );

    HeaderCollection ho = new HeaderCollection(false);
    // The length header always comes from the length argument, not from the stream.
    ho[HeaderNames.HeaderKey13] = length.ToString();

    if (CheckMD5Sum) {
      // A null delegate takes the fixed 16-byte checksum under the existing comment, so no stream
      // is opened.
      if (fns == null) {
        // MD5 for 0-length 
        byte[] checksum = { 0xd4, 0x1d, 0x8c, 0xd9, 0x8f, 0x00, 0xb2, 0x04, 0xe9, 0x80, 0x09, 0x98, 0xec, 0xf8, 0x42, 0x7e };
        ho[HeaderNames.HeaderKey16] = Convert.ToBase64String( checksum );
        Logger.Debug(string.Format(Resources.strCalculedMD5, XmlValueReader.ToHex(checksum, false)));
      } else {

        // The delegate is called here for hashing and is passed on to PutBlockById as well. When
        // it returns the same stream each time, as the chunked upload's does, restoring the
        // position below makes the put send exactly the bytes that were hashed.
        Stream s = fns();
        // A non-seekable stream cannot be rewound after hashing, so it is sent without a checksum
        // header and only a warning is logged.
        if (!s.CanSeek)
          Logger.Warn(Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
        else {
          // Saving and restoring the position lets a stream that does not start at zero be hashed
          // and sent from the same point; without the reset, the put would read from the end.
          long position = s.Position;
          byte[] checksum = XmlValueReader.ComputeMd5(s);
          ho[HeaderNames.HeaderKey16] = Convert.ToBase64String( checksum );
          Logger.Debug(string.Format(Resources.strCalculedMD5, XmlValueReader.ToHex(checksum, false)));
          s.Position = position;
        }
      }
    }

    var rr = restClient.PutBlockById(RequestStyle, container, blobKey, block.Id, ho, fns, useSSL, token);
    Logger.Info( ServiceNames.UploadBlockDone(), container, blobKey, block.Base64stringId, rr.Status.StatusCode );
    if (rr.Status == StorageStatus.Created)
      return;

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToUploadBlock(), container, blobKey), exception );
    throw exception;
  }

  /// <summary>
  /// Commits the listed blocks, in list order, as the blob's content; every block must already have
  /// been uploaded.
  /// </summary>
  public void PutBlocksList(string container, string blobKey, IList<AzureBlock> list, HeaderCollection hh, CancellationToken token) {
    Logger.Info( ServiceNames.PutBlockList(), container, blobKey);

    // A caller-supplied collection is changed in place: the header removal and the content-type
    // entry below stay in the caller's object.
    hh = hh ?? new HeaderCollection(false);
    hh.Remove( StorageConstants.ResponseHeaderNames.LastModifiedHeader );

    // Stores the content type found for the blob key under EtagHeader, and passes CheckMD5Sum on
    // to PutBlockList.
    hh[StorageConstants.ResponseHeaderNames.EtagHeader] = MimeLookup.FindContentType(blobKey);
    StorageResponse rr = restClient.PutBlockList(RequestStyle, container, blobKey, list, hh, token, CheckMD5Sum);

    Logger.Info( ServiceNames.PutBlockListDone(), container, blobKey, rr.Status.StatusCode );

    if (rr.Status == StorageStatus.Created)
      return;

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToPutBlockList(), container, blobKey), exception );
    throw exception;
  }

  /// <summary>
  /// Writes length bytes from fInputStream at offset, into a page blob or, with useAppendBlock, an
  /// append blob. On Created it returns the HeaderKey20 response header value, and no done log is
  /// written.
  /// </summary>
  public string UploadPageBlockOrAppendBlock(string container, string blobKey, long offset, long length, bool useSSL, HeaderCollection hh, Stream fInputStream, bool useAppendBlock, CancellationToken token) {
    Logger.Info( ServiceNames.UploadPage(), container, blobKey );

    hh = hh ?? new HeaderCollection( false );

    StorageResponse rr = restClient.PutBlobRange(RequestStyle, container, blobKey, offset, length, useSSL, hh, fInputStream, useAppendBlock, token);
    if (rr.Status == StorageStatus.Created) {
      return rr.Headers[HeaderNames.HeaderKey20];
    }

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToUploadPage(), container, blobKey), exception );
    throw exception;
  }
  public BlockListInfo GetBlocksList(string container, string blobKey) {
    Logger.Info( ServiceNames.UploadPage(), container, blobKey);

    // Asks for the blocks of every kind the All list type covers, and parses the XML body into a
    // BlockListInfo.
    StorageResponse rr = restClient.GetBlockList(RequestStyle, container, blobKey, AzureBlockListType.All);
    Logger.Info( ServiceNames.GetBlockListDone(), container, blobKey, rr.Status.StatusCode );
    if (rr.Status == StorageStatus.Ok) {
      using (XmlReader reader = rr.GetXmlReader()) {
          return BlockListInfo.FromXml(reader);
      }
    }

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetBlockList(), container, blobKey), exception );
    throw exception;
  }

  public void UploadBlobBlockWithPutBlocksList(string container, string blobKey, HeaderCollection ho, Fn<Stream> fns, bool useSSL, long length, CancellationToken token) {
    Logger.Info( ServiceNames.UploadBlocks(), container, blobKey );
    // A null argument is replaced first, so the constructor on the next line always receives a
    // collection; the content type is then set on the new collection, not on the argument object.
    ho = ho ?? new HeaderCollection(false);
    ho = new HeaderCollection( ho, false );
    ho[HeaderNames.HeaderKey18] = MimeLookup.FindContentType(blobKey);

    // Example: 70 MiB exceeds the 64 MiB default, so it goes as 17 blocks of 4 MiB plus one of 2
    // MiB, 18 in all. Anything up to 64 MiB takes the single-put branch.
    if (length > MaxFileSize) { 
      List<AzureBlock> blocks = new List<AzureBlock>();
      for (long pendingLength = length; pendingLength > 0;) {
        // Each block is MinFileSize bytes except the last, which takes whatever remains.
        var currentBlockSize = MinFileSize < pendingLength ? MinFileSize : pendingLength;
        // A fresh GUID per block keeps the block ids distinct within one upload; the blocks list
        // keeps them in upload order, which is the order the commit assembles.
        var carray = Guid.NewGuid().ToByteArray();
        AzureBlock block = new AzureBlock(carray, currentBlockSize);

        // The checked cast throws OverflowException if MinFileSize is set above int.MaxValue,
        // because the whole block is buffered in memory.
        var result = new MemoryStream( checked ( (int) currentBlockSize ) );
        try {
          // The delegate is called once per block, so what each block holds depends on the stream
          // it hands back on each call.
          StreamChunker.CopyBytes( fns(), result, currentBlockSize );
          // The buffer is rewound so that the block upload, and its checksum, read it from the
          // start.
          result.Position = 0;
          UploadBufferStreamBlockId( container, blobKey, block, () => result, useSSL, currentBlockSize, token );
        }
        finally {
          // Each block's buffer is disposed after its upload, so only one block is held in memory
          // at a time.
          if (result != null)
            result.Dispose();
        }
        pendingLength -= currentBlockSize;
        blocks.Add( block );
      }
      // The commit comes only after every block loop has finished; if any block upload throws, the
      // loop stops and no block list is committed.
      PutBlocksList( container, blobKey, blocks, ho, token );
      Logger.Info( ServiceNames.UploadBlocksDone(), container, blobKey, ServiceNames.StatusOk() );
    } else {
      byte[] checksum;

      // The single-put branch computes the same optional checksum as UploadBufferStreamBlockId,
      // but writes it into ho for the put below.
      if (CheckMD5Sum) {
        if (fns == null) {
          // MD5 for 0-length 
          checksum = new byte[] { 0xd4, 0x1d, 0x8c, 0xd9, 0x8f, 0x00, 0xb2, 0x04, 0xe9, 0x80, 0x09, 0x98, 0xec, 0xf8, 0x42, 0x7e };
          ho[HeaderNames.HeaderKey16] = Convert.ToBase64String( checksum );
          Logger.Debug(string.Format(Resources.strCalculedMD5, XmlValueReader.ToHex(checksum, false)));
        } else {
          Stream s = fns();
          if (!s.CanSeek)
            Logger.Warn(Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
          else {
            long position = s.Position;
            checksum = XmlValueReader.ComputeMd5(s);
            ho[HeaderNames.HeaderKey16] = Convert.ToBase64String( checksum );
            Logger.Debug(string.Format(Resources.strCalculedMD5, XmlValueReader.ToHex(checksum, false)));
            s.Position = position;
          }
        }
      }

      Exception exception = null;

      var _restClient = restClient;
      // The request style this client was built with is passed to the put below.
      var _requestStyle = RequestStyle;

      // Before the put, a GetList request on the blob is sent. A null response makes the method
      // return without uploading anything.
      StorageResponse rr = restClient.GetList(RequestStyle, container, blobKey);
      if (rr == null)
        return;

      // Ok (blob exists) and NotFound (new blob) both lead to the put. Any other status from this
      // first request is what gets converted and thrown below.
      if (rr.Status == StorageStatus.Ok  || rr.Status == StorageStatus.NotFound ) {
        ho[HeaderNames.HeaderKey13] = length.ToString();
        // Uses the length argument as the HeaderKey13 value, and the request style saved above.
        rr = _restClient.PutBlobTyped(_requestStyle, container, blobKey, BlobType.BlockBlob, ho, fns, useSSL, token);

        if (rr.Status.Equals(StorageStatus.Created)) {
          Logger.Info(ServiceNames.UploadBlocksDone(), container, blobKey, rr.Status.StatusCode);
          return;
        }
      } 

      // The response here is either the pre-put check that failed or the put that did not return
      // Created.
      exception = ToException(rr);
      Logger.Error( string.Format(ServiceNames.UnableToUploadBlocks(), container, blobKey), exception );
      throw exception;
    }
  }

  /// <summary>
  /// Delegates entirely, so lengths above MaxFileSize are still split into blocks.
  /// </summary>
  public void StartSmallBlockUploading(string container, string blobKey, HeaderCollection ho, Fn<Stream> fns, bool useSSL, long length, CancellationToken token) {
    UploadBlobBlockWithPutBlocksList( container, blobKey, ho, fns, useSSL, length, token );      
  }

  public void CopyBlob(String container, String blobKey, String sourceName, CancellationToken token) {
    CopyBlob( container, blobKey, sourceName, null, token );
  }
  public void CopyBlob(String container, String blobKey, String sourceName, String leaseId, CancellationToken token) {
    CopyBlob( container, blobKey, sourceName, leaseId, null, token );
  }
  /// <summary>
  /// The caller's headers are copied into a new collection before the copy, so the original is
  /// never changed. A lease id goes with the copy in the lease id header. Null headers and no lease
  /// id give null metadata.
  /// </summary>
  public void CopyBlob(String container, String blobKey, string sourceName, String leaseId, HeaderCollection ho, CancellationToken token) {
    HeaderCollection metaData = null;

    if (leaseId != null) {
      metaData = new HeaderCollection( false );
      metaData[StorageConstants.Headers.ContainerLeaseId] = leaseId;
    }
    if (ho != null) {
      if (metaData == null)
        metaData = new HeaderCollection( false );
      // Caller headers are written after the lease id, so a ContainerLeaseId entry in ho replaces
      // the leaseId argument.
      foreach (var kv in ho) {
        metaData[kv.Key] = kv.Value;
      }
    }
    CopyBlobWithMetadata(container, blobKey, sourceName, metaData, token);

  }
  private void CopyBlobWithMetadata(string container, string blobKey, string sourceName, HeaderCollection md, CancellationToken token) {
    PutCopyBlob(container, blobKey, sourceName, md, token);
  }
  private void PutCopyBlob(string container, string blobKey, string sourceName, HeaderCollection md, CancellationToken token) {
    Logger.Info( ServiceNames.CopyBlob(), container, blobKey, sourceName );
    
    // Sends restClient.SetMetadata with the source name and the merged headers; Created and
    // Accepted both count as success.
    StorageResponse rr = restClient.SetMetadata(RequestStyle, container, blobKey, sourceName, md, token);

    Logger.Info( ServiceNames.CopyBlobDone(), container, blobKey, sourceName, rr.Status.StatusCode );

    if (rr.Status == StorageStatus.Created 
      || rr.Status == StorageStatus.Accepted)
      return;

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToCopyBlob(), container, blobKey, sourceName), exception );
    throw exception;
  }

  public void AddBlobMetaData(string container, string blobKey, HeaderCollection meta) {
    Logger.Info( ServiceNames.SetMetadata(), container, blobKey );

    // Sends PutContent with the given headers; only Ok counts as success, and failures are thrown
    // without the error log the other methods write.
    StorageResponse rr = restClient.PutContent(requestStyle, container, blobKey, meta);

    if (rr.Status.Equals(StorageStatus.Ok))
      return;

    Exception exception = ToException(rr);
    throw exception;
  }
  public void SetBlobProperties(string container, string blobKey, HeaderCollection headers) {
    Logger.Info( ServiceNames.SetProperties(), container, blobKey );

    // Sends PutBlobWithHeaders; only Ok counts as success, and failures are thrown without an
    // error log.
    StorageResponse rr = restClient.PutBlobWithHeaders(requestStyle, container, blobKey, headers);

    if (rr.Status.Equals(StorageStatus.Ok))
      return;

    Exception exception = ToException(rr);
    throw exception;
  }
  public void SetBlobPropertiesAndMetaData(string container, string blobKey, HeaderCollection headers) {
    Logger.Info( ServiceNames.SetPropertiesAndMetadata(), container, blobKey );

    // Two requests in order with the same headers: properties first, then the PutContent call only
    // if the first returned Ok. When the second fails, the first change is not undone.
    try {
      StorageResponse rr = restClient.PutBlobWithHeaders(requestStyle, container, blobKey, headers);
      if (rr.Status.Equals(StorageStatus.Ok)) {
        rr = restClient.PutContent(requestStyle, container, blobKey, headers);
        if (rr.Status.Equals(StorageStatus.Ok))
          return;
      }

      Exception exception = ToException(rr);
      Logger.Error( ServiceNames.UnableToSetPropertiesAndMetadata(), exception );
      throw exception;
    } catch (Exception ex) {
      Logger.Error( string.Format(ServiceNames.UnableToUpdateBlob(), container, blobKey), ex );
      throw;
    }
  }
  #endregion

  /// <summary>
  /// Builds, but mostly does not throw, the exception for a failed response; callers throw what it
  /// returns.
  /// </summary>
  internal static Exception ToException(StorageResponse rr) {
    if (rr == null)
      return new ClientLibException(ServiceNames.RestClientNotInitialized());

    // The variable named code holds the whole response body text, not a status code.
    string code = rr.GetText();
    string msg = string.Empty;
    if (rr.Error != null)
      msg = rr.Error.Message;
    ErrorResponse errors = null;

    if (!string.IsNullOrEmpty(code)) {
      // A leading U+FEFF byte-order mark is stripped so the body can be parsed.
      if (0xfeff == code[0])
        code = code.Substring(1);
      errors = ErrorResponse.Parse(code);
      // A parsed error body supplies the message, preferring AuthenticationErrorDetail when
      // present; otherwise the message stays rr.Error's or stays empty.
      if (errors != null) {
        if (!string.IsNullOrEmpty(errors.AuthenticationErrorDetail))
          msg = errors.AuthenticationErrorDetail;
        else
          msg = errors.Message;
      }
    }
    var s = rr.Status;
    Logger.Error(ServiceNames.RetrievedStatus(), s);
    // Every response header is logged at error level, once per header.
    foreach (var pair in rr.Headers) {
      Logger.Error(ServiceNames.RetrievedHeader(), pair.Key, pair.Value);
    }

    switch (s.StatusCode) {
      case 407:
        return new Status407Exception(msg, rr.Error);
      case 502:
        return new Status502Exception(msg, rr.Error);
      case 403:
        return new Status403Exception(msg, rr.Error);
      case 400:
        if (errors != null) {
          // The only case where this method throws instead of returning: a 400 whose parsed error
          // code matches CopyAcrossAccountsNotSupported throws that exception here.
          if (errors.Code == ServiceNames.CopyAcrossAccountsNotSupported()) {
            throw new CopyAcrossAccountsNotSupportedException(errors.Message, rr.Error);
          }
        }
        return new BadRequestException(msg, rr.Error);
      case 404:
        return new Status404Exception(msg, rr.Error);
      default:
        // Cancelled maps to OperationCanceledException, so callers can tell a cancellation from a
        // service failure.
        if (rr.Status == StorageStatus.Cancelled)
          return new OperationCanceledException( rr.Status.ToString(), rr.Error );

        if (rr.Status == StorageStatus.ConnectionLost 
           || rr.Status == StorageStatus.Unreachable
           || rr.Status == StorageStatus.Aborted) {
          // For a lost connection, unreachable host or abort, the raw body text is used as the
          // message when there is one, otherwise the status text.
          if (string.IsNullOrEmpty( code )) 
            return new ClientLibException( rr.Status.ToString(), rr.Error );
          else
            return new ClientLibException( code, rr.Error );
        }

        // With an empty body the status text becomes the message. Otherwise only msg is kept: for
        // a 500 whose error body parses with Message "Server busy", the result is
        // ClientLibException("Server busy").
        if (string.IsNullOrEmpty(code))
          return new ClientLibException( rr.Status.ToString(), rr.Error );

        return new ClientLibException(msg);
    }
  }
  /// <summary>
  /// Adds the document's current user and then each of its principals, each one only if not already
  /// present.
  /// </summary>
  private void AddToAccessList(AclDocument cu) {
    AddToAccessList(cu.CurrentUser);
    foreach (ACLPrincipal i in cu.Principals) {
      AddToAccessList(i);
    }
  }
  private void AddToAccessList(ACLPrincipal o) {
    // Deduplication relies on List.Contains, that is on ACLPrincipal's equality.
    if (!accessList.Contains(o)) {
      accessList.Add(o);
    }
  }
  internal BlobListing GetBlobListInternal(string container, string prefix, string delimiter, Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> fn, ListOptions so, CancellationToken token) {
    // Each page asks for at most 1000 entries; the loop below gathers every page into one result.
    int maxItems = 1000;

    List<BlobProperties> res = new List<BlobProperties>();
    List<string> delimitedList = new List<string>();
    string marker = null;

    bool allResultsHaveEmptyElements = false;
    ListContainersResult result;

    do {
      result = GetStorageBlobList(container, prefix, marker, maxItems, delimiter, token);

      // A null page is replaced by an empty, non-truncated one, which ends the loop.
      if (result == null)
        result = new ListContainersResult(
          container,
          prefix,
          marker,
          0,
          false, delimiter, new List<BlobProperties>(), new List<string>() );

      res.AddRange( result.Items );
      // Once any page is empty, or nothing has been collected yet, the flag stays true for the
      // rest of the listing, because |= never clears it.
      allResultsHaveEmptyElements |= 0 == result.Items.Count;

      // Virtual-folder prefixes are kept once each, in the order first seen.
      foreach (string delimitedFolder in result.Values) {
        if (!delimitedList.Contains( delimitedFolder ))
          delimitedList.Add( delimitedFolder );
      }

      marker = result.NextMarker;
      // When the service reports truncation without a next marker, the last item key of this page
      // is used if res holds entries, otherwise the last collected prefix.
      if (result.IsTruncated && marker == null) {
        if (res.Count > 0)
          marker = ((IBlobEntry) result.Items[result.Items.Count - 1]).GetKey();
        else if (delimitedList.Count > 0) {
          marker = delimitedList[delimitedList.Count - 1];
        }
      }
      allResultsHaveEmptyElements |= 0 == res.Count;

      // With a callback, res is re-sorted after every page. The callback gets this page's prefixes
      // and items, all items so far, the options, and whether this is the last page; returning
      // true stops paging early, and the entries gathered so far are returned.
      if (fn != null) {
        res.Sort( CompareEntries );

        if (
          (0 < (res.Count + result.Values.Count) || allResultsHaveEmptyElements)
          && fn(result.Values, result.Items, res, so, !result.IsTruncated))
          break;
      }
    } while (result.IsTruncated);

    return new BlobListing(res, delimitedList);
  }
  internal ListContainersResult GetStorageBlobList(string container, string prefix, string marker, int maxItems, string delimiter, CancellationToken token) {
    // Only arguments that are set become query parameters; a zero maxItems leaves the page size to
    // the service.
    HeaderCollection ho = new HeaderCollection(true);
    if (prefix != null)
      ho[ServiceNames.PrefixParameter()] = prefix;
    if (marker != null)
      ho[ServiceNames.MarkerParameter()] = marker;
    if (maxItems != 0)
      ho[ServiceNames.MaxResultsParameter()] = maxItems.ToString();
    if (delimiter != null)
      ho[ServiceNames.DelimiterParameter()] = delimiter;

    Logger.Info( ServiceNames.ListBlobs(), container, prefix, marker, maxItems, delimiter );

    // Sends restClient.CreateContainer with these parameters; an Ok body is the listing XML.
    StorageResponse rr = restClient.CreateContainer(RequestStyle, container, ho);

    if (rr.Status.Equals(StorageStatus.Ok)) {
      string body = rr.GetText();
      try {
        using (XmlReader reader = XmlReader.Create(XmlValueReader.ToReader(body))) {
          ListContainersResult result = ListContainersResult.Parse(reader);
          Logger.Info( ServiceNames.ListBlobsDone(), container, prefix, result.Items.Count > 0 ? ((IBlobEntry)result.Items[result.Items.Count - 1]).GetKey() : result.Values.Count > 0 ? result.Values[result.Values.Count - 1] : ServiceNames.NullText(), result.Items.Count, result.Values.Count, result.IsTruncated );
          return result;
        }
      } catch (OutOfMemoryException) {
        throw;
      } catch (Exception ex) {
        // Other parse failures log the error and then the full body before rethrowing.
        Logger.Error( ServiceNames.ListBlobsParseFailed(), ex );
        Logger.Error( body );
        throw;
      }
    }
    Logger.Info( ServiceNames.ListBlobsFailed(), container, prefix, marker, maxItems, delimiter, rr.Status.StatusCode );

    // If the token is already cancelled, a failed request returns an empty, non-truncated page
    // instead of throwing, so GetBlobListInternal ends quietly with what it already has.
    if (token != null && token.Cancelled)
      return new ListContainersResult(container, prefix, marker, maxItems, false, delimiter, new List<BlobProperties>(), new List<string>());

    var exception = ToException(rr);
    Logger.Error( 
      string.Format(ServiceNames.UnableToListBlobs(), container, prefix, marker, maxItems, delimiter), exception );
    throw exception;
  }    
  /// <summary> Fetch access list of a container </summary>
  public AclDocument GetAccessList(string container) {
    return GetAccessList(container, null);
  }
  /// <summary>
  /// Returns null while access control is off.
  /// </summary>
  public AclDocument GetAccessList(string container, String leaseId) {
    if (!this.useAccessControl)
      return null;
    return GetAccessListInternal(container, leaseId);
  }
  private AclDocument GetAccessListInternal(string container, String leaseId) {
    if (!this.useAccessControl)
      return null;
    // ParseAccessList both parses the document and records its principals in the shared access
    // list.
    Converter<XmlReader, AclDocument> translator = new Converter<XmlReader, AclDocument>(this.ParseAccessList);

    Logger.Info( ServiceNames.GetAccessList(), container, leaseId );

    // Sends GetBlobByName with the container and lease id; an Ok body is the access list XML.
    StorageResponse rr = restClient.GetBlobByName(RequestStyle, container, leaseId);

    Logger.Info( ServiceNames.GetAccessListDone(), container, leaseId, rr.Status.StatusCode );

    if (rr.Status.Equals(StorageStatus.Ok)) {
      using (XmlReader reader = rr.GetXmlReader()) {
        return translator(reader);
      }
    }

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetAccessList(), container, leaseId), exception );
    throw exception;
  }
  public void SetContainerAccess(string container, ContainerAccessOptions options, CancellationToken token) {
    Logger.Info( ServiceNames.SetContainerAccess(), container );

    HeaderCollection hh = new HeaderCollection(false);
    StorageResponse rr;
    switch (options.AccessLevel)
    {
      case ContainerPublicAccessType.None:
        hh.Remove(StorageConstants.ResponseHeaderNames.ExpiresHeader);
        break;
      default:
        hh[StorageConstants.ResponseHeaderNames.ExpiresHeader] = ContainerAccessConverter.ToAccessString(options.AccessLevel);
        break;
    }

    // An empty PolicyId sends no body. Otherwise the body is the PolicyId's UTF-8 bytes, and
    // HeaderKey13 holds their byte count: "p1" gives 2, while "é" alone gives 2 as well.
    if (string.IsNullOrEmpty(options.PolicyId)) {
      rr = restClient.PutBlob(RequestStyle, container, hh, null, token);
    } else {
      using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(options.PolicyId))) {
        hh[HeaderNames.HeaderKey13] = ms.Length.ToString();
        rr = restClient.PutBlob(RequestStyle, container, hh, ms, token);
      }
    }

    Logger.Info( ServiceNames.SetContainerAccessDone(), container, rr.Status.StatusCode );

    // Only Ok counts as success.
    if (rr.Status == StorageStatus.Ok)
      return;

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToSetContainerAccess(), container), exception );
    throw exception;
  }
  public ContainerAccessOptions GetContainerAccess(string container, CancellationToken token) {
    Logger.Info( ServiceNames.GetContainerAccess(), container );

    // Sends restClient.ListBlobs for the container; the access level and policy id come from this
    // one response.
    StorageResponse rr = restClient.ListBlobs(RequestStyle, container, token);

    Logger.Info( ServiceNames.GetContainerAccessDone(), container, rr.Status.StatusCode );

    if (rr.Status == StorageStatus.Ok) {
      ContainerPublicAccessType accessType = ContainerPublicAccessType.None;
      // No ExpiresHeader means None. A value that cannot be parsed is logged with the container
      // name and rethrown.
      if (rr.Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ExpiresHeader)) {
        try {
          accessType = ContainerAccessConverter.ParseAccessLevel(rr.Headers[StorageConstants.ResponseHeaderNames.ExpiresHeader]);
        } catch {
          Logger.Error( ServiceNames.UnknownAccessLevel(), container );
          throw;
        }
      }
      // Reads back what SetContainerAccess sends: the body text is the policy id, and an empty
      // body becomes null.
      string policyId = rr.GetText();
      if (string.IsNullOrEmpty(policyId))
        policyId = null;
      return new ContainerAccessOptions(accessType, policyId);
    }

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToGetContainerAccess(), container), exception );
    throw exception;
  }
  public void UpdateOwnership(string container, AclDocument cd) {
    UpdateOwnership(container, null, cd);
  }
  /// <summary>
  /// Does nothing while access control is off.
  /// </summary>
  public void UpdateOwnership(string container, string leaseId, AclDocument cd) {
    if (!this.useAccessControl)
      return;
    UpdateOwnershipInternal(container, leaseId, cd);
  }
  private void UpdateOwnershipInternal(string container, string leaseId, AclDocument cd) {
    if (!this.useAccessControl)
      return;
    // Builds the ownership XML in memory: the current user's id and name, then one header element
    // per principal and value pair. A principal with two values gives two elements.
    using (MemoryStream stream = new MemoryStream()) {
      XmlWriter writer = XmlWriter.Create(stream);
      writer.WriteStartDocument();
      writer.WriteStartElement( ServiceNames.OwnershipElement(), StorageConstants.ContentTypeHeader );
      writer.WriteStartElement( ServiceNames.CurrentUserElement() );
      writer.WriteElementString( ServiceNames.IdElement(), cd.CurrentUser.ID );
      writer.WriteElementString( ServiceNames.NameElement(), cd.CurrentUser.Name );
      writer.WriteEndElement();
      writer.WriteStartElement( ServiceNames.HeaderListElement() );
      foreach (ACLPrincipal key in cd.Principals) {
        foreach (string p in cd.GetValues(key)) {
          writer.WriteStartElement( ServiceNames.HeaderElement() );
          writer.WriteStartElement( ServiceNames.PrincipalElement() );
          // Group principals get the xsi type attribute with the group value and a group id
          // element; other principals are written as an empty principal element.
          if (key.IsGroup) {
            writer.WriteAttributeString( ServiceNames.XsiPrefix(), ServiceNames.TypeAttribute(), StorageConstants.DateHeader, ServiceNames.GroupValue() );
            writer.WriteElementString( ServiceNames.GroupIdElement(), key.ID );
          }
          writer.WriteEndElement();
          writer.WriteElementString( ServiceNames.NodeElement(), p );
          writer.WriteEndElement();
        }
      }
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteEndDocument();

      // Flush before positioning, so every written byte is in the stream before it is sent; the
      // writer itself is never disposed.
      writer.Flush();

      Logger.Info( ServiceNames.UpdateOwnership(), container, leaseId);

      // Skips the encoding preamble so no byte-order mark is sent; with XmlWriter's default UTF-8
      // settings this is 3 bytes.
      stream.Position = writer.Settings.Encoding.GetPreamble().Length;
      StorageResponse rr;
      // Without a lease id the document goes through PutBlobStream, otherwise through PutBlobAt
      // with the lease id; only Ok counts as success.
      if (string.IsNullOrEmpty(leaseId)) {
        rr = restClient.PutBlobStream(RequestStyle, container, stream);
      } else {
        rr = restClient.PutBlobAt(RequestStyle, container, leaseId, stream);
      }

      Logger.Info( ServiceNames.UpdateOwnershipDone(), container, leaseId, rr.Status.StatusCode );

      if (rr.Status.Equals(StorageStatus.Ok))
        return;

      Exception exception = ToException(rr);
      Logger.Error( string.Format(ServiceNames.UnableToUpdateOwnership(), container, leaseId), exception );
      throw exception;
    }
  }
  public ReadOnlyList<ACLPrincipal> GetAccessList() {
    // Wraps the principals gathered so far in a ReadOnlyList.
    return new ReadOnlyList<ACLPrincipal>(accessList);
  }
  public AclDocument Permissions() {
    // Reading CurrentUser may send the ownership request on first use; the document maps headers
    // through ReverseTranslateHeader.
    AclDocument d = new AclDocument(false, CurrentUser, ReverseTranslateHeader);
    return d;
  }
  /// <summary>
  /// Builds the five-entry header-to-permission table again on every call and returns the entry for
  /// o.
  /// </summary>
  static public string ReverseTranslateHeader(string o) {
    HeaderCollection ho = new HeaderCollection(true);
    ho.Add(StorageConstants.Headers.ContainerAcl, ServiceNames.AclPermission());
    ho.Add(StorageConstants.Headers.ContainerMetadata, ServiceNames.MetadataPermission());
    ho.Add(StorageConstants.Headers.ContainerLease, ServiceNames.LeasePermission());
    ho.Add(StorageConstants.Headers.ContainerProperties, ServiceNames.PropertiesPermission());
    ho.Add(StorageConstants.Headers.ContainerLeaseId, ServiceNames.LeaseIdPermission());
    return ho[o];
  }
  public static AclDocument Parse(System.Xml.XmlReader r, Converter<string, string> converter) {
    AclDocument result = null;
    ACLPrincipal key = null;
    string treatedValue = null;

    // Reads forward through the document. The current-user element creates the result, each
    // principal element becomes the key for the node values after it, and node values are trimmed
    // before being added.
    while (r.Read()) {
      if (r.NodeType == System.Xml.XmlNodeType.Element) {
        if (r.Name == ServiceNames.CurrentUserElement()) {
          ACLPrincipal au = ACLPrincipal.Parse(r, ServiceNames.CurrentUserElement());
          result = new AclDocument(false, au, converter);
        }
        if (r.Name == ServiceNames.PrincipalElement())
          key = ACLPrincipal.Parse(r, ServiceNames.PrincipalElement());
        // The current-user element has to come before any node element, since result is only
        // created there; UpdateOwnershipInternal writes them in that order.
        if (r.Name == ServiceNames.NodeElement()) {
          treatedValue = XmlValueReader.ReadValue(r).Trim();
          result.Add(key, treatedValue);
        }
      }
      // Returns at the closing ownership element; reaching the end of input without it throws
      // after logging.
      if (r.NodeType == System.Xml.XmlNodeType.EndElement && r.Name == ServiceNames.OwnershipElement()) {
        return result;
      }
    }

    System.Exception exc = ClientLibException.Create(Resources.strFailedParseACL);
    Logger.Error( ServiceNames.ParseOwnershipFailed(), exc );
    throw exc;
  }
  /// <summary>
  /// Reads the whole blob with no range, no compression and no decryption algorithm.
  /// </summary>
  public Stream OpenRead(String container, String blobKey, IStorageItem item, CancellationToken token) {
    // The item's name is used, and the blobKey argument is ignored.
    return GetBlock(container, item.Name, null, null, false, token);
  }
  public Stream OpenRead(String container, String blobKey, IStorageItem item, CancellationToken token, long blockStart, long blockEnd) {
    // Only -1 for both bounds, meaning the whole blob, is accepted; any other range throws
    // NotSupportedException before a request.
    if (blockStart != -1 || blockEnd != -1)
      throw new NotSupportedException(ServiceNames.RandomAccessNotSupported());

    return OpenRead( container, blobKey, item, token );
  }
  public Stream OpenRead(string container, string blobKey, CancellationToken token) {
    return GetBlock(container, blobKey, null, null, false, token);
  }
  /// <summary>
  /// True when the blob's GetList request returns Ok, false on NotFound; any other status throws.
  /// </summary>
  public bool BlobExists(string container, string blobKey) {
    HeaderCollection ho;
    return GetMetaData(container, blobKey, out ho);
  }
  /// <summary>
  /// Unlike GetBlock, the response stream itself is wrapped, with no UploadStream, no length limit
  /// and no decompression.
  /// </summary>
  public Stream OpenRawRead(String container, String blobKey, ETagValue es, CancellationToken token) {     
    StorageResponse rr = restClient.GetBlobIfModified(this.RequestStyle, container, blobKey, es, false, token);      

    // With a tag es, a whole-blob Ok is rejected; only PartialContent passes. Without one, only Ok
    // passes.
    if (es != null && rr.Status == StorageStatus.Ok)
      throw new ClientLibException(string.Format(ServiceNames.ContainerShouldBeEncrypted(), restClient.BaseUri.Host, es));
    
    if (es == null && rr.Status == StorageStatus.Ok || 
       es != null && rr.Status == StorageStatus.PartialContent) {
      return new ProcessedStream(rr.GetStream(), rr.Headers, DefaultNameProvider.Instance, DecompressMode.Unspecified, null);
    } 

    Exception exception = ToException(rr);
    Logger.Error( string.Format(ServiceNames.UnableToReadBlob(), container, blobKey), exception );
    throw exception;
  }
  #region Converters
  /// <summary>
  /// Used as GetAccessListInternal's translator; the parsed principals go into the shared access
  /// list before the document is returned.
  /// </summary>
  private AclDocument ParseAccessList(XmlReader r) {
    AclDocument res = Parse(r, new Converter<string, string>(ReverseTranslateHeader));
    AddToAccessList(res);
    return res;
  }
  #endregion
}
