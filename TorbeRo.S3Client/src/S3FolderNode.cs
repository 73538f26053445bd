/*
 * Tree node for browsing S3 storage. A node with no bucket is the root that lists buckets, a node
 * with a bucket and an empty key stands for the bucket, and other nodes stand for a key prefix
 * inside a bucket. LoadContents fills the children once, and ahw marks the node as done. The root
 * adds account buckets and SharedToMe entries. Bucket-level nodes stream object listings into
 * AddItems, which places each key relative to this node's prefix with AddItem and GetOrAddChild.
 * An object becomes either a record on a subfolder child or a record on the "all files" child kept
 * under the empty name. Summary and filter are taken lazily from the parent, and CreateParent
 * rebuilds the parent chain from the path.
 */
using StorageSummary = UsageSample;
using StateKey = NodeFilter;
using ChildrenResult = NodeChangedEventArgs;
using NodeKind = NodeKinds;
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.Options;

public class S3FolderNode : StorageNode
{
    public S3FolderNode(S3Storage client, string bucket, string key, string name)
        : base(((StorageProviderBase)client).A())
    {
        context = client;
        bucketName = bucket;
        ahT = key;
        Name = name;
        // Kind follows position: no bucket gives Generic (root), bucket with empty key gives
        // FolderFiles, and anything else gives File.
        SetKind(bucket == null ? NodeKind.Generic : string.IsNullOrEmpty(key) ? NodeKind.FolderFiles : NodeKind.File);
    }

    private StorageClient CreateClient(S3Storage client)
    {
        return S3ClientFactory.CreateClient(client);
    }

    protected string bucketName;

    // The node fields under the names this class uses (005's StorageNode members).
    private string ahT { get { return GetPath(); } set { SetPath(value); } }
    private StorageNode ahv { get { return ParentNode; } }
    private bool ahw { get { return Completed; } set { Completed = value; } }
    private Dictionary<string, StorageNode> ahX { get { return Children; } set { Children = value; } }
    private object ahV { get { return recordsLock; } }
    private Settings ahs { get { return Config; } }
    private long ahu { get { return ItemCount; } set { ItemCount = value; } }

    protected StorageSummary cachedSummary;

    protected StateKey cachedState;

    protected S3Storage context;

    public override bool IsCompleted()
    {
        {
            // The root has an empty bucketName, so it always reports completed; other nodes report
            // completed once refreshed or loaded.
            return IsRefreshed() || ahw || string.IsNullOrEmpty(bucketName);
        }
    }

    public override StorageSummary GetSnapshot()
    {
        {
            // On first use the parent's summary is copied down; LoadContents later replaces it
            // with this node's own totals.
            if (cachedSummary == null && ahv != null)
            {
                cachedSummary = ahv.GetSnapshot();
            }
            return cachedSummary;
        }
    }

    public override StateKey GetFilter()
    {
        {
            // Like the summary, the filter is taken from the parent until QueryChildren stores one
            // explicitly.
            if (cachedState == null && ahv != null)
            {
                cachedState = ahv.GetFilter();
            }
            return cachedState;
        }
    }

    protected override Dictionary<string, StorageNode> GetChildren()
    {
        {
            if (ahX == null)
            {
                // Children are created lazily, and every node with a bucket gets an empty-named
                // "all files" child at once, so it exists before any listing.
                ahX = new Dictionary<string, StorageNode>();
                if (!string.IsNullOrEmpty(bucketName)) GetOrAddChild(string.Empty, null);
            }
            return ahX;
        }
    }

    public override StorageNode[] QueryChildren(StateKey filter, CancelToken op)
    {
        cachedState = filter;
        // The filter is cast to ListingKey, so any other NodeFilter type throws
        // InvalidCastException here.
        LoadContents((ListingKey) filter, op);
        StorageNode[] items = new StorageNode[GetChildren().Count];
        GetChildren().Values.CopyTo(items, 0);
        return items;

    }

