using System;
using System.Collections.Generic;
using System.IO;
using App.Text;

/// <summary>
/// The cached listing of one folder: its items by name (case ignored). A listing that is not Ready
/// or Pending, or has not been used for longer than DefaultTimeout, is read from the storage again
/// on the next enumeration. Items the drive added itself (new files and folders not yet in the
/// storage) stay in the listing when it is read again.
/// </summary>
internal class ItemNode : CacheEntry2
{
    private static readonly TimeSpan ListTimeout = TimeSpan.FromHours(5.0);

    private string directory;
    private readonly Dictionary<string, IEntry> children = new Dictionary<string, IEntry>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, DateTime> local = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, DateTime> removed = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A node made with loaded set counts as an already read listing.
    /// </summary>
    public ItemNode(string directory, bool loaded)
    {
        if (directory == null)
        {
            throw new ArgumentNullException("directory");
        }
        this.directory = directory;
        Created = DateTime.UtcNow;
        LastUsed = Created;
        if (loaded)
        {
            Kind = ConnectionState.Ready;
        }
    }

    public string GetPath()
    {
        return directory;
    }

    public void SetPath(string path)
    {
        lock (SyncRoot)
        {
            directory = path;
        }
    }

    public override IEnumerator<IEntry> Enumerate(string name, IEventSubscriber subscriber)
    {
        lock (SyncRoot)
        {
            bool current = (Kind == ConnectionState.Ready && !IsExpired) || Kind == ConnectionState.Pending;
            if (!current)
            {
                Load(subscriber);
            }
            LastUsed = DateTime.UtcNow;
            var items = new List<IEntry>();
            foreach (IEntry item in children.Values)
            {
                if (PathUtil.Match(item.GetDisplayName(), name))
                {
                    items.Add(item);
                }
            }
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// Reads the whole folder from the storage. Items removed through the drive after the read
    /// began are left out, and the drive's own new items are kept.
    /// </summary>
    private void Load(IEventSubscriber subscriber)
    {
        DateTime started = DateTime.UtcNow;
        var found = new List<IEntry>();
        ITransferEvents request = subscriber.EnumerateItems(directory, Resources.StringTable.GetString68());
        EventHandler<ItemInfoEventArgs> handler = (sender, args) =>
        {
            lock (found)
            {
                found.Add(args.GetInfo());
            }
        };
        request.AddRefreshed(handler);
        try
        {
            if (!RequestScheduler.GetInstance().Execute(request, (int)ListTimeout.TotalMilliseconds, null))
            {
                Kind = ConnectionState.Failed;
                throw new TimeoutException(string.Format(Resources.StringTable.GetString69(), directory));
            }
        }
        catch
        {
            Kind = ConnectionState.Failed;
            throw;
        }
        finally
        {
            request.RemoveRefreshed(handler);
        }

        var kept = new Dictionary<string, IEntry>(StringComparer.OrdinalIgnoreCase);
        foreach (string name in local.Keys)
        {
            IEntry item;
            if (children.TryGetValue(name, out item))
            {
                kept[name] = item;
            }
        }
        children.Clear();
        foreach (IEntry item in found)
        {
            DateTime time;
            if (removed.TryGetValue(item.GetDisplayName(), out time) && time >= started)
            {
                continue;
            }
            children[item.GetDisplayName()] = item;
        }
        foreach (KeyValuePair<string, IEntry> item in kept)
        {
            children[item.Key] = item.Value;
        }
        removed.Clear();
        Kind = ConnectionState.Ready;
        LastUsed = DateTime.UtcNow;
    }

    public override IEntry FindChild(string name)
    {
        lock (SyncRoot)
        {
            LastUsed = DateTime.UtcNow;
            return GetChildOrNull(name);
        }
    }

    public override void AddChild(IEntry item)
    {
        lock (SyncRoot)
        {
            children[item.GetDisplayName()] = item;
        }
    }

    public override void SetChildSize(string name, long size)
    {
        lock (SyncRoot)
        {
            IEntry item = GetChildOrNull(name);
            if (item != null)
            {
                ItemMetadata info = item.GetInfo();
                info.Length = size;
                info.AllocationSize = size;
            }
        }
    }

    public override void SetChildTimes(string name, uint attributes, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime)
    {
        lock (SyncRoot)
        {
            IEntry item = GetChildOrNull(name);
            if (item == null)
            {
                return;
            }
            ItemMetadata info = item.GetInfo();
            if (attributes != 0)
            {
                info.Attributes = (FileAttributes)attributes;
            }
            if (creationTime != DateTime.MinValue)
            {
                info.SetCreationTime(creationTime.ToUniversalTime());
            }
            if (lastAccessTime != DateTime.MinValue)
            {
                info.SetLastAccessTime(lastAccessTime.ToUniversalTime());
            }
            if (lastWriteTime != DateTime.MinValue)
            {
                info.SetLastWriteTime(lastWriteTime.ToUniversalTime());
            }
        }
    }

    public override void RemoveChild(string name)
    {
        lock (SyncRoot)
        {
            children.Remove(name);
            local.Remove(name);
        }
    }

    /// <summary>
    /// Records when the named item was removed, so a listing read from the storage before that
    /// time does not bring it back.
    /// </summary>
    public override void SetResult(bool succeeded, string name, DateTime time)
    {
        lock (SyncRoot)
        {
            if (succeeded)
            {
                removed[name] = time;
            }
        }
    }

    [Obsolete("Use CreateNewFile(INamedFsItemInformation item) instead")]
    public override void WriteValue(string name, uint attributes)
    {
        WriteLength(name, attributes);
    }

    /// <summary>
    /// Adds a new file of the drive's own, such as a file being written.
    /// </summary>
    public override void Attach(IEntry item)
    {
        lock (SyncRoot)
        {
            string name = item.GetDisplayName();
            children[name] = item;
            local[name] = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Adds a new, empty item of the drive's own with the given attributes; a folder when they hold
    /// the Directory bit.
    /// </summary>
    public override void WriteLength(string name, uint attributes)
    {
        var info = new ItemMetadata();
        info.Attributes = (FileAttributes)attributes;
        info.IsDirectory = (info.Attributes & FileAttributes.Directory) != 0;
        DateTime now = DateTime.UtcNow;
        info.SetCreationTime(now);
        info.SetLastAccessTime(now);
        info.SetLastWriteTime(now);
        Attach(new ListedItem(info, name));
    }

    public override IEntry GetChildOrNull(string name)
    {
        lock (SyncRoot)
        {
            IEntry item;
            return children.TryGetValue(name, out item) ? item : null;
        }
    }

    /// <summary>
    /// Puts the item in the listing under the given name.
    /// </summary>
    public override void SetChild(string name, IEntry item)
    {
        lock (SyncRoot)
        {
            children[name] = Named(item, name);
            removed.Remove(name);
        }
    }

    public override void RenameChild(string oldName, string newName)
    {
        lock (SyncRoot)
        {
            IEntry item;
            if (!children.TryGetValue(oldName, out item))
            {
                return;
            }
            children.Remove(oldName);
            children[newName] = Named(item, newName);
            removed[oldName] = DateTime.UtcNow;
            removed.Remove(newName);
            DateTime time;
            if (local.TryGetValue(oldName, out time))
            {
                local.Remove(oldName);
                local[newName] = time;
            }
        }
    }

    /// <summary>
    /// Marks the listing as no longer read, so the next enumeration reads it from the storage.
    /// </summary>
    public override void Reset()
    {
        lock (SyncRoot)
        {
            Kind = ConnectionState.Unknown;
        }
    }

    /// <summary>
    /// After an upload: a given item takes the name's place. Without one, the name is no longer the
    /// drive's own; a successful upload keeps what the listing shows as a plain entry, any other end
    /// makes the listing be read from the storage again.
    /// </summary>
    public override void Replace(string name, IEntry item, bool succeeded)
    {
        lock (SyncRoot)
        {
            if (item != null)
            {
                children[name] = item;
                return;
            }
            local.Remove(name);
            IEntry current;
            if (succeeded && children.TryGetValue(name, out current))
            {
                children[name] = new ListedItem((ItemMetadata)current.GetInfo().Clone(), current.GetDisplayName());
            }
            else
            {
                Reset();
            }
        }
    }

    /// <summary>
    /// True while the listing holds a file the drive is still writing or has not stored yet.
    /// </summary>
    public override bool IsLocked
    {
        get
        {
            lock (SyncRoot)
            {
                foreach (string name in local.Keys)
                {
                    if (children.ContainsKey(name) && children[name] is ICacheWriter)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    private static IEntry Named(IEntry item, string name)
    {
        if (string.Equals(item.GetDisplayName(), name, StringComparison.Ordinal))
        {
            return item;
        }
        return new ListedItem(item.GetInfo(), name);
    }
}
