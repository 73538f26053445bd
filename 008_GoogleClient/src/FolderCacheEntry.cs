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

/// <summary>
/// Cached node of the bucket and folder tree used to browse and total sizes; with no root it lists
/// buckets, with an empty prefix it is a bucket, otherwise a folder.
/// </summary>
internal class FolderCacheEntry : StorageNode
{
    protected string rootName;
    protected UsageSample usageInfo;

    public FolderCacheEntry(TorbeRo.Client.Options.Settings settings, string root, string prefix, string displayName)
    : base(settings)
    {
        this.rootName = root;
        this.BMg = prefix;
        base.A(displayName);
        // The node kind is derived from root and prefix: null root is Root, empty prefix is
        // Bucket, anything else is Folder.
        base.A(root == null ? mh.Root : string.IsNullOrEmpty(prefix) ? mh.Bucket : mh.Folder);
    }

    public override bool IsCompleteOrEmpty()
    {
        return base.A() || this.BMK || string.IsNullOrEmpty(this.rootName);
    }

    public override UsageSample GetSnapshot()
    {
        // Usage is fetched once from the settings object and then cached.
        if (this.usageInfo == null && this.BMJ != null)
        {
            this.usageInfo = this.BMJ.GetUsage();
        }
        return this.usageInfo;
    }

    protected override Dictionary<string, StorageNode> GetChildren()
    {
        // Children are created lazily; a bucket or folder always gets an empty-named child for its
        // loose files.
        if (this.BMk == null)
        {
            this.BMk = new Dictionary<string, StorageNode>();
            if (!string.IsNullOrEmpty(this.rootName))
            {
                this.GetOrCreateChild(string.Empty, null);
            }
        }
        return this.BMk;
    }

    public override string GetFullPath()
    {
        return this.rootName + Strings.StringTable.DecodedText1() + base.e();
    }

    private GoogleConnection CreateConnection()
    {
        return RequestFactory.CreateRequest(this.BMG);
    }

    public override StorageNode[] QueryChildren(NodeFilter procParams, CancelToken threadKiller)
    {
        Load(threadKiller);
        StorageNode[] array = new StorageNode[this.GetChildren().Count];
        this.GetChildren().Values.CopyTo(array, 0);
        return array;
    }

    public override StorageNode[] GetAllChildren()
    {
        // Pending items are merged and flagged under the shared lock so the returned snapshot is
        // consistent.
        lock (this.BMi())
        {
            ProcessPendingItems();
            FlagChildren();
            StorageNode[] array = new StorageNode[this.GetChildren().Count];
            this.GetChildren().Values.CopyTo(array, 0);
            return array;
        }
    }

