/*
 * Caches an FTP folder's listing in memory and answers folder, file and item queries from that
 * cache. The first query that finds no cached children calls RaiseChanged, which lists the remote
 * path through the provider's FtpFileClient and turns each entry into a CloudNode through
 * ItemFactory. Later queries reuse that dictionary until ClearCache drops it. All reads and the
 * load share the syncRoot lock. Creating, renaming and deleting go straight to the server, and
 * CreateFolder clears the cache afterwards. RootFolder and SubFolder supply CreateChild, so
 * folders built from paths are SubFolders linked to the folder that made them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;
using TorbeRo.Client.Properties;

public abstract class CachedFolder : StorageFolder, IConfigHolder
{
    /// <summary>
    /// ACL object handed out through Config; LoadAcl replaces it with a new FakeCloudClientACL, and
    /// SetConfig replaces it with the one given.
    /// </summary>
    private TorbeRo.Client.Security.FakeCloudClientACL config;
    /// <summary>
    /// Counters updated by AddEntry for each new listing entry and reset to zero by ClearCache.
    /// </summary>
    protected int fileCount;
    protected int folderCount;
    private String name;
    protected String remotePath;
    /// <summary>
    /// Null means unknown; HasChildren computes it from the listing once, and ClearCache sets it
    /// back to null.
    /// </summary>
    private bool? hasChildren;
    protected FtpStorageProvider connection = null;
    /// <summary>
    /// Child nodes keyed by a value of each listing entry. Null means the listing has not been
    /// loaded; an empty dictionary means it was loaded and held nothing.
    /// </summary>
    private Dictionary<String, CloudNode> children;

    /// <summary>
    /// Returns the cached dictionary itself, not a copy, so callers see later changes to it.
    /// </summary>
    internal new Dictionary<String, CloudNode> Remove2()
    {
        return children;
    }

    internal void SetChildren(Dictionary<String, CloudNode> e)
    {
        children = e;
    }

    protected abstract CachedFolder CreateChild(FtpStorageProvider p, String p_1);

    protected CachedFolder(FtpStorageProvider e)
        : this(e, null)
    {
    }

    /// <summary>
    /// Guards children, the counters and hasChildren. Monitor locks are re-entrant, so the search
    /// methods can take it again when they call RaiseChanged or each other.
    /// </summary>
    readonly object syncRoot = new object();

    protected CachedFolder(FtpStorageProvider e, String f)
        : base()
    {
        connection = e;
        // The provider's settings must be FtpSettings; any other type makes this cast throw
        // InvalidCastException.
        var settings = (FtpSettings)((StorageProviderBase)e).GetSettings();
        ApplySettings(settings);
        // A null or empty f marks the root: remotePath stays null until RaiseChanged fills it from
        // the server's current directory.
        if (String.IsNullOrEmpty(f))
        {
            remotePath = null;
            name = Resources.strRoot;
        }
        else
        {
            remotePath = f;
            // Leading, trailing or doubled slashes give no empty segments. For "/pub/docs/" the
            // parts are pub and docs, so both path and name become docs.
            String[] g = f.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (g.Length > 0)
                path = name = g[g.Length - 1];
            else
            {
                // A path made only of slashes, such as "/", leaves no segments. It is named like
                // the root, while remotePath keeps the slashes.
                path = Resources2.StringTable.GetString15();
                name = Resources.strRoot;
            }
        }
        AssignKind(ObjectType.Folder);
    }

    public override void Refresh()
    {
        // The parent is refreshed before this folder when its IsDirectory is false; the parent
        // must then be a CachedFolder or the cast throws.
        if (!Parent.IsDirectory)
            ((CachedFolder)Parent).Refresh();
        base.Refresh();
    }

    public override void RefreshCore(ResumableRangeTracker e)
    {
        throw new NotSupportedException();
    }

    public override StorageFolder CreateFolder(String e, ResumableRangeTracker f)
    {
        // GetChildren returns the provider, and its GetSettings yields the FtpFileClient that
        // talks to the server.
        FtpFileClient g = ((FtpStorageProvider)GetChildren()).GetSettings();
        String h = PathHelper2.CombinePaths(FullPath, e);
        g.CreateDirectory(h, f);

        // The child is built locally for the new path. ClearCache then drops this folder's
        // listing, so the next query reloads it and includes the new folder.
        CachedFolder i = CreateChild(connection, PathHelper2.CombinePaths(remotePath, e));
        i.parent = this;
        ClearCache();

        return i;
    }

    public override void SetAutoRefresh(bool e)
    {
        throw new NotSupportedException();
    }

    public override StorageFolder[] SearchFolders(String e, System.IO.SearchOption f)
    {
        StorageFolder[] g;
        // Loads the listing when none is cached, then answers from it. Both steps run under one
        // lock, so ClearCache cannot run in between.
        lock (syncRoot)
        {
            g = null;

            if (Remove2() == null)
                RaiseChanged(false);


            g = CollectFolders(e, f);
        }
        return g;
    }

    StorageFolder[] CollectFolders(String e, System.IO.SearchOption f)
    {
        // Returns every cached child that is a CachedFolder, in dictionary order. The mask and
        // search option do not filter the result, and an unloaded cache gives an empty array.
        List<CachedFolder> g = new List<CachedFolder>();
        lock (syncRoot)
        {
            if (Remove2() != null)
            {
                foreach (String h in Remove2().Keys)
                {
                    CachedFolder i = Remove2()[h] as CachedFolder;

                    if (i != null)
                        g.Add(i);
                }
            }
        }
        return g.ToArray();
    }

    public override IOFile[] SearchFiles(String e, System.IO.SearchOption f)
    {
        IOFile[] g;
        lock (syncRoot)
        {
            if (Remove2() == null)
                RaiseChanged(false);


            g = CollectFiles(e, f);
        }
        return g;
    }

    protected virtual IOFile[] CollectFiles(String e, System.IO.SearchOption f)
    {
        // Called from SearchFiles inside its lock. A file passes when the mask is null or empty or
        // when PathHelper.MatchesMask accepts its name; the search option is not used.
        if (Remove2() == null)
            return new IOFile[] { };

        return
            Remove2().Where(
                A_0 => (A_0.Value is CachedFile) && (String.IsNullOrEmpty(e) || PathHelper.MatchesMask(A_0.Value.Name, e)))
                .Select(A_1 => (IOFile)A_1.Value)
                .ToArray();
    }

    public override CloudNode[] GetItems(CancelToken e)
    {
        CloudNode[] g;
        IOFile[] h;
        // Both listings are taken under one lock, so folders and files come from the same cached
        // listing. The result holds the folders first, then the files.
        lock (syncRoot)
        {
            g = GetSubFolders();
            h = GetFiles();
        }

        CloudNode[] f = new CloudNode[g.Length + h.Length];
        g.CopyTo(f, 0);
        h.CopyTo(f, g.Length);

        return f;
    }


    public override void ClearCache()
    {
        lock (syncRoot)
        {
            // Clears and drops the dictionary, so the next query calls RaiseChanged and reloads
            // from the server. populated and hasChildren are reset even when nothing was cached,
            // and properties is left as it is.
            if (Remove2() != null)
            {
                Remove2().Clear();
                SetChildren(null);
                folderCount = 0;
                fileCount = 0;
            }

            populated = false;
            hasChildren = null;
        }
    }


    protected override void LoadAcl()
    {
        config = new TorbeRo.Client.Security.FakeCloudClientACL();
    }


    public override String Name
    { get {
        return name;
    } }


    public override String Key
    { get {
        return remotePath;
    } }


    public override void DeleteWith(String e, ResumableRangeTracker f)
    {
        // Renames the folder on the server from remotePath to a sibling named e under the parent's
        // FullPath. It then updates remotePath, path and name so this object follows the moved
        // folder.
        FtpFileClient g = ((FtpStorageProvider)GetChildren()).GetSettings();
        String h = PathHelper2.CombinePaths(Parent.FullPath, e);
        g.RenameFile(remotePath, h, (CancelToken)f);
        remotePath = h;
        path = e;
        name = e;
    }


    public override void RemoveWith(ResumableRangeTracker e)
    {
        FtpFileClient f = ((FtpStorageProvider)GetChildren()).GetSettings();
        f.DeleteDirectory(remotePath, e);
    }


    public TorbeRo.Client.Security.FakeCloudClientACL Config
    { get {
        return config;
    } }


    public void SetConfig(TorbeRo.Client.Security.FakeCloudClientACL e)
    {
        config = e;
    }


    public override CloudNode[] GetItemsMatching(String e, CancelToken f)
    {
        // The pattern is not applied; every cached child is returned.
        return GetItems(f);
    }

    private void AddEntry(FtpListEntry e)
    {
        // An entry whose key is already present is skipped, so the first entry with a given key is
        // the one kept.
        if (Remove2() == null)
        {
            SetChildren(new Dictionary<String, CloudNode>());
        }
        if (Remove2().ContainsKey(e.Permissions))
            return;
        CloudNode f = ItemFactory.Create(connection, this, e);
        Remove2().Add(e.Permissions, f);
        if (e.IsDirectory)
            fileCount++;
        else
            folderCount++;
    }

    /// <summary>
    /// Hides the base RaiseChanged. Instead of firing change handlers, it loads the listing. It
    /// does nothing once a dictionary exists, so the server is listed at most once between
    /// ClearCache calls.
    /// </summary>
    public new virtual void RaiseChanged(bool e)
    {
        lock (syncRoot)
        {
            if (Remove2() != null)
                return;


            SetChildren(new Dictionary<String, CloudNode>());

            FtpFileClient f = ((FtpStorageProvider)GetChildren()).GetSettings();
            // A folder without a parent asks the server for its current directory, and a child
            // takes its parent's remotePath. That value only replaces a null remotePath, which is
            // the root case left by the constructor.
            String g = (parent == null) ? f.GetCurrentDirectory(remotePath, null) :
                ((CachedFolder)parent).remotePath;


            if (remotePath == null)
                remotePath = g;

            FtpFileClient h = ((FtpStorageProvider)GetChildren()).GetSettings();
            System.Collections.Generic.List<FtpListEntry> i;
            // The whole listing is copied into a list before AddEntry runs on each entry.
            i = new List<FtpListEntry>(h.ListEntries(remotePath, (CancelToken)null));


            foreach (FtpListEntry j in i)
                AddEntry(j);
        }
    }


    public override IOFile GetFile(String e)
    {
        // Builds a CachedFile for the combined path without checking the server, so the file need
        // not exist.
        CachedFile f = new CachedFile(connection, PathHelper2.CombinePaths(remotePath, e));
        f.parent = this;
        return f;
    }


    public override StorageFolder FromPathParts(String[] e)
    {
        if (e == null)
            throw new ArgumentNullException(Resources2.StringTable.GetString358());

        if (e.Length == 0)
            throw new ArgumentOutOfRangeException(Resources2.StringTable.GetString358());

        // The parts are joined with a string-table separator and appended to Key. CreateChild then
        // builds the folder, linked to this one as its parent, without a server call.
        String f = PathHelper2.CombinePaths(Key, string.Join(Resources2.StringTable.GetString15(), e));

        CachedFolder g = CreateChild(connection, f);
        return g;
    }


    public override StorageFolder GetChild(String e, bool f)
    {
        return ResolvePath(e, f);
    }


    public override String FullPath
    { get {
        return remotePath;
    } }


    public override StorageProviderBase GetChildren()
    {
        return connection;
    }

    public override bool HasChildren
    { get {
        lock (syncRoot)
        {
            // Computed once: the listing is loaded if needed, and the result is kept until
            // ClearCache resets hasChildren.
            if (!hasChildren.HasValue)
            {
                if (Remove2() == null)
                    RaiseChanged(false);


                hasChildren = Remove2().Count > 0;
            }
            return hasChildren.Value;
        }
    } }

    public override CommandExecutor GetItemState()
    {
        return CommandFactory.CreateSyncArgs;
    }

    public override Dictionary<String, String> GetProperties(CancelToken e)
    {
        // Computed on the first call and kept in properties; later calls return the same
        // dictionary without listing again.
        if (this.properties == null)
        {
            this.properties = new Dictionary<String, String>();
            int f = 0;
            int g = 0;
            long h = 0;
            // Counts folders and files and sums GetBaseSize of the files. For example, two folders
            // and files of 10 and 5 bytes give 2, 2 and 15, stored as strings under three
            // string-table keys.
            foreach (CloudNode i in this.IterateItems(e))
            {
                if ((i is StorageFolder))
                    f++;
                else
                {
                    g++;
                    h += ((IOFile)i).GetBaseSize();
                }
            }

            this.properties.Add(Resources2.StringTable.GetString359(), Convert.ToString(f));
            this.properties.Add(Resources2.StringTable.GetString360(), Convert.ToString(g));
            this.properties.Add(Resources2.StringTable.GetString361(), Convert.ToString(h));
        }
        return this.properties;
    }

    public override string[] SplitPath()
    {
        String g = FullPath;
        // Both slash kinds are trimmed from the ends and used as separators, so "/a\b/" gives a
        // and b.
        String h = g.Trim("/\\".ToCharArray());
        return h.Split("/\\".ToCharArray());
    }

    public override StorageFolder ResolvePath(String e, bool f)
    {
        // Builds the child for the combined path without asking the server; the bool argument is
        // not used.
        CachedFolder g = CreateChild(connection, PathHelper2.CombinePaths(remotePath, e));
        g.parent = this;
        return g;
    }


    public override String ToString()
    {
        return FullPath;
    }
}

public class RootFolder : CachedFolder
{
    public RootFolder(FtpStorageProvider e)
        : base(e, Resources2.StringTable.GetString15())
    {
    }

    protected override CachedFolder CreateChild(FtpStorageProvider e, string f)
    {
        // Children of the root are SubFolders whose parent is the root.
        return new SubFolder(e, this, f);
    }


    public override bool IsDirectory
    { get {
        return true;
    } }


    /// <summary>
    /// The root has no path parts.
    /// </summary>
    public override string[] SplitPath()
    {
        return new String[] { };
    }
}

public class SubFolder : CachedFolder
{
    public SubFolder(FtpStorageProvider e, CachedFolder f, String g)
        : base(e, g)
    {
        parent = f;
    }

    protected override CachedFolder CreateChild(FtpStorageProvider e, string f)
    {
        return new SubFolder(e, this, f);
    }


    public override bool IsDirectory
    { get {
        // True only when some subfolder of the parent has the same Path. This loads the parent's
        // listing if it is not cached.
        foreach (StorageFolder f in ((StorageFolder)Parent).GetSubFolders())
        {
            if (f.Path == Path)
                return true;
        }
        return false;
    } }
}
