using TorbeRo.AzureClient.Properties;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.IO.Capacity;
using TorbeRo.Client.Options;
using System;
using System.Collections.Generic;

/// <summary>
/// Tree node for the capacity view: root (no container), container (empty prefix) or folder
/// (prefix), with byte and object counts summed from a recursive listing.
/// </summary>
class AzureFolderNode : IPropertiesInfo
{
    #region Private members

    protected string containerName;
    protected TransferInfo cachedInfo;

    #endregion

    #region .ctor

    public AzureFolderNode(Settings settings, string bucketName, string prefix, string label)
        : base(settings)
    {
        containerName = bucketName;
        Bro = prefix;
        base.A(label);
        // A null bucket marks the root; otherwise an empty prefix means the container itself.
        base.A(bucketName == null ? NodeState.Root : string.IsNullOrEmpty(prefix) ? NodeState.Container : NodeState.Folder);
    }

    #endregion

    #region Overriden properties

    public override bool IsFinished
    {
        // The root has nothing to list of its own, so it counts as finished from the start.
        get { return base.A() || BrS || string.IsNullOrEmpty(containerName); }
    }

    public override TransferInfo GetInfo
    {
        get
        {
            if (null == cachedInfo && BrR != null)
            {
                cachedInfo = BrR.GetInfo;
            }
            return cachedInfo;
        }
    }

    protected override Dictionary<string, IPropertiesInfo> ChildMap
    {
        get
        {
            if (null == Brs)
            {
                Brs = new Dictionary<string, IPropertiesInfo>();
                if (!string.IsNullOrEmpty(containerName)) 
                {
                    // Case of container with files.
                    GetOrAddChild(string.Empty, null);
                }
            }
            return Brs;
        }
    }

    public override string FullName
    {
        get { return containerName + Localization.ServiceNames.g() + base.e(); }
    }

    #endregion

    private BlobStorageClient CloudProvider()
    {
        return ClientFactory.CreateClient(BrO);
    }

    public override IPropertiesInfo[] ListChildren(iC parentCloudPath, CancellationToken progressCallback)
    {
        LoadChildren(progressCallback);

        IPropertiesInfo[] items = new IPropertiesInfo[ChildMap.Count];
        ChildMap.Values.CopyTo(items, 0);
        return items;
    }

    public override IPropertiesInfo[] SnapshotChildren()
    {
        IPropertiesInfo[] items;
        // Pending entries are merged and children reset under the same lock as the copy, so the
        // snapshot matches the merged state.
        lock (Brq)
        {
            ProcessPendingItems();
            ResetChildren();
            items = new IPropertiesInfo[ChildMap.Count];
            ChildMap.Values.CopyTo(items, 0);
        }
        return items;
    }

