/*
 * Base for one node of a storage tree. It keeps the node's name, path, kind, status and sizes,
 * plus a lazily created map of child nodes keyed by path and a list of listing items. AddRecord
 * adds each item's size to LocalSize or ChildSize and counts it under recordsLock, and Reset
 * clears all of that unless the node is selected. Listeners subscribe to change events through a
 * lock-free compare-and-swap loop, and RaiseChanged calls them with a NodeChangedEventArgs.
 * Subclasses supply the parent, child queries, snapshot and filter through virtual members whose
 * defaults return null or empty arrays.
 */
using StorageItem = ObjectEntry;
using TrackedItem = ObjectVersion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

public abstract class StorageNode {
    protected Settings Config;
    protected string Name;
    protected long LocalSize;
    protected long ChildSize;
    protected long ItemCount;
    protected StorageNode ParentNode;
    protected bool resetPending;
    protected bool Completed;
    /// <summary>
    /// Null until first needed: GetChildren creates the map and Reset sets it back to null. Records
    /// works the same way through GetRecords and is guarded by recordsLock.
    /// </summary>
    protected Dictionary<string, StorageNode> Children;
    protected List<StorageItem> Records;
    private ResultHandler changedHandlers;
    private bool busy;
    private bool selected;
    private string path;
    private ResultKind status;
    private NodeState kind;
    private DateTime? lastUpdated;
    private bool refreshed;

    protected object recordsLock = new object();

    protected StorageNode(Settings config) {
        Config = config;
    }

    protected bool IsBusy() {
        return busy;
    }

    protected void SetBusy(bool value) {
        busy = value;
    }

    public bool IsSelected() {
        return selected;
    }

    public void SetSelected(bool value) {
        selected = value;
    }

    public string GetPath() {
        return path;
    }

    protected void SetPath(string value) {
        path = value;
    }

    public NodeState GetKind() {
        return kind;
    }

    protected void SetKind(NodeState value) {
        kind = value;
    }

    public ResultKind GetStatus() {
        return status;
    }

    protected void SetStatus(ResultKind value) {
        status = value;
    }

    public StorageNode GetParent() {
        // Caches the parent returned by CreateParent; while that returns null, as the default
        // does, every call asks again.
        return ParentNode ?? (ParentNode = CreateParent());
    }

    protected void SetParent(StorageNode value) {
        ParentNode = value;
    }

    public long GetLocalSize() {
        return LocalSize;
    }

    public long GetChildSize() {
        return ChildSize;
    }

    public long GetTotalSize() {
        // The checked context makes a sum beyond long.MaxValue throw OverflowException instead of
        // wrapping to a negative total.
        return checked(LocalSize + ChildSize);
    }

    public long GetItemCount() {
        return ItemCount;
    }

    public string GetName() {
        return Name;
    }

    public virtual string GetDisplayName() {
        return GetName();
    }

    public Settings GetConfig() {
        return Config;
    }

    public virtual UsageSample GetSnapshot() {
        return null;
    }

    public virtual NodeFilter GetFilter() {
        return null;
    }

    public DateTime? GetLastUpdated() {
        return lastUpdated;
    }

    protected void SetLastUpdated(DateTime? value) {
        lastUpdated = value;
    }

    public virtual bool IsCompleted() {
        return Completed;
    }

    public bool IsRefreshed() {
        return refreshed;
    }

    public void SetRefreshed(bool value) {
        refreshed = value;
    }

    protected virtual Dictionary<string, StorageNode> GetChildren() {
        return Children ?? (Children = new Dictionary<string, StorageNode>());
    }

    protected List<StorageItem> GetRecords() {
        return Records ?? (Records = new List<StorageItem>());
    }

    /// <summary>
    /// Only moves the time forward. DateTime.MinValue is ignored, and a value equal to or earlier
    /// than the stored one leaves it unchanged. Example: with 10:00 stored, 09:00 is ignored and
    /// 11:00 replaces it.
    /// </summary>
    protected void TouchLastUpdated(DateTime value) {
        if (value.Equals(DateTime.MinValue)) {
            return;
        }
        if (GetLastUpdated() != null && !(value > GetLastUpdated())) {
            return;
        }
        SetLastUpdated(value);
    }

    /// <summary>
    /// Combines the handler into a new delegate and publishes it with CompareExchange. If another
    /// thread changed the field in between, the returned value differs and the loop retries from
    /// that value, so a concurrent subscription is not lost.
    /// </summary>
    private void AddHandler(ResultHandler handler) {
        ResultHandler seen = changedHandlers;
        ResultHandler expected;
        do {
            expected = seen;
            ResultHandler combined = (ResultHandler)Delegate.Combine(expected, handler);
            seen = Interlocked.CompareExchange(ref changedHandlers, combined, expected);
        } while (seen != expected);
    }

