using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;

/// <summary>
/// The S3 client's folder: a StorageFolder under the names the folder classes of this part use.
/// 005's abstract folder members are answered by the operations a folder class writes here
/// (SearchFolders by GetFolders, GetChild by GetSubFolder, RemoveWith by Delete, DeleteWith by
/// Rename, RefreshCore by CreateDirectory ...), and the node's state is reached under the names the
/// folder classes read (_parent, _acl, _metadata, Credentials ...).
/// </summary>
public abstract class IParentItem : StorageFolder
{
    /// <summary>The listing ran but found nothing at this folder's place (no such bucket).</summary>
    protected bool NotFound;
    /// <summary>The cached listing reflects the storage; cleared while it is being rebuilt.</summary>
    protected bool _isActual;
    /// <summary>The folder's own placeholder object has been read.</summary>
    protected bool _contentRead;
    protected string _name;

    protected IParentItem()
    {
    }

    /// <summary>Whether files of unfinished uploads are listed.</summary>
    public bool ShowIncomplete { get; set; }

    public ObjectType ObjectType
    {
        get { return ((CloudNode)this).Kind; }
        set { SetKind(value); }
    }

    protected CloudNode _parent
    {
        get { return parent; }
        set { parent = value; }
    }

    protected System.DateTime _modified
    {
        get { return modifiedTime; }
        set { modifiedTime = value; }
    }

    public System.DateTime Modified
    {
        get { return ModifiedTime; }
    }

    protected CloudClientACL _acl
    {
        get { return acl; }
        set { acl = value; }
    }

    protected Dictionary<string, string> _metadata
    {
        get { return metadata; }
        set { metadata = value; }
    }

    protected Dictionary<string, string> _folderSummary
    {
        get { return properties; }
        set { properties = value; }
    }

    protected Settings Credentials
    {
        get { return Settings; }
        set { ApplySettings(value); }
    }

    public IParentItem GetParentFolder()
    {
        return Parent as IParentItem;
    }

    /// <summary>Whether the folder's placeholder object (or bucket) exists in the storage.</summary>
    public abstract bool CheckExists { get; }

    /// <summary>A folder only implied by the keys under it, with no placeholder object.</summary>
    public abstract bool IsVirtual { get; }

    public virtual bool IsValid
    {
        get { return _isActual; }
    }

    public virtual string ObjectKey
    {
        get { return path; }
    }

    public virtual Dictionary<string, string> Props
    {
        get { return metadata; }
    }

    public override Dictionary<string, string> Metadata
    {
        get { return Props; }
    }

    public override bool IsDirectory
    {
        get { return true; }
    }

    public override string Key
    {
        get { return ObjectKey; }
    }

    /// <summary>Raises the folder's change event for a page of its listing.</summary>
    protected void OnItemsChanged(ItemsChangedArgs args)
    {
        RaisePortion(new PortionEventArgs(args));
    }

    /// <summary>Renames this folder by moving it, under the new name, into its parent.</summary>
    protected void RenameItem(IParentItem parentFolder, string name, CancelToken token)
    {
        TransferWith(parentFolder, name, token as ResumableRangeTracker);
    }

    /// <summary>The items of the listing already loaded, folders first.</summary>
    protected CloudNode[] GetCachedItems()
    {
        List<CloudNode> items = new List<CloudNode>(GetFolders(null, SearchOption.TopDirectoryOnly));
        items.AddRange(GetFiles(null, SearchOption.TopDirectoryOnly));
        return items.ToArray();
    }

    /// <summary>A new file of this folder under the name (CreateFile).</summary>
    public ArchiveObject CreateChild(string name)
    {
        return CreateFile(name);
    }

    /// <summary>The file of that name in this folder (CreateFile: it need not exist yet).</summary>
    public ArchiveObject GetChild(string name)
    {
        return CreateFile(name);
    }

    /// <summary>Whether nothing may be written into the folder: S3 folders take writes.</summary>
    public virtual bool IsReadOnly()
    {
        return false;
    }

