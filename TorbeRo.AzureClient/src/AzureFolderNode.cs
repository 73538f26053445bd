/*
 * Builds a lazily loaded tree of Azure blob storage nodes. A root node has no container name and
 * lists the containers the account owns plus the names in AzureSettings.SharedToMe. Container and
 * folder nodes list every blob under their path recursively through client.GetBlobList, which
 * calls HandleListing for each batch. HandleListing sends each blob through InsertItem, which
 * places it either on the empty-key files child or as a record on a folder child keyed by the next
 * path segment. A folder child turns its pending records into its own children later, in
 * ProcessPendingItems. Children, Completed and recordsLock are shared by all these paths, and
 * Completed makes a finished node skip any later loading.
 */
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.IO.Capacity;
using TorbeRo.Client.Options;
using System;
using System.Collections.Generic;
using CancellationToken = CancelToken;
using ChildLoadResult = NodeChangedEventArgs;
using IBlobEntry = ObjectEntry;
using IPropertiesInfo = StorageNode;
using ListOptions = TransferOptions;
using TransferInfo = UsageSample;

class AzureFolderNode : IPropertiesInfo
{
    #region Private members

    /// <summary>
    /// Null or empty only on the root node, which lists containers instead of blobs and always
    /// reports IsCompleted as true.
    /// </summary>
    protected string containerName;
    /// <summary>
    /// Size and count snapshot, taken from the parent until this node finishes its own listing.
    /// </summary>
    protected TransferInfo cachedInfo;

    #endregion

    #region .ctor

    public AzureFolderNode(Settings settings, string bucketName, string prefix, string label)
        : base(settings)
    {
        containerName = bucketName;
        SetPath(prefix);
        Name = label;
        // Root when there is no container, Container when the prefix is empty, otherwise Folder.
        // GetOrAddChild overrides this with SetKind, so an empty-key files child (prefix "")
        // becomes Files rather than Container.
        SetKind(bucketName == null ? NodeState.Root : string.IsNullOrEmpty(prefix) ? NodeState.Container : NodeState.Folder);
    }

    #endregion

    #region Overriden properties

    public override bool IsCompleted()
    {
        // True while busy, once loaded, or for the root.
        return IsBusy() || Completed || string.IsNullOrEmpty(containerName);
    }

    public override TransferInfo GetSnapshot()
    {
        // Borrows the parent's snapshot until LoadChildren stores one computed from this node's
        // own totals.
        if (null == cachedInfo && ParentNode != null)
        {
            cachedInfo = ParentNode.GetSnapshot();
        }
        return cachedInfo;
    }

    protected override Dictionary<string, IPropertiesInfo> GetChildren()
    {
        {
            if (null == Children)
            {
                Children = new Dictionary<string, IPropertiesInfo>();
                // Every non-root node starts with the empty-key files child, so it exists even
                // when no blob lies directly under the prefix. The nested GetOrAddChild call sees
                // Children already assigned, so it does not re-enter this branch.
                if (!string.IsNullOrEmpty(containerName)) 
                {
                    // Case of container with files.
                    GetOrAddChild(string.Empty, null);
                }
            }
            return Children;
        }
    }

    public override string GetDisplayName()
    {
        return containerName + Localization.ServiceNames.g() + base.GetName();
    }

    #endregion

    private BlobStorageClient CloudProvider()
    {
        return ClientFactory.CreateClient(Config);
    }

    public override IPropertiesInfo[] QueryChildren(NodeFilter parentCloudPath, CancellationToken progressCallback)
    {
        // Returns at once after the first complete load, so repeated queries only copy the current
        // dictionary.
        LoadChildren(progressCallback);

        IPropertiesInfo[] items = new IPropertiesInfo[GetChildren().Count];
        GetChildren().Values.CopyTo(items, 0);
        return items;
    }

    public override IPropertiesInfo[] GetAllChildren()
    {
        IPropertiesInfo[] items;
        lock (recordsLock)
        {
            // Converts records handed down by the parent into children before marking them
            // refreshed, all under recordsLock so HandleListing batches cannot interleave.
            ProcessPendingItems();
            ResetChildren();
            items = new IPropertiesInfo[GetChildren().Count];
            GetChildren().Values.CopyTo(items, 0);
        }
        return items;
    }

