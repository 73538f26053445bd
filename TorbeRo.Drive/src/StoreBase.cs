/*
 * Keeps a cache of directory listings in step with a remote drive. Reads are answered from cached
 * entries where possible and otherwise by running a request; changes run the request first and
 * update the cache only after it succeeds. Requests come from the factory objects a subclass
 * returns through the abstract Get* methods and are run by RequestScheduler. The IAccountService
 * holds the entries, and ICacheClient handles local file data. All cache access happens under one
 * store-wide lock, which is not held while a remote request runs. Entries are keyed either by a
 * folder key (a path plus a fixed name from the string table) or by an item key (a parent path
 * plus the item name).
 */
using System;
using System.Collections.Generic;
using App.Text;

internal abstract class StoreBase
{
  private IAccountService _cacheItems;
  public ICacheClient Provider;
  /// <summary>
  /// Taken around every cache read and change here; the account service takes its own lock inside
  /// this one, so the two are always acquired in that order.
  /// </summary>
  private readonly object _threadSyncRoot = new object();

  protected abstract IEventSubscriber GetReader();
  protected abstract IStatusSourceFactory GetWriter();
  protected abstract IMetadataReader GetOperations();
  public abstract IRequestFactory GetCreator();
  public abstract IUploader GetQuery();
  public abstract IItemFinder GetDeleter();
  public abstract IChunkWriterFactory GetLister();
  protected abstract IItemLocator GetAccessor();
  protected abstract IDriveClientFactory GetMover();

  protected StoreBase(IAccountService cacheItems, ICacheClient provider)
  {
    if (cacheItems == null)
      throw new ArgumentNullException(Resources.StringTable.GetString67());

    _cacheItems = cacheItems;
    Provider = provider;
    // Runs before a derived class's constructor body, so the provider sees an object whose derived
    // fields are not yet set.
    Provider.ApplyOptions(this);
  }

  #region Cache Life

  /// <summary>
  /// Returns cached items of a directory, creating the cache entry when it is missing
  /// </summary>
  public IEnumerator<IEntry> EnumerateItems(string path, string itemName)
  {
    IEventSubscriber subscriber = GetReader();
    var key = new CacheKey(path, itemName);
    lock (_threadSyncRoot)
    {
      // Lookup order: the exact key, then the directory's folder key when the name is not the
      // folder name itself, and finally a new entry under the exact key. Holding the lock keeps
      // another call from creating that key between the lookup and the creation, which would
      // throw.
      CacheEntry2 entry = _cacheItems.Authenticate(key);
      if (entry != null)
      {
        return entry.Enumerate(itemName, subscriber);
      }

      var folderKey = new CacheKey(path, Resources.StringTable.GetString68());
      if (itemName != Resources.StringTable.GetString68())
      {
        entry = _cacheItems.Authenticate(folderKey);
        if (entry != null)
        {
          return entry.Enumerate(itemName, subscriber);
        }
      }

      entry = _cacheItems.Authenticate(path, itemName);
      return entry.Enumerate(itemName, subscriber);
    }
  }

  /// <summary>
  /// Returns a single item from the cache or, if it is not cached, from the cloud
  /// </summary>
  public IEntry ResolveItem(string path, IDriveContext context)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var folderKey = new CacheKey(parentPath, Resources.StringTable.GetString68());
    var itemKey = new CacheKey(parentPath, name);

    lock (_threadSyncRoot)
    {
      CacheEntry2 entry = _cacheItems.Authenticate(folderKey);
      if (entry != null)
      {
        // A folder holding a write lease answers null without consulting the item key or the
        // remote drive.
        if ((entry.Lease & AccessFlags.Write) != 0)
          return null;

        // Only a Ready or Pending listing is trusted; a listing of another kind, such as the
        // Unknown one SaveItem leaves, falls through to the item key.
        if (entry.Kind == ConnectionState.Ready || entry.Kind == ConnectionState.Pending)
          return entry.FindChild(name);
      }

      entry = _cacheItems.Authenticate(itemKey);
      if (entry != null)
        return entry.FindChild(name);
    }