    protected void LoadChildren(CancellationToken progressCallback)
    {
        Logger.A(Localization.ServiceNames.aq());
        Logger.A(Localization.ServiceNames.aR(), containerName, Bro);

        // Children are listed only once; later calls return at once.
        if (BrS)
            return;

        base.a(true);
        BlobStorageClient client = CloudProvider();

        lock (this)
        {
            if (string.IsNullOrEmpty(containerName))
            {
                AccessControlList containers = null;
                // These flags stay set after a sign-up or 403 failure, so other nodes sharing the
                // settings skip the container listing.
                if (!BrO.NotSignedUp && !BrO.ListBucketsAccessDenied)
                {
                    try
                    {
                        containers = client.H();
                        foreach (ContainerInfo container in containers.Entries)
                        {
                            GetOrAddChild(container.GetName(), null, container.GetName(), NodeState.Container);
                        }
                    }
                    catch (NotSignedUpException ex)
                    {
                        base.a(false);
                        BrO.NotSignedUp = true;
                        Logger.B(Localization.ServiceNames.ar(), ex);
                    }
                    catch (Status403Exception ex)
                    {
                        // do not bother trying other branches of the tree
                        base.a(false);
                        BrO.ListBucketsAccessDenied = true;
                        Logger.B(Localization.ServiceNames.ar(), ex);
                    }
                    catch (Exception ex)
                    {
                        base.a(false);
                        string message = Localization.ServiceNames.aS();
                        if (null != containers)
                            message += string.Format(Localization.ServiceNames.@as(), IPropertiesInfo.A(containers.Entries));
                        ContentPreviewException contentPreviewException = new ContentPreviewException(ex.Message, ex, message);
                        Logger.b(Localization.ServiceNames.ar(), ex);
                        Logger.b(message);
                        throw contentPreviewException;
                    }
                }

                AzureSettings azureSettings = (AzureSettings)BrO;
                try
                {
                    foreach (string sharedName in azureSettings.SharedToMe)
                    {
                        // Shared names already returned by the container listing are skipped so
                        // each container appears once.
                        if (!string.IsNullOrEmpty(sharedName) && !ChildMap.ContainsKey(sharedName))
                        {
                            GetOrAddChild(sharedName, null, sharedName, NodeState.SharedContainer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    base.a(false);
                    string message = Localization.ServiceNames.aT();
                    message += string.Format(Localization.ServiceNames.at(), IPropertiesInfo.A(azureSettings.SharedToMe));
                    ContentPreviewException contentPreviewException = new ContentPreviewException(ex.Message, ex, message);
                    Logger.b(Localization.ServiceNames.ar(), ex);
                    Logger.b(message);
                    throw contentPreviewException;
                }
            }
            else
            {
                string prefix = Bro ?? string.Empty;
                // Makes sure the prefix passed to the listing ends in the separator.
                if (prefix.EndsWith(Localization.ServiceNames.aU()))
                    prefix += Localization.ServiceNames.g();

                try
                {
                    try
                    {
                        // When pending entries were queued, they are merged instead of starting a
                        // new listing.
                        if (base.A())
                        {
                            ProcessPendingItems();
                        }
                        else
                        {
                            string marker = null;
                            Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool> handler =
                                new Fn<ReadOnlyList<string>, IEnumerable<BlobProperties>, List<BlobProperties>, ListOptions, bool, bool>(HandleListing);
                            client.A(containerName, prefix, marker, handler, new ListOptions(null, SearchType.Recursive), progressCallback);
                            cachedInfo = new TransferInfo(base.c(), base.E());
                        }
                    }
                    catch (CapacityLimitException)
                    {
                        // Marked loaded before rethrowing so a capacity limit does not trigger a
                        // repeat listing.
                        BrS = true;
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Logger.b(Localization.ServiceNames.aR(), containerName, Bro);
                        Logger.b(Localization.ServiceNames.au(), ex);
                        throw;
                    }
                }
                finally
                {
                    // Runs on success and failure alike so the busy flag is always cleared and
                    // children are reset.
                    base.a(false);
                    ResetChildren();
                }
            }
        }

        BrS = true;
        // An empty result is still published so listeners see the load as complete.
        if (ChildMap.Count == 0)
            base.A(new ChildLoadResult(new IPropertiesInfo[0], true));
    }

    private void ProcessPendingItems()
    {
        lock (Brq)
        {
            // Entries are cleared only after all are inserted, under the lock, so none are lost or
            // inserted twice.
            foreach (IBlobEntry entry in base.g())
            {
                InsertItem(entry);
            }
            base.g().Clear();
        }
    }

    private void ResetChildren()
    {
        lock (Brq)
        {
            foreach (AzureFolderNode child in ChildMap.Values)
            {
                child.A(true);
            }
        }
    }

    /// <summary>
    /// Called for each page of the listing; it adds up sizes and counts, files each blob under a
    /// child node, then publishes the current children.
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
                    // Listing is recursive and may return names outside this prefix; those are
                    // ignored, as is the blob equal to the prefix itself.
                    if (string.IsNullOrEmpty(Bro) || fileInfo.A().StartsWith(Bro))
                    {
                        if (Bro == fileInfo.A())
                            continue;

                        BrP += fileInfo.B();
                        BrQ++;
                        base.A(fileInfo.a());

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

                Logger.b(Localization.ServiceNames.aR(), containerName, Bro);
                Logger.b(Localization.ServiceNames.av(), ex);
                Logger.b(message);
                throw contentPreviewException;
            }
        }

        IPropertiesInfo[] items = new IPropertiesInfo[ChildMap.Count];
        ChildMap.Values.CopyTo(items, 0);
        ChildLoadResult result = new ChildLoadResult(items, ignoreSooner, fileInfoList == null ? 0 : fileInfoList.Count);
        base.A(result);
        return result.b();
    }

    /// <summary>
    /// A name with no further '/' goes to the loose-files child; "a/" makes folder "a"; "a/b.txt"
    /// goes into folder "a" with prefix "pre/a/".
    /// </summary>
    protected void InsertItem(IBlobEntry az)
    {
        string prefix = Bro ?? string.Empty;
        int prefixLength = prefix.Length;
        // The name is assumed to start with this node's prefix; a shorter name would make
        // Substring throw.
        string fileName = (az.A() ?? string.Empty).Substring(prefixLength);
        int index = fileName.IndexOf('/');

        if (index < 0)
        {
            IPropertiesInfo ci = GetOrAddChild(string.Empty, null);
            ci.A(az);
            return;
        }

        if (index + 1 == fileName.Length)
        {
            string key = fileName.TrimEnd('/');
            GetOrAddChild(key, prefix + fileName);
            return;
        }

        string itemKey = fileName.Substring(0, index);
        IPropertiesInfo item = GetOrAddChild(itemKey, prefix + itemKey + '/');
        item.A(az);
    }

    protected IPropertiesInfo GetOrAddChild(string key, string prefix)
    {
        return GetOrAddChild(key, prefix, containerName);
    }

    protected IPropertiesInfo GetOrAddChild(string key, string prefix, string container)
    {
        return GetOrAddChild(key, prefix, container, string.IsNullOrEmpty(key) ? NodeState.Files : NodeState.Folder);
    }

    /// <summary>
    /// Children are keyed by their name segment, so repeated blobs in the same folder reuse one
    /// node; the empty key gets the all-files label.
    /// </summary>
    protected IPropertiesInfo GetOrAddChild(string key, string prefix, string container, NodeState tstype)
    {
        key = key ?? string.Empty;
        if (!ChildMap.ContainsKey(key))
        {
            string ci = string.IsNullOrEmpty(key) ? Resources.strAllFiles : key;
            var ci2 = new AzureFolderNode(BrO, container, prefix ?? string.Empty, ci);
            ci2.A(tstype);
            ci2.A(this);
            ChildMap.Add(key, ci2);
        }
        return ChildMap[key];
    }

    protected override IPropertiesInfo GetParent()
    {
        if (string.IsNullOrEmpty(Bro) && string.IsNullOrEmpty(containerName)) return null;

        if (string.IsNullOrEmpty(Bro))
        {
            var ci = new AzureFolderNode(base.F(), null, null, Resources.strCapacityItemRoot);
            ci.a(this);
            return ci;
        }

        // "x/y/z/" splits to three segments; the parent gets prefix "x/y/" and label "y". With
        // fewer than two segments the parent is the container.
        string[] tmpS2 = Bro.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        if (tmpS2.Length < 2) return new AzureFolderNode(base.F(), containerName, null, containerName);
        string parentPrefix = string.Join(Localization.ServiceNames.g(), tmpS2, 0, tmpS2.Length - 1) + Localization.ServiceNames.g();
        return new AzureFolderNode(base.F(), containerName, parentPrefix, tmpS2[tmpS2.Length - 2]);
    }
}
