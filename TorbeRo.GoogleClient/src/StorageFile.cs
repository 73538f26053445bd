using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Data;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Chunks;

/// <summary>
/// An object of a Google storage bucket, addressed by bucket and key; its name is the last segment
/// of the key. Reads, writes, deletes and renames go through GoogleConnection, which also handles
/// chunked, compressed and encrypted objects.
/// </summary>
public class StorageFile : IOFile, IWebResource
{
    protected string bucketName;
    protected string key;
    private readonly ACLPrincipal owner;
    private readonly string storageClass;
    private readonly string etag;
    private string version;
    private readonly bool isPublic;
    private readonly bool forceSimpleUpload;
    private CaseInsensitiveDictionary objectHeaders;

    public StorageFile()
    {
    }

    public StorageFile(Settings settings, StorageFolder parent, string bucket, string key, long size, DateTime modified)
        : base(settings, parent, size, modified)
    {
        this.bucketName = bucket;
        this.key = key;
        path = PathHelper.B(key, settings.DefaultPathDelimiter);
    }

    /// <summary>
    /// A listed object: its owner, storage class and ETag; generation is the object's version (0
    /// for the current one), isPublic gives links without a signature, forceSimpleUpload writes it
    /// as one object even when chunking is on.
    /// </summary>
    public StorageFile(Settings settings, StorageFolder parent, string bucket, string key, long size, DateTime modified,
        ACLPrincipal owner, string storageClass, string etag, int generation, bool isPublic, bool forceSimpleUpload)
        : this(settings, parent, bucket, key, size, modified)
    {
        this.owner = owner;
        this.storageClass = storageClass;
        this.etag = etag;
        this.version = generation > 0 ? generation.ToString() : null;
        this.isPublic = isPublic;
        this.forceSimpleUpload = forceSimpleUpload;
    }

    /// <summary>
    /// Makes this object the given generation of its key: the "#generation" ending is taken off the
    /// key and the name.
    /// </summary>
    public void ApplyPath(string generation)
    {
        string suffix = PathParser.GenerationMark + generation;
        if (key.EndsWith(suffix))
            key = key.Substring(0, key.Length - suffix.Length);
        if (path.EndsWith(suffix))
            path = path.Substring(0, path.Length - suffix.Length);
        version = generation;
    }

    protected GoogleConnection CreateConnection()
    {
        return RequestFactory.CreateRequest(Settings);
    }

    public override string Name
    {
        get { return path; }
    }

    /// <summary>
    /// The object's key inside its bucket.
    /// </summary>
    public override string Key
    {
        get { return key; }
    }

    public override string FullPath
    {
        get { return bucketName + Settings.DefaultPathDelimiter + key; }
    }

