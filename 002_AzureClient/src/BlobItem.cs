using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Azure.Exceptions;
using TorbeRo.AzureClient.Properties;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

using Settings = TorbeRo.Client.Options.Settings;

/// <summary>
/// A single blob inside a container. Headers and existence are fetched lazily and cached under
/// _sync until aT clears them.
/// </summary>
public class BlobItem : IFileInfo, IItemSource, IWebItem, IY, ic
{
    private string mContainer;
    private string mAbsolutePath;
    private CloudItem mParentContainer;
    private Dictionary<string, string> mHeaders;
    private Dictionary<string, string> mOptions;
    private bool mSaveInOneContainer;
    private object _sync = new object();
    private bool? mExists = null;

    /// <summary>
    /// Reading CheckExists fills mHeaders as a side effect. The returned value itself is not needed
    /// here.
    /// </summary>
    private void Init()
    {
        bool exists = this.CheckExists;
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

        // The name is the last slash-separated segment. For example, "a/b/c.txt" gives "c.txt",
        // and a path ending in "/" gives an empty name.
        String[] parts = absolutePath.Split('/');

        base.A(ObjectType.AzureBlob);

        this.BRj = parts[parts.Length - 1];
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
            // When IsCached is set, the whole path inside the container is shown as the name.
            if (this.IsCached)
            {
                return this.mAbsolutePath;
            }
            else
            {
                return this.Ed();
            }
        }
    }

    public override string DisplayPath
    {
        get { return this.mAbsolutePath; }
    }

    public override DateTime @as
    {
        get
        {
            // The custom modify-date header wins when it parses. An unparsable value falls back to
            // the base date without an error.
            if (Headers.ContainsKey(CustomModifyDateHeaderName))
            {
                try
                {
                    return DateTime.Parse(Headers[CustomModifyDateHeaderName].Value);
                }
                catch
                {
                }
            }
            return base.@as;
        }
    }

    /// <summary>
    /// Clearing both fields forces the next Headers or CheckExists access to query the service
    /// again.
    /// </summary>
    public override void aT()
    {
        lock (_sync)
        {
            this.mHeaders = null;
            this.mExists = null;
        }
    }

    public override void ApplyAcl(IOperationContext sync)
    {
        BlobStorageClient client = ClientFactory.CreateClientWithContext(this.Ee(), sync);
        client.a(this.mContainer, this.mAbsolutePath);
    }

    protected BlobStorageClient CreateAzureClient()
    {
        return ClientFactory.CreateClient(this.Ee());
    }

    public override bool CheckExists
    {
        get
        {
            // The lock makes concurrent callers wait for a single lookup instead of each sending
            // one.
            lock (_sync)
            {
                if (this.mExists == null)
                {
                    HeaderCollection headers = null;
                    bool exists = false;
                    // Any exception during the lookup is recorded as "does not exist" with empty
                    // headers. That result stays cached until aT runs.
                    try
                    {
                        this.Load();

                        BlobStorageClient azure = this.CreateAzureClient();

                        exists = azure.A(this.mContainer, this.mAbsolutePath, out headers);
                    }
                    catch (Exception)
                    {

                    }
                    if (headers == null)
                    {
                        this.mHeaders = new Dictionary<string, string>();
                    }
                    else
                    {
                        this.mHeaders = new Dictionary<string, string>(headers);
                    }
                    this.mExists = exists;
                }
                return this.mExists.Value;
            }
        }
    }

    public override Stream at(CancellationToken state)
    {
        return this.GetFileStream(null, state);
    }

    private Stream GetFileStream(ETagValue range, CancellationToken state)
    {
        BlobStorageClient azure = this.CreateAzureClient();
        // Ranged reads and the raw-download option both return the stored bytes without
        // decompression or decryption. Otherwise the stream is decoded with the global password
        // and capped at ET().
        if (range != null || AppContext.A().a().AdvancedOptions.DoNotDecompressDecrypt)
        {
            return azure.ay(this.mContainer, this.mAbsolutePath, range, state);
        }
        return new LengthLimitedStream(azure.A(this.mContainer, this.mAbsolutePath, (ETagValue)null, false, AppContext.A().a().AdvancedOptions.DecryptionPassword, state), ET());
    }

    /// <summary>
    /// Headers are copied first, then the listed names are removed before the set is sent with a
    /// copy or an upload.
    /// </summary>
    private void CollectHeaders(HeaderCollection headers, IHeaderCollection t)
    {
        foreach (var kv in t)
        {
            headers.Add(kv.Value.Name, kv.Value.Value);
        }

        headers.Remove(HeaderNames.aYR);
        headers.Remove(HeaderNames.ayk);
        headers.Remove(HeaderNames.aYs);
        headers.Remove(HeaderNames.aYW);
        headers.Remove(HeaderNames.aYv);
        headers.Remove(HeaderNames.ayB);
        headers.Remove(HeaderNames.ayi);

        headers.Remove(StorageConstants.ResponseHeaderNames.CopySourceHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.CacheControlHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.CacheControlValue);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentLengthValue);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentLanguageHeader);
        headers.Remove(StorageConstants.ResponseHeaderNames.ContentTypeValue);
    }

    /// <summary>
    /// Walks up the parent chain to the nearest ContainerRoot. If none is found, one is created
    /// through a new provider for this blob's container.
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
            parent = parent.EG();
        }

        AzureFileSystemProvider provider = (AzureFileSystemProvider)this.CreateClient();
        return (ContainerRoot)provider.CreateFileItem(this.mContainer);
    }


    /// <summary>
    /// Cloud destinations get a copy done on the server. Any other destination uses the base copy.
    /// </summary>
    public override IEntry aU(IOTargetObject dest, string newName, IOperationContext state)
    {
        if (dest is CloudItem)
        {
            string n = newName ?? this.Name;
            var destFile = (BlobItem)dest.CreateFileReference(n);
            var gState = (gJ)state;

            // The overwrite prompt applies only when one is configured and the target already
            // exists. A skip answer returns null and nothing is copied.
            if (gState.D() != null && destFile.CheckExists)
            {
                if (!state.A())
                {
                    IEntry.A((gi)state, gState.D());
                }

                if (UserResponse.Skip == gState.D().A() || UserResponse.SkipAll == gState.D().A())
                {
                    return null;
                }
            }

            var headers = new HeaderCollection(false);
            if (gState.Headers != null)
            {
                this.CollectHeaders(headers, gState.Headers);
            }

            BlobStorageClient azure = ClientFactory.CreateClientWithContext(((IEntry)dest).Ee(), state);

            ContainerRoot srcContainer = GetInernalParent();
            UrlType urlType = ((AzureSettings)this.Ee()).UseSSL ? UrlType.Https : UrlType.Http;
            string source;

            // A container with no public access gets a source link that expires in seven days.
            // Otherwise an unexpiring link is used.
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
                // Starting the copy does not mean it has finished, so the destination is polled
                // before success is reported.
                azure.A(source, ((CloudItem)dest).Bucket, destFile.DisplayPath, (string)null, headers, (CancellationToken)state);
                destFile.WaitForCopy(state);
                var res = state as gl;
                if (res != null)
                {
                    res.A(Eu());
                }

                return dest;
            }
            catch (CopyAcrossAccountsNotSupportedException)
            {
                // Fallback to a manual copy. Non-system headers that are not default-named and not
                // aYr are carried in the state so the copied blob keeps them.
                if (gState.Headers == null)
                    gState.Headers = new IHeaderCollection();

                foreach (var header in Headers)
                {
                    if (!DefaultNameProvider.Instance.EC(header.Key) &&
                        !header.Value.System &&
                        header.Key != HeaderNames.aYr)
                    {
                        gState.Headers[header.Key] = header.Value;
                    }
                }

                {
                    var comParam1 = gState.CommandParameters.A() as CommandBase;
                    if (comParam1 != null)
                    {
                        // The blob type is handed to the command. An unknown type becomes the enum
                        // default.
                        comParam1.A(this.GetBlobType.GetValueOrDefault());
                    }

                    var comParam2 = gState.CommandParameters.A() as DefaultCommand;
                    if (comParam2 != null)
                    {
                        comParam2.A(this.GetBlobType.GetValueOrDefault());
                    }
                }


                Logger.a(Localization.ServiceNames.BT(), destFile);
                return base.aU(dest, newName, state);
            }
        }
        else
        {
            return base.aU(dest, newName, state);
        }
    }

    /// <summary>
    /// Polls the destination's headers until its status differs from BV. The wait between polls
    /// comes from the estimator, and cancellation pulses the signal to wake the loop early.
    /// </summary>
    private void WaitForCopy(IOperationContext state)
    {
        TransferEstimator estimator = new TransferEstimator(state);
        estimator.Start(DateTime.UtcNow);
        try
        {
            object signal = new object();
            if (state != null)
            {
                ((CancellationToken)state).Di(new EventHandler(delegate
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
                    // A pulse sent before Wait starts is not remembered. The timed wait still
                    // returns, and the Cancelled check then runs.
                    System.Threading.Monitor.Wait(signal, (int)estimator.TimeUntilNextAttempt().TotalMilliseconds);
                    if (state != null && ((CancellationToken)state).Cancelled)
                    {
                        throw new OperationCanceledException();
                    }

                    // The cached headers are dropped so that each pass reads fresh values from the
                    // service.
                    this.aT();
                    // A missing status header ends the wait as a success, with only a log entry.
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
                    if (Headers.ContainsKey(StorageConstants.ResponseHeaderNames.ContentEncodingHeader))
                    {
                        string progress = Headers[StorageConstants.ResponseHeaderNames.ContentEncodingHeader].Value;
                        Logger.a(Localization.ServiceNames.Bu(), progress);
                        // Progress arrives as "copied/total". For example, "1024/4096" gives 1024
                        // and 4096. Any other format throws.
                        string[] parts = progress.Split('/');
                        copied = long.Parse(parts[0]);
                        total = long.Parse(parts[1]);
                    }

                    if (status != Localization.ServiceNames.BV())
                    {
                        break;
                    }

                    estimator.RecordProgress(copied, total);
                    Logger.a(Localization.ServiceNames.Bv(), estimator.TimeUntilNextAttempt(), estimator.PendingCount());
                }

                // BW counts as success. Bw produces the aborted message and any other status the
                // failed message, with the reason appended when present.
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
            estimator.Stop();
        }
    }

    public override void Rename(string newName, IOperationContext sync)
    {
        // Without a parent, a folder item is built from the container and the parent path.
        IOTargetObject parent = (IOTargetObject)this.EG();
        if (parent == null)
        {
            parent = new CloudItem(this.Ee(), this.Container, PathUtil.A(this.DisplayPath));
        }
        this.MoveItem(parent, newName, sync);
        // The path and name change only after MoveItem returns, so a throwing move leaves both
        // unchanged.
        this.mAbsolutePath = PathUtil.A(this.mAbsolutePath) + Localization.ServiceNames.g() + newName;
        this.BRj = newName;
    }

    protected override void ClearParent()
    {
        this.Load();
        BRk = null;
    }

    public override Dictionary<string, string> Properties
    {
        get
        {
            // Built once and not refreshed by aT. Add throws if a header already uses the account
            // or container key.
            if (BRM == null)
            {
                BRM = new Dictionary<string, string>();
                foreach (var kv in Headers)
                {
                    BRM.Add(kv.Key, kv.Value.Value);
                }
                BRM.Add(Localization.ServiceNames.BL(), ((AzureSettings)this.Ee()).Account);
                BRM.Add(Localization.ServiceNames.Bk(), this.mContainer);
            }
            return BRM;
        }
    }

    public override bool au()
    {
        return false;
    }

    public override string ToString()
    {
        return this.DisplayPath;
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
        return ClientFactory.BuildUrl(this.Ee(), this.mContainer, this.mAbsolutePath, cname, urlType, expireDate);
    }

    [Obfuscation]
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bittorrent, bool chilpIt)
    {
        // With only bittorrent set, the method returns an empty string.
        if (!bittorrent && !chilpIt)
        {
            if (ObjectType.AzureFolder == base.b())
            {

                return GetSignedUrl(urlType, cname);
            }
            else
            {
                return ClientFactory.BuildUrl(this.Ee(), this.mContainer, this.mAbsolutePath, cname, urlType, expireDate);
            }
        }
        else if (chilpIt)
        {
            ProxyHelper proxy = new ProxyHelper(
                (System.Net.WebProxy)System.Net.WebRequest.DefaultWebProxy);

            string res = this.GetUrl(urlType, cname, expireDate);
            res = proxy.A(res, ProxyHelper.jn.Chilp);
            if (urlType == UrlType.Https && res.StartsWith(Localization.ServiceNames.BM()))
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
        return  ClientFactory.BuildUrl(this.Ee(), this.mContainer, this.mAbsolutePath, cname, urlType, null);
    }


    public CloudItem Load()
    {
        IEntry parent = this;

        // Finds the nearest ancestor of container type. The fallback container is created once
        // under the lock and then reused.
        while (parent != null && (parent.b() != ObjectType.AzureContainer && parent.b() != ObjectType.AzureContainerItem))
        {
            parent = parent.EG();
        }

        if (parent == null)
        {
            lock (_sync)
            {
                if (this.mParentContainer == null)
                {
                    this.mParentContainer = new ContainerRoot(this.Ee(), this.mContainer);
                }
            }
            parent = this.mParentContainer;
        }

        var account = this.Ee() as AzureSettings;
        // Containers listed as shared to this account are retyped as AzureContainerItem.
        if (account != null && account.SharedToMe.Contains(parent.Name))
        {
            parent.a(ObjectType.AzureContainerItem);
        }

        return parent as CloudItem;
    }

    private static IHeaderCollection CreateFrom(Dictionary<string, string> httpHeaders)
    {
        var res = new IHeaderCollection();
        foreach (KeyValuePair<string, string> kv in httpHeaders)
        {
            var hfHeader = new HttpFileHeader(kv.Key, kv.Value, AppContext.A().a().HttpHeaders.a(kv.Key));
            res.Add(hfHeader.Name, hfHeader);
        }

        return res;
    }

    [Obfuscation]
    public override IHeaderCollection Headers
    {
        get
        {
            System.Threading.Monitor.Enter(this._sync);
            try
            {
                // Every call returns a new collection, so changing it does not alter the cached
                // headers.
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

    /// <summary>
    /// More names are stripped here than in CollectHeaders, including lease state, copy id and
    /// last-modified, before the headers are written.
    /// </summary>
    [Obfuscation]
    public void SaveHeaders(IHeaderCollection headers, IOperationContext sync)
    {
        BlobStorageClient azure = this.CreateAzureClient();
        var tmpHeaders = new HeaderCollection(false);
        foreach (var kv in headers)
        {
            tmpHeaders.Add(kv.Key, kv.Value.Value);
        }

        tmpHeaders.Remove(HeaderNames.aYR);
        tmpHeaders.Remove(HeaderNames.ayk);
        tmpHeaders.Remove(HeaderNames.aYs);
        tmpHeaders.Remove(HeaderNames.aYW);
        tmpHeaders.Remove(HeaderNames.aYv);
        tmpHeaders.Remove(HeaderNames.ayB);
        tmpHeaders.Remove(HeaderNames.ayi);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CopySourceHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CacheControlHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CacheControlValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentLengthValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentLanguageHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.ContentTypeValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LeaseStateValue);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LeaseStateHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.CopyIdHeader);
        tmpHeaders.Remove(StorageConstants.ResponseHeaderNames.LastModifiedHeader);

        azure.B(this.mContainer, this.mAbsolutePath, tmpHeaders);
    }

    public override string RelativePath
    {
        get
        {
            return this.mContainer + Localization.ServiceNames.g() + this.DisplayPath;
        }
    }

    public override IP aV
    {
        get { return DefaultNameProvider.Instance; }
    }

    public override IRequest CreateClient()
    {
        return new AzureFileSystemProvider(this.Ee());
    }

    /// <summary>
    /// sync, when given, must be a gJ. A page blob chosen by the command uses the chunked path with
    /// the configured parallel setting. Everything else goes through the single-block path, which
    /// always runs in parallel.
    /// </summary>
    public void UploadContent(Stream stream, long length, IOperationContext sync, jS target)
    {
        if (sync != null && ((gJ)sync).Headers != null)
        {
            var headers = new HeaderCollection(false);
            this.CollectHeaders(headers, ((gJ)sync).Headers);
            base.A(headers, target);
        }
        base.A(target);

        EncryptionSettings encryptionSettings = sync == null ? AppContext.A().a().AdvancedOptions.EncryptionSettings : ((gJ)sync).a();
        bool useCompression = sync == null ? AppContext.A().a().AdvancedOptions.UseCompression : ((gJ)sync).B();

        bool pageBlob = false;
        var jobState = sync as gJ;
        if (jobState != null)
        {
            var command = jobState.CommandParameters.A() as CommandBase;
            if (command != null)
            {
                pageBlob = command.A() == BlobType.PageBlob;
            }
        }

        if (pageBlob)
        {
            this.UploadChunked(stream, length, (CancellationToken)sync, encryptionSettings, useCompression, target);
            return;
        }
        this.UploadSingleBlock(stream, length, (CancellationToken)sync, encryptionSettings, useCompression, target);
    }

    protected void UploadChunked(Stream stream, long length, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression, jS target)
    {
        BlobStorageClient azure = this.CreateAzureClient();
        ec upload = new ec(this, (CloudItem)this.EG(), this.Container, this.mAbsolutePath, length, azure, target, useCompression, encryptionSettings, token);
        this.RunChunkUpload(upload, stream, length, TorbeRo.AzureClient.Options.AzureOptions.Instance.UseParallelUpload, token, encryptionSettings, useCompression);
    }

    protected void RunChunkUpload(IChunkUpload upload, Stream stream, long length, bool parallel, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression)
    {
        // The key is passed on only when the token also implements IBlobProperties. Otherwise it
        // stays null.
        IBlobProperties properties = token as IBlobProperties;
        byte[] key = null;
        if (properties != null)
        {
            key = properties.n();
        }

        using (gG chunks = new gG(stream, length, TorbeRo.AzureClient.Options.AzureOptions.Instance.ChunkSize, encryptionSettings, useCompression, key, 0L))
        {
            gc uploader = new gc(chunks, parallel, true, upload);
            uploader.A(new EventHandler<ProgressSnapshot>(delegate(object sender, ProgressSnapshot e)
            {
                if (token != null)
                {
                    token.Dj(new ProgressSnapshot(e.A(), e.a()));
                }
            }));

            try
            {
                uploader.A(length, token);
                // A cancelled parallel upload can return without throwing, so cancellation is
                // checked explicitly afterwards.
                if (parallel && token != null && token.Cancelled)
                {
                    throw new OperationCanceledException();
                }
            }
            catch
            {
                // On cancellation, ApplyAcl runs before the original exception is rethrown
                // unchanged.
                if (token != null && token.Cancelled)
                {
                    this.ApplyAcl(token as IOperationContext);
                }
                throw;
            }
        }
    }

    protected void UploadSingleBlock(Stream stream, long length, CancellationToken token, EncryptionSettings encryptionSettings, bool useCompression, jS target)
    {
        var headers = new HeaderCollection(false);
        headers.A(StorageConstants.ResponseHeaderNames.EtagHeader, EH.A(this.mAbsolutePath));
        target.A(headers);
        BlobStorageClient azure = this.CreateAzureClient();
        IChunkUpload upload = new b(this, (CloudItem)this.EG(), this.Container, this.mAbsolutePath, length, azure, target, useCompression, encryptionSettings, token);
        this.RunChunkUpload(upload, stream, length, true, token, encryptionSettings, useCompression);
    }

    public Stream OpenRange(long offset, long length, CancellationToken token)
    {
        ETagValue range;
        // An offset of -1, or an offset of 0 with a length of -1, reads the whole blob. Anything
        // else becomes a range, for example offset 100 with length 50.
        if (offset == -1L || offset == 0L && length == -1L)
        {
            range = null;
        }
        else
        {
            range = ETagValue.a(offset, length);
        }
        BlobStorageClient azure = this.CreateAzureClient();
        return azure.ay(this.mContainer, this.mAbsolutePath, range, token);
    }

    public BlobType? GetBlobType
    {
        get
        {
            // The type from the listing options is checked before Properties. Enum.Parse throws on
            // a name that BlobType does not define.
            if (this.mOptions != null && this.mOptions.ContainsKey(StorageConstants.Snapshot.BlobSnapshot))
            {
                return (BlobType)Enum.Parse(typeof(BlobType), this.mOptions[StorageConstants.Snapshot.BlobSnapshot]);
            }
            if (this.Properties.ContainsKey(StorageConstants.ResponseHeaderNames.LastModifiedHeader))
            {
                return (BlobType)Enum.Parse(typeof(BlobType), this.Properties[StorageConstants.ResponseHeaderNames.LastModifiedHeader]);
            }
            return null;
        }
    }
}