    protected void LoadChildren(CancellationToken progressCallback)
    {
        Logger.A(Localization.ServiceNames.aq());
        Logger.A(Localization.ServiceNames.aR(), containerName, GetPath());

        // Completed stays false after an ordinary listing failure, so a later call retries. It
        // becomes true after a CapacityLimitException, so no retry happens then.
        if (Completed)
            return;

        SetBusy(true);
        BlobStorageClient client = CloudProvider();

        lock (this)
        {
            if (string.IsNullOrEmpty(containerName))
            {
                AccessControlList containers = null;
                // These two flags live on the shared Config. Once one root hits the sign-up or 403
                // error, every root built from that Config skips owned-container listing.
                if (!Config.NotSignedUp && !Config.ListBucketsAccessDenied)
                {
                    try
                    {
                        containers = client.FetchOwnership();
                        foreach (ContainerInfo container in containers.Entries)
                        {
                            GetOrAddChild(container.GetName(), null, container.GetName(), NodeState.Container);
                        }
                    }
                    catch (NotSignedUpException ex)
                    {
                        SetBusy(false);
                        Config.NotSignedUp = true;
                        Logger.B(Localization.ServiceNames.ar(), ex);
                    }
                    catch (Status403Exception ex)
                    {
                        // do not bother trying other branches of the tree
                        SetBusy(false);
                        Config.ListBucketsAccessDenied = true;
                        Logger.B(Localization.ServiceNames.ar(), ex);
                    }
                    catch (Exception ex)
                    {
                        SetBusy(false);
                        string message = Localization.ServiceNames.aS();
                        // containers is non-null only if FetchOwnership returned and the failure
                        // came while adding entries, so the names it did return are added to the
                        // message.
                        if (null != containers)
                            message += string.Format(Localization.ServiceNames.@as(), LinesToText(containers.Entries));
                        ContentPreviewException contentPreviewException = new ContentPreviewException(ex.Message, ex, message);
                        Logger.b(Localization.ServiceNames.ar(), ex);
                        Logger.b(message);
                        throw contentPreviewException;
                    }
                }

                // Shared names are added even when owned listing was skipped or ended in one of
                // the two swallowed errors. Names already present as owned containers and empty
                // names are left out. The cast fails for any Config that is not AzureSettings.
                AzureSettings azureSettings = (AzureSettings)Config;
                try
                {
                    foreach (string sharedName in azureSettings.SharedToMe)
                    {
                        if (!string.IsNullOrEmpty(sharedName) && !GetChildren().ContainsKey(sharedName))
                        {
                            GetOrAddChild(sharedName, null, sharedName, NodeState.SharedContainer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SetBusy(false);
                    string message = Localization.ServiceNames.aT();
                    message += string.Format(Localization.ServiceNames.at(), LinesToText(azureSettings.SharedToMe));
                    ContentPreviewException contentPreviewException = new ContentPreviewException(ex.Message, ex, message);
                    Logger.b(Localization.ServiceNames.ar(), ex);
                    Logger.b(message);
                    throw contentPreviewException;
                }
            }
            else
            {
                string prefix = GetPath() ?? string.Empty;
                if (prefix.EndsWith(Localization.ServiceNames.aU()))
                    prefix += Localization.ServiceNames.g();

                try
                {
                    try
                    {
                        // When IsBusy() reports true, only the records already handed down are
                        // processed and no new listing is requested.
                        if (IsBusy())
                        {
                            ProcessPendingItems();
                        }
                        else
                        {
                            string marker = null;
                            Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> handler =
                                new Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool>(HandleListing);
                            client.GetBlobList(containerName, prefix, marker, handler, new ListOptions(null, SearchType.Recursive), progressCallback);
                            // Taken after GetBlobList returns, so it covers the totals accumulated
                            // by every HandleListing batch.
                            cachedInfo = new TransferInfo(GetTotalSize(), GetItemCount());
                        }
                    }
                    catch (CapacityLimitException)
                    {
                        // Marks the node finished so later LoadChildren calls return early instead
                        // of listing again past the capacity limit.
                        Completed = true;
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Logger.b(Localization.ServiceNames.aR(), containerName, GetPath());
                        Logger.b(Localization.ServiceNames.au(), ex);
                        throw;
                    }
                }
                finally
                {
                    // Runs on success and failure alike, clearing the busy state and flagging
                    // every child as refreshed.
                    SetBusy(false);
                    ResetChildren();
                }
            }
        }

        // Reached only without an escaping exception; the swallowed sign-up and 403 errors still
        // get here. The count is zero only for a root with no owned or shared containers, because
        // container nodes always hold the empty-key child. The empty event then still gives
        // listeners a final notice.
        Completed = true;
        if (GetChildren().Count == 0)
            RaiseChanged(new ChildLoadResult(new IPropertiesInfo[0], true));
    }

    private void ProcessPendingItems()
    {
        lock (recordsLock)
        {
            foreach (IBlobEntry entry in GetRecords())
            {
                InsertItem(entry);
            }
            GetRecords().Clear();
        }
    }

    private void ResetChildren()
    {
        lock (recordsLock)
        {
            foreach (AzureFolderNode child in GetChildren().Values)
            {
                child.SetRefreshed(true);
            }
        }
    }

    /// <summary>
    /// Called by GetBlobList for each batch. It filters, totals and inserts the blobs, then raises
    /// a ChildLoadResult and returns its IsHandled() value to GetBlobList.
    /// </summary>
    protected bool HandleListing(ReadOnlyList<string> seq, IEnumerable<BlobProperties> fileInfos, List<BlobProperties> fileInfoList, ListOptions options, bool ignoreSooner)
    {
        lock (this)
        {
            string errorFileName = string.Empty;
            try
            {
                foreach (IBlobEntry fileInfo in fileInfos)
                {
                    // An empty path accepts every key. Otherwise only keys starting with this
                    // node's path count.
                    if (string.IsNullOrEmpty(GetPath()) || fileInfo.GetKey().StartsWith(GetPath()))
                    {
                        // A key equal to the path itself is this folder's own entry, so it is not
                        // counted or inserted.
                        if (GetPath() == fileInfo.GetKey())
                            continue;

                        LocalSize += fileInfo.GetSize();
                        ItemCount++;
                        TouchLastUpdated(fileInfo.GetLastModified());

                        InsertItem(fileInfo);
                    }
                }
            }
            catch (CapacityLimitException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = String.Format(Localization.ServiceNames.aV(), errorFileName);
                ContentPreviewException contentPreviewException = new ContentPreviewException(ex.Message, ex, message);

                Logger.b(Localization.ServiceNames.aR(), containerName, GetPath());
                Logger.b(Localization.ServiceNames.av(), ex);
                Logger.b(message);
                throw contentPreviewException;
            }
        }

        // Runs outside the lock. The result carries every current child and the batch size, which
        // is 0 when fileInfoList is null.
        IPropertiesInfo[] items = new IPropertiesInfo[GetChildren().Count];
        GetChildren().Values.CopyTo(items, 0);
        ChildLoadResult result = new ChildLoadResult(items, ignoreSooner, fileInfoList == null ? 0 : fileInfoList.Count);
        RaiseChanged(result);
        return result.IsHandled();
    }

    /// <summary>
    /// Expects the key to start with this node's path. Example with path "a/": "a/x.txt" gives
    /// "x.txt", which has no slash and goes onto the files child. "a/b/" gives "b/", a folder entry
    /// that only creates child "b" with prefix "a/b/". "a/b/c.txt" gives "b/c.txt", which becomes a
    /// record on child "b" to be split further when that child processes it.
    /// </summary>
    protected void InsertItem(IBlobEntry az)
    {
        string prefix = GetPath() ?? string.Empty;
        int prefixLength = prefix.Length;
        string fileName = (az.GetKey() ?? string.Empty).Substring(prefixLength);
        int index = fileName.IndexOf('/');

        if (index < 0)
        {
            IPropertiesInfo ci = GetOrAddChild(string.Empty, null);
            ci.AddRecord(az);
            return;
        }

        if (index + 1 == fileName.Length)
        {
            string key = fileName.TrimEnd('/');
            // Creates the folder child without a record, so empty folders still show.
            GetOrAddChild(key, prefix + fileName);
            return;
        }

        string itemKey = fileName.Substring(0, index);
        IPropertiesInfo item = GetOrAddChild(itemKey, prefix + itemKey + '/');
        item.AddRecord(az);
    }

    protected IPropertiesInfo GetOrAddChild(string key, string prefix)
    {
        return GetOrAddChild(key, prefix, containerName);
    }

    protected IPropertiesInfo GetOrAddChild(string key, string prefix, string container)
    {
        // The empty key always means the files child; any other key is a folder.
        return GetOrAddChild(key, prefix, container, string.IsNullOrEmpty(key) ? NodeState.Files : NodeState.Folder);
    }

    protected IPropertiesInfo GetOrAddChild(string key, string prefix, string container, NodeState tstype)
    {
        key = key ?? string.Empty;
        // An existing entry is returned unchanged, so the prefix, container and kind passed on a
        // duplicate key are ignored.
        if (!GetChildren().ContainsKey(key))
        {
            // The files child is labelled Resources.strAllFiles, while folders use their own
            // segment as label.
            string ci = string.IsNullOrEmpty(key) ? Resources.strAllFiles : key;
            var ci2 = new AzureFolderNode(Config, container, prefix ?? string.Empty, ci);
            ci2.SetKind(tstype);
            ci2.SetParent(this);
            GetChildren().Add(key, ci2);
        }
        return GetChildren()[key];
    }

    /// <summary>
    /// Builds a new parent rather than looking one up. The root has no parent. A container gets a
    /// fresh root that adopts it. A one-segment path gets its container node.
    /// </summary>
    protected override IPropertiesInfo CreateParent()
    {
        if (string.IsNullOrEmpty(GetPath()) && string.IsNullOrEmpty(containerName)) return null;

        if (string.IsNullOrEmpty(GetPath()))
        {
            var ci = new AzureFolderNode(base.GetConfig(), null, null, Resources.strCapacityItemRoot);
            ci.AddChild(this);
            return ci;
        }

        string[] tmpS2 = GetPath().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        if (tmpS2.Length < 2) return new AzureFolderNode(base.GetConfig(), containerName, null, containerName);
        // For path "a/b/c/" the segments are a, b, c. The parent prefix is a and b joined with
        // g(), followed by g(), and its label is b.
        string parentPrefix = string.Join(Localization.ServiceNames.g(), tmpS2, 0, tmpS2.Length - 1) + Localization.ServiceNames.g();
        return new AzureFolderNode(base.GetConfig(), containerName, parentPrefix, tmpS2[tmpS2.Length - 2]);
    }
}
