using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;

/// <summary>
/// A folder of a Google storage account: the account's root (its buckets, and the buckets shared
/// with it), a bucket (BucketClient), or a folder inside a bucket, named by its key prefix
/// ("a/b/"). Children are listed through GoogleConnection with the path delimiter and kept until
/// the cache is cleared; chunks of a chunked file are grouped into one ChunkedFileNode.
/// </summary>
public class GoogleFolder : StorageFolder, IWebResource
{
    protected string bucketName;
    private readonly string prefix;
    private bool autoRefresh;
    private List<CloudNode> children;

    /// <summary>
    /// The account's root: its children are the buckets.
    /// </summary>
    public GoogleFolder(Settings settings)
    {
        ApplySettings(settings);
        path = string.Empty;
        SetKind(ObjectType.VirtualRoot);
    }

    /// <summary>
    /// A folder of the bucket; a null or empty prefix is the bucket itself.
    /// </summary>
    public GoogleFolder(Settings settings, string bucketName, string prefix)
    {
        ApplySettings(settings);
        this.bucketName = bucketName;
        this.prefix = prefix ?? string.Empty;
        path = IsBucketLevel() ? bucketName : PathHelper.B(this.prefix.TrimEnd(settings.DefaultPathDelimiter), settings.DefaultPathDelimiter);
        SetKind(IsBucketLevel() ? ObjectType.Bucket : ObjectType.Folder);
    }

    /// <summary>
    /// The bucket's name; null for the account's root.
    /// </summary>
    public string Id
    {
        get { return bucketName; }
    }

    private bool IsRoot()
    {
        return bucketName == null;
    }

    private bool IsBucketLevel()
    {
        return string.IsNullOrEmpty(prefix);
    }

    private char Delimiter
    {
        get { return Settings.DefaultPathDelimiter; }
    }

    protected GoogleConnection CreateConnection(CancelToken token)
    {
        return RequestFactory.CreateRequest(Settings, token);
    }

    public override string Name
    {
        get { return path; }
    }

    /// <summary>
    /// The key prefix inside the bucket ("" for a bucket and the root).
    /// </summary>
    public override string Key
    {
        get { return prefix ?? string.Empty; }
    }

    public override string FullPath
    {
        get
        {
            if (IsRoot())
                return string.Empty;
            return IsBucketLevel() ? bucketName : bucketName + Delimiter + prefix.TrimEnd(Delimiter);
        }
    }

    /// <summary>
    /// Checks that the bucket answers, through a connection made for this token.
    /// </summary>
    public virtual void ApplyBucket(CancelToken cancelToken)
    {
        RequestFactory.CreateRequest(Settings, cancelToken).IsBucketAccessible(bucketName);
    }