    protected void Load(CancelToken threadKiller)
    {
        Logger.Debug(Strings.StringTable.DecodedText4());
        Logger.DebugFormat(Strings.StringTable.DecodedText5(), rootName, BMg);
        // A node already loaded or over capacity is not listed again.
        if (this.BMK) return;
        base.a(true);
        GoogleConnection connection = this.CreateConnection();
        lock (this)
        {
            if (string.IsNullOrEmpty(this.rootName))
            {
                hL bucketList = null;
                // Bucket listing is skipped after an earlier sign-up or access failure, so
                // failures are not repeated on each browse.
                if (!BMG.NotSignedUp && !BMG.ListBucketsAccessDenied)
                {
                    try
                    {
                        bucketList = connection.G();
                        foreach (BucketInfo bucket in (ReadOnlyList<BucketInfo>)bucketList.a())
                        {
                            this.GetOrCreateChild(bucket.A(), null, bucket.A(), mh.Bucket);
                        }
                    }
                    catch (NotSignedUpException ex)
                    {
                        // The sign-up and 403 cases are recorded and logged without rethrowing, so
                        // shared folders can still be listed.
                        base.a(false);
                        this.BMG.NotSignedUp = true;
                        Logger.Warn(Strings.StringTable.DecodedText6(), (Exception)ex);
                    }
                    catch (Status403Exception ex2)
                    {
                        base.a(false);
                        this.BMG.ListBucketsAccessDenied = true;
                        Logger.Warn(Strings.StringTable.DecodedText6(), (Exception)ex2);
                    }
                    catch (Exception ex3)
                    {
                        base.a(false);
                        var message = Strings.StringTable.DecodedText7();
                        if (bucketList != null)
                        {
                            message += string.Format(Strings.StringTable.DecodedText8(), StorageNode.A(bucketList.a()));
                        }
                        var previewException = new ContentPreviewException(ex3.Message, ex3, message);
                        Logger.Error(Strings.StringTable.DecodedText6(), ex3);
                        Logger.Error(message);
                        throw previewException;
                    }
                }
                if (this.BMG is GoogleSettings)
                {
                    GoogleSettings googleSettings = (GoogleSettings)this.BMG;
                    try
                    {
                        var array = googleSettings.SharedToMe;
                        foreach (string key in array)
                        {
                            // A shared folder name already listed as a bucket is not added twice.
                            if (!string.IsNullOrEmpty(key) && !this.GetChildren().ContainsKey(key))
                            {
                                GetOrCreateChild(key, null, key, mh.SharedFolder);
                            }
                        }
                    }
                    catch (Exception ex5)
                    {
                        base.a(false);
                        var message = Strings.StringTable.DecodedText9();
                        message += string.Format(Strings.StringTable.DecodedText10(), StorageNode.A(googleSettings.SharedToMe));
                        var previewException = new ContentPreviewException(ex5.Message, ex5, message);
                        Logger.Error(Strings.StringTable.DecodedText6(), ex5);
                        Logger.Error(message);
                        throw previewException;
                    }
                }
            }
            else
            {
                string text = BMg ?? string.Empty;
                // A prefix ending with that marker gets the separator appended so that the listing
                // stays inside the folder.
                if (text.EndsWith(Strings.StringTable.DecodedText11()))
                    text += Strings.StringTable.DecodedText1();
                try
                {
                    if (base.A()) ProcessPendingItems();
                    else
                    {
                        connection.A(this.rootName, text, null, new ItemFilterHandler(this.BuildChildren), new TransferOptions(null, SearchType.Recursive), threadKiller);
                        this.usageInfo = new UsageSample(base.c(), base.E());
                    }
                }
                catch (CapacityLimitException)
                {
                    // Hitting the capacity limit marks the node complete so it is not listed
                    // again, then rethrows.
                    this.BMK = true;
                    throw;
                }
                catch (Exception ex8)
                {
                    Logger.ErrorFormat(Strings.StringTable.DecodedText5(), rootName, BMg);
                    Logger.Error(Strings.StringTable.DecodedText12(), ex8);
                    throw;
                }
                finally
                {
                    // The loading flag is cleared and children flagged even when listing fails.
                    base.a(false);
                    FlagChildren();
                }
            }
        }
        this.BMK = true;
        // An empty node still publishes a complete, empty result so waiters are not left pending.
        if (this.GetChildren().Count == 0)
        {
            base.A(new NodeChangedEventArgs(new StorageNode[0], true));
        }
    }

    private void ProcessPendingItems()
    {
        lock (this.BMi())
        {
            // Pending items are merged under the shared lock, and the list is cleared so no item
            // is added twice.
            List<ObjectEntry> list = base.g();
            foreach (ObjectEntry pending in list)
            {
                this.AddEntry(pending);
            }
            list.Clear();
        }
    }

    private void FlagChildren()
    {
        lock (this.BMi())
        {
            foreach (FolderCacheEntry child in this.GetChildren().Values)
            {
                child.A(true);
            }
        }
    }

