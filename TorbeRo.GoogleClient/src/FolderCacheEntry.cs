/*
 * Builds a lazily loaded, cached tree of storage nodes for browsing Google storage, with running
 * size and count totals. The node with a null rootName is the top. Loading it lists buckets and
 * shared-to-me names as container children. Any other node lists objects recursively under its
 * path prefix. BuildChildren and AddEntry route each object key by its next '/' segment, either
 * into a subfolder child or into the empty-named files child that holds direct records. Load and
 * BuildChildren lock the node itself. Pending records and refresh flags are handled under
 * recordsLock.
 */
using ObjectInfo = ObjectEntry;
using BucketInfoBase = BucketInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.IO.Capacity;
using TorbeRo.Client.Options;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.Security;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.IO;
using TorbeRo.GoogleClient;
using TorbeRo.GoogleClient.Security;
using TorbeRo.GoogleClient.Properties;

internal class FolderCacheEntry : StorageNode
{
    /// <summary>
    /// Null marks the top of the tree. Null or empty also makes IsCompleted true and stops
    /// GetChildren from seeding a files child.
    /// </summary>
    protected string rootName;
    /// <summary>
    /// Filled from the listing totals after ListObjects, or borrowed from the parent by
    /// GetSnapshot.
    /// </summary>
    protected UsageSample usageInfo;

    public FolderCacheEntry(TorbeRo.Client.Options.Settings settings, string root, string prefix, string displayName)
    : base(settings)
    {
        this.rootName = root;
        SetPath(prefix);
        Name = displayName;
        // A null root gives Root, an empty prefix gives Container, and anything else gives Folder.
        // GetOrCreateChild overrides this kind right after construction.
        SetKind(root == null ? NodeState.Root : string.IsNullOrEmpty(prefix) ? NodeState.Container : NodeState.Folder);
    }

    /// <summary>
    /// Also reports true while a load is busy, and for nodes without a rootName.
    /// </summary>
    public override bool IsCompleted()
    {
        return IsBusy() || this.Completed || string.IsNullOrEmpty(this.rootName);
    }

    /// <summary>
    /// Borrows the parent's snapshot once. It stays null while neither this node has loaded nor a
    /// parent exists.
    /// </summary>
    public override UsageSample GetSnapshot()
    {
        if (this.usageInfo == null && this.ParentNode != null)
        {
            this.usageInfo = this.ParentNode.GetSnapshot();
        }
        return this.usageInfo;
    }

    /// <summary>
    /// On first use, a node with a root is seeded with the empty-named files child, whose display
    /// name is strAllFiles.
    /// </summary>
    protected override Dictionary<string, StorageNode> GetChildren()
    {
        if (this.Children == null)
        {
            this.Children = new Dictionary<string, StorageNode>();
            if (!string.IsNullOrEmpty(this.rootName))
            {
                this.GetOrCreateChild(string.Empty, null);
            }
        }
        return this.Children;
    }

    public override string GetDisplayName()
    {
        return this.rootName + Strings.StringTable.DecodedText1() + base.GetName();
    }

    private GoogleConnection CreateConnection()
    {
        return RequestFactory.CreateRequest(this.Config);
    }

