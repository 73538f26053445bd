/*
 * Keeps cache entries in one dictionary keyed by CacheKey with its case-insensitive comparer,
 * guarded by a private lock that each public method takes. Lookups return null for a missing key,
 * and creation refuses a key that already exists. Configure rewrites keys and child listings after
 * a rename or move, either inside one directory or between two.
 */
using System;
using System.Collections.Generic;
using App.Text;

internal class KeyedEntryStore : IAccountService
{
  private Dictionary<CacheKey, ItemNode> _items = CreateItems();
  private object _syncRoot = new object();
  /// <summary>
  /// Case-insensitive like the CacheKey comparer, so the same-directory test in Configure agrees
  /// with how keys are matched.
  /// </summary>
  private readonly StringComparer _pathComparer = StringComparer.OrdinalIgnoreCase;

  private static Dictionary<CacheKey, ItemNode> CreateItems()
  {
    return new Dictionary<CacheKey, ItemNode>(CacheKey.Comparer);
  }

  public CacheEntry2 Authenticate(CacheKey key)
  {
    CacheEntry2 entry = null;
    lock (_syncRoot)
    {
      if (_items.ContainsKey(key))
        entry = _items[key];
    }
    return entry;
  }

  /// <summary>
  /// Throws ArgumentException when the key already exists, so callers look the key up first; the
  /// new node is built from the directory alone.
  /// </summary>
  public CacheEntry2 Authenticate(string directory, string name)
  {
    var key = new CacheKey(directory, name);
    lock (_syncRoot)
    {
      if (_items.ContainsKey(key))
        throw new ArgumentException(string.Format(Resources.StringTable.GetString74(), directory, name));

      var node = new ItemNode(directory, false);
      _items[key] = node;
      return node;
    }
  }

  public void Revoke(CacheKey key)
  {
    ItemNode node;
    lock (_syncRoot)
    {
      if (!_items.TryGetValue(key, out node))
        return;

      _items.Remove(key);
    }
  }

  /// <summary>
  /// Resets an existing node in place; a missing key is ignored.
  /// </summary>
  public void Register(CacheKey key)
  {
    ItemNode node;
    lock (_syncRoot)
    {
      if (!_items.TryGetValue(key, out node))
        return;

      node.Reset();
    }
  }

  public void Configure(string sourceDirectory, string sourceName, string targetDirectory, string targetName, bool recursive)
  {
    string sourcePath = PathUtil.Combine(sourceDirectory, sourceName);
    string targetPath = PathUtil.Combine(targetDirectory, targetName);

    lock (_syncRoot)
    {
      // Same directory: the child is renamed inside the folder listing, and the item-key entry
      // under the old name is dropped so that later lookups go to the listing.
      if (_pathComparer.Equals(sourceDirectory, targetDirectory))
      {
        var folderKey = new CacheKey(sourceDirectory, Resources.StringTable.GetString68());
        var itemKey = new CacheKey(sourceDirectory, sourceName);
        ItemNode folder;
        if (_items.TryGetValue(folderKey, out folder))
          folder.RenameChild(sourceName, targetName);

        _items.Remove(itemKey);

        // For a recursive change, the renamed item's own folder entry is moved under the target
        // path and given its new path. Dictionary.Add throws ArgumentException if an entry already
        // exists under the target key.
        if (recursive)
        {
          var oldKey = new CacheKey(sourcePath, Resources.StringTable.GetString68());
          if (_items.ContainsKey(oldKey))
          {
            ItemNode node = _items[oldKey];
            node.SetPath(PathUtil.Combine(targetDirectory, targetName));
            _items.Remove(oldKey);
            _items.Add(new CacheKey(targetPath, Resources.StringTable.GetString68()), node);
          }
        }
      }
      else
      {
        var sourceFolderKey = new CacheKey(sourceDirectory, Resources.StringTable.GetString68());
        var sourceItemKey = new CacheKey(sourceDirectory, sourceName);
        var targetFolderKey = new CacheKey(targetDirectory, Resources.StringTable.GetString68());
        var targetItemKey = new CacheKey(targetDirectory, targetName);
        IEntry item = null;

        ItemNode node;
        // For a move between folders, the child is taken from the source folder listing first,
        // then from the item-key entry; it leaves both.
        if (_items.TryGetValue(sourceFolderKey, out node))
        {
          item = node.GetChildOrNull(sourceName);
          node.RemoveChild(sourceName);
        }

        if (_items.TryGetValue(sourceItemKey, out node))
          item = item ?? node.GetChildOrNull(sourceName);

        _items.Remove(sourceItemKey);

        ItemNode target;
        if (_items.TryGetValue(targetFolderKey, out target))
        {
          // When the child was found in neither source entry, the target listing is reset instead
          // of being given an entry.
          if (item == null)
            target.Reset();
          else
            ((CacheEntry2)target).SetChild(targetName, item);
        }

        _items.Remove(targetItemKey);

        // Between directories, the folder entries of the old and new paths are dropped rather than
        // moved to a new key.
        if (recursive)
        {
          var oldKey = new CacheKey(sourcePath, Resources.StringTable.GetString68());
          var newKey = new CacheKey(targetPath, Resources.StringTable.GetString68());
          _items.Remove(oldKey);
          _items.Remove(newKey);
        }
      }
    }
  }
}