    /// <summary>
    /// Whether the object exists; its headers are kept for Headers.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            CaseInsensitiveDictionary headers;
            bool exists = CreateConnection().TryGetObjectHeaders(bucketName, key, version, out headers);
            objectHeaders = headers;
            return exists;
        }
    }

    public virtual bool IsChunked
    {
        get { return false; }
    }

    public virtual bool NeedsRepair
    {
        get { return false; }
    }

    /// <summary>
    /// The stored size (for a chunked file, the size of its chunks).
    /// </summary>
    public virtual long TotalSize()
    {
        return knownSize;
    }

    /// <summary>
    /// The size of the content as it was written (before compression or encryption).
    /// </summary>
    public virtual long ManifestSize()
    {
        return base.GetSize();
    }

    public new virtual DateTime ModifiedTime()
    {
        return modifiedTime;
    }

    public virtual DateTime ReferenceTime()
    {
        return base.GetModifiedTime();
    }

    public new virtual bool IsCompressed
    {
        get { return base.IsCompressed(); }
    }

    public new virtual bool IsEncrypted
    {
        get { return base.IsEncrypted(); }
    }

    public override long GetBaseSize()
    {
        return TotalSize();
    }

    public override long GetSize()
    {
        return ManifestSize();
    }

    public override DateTime GetModifiedTime()
    {
        return ReferenceTime();
    }

    public override DateTime GetLastWriteTime()
    {
        return ModifiedTime();
    }

    public override string GetEtag()
    {
        return etag;
    }

    public override IHeaderCollection GetHeaderMap()
    {
        return SharedProvider.GetInstance();
    }

    public override Stream OpenStream(CancelToken token)
    {
        return CreateConnection().OpenObjectStream(bucketName, key, version, true,
            ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, token);
    }

    /// <summary>
    /// Writes the stream as this object, with the modification time in the custom date header and
    /// the command's headers.
    /// </summary>
    public override void WriteSmartStream(Stream stream, long fileLength, DateTime date, ResumableRangeTracker callback)
    {
        CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
        CommandBase command = callback as CommandBase;
        if (command != null && command.Headers != null)
        {
            foreach (KeyValuePair<string, HttpFileHeader> header in command.Headers)
            {
                if (!header.Value.System)
                    headers[header.Value.Name] = header.Value.Value;
            }
        }
        HandleDateModifyHeader(ref headers, date);
        GoogleConnection connection = CreateConnection();
        if (forceSimpleUpload)
            connection.SetChunkSettings(new ChunkSettings());
        connection.UploadStream(bucketName, key, headers, stream, fileLength, callback);
        objectHeaders = null;
        knownSize = fileLength;
        modifiedTime = date;
    }

    /// <summary>
    /// Deletes the object (a chunked file deletes every chunk and its map).
    /// </summary>
    public virtual void ReleaseChunks(CancelToken token)
    {
        CreateConnection().DeleteObject(bucketName, key, version);
    }

    public override void RemoveWith(ResumableRangeTracker options)
    {
        ReleaseChunks(options);
    }

    /// <summary>
    /// Renames the object in its folder: a copy under the new name inside the bucket, then the old
    /// key is deleted.
    /// </summary>
    public override void DeleteWith(string newName, ResumableRangeTracker options)
    {
        string parentPath = PathHelper.GetParentPath(key, Settings.DefaultPathDelimiter);
        string newKey = (string.IsNullOrEmpty(parentPath) ? string.Empty : parentPath + Settings.DefaultPathDelimiter) + newName;
        GoogleConnection connection = CreateConnection();
        connection.CopyObject(bucketName, key, bucketName, newKey);
        connection.DeleteObject(bucketName, key, null);
        key = newKey;
        path = newName;
    }

    protected override void LoadAcl()
    {
        acl = new GoogleClientAcl(Settings, bucketName, key);
    }

    public override Dictionary<string, string> Metadata
    {
        get
        {
            if (metadata == null)
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (KeyValuePair<string, HttpFileHeader> header in Headers)
                    values[header.Key] = header.Value.Value;
                if (storageClass != null)
                    values[GoogleConstants.MetaHeaders.MetaStorageHeader] = storageClass;
                if (owner != null)
                    values[GoogleConstants.MetaHeaders.MetaOwnerHeader] = owner.Name;
                metadata = values;
            }
            return metadata;
        }
    }

    public override StorageProviderBase GetChildren()
    {
        return new GoogleStorageProvider(Settings);
    }

    public override CommandExecutor GetItemState()
    {
        return CopyMoveTaskFactory.GetInstance();
    }

    /// <summary>
    /// The bucket of this object, as found among its parents or made from its name.
    /// </summary>
    public GoogleFolder GetDetails()
    {
        GoogleFolder folder = Parent as GoogleFolder;
        return folder != null ? folder.GetDetails() : new BucketClient(Settings, bucketName);
    }

    #region IWebItem

    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
    {
        return GetUrl(urlType, cname, expireDate, false, false);
    }

    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bitorrent, bool chilpIt)
    {
        return RequestFactory.BuildPresignedUrl(Settings, bucketName, key, cname, urlType, isPublic ? null : expireDate);
    }

    /// <summary>
    /// The object's headers, read once (a HEAD request) and kept.
    /// </summary>
    public override HeaderSet Headers
    {
        get
        {
            if (objectHeaders == null)
                objectHeaders = CreateConnection().GetObjectHeaders(bucketName, key, version);
            HeaderSet headers = new HeaderSet();
            foreach (KeyValuePair<string, string> header in objectHeaders)
            {
                bool system = ClientEnvironment.Instance().GetGlobalOptions().HttpHeaders.IsSystemHeader(header.Key);
                headers[header.Key] = new HttpFileHeader(header.Key, header.Value, system);
            }
            return headers;
        }
    }

    /// <summary>
    /// Replaces the object's headers with the ones that are not system headers (a copy onto
    /// itself).
    /// </summary>
    public void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
    {
        CaseInsensitiveDictionary values = new CaseInsensitiveDictionary(false);
        foreach (KeyValuePair<string, HttpFileHeader> header in headers)
        {
            if (!header.Value.System)
                values[header.Value.Name] = header.Value.Value;
        }
        CreateConnection().CopyObject(bucketName, key, values);
        objectHeaders = null;
    }

    public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime dateModify)
    {
        PathHelper.A(ref headers, dateModify, CustomModifyDateHeaderName);
    }

    public string CustomModifyDateHeaderName
    {
        get { return GetHeaderMap().CacheControl(); }
    }

    #endregion
}
