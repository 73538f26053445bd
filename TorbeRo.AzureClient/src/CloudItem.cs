/*
 * Models an Azure blob container, a folder prefix inside a container, or the account-level root as
 * a browsable folder, and caches its children in a dictionary keyed by blob key. GetItemsInfo
 * fills that cache. At the root it lists containers; otherwise the blob client sends listing pages
 * either to LoadChildren (one level, grouped by delimiter) or to LoadFiltered (recursive,
 * pattern-filtered). Each callback publishes a ListingResult, and GetLoadedItems serves that
 * result later. Searches and item queries load the cache lazily while holding the instance lock,
 * and IsRefreshing makes ClearCache defer through ReloadPending so that the running load throws
 * its result away. Other members build URLs, properties, metadata and an effective ACL, and
 * create, rename or remove containers through client requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using TorbeRo.AzureClient.Security;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.Client;
using ServiceNames = Localization.ServiceNames;
using CancellationToken = CancelToken;
using HeaderCollection = CaseInsensitiveDictionary;
using IBlobEntry = ObjectEntry;
using IEntry = CloudNode;
using IFileInfo = IOFile;
using IOperationContext = ResumableRangeTracker;
using IOTargetObject = StorageFolder;
using IPropertiesInfo = StorageNode;
using IRequest = StorageProviderBase;
using IRequestPolicy = CommandExecutor;
using ListOptions = TransferOptions;
using PathUtil = PathHelper;
using ProxyHelper = TorbeRo.ShortUrl.Api.ShortUrlHelper;

public class CloudItem : IOTargetObject, IItemSource, IWebItem
{
    private const string CONTENT_MARKER = "/***************************** portion  trace content *****************************/";

    /// <summary>
    /// Counters filled by LoadChildren, GetOrAddFolder and AddFile, and recounted from scratch by
    /// GetProperties; they carry over across listing pages, and ClearCache leaves them as they are.
    /// </summary>
    protected int FolderCount;
    protected int FileCount;
    /// <summary>
    /// Sum of the blob sizes seen under this prefix; for a folder child created in LoadChildren it
    /// holds the size of that folder's own blob instead.
    /// </summary>
    protected long TotalSize;
    private string container;
    /// <summary>
    /// Blob key prefix of this folder, normally ending with the delimiter; null at the service root
    /// and null or empty for a container itself. Key, FormatPrefix, FullPath and all child keys are
    /// built from it.
    /// </summary>
    protected string Prefix;
    private string name;
    /// <summary>
    /// True once LoadChildren saw any blob under this prefix, LoadFiltered saw a blob whose key
    /// equals it, or the metadata request in IsDirectory succeeded; it is read together with the
    /// ExistsFlag entry in flags.
    /// </summary>
    protected bool Exists;
    /// <summary>
    /// Set by ClearChilds while a load is running; LoadChildren and GetAllItems check it to throw
    /// away that load's result instead of publishing it.
    /// </summary>
    protected bool ReloadPending;
    /// <summary>
    /// Created and kept by Load when no Bucket-kind ancestor can be reached.
    /// </summary>
    private ContainerRoot containerRoot;
    /// <summary>
    /// Cache for GetAccessControl; this is a separate field from base.acl, which
    /// ClearDictionaryPartially and LoadAcl reset.
    /// </summary>
    private CloudClientACL acl;
    /// <summary>
    /// Named loaded-flags such as the ExistsFlag and ChildrenFlag keys, created lazily and guarded
    /// by sync rather than by the instance lock.
    /// </summary>
    private Dictionary<string, bool> flags;
    /// <summary>
    /// Cached answer of HasChildren; null means it has not been computed since the last clear.
    /// </summary>
    private bool? hasChildren;
    /// <summary>
    /// Child entries keyed by full blob key, or by container name at the root; null means nothing
    /// is loaded, which is what triggers a listing in SearchFolders, SearchFiles and GetAllItems.
    /// </summary>
    private Dictionary<string, IEntry> children;
    private bool isRefreshing;
    /// <summary>
    /// CollectFolders returns only CloudItems with this set, and CollectFiles turns CloudItems with
    /// it cleared into BlobItems.
    /// </summary>
    protected bool IsFolder = true;
    /// <summary>
    /// Lock for flags only; children and counters are guarded by locking the instance itself.
    /// </summary>
    private object sync = new object();

    internal Dictionary<string, IEntry> Children
    {
        get { return children; }
        set { children = value; }
    }

    /// <summary>
    /// Builds a new client from the current Settings on each call; the mutating methods use
    /// CreateClientWithContext instead, which also receives the operation context.
    /// </summary>
    protected BlobStorageClient GetClient()
    {
        return ClientFactory.CreateClient(this.Settings);
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if base.acl holds a different ACL type.
    /// </summary>
    private AzureClientAcl AzureAcl
    {
        get { return (AzureClientAcl)base.acl; }
    }

    private void SetLoaded(string key, bool value)
    {
        lock (sync)
        {
            if (flags == null)
            {
                flags = new Dictionary<string, bool>();
                flags.Add(key, value);
            }
            else
            {
                flags[key] = value;
            }
        }
    }

    /// <summary>
    /// Missing keys read as false. When flags is still null, it is created with this key recorded
    /// as false, which gives the same answer.
    /// </summary>
    private bool IsLoaded(string key)
    {
        lock (sync)
        {
            if (flags == null)
            {
                flags = new Dictionary<string, bool>();
                flags.Add(key, false);
                return false;
            }
            if (flags.ContainsKey(key))
            {
                return flags[key];
            }
            return false;
        }
    }

    private void ClearLoaded()
    {
        lock (sync)
        {
            if (flags == null)
            {
                flags = new Dictionary<string, bool>();
            }
            else
            {
                flags.Clear();
            }
        }
    }

    internal string Bucket
    {
        get { return container; }
        set { container = value; }
    }

    /// <summary>
    /// Diagnostic text for the exception details in LoadChildren, one key per line; null yields an
    /// empty string.
    /// </summary>
    private string DumpKeys(Dictionary<string, IEntry> items)
    {
        StringBuilder builder = new StringBuilder();
        if (items == null)
        {
            return string.Empty;
        }
        foreach (string key in items.Keys)
        {
            builder.Append(key);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// The foreach casts each element to string, so an element of any other type throws
    /// InvalidCastException.
    /// </summary>
    private string DumpList(IEnumerable values)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string value in values)
        {
            builder.Append(value);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    private string DumpList(IEnumerable<string> values)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string value in values)
        {
            builder.Append(value);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Callback for the one-level listing started by GetItemsInfo, called per page with the page's
    /// common prefixes, the blobs directly under this prefix, marker blobs and whether the listing
    /// has ended. It merges the page into Children while holding the instance lock, then publishes
    /// every direct folder and file as a ListingResult. Keys already present are kept, so entries
    /// repeated across pages are not duplicated; a failure is rethrown as ContentPreviewException
    /// with the key being handled.
    /// </summary>
    protected virtual bool LoadChildren(ReadOnlyList<string> prefixes, IEnumerable<BlobProperties> blobs, List<BlobProperties> markers, ListOptions options, bool completed)
    {
        Logger.Debug(ServiceNames.ListingChildren(), prefixes.Count, markers.Count);
        Logger.Debug(ServiceNames.ListingTarget(), container, Prefix);
        // Key currently being handled, kept only for the exception details.
        string current;
        // This is the same lock that SearchFolders, SearchFiles and GetAllItems hold while they
        // load.
        lock (this)
        {
            EnsureChildren();
            current = string.Empty;
            try
            {
                foreach (string folderKey in prefixes)
                {
                    bool hasMarker = false;
                    // A prefix p ending with FolderSuffix is skipped when some marker key k gives
                    // p == k + Delimiter(); such a prefix gets no folder entry from this loop.
                    if (folderKey.EndsWith(ServiceNames.FolderSuffix()))
                    {
                        foreach (BlobProperties marker in markers)
                        {
                            IBlobEntry markerEntry = marker;
                            if (folderKey.Equals(markerEntry.GetKey() + ServiceNames.Delimiter()))
                            {
                                hasMarker = true;
                                break;
                            }
                        }
                    }
                    if (!hasMarker)
                    {
                        // A folder whose Prefix equals this item's own Prefix is the listed folder
                        // itself, so it is not added as its own child.
                        CloudItem folder = new CloudItem(this.Settings, container, folderKey);
                        if (folder.Prefix != Prefix)
                        {
                            folder.parent = this;
                            current = folderKey;
                            if (!Children.ContainsKey(folderKey))
                            {
                                Children.Add(folderKey, folder);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The details name the failing prefix, list every prefix of the page and every key
                // already cached.
                string details = string.Format(ServiceNames.FolderLoadFailed(), current);
                details += string.Format(ServiceNames.FolderListDetails(), DumpList(prefixes));
                details += string.Format(ServiceNames.ChildrenDetails(), DumpKeys(Children));
                Exception error = new ContentPreviewException(ex.Message, ex, details);
                Logger.Error(ServiceNames.LoadFailed(), ex);
                Logger.Error(details);
                throw error;
            }

            current = string.Empty;
            try
            {
                // Any blob under this prefix proves the folder exists. That lets IsDirectory skip
                // its request later.
                foreach (BlobProperties blob in blobs)
                {
                    IBlobEntry entry = blob;
                    current = entry.GetKey();
                    Exists = true;
                    SetLoaded(ServiceNames.ExistsFlag(), true);
                    // TotalSize grows for every blob on every page, including blobs whose keys are
                    // already in Children.
                    TotalSize += entry.GetSize();
                    if (!Children.ContainsKey(entry.GetKey()))
                    {
                        IEntry item;
                        // Keys ending with the delimiter become CloudItem folders, so IsFolder set
                        // below is always true for them and they add to FolderCount. Every other
                        // key becomes a BlobItem and adds to FileCount.
                        if (entry.GetKey().EndsWith(ServiceNames.Delimiter()))
                        {
                            item = new CloudItem(this.Settings, container, entry.GetKey());
                        }
                        else
                        {
                            item = new BlobItem(this.Settings, this, container, entry.GetKey(), entry.GetSize(), entry.GetLastModified(), (Dictionary<string, string>)blob.BuildMetadata());
                        }
                        CloudItem folder = item as CloudItem;
                        // The blob equal to this folder's own Prefix is not added as a child.
                        if (folder == null || folder.Prefix != Prefix)
                        {
                            item.parent = this;
                            if (folder != null)
                            {
                                // A folder child records the size of its own blob.
                                folder.TotalSize = entry.GetSize();
                            }
                            item.modifiedTime = entry.GetLastModified();
                            if (folder != null)
                            {
                                folder.IsFolder = entry.GetKey().EndsWith(ServiceNames.Delimiter());
                            }
                            if (folder != null && folder.IsFolder)
                            {
                                FolderCount++;
                            }
                            else
                            {
                                FileCount++;
                            }
                            current = entry.GetKey();
                            Children.Add(entry.GetKey(), item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string details = string.Format(ServiceNames.FileLoadFailed(), current);
                Exception error = new ContentPreviewException(ex.Message, ex, details);
                Logger.Error(ServiceNames.LoadFailed(), ex);
                Logger.Error(details);
                throw error;
            }
        }

        // Collected after the lock is released. Only direct entries of Children are taken, folders
        // first, then files.
        IOTargetObject[] folders = CollectFolders(null, SearchOption.AllDirectories);
        IFileInfo[] files = CollectFiles(null, SearchOption.AllDirectories);
        IEntry[] items = new IEntry[folders.Length + files.Length];
        folders.CopyTo(items, 0);
        files.CopyTo(items, folders.Length);
        // If ClearCache ran during this load, the page is discarded: nothing is published,
        // Children is dropped so the next query lists again, and true is returned.
        if (!ReloadPending)
        {
            ListingResult result = new ListingResult(items, completed, false);
            SetListingResult(result);
            return result.IsComplete;
        }
        needsRefresh = false;
        Children = null;
        return true;
    }

    /// <summary>
    /// Callback for the recursive, pattern-filtered listing started by GetItemsInfo. Each blob key
    /// under Prefix is split at '/', and intermediate CloudItems are created in each parent's
    /// Children, so the cache becomes a tree rather than a single level. Only this item's direct
    /// children, narrowed by options.Apply, are published, together with the count and base size of
    /// the files newly added from this page.
    /// </summary>
    protected virtual bool LoadFiltered(ReadOnlyList<string> prefixes, IEnumerable<BlobProperties> blobs, List<BlobProperties> markers, ListOptions options, bool completed)
    {
        Logger.Debug(ServiceNames.ListingFiltered(), prefixes.Count, markers.Count);
        Logger.Debug(ServiceNames.ListingTarget(), container, Prefix);
        // These count only BlobItems created in this page; AddFile returns null for a key already
        // present, and such a key is not counted.
        int fileCount = 0;
        long fileSize = 0L;
        string current;
        lock (this)
        {
            current = string.Empty;
            try
            {
                string ownKey = Prefix ?? string.Empty;
                int ownLength = ownKey.Length;
                foreach (BlobProperties blob in blobs)
                {
                    IBlobEntry entry = blob;
                    current = entry.GetKey();
                    // With no Prefix every blob is taken; otherwise only keys that start with
                    // Prefix are taken.
                    if (string.IsNullOrEmpty(Prefix) || entry.GetKey().StartsWith(Prefix))
                    {
                        // A blob whose key equals the prefix itself proves the folder exists and
                        // adds no child.
                        if (ownKey == entry.GetKey())
                        {
                            Exists = true;
                            SetLoaded(ServiceNames.ExistsFlag(), true);
                        }
                        else
                        {
                            TotalSize += entry.GetSize();
                            int index;
                            CloudItem parent = this;
                            // Example: Prefix 'a/' with key 'a/b/c.txt' leaves rest 'b/c.txt'. The
                            // first pass finds '/' at 1, adds or reuses folder parent.FormatPrefix
                            // + 'b/', and continues with 'c.txt'. No '/' remains there, so the
                            // file is added to that folder. Key 'a/b/' leaves 'b/', whose only '/'
                            // is its last character, so the folder is added under its full key.
                            string rest = entry.GetKey().Substring(ownLength);
                            // The walk ends at a file, at a key ending in '/', or after a segment
                            // whose '/' sits at index 0.
                            do
                            {
                                index = rest.IndexOf('/');
                                if (index < 0)
                                {
                                    BlobItem file = parent.AddFile(blob, entry.GetKey());
                                    if (file == null)
                                    {
                                        break;
                                    }
                                    fileCount++;
                                    fileSize += file.GetBaseSize();
                                    break;
                                }
                                if (index + 1 == rest.Length)
                                {
                                    // The key itself ends in '/', so the folder is marked as
                                    // existing and its children as loaded.
                                    CloudItem folder = (CloudItem)parent.GetOrAddFolder(blob, entry.GetKey());
                                    folder.Exists = true;
                                    folder.SetLoaded(ServiceNames.ChildrenFlag(), true);
                                    break;
                                }
                                // Intermediate segment. The folder becomes a VirtualFolder unless
                                // its key equals this blob's key, as GetOrAddFolder decides.
                                // ChildrenFlag is set because the recursive listing covers
                                // everything below it.
                                IEntry child = parent.GetOrAddFolder(blob, parent.FormatPrefix + rest.Substring(0, index + 1));
                                parent = (CloudItem)child;
                                parent.SetLoaded(ServiceNames.ChildrenFlag(), true);
                                rest = rest.Substring(index + 1);
                            } while (index > 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string details = string.Format(ServiceNames.FileLoadFailed(), current);
                Exception error = new ContentPreviewException(ex.Message, ex, details);
                Logger.Error(ServiceNames.ListingTarget(), container, Prefix);
                Logger.Error(ServiceNames.FilteredLoadFailed(), ex);
                Logger.Error(details);
                throw error;
            }
        }
        // Children can still be null when no blob matched, and the collectors below need it.
        EnsureChildren();

        IOTargetObject[] folders = CollectFolders(null, SearchOption.AllDirectories);
        IFileInfo[] files = CollectFiles(null, SearchOption.AllDirectories);
        IEntry[] items = new IEntry[folders.Length + files.Length];
        folders.CopyTo(items, 0);
        files.CopyTo(items, folders.Length);
        // options.Apply narrows the items to the pattern; the marker and limit of the options are
        // carried into the result.
        ListingResult result = new ListingResult(options.Apply(items), completed, fileCount, fileSize, false);
        result.Marker = options.Marker;
        result.Limit = options.Limit;
        SetListingResult(result);
        return result.IsComplete;
    }

    /// <summary>
    /// Not locked here; callers run it while holding the instance lock or inside a load.
    /// </summary>
    private void EnsureChildren()
    {
        if (Children == null)
        {
            Children = new Dictionary<string, IEntry>();
        }
    }

    /// <summary>
    /// Returns any existing entry under key, whatever its type. Otherwise it creates a child folder
    /// and counts it in FolderCount. The folder is a Folder when the blob's own key is exactly this
    /// key, and a VirtualFolder when the folder is only implied by a deeper key.
    /// </summary>
    private IEntry GetOrAddFolder(BlobProperties blob, string key)
    {
        EnsureChildren();
        if (Children.ContainsKey(key))
        {
            return Children[key];
        }
        IBlobEntry entry = blob;
        CloudItem folder = new CloudItem(this.Settings, container, key);
        folder.SetKind(entry.GetKey() == key ? ObjectType.Folder : ObjectType.VirtualFolder);
        folder.parent = this;
        folder.modifiedTime = entry.GetLastModified();
        Children.Add(key, folder);
        FolderCount++;
        return folder;
    }

    /// <summary>
    /// Returns null for a key already in Children, so LoadFiltered does not count that file twice.
    /// </summary>
    private BlobItem AddFile(BlobProperties blob, string key)
    {
        EnsureChildren();
        if (Children.ContainsKey(key))
        {
            return null;
        }
        IBlobEntry entry = blob;
        BlobItem file = new BlobItem(this.Settings, this, container, key, entry.GetSize(), entry.GetLastModified(), (Dictionary<string, string>)blob.BuildMetadata());
        Children.Add(key, file);
        FileCount++;
        return file;
    }

    private string CreateName(string value)
    {
        return string.Format(ServiceNames.NameFormat(), value);
    }

    /// <summary>
    /// A missing key is ignored.
    /// </summary>
    private void RemoveChild(string key)
    {
        EnsureChildren();
        if (Children.ContainsKey(key))
        {
            Children.Remove(key);
        }
    }

    public override string Name
    {
        get { return name; }
    }

    #region Constructors
    /// <summary>
    /// Service-root constructor: with a null container the instance lists containers rather than
    /// blobs.
    /// </summary>
    internal CloudItem(Settings options)
        : this(options, null, null)
    {
    }

    /// <summary>
    /// The kind starts as VirtualFolder and changes to VirtualRoot when container is missing, or to
    /// Bucket when key is empty.
    /// </summary>
    public CloudItem(Settings options, string container, string key)
    {
        ApplySettings(options);
        this.container = container;
        SetKind(ObjectType.VirtualFolder);

        // A null or empty container makes a service root: Prefix stays null and the name comes
        // from the resources.
        if (string.IsNullOrEmpty(container))
        {
            name = TorbeRo.AzureClient.Properties.Resources.strRoot;
            SetKind(ObjectType.VirtualRoot);
            return;
        }
        Prefix = key;

        if (!string.IsNullOrEmpty(key))
        {
            // The last character is dropped unconditionally, so key must end with exactly one
            // delimiter character. For 'docs/img/' the trimmed key is 'docs/img' and the name is
            // 'img'. For '/' the trimmed key is empty, so the name becomes the delimiter.
            var tempKey = key.Substring(0, key.Length - 1);
            var parts = tempKey.Split('/');
            var parentkey2 = parts[parts.Length - 1];

            if (string.Empty == parentkey2)
            {
                name = ServiceNames.Delimiter();
            }
            else
            {
                name = parentkey2;
            }
        }
        else
        {
            name = container;
            SetKind(ObjectType.Bucket);
        }
    }
    #endregion

    /// <summary>
    /// Only a container item, with container set and Prefix empty, does work here: it creates the
    /// container with no public access when the service reports it missing. Folders and the root
    /// make no request.
    /// </summary>
    public override void RefreshCore(IOperationContext sync)
    {
        if (this.container != null && string.IsNullOrEmpty(this.Prefix) && !GetClient().ContainerExists(this.container))
        {
            this.CreateContainer(this.container, sync);
        }
    }

    /// <summary>
    /// At the service root this creates a container. Otherwise it returns a new folder object for
    /// FormatPrefix + folderName + the delimiter; its parent is not set and it is not added to
    /// Children.
    /// </summary>
    public override IOTargetObject CreateFolder(string folderName, IOperationContext sync)
    {
        if (container == null)
        {
            return this.CreateContainer(folderName, sync);
        }

        ClientFactory.CreateClientWithContext(this.Settings, sync);

        string folderKey = FormatPrefix + folderName + ServiceNames.Delimiter();
        CloudItem folder = new CloudItem(this.Settings, this.container, folderKey);

        return folder;
    }

    [Obsolete("Use CreateContainer method with publicAccessType parameter")]
    public IOTargetObject CreateContainer(string containerName, IOperationContext sync)
    {
        // Delegates with ContainerPublicAccessType.None.
        return CreateContainer(containerName, ContainerPublicAccessType.None, sync);
    }

    /// <summary>
    /// Create container with public access permissions
    /// </summary>
    public IOTargetObject CreateContainer(string containerName, ContainerPublicAccessType publicAccessType, IOperationContext sync)
    {
        BlobStorageClient account = ClientFactory.CreateClientWithContext(this.Settings, sync);
        string fixedContainenerName = containerName.Trim(new char[] { '/' }); //should not contain delimiters
        account.CreateContainer(fixedContainenerName, publicAccessType);
        // The returned ContainerRoot is built from containerName as passed, not from the name
        // trimmed for the request.
        return new ContainerRoot(this.Settings, containerName);
    }

    /// <summary>
    /// Loads Children on first use while holding the instance lock, and returns an empty array when
    /// that load was refused with 403. Once Children exists, later calls only filter the cache
    /// until ClearCache drops it.
    /// </summary>
    public override IOTargetObject[] SearchFolders(string pattern, SearchOption searchOption)
    {
        IOTargetObject[] foundArray = null;
        lock (this)
        {
            if (Children == null)
            {
                GetItemsInfo(false, null, null);
                if (IsReadonly)
                {
                    return new IOTargetObject[0];
                }
            }
            foundArray = CollectFolders(pattern, searchOption);
        }
        return foundArray;
    }

    /// <summary>
    /// Requires Children to be non-null. Only the direct entries of Children are scanned. The
    /// pattern is matched against each Name with PathUtil.MatchesMask, and a null or empty pattern
    /// takes every folder.
    /// </summary>
    private IOTargetObject[] CollectFolders(string pattern, SearchOption searchOption)
    {
        List<CloudItem> itemlist = new List<CloudItem>();
        foreach (string key in Children.Keys)
        {
            CloudItem containerInsideList = (Children[key] as CloudItem);
            if (containerInsideList != null &&
                containerInsideList.IsFolder)
            {
                if ((string.IsNullOrEmpty(pattern)) ||
                    (PathUtil.MatchesMask(containerInsideList.Name, pattern)))
                {
                    itemlist.Add(containerInsideList);
                }
            }
        }

        CloudItem[] itemarray = itemlist.ToArray();
        return itemarray;
    }

    /// <summary>
    /// The cache is checked with keyPrefix as a full child key. On a miss FetchFileInfo runs, which
    /// puts this.Key in front of keyPrefix and makes a metadata request. Returns null when neither
    /// finds a blob.
    /// </summary>
    public BlobItem FindFile(string keyPrefix)
    {
        BlobItem c;
        if (null != Children)
        {
            if (Children.ContainsKey(keyPrefix))
            {
                c = (Children[keyPrefix] as BlobItem);
                if (null != c)
                {
                    return c;
                }
            }
        }
        List<BlobItem> list = FetchFileInfo(keyPrefix);
        if (list == null || list.Count == 0)
        {
            return null;
        }
        return list[0];
    }

    /// <summary>
    /// Sends a metadata request for this.Key + key. A false result gives null, not an empty list.
    /// Present length and time headers are parsed with long.Parse and DateTime.Parse, which throw
    /// on malformed text; missing headers give 0 and DateTime.MinValue. The item is not added to
    /// Children.
    /// </summary>
    internal List<BlobItem> FetchFileInfo(string key)
    {
        List<BlobItem> containers = new List<BlobItem>();

        string keyAsBlob = this.Key + key;
        HeaderCollection info;
        bool result = GetClient().GetMetaData(
                container,
                keyAsBlob,
                out info
            );

        if (result == false)
        {
            return null;
        }
        long blobLength = !info.ContainsKey(HeaderNames.HeaderKey13) ? 0 : long.Parse(info[HeaderNames.HeaderKey13]);
        DateTime blobTime = !info.ContainsKey(HeaderNames.HeaderKey30) ? DateTime.MinValue : DateTime.Parse(info[HeaderNames.HeaderKey30]);

        BlobItem item = new BlobItem(
            this.Settings,
            this,
            this.container,
            keyAsBlob,
            blobLength,
            blobTime,
            null
        );

        containers.Add(item);
        return containers;
    }

    /// <summary>
    /// Same lazy load and 403 handling as SearchFolders, but returns files.
    /// </summary>
    public override IFileInfo[] SearchFiles(string pattern, SearchOption searchOption)
    {
        IFileInfo[] foundArray = null;
        lock (this)
        {
            if (Children == null)
            {
                GetItemsInfo(false, null, null);
                if (IsReadonly)
                {
                    return new IFileInfo[0];
                }
            }
            foundArray = CollectFiles(pattern, searchOption);
        }
        return foundArray;
    }

    /// <summary>
    /// Requires Children to be non-null. BlobItems go through the pattern test unchanged. A
    /// CloudItem with IsFolder cleared and a non-null Prefix becomes a new BlobItem on each call,
    /// built from its bucket, prefix, TotalSize and modified time.
    /// </summary>
    protected virtual IFileInfo[] CollectFiles(string searchPattern, SearchOption searchOption)
    {
        List<BlobItem> origArray = new List<BlobItem>();
        Action<BlobItem> predicate = delegate(BlobItem file)
        {
            if (string.IsNullOrEmpty(searchPattern) || PathUtil.MatchesMask(((IEntry)file).Name, searchPattern))
            {
                origArray.Add(file);
            }
        };

        foreach (string key in Children.Keys)
        {
            BlobItem wt = Children[key] as BlobItem;
            if (null != wt)
            {
                predicate(wt);
            }
            else
            {
                CloudItem tempWt = Children[key] as CloudItem;
                if (tempWt != null && !tempWt.IsFolder && tempWt.Prefix != null)
                {
                    BlobItem file = new BlobItem(this.Settings, this, tempWt.Bucket, tempWt.Prefix, tempWt.TotalSize, tempWt.ModifiedTime, null);
                    predicate(file);
                }
            }
        }

        BlobItem[] files = origArray.ToArray();
        return files;
    }

    public override IEntry[] GetItems(CancellationToken sync)
    {
        return GetAllItems(null, sync);
    }

    /// <summary>
    /// Loads on first use. Without refresh, GetItemsInfo takes the one-level path, so pattern does
    /// not change the request. If ClearCache ran during that load, ReloadPending is consumed: an
    /// empty, complete listing is published and an empty array is returned.
    /// </summary>
    private IEntry[] GetAllItems(string pattern, CancellationToken sync)
    {
        lock (this)
        {
            if (Children == null)
            {
                GetItemsInfo(false, pattern, sync);
            }
        }

        if (ReloadPending)
        {
            ReloadPending = false;
            IsRefreshing = false;
            SetListingResult(new ListingResult(new IEntry[0], true, false));
            return new IEntry[0];
        }

        // Folders come first, then files, in the order the base class returns them.
        IOTargetObject[] dirs = base.GetSubFolders(pattern);
        IFileInfo[] files = base.GetFiles(pattern);
        IEntry[] tree = new IEntry[dirs.Length + files.Length];
        dirs.CopyTo(tree, 0);
        files.CopyTo(tree, dirs.Length);
        return tree;
    }

    /// <summary>
    /// Runs OpenWith to the target, then lists the blobs under this prefix after normalising it to
    /// end with one delimiter; for example 'a/b//' becomes 'a/b' plus the delimiter. RemoveWith is
    /// called only when that listing holds at most one blob and the operation was not cancelled.
    /// The context is cast to CancellationToken, so any other object type throws.
    /// </summary>
    public override void TransferWith(IOTargetObject target, string newName, IOperationContext sync)
    {
        this.OpenWith(target, newName, sync);
        BlobStorageClient account = ClientFactory.CreateClientWithContext(this.Settings, sync);

        string localKey;
        if (!string.IsNullOrEmpty(Prefix))
        {
            string tempKeyBlob = Prefix.TrimEnd(new char[] { '/' }) + ServiceNames.Delimiter();
            localKey = tempKeyBlob;
        }
        else
        {
            localKey = Prefix;
        }

        ReadOnlyList<BlobProperties, string> result = account.GetBlobList(container, localKey, null, (CancellationToken)sync);
        if (1 < ((ReadOnlyList<BlobProperties>)result).Count)
        {
            return;
        }

        if (sync == null || ((CancellationToken)sync).Cancelled == false)
        {
            RemoveWith(sync);
        }
    }

    /// <summary>
    /// Sends the request only for a container, that is when Prefix is empty; for a folder nothing
    /// is sent beyond creating the client.
    /// </summary>
    public override void RemoveWith(IOperationContext sync)
    {
        BlobStorageClient account = ClientFactory.CreateClientWithContext(this.Settings, sync);
        if (string.IsNullOrEmpty(Prefix))
        {
            account.RemovePermissionsOnContration(container, Prefix);
        }
    }

    public override string ToString()
    {
        return String.Format(ServiceNames.ItemFormat(), container, Prefix);
    }

    /// <summary>
    /// Also drops the base ACL; GetItemsMatching clears without doing that.
    /// </summary>
    public override void ClearCache()
    {
        ClearChilds(true);
    }

    /// <summary>
    /// While a load is running, nothing is cleared now; ReloadPending tells that load to discard
    /// its result. The check comes before taking the instance lock, which the running load may be
    /// holding.
    /// </summary>
    private void ClearChilds(bool resetAcl)
    {
        if (IsRefreshing)
        {
            ReloadPending = true;
            return;
        }

        lock (this)
        {
            ClearDictionaryPartially(resetAcl);
        }
    }

    public bool IsRefreshing
    {
        get { return this.isRefreshing; }
        set { this.isRefreshing = value; }
    }

    /// <summary>
    /// Resets what a load fills in so that the next query lists again: Children, loaded flags,
    /// Exists, loaded and hasChildren. needsRefresh ends up true. The counters, listing, isReadonly
    /// and the GetAccessControl cache keep their values.
    /// </summary>
    private void ClearDictionaryPartially(bool resetAcl)
    {
        needsRefresh = false;

        if (Children != null)
        {
            Children.Clear();
            Children = null;
        }

        if (resetAcl)
        {
            base.acl = null;
        }

        ClearLoaded();
        Exists = false;
        loaded = false;
        needsRefresh = true;
        hasChildren = null;
    }

    /// <summary>
    /// Prefix passed through PrefixFormat without trimming; CreateFolder and LoadFiltered build
    /// child keys from it.
    /// </summary>
    internal string FormatPrefix
    {
        get
        {
            return string.Format(ServiceNames.PrefixFormat(), Prefix);
        }
    }

    /// <summary>
    /// Renames the folder within its parent. TransferWith first moves it to newName using the old
    /// Prefix, and only after that returns are name, path and Prefix updated, so a failure leaves
    /// all three unchanged.
    /// </summary>
    public override void DeleteWith(string newName, IOperationContext sync)
    {
        IOTargetObject parent = (IOTargetObject)this.Parent;
        if (parent == null)
        {
            // Without a known parent, one is built from the parent path of Key with trailing '/'
            // characters removed, plus the delimiter.
            parent = new CloudItem(this.Settings, Bucket, PathUtil.GetParentPath(Key.TrimEnd(new char[] { '/' }), '/') + ServiceNames.Delimiter());
        }
        TransferWith(parent, newName, sync);
        name = newName;
        path = newName;

        // Prefix must not be null here. An empty parent path means the folder sat at the top of
        // its container, so Prefix becomes newName plus the delimiter. Otherwise Prefix becomes
        // parentPath, delimiter, newName, delimiter.
        string parentPath = PathUtil.GetParentPath(Prefix.TrimEnd(new char[] { '/' }), '/');
        if (string.IsNullOrEmpty(parentPath))
        {
            Prefix = newName + ServiceNames.Delimiter();
            return;
        }
        Prefix = parentPath + ServiceNames.Delimiter() + newName + ServiceNames.Delimiter();
    }

    /// <summary>
    /// Prefix through PrefixFormat with surrounding whitespace trimmed; FetchFileInfo, GetFile and
    /// FromPathParts append to it.
    /// </summary>
    public override string Key
    {
        get
        {
            return string.Format(ServiceNames.PrefixFormat(), Prefix).Trim();
        }
    }

    /// <summary>
    /// The base ACL is reset to null rather than requested.
    /// </summary>
    protected override void LoadAcl()
    {
        base.acl = null;
    }

    /// <summary>
    /// The metadata request for Prefix runs at most once, because the ExistsFlag is set in the
    /// finally block. Even a request that throws is not repeated, and Exists then keeps its earlier
    /// value. A listing that already saw this folder sets the flag and saves the request.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            if (!IsLoaded(ServiceNames.ExistsFlag()))
            {
                BlobStorageClient client = ClientFactory.CreateClient(this.Settings);
                HeaderCollection headers = null;
                try
                {
                    Exists = client.GetMetaData(container, Prefix, out headers);
                }
                finally
                {
                    SetLoaded(ServiceNames.ExistsFlag(), true);
                }
            }
            return Exists;
        }
    }

    public bool NeedsRefresh
    {
        get { return needsRefresh; }
    }

    public override CloudClientACL GetAccessControl()
    {
        // A Folder whose blob IsDirectory cannot find is demoted to VirtualFolder first; this may
        // send a metadata request.
        if (base.Kind == ObjectType.Folder && !IsDirectory)
        {
            SetKind(ObjectType.VirtualFolder);
        }
        if (base.Kind == ObjectType.VirtualFolder)
        {
            if (acl != null)
            {
                return acl;
            }
            // Starting at this item, each level's Acl is cloned until one clone is non-null or the
            // chain ends. A failure is remembered, and it is rethrown as soon as the next parent
            // is a VirtualRoot, so the root's ACL is never tried after an error.
            CloudItem current = this;
            Exception error = null;
            while (acl == null)
            {
                if (current == null)
                {
                    break;
                }
                try
                {
                    acl = FakeCloudClientACL.Clone(((IEntry)current).Acl);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                current = current.Parent as CloudItem;
                if (current != null && ((IEntry)current).Kind == ObjectType.VirtualRoot && error != null)
                {
                    throw error;
                }
            }
            // Walks backwards so that removing an entry does not shift the entries still to be
            // visited. Owners get every right, groups lose every right, and any other principal is
            // removed by user name. The adjusted ACL stays cached in acl for later calls.
            if (acl != null)
            {
                for (int i = acl.Count - 1; i >= 0; i--)
                {
                    if (acl[i].Principal.PrincipalType == PrincipalType.Owner)
                    {
                        acl[i].FullControl = true;
                        acl[i].Read = true;
                        acl[i].Write = true;
                        acl[i].WriteACP = true;
                        acl[i].ReadACP = true;
                    }
                    else if (acl[i].Principal.IsGroup)
                    {
                        acl[i].FullControl = false;
                        acl[i].Read = false;
                        acl[i].Write = false;
                        acl[i].WriteACP = false;
                        acl[i].ReadACP = false;
                    }
                    else
                    {
                        acl.RemovePrincipal(acl[i].UserName);
                    }
                }
            }
            return acl;
        }
        // Buckets, existing Folders and the root return the base ACL unchanged.
        return base.Acl;
    }

    /// <summary>
    /// Computed once and cached in properties. The list is requested with a null delimiter
    /// argument, unlike the one-level listing in GetItemsInfo. Keys ending with the delimiter count
    /// as folders and the rest as files, and every size goes to TotalSize. Blobs 'a/' (0 bytes),
    /// 'a/x.txt' (10) and 'b.txt' (5) give 1 folder, 2 files and 15.
    /// </summary>
    public override Dictionary<string, string> GetProperties(CancellationToken sync)
    {
        if (properties == null)
        {
            BlobStorageClient client = GetClient();
            string key = Prefix;
            ReadOnlyList<BlobProperties, string> blobs = client.GetBlobList(container, key, null, sync);
            TotalSize = 0L;
            FileCount = 0;
            FolderCount = 0;
            // When cancelled, the counters are already zeroed, null is returned and nothing is
            // cached, so the next call lists again.
            if (sync != null && sync.Cancelled)
            {
                properties = null;
                return properties;
            }
            foreach (BlobProperties blob in (ReadOnlyList<BlobProperties>)blobs)
            {
                IBlobEntry entry = blob;
                TotalSize += entry.GetSize();
                if (entry.GetKey().EndsWith(ServiceNames.Delimiter()))
                {
                    FolderCount++;
                }
                else
                {
                    FileCount++;
                }
            }
            properties = new Dictionary<string, string>();
            properties.Add(ServiceNames.FolderCountKey(), Convert.ToString(FolderCount));
            properties.Add(ServiceNames.FileCountKey(), Convert.ToString(FileCount));
            properties.Add(ServiceNames.TotalSizeKey(), Convert.ToString(TotalSize));
        }
        return properties;
    }

    /// <summary>
    /// Built once. The container name is always included. Blob properties are added only when
    /// IsDirectory finds this prefix as a blob, and owner name and ID are added as well only when
    /// base.Acl is non-null.
    /// </summary>
    public override Dictionary<string, string> Metadata
    {
        get
        {
            if (metadata == null)
            {
                BlobStorageClient client = GetClient();
                string key = Prefix;
                metadata = new Dictionary<string, string>();
                metadata.Add(ServiceNames.ContainerKey(), container);
                if (IsDirectory)
                {
                    HeaderCollection headers = client.GetBlobProperties(container, key);
                    foreach (string header in headers.Keys)
                    {
                        metadata.Add(header, headers[header]);
                    }
                    if (base.Acl == null)
                    {
                        return metadata;
                    }
                    metadata.Add(ServiceNames.OwnerNameKey(), AzureAcl.GetOwnerPrincipal().Name);
                    metadata.Add(ServiceNames.OwnerIdKey(), AzureAcl.GetOwnerPrincipal().ID);
                }
            }
            return metadata;
        }
    }

    [Obfuscation]
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
    {
        return GetUrl(urlType, cname, expireDate, false, false);
    }

    /// <summary>
    /// A plain request gives a virtual folder a lowercased URL from BuildUrl, and any other kind a
    /// URL from ClientFactory.BuildUrl with the expiry. chilpIt shortens that plain URL through
    /// ProxyHelper and the default web proxy, and takes precedence over bittorrent. bittorrent
    /// alone gives an empty string.
    /// </summary>
    [Obfuscation]
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bittorrent, bool chilpIt)
    {
        if (!bittorrent && !chilpIt)
        {
            if (ObjectType.VirtualFolder == base.Kind)
            {
                return BuildUrl(urlType, cname).ToLower();
            }
            return ClientFactory.BuildUrl(this.Settings, container, Prefix, cname, urlType, expireDate);
        }
        if (chilpIt)
        {
            ProxyHelper proxy = new ProxyHelper(WebRequest.DefaultWebProxy as WebProxy);
            string url = GetUrl(urlType, cname, expireDate);
            url = proxy.GetShortUrl(url, ProxyHelper.ShortenUrlSite.ChilpIt);
            // For Security URLs, SecureSuffix() is inserted after the first four characters of a
            // shortened address that starts with HttpScheme().
            if (UrlType.Security == urlType && url.StartsWith(ServiceNames.HttpScheme()))
            {
                url = url.Insert(4, ServiceNames.SecureSuffix());
            }
            return url;
        }
        return string.Empty;
    }

    /// <summary>
    /// Always null for folders; HandleDateModifyHeader passes it on.
    /// </summary>
    [Obfuscation]
    public string CustomModifyDateHeaderName
    {
        get { return null; }
    }

    /// <summary>
    /// Without a cname, Normal selects the HTTP format and any other type the HTTPS one, each
    /// joined with StorageConstants.DefaultVersion and HostSuffix(). A bucket fills the format with
    /// its name and an empty path; any other kind uses container and Key. With a cname, the
    /// matching cname format takes the cname and, except for a bucket, the Key.
    /// </summary>
    public string BuildUrl(UrlType urlType, string cname)
    {
        string format;
        if (string.IsNullOrEmpty(cname))
        {
            string first;
            string second;
            if (urlType == UrlType.Normal)
            {
                format = ServiceNames.HttpUrlFormat() + StorageConstants.DefaultVersion + ServiceNames.HostSuffix();
            }
            else
            {
                format = ServiceNames.HttpsUrlFormat() + StorageConstants.DefaultVersion + ServiceNames.HostSuffix();
            }
            if (base.Kind == ObjectType.Bucket)
            {
                first = this.Name;
                second = string.Empty;
            }
            else
            {
                first = container;
                second = this.Key;
            }
            return string.Format(format, first, second);
        }
        if (urlType == UrlType.Normal)
        {
            format = ServiceNames.HttpCnameFormat();
        }
        else
        {
            format = ServiceNames.HttpsCnameFormat();
        }
        return string.Format(format, cname, base.Kind == ObjectType.Bucket ? string.Empty : this.Key);
    }

    /// <summary>
    /// Walks up Parent from this item to the first Bucket-kind entry. If the chain ends first, a
    /// ContainerRoot for container is created once and reused. Returns null if the entry found is
    /// not a CloudItem.
    /// </summary>
    public CloudItem Load()
    {
        IEntry current = this;
        while (current != null && current.Kind != ObjectType.Bucket)
        {
            current = current.Parent;
        }
        if (current == null)
        {
            if (containerRoot == null)
            {
                containerRoot = new ContainerRoot(this.Settings, container);
            }
            current = containerRoot;
        }
        return current as CloudItem;
    }

    /// <summary>
    /// Clears the cache while keeping the base ACL, and lists again while holding the instance
    /// lock; with a non-empty pattern, the recursive filtered listing runs. The return value is the
    /// last published listing, read after the lock is released.
    /// </summary>
    public override IEntry[] GetItemsMatching(string pattern, CancellationToken sync)
    {
        lock (this)
        {
            ClearChilds(false);
            GetItemsInfo(true, pattern, sync);
        }
        return GetLoadedItems();
    }

    /// <summary>
    /// Lazy iterator: no request is made until enumeration starts. Pages of up to 1000 blobs under
    /// ListingPath are fetched in turn with each page's NextMarker until a page is not truncated.
    /// Items have no parent and are not cached in Children. Cancellation is checked before each
    /// item and ends the sequence without an exception.
    /// </summary>
    public override IEnumerable<IEntry> IterateItems(CancellationToken sync)
    {
        BlobStorageClient client = GetClient();
        string continuation = null;
        ListContainersResult page;
        do
        {
            page = client.GetStorageBlobList(container, ListingPath, continuation, 1000, null, sync);
            foreach (BlobProperties blob in page.Items)
            {
                if (sync != null && sync.Cancelled)
                {
                    yield break;
                }
                IBlobEntry entry = blob;
                yield return new BlobItem(this.Settings, null, container, entry.GetKey(), entry.GetSize(), entry.GetLastModified(), (Dictionary<string, string>)blob.BuildMetadata());
            }
            continuation = page.NextMarker;
        } while (page.IsTruncated);
    }

    /// <summary>
    /// Overridable listing prefix for IterateItems; here it is Key.
    /// </summary>
    protected virtual string ListingPath
    {
        get { return this.Key; }
    }

    /// <summary>
    /// Builds the file object locally with size 0 and DateTime.MinValue; no request is made and
    /// nothing is added to Children.
    /// </summary>
    public override IFileInfo GetFile(string fileName)
    {
        BlobItem file = new BlobItem(this.Settings, this, container, string.Format(ServiceNames.FileKeyFormat(), this.Key, fileName), 0L, DateTime.MinValue, null);
        return file;
    }

    /// <summary>
    /// At the service root, the first component is the container. One component gives its
    /// ContainerRoot; more components give a folder whose key joins the rest with the settings
    /// delimiter d and a trailing d, so ['media','img','raw'] yields container 'media' and key
    /// 'img' d 'raw' d. Below the root, all components are appended to Key the same way. No parent
    /// is set.
    /// </summary>
    public override IOTargetObject FromPathParts(string[] pathComponents)
    {
        if (pathComponents == null)
        {
            throw new ArgumentNullException(ServiceNames.PathComponentsName());
        }
        if (pathComponents.Length == 0)
        {
            throw new ArgumentOutOfRangeException(ServiceNames.PathComponentsName());
        }
        var delimiter = this.Settings.DefaultPathDelimiter.ToString();

        CloudItem itemr;
        if (this.container == null)
        {
            if (1 == pathComponents.Length)
            {
                itemr = new ContainerRoot(this.Settings, pathComponents[0]);
            }
            else
            {
                var key = String.Join(delimiter,
                                      pathComponents, 1, pathComponents.Length - 1) + delimiter;
                itemr = new CloudItem(this.Settings, pathComponents[0], key);
            }
        }
        else
        {
            string tempFileName = this.Key + String.Join(delimiter, pathComponents) + delimiter;
            itemr = new CloudItem(this.Settings, this.container, tempFileName);
        }
        return itemr;
    }

    public override IOTargetObject GetChild(string childName, bool load)
    {
        // At the service root Prefix is null, so the key is childName plus the delimiter. The
        // parent is set to this item even for an entry taken from the cache.
        CloudItem item = ResolveChild(Prefix + childName + ServiceNames.Delimiter());
        item.parent = this;
        return item;
    }

    /// <summary>
    /// Blocks, polling every 100 ms, until a running refresh ends, so the cache is not read
    /// mid-load. The service root drops the trailing delimiter, which matches container keys at
    /// the root.
    /// </summary>
    private CloudItem ResolveChild(string key)
    {
        // This wait has no time limit.
        while (IsRefreshing)
        {
            System.Threading.Thread.Sleep(100);
        }
        if (container == null)
        {
            key = key.Substring(0, key.Length - 1);
        }
        CloudItem item;
        // A cached entry is cast to CloudItem; a newly built item is not added to Children.
        if (Children != null && Children.ContainsKey(key))
        {
            item = (CloudItem)Children[key];
        }
        else if (container == null)
        {
            item = new ContainerRoot(this.Settings, key);
        }
        else
        {
            item = new CloudItem(this.Settings, container, key);
        }
        return item;
    }

    /// <summary>
    /// Applies only to lookups (create false). A non-root item whose prefix IsDirectory does not
    /// find as a blob must be confirmed: a path containing the wildcard is rejected outright, and
    /// otherwise LockListAvailable on its container and prefix must return true, or an
    /// item-not-found exception is thrown. The base result is cast to CloudItem.
    /// </summary>
    public override IOTargetObject ResolvePath(string path, bool create)
    {
        IOTargetObject item = base.ResolvePath(path, create);
        if (!create && ((IEntry)item).Parent != null && !((IEntry)item).IsDirectory)
        {
            if (path.Contains(ServiceNames.Wildcard()))
            {
                throw new Exception(string.Format(ServiceNames.ItemNotFound(), path));
            }
            BlobStorageClient client = GetClient();
            CloudItem found = (CloudItem)item;
            if (!client.LockListAvailable(found.container, found.Prefix))
            {
                throw new Exception(string.Format(ServiceNames.ItemNotFound(), path));
            }
        }
        return item;
    }

    public override string FullPath
    {
        get
        {
            // Container, delimiter and Prefix are joined, leading '/' characters are trimmed, and
            // one trailing delimiter is dropped; a container with no Prefix therefore gives just
            // its name.
            string path = (container + ServiceNames.Delimiter() + Prefix).TrimStart(new char[] { '/' });
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (path.EndsWith(ServiceNames.Delimiter()))
            {
                return path.Substring(0, path.Length - 1);
            }
            return path;
        }
    }

    public override IPropertiesInfo GetLock()
    {
        return new AzureFolderNode(this.Settings, container, Prefix, this.Name);
    }

    public override IRequest GetChildren()
    {
        return new AzureFileSystemProvider(this.Settings);
    }

    /// <summary>
    /// Cached until ClearCache. Uses the count of the loaded Children when they exist; otherwise a
    /// one-item listing under Prefix decides. The service root cannot make that request and throws
    /// NotSupportedException.
    /// </summary>
    public override bool HasChildren
    {
        get
        {
            lock (this)
            {
                if (!hasChildren.HasValue)
                {
                    if (Children != null)
                    {
                        hasChildren = Children.Count > 0;
                    }
                    else
                    {
                        if (container == null)
                        {
                            throw new NotSupportedException();
                        }
                        BlobStorageClient client = GetClient();
                        ListContainersResult page = client.GetStorageBlobList(container, Prefix, null, 1, null, null);
                        hasChildren = page.Items.Count > 0;
                    }
                }
                return hasChildren.Value;
            }
        }
    }

    public override IRequestPolicy GetItemState()
    {
        return CommandFactory.CreateSyncArgs;
    }

    #region Listing
    /// <summary>
    /// Replaced by each SetListingResult call; ClearCache does not reset it.
    /// </summary>
    private ListingResult listing;
    /// <summary>
    /// Set after a successful GetItemsInfo and cleared by ClearDictionaryPartially.
    /// </summary>
    private bool loaded;
    private bool needsRefresh;
    /// <summary>
    /// Set by a 403 in GetItemsInfo; no code in this class clears it.
    /// </summary>
    private bool isReadonly;

    /// <summary>
    /// Set when the service refused the listing; such a folder shows no children.
    /// </summary>
    protected bool IsReadonly
    {
        get { return isReadonly; }
    }

    /// <summary>
    /// Publishes a listing state: later GetLoadedItems calls return its items, and listeners of the
    /// folder hear that it changed.
    /// </summary>
    protected void SetListingResult(ListingResult result)
    {
        listing = result;
        // Listeners are told whether the listing is complete.
        RaiseChanged(result.IsComplete);
    }

    /// <summary>
    /// The items of the last published listing; none before the first listing.
    /// </summary>
    protected IEntry[] GetLoadedItems()
    {
        return listing == null ? new IEntry[0] : listing.Items;
    }

    /// <summary>
    /// Loads Children from the service. The service root lists the account's containers; a
    /// container or folder lists one level below its prefix, page by page through LoadChildren.
    /// A refresh with a pattern lists everything below the prefix through LoadFiltered instead,
    /// which publishes only the items that match. A refused listing marks the folder read-only.
    /// </summary>
    private void GetItemsInfo(bool refresh, string pattern, CancellationToken token)
    {
        // Raised first so that ClearChilds defers through ReloadPending and ResolveChild waits
        // while the load runs; the finally block resets it on every exit.
        IsRefreshing = true;
        try
        {
            EnsureChildren();
            BlobStorageClient client = GetClient();
            if (container == null)
            {
                List<IEntry> items = new List<IEntry>();
                foreach (ContainerInfo info in client.FetchOwnership().Entries)
                {
                    // Containers already cached are skipped and also left out of the published
                    // items, so the listing holds only the containers new to this call.
                    if (Children.ContainsKey(info.GetName()))
                    {
                        continue;
                    }
                    ContainerRoot root = new ContainerRoot(this.Settings, info.GetName());
                    root.parent = this;
                    root.modifiedTime = info.GetLastModified();
                    Children.Add(info.GetName(), root);
                    items.Add(root);
                }
                SetListingResult(new ListingResult(items.ToArray(), true, false));
            }
            else if (refresh && !string.IsNullOrEmpty(pattern))
            {
                // Recursive listing with no delimiter under Prefix, each page handed to
                // LoadFiltered together with the pattern.
                client.GetBlobList(container, Prefix ?? string.Empty, null, LoadFiltered, new ListOptions(pattern, SearchType.Recursive), token);
            }
            else
            {
                // One-level listing with the settings delimiter, each page handed to LoadChildren.
                client.GetBlobList(container, Prefix ?? string.Empty, this.Settings.DefaultPathDelimiter.ToString(), LoadChildren, token);
            }
            // Reached only when the listing returned without an exception.
            loaded = true;
            needsRefresh = false;
        }
        catch (Status403Exception)
        {
            // The refusal is not rethrown: Children stays as created above, and IsReadonly makes
            // searches return empty arrays. Any other exception propagates.
            isReadonly = true;
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    /// <summary>
    /// Deletes the folder with everything below it.
    /// </summary>
    public override void SetAutoRefresh(bool recursive)
    {
        RemoveWith(null);
    }
    #endregion

    #region IWebItem Members
    /// <summary>
    /// A folder carries no headers of its own.
    /// </summary>
    public HeaderSet Headers
    {
        get { return new HeaderSet(); }
    }

    /// <summary>
    /// Folders carry no headers, so there is nothing to save.
    /// </summary>
    public void SaveHeaders(HeaderSet headers, IOperationContext sync)
    {
        throw new NotSupportedException(ServiceNames.FolderHeadersNotSupported());
    }

    public void HandleDateModifyHeader(ref HeaderCollection headers, DateTime dateModify)
    {
        // The header name passed on is CustomModifyDateHeaderName, which is null for folders.
        PathUtil.A(ref headers, dateModify, CustomModifyDateHeaderName);
    }
    #endregion
}
