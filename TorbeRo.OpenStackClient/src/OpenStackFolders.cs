using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.IO;
using CommandFactoryBase = CommandExecutor;

/// <summary>
/// One page of a folder listing as the folder publishes it: the entries, whether it is the last
/// page, and whether the entries are complete items (not placeholders).
/// </summary>
public class ListingPortion : PortionEventArgs
{
    private readonly CloudNode[] items;
    private readonly bool isLast;
    private readonly bool isComplete;

    public ListingPortion(CloudNode[] items, bool isLast, bool isComplete)
        : base(items)
    {
        this.items = items;
        this.isLast = isLast;
        this.isComplete = isComplete;
    }

    public CloudNode[] Items
    {
        get { return items; }
    }

    public bool IsLast
    {
        get { return isLast; }
    }

    public bool IsComplete
    {
        get { return isComplete; }
    }
}

/// <summary>
/// The root of an account: its containers.
/// </summary>
public class AccountFolder : RemoteFolder
{
    public AccountFolder(CloudProvider provider)
        : base(provider, null, string.Empty, true)
    {
    }

    public override string Name
    {
        get { return string.Empty; }
    }

    public override string Key
    {
        get { return string.Empty; }
    }

    public override string FullPath
    {
        get { return string.Empty; }
    }

    protected override bool ComputeIsDirectory()
    {
        return true;
    }

    protected override bool ComputeHasItems()
    {
        return new CloudStorageClient(GetProvider(), null).ListObjects(null, 1, null).Containers.Count > 0;
    }

    /// <summary>
    /// Every container of the account, page by page.
    /// </summary>
    protected override IEnumerable<CloudNode> ListChildren(CancelToken options, bool recursive)
    {
        CloudStorageClient client = new CloudStorageClient(GetProvider(), null);
        string marker = null;
        AccountListing listing;
        do
        {
            listing = client.ListObjects(marker, -1, options);
            if (listing.Containers == null)
            {
                yield break;
            }
            foreach (ContainerInfo container in listing.Containers)
            {
                yield return new ObjectTarget(GetProvider(), this, null, container.Name);
            }
            marker = listing.marker;
        } while (listing.IsTruncated);
    }

    public override string GetUrl(UrlType type, string name, DateTime? expires)
    {
        return GetProvider().GetStorageUrl(null);
    }

    public override StorageFolder GetChild(string name, bool isDirectory)
    {
        return new ObjectTarget(GetProvider(), this, null, name);
    }

    public override StorageFolder FromPathParts(string[] parts)
    {
        return ResolvePath(string.Join(Settings.DefaultPathDelimiter.ToString(), parts), true);
    }

    /// <summary>
    /// A file needs a container: there are none at the account's root.
    /// </summary>
    public override IOFile GetFile(string name)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Creates a container.
    /// </summary>
    public override StorageFolder CreateFolder(string name, ResumableRangeTracker tracker)
    {
        new CloudStorageClient(GetProvider(), null).UpdateObjectMetadata(name, null, tracker);
        ClearCache();
        return new ObjectTarget(GetProvider(), this, null, name);
    }

    public override void RefreshCore(ResumableRangeTracker tracker)
    {
        ClearCache();
    }

    public override void SetAutoRefresh(bool enabled)
    {
        throw new NotSupportedException();
    }

    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        throw new NotSupportedException();
    }

    public override void RemoveWith(ResumableRangeTracker options)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// A container: the objects and folders at its top.
/// </summary>
public class ObjectTarget : RemoteListing
{
    private readonly string bucket;

    public ObjectTarget(CloudProvider provider, StorageFolder parent, string region, string bucket)
        : base(provider, parent, region, bucket, true)
    {
        this.bucket = bucket;
    }

    public override string Name
    {
        get { return bucket; }
    }

    public override string Key
    {
        get { return bucket; }
    }

    public override string FullPath
    {
        get { return bucket; }
    }

    protected override string GetPattern()
    {
        return bucket;
    }

