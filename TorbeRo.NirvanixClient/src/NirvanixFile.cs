/*
 * Represents one stored object, addressed by a bucket name and a full key, inside the client's
 * file tree. Each remote call made here creates a fresh StorageClient through ClientFactory and
 * passes strBucket and pathValue. Response headers are cached in fileHttpHeaders by the
 * IsDirectory getter, read lazily by Headers and dropped by Flush; metadata is cached separately.
 * Copies between folders with matching credentials run on the server, while other destinations
 * fall back to the base class. URLs come from ClientFactory.BuildUrl, optionally with a download
 * suffix or passed through a shortening service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.NirvanixClient.Properties;
using TorbeRo.ShortUrl.Api;
using TorbeRo.NirvanixClient.Nirvanix;
using CommandSession = CloudNode;
using CommandRequest = StorageFolder;
using ItemReference = IOFile;
using ProgressSink = ResumableRangeTracker;
using HeaderCollection = HeaderSet;
using IPathProvider = StorageProviderBase;
using CommandFactoryBase = CommandExecutor;

/// <summary>
/// Objects made with the parameterless constructor have no bucket or key; the other constructors
/// set both.
/// </summary>
public sealed class NirvanixFile : ItemReference, IWebFolder, IWebItem
{
    /// <summary>
    /// Bucket name sent with each storage call; destinationBucket returns the same value.
    /// </summary>
    private string strBucket;
    /// <summary>
    /// Full object key, e.g. "docs/reports/a.txt", while the inherited path holds only its last
    /// segment; DeleteWith rewrites both.
    /// </summary>
    private string pathValue;
    /// <summary>
    /// Principal whose Name and ID go into Metadata; empty strings are used when it is null.
    /// </summary>
    private ACLPrincipal owner;
    /// <summary>
    /// Fallback root created once by GetBucketFolder when no ancestor qualifies, then reused.
    /// </summary>
    private CloudFolder bucketOriginal;
    /// <summary>
    /// Header cache: null until IsDirectory runs, empty when the header lookup gave no response,
    /// and reset to null by Flush.
    /// </summary>
    private Dictionary<string, string> fileHttpHeaders;
    /// <summary>
    /// These three fields only back IsShared, IsPendingSave and UseFullPath; of these, only
    /// UseFullPath changes behaviour, through Path.
    /// </summary>
    private bool isInitiallyOperating;
    /// <summary>
    /// Backs Length only; GetSize asks the server instead.
    /// </summary>
    private long length;
    private bool isFolder;
    private bool isHeadersInitialized;

    /// <summary>
    /// Casts the inherited acl, so it throws InvalidCastException if acl holds another type and
    /// returns null if acl is null.
    /// </summary>
    private BucketAcl tree
    {
        get { return (BucketAcl)acl; }
    }

    /// <summary>
    /// Reading IsDirectory fills fileHttpHeaders as a side effect; the returned flag is not used.
    /// </summary>
    private void init()
    {
        bool loaded = IsDirectory;
    }

    private string destinationBucket
    {
        get { return strBucket; }
    }

    internal NirvanixFile()
    {
    }

    protected StorageClient CreateService()
    {
        return ClientFactory.CreateClient(Settings);
    }

    internal NirvanixFile(Settings settings, CommandRequest parent, string bucket, string pathValue, long size, DateTime lastModified)
        : this(settings, parent, bucket, pathValue, size, lastModified, null)
    {
    }

    internal NirvanixFile(Settings settings, CommandRequest parent, string bucket, string pathValue, long size, DateTime lastModified, ACLPrincipal acl)
        : base(settings, parent, size, lastModified)
    {
        // Only the last segment becomes the display path: "docs/reports/a.txt" gives "a.txt", and
        // a key ending in '/' gives an empty name.
        string[] keyParts = pathValue.Split('/');
        SetKind(TorbeRo.Client.IO.ObjectType.File);
        path = keyParts[(keyParts.Length - 1)];
        strBucket = bucket;
        this.pathValue = pathValue;
        owner = acl;
    }

    public bool IsShared
    {
        get { return isInitiallyOperating; }
        set { isInitiallyOperating = value; }
    }

    public long Length
    {
        get { return length; }
        set { length = value; }
    }

    public bool IsPendingSave
    {
        get { return isFolder; }
        set { isFolder = value; }
    }

    public bool UseFullPath
    {
        get { return isHeadersInitialized; }
        set { isHeadersInitialized = value; }
    }

    /// <summary>
    /// With UseFullPath set, Path returns the whole key, e.g. "docs/reports/a.txt" instead of
    /// "a.txt".
    /// </summary>
    public override string Path
    {
        get
        {
            if (UseFullPath)
            {
                return pathValue;
            }

            return base.Path;
        }
    }

    public override string Name
    {
        get { return string.Format(ResourceText.ResourceStrings.Do(), destinationBucket, pathValue); }
    }

    public override void Flush()
    {
        fileHttpHeaders = null;
    }

    /// <summary>
    /// The callback is not used; the object is deleted by bucket and full key in one call.
    /// </summary>
    public override void RemoveWith(ProgressSink callback)
    {
        StorageClient client = CreateService();
        client.DeleteObject(strBucket, pathValue);
    }

    /// <summary>
    /// The result is whatever TryGetHeaders returned, and OpenWith's overwrite check relies on this
    /// value. An exception leaves it false and the response null.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            CaseInsensitiveDictionary response = null;
            bool result = false;
            try
            {
                StorageClient client = CreateService();
                result = client.TryGetHeaders(strBucket, pathValue, out response);
            }
            catch (Exception)
            {
            }

            // With no response, the cache becomes an empty dictionary rather than null, so Headers
            // does not trigger another lookup until Flush.
            if (response == null)
            {
                fileHttpHeaders = new Dictionary<string, string>();
                return result;
            }

            // The new Dictionary is built without a comparer, so lookups in the cache use the
            // default case-sensitive string comparison.
            fileHttpHeaders = new Dictionary<string, string>(response);
            return result;
        }
    }

    public override Stream OpenStream(CancelToken callback)
    {
        StorageClient client = CreateService();
        Stream stream = client.GetObject(strBucket, pathValue, false, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, callback);

        // The stream is wrapped with GetSize(), which for chunked files is the manifest size
        // rather than the stored length.
        return new LengthLimitedStream(stream, GetSize());
    }

    /// <summary>
    /// Only headers not marked System are copied, keyed by header Name rather than by the
    /// collection key that SaveHeaders uses.
    /// </summary>
    private void CopyHeaders(CaseInsensitiveDictionary destHeaders, HeaderCollection sourceHeaders)
    {
        foreach (KeyValuePair<string, HttpFileHeader> header in sourceHeaders)
        {
            if (!header.Value.System)
            {
                destHeaders.Add(header.Value.Name, header.Value.Value);
            }
        }
    }

    /// <summary>
    /// Upload headers are built in two steps, an optional MD5 digest and content type and then the
    /// caller's non-system headers, before PutObject sends the stream.
    /// </summary>
    public override void WriteSmartStream(Stream source, long length, DateTime lastModified, ProgressSink callback)
    {
        StorageClient client = CreateService();
        // Progress is reported against source.Length rather than the length argument. When a
        // callback is given, these casts require it to be a CancelToken and a CommandBase.
        Action<long> progressNow = progress => {
            if (callback != null)
            {
                ((CancelToken)callback).ApplyRange(new ProgressEventArgs(progress, source.Length));
            }
        };
        CaseInsensitiveDictionary initialHeaders = null;
        // MD5 is skipped for LengthLimitedStream sources; otherwise the whole stream is read to
        // hash it, so source must support seeking for the rewind below.
        if (ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions.UseMD5 && !(source is LengthLimitedStream))
        {
            initialHeaders = new CaseInsensitiveDictionary(false);
            initialHeaders.Add(Do.UM, Convert.ToBase64String(XmlReaderHelper.ComputeMd5(source)));
            // A content type looked up from the key is added only when the caller supplied no
            // headers, or none under Do.UN, so a caller's value wins.
            if (callback == null || ((CommandBase)callback).Headers == null)
            {
                initialHeaders.Add(Do.UN, MimeLookup.FindContentType(pathValue));
            }
            else if (!((CommandBase)callback).Headers.ContainsKey(Do.UN))
            {
                initialHeaders.Add(Do.UN, MimeLookup.FindContentType(pathValue));
            }

            // Rewinds after hashing so PutObject uploads from the start; without it the upload
            // would begin at the end of the stream.
            source.Position = 0L;
        }

        // Caller headers are added even when MD5 is off; initialHeaders stays null only when
        // neither step applies.
        if (callback != null && ((CommandBase)callback).Headers != null)
        {
            if (initialHeaders == null)
            {
                initialHeaders = new CaseInsensitiveDictionary(false);
            }

            CopyHeaders(initialHeaders, ((CommandBase)callback).Headers);
        }

        // The length argument, not source.Length, is passed to PutObject.
        client.PutObject(destinationBucket, pathValue, initialHeaders, progressNow, source, length, (CancelToken)callback);
    }

    public override CommandSession OpenWith(CommandRequest destination, string newDestinationFolder, ProgressSink callback)
    {
        // Only CloudFolder destinations can take the server-side path; all others use the base
        // implementation.
        if (destination is CloudFolder)
        {
            string targetName = newDestinationFolder ?? Path;
            ItemReference target = destination.GetFile(targetName);
            // A server-side copy needs CompareNirvanixCredential to accept both settings;
            // otherwise the base class performs the copy.
            if (((NirvanixSettings)Settings).CompareNirvanixCredential((NirvanixSettings)((CommandSession)destination).Settings))
            {
                CommandBase command = (CommandBase)callback;
                // If the target already exists the user is asked once, and No or Cancel stops
                // the copy with a null result.
                if (command != null && command.GetStrategy() != null && target.IsDirectory)
                {
                    if (!callback.Run())
                    {
                        CommandSession.ResolveOverwrite((ICloudObject)callback, command.GetStrategy());
                    }

                    if (UserResponse.No == command.GetStrategy().Response() || UserResponse.Cancel == command.GetStrategy().Response())
                    {
                        return null;
                    }
                }

                // Only non-system headers from the command are sent with the copy; null means none
                // are sent.
                CaseInsensitiveDictionary destHeaders = null;
                if (command != null && command.Headers != null)
                {
                    destHeaders = new CaseInsensitiveDictionary(false);
                    CopyHeaders(destHeaders, command.Headers);
                }

                StorageClient client = CreateService();
                // The object is copied to target.Name in the destination bucket, and target is
                // returned afterwards.
                client.CopyObject(strBucket, pathValue, ((CloudFolder)destination).GetBucketName(), target.Name, null, destHeaders);
                CopyCommand progressCommand = callback as CopyCommand;
                if (progressCommand != null)
                {
                    // Copy progress is sized from GetBaseSize, not from the chunk-manifest size
                    // that GetSize can return.
                    progressCommand.SetKnownSize(GetBaseSize());
                }
            }
            else
            {
                return base.OpenWith(destination, newDestinationFolder, callback);
            }

            return target;
        }

        return base.OpenWith(destination, newDestinationFolder, callback);
    }

    /// <summary>
    /// Renames the object by transferring it into its own parent folder under newName, then
    /// updating the cached key and display name to match.
    /// </summary>
    public override void DeleteWith(string newName, ProgressSink callback)
    {
        CommandRequest parent = (CommandRequest)Parent;
        if (parent == null)
        {
            // Without a parent, a folder is built in the same bucket from the parent part of Name,
            // using the settings' delimiter.
            parent = new CloudFolder(Settings, destinationBucket, PathHelper.GetParentPath(Name, Settings.DefaultPathDelimiter));
        }

        TransferWith(parent, newName, callback);
        // The new key keeps the parent part of pathValue, joined by the ResourceStrings.A() text,
        // and replaces the last segment with newName.
        pathValue = PathHelper.GetParentPath(pathValue, Settings.DefaultPathDelimiter) + ResourceText.ResourceStrings.A() + newName;
        path = newName;
    }

    /// <summary>
    /// GetBucketFolder runs for its side effects, creating bucketOriginal or marking a shared
    /// bucket as ExternalBucket; its return value is not kept.
    /// </summary>
    protected override void LoadAcl()
    {
        GetBucketFolder();
        acl = new BucketAcl(Settings, strBucket, pathValue, false);
    }

    /// <summary>
    /// Server values come first, then four entries are added with Dictionary.Add. That call throws
    /// ArgumentException if the server metadata already uses one of those keys.
    /// </summary>
    public override Dictionary<string, string> Metadata
    {
        get
        {
            // Metadata is fetched once and cached in metadata; a null from base.Acl returns null but
            // leaves the fetched values cached.
            if (metadata == null)
            {
                StorageClient client = CreateService();
                metadata = new Dictionary<string, string>(client.GetMetadata(strBucket, pathValue));
                if (base.Acl == null)
                {
                    return null;
                }

                metadata.Add(ResourceText.ResourceStrings.Dr(), owner == null ? string.Empty : owner.Name);
                metadata.Add(ResourceText.ResourceStrings.DS(), owner == null ? string.Empty : owner.ID);
                metadata.Add(ResourceText.ResourceStrings.DR(), strBucket);
                metadata.Add(ResourceText.ResourceStrings.DZ(), Resources.strEmpty);
            }

            return metadata;
        }
    }

    /// <summary>
    /// Downloads of this type always run as a single stream.
    /// </summary>
    public override bool CanDownloadInParallel()
    {
        return false;
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Plain URL, without a download suffix or shortening.
    /// </summary>
    public string GetUrl(UrlType urlType, string bucketBaseUrl, DateTime? expiresTime)
    {
        return GetUrl(urlType, bucketBaseUrl, expiresTime, false, false);
    }

    public string GetUrl(UrlType urlType, string bucketBaseUrl, DateTime? expiresTime, bool isGenerateDownloadLink, bool isGenerateShortUrl)
    {
        // Without either flag, bucket-kind items get a URL with no expiry, and other items get one
        // that carries expiresTime.
        if (!isGenerateDownloadLink && !isGenerateShortUrl)
        {
            if (ObjectType.Bucket == Kind)
            {
                return GetBasicUrl(urlType, bucketBaseUrl);
            }

            return ClientFactory.BuildUrl(Settings, destinationBucket, pathValue, bucketBaseUrl, urlType, expiresTime);
        }

        // The download link wins when both flags are set, and it ignores expiresTime.
        if (isGenerateDownloadLink)
        {
            return string.Concat(GetBasicUrl(urlType, bucketBaseUrl), ResourceText.ResourceStrings.DT());
        }

        if (isGenerateShortUrl)
        {
            ShortUrlHelper shortUrlHelper = new TorbeRo.ShortUrl.Api.ShortUrlHelper(WebRequest.DefaultWebProxy as WebProxy);
            // The recursive call builds the plain URL, including expiry, before it goes to the
            // shortening service. A default proxy that is not a WebProxy is passed on as null.
            string fullPath = GetUrl(urlType, bucketBaseUrl, expiresTime);
            fullPath = shortUrlHelper.GetShortUrl(fullPath, ShortUrlHelper.ShortenUrlSite.ThreeWordz);
            // For Security URLs whose short form starts with the Dt() text, the DU() text is
            // inserted at index 4.
            if (UrlType.Security == urlType && fullPath.StartsWith(ResourceText.ResourceStrings.Dt()))
            {
                return fullPath.Insert(4, ResourceText.ResourceStrings.DU());
            }

            return fullPath;
        }

        return string.Empty;
    }

    public string GetBasicUrl(UrlType urlType, string bucketBaseUrl)
    {
        return ClientFactory.BuildUrl(Settings, destinationBucket, pathValue, bucketBaseUrl, urlType, null);
    }

    /// <summary>
    /// Walks up from this item through Parent to the first ancestor of kind VirtualRoot or
    /// ExternalBucket.
    /// </summary>
    public CloudFolder GetBucketFolder()
    {
        CommandSession folder = this;
        for (; null != folder; folder = folder.Parent)
        {
            if (ObjectType.VirtualRoot == folder.Kind || ObjectType.ExternalBucket == folder.Kind)
            {
                break;
            }
        }

        // When there is no such ancestor, a ShareRootFolder for strBucket is created once and
        // reused; its constructor gives it VirtualRoot kind.
        if (null == folder)
        {
            if (null == bucketOriginal)
            {
                bucketOriginal = new ShareRootFolder(Settings, strBucket);
            }

            folder = bucketOriginal;
        }

        // A folder whose Path is listed in SharedToMe is marked ExternalBucket on each call, which
        // changes the kind of that ancestor object itself.
        if (((NirvanixSettings)Settings).SharedToMe.Contains(folder.Path))
        {
            folder.SetKind(TorbeRo.Client.IO.ObjectType.ExternalBucket);
        }

        // Returns null if the folder found is not a CloudFolder.
        return folder as CloudFolder;
    }

    /// <summary>
    /// Each entry becomes an HttpFileHeader flagged System when the global header registry calls it
    /// a system header; CopyHeaders and SaveHeaders later drop those.
    /// </summary>
    private static HeaderCollection ToHeaderCollection(Dictionary<string, string> dictionary)
    {
        HeaderCollection result = new HeaderCollection();
        foreach (KeyValuePair<string, string> item in dictionary)
        {
            HttpHeaderRegistry httpHeaders = ClientEnvironment.Instance().GetGlobalOptions().HttpHeaders;
            HttpFileHeader header = new HttpFileHeader(item.Key, item.Value, httpHeaders.IsSystemHeader(item.Key));

            result.Add(header.Name, header);
        }

        return result;
    }

    public override HeaderCollection Headers
    {
        get
        {
            // The first read after construction or Flush triggers a remote header lookup. After
            // that the cache is converted again on each read, so every call returns a new
            // HeaderCollection.
            if (fileHttpHeaders == null)
            {
                init();
            }

            return ToHeaderCollection(fileHttpHeaders);
        }
    }

    /// <summary>
    /// Sends only the non-system headers as metadata, keyed by collection key; the callback is
    /// unused.
    /// </summary>
    public void SaveHeaders(HeaderCollection headers, ProgressSink callback)
    {
        StorageClient client = CreateService();
        CaseInsensitiveDictionary destHeaders = new CaseInsensitiveDictionary(false);
        foreach (KeyValuePair<string, HttpFileHeader> header in headers)
        {
            if (!header.Value.System)
            {
                destHeaders.Add(header.Key, header.Value.Value);
            }
        }

        client.SetMetadata(strBucket, pathValue, destHeaders);
    }

    public override string Key
    {
        get { return Name; }
    }

    public void HandleDateModifyHeader(ref CaseInsensitiveDictionary newFileHeaders, DateTime modifyDateTime)
    {
    }

    public string CustomModifyDateHeaderName
    {
        get { return null; }
    }

    /// <summary>
    /// Chunked objects report the size stored in their manifest, other objects the base size. Each
    /// call builds a new client and reads the chunk options again.
    /// </summary>
    public override long GetSize()
    {
        {
            StorageClient ncrClient = ClientFactory.CreateClient(Settings);
            ChunkSettings chSettings = new ChunkSettings(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseChunks, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSizeKB, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkTransparency);
            ChunkNaming mgr = new ChunkNaming(ncrClient, chSettings);
            if (!mgr.IsChunked(destinationBucket, pathValue))
            {
                return GetBaseSize();
            }

            // The manifest is loaded under the map name that ChunkNaming.ToChunkMapName derives
            // from pathValue.
            ChunkManifest manifest = mgr.LoadManifest(destinationBucket, ChunkNaming.ToChunkMapName(pathValue), null);
            return manifest.Size;
        }
    }

    public override IPathProvider GetChildren()
    {
        return new NirvanixFolderProvider(Settings);
    }

    public override CommandFactoryBase GetItemState()
    {
        return CommandFactory.Instance;
    }
}