    public override StorageNode[] GetAllChildren()
    {
        lock (ahV)
        {
            // Pending records are handed to children first, so the returned array includes folders
            // discovered from them.
            FlushPendingObjects();
            RefreshChildren();
            StorageNode[] items = new StorageNode[GetChildren().Count];
            GetChildren().Values.CopyTo(items, 0);
            return items;
        }
    }

    public string GetFullPath
    {
        get
        {
            // Bucket name and node path joined by the GetString4 separator.
            return bucketName + StringTable.GetString4() + GetPath();
        }
    }

    protected override StorageNode CreateParent()
    {
        // Only the root (no bucket and no key) has no parent.
        if (string.IsNullOrEmpty(ahT) && string.IsNullOrEmpty(bucketName))
        {
            return null;
        }
        // A bucket node gets a fresh root node that adopts it as a child.
        if (string.IsNullOrEmpty(ahT))
        {
            // we are in bucket root
            StorageNode root = new S3FolderNode(context, null, null, TorbeRo.S3Client.Properties.Resources.strCapacityItemRoot);
            root.AddChild(this);
            return root;
        }
        else
        {
            //we are in bucket
            string[] nodes = ahT.Split(new[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
            // A single segment means the parent is the bucket node, built with a null key.
            if (nodes.Length < 2)
            {
                // first level bucket
                return new S3FolderNode(context, bucketName, null, bucketName);
            }
            else
            {
                // For segments a, b, c the parent key is a and b joined with GetString4 separators
                // plus a trailing one, and the parent name is b.
                string key = string.Join(StringTable.GetString4(), nodes, 0, nodes.Length - 1) + StringTable.GetString4();
                string name = nodes[nodes.Length - 2]; // previous level
                return new S3FolderNode(context, bucketName, key, name);
            }
        }
    }

    protected void LoadContents(ListingKey filter, CancelToken op)
    {
        LogFacade.Debug3(StringTable.mH());
        LogFacade.DebugFormat4(StringTable.GetString852(), bucketName, ahT);
        // Once a node has loaded, later calls return without listing again; ahw is set only after
        // a successful pass or a capacity-limit failure.
        if (ahw) return;
        SetBusy(true);
        StorageClient cli = CreateClient(context);
        lock (this)
        {
            if (string.IsNullOrEmpty(bucketName))
            {
                BucketListing list = null;
                // The two flags below are set by the catches, so after a not-signed-up or 403
                // answer the bucket listing is skipped on later loads and those exceptions are not
                // rethrown.
                if (!ahs.NotSignedUp && !ahs.ListBucketsAccessDenied)
                {
                    try
                    {
                        list = cli.GetAccountDetails();
                        foreach (BucketInfo bucket in list.Buckets)
                        {
                            GetOrAddChild(bucket.GetBucketName(), null, bucket.GetBucketName(), NodeKind.FolderFiles);
                        }
                    }
                    catch (NotSignedUpException e)
                    {
                        SetBusy(false);
                        ahs.NotSignedUp = true;
                        LogFacade.Warn2(StringTable.mh(), e);
                    }
                    catch (Status403Exception accessDenided)
                    {
                        SetBusy(false);
                        ahs.ListBucketsAccessDenied = true;
                        LogFacade.Warn2(StringTable.mh(), accessDenided);
                    }
                    catch (Exception e)
                    {
                        SetBusy(false);
                        string msg = StringTable.mI();
                        // The list is non-null only if GetAccountDetails succeeded and the failure
                        // came while adding buckets, so only then are the bucket names added to
                        // the message.
                        if (list != null)
                        {
                            msg += string.Format(StringTable.mi(), LinesToText(list.Buckets));
                        }
                        ContentPreviewException ex = new ContentPreviewException(e.Message, e, msg);
                        LogFacade.Error2(StringTable.mh(), e);
                        LogFacade.Error3(msg);
                        throw ex;
                    }
                }
                if(ahs is S3SettingsBase)
                {
                    S3SettingsBase s3Settings = (S3SettingsBase)ahs;
                    try
                    {
                        foreach (string bucket in s3Settings.SharedToMe)
                        {
                            // Shared buckets already present from the account listing are not
                            // added twice, and empty entries are skipped.
                            if (!string.IsNullOrEmpty(bucket) && !GetChildren().ContainsKey(bucket))
                            {
                                GetOrAddChild(bucket, null, bucket, NodeKind.FolderFilesSpcacialShared);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SetBusy(false);
                        string msg = StringTable.mJ();
                        msg += string.Format(StringTable.mj(), LinesToText(s3Settings.SharedToMe));
                        ContentPreviewException ex = new ContentPreviewException(e.Message, e, msg);
                        LogFacade.Error2(StringTable.mh(), e);
                        LogFacade.Error3(msg);
                        throw ex;
                    }
                }
            }
            else
            {
                string prefix = ahT ?? string.Empty;
                // A prefix ending with the mK string gets the GetString4 separator appended before
                // listing.
                if (prefix.EndsWith(StringTable.mK()))
                {
                    prefix += StringTable.GetString4();
                }
                try
                {
                    // A node marked refreshed by its parent already holds its records, so they are
                    // distributed instead of asking the server again.
                    if (IsRefreshed())
                    {
                        FlushPendingObjects();
                    }
                    else
                    {
                        // Object versions are listed only when the filter is flagged and the
                        // configuration supports versioning; otherwise a plain listing is used.
                        bool useVersioning = ((ListingKey)filter).IsFlagged && ((S3SettingsBase)GetConfig()).IsVersioningSupported;
                        if(useVersioning)
                        {
                            cli.ListAllObjectVersions(bucketName, prefix, null, AddItems, new TransferOptions(null, SearchType.AllWithinBucket), op);
                        }
                        else
                        {
                            cli.ListAllObjectsWithFilter(bucketName, prefix, null, AddItems, new TransferOptions(null, SearchType.AllWithinBucket), op);
                        }
                        // Totals come from what AddItems accumulated during the listing.
                        cachedSummary = new StorageSummary(GetTotalSize(), GetItemCount());
                    }

                }
                catch (TorbeRo.Client.IO.Capacity.CapacityLimitException)
                {
                    // Hitting the capacity limit marks the node completed so it is not listed
                    // again, then the exception goes to the caller.
                    ahw = true;
                    throw;
                }
                catch (Exception e)
                {
                    LogFacade.ErrorFormat4(StringTable.GetString852(), bucketName, ahT);
                    LogFacade.Error2(StringTable.mk(), e);
                    throw;
                }
                finally
                {
                    // Runs on success and failure alike: busy is cleared and all children are
                    // marked refreshed.
                    SetBusy(false);
                    RefreshChildren();
                }
            }
        }
        ahw = true;

        // Bucket nodes always have the "all files" child, so only a root with no buckets gets this
        // empty final notification.
        if (GetChildren().Count == 0)
        {
            RaiseChanged(new ChildrenResult(new StorageNode[0], true));
        }
    }

    private void FlushPendingObjects()
    {
        // Records held on this node are placed into children by AddItem and then cleared, so a
        // second call does nothing.
        lock (ahV)
        {
            foreach (ObjectEntry obj in GetRecords())
            {
                AddItem(obj);
            }
            GetRecords().Clear();
        }
    }

    private void RefreshChildren()
    {
        lock (ahV)
        {
            // Marking children refreshed makes their own LoadContents use their records instead of
            // listing.
            foreach (S3FolderNode folder in GetChildren().Values)
            {
                folder.SetRefreshed(true);
            }
        }
    }


    /// <summary>
    /// Listing callback for each batch of objects: it accumulates size, count and last-modified
    /// time, places each object, and then raises a change event with the whole child set and the
    /// version count. The event's IsHandled result goes back to the listing call.
    /// </summary>
    protected bool AddItems(ReadOnlyList<string> roots, List<ObjectEntry> objects, List<ObjectEntry> versions, TransferOptions oper, bool isList)
    {
        lock (this)
        {
            string key = string.Empty;
            try
            {
                foreach (ObjectEntry obj in objects)
                {
                    // Keys outside this node's prefix are ignored, and the object whose key equals
                    // the prefix is skipped.
                    if (string.IsNullOrEmpty(ahT) || obj.GetKey().StartsWith(ahT))
                    {
                        if (ahT == obj.GetKey())
                            continue; // skip if same name as the prefix
                        AccumulateSize(obj);
                        ahu += 1;
                        TouchLastUpdated(obj.GetLastModified());
                        AddItem(obj);
                    }
                }
            }
            catch (TorbeRo.Client.IO.Capacity.CapacityLimitException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string err = string.Format(StringTable.mL(), key);
                ContentPreviewException resEx = new ContentPreviewException(ex.Message, ex, err);
                LogFacade.ErrorFormat4(StringTable.GetString852(), bucketName, ahT);
                LogFacade.Error2(StringTable.ml(), ex);
                LogFacade.Error3(err);
                throw resEx;
            }
        }
        StorageNode[] items = new StorageNode[GetChildren().Count];
        GetChildren().Values.CopyTo(items, 0);


        ChildrenResult gcl = new ChildrenResult(items, isList, versions == null ? 0 : versions.Count);
        RaiseChanged(gcl);
        return gcl.IsHandled();
    }

    protected void AddItem(ObjectEntry obj)
    {
        string root = ahT ?? string.Empty;
        int rootLength = root.Length;

        // With root "docs/", the key "docs/x.txt" has no slash left and goes to the "all files"
        // child. "docs/a/" ends in a slash and becomes folder child "a" with key "docs/a/".
        // "docs/a/b.txt" becomes a record on folder "a".
        string name = (obj.GetKey() ?? string.Empty).Substring(rootLength);
        int pos = name.IndexOf('/');
        if (pos < 0) // no path, the same level file
        {
            StorageNode f = GetOrAddChild(string.Empty, null);
            f.AddRecord(obj);
            return;
        }
        if (pos + 1 == name.Length) // folder
        {
            // Only the folder child is ensured; no record is added for the folder key itself.
            GetOrAddChild(name.TrimEnd(new[] {'/'}), root + name);
            return;
        }

        // file
        string folder = name.Substring(0, pos);
        StorageNode dir = GetOrAddChild(folder, root + folder + '/');

        dir.AddRecord(obj);
    }

    protected StorageNode GetOrAddChild(string name, string key)
    {
        return GetOrAddChild(name, key, bucketName);
    }

    protected StorageNode GetOrAddChild(string name, string key, string bucket)
    {
        // An empty name makes the "all files" child (AllFiles kind); every other name is a
        // File-kind child.
        return GetOrAddChild(name, key, bucket, string.IsNullOrEmpty(name) ? NodeKind.AllFiles : NodeKind.File);
    }

    protected StorageNode GetOrAddChild(string name, string key, string bucket, NodeState type)
    {
        // Null names map to the empty "all files" entry, and each name is created at most once, so
        // repeated keys reuse the same child.
        name = name ?? string.Empty;
        if (!GetChildren().ContainsKey(name))
        {
            // The empty-named child is shown as strAllFiles but stays stored under the empty key.
            string n = string.IsNullOrEmpty(name) ? TorbeRo.S3Client.Properties.Resources.strAllFiles : name;
            S3FolderNode f = new S3FolderNode(context, bucket, key ?? string.Empty, n);
            f.SetKind(type);
            f.SetParent(this);
            GetChildren().Add(name, f);
        }
        return GetChildren()[name];
    }
}