    protected override bool ShouldSkip(string name)
    {
        return false;
    }

    protected override bool ComputeIsDirectory()
    {
        return true;
    }

    /// <summary>
    /// Waits until the server answers for the container (a new container may take a moment to
    /// show), asking as often as the retry setting allows.
    /// </summary>
    public void WaitFor()
    {
        var options = ClientEnvironment.Instance().GetGlobalOptions().GeneralOptions;
        for (int attempt = 1; ; attempt++)
        {
            if (ClearFiles().GetObjectProperties(bucket, null, true, null) != null)
            {
                return;
            }
            if (attempt >= options.RetryAttempts)
            {
                throw new TorbeRo.Base.Exceptions.Status404Exception(bucket);
            }
            System.Threading.Thread.Sleep(options.TimeBetweenRetryAttempts);
        }
    }

    /// <summary>
    /// Makes the container's objects readable by anyone, or by the account only.
    /// </summary>
    public void SetPublicState(bool isPublic)
    {
        CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
        headers[ContainerReadHeader] = isPublic ? PublicReadAcl : string.Empty;
        ClearFiles().ReplaceObjectMetadata(bucket, headers, null);
    }

    private const string ContainerReadHeader = "X-Container-Read";
    private const string PublicReadAcl = ".r:*,.rlistings";

    /// <summary>
    /// The container's headers: its usage and metadata.
    /// </summary>
    public override HeaderSet Headers
    {
        get
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            ClearFiles().GetObjectProperties(bucket, null, false, values);
            HeaderSet headers = new HeaderSet();
            foreach (KeyValuePair<string, string> value in values)
            {
                headers[value.Key] = new HttpFileHeader(value.Key, value.Value, !value.Key.StartsWith(ClientConstants.HeaderKeys.ObjectMetadataPrefix, StringComparison.OrdinalIgnoreCase));
            }
            return headers;
        }
    }

    /// <summary>
    /// Sets the container's metadata to the headers that are not system headers.
    /// </summary>
    public override void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
    {
        CaseInsensitiveDictionary values = new CaseInsensitiveDictionary(false);
        foreach (KeyValuePair<string, HttpFileHeader> header in headers)
        {
            if (!header.Value.System)
            {
                values[header.Value.Name] = header.Value.Value;
            }
        }
        ClearFiles().ReplaceObjectMetadata(bucket, values, sync);
    }

    public override string GetUrl(UrlType type, string name, DateTime? expires)
    {
        return ClearFiles().BuildPresignedUrl(bucket, null, GetProvider().GetStorageUrl(ClearFolders()), null, null);
    }

    public override StorageFolder GetChild(string name, bool isDirectory)
    {
        return new TransferState(GetProvider(), this, ClearFolders(), bucket, name + Settings.DefaultPathDelimiter, isDirectory ? true : (bool?)null);
    }

    public override StorageFolder FromPathParts(string[] parts)
    {
        return ResolvePath(string.Join(Settings.DefaultPathDelimiter.ToString(), parts), true);
    }

    public override IOFile GetFile(string name)
    {
        return new ObjectLocation(GetProvider(), this, ClearFolders(), bucket, name);
    }

    /// <summary>
    /// Creates a folder at the container's top (an empty object with the folder type).
    /// </summary>
    public override StorageFolder CreateFolder(string name, ResumableRangeTracker tracker)
    {
        string key = name + Settings.DefaultPathDelimiter;
        ClearFiles().RequestWithHeaders(bucket, key, null, null, tracker);
        ClearCache();
        return new TransferState(GetProvider(), this, ClearFolders(), bucket, key, true);
    }

    public override void RefreshCore(ResumableRangeTracker tracker)
    {
        ClearCache();
    }

    public override void SetAutoRefresh(bool enabled)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A container cannot be renamed.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Deletes the container, which must be empty.
    /// </summary>
    public override void RemoveWith(ResumableRangeTracker options)
    {
        ClearFiles().DeleteObject(bucket, options);
    }
}

