using System;
using System.Collections.Generic;
using System.Linq;
using Resources2;

/// <summary>
/// Maps joined path prefixes to resolved folders so each remote folder is created once per cache.
/// ResolvePath reads and writes the map only under a lock on it.
/// </summary>
public abstract class ItemCache {
  private Dictionary<string, CacheEntry> map;

  private EventHandler<ItemEventArgs2> m_CreateDirectory;

  /// <summary>
  /// Subscribes to folder creation
  /// </summary>
  public void AddChanged(EventHandler<ItemEventArgs2> value) {
    // Subscribes without a lock. If another thread swapped the delegate between the read and the
    // exchange, CompareExchange returns that newer value and the loop combines again.
    EventHandler<ItemEventArgs2> handler = this.m_CreateDirectory;
    EventHandler<ItemEventArgs2> comparand;
    do {
      comparand = handler;
      EventHandler<ItemEventArgs2> value2 = (EventHandler<ItemEventArgs2>)Delegate.Combine(comparand, value);
      handler = System.Threading.Interlocked.CompareExchange(ref this.m_CreateDirectory, value2, comparand);
    }
    while ((object)handler != comparand);
  }

  /// <summary>
  /// Unsubscribes from folder creation
  /// </summary>
  public void RemoveChanged(EventHandler<ItemEventArgs2> value) {
    // Same retry loop as AddChanged, removing the handler instead of combining it.
    EventHandler<ItemEventArgs2> handler = this.m_CreateDirectory;
    EventHandler<ItemEventArgs2> comparand;
    do {
      comparand = handler;
      EventHandler<ItemEventArgs2> value2 = (EventHandler<ItemEventArgs2>)Delegate.Remove(comparand, value);
      handler = System.Threading.Interlocked.CompareExchange(ref this.m_CreateDirectory, value2, comparand);
    }
    while ((object)handler != comparand);
  }

  /// <summary>
  /// Constructor
  /// </summary>
  protected ItemCache() {
    map = new Dictionary<string, CacheEntry>();
  }

  /// <summary>
  /// Adds key with no value
  /// </summary>
  /// <param name="key"></param>
  protected void AddEntry(string key) {
    map.Add(key, new CacheEntry());
  }

  /// <summary>
  /// Check if key contains in key
  /// </summary>
  /// <param name="key"></param>
  /// <returns></returns>
  protected bool HasEntry(string key) {
    return map.ContainsKey(key);
  }

  /// <summary>
  /// Return the first n + 1 parts from given array
  /// </summary>
  /// <param name="parts"></param>
  /// <param name="n"></param>
  /// <returns></returns>
  protected static string[] CopyPathPrefix(string[] parts, int n) {
    // Example: parts ["a","b","c"] with n = 1 gives ["a","b"]. n must be below parts.Length.
    string[] sourceParts = new string[n + 1]; 
    Array.Copy(parts, 0, sourceParts, 0, n + 1);
    return sourceParts;
  }
       
  /// <summary>
  /// Create appropraite cloud directory 
  /// </summary>
  /// <param name="dir">parent dir</param>
  /// <param name="name">dir name</param>
  /// <returns></returns>
  protected virtual StorageFolder FetchAndStore(StorageFolder dir, string name) {
    // Raises the change event for every folder returned here, so subscribers see each new folder.
    StorageFolder ret = dir.CreateFolder(name);
    OnChanged(ret);
    return ret;
  }

  /// <summary>
  /// Raise Create Dir event
  /// </summary>
  /// <param name="ret"></param>
  protected void OnChanged(StorageFolder ret) {
    if (this.m_CreateDirectory != null) {
      this.m_CreateDirectory(this, new ItemEventArgs2(ret));
    }
  }
  
  /// <summary>
  /// Return cached dir for alredy created folders
  /// </summary>
  /// <param name="parts"></param>
  /// <returns></returns>
  protected StorageFolder ResolvePath(StorageFolder dir, string[] parts) {
    // Walks parts from the root. Each prefix is looked up, and only missing ones are fetched, each
    // starting from the previous folder.
    StorageFolder d = dir.GetChildren().GetRootFolder();
    string[] d_parts = dir.SplitPath();
    Logger.Trace(StringTable.GetString309(), (object)string.Join(StringTable.GetString310(), parts));
    for (int i = 0; i < parts.Length; i++) {
      string[] sourceParts = CopyPathPrefix(parts, i);
      // The key is the joined prefix, e.g. ["a","b"] for i = 1, so paths with a common parent
      // share its entry.
      string key = string.Join(StringTable.GetString119(), sourceParts);

      CacheEntry arg;
      // The fetch runs inside the lock, so two callers resolving the same path cannot both create
      // a folder.
      lock (map) {
        if (!HasEntry(key)) {
          AddEntry(key);
        }
        arg = map[key];

        if (arg.HasItem()) {
          d = arg.GetItem();
          continue;
        }

        // When dir is special and this step would land on dir's own path, dir is reused instead of
        // fetched.
        var d_args_to_del = AddStringToArray(d.SplitPath(), parts[i]);
        if (dir.IsSpecial() && d_args_to_del.SequenceEqual(d_parts))
          d = dir;
        else
          d = FetchAndStore(d, parts[i]);

        // Stored only after the fetch succeeds. If FetchAndStore throws, the entry stays empty and
        // a later call tries again.
        map[key].SetItem(d);
      }
    }
    return d;
  }

  /// <summary>
  /// Add parts to array
  /// </summary>
  /// <param name="parts"></param>
  /// <param name="p"></param>
  /// <returns></returns>
  private static string[] AddStringToArray(string[] parts, string p) {
    // Example: ["a","b"] plus "c" gives ["a","b","c"].
    string[] arr = new string[parts.Length + 1];
    Array.Copy(parts, arr, parts.Length);
    arr[arr.Length - 1] = p;
    return arr;
  }

  /// <summary>
  /// Return cached dir for hierarchy
  /// </summary>
  /// <param name="s"></param>
  /// <param name="dest"></param>
  /// <returns></returns>
  public static StorageFolder ResolveFrom(CloudNode s, StorageFolder dest, ItemCache dirContainer) {
    // Without a cache the destination is returned unchanged.
    StorageFolder ret = dest;
    if (dirContainer != null) {
      string[] parts = ret.SplitPath();

      // Folder sources add their normalized name as the last path part. Other nodes resolve to
      // dest's own path.
      if (s is StorageFolder)
        parts = AddStringToArray(parts, ChunkPathBuilder.NormalizeName(s.Path));

      ret = dirContainer.ResolvePath(dest, parts);
    } 
    else {
      Logger.Trace((object)StringTable.GetString311());
    }
    return ret;
  }

  /// <summary>
  /// Cached folder slot
  /// </summary>
  private class CacheEntry {
    private StorageFolder m_item;

    public bool HasItem() {
      return !(GetItem() == null);
    }

    public StorageFolder GetItem() {
      return m_item;
    }

    public void SetItem(StorageFolder item) {
      m_item = item;
    }

    public CacheEntry() {
    }
  }
}
