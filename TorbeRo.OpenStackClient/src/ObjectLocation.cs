using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using CommandFactoryBase = CommandExecutor;

/// <summary>
/// An object of a container: read whole or by byte range, written through the client (encrypted
/// when the settings say so), renamed, deleted; its headers are the object's metadata.
/// </summary>
public class ObjectLocation : IOFile, IUploadContent, IUploader, IRangeStreamSource, IWebItem
{
    private readonly CloudProvider provider;
    private readonly string region;
    private readonly string bucket;
    private string key;
    private Dictionary<string, string> headers;

    /// <summary>
    /// An object as its container's listing gave it.
    /// </summary>
    public ObjectLocation(CloudProvider provider, StorageFolder parent, string region, string bucket, ObjectInfo info, bool listed)
        : base(provider.GetSettings(), parent, info.Bytes, info.LastModified)
    {
        this.provider = provider;
        this.region = region;
        this.bucket = bucket;
        key = info.Name;
    }

    /// <summary>
    /// An object named by its key, which need not exist yet.
    /// </summary>
    public ObjectLocation(CloudProvider provider, StorageFolder parent, string region, string bucket, string key)
        : base(provider.GetSettings(), parent, 0, DateTime.UtcNow)
    {
        this.provider = provider;
        this.region = region;
        this.bucket = bucket;
        this.key = key;
    }

    public string Bucket
    {
        get { return bucket; }
    }

    /// <summary>
    /// The object's name in its container.
    /// </summary>
    public string PathWithoutBucket()
    {
        return key;
    }

    private CloudStorageClient GetClient()
    {
        return new CloudStorageClient(provider, region);
    }

    public override string Name
    {
        get { return PathHelper.B(key, Settings.DefaultPathDelimiter); }
    }

    public override string Path
    {
        get { return Name; }
    }

    public override string Key
    {
        get { return key; }
    }

    public override string FullPath
    {
        get { return bucket + Settings.DefaultPathDelimiter + key; }
    }

    public override bool IsDirectory
    {
        get { return false; }
    }

    protected override void LoadAcl()
    {
    }

    public override CommandFactoryBase GetItemState()
    {
        return CommandFactory.GetInstance();
    }

    public override StorageProviderBase GetChildren()
    {
        return provider;
    }

    public override bool SupportsPartialRead()
    {
        return true;
    }

    /// <summary>
    /// The whole object, decrypted and decompressed as its headers say.
    /// </summary>
    public override Stream OpenStream(CancelToken callerInfo)
    {
        return GetClient().OpenRead(this, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, null, callerInfo, TransferMode.Secondary);
    }

    /// <summary>
    /// The bytes from offset on, length of them, as stored.
    /// </summary>
    public Stream OpenRange(long offset, long length, CancelToken sync)
    {
        return GetClient().OpenRead(this, null, ChunkRange.Create(offset, length), sync, TransferMode.Unspecified);
    }

    public IHeaderCollection UploadOptions()
    {
        return ProviderKeys.GetInstance();
    }

    public override IHeaderCollection GetHeaderMap()
    {
        return ProviderKeys.GetInstance();
    }

    /// <summary>
    /// Writes the stream as the object, with the headers the observer gathered; encrypted when the
    /// encryption settings say so.
    /// </summary>
    public void Upload(Stream stream, long length, ResumableRangeTracker tracker, CommandObserver observer)
    {
        EncryptionSettings encryption = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings;
        UploadStream(GetClient(), stream, length, tracker, encryption, EncryptionSettings.IsEncryptionUsed(encryption), observer);
        SetBaseSize(length);
        headers = null;
    }

    /// <summary>
    /// Renames the object in its folder: a server-side copy under the new name, then the old one is
    /// deleted.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        string newKey = key.Substring(0, key.Length - Name.Length) + name;
        CloudStorageClient client = GetClient();
        client.CopyObject(bucket, key, bucket, newKey, null, null, options);
        client.MoveObject(bucket, key, options);
        key = newKey;
        headers = null;
    }

    public override void RemoveWith(ResumableRangeTracker options)
    {
        GetClient().MoveObject(bucket, key, options);
    }

    /// <summary>
    /// The object's headers, read once (a missing object has none) until it is written again.
    /// Only the metadata headers are the user's to change.
    /// </summary>
    public override HeaderSet Headers
    {
        get
        {
            if (headers == null)
            {
                CaseInsensitiveDictionary values = GetClient().GetObjectMetadata(bucket, key, null, true);
                headers = values == null ? new Dictionary<string, string>() : new Dictionary<string, string>(values);
            }
            HeaderSet result = new HeaderSet();
            foreach (KeyValuePair<string, string> value in headers)
            {
                result[value.Key] = new HttpFileHeader(value.Key, value.Value, !value.Key.StartsWith(ClientConstants.HeaderKeys.CustomHeaderPrefix, StringComparison.OrdinalIgnoreCase));
            }
            return result;
        }
    }

    /// <summary>
    /// Replaces the object's metadata with the headers that are not system headers.
    /// </summary>
    public void SaveHeaders(HeaderSet headerSet, ResumableRangeTracker sync)
    {
        CaseInsensitiveDictionary values = new CaseInsensitiveDictionary(false);
        foreach (KeyValuePair<string, HttpFileHeader> header in headerSet)
        {
            if (!header.Value.System)
            {
                values[header.Value.Name] = header.Value.Value;
            }
        }
        GetClient().ReplaceMetadata(bucket, key, values, sync);
        headers = null;
    }

    public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headerValues, DateTime dateModify)
    {
        headerValues[CustomModifyDateHeaderName] = new ModifiedDateHeader(CustomModifyDateHeaderName, dateModify).Value;
    }

    public string CustomModifyDateHeaderName
    {
        get { return ProviderKeys.GetInstance().CacheControl(); }
    }

    /// <summary>
    /// The object's address under the account's storage URL; the expiry does not change it.
    /// </summary>
    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
    {
        return GetClient().BuildPresignedUrl(bucket, key, provider.GetStorageUrl(region), null, null);
    }

    public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bitorrent, bool chilpIt)
    {
        return GetUrl(urlType, cname, expireDate);
    }
}