    IEntry result = null;
    ItemMetadata content = null;
    IStatusSourceFactory factory = GetWriter();
    IStatusEvents request = factory.GetResource(path);
    EventHandler<ItemInfoEventArgs> completed = null;
    // The handler removes itself on its first call, so the content is captured once.
    completed = (sender, args) =>
    {
      content = args.GetInfo().GetInfo();
      request.RemoveRefreshed(completed);
    };
    request.AddRefreshed(completed);

    int timeout = 18000000;
    // A false result from Execute gives null and leaves the cache unchanged; a true one without
    // content also gives null.
    if (RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
    {
      if (content != null)
      {
        // The item is stored under its item key and that entry is marked Ready, so a later lookup
        // that reaches the item key finds it without a request.
        result = new ListedItem(content, name);
        lock (_threadSyncRoot)
        {
          // The item key was missing under the first lock, but another call may have created it
          // since then; that entry is then taken, and only a missing one is created.
          CacheEntry2 folder = _cacheItems.Authenticate(itemKey) ?? _cacheItems.Authenticate(itemKey.Directory, itemKey.Name);
          folder.AddChild(result);
          folder.Kind = ConnectionState.Ready;
        }
      }
    }
    else
    {
      result = null;
    }

    return result;
  }

  /// <summary>
  /// Adds new directory item to the cache
  /// </summary>
  public void AddItem(string path, uint attributes)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var parentKey = new CacheKey(parentPath, Resources.StringTable.GetString68());
    var pathKey = new CacheKey(path, Resources.StringTable.GetString68());