    /// <summary>
    /// Loads synchronously first, then returns a copy so callers can enumerate it while the
    /// dictionary changes.
    /// </summary>
    public override StorageNode[] QueryChildren(NodeFilter procParams, CancelToken threadKiller)
    {
        Load(threadKiller);
        StorageNode[] array = new StorageNode[this.GetChildren().Count];
        this.GetChildren().Values.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Builds children only from records already received, without issuing a listing.
    /// </summary>
    public override StorageNode[] GetAllChildren()
    {
        lock (this.recordsLock)
        {
            ProcessPendingItems();
            FlagChildren();
            StorageNode[] array = new StorageNode[this.GetChildren().Count];
            this.GetChildren().Values.CopyTo(array, 0);
            return array;
        }
    }

    /// <summary>
    /// Runs once per node: Completed is set after a successful pass, so later calls return early. A
    /// failed pass leaves Completed unset, except for a capacity limit, and can be retried.
    /// </summary>
    protected void Load(CancelToken threadKiller)
    {
        Logger.Debug(Strings.StringTable.DecodedText4());
        Logger.DebugFormat(Strings.StringTable.DecodedText5(), rootName, GetPath());
        if (this.Completed) return;
        SetBusy(true);
        GoogleConnection connection = this.CreateConnection();
        lock (this)
        {
            if (string.IsNullOrEmpty(this.rootName))
            {
                BucketListing bucketList = null;
                // The two flags are set by the catches below, so later loads skip the bucket
                // listing instead of failing again.
                if (!Config.NotSignedUp && !Config.ListBucketsAccessDenied)
                {
                    try
                    {
                        bucketList = connection.ReadAcl();
                        foreach (BucketInfoBase bucket in (ReadOnlyList<BucketInfoBase>)bucketList.Buckets)
                        {
                            // Each bucket becomes a Container child whose root and display name
                            // are the bucket name, with an empty prefix.
                            this.GetOrCreateChild(bucket.GetBucketName(), null, bucket.GetBucketName(), NodeState.Container);
                        }
                    }
                    catch (NotSignedUpException ex)
                    {
                        SetBusy(false);
                        this.Config.NotSignedUp = true;
                        Logger.Warn(Strings.StringTable.DecodedText6(), (Exception)ex);
                    }
                    catch (Status403Exception ex2)
                    {
                        SetBusy(false);
                        this.Config.ListBucketsAccessDenied = true;
                        Logger.Warn(Strings.StringTable.DecodedText6(), (Exception)ex2);
                    }
                    catch (Exception ex3)
                    {
                        // The bucket list is only non-null here if the failure came while its
                        // entries were being read. In that case its contents are added to the
                        // message.
                        SetBusy(false);
                        var message = Strings.StringTable.DecodedText7();
                        if (bucketList != null)
                        {
                            message += string.Format(Strings.StringTable.DecodedText8(), LinesToText(bucketList.Buckets));
                        }
                        var previewException = new ContentPreviewException(ex3.Message, ex3, message);
                        Logger.Error(Strings.StringTable.DecodedText6(), ex3);
                        Logger.Error(message);
                        throw previewException;
                    }
                }
                if (this.Config is GoogleSettings)
                {
                    GoogleSettings googleSettings = (GoogleSettings)this.Config;
                    try
                    {
                        var array = googleSettings.SharedToMe;
                        foreach (string key in array)
                        {
                            // Skips empty names and names already added as buckets, so a shared
                            // bucket does not appear twice.
                            if (!string.IsNullOrEmpty(key) && !this.GetChildren().ContainsKey(key))
                            {
                                GetOrCreateChild(key, null, key, NodeState.SharedContainer);
                            }
                        }
                    }
                    catch (Exception ex5)
                    {
                        SetBusy(false);
                        var message = Strings.StringTable.DecodedText9();
                        message += string.Format(Strings.StringTable.DecodedText10(), LinesToText(googleSettings.SharedToMe));
                        var previewException = new ContentPreviewException(ex5.Message, ex5, message);
                        Logger.Error(Strings.StringTable.DecodedText6(), ex5);
                        Logger.Error(message);
                        throw previewException;
                    }
                }
            }
            else
            {
                string text = GetPath() ?? string.Empty;
                if (text.EndsWith(Strings.StringTable.DecodedText11()))
                    text += Strings.StringTable.DecodedText1();
                try
                {
                    if (IsBusy()) ProcessPendingItems();
                    else
                    {
                        // Each page of results reaches BuildChildren. Totals accumulated there are
                        // stored as the usage snapshot once the listing returns.
                        connection.ListObjects(this.rootName, text, null, new ItemFilterHandler(this.BuildChildren), new TransferOptions(null, SearchType.Recursive), threadKiller);
                        this.usageInfo = new UsageSample(base.GetTotalSize(), base.GetItemCount());
                    }
                }
                catch (CapacityLimitException)
                {
                    // Marks the node complete so a later load does not repeat a listing that hit
                    // the capacity limit.
                    this.Completed = true;
                    throw;
                }
                catch (Exception ex8)
                {
                    Logger.ErrorFormat(Strings.StringTable.DecodedText5(), rootName, GetPath());
                    Logger.Error(Strings.StringTable.DecodedText12(), ex8);
                    throw;
                }
                finally
                {
                    // Runs on success and failure alike, so the node never stays busy and its
                    // children are always flagged refreshed.
                    SetBusy(false);
                    FlagChildren();
                }
            }
        }
        this.Completed = true;
        // An empty result still raises a complete change with no nodes, so listeners learn that
        // loading finished.
        if (this.GetChildren().Count == 0)
        {
            RaiseChanged(new NodeChangedEventArgs(new StorageNode[0], true));
        }
    }

    /// <summary>
    /// Drains the base's pending records into children, then clears the returned list so no record
    /// is added twice.
    /// </summary>
    private void ProcessPendingItems()
    {
        lock (this.recordsLock)
        {
            List<ObjectInfo> list = base.GetRecords();
            foreach (ObjectInfo pending in list)
            {
                this.AddEntry(pending);
            }
            list.Clear();
        }
    }

    private void FlagChildren()
    {
        lock (this.recordsLock)
        {
            // Casts every child, which holds for children made by GetOrCreateChild.
            foreach (FolderCacheEntry child in this.GetChildren().Values)
            {
                child.SetRefreshed(true);
            }
        }
    }

    /// <summary>
    /// Counts and routes only keys under this node's path, skipping the key equal to the path
    /// itself. After each page it raises a change with a snapshot of the children, the completeness
    /// flag and the skipped count. The listener's IsHandled answer is returned to the listing as
    /// the callback's result.
    /// </summary>
    protected bool BuildChildren(ReadOnlyList<string> prefixes, List<ObjectInfo> items, List<ObjectInfo> skipped, TransferOptions options, bool isComplete)
    {
        string text;
        lock (this)
        {
            // Stays empty, so the wrapped error message carries no item detail.
            text = string.Empty;
            try
            {
                foreach (ObjectInfo item in items)
                {
                    if (string.IsNullOrEmpty(this.GetPath()) || item.GetKey().StartsWith(this.GetPath()))
                    {
                        if (!(this.GetPath() == item.GetKey()))
                        {
                            this.LocalSize += item.GetSize();
                            this.ItemCount += 1L;
                            TouchLastUpdated(item.GetLastModified());
                            this.AddEntry(item);
                        }
                    }
                }
            }
            catch (CapacityLimitException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string text2 = string.Format(Strings.StringTable.DecodedText13(), text);
                var previewException = new ContentPreviewException(ex.Message, ex, text2);
                Logger.ErrorFormat(Strings.StringTable.DecodedText5(), rootName, GetPath());
                Logger.Error(Strings.StringTable.DecodedText14(), ex);
                Logger.Error(text2);
                throw previewException;
            }
        }
        var array = new StorageNode[this.GetChildren().Count];
        this.GetChildren().Values.CopyTo(array, 0);
        var result = new NodeChangedEventArgs(array, isComplete, skipped == null ? 0 : skipped.Count);
        RaiseChanged(result);
        return result.IsHandled();
    }

    /// <summary>
    /// Requires the key to start with this node's path, since the path's length is cut off the
    /// front. For example, with path docs/, key docs/a.txt goes to the files child. Key docs/img/
    /// only creates folder child img with prefix docs/img/. Key docs/img/b.png creates or reuses
    /// img and adds the record there.
    /// </summary>
    protected void AddEntry(ObjectInfo item)
    {
        string text = this.GetPath() ?? string.Empty;
        int num = text.Length;
        string str = (item.GetKey() ?? string.Empty).Substring(num);
        int num2 = str.IndexOf('/');
        StorageNode child;
        if (num2 < 0)
        {
            child = this.GetOrCreateChild(string.Empty, null);
            child.AddRecord(item);
            return;
        }
        if (num2 + 1 == str.Length)
        {
            this.GetOrCreateChild(str.TrimEnd(new char[]{'/'}), text + str);
            return;
        }
        string text2 = str.Substring(0, num2);
        child = this.GetOrCreateChild(text2, text + text2 + "/");
        child.AddRecord(item);
    }

    /// <summary>
    /// Children inherit this node's root.
    /// </summary>
    protected StorageNode GetOrCreateChild(string name, string prefix)
    {
        return this.GetOrCreateChild(name, prefix, this.rootName);
    }

    protected StorageNode GetOrCreateChild(string name, string prefix, string root)
    {
        // An empty name gives the files child, and any other name gives a folder.
        return this.GetOrCreateChild(name, prefix, root, string.IsNullOrEmpty(name) ? NodeState.Files : NodeState.Folder);
    }

    /// <summary>
    /// A null name counts as empty. An existing child is returned as it is, and the prefix, root
    /// and kind passed in later calls are ignored.
    /// </summary>
    protected StorageNode GetOrCreateChild(string name, string prefix, string root, NodeState kind)
    {
        name = (name ?? string.Empty);
        if (!this.GetChildren().ContainsKey(name))
        {
            string text = string.IsNullOrEmpty(name) ? Resources.strAllFiles : name;
            var child = new FolderCacheEntry(this.Config, root, prefix ?? string.Empty, text);
            child.SetKind(kind);
            child.SetParent(this);
            this.GetChildren().Add(name, child);
        }
        return this.GetChildren()[name];
    }

    /// <summary>
    /// Returns null only at the top of the tree. A node without a path gets a new top node as its
    /// parent. A one-segment path gets the bucket node. For a deeper path, the prefix is every
    /// segment but the last, joined and ended with StringTable.DecodedText1(), and the name is the
    /// second-to-last segment; for example, segments a, b, c give a prefix from a and b and the
    /// name b.
    /// </summary>
    protected override StorageNode CreateParent()
    {
        if (string.IsNullOrEmpty(this.GetPath()) && string.IsNullOrEmpty(this.rootName))
        {
            return null;
        }
        if (string.IsNullOrEmpty(this.GetPath()))
        {
            var rootEntry = new FolderCacheEntry(this.GetConfig(), null, null, Resources.strCapacityItemRoot);
            rootEntry.AddChild(this);
            return rootEntry;
        }
        string[] array = this.GetPath().Split(new char[]
		{
			'/'
		}, StringSplitOptions.RemoveEmptyEntries);
        if (array.Length < 2)
        {
            return new FolderCacheEntry(this.GetConfig(), this.rootName, null, this.rootName);
        }
        string text = string.Join(Strings.StringTable.DecodedText1(), array, 0, array.Length - 1) + Strings.StringTable.DecodedText1();
        return new FolderCacheEntry(this.GetConfig(), this.rootName, text, array[array.Length - 2]);
    }
}