    /// <summary>The folder's access list (GetACL).</summary>
    public CloudClientACL GetFolderAcl()
    {
        return GetACL();
    }

    /// <summary>The folder's items (GetItems).</summary>
    public CloudNode[] GetChildItems(CancelToken token)
    {
        return GetItems(token);
    }

    /// <summary>The file of that name in this folder (GetChild).</summary>
    public CloudNode FindItem(string name)
    {
        return GetChild(name);
    }

    public IParentItem[] GetFolders(string pattern)
    {
        return GetFolders(pattern, SearchOption.TopDirectoryOnly);
    }

    public new ArchiveObject[] GetFiles(string pattern)
    {
        return GetFiles(pattern, SearchOption.TopDirectoryOnly);
    }

    public virtual IParentItem GetFolder(string path, bool quick)
    {
        return (IParentItem)base.ResolvePath(path, quick);
    }

    public abstract void CreateDirectory(CancelToken token);
    public abstract IParentItem CreateDirectory(string name, CancelToken token);
    public abstract IParentItem[] GetFolders(string pattern, SearchOption option);
    public abstract ArchiveObject[] GetFiles(string pattern, SearchOption option);
    public abstract CloudNode[] Reload(string pattern, CancelToken state);
    public abstract ArchiveObject CreateFile(string name);
    public abstract IParentItem GetFolder(string[] parts);
    public abstract IParentItem GetSubFolder(string name, bool quick);
    public abstract void Delete(CancelToken token);
    public abstract void Rename(string name, CancelToken token);
    public abstract void Invalidate();
    public abstract StorageNode CreateNode();
    public abstract CloudClientACL GetACL();
    public abstract Dictionary<string, string> GetFolderSummary(CancelToken state);
    public abstract void ListIncremental(CancelToken state, IListingConsumer consumer);
    public abstract StorageProviderBase GetAccountContext();
    public abstract CommandExecutor GetOperationWorker();

    public override void RefreshCore(ResumableRangeTracker token) { CreateDirectory(token); }
    public override StorageFolder CreateFolder(string name, ResumableRangeTracker token) { return CreateDirectory(name, token); }
    public override void SetAutoRefresh(bool recursive) { Delete(null); }
    public override StorageFolder[] SearchFolders(string pattern, SearchOption option) { return GetFolders(pattern, option); }
    public override IOFile[] SearchFiles(string pattern, SearchOption option) { return GetFiles(pattern, option); }
    public override void ClearCache() { Invalidate(); }
    public override CloudNode[] GetItemsMatching(string pattern, CancelToken token) { return Reload(pattern, token); }
    public override IOFile GetFile(string name) { return CreateFile(name); }
    public override StorageFolder FromPathParts(string[] parts) { return GetFolder(parts); }
    public override StorageFolder GetChild(string name, bool quick) { return GetSubFolder(name, quick); }
    public override StorageFolder ResolvePath(string path, bool create) { return GetFolder(path, create); }
    public override StorageNode GetLock() { return CreateNode(); }
    public override CloudClientACL GetAccessControl() { return GetACL(); }
    public override Dictionary<string, string> GetProperties(CancelToken token) { return GetFolderSummary(token); }
    public override void RemoveWith(ResumableRangeTracker token) { Delete(token); }
    public override void DeleteWith(string name, ResumableRangeTracker token) { Rename(name, token); }
    public override StorageProviderBase GetChildren() { return GetAccountContext(); }
    public override CommandExecutor GetItemState() { return GetOperationWorker(); }

    /// <summary>Scans by listing incrementally; each listed item is reported on its own.</summary>
    public override void ScanItems(CancelToken token, IProgressSink sink)
    {
        ListIncremental(token, new ItemRelay(sink));
    }

    private sealed class ItemRelay : IListingConsumer
    {
        private readonly IProgressSink sink;

        public ItemRelay(IProgressSink sink)
        {
            this.sink = sink;
        }

        public void OnItemsReceived(ItemsChangedArgs args)
        {
            foreach (CloudNode item in args.Items)
            {
                sink.Report(new PortionEventArgs(item));
            }
        }
    }
}