/// <summary>
/// A folder inside a container: the objects named under its prefix ("a/b/"), listed by the
/// delimiter.
/// </summary>
public class TransferState : RemoteListing
{
    private readonly string bucket;
    private string prefix;

    public TransferState(CloudProvider provider, StorageFolder parent, string region, string bucket, string prefix, bool? isDirectory)
        : base(provider, parent, region, LastPart(prefix, provider), isDirectory)
    {
        this.bucket = bucket;
        this.prefix = prefix;
    }

    private static string LastPart(string prefix, CloudProvider provider)
    {
        char delimiter = provider.GetSettings().DefaultPathDelimiter;
        return PathHelper.B(prefix.TrimEnd(delimiter), delimiter);
    }

    public override string Name
    {
        get { return Path; }
    }

    /// <summary>
    /// The folder's prefix, as the container lists it ("a/b/").
    /// </summary>
    public override string Key
    {
        get { return prefix; }
    }

    public override string FullPath
    {
        get { return bucket + Settings.DefaultPathDelimiter + prefix.TrimEnd(Settings.DefaultPathDelimiter); }
    }

    protected override string GetPattern()
    {
        return bucket;
    }

    protected override string GetFilter()
    {
        return prefix;
    }

    /// <summary>
    /// The folder's own marker object is not one of its entries.
    /// </summary>
    protected override bool ShouldSkip(string name)
    {
        return name == prefix;
    }

    protected override bool ComputeIsDirectory()
    {
        return true;
    }

    public override string GetUrl(UrlType type, string name, DateTime? expires)
    {
        return ClearFiles().BuildPresignedUrl(bucket, prefix, GetProvider().GetStorageUrl(ClearFolders()), null, null);
    }

    public override StorageFolder GetChild(string name, bool isDirectory)
    {
        return new TransferState(GetProvider(), this, ClearFolders(), bucket, prefix + name + Settings.DefaultPathDelimiter, isDirectory ? true : (bool?)null);
    }

    public override StorageFolder FromPathParts(string[] parts)
    {
        return ResolvePath(string.Join(Settings.DefaultPathDelimiter.ToString(), parts), true);
    }

    public override IOFile GetFile(string name)
    {
        return new ObjectLocation(GetProvider(), this, ClearFolders(), bucket, prefix + name);
    }

    public override StorageFolder CreateFolder(string name, ResumableRangeTracker tracker)
    {
        string key = prefix + name + Settings.DefaultPathDelimiter;
        ClearFiles().RequestWithHeaders(bucket, key, null, null, tracker);
        ClearCache();
        return new TransferState(GetProvider(), this, ClearFolders(), bucket, key, true);
    }

    public override void RefreshCore(ResumableRangeTracker tracker)
    {
        ClearCache();
    }

    public override void SetAutoRefresh(bool enabled)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Renames the folder: every object under its prefix is copied under the new prefix, then
    /// deleted.
    /// </summary>
    public override void DeleteWith(string name, ResumableRangeTracker options)
    {
        CloudStorageClient client = ClearFiles();
        char delimiter = Settings.DefaultPathDelimiter;
        string parentPrefix = prefix.Substring(0, prefix.TrimEnd(delimiter).Length - Path.Length);
        string newPrefix = parentPrefix + name + delimiter;
        foreach (ObjectInfo item in client.ListAllItems(bucket, prefix, null, options, null))
        {
            client.CopyObject(bucket, item.Name, bucket, newPrefix + item.Name.Substring(prefix.Length), null, null, options);
            client.MoveObject(bucket, item.Name, options);
        }
        prefix = newPrefix;
        path = name;
        ClearCache();
    }

    /// <summary>
    /// Deletes the folder with everything under it.
    /// </summary>
    public override void RemoveWith(ResumableRangeTracker options)
    {
        CloudStorageClient client = ClearFiles();
        foreach (ObjectInfo item in client.ListAllItems(bucket, prefix, null, options, null))
        {
            client.MoveObject(bucket, item.Name, options);
        }
    }
}