    protected bool BuildChildren(ReadOnlyList<string> prefixes, List<ObjectEntry> items, List<ObjectEntry> skipped, TransferOptions options, bool isComplete)
    {
        string text;
        lock (this)
        {
            text = string.Empty;
            try
            {
                foreach (ObjectEntry item in items)
                {
                    // Only items under this prefix count, and the folder's own marker object is
                    // excluded from the size and count totals.
                    if (string.IsNullOrEmpty(this.BMg) || item.A().StartsWith(this.BMg))
                    {
                        if (!(this.BMg == item.A()))
                        {
                            this.BMH += item.B();
                            this.BMI += 1L;
                            base.A(item.a());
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
                Logger.ErrorFormat(Strings.StringTable.DecodedText5(), rootName, BMg);
                Logger.Error(Strings.StringTable.DecodedText14(), ex);
                Logger.Error(text2);
                throw previewException;
            }
        }
        var array = new StorageNode[this.GetChildren().Count];
        this.GetChildren().Values.CopyTo(array, 0);
        var result = new NodeChangedEventArgs(array, isComplete, skipped == null ? 0 : skipped.Count);
        base.A(result);
        // The callback's return value comes from the published result, which decides whether
        // listing goes on.
        return result.b();
    }

    /// <summary>
    /// Files directly under the prefix go to the empty-named child; "a/" makes folder a; "a/b.txt"
    /// goes into child a with prefix plus "a/".
    /// </summary>
    protected void AddEntry(ObjectEntry item)
    {
        string text = this.BMg ?? string.Empty;
        int num = text.Length;
        // Assumes the item key starts with this prefix; a shorter key makes Substring throw.
        string str = (item.A() ?? string.Empty).Substring(num);
        int num2 = str.IndexOf('/');
        StorageNode child;
        if (num2 < 0)
        {
            child = this.GetOrCreateChild(string.Empty, null);
            child.A(item);
            return;
        }
        if (num2 + 1 == str.Length)
        {
            this.GetOrCreateChild(str.TrimEnd(new char[]{'/'}), text + str);
            return;
        }
        string text2 = str.Substring(0, num2);
        child = this.GetOrCreateChild(text2, text + text2 + "/");
        child.A(item);
    }

    protected StorageNode GetOrCreateChild(string name, string prefix)
    {
        return this.GetOrCreateChild(name, prefix, this.rootName);
    }

    protected StorageNode GetOrCreateChild(string name, string prefix, string root)
    {
        return this.GetOrCreateChild(name, prefix, root, string.IsNullOrEmpty(name) ? mh.File : mh.Folder);
    }

    /// <summary>
    /// Names are unique per parent; an existing child is returned unchanged even if the kind
    /// differs.
    /// </summary>
    protected StorageNode GetOrCreateChild(string name, string prefix, string root, mh kind)
    {
        name = (name ?? string.Empty);
        if (!this.GetChildren().ContainsKey(name))
        {
            // The empty-named child is shown with the "all files" label.
            string text = string.IsNullOrEmpty(name) ? Resources.strAllFiles : name;
            var child = new FolderCacheEntry(this.BMG, root, prefix ?? string.Empty, text);
            child.A(kind);
            child.A(this);
            this.GetChildren().Add(name, child);
        }
        return this.GetChildren()[name];
    }

    /// <summary>
    /// Root has no parent; a bucket's parent is a new root node; a folder's parent is the prefix
    /// minus its last segment.
    /// </summary>
    protected override StorageNode CreateParent()
    {
        if (string.IsNullOrEmpty(this.BMg) && string.IsNullOrEmpty(this.rootName))
        {
            return null;
        }
        if (string.IsNullOrEmpty(this.BMg))
        {
            var rootEntry = new FolderCacheEntry(this.F(), null, null, Resources.strCapacityItemRoot);
            rootEntry.a(this);
            return rootEntry;
        }
        string[] array = this.BMg.Split(new char[]
		{
			'/'
		}, StringSplitOptions.RemoveEmptyEntries);
        // A one-segment prefix such as "a/" has the bucket itself as parent.
        if (array.Length < 2)
        {
            return new FolderCacheEntry(this.F(), this.rootName, null, this.rootName);
        }
        string text = string.Join(Strings.StringTable.DecodedText1(), array, 0, array.Length - 1) + Strings.StringTable.DecodedText1();
        // For "a/b/c/" the parent prefix is "a/b/" and its display name is "b".
        return new FolderCacheEntry(this.F(), this.rootName, text, array[array.Length - 2]);
    }
}
