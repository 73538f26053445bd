/*
 * Represents one blob in an Azure storage container and carries the operations on it: stream and
 * ranged reads, uploads, service-side copy, rename, header updates and URL creation. Each
 * operation builds its own BlobStorageClient through ClientFactory from this item's Settings.
 * Existence and headers come from a single metadata call made inside IsDirectory and stay cached
 * under _sync until Flush. Headers, ModifiedTime, Metadata and GetBlobType all read through that
 * cache. Load and GetInernalParent find the owning container by walking the Parent chain, and
 * create a ContainerRoot when no suitable ancestor exists. A copy to another CloudItem first tries
 * a copy from a signed URL and polls until it ends, and falls back to base.OpenWith when the
 * service refuses a cross-account copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Azure.Exceptions;
using TorbeRo.AzureClient.Properties;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

using TorbeRo.AzureClient.Command;
using TorbeRo.Client.Security;

using Settings = TorbeRo.Client.Options.Settings;
using CancellationToken = CancelToken;
using ETagValue = ChunkRange;
using HeaderCollection = CaseInsensitiveDictionary;
using IEntry = CloudNode;
using IFileInfo = IOFile;
using IOperationContext = ResumableRangeTracker;
using IOTargetObject = StorageFolder;
using IRequest = StorageProviderBase;
using PathUtil = PathHelper;
using ProxyHelper = TorbeRo.ShortUrl.Api.ShortUrlHelper;

/// <summary>
/// A single blob inside a container. Headers and existence are fetched lazily and cached under
/// _sync until Flush clears them.
/// </summary>
public class BlobItem : IFileInfo, IItemSource, IWebItem, IUploader, IRangeStreamSource
{
    /// <summary>
    /// Name of the container holding the blob; every storage call passes it together with
    /// mAbsolutePath.
    /// </summary>
    private string mContainer;
    /// <summary>
    /// Full '/'-separated blob name inside the container. Key, FullPath and the URL builders use
    /// it, and DeleteWith rewrites it after a rename.
    /// </summary>
    private string mAbsolutePath;
    /// <summary>
    /// ContainerRoot that Load creates when no Bucket or ExternalBucket ancestor exists. It is
    /// created once under _sync and then reused.
    /// </summary>
    private CloudItem mParentContainer;
    /// <summary>
    /// Header values from the last metadata call, or null when none has been fetched yet. Only
    /// IsDirectory sets it and Flush clears it.
    /// </summary>
    private Dictionary<string, string> mHeaders;
    /// <summary>
    /// Options passed in at construction; may be null. GetBlobType looks here before it falls back
    /// to Metadata.
    /// </summary>
    private Dictionary<string, string> mOptions;
    /// <summary>
    /// Backing field of IsCached. When it is true, Name returns the full blob name instead of Path.
    /// </summary>
    private bool mSaveInOneContainer;
    /// <summary>
    /// Guards mHeaders, mExists and mParentContainer. Monitor locks are re-entrant, so Headers can
    /// call Init, which reads IsDirectory, which calls Load, and each of them takes this lock on
    /// the same thread without deadlock.
    /// </summary>
    private object _sync = new object();
    /// <summary>
    /// Existence result from the metadata call; it is null until IsDirectory runs and again after
    /// Flush.
    /// </summary>
    private bool? mExists = null;

    /// <summary>
    /// Reading IsDirectory fills mHeaders as a side effect. The returned value itself is not needed
    /// here.
    /// </summary>
    private void Init()
    {
        bool exists = this.IsDirectory;
    }

    private String Container
    {
        get { return this.mContainer; }
    }

    internal BlobItem() { }

    internal BlobItem(Settings settings, IOTargetObject parent, String container, String absolutePath, long len, DateTime dt,
                      Dictionary<string, string> options)
        : base(settings, parent, len, dt)
    {
        _sync = new object();
        mExists = null;

        // Only the last segment becomes path. For "docs/img/a.txt", path is "a.txt" and the whole
        // string stays in mAbsolutePath.
        String[] parts = absolutePath.Split('/');

        AssignKind(ObjectType.File);

        this.path = parts[parts.Length - 1];
        this.mContainer = container;
        this.mAbsolutePath = absolutePath;
        this.mOptions = options;
    }

    public bool IsCached
    {
        get { return this.mSaveInOneContainer; }
        set { this.mSaveInOneContainer = value; }
    }

    public override string Name
    {
        get
        {
            if (this.IsCached)
            {
                return this.mAbsolutePath;
            }
            else
            {
                return this.Path;
            }
        }
    }

    public override string Key
    {
        get { return this.mAbsolutePath; }
    }

    public override DateTime ModifiedTime
    {
        get
        {
            // The custom modify-date header wins over the stored timestamp. Each Headers read
            // builds a new HeaderSet, so this getter builds one twice when the header is present,
            // and the first read may call the service.
            if (Headers.ContainsKey(CustomModifyDateHeaderName))
            {
                try
                {
                    // DateTime.Parse uses the current culture. Any parse failure is swallowed, and
                    // the getter then returns base.ModifiedTime.
                    return DateTime.Parse(Headers[CustomModifyDateHeaderName].Value);
                }
                catch
                {
                }
            }
            return base.ModifiedTime;
        }
    }

    /// <summary>
    /// Clearing both fields forces the next Headers or IsDirectory access to query the service
    /// again.
    /// </summary>
    public override void Flush()
    {
        lock (_sync)
        {
            this.mHeaders = null;
            this.mExists = null;
        }
    }

    public override void RemoveWith(IOperationContext sync)
    {
        // The client is built with sync, so a non-null sync must be a CommandBase, as
        // ClientFactory requires.
        BlobStorageClient client = ClientFactory.CreateClientWithContext(this.Settings, sync);
        client.RemovePermissionsOnContration(this.mContainer, this.mAbsolutePath);
    }

    /// <summary>
    /// Each call builds a new client with the global encryption and compression options, because no
    /// operation context is passed.
    /// </summary>
    protected BlobStorageClient CreateAzureClient()
    {
        return ClientFactory.CreateClient(this.Settings);
    }

    public override bool IsDirectory
    {
        get
        {
            lock (_sync)
            {
                if (this.mExists == null)
                {
                    HeaderCollection headers = null;
                    bool exists = false;
                    // A blob not found is recorded as "does not exist" with empty headers. That
                    // result stays cached until Flush runs; any other failure is raised and not
                    // cached.
                    try
                    {
                        // Load's result is not used here. The call runs for its side effects: it
                        // may create mParentContainer and may mark a shared container as
                        // ExternalBucket. Any failure other than a 404 propagates and leaves
                        // mExists null, so the next read tries again.
                        this.Load();

                        BlobStorageClient azure = this.CreateAzureClient();

                        // GetMetaData returns whether the blob exists and fills headers with the
                        // blob's response headers.
                        exists = azure.GetMetaData(this.mContainer, this.mAbsolutePath, out headers);
                    }
                    catch (Status404Exception)
                    {

                    }
                    if (headers == null)
                    {
                        this.mHeaders = new Dictionary<string, string>();
                    }
                    else
                    {
                        // The copy uses the default case-sensitive key comparer, so lookups in
                        // mHeaders match case exactly.
                        this.mHeaders = new Dictionary<string, string>(headers);
                    }
                    this.mExists = exists;
                }
                return this.mExists.Value;
            }
        }
    }

    public override Stream OpenStream(CancellationToken state)
    {
        // No range is passed, so GetFileStream decodes the content unless DoNotDecompressDecrypt
        // is set.
        return this.GetFileStream(null, state);
    }

    private Stream GetFileStream(ETagValue range, CancellationToken state)
    {
        BlobStorageClient azure = this.CreateAzureClient();
        // Either a range or the DoNotDecompressDecrypt option selects the raw read. Otherwise the
        // content is read through GetReadStream with the global DecryptionPassword, and
        // LengthLimitedStream caps it at GetBaseSize() bytes.
        if (range != null || ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
        {
            return azure.OpenRawRead(this.mContainer, this.mAbsolutePath, range, state);
        }
        return new LengthLimitedStream(azure.GetReadStream(this.mContainer, this.mAbsolutePath, (ETagValue)null, false, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, state), GetBaseSize());
    }

    /// <summary>
    /// Copies each entry of t into headers by its Name and Value, then removes a fixed list of
    /// names so they are not sent with a copy or an upload. SaveHeaders removes the same names plus
    /// four more.
    /// </summary>
    private void CollectHeaders(HeaderCollection headers, HeaderSet t)
    {
        foreach (var kv in t)
        {
            headers.Add(kv.Value.Name, kv.Value.Value);
        }

        headers.Remove(HeaderNames.HeaderKey10);
        headers.Remove(HeaderNames.HeaderKey49);
        headers.Remove(HeaderNames.HeaderKey13);
        headers.Remove(HeaderNames.HeaderKey20);
        headers.Remove(HeaderNames.HeaderKey19);
        headers.Remove(HeaderNames.HeaderKey30);
        headers.Remove(HeaderNames.HeaderKey45);

        headers.Remove(StorageConstants.ResponseHeaderNames.CopySourceHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.CacheControlHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.CacheControlValue);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentLengthValue);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentLanguageHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentTypeValue);
    }

    /// <summary>
    /// Returns the nearest ContainerRoot found by walking Parent upward from this item. When there
    /// is none, a new AzureFileSystemProvider from GetChildren creates the item for mContainer.
    /// That is a fresh object on every such call, unlike the cached mParentContainer in Load.
    /// </summary>
    private ContainerRoot GetInernalParent()
    {
        IEntry parent = this;
        while (parent != null)
        {
            ContainerRoot tmpParent = parent as ContainerRoot;
            if (tmpParent != null)
            {
                return tmpParent;
            }
            parent = parent.Parent;
        }

        AzureFileSystemProvider provider = (AzureFileSystemProvider)this.GetChildren();
        return (ContainerRoot)provider.CreateFileItem(this.mContainer);
    }


    public override IEntry OpenWith(IOTargetObject dest, string newName, IOperationContext state)
    {
        if (dest is CloudItem)
        {
            // The target blob keeps this item's Name unless newName is given.
            string n = newName ?? this.Name;
            var destFile = (BlobItem)dest.GetFile(n);
            // The state must be a CommandBase here; any other type throws InvalidCastException.
            var gState = (CommandBase)state;

            // The overwrite check runs only when the command has a strategy and the target blob
            // already exists. Reading IsDirectory also caches the target's existence and headers.
            if (gState.GetStrategy() != null && destFile.IsDirectory)
            {
                // When state.Run() returns false, ResolveOverwrite is called with the strategy
                // before its response is read.
                if (!state.Run())
                {
                    IEntry.ResolveOverwrite((ICloudObject)state, gState.GetStrategy());
                }

                // A No or AllNo response skips this blob by returning null, without copying.
                if (UserResponse.No == gState.GetStrategy().Response() || UserResponse.AllNo == gState.GetStrategy().Response())
                {
                    return null;
                }
            }

            // Headers carried by the command go with the copy, minus the names that CollectHeaders
            // removes.
            var headers = new HeaderCollection(false);
            if (gState.Headers != null)
            {
                this.CollectHeaders(headers, gState.Headers);
            }

            // The copy runs on a client for the destination's account, built with the operation
            // context.
            BlobStorageClient azure = ClientFactory.CreateClientWithContext(((IEntry)dest).Settings, state);

            ContainerRoot srcContainer = GetInernalParent();
            UrlType urlType = ((AzureSettings)this.Settings).UseSSL ? UrlType.Security : UrlType.Normal;
            string source;

            // A container with no public access gets a source URL whose SAS expires 7 days from
            // now. Any other access level gets the URL built without an expiry.
            // ContainerRoot.GetClient fetches the access level once and caches it.
            if (srcContainer.GetClient.AccessLevel == ContainerPublicAccessType.None)
            {
                source = this.GetUrl(urlType, null, DateTime.Now.AddDays(7d));
            }
            else
            {
                source = this.GetSignedUrl(urlType, null);
            }

            try
            {
                // CopyBlob starts a service-side copy from the source URL into the destination
                // container and key. WaitForCopy then polls the destination until the copy status
                // leaves its polling value.
                azure.CopyBlob(source, ((CloudItem)dest).Bucket, destFile.Key, (string)null, headers, (CancellationToken)state);
                destFile.WaitForCopy(state);
                var res = state as ICloudObject;
                if (res != null)
                {
                    // On success, the progress position is set to the full source size. The method
                    // returns the destination folder, not destFile.
                    res.SetPosition(GetBaseSize());
                }

                return dest;
            }
            catch (CopyAcrossAccountsNotSupportedException)
            {
                // Fallback when the service refuses a cross-account copy. The command receives
                // this blob's headers that are not in the default header map, not marked System
                // and not HeaderKey11, so base.OpenWith can carry them. A command header with the
                // same key is overwritten.
                if (gState.Headers == null)
                    gState.SetHeaders(new HeaderSet());

                foreach (var header in Headers)
                {
                    if (!DefaultNameProvider.Instance.Contains(header.Key) &&
                        !header.Value.System &&
                        header.Key != HeaderNames.HeaderKey11)
                    {
                        gState.Headers[header.Key] = header.Value;
                    }
                }

                {
                    // The source's blob type goes onto whichever command type the Tag holds; when
                    // GetBlobType is null, the enum default is used. Upload reads
                    // BlobCommand.BlobType to choose the page-blob path.
                    var comParam1 = gState.Tag as BlobCommand;
                    if (comParam1 != null)
                    {
                        comParam1.BlobType = this.GetBlobType.GetValueOrDefault();
                    }

                    var comParam2 = gState.Tag as DefaultCommand;
                    if (comParam2 != null)
                    {
                        comParam2.BlobType = this.GetBlobType.GetValueOrDefault();
                    }
                }


                Logger.a(Localization.ServiceNames.BT(), destFile);
                return base.OpenWith(dest, newName, state);
            }
        }
        else
        {
            return base.OpenWith(dest, newName, state);
        }
    }

    /// <summary>
    /// Polls this blob's headers, sleeping between reads for as long as the estimator says. It
    /// returns on the success status or when no status header is present. It throws
    /// OperationCanceledException on cancellation and a plain Exception for any other final status.
    /// </summary>
    private void WaitForCopy(IOperationContext state)
    {
        TransferEstimator estimator = new TransferEstimator(state);
        estimator.Start(DateTime.UtcNow);
        try
        {
            object signal = new object();
            // The cancel handler pulses signal, which ends the Monitor.Wait below before its
            // timeout. A pulse sent while no thread is waiting is lost, but the cancel check after
            // the timed wait still sees the flag.
            if (state != null)
            {
                ((CancellationToken)state).AddCancelledHandler(new EventHandler(delegate
                {
                    lock (signal)
                    {
                        System.Threading.Monitor.Pulse(signal);
                    }
                }));
            }

            lock (signal)
            {
                string status;
                string reason;
                while (true)
                {
                    // Monitor.Wait releases the lock on signal while it sleeps, which lets the
                    // cancel handler take the lock and pulse.
                    System.Threading.Monitor.Wait(signal, (int)estimator.TimeUntilNextAttempt().TotalMilliseconds);
                    if (state != null && ((CancellationToken)state).Cancelled)
                    {
                        throw new OperationCanceledException();
                    }

                    // Flush drops the cached headers, so each pass reads fresh copy state from the
                    // service.
                    this.Flush();
                    // If the status header is missing, the wait ends as if the copy were done,
                    // after a log entry.
                    if (!Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentMd5Header))
                    {
                        Logger.B(Localization.ServiceNames.Bx(), StorageConstants.ResponseHeaderNames.ContentMd5Header);
                        return;
                    }

                    status = Headers[StorageConstants.ResponseHeaderNames.ContentMd5Header].Value;
                    Logger.a(Localization.ServiceNames.Bt(), status);

                    reason = null;
                    if (Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentMd5Value))
                    {
                        reason = Headers[StorageConstants.ResponseHeaderNames.ContentMd5Value].Value;
                        Logger.a(Localization.ServiceNames.BU(), reason);
                    }

                    long copied = 0L;
                    long total = 0L;
                    // Progress text has the form "copied/total": "512/2048" gives copied 512 and
                    // total 2048. Text without a '/' or with non-numeric parts throws from the
                    // index or from long.Parse.
                    if (Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentEncodingHeader))
                    {
                        string progress = Headers[StorageConstants.ResponseHeaderNames.ContentEncodingHeader].Value;
                        Logger.a(Localization.ServiceNames.Bu(), progress);
                        string[] parts = progress.Split('/');
                        copied = long.Parse(parts[0]);
                        total = long.Parse(parts[1]);
                    }

                    // Only the BV() status keeps polling. Any other value leaves the loop, keeping
                    // status and reason from this pass.
                    if (status != Localization.ServiceNames.BV())
                    {
                        break;
                    }

                    // The progress goes to the estimator, which sets the next wait interval and
                    // the pending count logged below.
                    estimator.RecordProgress(copied, total);
                    Logger.a(Localization.ServiceNames.Bv(), estimator.TimeUntilNextAttempt(), estimator.PendingCount);
                }

                // The BW() status counts as success. Bw() produces the strAborted message and any
                // other status the strFailed message, with the reason appended when one is
                // present.
                if (status == Localization.ServiceNames.BW())
                {
                    return;
                }

                string message = status == Localization.ServiceNames.Bw() ? Resources.strAborted : Resources.strFailed;
                if (reason != null)
                {
                    message = string.Format(Localization.ServiceNames.BX(), message, Resources.strReason, reason);
                }
                throw new Exception(message);
            }
        }
        finally
        {
            // The estimator is stopped on success, on cancellation and on failure alike.
            estimator.Stop();
        }
    }

    /// <summary>
    /// Calls TransferWith into the parent folder under newName, then points this item at the new
    /// name. The fields change only after TransferWith returns, so a throwing transfer leaves the
    /// old name. When Parent is null, a CloudItem for the key's parent path stands in.
    /// </summary>
    public override void DeleteWith(string newName, IOperationContext sync)
    {
        IOTargetObject parent = (IOTargetObject)this.Parent;
        if (parent == null)
        {
            parent = new CloudItem(this.Settings, this.Container, PathUtil.GetParentPath(this.Key, '/'));
        }
        this.TransferWith(parent, newName, sync);
        this.mAbsolutePath = PathUtil.GetParentPath(this.mAbsolutePath, '/') + Localization.ServiceNames.g() + newName;
        this.path = newName;
    }

    /// <summary>
    /// Load runs only for its side effects, and acl is reset to null.
    /// </summary>
    protected override void LoadAcl()
    {
        this.Load();
        acl = null;
    }

    public override Dictionary<string, string> Metadata
    {
        get
        {
            // Built once and not refreshed by Flush. Add throws if a header already uses the account
            // or container key.
            if (metadata == null)
            {
                metadata = new Dictionary<string, string>();
                foreach (var kv in Headers)
                {
                    metadata.Add(kv.Key, kv.Value.Value);
                }
                // The account name and the container are added after the header entries, under
                // fixed keys.
                metadata.Add(Localization.ServiceNames.BL(), ((AzureSettings)this.Settings).Account);
                metadata.Add(Localization.ServiceNames.Bk(), this.mContainer);
            }
            return metadata;
        }
    }

    public override bool CanDownloadInParallel()
    {
        return false;
    }

    public override string ToString()
    {
        return this.Key;
    }

    /// <summary>
    /// Gets the URL for uploading/downloading the data from Azure Storage
    /// </summary>
    /// <param name="urlType">Scheme of the generated URL</param>
    /// <param name="cname">CNAME is used to specify the CDN (Content Delivery Network)</param>
    /// <param name="expireDate">Expire Date for generated file</param>
    /// <returns>The URL address</returns>
    [Obfuscation]
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
    {
        return ClientFactory.BuildUrl(this.Settings, this.mContainer, this.mAbsolutePath, cname, urlType, expireDate);
    }

    [Obfuscation]
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bittorrent, bool chilpIt)
    {
        // With neither flag set, a Folder item gets the URL without an expiry and any other item
        // gets one valid until expireDate. When both flags are set, the chilpIt branch runs;
        // bittorrent alone returns an empty string.
        if (!bittorrent && !chilpIt)
        {
            if (ObjectType.Folder == base.Kind)
            {

                return GetSignedUrl(urlType, cname);
            }
            else
            {
                return ClientFactory.BuildUrl(this.Settings, this.mContainer, this.mAbsolutePath, cname, urlType, expireDate);
            }
        }
        else if (chilpIt)
        {
            // DefaultWebProxy reaches the helper only when it is a WebProxy; otherwise the `as`
            // cast passes null.
            ProxyHelper proxy = new ProxyHelper(
                System.Net.WebRequest.DefaultWebProxy as System.Net.WebProxy);

            string res = this.GetUrl(urlType, cname, expireDate);
            res = proxy.GetShortUrl(res, ProxyHelper.ShortenUrlSite.ChilpIt);
            // When the link is secure and its short form begins with BM(), Bm() is inserted after
            // the first four characters.
            if (urlType == UrlType.Security && res.StartsWith(Localization.ServiceNames.BM()))
            {
                res = res.Insert(4, Localization.ServiceNames.Bm());
            }

            return res;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the URL for uploading/downloading the data from Azure Storage
    /// </summary>
    /// <param name="cname">CNAME is used to specify the CDN (Content Delivery Network)</param>
    public string GetSignedUrl(UrlType urlType, string cname)
    {
        return  ClientFactory.BuildUrl(this.Settings, this.mContainer, this.mAbsolutePath, cname, urlType, null);
    }


    public CloudItem Load()
    {
        IEntry parent = this;

        // The walk starts at this item itself and stops at the first Bucket or ExternalBucket.
        while (parent != null && (parent.Kind != ObjectType.Bucket && parent.Kind != ObjectType.ExternalBucket))
        {
            parent = parent.Parent;
        }

        // With no container ancestor, a ContainerRoot for mContainer is created once and reused on
        // later calls.
        if (parent == null)
        {
            lock (_sync)
            {
                if (this.mParentContainer == null)
                {
                    this.mParentContainer = new ContainerRoot(this.Settings, this.mContainer);
                }
            }
            parent = this.mParentContainer;
        }

        var account = this.Settings as AzureSettings;
        // A container named in the account's SharedToMe is switched to ExternalBucket, including
        // an ancestor found in the tree. The method returns null when the item found is not a
        // CloudItem.
        if (account != null && account.SharedToMe.Contains(parent.Name))
        {
            parent.SetKind(ObjectType.ExternalBucket);
        }

        return parent as CloudItem;
    }

    private static HeaderSet CreateFrom(Dictionary<string, string> httpHeaders)
    {
        var res = new HeaderSet();
        foreach (KeyValuePair<string, string> kv in httpHeaders)
        {
            // Each header is marked System by checking its key against the global HttpHeaders
            // options.
            var hfHeader = new HttpFileHeader(kv.Key, kv.Value, ClientEnvironment.Instance().GetGlobalOptions().HttpHeaders.IsSystemHeader(kv.Key));
            res.Add(hfHeader.Name, hfHeader);
        }

        return res;
    }

    [Obfuscation]
    public override HeaderSet Headers
    {
        get
        {
            // Monitor.Enter and Exit take the same lock as lock(_sync) elsewhere. An empty cache
            // triggers the metadata call through Init. Each call returns a new HeaderSet, so
            // changes made to it do not reach the cache.
            System.Threading.Monitor.Enter(this._sync);
            try
            {
                if (this.mHeaders == null)
                {
                    Init();
                }
                return CreateFrom(mHeaders);
            }
            finally
            {
                System.Threading.Monitor.Exit(this._sync);
            }
        }
    }

    [Obfuscation]
    public void HandleDateModifyHeader(ref HeaderCollection headers, DateTime dateModify)
    {
        // Passes CustomModifyDateHeaderName, the header that ModifiedTime reads back.
        PathUtil.A(ref headers, dateModify, CustomModifyDateHeaderName);
    }

    [Obfuscation]
    public string CustomModifyDateHeaderName
    {
        get
        {
            return StorageConstants.ResponseHeaderNames.CopyProgressValue;
        }
    }

    [Obfuscation]
    public void SaveHeaders(HeaderSet headers, IOperationContext sync)
    {
        BlobStorageClient azure = this.CreateAzureClient();
        var tmpHeaders = new HeaderCollection(false);
        foreach (var kv in headers)
        {
            tmpHeaders.Add(kv.Key, kv.Value.Value);
        }

        tmpHeaders.Remove(HeaderNames.HeaderKey10);
        tmpHeaders.Remove(HeaderNames.HeaderKey49);
        tmpHeaders.Remove(HeaderNames.HeaderKey13);
        tmpHeaders.Remove(HeaderNames.HeaderKey20);
        tmpHeaders.Remove(HeaderNames.HeaderKey19);
        tmpHeaders.Remove(HeaderNames.HeaderKey30);
        tmpHeaders.Remove(HeaderNames.HeaderKey45);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CopySourceHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CacheControlHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CacheControlValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentLengthValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentLanguageHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentTypeValue);
        // Beyond CollectHeaders' list, this also strips the lease-state, copy-id and
        // LastModifiedHeader names. LastModifiedHeader is the Metadata key that GetBlobType reads.
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LeaseStateValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LeaseStateHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CopyIdHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LastModifiedHeader);

        azure.SetBlobPropertiesAndMetaData(this.mContainer, this.mAbsolutePath, tmpHeaders);
    }

    public override string FullPath
    {
        get
        {
            // The result is the container name, the g() separator, then Key.
            return this.mContainer + Localization.ServiceNames.g() + this.Key;
        }
    }

    public override IHeaderCollection GetHeaderMap()
    {
        return DefaultNameProvider.Instance;
    }

    /// <summary>
    /// The header names an upload into this blob understands: the same map GetHeaderMap gives.
    /// </summary>
    public IHeaderCollection UploadOptions()
    {
        return GetHeaderMap();
    }

    /// <summary>
    /// The commands a blob offers are the ones its folder offers.
    /// </summary>
    public override CommandExecutor GetItemState()
    {
        return CommandFactory.CreateSyncArgs;
    }

    public override IRequest GetChildren()
    {
        // A new provider is created on each call.
        return new AzureFileSystemProvider(this.Settings);
    }

    /// <summary>
    /// sync, when given, must be a CommandBase. A page blob chosen by the command uses the chunked path with
    /// the configured parallel setting. Everything else goes through the single-block path, which
    /// always runs in parallel.
    /// </summary>
    public void Upload(Stream stream, long length, IOperationContext sync, CommandObserver target)
    {
        // Command headers are added to target before RemoveSystemHeaders runs over it.
        if (sync != null && ((CommandBase)sync).Headers != null)
        {
            var headers = new HeaderCollection(false);
            this.CollectHeaders(headers, ((CommandBase)sync).Headers);
            base.AddHeaders(headers, target);
        }
        base.RemoveSystemHeaders(target);

        // Encryption and compression come from the command when sync is given, and from the global
        // options otherwise.
        EncryptionSettings encryptionSettings = sync == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings : ((CommandBase)sync).GetEncryptionSettings();
        bool useCompression = sync == null ? ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression : ((CommandBase)sync).GetUseCompression();

        bool pageBlob = false;
        var jobState = sync as CommandBase;
        if (jobState != null)
        {
            var command = jobState.Tag as BlobCommand;
            if (command != null)
            {
                pageBlob = command.BlobType == BlobType.PageBlob;
            }
        }

        if (pageBlob)
        {
            // The cast to CancellationToken needs sync to be a CancelToken as well; a null sync
            // passes through as null.
            this.UploadChunked(stream, length, (CancellationToken)sync, encryptionSettings, useCompression, target);
            return;
        }
        this.UploadSingleBlock(stream, length, (CancellationToken)sync, encryptionSettings, useCompression, target);
    }

    protected void UploadChunked(Stream stream, long length, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression, CommandObserver target)
    {
        // Parallelism follows the global UseParallelUpload setting, and Parent must be a CloudItem
        // for the cast to succeed.
        BlobStorageClient azure = this.CreateAzureClient();
        PageBlobUpload upload = new PageBlobUpload(this, (CloudItem)this.Parent, this.Container, this.mAbsolutePath, length, azure, target, useCompression, encryptionSettings, token);
        this.RunChunkUpload(upload, stream, length, AdvancedOptions.Instance.UseParallelUpload, token, encryptionSettings, useCompression);
    }

    protected void RunChunkUpload(IChunkUpload upload, Stream stream, long length, bool parallel, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression)
    {
        // A token that also implements IBlobProperties supplies the encryption key; otherwise key
        // stays null.
        IBlobProperties properties = token as IBlobProperties;
        byte[] key = null;
        if (properties != null)
        {
            key = properties.Key;
        }

        // Chunks are cut at the global ChunkSize starting from offset 0. The writer is disposed
        // whether the upload ends or fails.
        using (EncryptedChunkWriter chunks = new EncryptedChunkWriter(stream, length, AdvancedOptions.Instance.ChunkSize, encryptionSettings, useCompression, key, 0L))
        {
            ChunkUploader uploader = new ChunkUploader(chunks, parallel, true, upload);
            uploader.Progress += new EventHandler<ProgressEventArgs>(delegate(object sender, ProgressEventArgs e)
            {
                // Progress goes to the token as position and total. With a null token it is
                // dropped.
                if (token != null)
                {
                    token.ApplyRange(new ProgressEventArgs(e.GetPosition(), e.GetTotal()));
                }
            });

            try
            {
                uploader.Start(length, token);
                // In parallel mode, a token found cancelled after Start returns is turned into an
                // OperationCanceledException.
                if (parallel && token != null && token.Cancelled)
                {
                    throw new OperationCanceledException();
                }
            }
            catch
            {
                // On any failure with a cancelled token, the partial blob is removed and then the
                // original exception is rethrown. If RemoveWith throws, its exception propagates
                // instead.
                if (token != null && token.Cancelled)
                {
                    this.RemoveWith(token as IOperationContext);
                }
                throw;
            }
        }
    }

    protected void UploadSingleBlock(Stream stream, long length, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression, CommandObserver target)
    {
        var headers = new HeaderCollection(false);
        // The content type that MimeLookup finds for the blob path is stored under the EtagHeader
        // name.
        headers.Add(StorageConstants.ResponseHeaderNames.EtagHeader, MimeLookup.FindContentType(this.mAbsolutePath));
        base.AddHeaders(headers, target);
        BlobStorageClient azure = this.CreateAzureClient();
        IChunkUpload upload = new BlockBlobUpload(this, (CloudItem)this.Parent, this.Container, this.mAbsolutePath, length, azure, target, useCompression, encryptionSettings, token);
        this.RunChunkUpload(upload, stream, length, true, token, encryptionSettings, useCompression);
    }

    public Stream OpenRange(long offset, long length, CancellationToken token)
    {
        ETagValue range;
        // && binds before ||, so offset -1, or offset 0 with length -1, reads the whole blob with
        // no range. (0, -1) and (-1, 50) give no range; (100, -1) gives a range from offset 100
        // with length -1.
        if (offset == -1L || offset == 0L && length == -1L)
        {
            range = null;
        }
        else
        {
            range = ETagValue.Create(offset, length);
        }
        BlobStorageClient azure = this.CreateAzureClient();
        // This path always reads raw bytes, without the decoding that OpenStream applies by
        // default.
        return azure.OpenRawRead(this.mContainer, this.mAbsolutePath, range, token);
    }

    public BlobType? GetBlobType
    {
        get
        {
            // Listing options take precedence. Otherwise Metadata, whose first build may call the
            // service, is checked under the LastModifiedHeader key. Enum.Parse throws
            // ArgumentException when the text is not a BlobType name.
            if (this.mOptions != null && this.mOptions.ContainsKey(StorageConstants.Snapshot.BlobSnapshot))
            {
                return (BlobType)Enum.Parse(typeof(BlobType), this.mOptions[StorageConstants.Snapshot.BlobSnapshot]);
            }
            if (this.Metadata.ContainsKey(StorageConstants.ResponseHeaderNames.LastModifiedHeader))
            {
                return (BlobType)Enum.Parse(typeof(BlobType), this.Metadata[StorageConstants.ResponseHeaderNames.LastModifiedHeader]);
            }
            return null;
        }
    }
}