    /// <summary>
    /// Whether the folder exists: the root always, a bucket when it answers, a folder when an
    /// object is named under its prefix.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            if (IsRoot())
                return true;
            try
            {
                if (IsBucketLevel())
                {
                    ApplyBucket(null);
                    return true;
                }
                return CreateConnection(null).ListBucketPage(bucketName, prefix, null, 1, null, (CancelToken)null).Objects.Count > 0;
            }
            catch (Status404Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The bucket this folder lies in (itself for a bucket, null for the root).
    /// </summary>
    public GoogleFolder GetDetails()
    {
        if (IsRoot())
            return null;
        for (CloudNode node = this; node != null; node = node.Parent)
        {
            if (node is BucketClient && ((BucketClient)node).bucketName == bucketName)
                return (GoogleFolder)node;
        }
        return new BucketClient(Settings, bucketName);
    }

    public override StorageProviderBase GetChildren()
    {
        return new GoogleStorageProvider(Settings);
    }

    public override CommandExecutor GetItemState()
    {
        return CopyMoveTaskFactory.GetInstance();
    }

    protected override void LoadAcl()
    {
        if (!IsRoot())
            acl = new GoogleClientAcl(Settings, bucketName, IsBucketLevel() ? null : prefix);
    }

    private List<CloudNode> ListChildren(CancelToken token)
    {
        lock (this)
        {
            if (children != null && !autoRefresh)
                return children;

            List<CloudNode> list = new List<CloudNode>();
            GoogleConnection connection = CreateConnection(token);
            if (IsRoot())
            {
                foreach (BucketInfo bucket in (IEnumerable<BucketInfo>)connection.ReadAcl().Buckets)
                {
                    list.Add(NewBucket(bucket.GetBucketName(), ObjectType.Bucket));
                }
                GoogleSettings google = Settings as GoogleSettings;
                if (google != null)
                {
                    foreach (string shared in google.SharedToMe)
                    {
                        if (!string.IsNullOrEmpty(shared) && !list.Exists(n => n.Name == shared))
                            list.Add(NewBucket(shared, ObjectType.ExternalBucket));
                    }
                }
            }
            else
            {
                ObjectListing listing = connection.ListObjects(bucketName, prefix, Delimiter.ToString(), null, token);
                foreach (string folderPrefix in (IEnumerable<string>)listing.Prefixes)
                {
                    GoogleFolder folder = new GoogleFolder(Settings, bucketName, folderPrefix);
                    folder.parent = this;
                    list.Add(folder);
                }
                Dictionary<string, ChunkedFileNode> chunked = new Dictionary<string, ChunkedFileNode>();
                foreach (ObjectEntry entry in (IEnumerable<ObjectEntry>)listing.Objects)
                {
                    // The folder's own marker object is not one of its entries.
                    if (entry.GetKey() == prefix)
                        continue;
                    StorageFile file = new StorageFile(Settings, this, bucketName, entry.GetKey(), entry.GetSize(), entry.GetLastModified(),
                        entry.GetOwner(), entry.GetStorageClass(), entry.GetETag(), 0, false, false);
                    string name = file.Name;
                    if (!ChunkNaming.IsAnyChunkName(name) && !ChunkNaming.IsManifestName(name))
                    {
                        list.Add(file);
                        continue;
                    }
                    string baseName = ChunkNaming.GetBaseName(name);
                    ChunkedFileNode node;
                    if (!chunked.TryGetValue(baseName, out node))
                    {
                        node = new ChunkedFileNode(Settings, this, bucketName, prefix + baseName, 0, DateTime.MinValue);
                        chunked.Add(baseName, node);
                        list.Add(node);
                    }
                    node.AddChunk(file);
                }
            }
            children = list;
            SetPopulated(true);
            return list;
        }
    }

    private BucketClient NewBucket(string name, ObjectType kind)
    {
        BucketClient bucket = new BucketClient(Settings, name);
        bucket.parent = this;
        bucket.SetKind(kind);
        return bucket;
    }

    public override CloudNode[] GetItems(CancelToken token)
    {
        return ListChildren(token).ToArray();
    }

    public override CloudNode[] GetItemsMatching(string mask, CancelToken token)
    {
        List<CloudNode> list = ListChildren(token);
        if (string.IsNullOrEmpty(mask))
            return list.ToArray();
        return list.FindAll(n => PathHelper.MatchesMask(n.Name, mask)).ToArray();
    }

    public override StorageFolder[] SearchFolders(string mask, SearchOption option)
    {
        List<StorageFolder> result = new List<StorageFolder>();
        foreach (CloudNode node in ListChildren(null))
        {
            StorageFolder folder = node as StorageFolder;
            if (folder == null)
                continue;
            if (string.IsNullOrEmpty(mask) || PathHelper.MatchesMask(folder.Name, mask))
                result.Add(folder);
            if (option == SearchOption.AllDirectories)
                result.AddRange(folder.SearchFolders(mask, option));
        }
        return result.ToArray();
    }

    public override IOFile[] SearchFiles(string mask, SearchOption option)
    {
        List<IOFile> result = new List<IOFile>();
        foreach (CloudNode node in ListChildren(null))
        {
            if (node is IOFile)
            {
                if (string.IsNullOrEmpty(mask) || PathHelper.MatchesMask(node.Name, mask))
                    result.Add((IOFile)node);
            }
            else if (option == SearchOption.AllDirectories)
            {
                result.AddRange(((StorageFolder)node).SearchFiles(mask, option));
            }
        }
        return result.ToArray();
    }

    public override void ClearCache()
    {
        lock (this)
        {
            children = null;
            SetPopulated(false);
        }
    }

    public override void RefreshCore(ResumableRangeTracker tracker)
    {
        ClearCache();
        ListChildren(tracker);
        RaiseChanged(true);
    }

    public override void SetAutoRefresh(bool enabled)
    {
        autoRefresh = enabled;
    }

    /// <summary>
    /// The listed file of that name, or a file object for a key not written yet.
    /// </summary>
    public override IOFile GetFile(string name)
    {
        if (IsRoot())
            throw new NotSupportedException();
        if (children != null)
        {
            foreach (CloudNode node in children)
            {
                if (node is IOFile && node.Name == name)
                    return (IOFile)node;
            }
        }
        return new StorageFile(Settings, this, bucketName, prefix + name, 0, DateTime.MinValue);
    }

    /// <summary>
    /// The file of that name as listed now (a chunked file when its chunks are there); null when
    /// there is none. refresh lists the folder again first.
    /// </summary>
    public StorageFile FindFile(string name, bool refresh)
    {
        if (refresh)
            ClearCache();
        foreach (CloudNode node in ListChildren(null))
        {
            if (node is StorageFile && node.Name == name)
                return (StorageFile)node;
        }
        return null;
    }

    public override StorageFolder GetChild(string name, bool isDirectory)
    {
        if (IsRoot())
            return NewBucket(name, ObjectType.Bucket);
        GoogleFolder folder = new GoogleFolder(Settings, bucketName, prefix + name + Delimiter);
        folder.parent = this;
        return folder;
    }

    public override StorageFolder FromPathParts(string[] parts)
    {
        return ResolvePath(string.Join(Delimiter.ToString(), parts), true);
    }

    /// <summary>
    /// Makes a bucket at the root, else a folder marker object ("prefix/name/").
    /// </summary>
    public override StorageFolder CreateFolder(string name, ResumableRangeTracker tracker)
    {
        GoogleConnection connection = CreateConnection(tracker);
        if (IsRoot())
            connection.CreateBucket(name);
        else
            connection.UploadBytes(bucketName, prefix + name + Delimiter, null, new byte[0], tracker);
        ClearCache();
        return GetChild(name, true);
    }

    /// <summary>
    /// Deletes the bucket, or the folder's objects and its marker.
    /// </summary>
    public override void RemoveWith(ResumableRangeTracker options)
    {
        if (IsRoot())
            throw new NotSupportedException();
        GoogleConnection connection = CreateConnection(options);
        if (IsBucketLevel())
        {
            connection.DeleteBucket(bucketName);
            return;
        }
        foreach (ObjectEntry entry in (IEnumerable<ObjectEntry>)connection.ListObjects(bucketName, prefix, null, options))
        {
            connection.DeleteObject(bucketName, entry.GetKey(), null);
        }
    }

    /// <summary>
    /// Renames the folder in its parent: its objects are copied under the new prefix and the old
    /// ones deleted.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        if (IsBucketLevel())
            throw new NotSupportedException();
        string newPrefix = PathHelper.GetParentPath(prefix.TrimEnd(Delimiter), Delimiter);
        newPrefix = (string.IsNullOrEmpty(newPrefix) ? string.Empty : newPrefix + Delimiter) + name + Delimiter;
        GoogleConnection connection = CreateConnection(options);
        foreach (ObjectEntry entry in (IEnumerable<ObjectEntry>)connection.ListObjects(bucketName, prefix, null, options))
        {
            connection.CopyObject(bucketName, entry.GetKey(), bucketName, newPrefix + entry.GetKey().Substring(prefix.Length));
            connection.DeleteObject(bucketName, entry.GetKey(), null);
        }
    }

    #region IWebItem

    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
    {
        return GetUrl(urlType, cname, expireDate, false, false);
    }

    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bitorrent, bool chilpIt)
    {
        return RequestFactory.BuildPresignedUrl(Settings, bucketName, prefix, cname, urlType, expireDate);
    }

    public HeaderSet Headers
    {
        get { return new HeaderSet(); }
    }

    /// <summary>
    /// A folder keeps no headers of its own.
    /// </summary>
    public void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A folder has no modify-date header (its name is null), so nothing is written.
    /// </summary>
    public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime dateModify)
    {
        PathHelper.A(ref headers, dateModify, CustomModifyDateHeaderName);
    }

    public string CustomModifyDateHeaderName
    {
        get { return null; }
    }

    #endregion
}
