/*
 * Base for remote folders that cache their children in memory after a single listing. Subclasses
 * supply ListChildren, which yields child entries, along with the directory check, the has-items
 * check and URL building. LoadChildren sorts each yielded entry into a file or folder dictionary
 * keyed by name, then marks the folder populated. GetItems, the two search methods,
 * GetItemsMatching and CollectItems load on first use under syncRoot, then serve from the cache
 * until ClearCache drops both dictionaries. IsDirectory and HasChildren store their answers in
 * nullable fields, and HasChildren prefers the loaded dictionaries to a remote check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Text;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using CommandFactoryBase = CommandExecutor;
using ListingOptions = CancelToken;
using ProviderReference = StorageProviderBase;
using StorageEntry = CloudNode;
using StorageFile = IOFile;
using StorageItem = StorageFolder;

public abstract partial class RemoteFolder : StorageItem, IWebItemUrlSource, IWebItem
{
    /// <summary>
    /// Required: the constructor throws on null and takes the folder's settings from this provider.
    /// </summary>
    private CloudProvider provider;
    /// <summary>
    /// Stays null until HasChildren first runs, and ClearCache does not reset it.
    /// </summary>
    private bool? hasItems;
    /// <summary>
    /// Null means the folders are not loaded; after a load it is empty, not null. Keys are names,
    /// so a later entry with the same name replaces the earlier one.
    /// </summary>
    protected Dictionary<string, StorageItem> folders;
    private Dictionary<string, StorageFile> files;
    /// <summary>
    /// A null value means the next IsDirectory read calls ComputeIsDirectory.
    /// </summary>
    private bool? isDirectory;
    /// <summary>
    /// Guards folders, files and hasItems. Monitor locks are reentrant, so the loading methods can
    /// call AddFile and AddFolder, which take this lock again, while already holding it.
    /// </summary>
    private object syncRoot = new object();

    protected abstract bool ComputeIsDirectory();
    protected abstract IEnumerable<StorageEntry> ListChildren(ListingOptions options, bool recursive);
    protected abstract bool ComputeHasItems();
    public abstract string GetUrl(UrlType type, string name, DateTime? expires);

    protected RemoteFolder(CloudProvider provider, StorageItem parent, string name, bool? isDirectory)
        : base(parent, name)
    {
        if (provider == null)
        {
            throw new ArgumentNullException(StringTable.GetString47());
        }
        this.provider = provider;
        SetSettings((Settings)provider.GetSettings());
        // A null isDirectory leaves the check to the first IsDirectory read.
        SetDirectoryCache(isDirectory);
    }

    protected void AddFolder(StorageItem folder)
    {
        if (folder == null)
        {
            throw new ArgumentNullException(StringTable.GetString154());
        }
        lock (syncRoot)
        {
            if (folders == null)
            {
                folders = new Dictionary<string, StorageItem>();
            }
            // The indexer is used so that a duplicate name overwrites the old entry instead of
            // throwing as Add would.
            folders[folder.Name] = folder;
        }
    }

    protected bool ContainsFolder(string name)
    {
        lock (syncRoot)
        {
            if (folders == null)
            {
                return false;
            }
            return folders.ContainsKey(name);
        }
    }

    protected void ClearFolders()
    {
        lock (syncRoot)
        {
            if (folders != null)
            {
                folders.Clear();
            }
            // The field is set to null, not just emptied, so the next read lists the children
            // again.
            folders = null;
        }
    }

    protected void AddFile(StorageFile file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(StringTable.GetString155());
        }
        lock (syncRoot)
        {
            if (files == null)
            {
                files = new Dictionary<string, StorageFile>();
            }
            files[file.Name] = file;
        }
    }

    protected void ClearFiles()
    {
        lock (syncRoot)
        {
            if (files != null)
            {
                files.Clear();
            }
            files = null;
        }
    }

    /// <summary>
    /// Callers hold syncRoot. Existing entries are not cleared, so a reload caused by only one
    /// dictionary being null adds into the other. If ListChildren throws partway, the entries
    /// already added stay and SetPopulated is skipped.
    /// </summary>
    private void LoadChildren(ListingOptions options, bool recursive)
    {
        foreach (StorageEntry entry in ListChildren(options, recursive))
        {
            if (entry is StorageFile)
            {
                AddFile((StorageFile)entry);
            }
            else if (entry is StorageItem)
            {
                AddFolder((StorageItem)entry);
            }
            else
            {
                // An entry that is neither a file nor a folder stops the load, and the exception
                // message includes the entry's type.
                throw new NotSupportedException(string.Format(StringTable.GetString156(), entry.GetType()));
            }
        }
        // Empty dictionaries, not null ones, mark a listing that returned nothing as loaded, so it
        // is not fetched again.
        if (files == null)
        {
            files = new Dictionary<string, StorageFile>();
        }
        if (folders == null)
        {
            folders = new Dictionary<string, StorageItem>();
        }
        SetPopulated(true);
    }

    protected bool? GetDirectoryCache()
    {
        return isDirectory;
    }

    protected void SetDirectoryCache(bool? value)
    {
        isDirectory = value;
    }

    public override bool IsDirectory
    { get {
        // The value is computed once and then cached; calling SetDirectoryCache(null) forces the
        // next read to compute it again.
        if (!GetDirectoryCache().HasValue)
        {
            SetDirectoryCache(ComputeIsDirectory());
        }
        return GetDirectoryCache().Value;
    } }

    protected CloudProvider GetProvider()
    {
        return provider;
    }

    public override ProviderReference GetChildren()
    {
        return GetProvider();
    }

    public override StorageEntry[] GetItems(ListingOptions options)
    {
        lock (syncRoot)
        {
            // If either dictionary is null, this loads a flat listing, then returns folders first
            // and files after, each in dictionary order. For example, 2 folders and 3 files give 5
            // entries, with the folders at indexes 0 and 1.
            if (files == null || folders == null)
            {
                LoadChildren(options, false);
            }
            StorageEntry[] items = new StorageEntry[folders.Count + files.Count];
            int index = 0;
            foreach (StorageItem folder in folders.Values)
            {
                items[index] = folder;
                index++;
            }
            foreach (StorageFile file in files.Values)
            {
                items[index] = file;
                index++;
            }
            return items;
        }
    }

    public override StorageItem[] SearchFolders(string mask, SearchOption option)
    {
        lock (syncRoot)
        {
            // Only folders is checked here, so the files cache can be null while this returns from
            // the folder cache without a reload.
            if (folders == null)
            {
                LoadChildren(null, option == SearchOption.AllDirectories);
            }
            // option only affects the first load; a null or empty mask returns every cached folder,
            // otherwise the name must match.
            return folders.Values
                .Where(folder => string.IsNullOrEmpty(mask) || PathHelper.MatchesMask(folder.Name, mask))
                .ToArray();
        }
    }

    public override StorageFile[] SearchFiles(string mask, SearchOption option)
    {
        lock (syncRoot)
        {
            if (files == null)
            {
                // A load happens only when files is null, and option then selects a recursive
                // listing. The mask filter works as in SearchFolders.
                LoadChildren(null, option == SearchOption.AllDirectories);
            }
            return files
                .Where(pair => string.IsNullOrEmpty(mask) || PathHelper.MatchesMask(pair.Value.Name, mask))
                .Select(pair => pair.Value)
                .ToArray();
        }
    }

    public override void ClearCache()
    {
        // Dropping both caches makes the next read list again; the cached IsDirectory and
        // HasChildren values are kept.
        ClearFolders();
        ClearFiles();
    }

    public override StorageEntry[] GetItemsMatching(string path, ListingOptions options)
    {
        lock (syncRoot)
        {
            if (files == null || folders == null)
            {
                // This loads with a recursive listing when either cache is missing. The caches are
                // shared, so whether the first load was flat or recursive depends on which method
                // ran first.
                LoadChildren(options, true);
            }
            StorageEntry[] items = new StorageEntry[folders.Count + files.Count];
            int index = 0;
            foreach (StorageItem folder in folders.Values)
            {
                items[index] = folder;
                index++;
            }
            foreach (StorageFile file in files.Values)
            {
                items[index] = file;
                index++;
            }
            return items;
        }
    }

    public override List<StorageEntry> CollectItems(ListingOptions options)
    {
        lock (syncRoot)
        {
            if (files == null || folders == null)
            {
                LoadChildren(options, true);
            }
            // The list is presized to the total count, and folders come before files as in
            // GetItems.
            List<StorageEntry> items = new List<StorageEntry>(folders.Count + files.Count);
            foreach (StorageItem folder in folders.Values)
            {
                items.Add(folder);
            }
            foreach (StorageFile file in files.Values)
            {
                items.Add(file);
            }
            return items;
        }
    }

    protected override void LoadAcl()
    {
    }

    public override string ToString()
    {
        return Name;
    }

    public override IEnumerable<StorageEntry> IterateItems(ListingOptions options)
    {
        // Streams straight from a recursive ListChildren, without reading or filling the cache.
        return ListChildren(options, true);
    }

    public override bool HasChildren
    { get {
        lock (syncRoot)
        {
            // If either dictionary is loaded, the answer is whether either one holds an entry, and
            // ComputeHasItems is called only when neither is loaded. For example, empty files with
            // null folders gives false without a remote call.
            if (!hasItems.HasValue)
            {
                if (files != null || folders != null)
                {
                    hasItems = files != null && files.Count > 0 || folders != null && folders.Count > 0;
                }
                else
                {
                    hasItems = ComputeHasItems();
                }
            }
            return hasItems.Value;
        }
    } }

    public override CommandFactoryBase GetItemState()
    {
        // Every folder returns the same shared CommandFactory singleton.
        return CommandFactory.GetInstance();
    }
}