    private void RemoveHandler(ResultHandler handler) {
        ResultHandler seen = changedHandlers;
        ResultHandler expected;
        do {
            expected = seen;
            ResultHandler remaining = (ResultHandler)Delegate.Remove(expected, handler);
            seen = Interlocked.CompareExchange(ref changedHandlers, remaining, expected);
        } while (seen != expected);
    }

    public void SubscribeChanged(ResultHandler handler) {
        if (changedHandlers != null) {
            // A handler is refused when any subscribed delegate has the same Target. As a result,
            // two methods on the same object cannot both subscribe, and among static methods,
            // whose Target is null, only the first is kept.
            foreach (Delegate existing in changedHandlers.GetInvocationList()) {
                if (existing.Target == handler.Target) {
                    return;
                }
            }
        }
        AddHandler(handler);
    }

    public void UnsubscribeChanged(ResultHandler handler) {
        RemoveHandler(handler);
    }

    protected void RaiseChanged(NodeChangedEventArgs args) {
        if (changedHandlers != null) {
            changedHandlers.Invoke(this, args);
        }
    }

    public virtual bool HasChangeHandlers() {
        return (null != changedHandlers);
    }

    /// <summary>
    /// A selected node is not cleared: the call only sets resetPending and returns. Otherwise the
    /// lock on this is taken first and recordsLock inside it; AddRecord uses recordsLock too, so no
    /// item can be added while the list is being dropped.
    /// </summary>
    public virtual void Reset() {
        if (IsSelected()) {
            resetPending = true;
            return;
        }

        lock (this) {
            LocalSize = 0L;
            ChildSize = 0L;
            ItemCount = 0L;
            SetLastUpdated(default(DateTime?));
            SetRefreshed(false);
            Completed = false;
            SetBusy(false);
            if (Children != null) {
                Children.Clear();
                Children = null;
            }

            lock (recordsLock) {
                if (Records != null) {
                    Records.Clear();
                    Records = null;
                }
            }
        }
    }

    public void AddRecord(StorageItem item) {
        lock (recordsLock) {
            AccumulateSize(item);
            ItemCount++;
            GetRecords().Add(item);
        }
    }

    /// <summary>
    /// A TrackedItem that is not the latest version counts toward ChildSize, and every other item
    /// counts toward LocalSize. Example: a latest version of 10 bytes and an older one of 4 bytes
    /// give LocalSize 10, ChildSize 4 and a total of 14. AddRecord calls this under recordsLock.
    /// </summary>
    protected void AccumulateSize(StorageItem item) {
        var external = item is TrackedItem && !((TrackedItem)item).IsLocal();
        if (external) {
            ChildSize += item.GetSize();
            return;
        }
        LocalSize += item.GetSize();
    }

    public void AddChild(StorageNode child) {
        // A null child, or one without a path, is ignored; if the path is already present, the
        // first child added is kept.
        if (child == null || string.IsNullOrEmpty(child.GetPath())) {
            return;
        }

        if (!GetChildren().ContainsKey(child.GetPath())) {
            GetChildren().Add(child.GetPath(), child);
        }
    }

    protected virtual StorageNode CreateParent() {
        return null;
    }

    public virtual StorageNode[] QueryChildren(NodeFilter filter, CancelToken token) {
        return new StorageNode[0];
    }

    public virtual StorageNode[] GetAllChildren() {
        return new StorageNode[0];
    }

    /// <summary>
    /// Returns each key followed by a line break, or an empty string for a null map.
    /// </summary>
    protected static string KeysToText(Dictionary<string, StorageNode> nodes) {
        StringBuilder builder = new StringBuilder();
        if (nodes == null) {
            return string.Empty;
        }
        foreach (string key in nodes.Keys) {
            builder.Append(key);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// The foreach casts each element to string, so the sequence must hold only strings.
    /// </summary>
    protected static string LinesToText(IEnumerable lines) {
        StringBuilder builder = new StringBuilder();
        foreach (string line in lines) {
            builder.Append(line);
            builder.AppendLine();
        }
        return builder.ToString();
    }

}

/// <summary>
/// What a storage node stands for: the account's root, a container (bucket), a folder, a container
/// shared by another account, or the files of a folder.
/// </summary>
public enum NodeState {
    Root,
    Container,
    Folder,
    SharedContainer,
    Files
}

/// <summary>
/// The listing entries a node counts are 003's ObjectEntry (StorageItem here); a TrackedItem is
/// 003's ObjectVersion, whose latest version is the node's own (local) item and whose older
/// versions are counted as ChildSize.
/// </summary>
internal static class TrackedItems {
    public static bool IsLocal(this TrackedItem item) {
        return item.IsLatest;
    }
}