    lock (_threadSyncRoot)
    {
      // The new directory is refused if a folder entry for its path already exists, and again
      // below if its name is already in the parent listing.
      if (_cacheItems.Authenticate(pathKey) != null)
        throw ErrorFactory.ItemAlreadyExists();

      CacheEntry2 parent = _cacheItems.Authenticate(parentKey);
      if (parent == null)
        parent = _cacheItems.Authenticate(parentPath, Resources.StringTable.GetString68());

      if (parent.FindChild(name) != null)
        throw ErrorFactory.ItemAlreadyExists();

      parent.WriteLength(name, attributes);

      // The new directory's own entry is marked Pending with a UTC creation time; CopyItem renames
      // Pending, unlocked entries in the cache only, without sending a request.
      CacheEntry2 entry = _cacheItems.Authenticate(path, Resources.StringTable.GetString68());
      entry.Created = DateTime.UtcNow;
      entry.Kind = ConnectionState.Pending;
    }
  }

  /// <summary>
  /// Adds new file item to the cache
  /// </summary>
  public void SaveItem(string path, uint attributes)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var parentKey = new CacheKey(parentPath, Resources.StringTable.GetString68());
    CacheEntry2 parent = null;

    lock (_threadSyncRoot)
    {
      parent = _cacheItems.Authenticate(parentKey);
      // When no parent listing exists, one is created and marked Unknown, so ResolveItem will not
      // answer lookups from it; no duplicate check is needed because the listing is new.
      if (parent == null)
      {
        CacheEntry2 created = _cacheItems.Authenticate(parentPath, Resources.StringTable.GetString68());
        // The provider opens the local file while the lock is held, and the writer it returns is
        // attached to the listing as an entry.
        ICacheWriter writer = Provider.OpenFile(path, attributes);
        created.Attach((IEntry)writer);
        created.Kind = ConnectionState.Unknown;
      }
      else
      {
        IEntry existing = parent.FindChild(name);
        if (existing != null)
          throw ErrorFactory.FileAlreadyExists();

        ICacheWriter writer = Provider.OpenFile(path, attributes);
        parent.Attach((IEntry)writer);
      }
    }
  }

  public IFileWriter GetResource(string path)
  {
    return Provider.OpenWriter(path);
  }

  public IChunkWriter OpenReader(string path)
  {
    return Provider.CreateChunkWriter(path);
  }

  /// <summary>
  /// Deletes file item from the cloud and from the cache
  /// </summary>
  public void DeleteItem(string path, IDriveContext context)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var folderKey = new CacheKey(parentPath, Resources.StringTable.GetString68());
    var itemKey = new CacheKey(parentPath, name);
    CacheEntry2 entry = null;

    // The request runs first and the cache changes only if it succeeds; on failure the cache is
    // untouched and RequestFailed is thrown.
    FileItem request = GetOperations().OpenReader(path);
    int timeout = 18000000;
    if (RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
    {
      lock (_threadSyncRoot)
      {
        entry = _cacheItems.Authenticate(folderKey);
        if (entry != null)
        {
          entry.RemoveChild(name);
          // The item-key entry that ResolveItem made may hold the item too; it is dropped, as a
          // move between folders drops the source item key.
          _cacheItems.Revoke(itemKey);
        }
        else
        {
          entry = _cacheItems.Authenticate(itemKey);
          if (entry != null)
          {
            entry.RemoveChild(name);
          }
        }

        // Whichever entry held the item records a successful result with the UTC time of deletion.
        if (entry != null)
        {
          entry.SetResult(true, name, DateTime.UtcNow);
        }
      }

      // The provider's local copy is deleted after the lock is released.
      Provider.DeleteFile(path);
      return;
    }

    throw ErrorFactory.RequestFailed();
  }

  /// <summary>
  /// Deletes directory item from the cloud and from the cache
  /// </summary>
  public void RemoveAsync(string path, IDriveContext context)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var pathKey = new CacheKey(path, Resources.StringTable.GetString68());
    var parentKey = new CacheKey(parentPath, Resources.StringTable.GetString68());

    IDeleteRequest request = GetOperations().ReadShareInfo(path);
    int timeout = 18000000;
    if (RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
    {
      lock (_threadSyncRoot)
      {
        // The directory's own listing is dropped first, and then the directory is removed from its
        // parent's listing.
        _cacheItems.Revoke(pathKey);
        CacheEntry2 parent = _cacheItems.Authenticate(parentKey);
        if (parent != null)
        {
          parent.RemoveChild(name);
          parent.SetResult(true, name, DateTime.UtcNow);
        }
      }
    }
    else
    {
      throw ErrorFactory.RequestFailed();
    }
  }

  public bool Exists(string path, IDriveContext context)
  {
    var key = new CacheKey(path, Resources.StringTable.GetString68());
    lock (_threadSyncRoot)
    {
      CacheEntry2 entry = _cacheItems.Authenticate(key);
      if (entry != null)
      {
        // With a cached listing the answer comes from it without a request: true only when the
        // listing yields no item, and false as soon as one is found.
        using (IEnumerator<IEntry> items = entry.Enumerate(Resources.StringTable.GetString68(), GetReader()))
        {
          if (items.MoveNext())
            return false;

          return true;
        }
      }
    }

    bool found = false;
    IItemChangeNotifier request = GetAccessor().LocateItem(path);
    EventHandler<ExistsCompletedArgs> handler = null;
    // The handler stays attached when Execute returns false, and RequestFailed is thrown in that
    // case.
    handler = (sender, args) => found = args.Enabled();
    request.AddRefreshed(handler);

    // The remote check runs outside the lock, as in ResolveItem, so other cache access does not
    // wait for it.
    int timeout = 18000000;
    if (RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
    {
      request.RemoveRefreshed(handler);
      return found;
    }

    throw ErrorFactory.RequestFailed();
  }

  /// <summary>
  /// Renames item in the cloud and in the cache
  /// </summary>
  public void Move(string source, string target, IDriveContext context)
  {
    string sourceParent = GetParentPath(source);
    string sourceName = GetItemName(source);
    string targetName = GetItemName(target);
    string targetParent = GetParentPath(target);

    INamedItem request = GetMover().GetItemInfo(source, target);
    int timeout = 18000000;
    if (!RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
      throw ErrorFactory.RequestFailed();

    // The cache is renamed only after the remote rename succeeds.
    RenameInCache(source, target);
  }

  private void RenameInCache(string source, string target)
  {
    string sourceParent = GetParentPath(source);
    string sourceName = GetItemName(source);
    string targetName = GetItemName(target);
    string targetParent = GetParentPath(target);

    lock (_threadSyncRoot)
    {
      // Non-recursive, so entries keyed under the item's old path stay as they are; the provider's
      // local file is renamed after the lock is released.
      _cacheItems.Configure(sourceParent, sourceName, targetParent, targetName, false);
    }

    Provider.RenameFile(source, target);
  }

  private void MoveInCache(string source, string target)
  {
    string sourceParent = GetParentPath(source);
    string sourceName = GetItemName(source);
    string targetName = GetItemName(target);
    string targetParent = GetParentPath(target);

    lock (_threadSyncRoot)
    {
      // Recursive, so the moved item's own folder entry is moved to the new key or dropped as
      // well; unlike RenameInCache, no local file is renamed.
      _cacheItems.Configure(sourceParent, sourceName, targetParent, targetName, true);
    }
  }

  public void SetSize(string path, long size)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var parentKey = new CacheKey(parentPath, Resources.StringTable.GetString68());

    lock (_threadSyncRoot)
    {
      // Like DeleteItem: the folder listing first, else the item-key entry that ResolveItem made.
      CacheEntry2 entry = _cacheItems.Authenticate(parentKey) ?? _cacheItems.Authenticate(new CacheKey(parentPath, name));
      if (entry != null)
        entry.SetChildSize(name, size);
    }
  }

  public void SetTimes(string path, uint attributes, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime)
  {
    string parentPath = GetParentPath(path);
    string name = GetItemName(path);
    var parentKey = new CacheKey(parentPath, Resources.StringTable.GetString68());

    lock (_threadSyncRoot)
    {
      // Same lookup order as SetSize; a path found in neither entry is ignored.
      CacheEntry2 entry = _cacheItems.Authenticate(parentKey) ?? _cacheItems.Authenticate(new CacheKey(parentPath, name));
      if (entry != null)
        entry.SetChildTimes(name, attributes, creationTime, lastAccessTime, lastWriteTime);
    }
  }

  /// <summary>
  /// Moves item; items that are only pending in the cache are renamed locally
  /// </summary>
  public void CopyItem(string source, string target, IDriveContext context)
  {
    string sourceParent = GetParentPath(source);
    string sourceName = GetItemName(source);
    string targetParent = GetParentPath(target);
    string targetName = GetItemName(target);
    bool needsRequest = true;

    // Only a rename within one parent can be handled in the cache alone; this test is
    // case-insensitive, like the key comparison.
    if (string.Compare(sourceParent, targetParent, StringComparison.OrdinalIgnoreCase) == 0)
    {
      string folder = sourceParent;
      var folderKey = new CacheKey(folder, Resources.StringTable.GetString68());
      var itemKey = new CacheKey(source, Resources.StringTable.GetString68());

      lock (_threadSyncRoot)
      {
        CacheEntry2 item = _cacheItems.Authenticate(itemKey);
        // A Pending, unlocked entry, such as AddItem creates, is renamed in the cache without a
        // request. If its parent listing is missing, nothing is renamed and no request is sent
        // either.
        if (item != null && item.Kind == ConnectionState.Pending && !item.IsLocked)
        {
          needsRequest = false;
          CacheEntry2 parent = _cacheItems.Authenticate(folderKey);
          if (parent != null)
          {
            // The duplicate check runs before Configure, so a name clash leaves the cache
            // unchanged.
            if (parent.FindChild(targetName) != null)
              throw ErrorFactory.ItemAlreadyExists();

            _cacheItems.Configure(folder, sourceName, folder, targetName, true);
          }
        }
      }
    }

    if (needsRequest)
    {
      IDriveClientFactory factory = GetMover();
      IDriveNotifier request = factory.GetNotifier(source, target);
      // The same timeout value goes to the context and to Execute; failure is reported as a
      // TimeoutException that names the source path.
      int timeout = -1;
      context.SetTimeout(timeout);
      if (!RequestScheduler.GetInstance().Execute((IDriveItem)request, timeout, context))
        throw new TimeoutException(string.Format(Resources.StringTable.GetString69(), source));

      // The cache follows only after the remote move succeeds.
      MoveInCache(source, target);
    }
  }

  #endregion

  #region Services

  [Obsolete("Reimplement reporting the 'submit upload' functionality")]
  internal void SubmitUpload(string path, IFileEntry entry)
  {
    IRequestFactory factory = GetCreator();
    // The upload is queued and not awaited; its outcome reaches the cache later through
    // OnUploadCompleted.
    IDriveItem request = factory.SubmitUpload(path, entry);
    request.AddRefreshed(new EventHandler<CompletionEventArgs>(OnUploadCompleted));
    RequestScheduler.GetInstance().Enqueue(request);
  }

  private void OnUploadCompleted(object sender, CompletionEventArgs args)
  {
    var upload = (IUploadOperation)sender;
    bool succeeded = args.GetError() == null && !args.GetSuccess();

    lock (_threadSyncRoot)
    {
      string parentPath = GetParentPath(((IDriveItem)upload).ItemPath());
      string name = GetItemName(((IDriveItem)upload).ItemPath());
      var folderKey = new CacheKey(parentPath, Resources.StringTable.GetString68());
      var itemKey = new CacheKey(parentPath, name);

      // Both the folder listing and the item-key entry receive the outcome, since either may hold
      // the uploaded item.
      CacheEntry2 entry = _cacheItems.Authenticate(folderKey);
      if (entry != null)
        entry.Replace(name, (IEntry)null, succeeded);

      entry = _cacheItems.Authenticate(itemKey);
      if (entry != null)
        entry.Replace(name, (IEntry)null, succeeded);
    }
  }

  [Obsolete("Used only for beta")]
  public void Flush()
  {
    // Does nothing when no provider is set.
    if (Provider != null)
      Provider.ResetCache();
  }

  private string GetParentPath(string path)
  {
    if (string.IsNullOrEmpty(path))
      throw new ArgumentOutOfRangeException(Resources.StringTable.GetString17());

    if (!path.StartsWith(Resources.StringTable.GetString16()))
      throw new ArgumentOutOfRangeException(Resources.StringTable.GetString18());

    // The root is its own parent.
    if (path == Resources.StringTable.GetString16())
      return path;

    // Takes everything before the last separator; when that separator is the first character the
    // result is empty, and the root is returned instead.
    string parent = path.Substring(0, path.LastIndexOf(Resources.StringTable.GetString16()));
    if (parent == string.Empty)
      return Resources.StringTable.GetString16();

    return parent;
  }

  private string GetItemName(string path)
  {
    if (string.IsNullOrEmpty(path))
      throw new ArgumentOutOfRangeException(Resources.StringTable.GetString17());

    if (!path.StartsWith(Resources.StringTable.GetString16()))
      throw new ArgumentOutOfRangeException(Resources.StringTable.GetString18());

    // Takes the text after the last backslash, so a path ending in \docs\a.txt gives a.txt; with
    // no backslash, LastIndexOf returns -1 and the whole path is returned.
    return path.Substring(path.LastIndexOf('\\') + 1);
  }

  #endregion
}
