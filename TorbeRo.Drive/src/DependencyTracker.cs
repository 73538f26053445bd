/*
 * Orders work items that touch overlapping drive paths: each registered item is checked against
 * every item registered earlier and still in work, and a conflicting pair makes the later item
 * wait for the earlier one. Register records each pair in a forward map (whom this item waits for)
 * and a reverse map (who waits on this item), and gives the item a ManualResetEvent entry. When
 * the item raises the event subscribed in Register, OnShareFinishesWork blocks that thread until
 * every earlier item it depends on has been passed to Unregister, which sets that item's event. An
 * entry is disposed by whichever side is last to need it. Both locks are always taken in the same
 * order, _syncCollection before _syncwait.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using App.Text;

class DependencyTracker {
    /// <summary>
    /// Forward map from an item id to the ids of earlier items it must wait for; an entry is
    /// removed after the item's wait completes, or at once if its list is empty.
    /// </summary>
    Dictionary<ItemProperties, List<ItemProperties>> _sharesWaitingList = new Dictionary<ItemProperties, List<ItemProperties>>();
    /// <summary>
    /// Reverse map from an item id to the ids of later items waiting on it; the item's event entry
    /// is disposed only when this list empties.
    /// </summary>
    Dictionary<ItemProperties, List<ItemProperties>> _reverseMapping = new Dictionary<ItemProperties, List<ItemProperties>>();
    /// <summary>
    /// Guards the two maps; it is only ever taken while _syncCollection is already held.
    /// </summary>
    object _syncwait = new Object();

    /// <summary>
    /// Items registered and not yet unregistered, sorted by id, so Register can stop scanning at
    /// the first id that is not below the new one.
    /// </summary>
    SortedList<ItemProperties, IDriveItem> _sharesInWork = new SortedList<ItemProperties, IDriveItem>();
    object _syncCollection = new Object();
    /// <summary>
    /// One event entry per item id; an entry outlives its item's Unregister while later items still
    /// wait on it.
    /// </summary>
    EntryCollection _waitHandles = new EntryCollection();

    IItemProcessor _processor;

    /// <summary>
    /// A null processor is rejected with ArgumentNullException.
    /// </summary>
    public DependencyTracker(IItemProcessor m) {
        if (m == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString81());
        }

        _processor = m;
    }

    /// <summary>
    /// Adds the item's unsignaled event entry, links it to every earlier in-work item that
    /// ShouldWait reports as conflicting, then records it as in work and subscribes
    /// OnShareFinishesWork. Registering an id that is already present throws from the keyed
    /// collection before anything else changes. Example: with ids 3, 7 and 12 in work, a new id 9
    /// is compared against 3 and 7, and the scan stops at 12.
    /// </summary>
    public void Register(IDriveItem share) {

        lock (_syncCollection) {
            _waitHandles.Add(new DependencyEntry(share));

            foreach (var inwork in _sharesInWork.Values) {
                // Because the list is sorted, this acts as a stop condition: items with a greater
                // or equal id are never waited for. Waits therefore always point from a later item
                // to an earlier one and cannot form a cycle.
                if (!(inwork.Properties() < share.Properties())) {
                    break;
                }

                // aask, should we wait?
                if (ShouldWait(share, inwork)) {
                    var log = Resources.StringTable.GetString114();

                    Logger.Debug(log, share.Title(), share.Properties(), inwork.Title(), inwork.Properties());
                    AddShareToWaitList(share, inwork);
                }

            }

            // Added only after the scan, so the item is never compared against itself.
            _sharesInWork.Add(share.Properties(), share);
            // Subscribed through the EventHandler<EventArgs> overload; the blocking wait runs on
            // whatever thread raises that event.
            share.AddRefreshed(new EventHandler<EventArgs>(OnShareFinishesWork));
        }
    }

    /// <summary>
    /// Records that from waits for to, in both directions, creating each list on first use.
    /// </summary>
    void AddShareToWaitList(IDriveItem from, IDriveItem to) {

        lock (_syncwait) {
            if (!_sharesWaitingList.ContainsKey(from.Properties())) {
                _sharesWaitingList[from.Properties()] = new List<ItemProperties>();
            }

            _sharesWaitingList[from.Properties()].Add(to.Properties());

            if (!_reverseMapping.ContainsKey(to.Properties())) {
                _reverseMapping[to.Properties()] = new List<ItemProperties>();
            }

            _reverseMapping[to.Properties()].Add(from.Properties());
        }
    }

    /// <summary>
    /// Task have been finished/failed abnormally 
    /// Block all wait handles and delete them from list of waitings
    /// </summary>
    void OnShareFinishesWork(object sender, EventArgs arg) {
        // The sender must be an IDriveItem; the cast throws otherwise.
        var share = (IDriveItem) sender;

        var waits = new List<WaitHandle>();

        // The handles are collected under the locks, but the wait itself happens after the locks
        // are released.
        lock (_syncCollection) {
            lock (_syncwait) {
                if (_sharesWaitingList.ContainsKey(share.Properties())) {
                    // An empty list means there is nothing to wait for, so it is dropped here; a
                    // non-empty list is kept until the cleanup after the wait.
                    if (_sharesWaitingList[share.Properties()].Count > 0) {
                        foreach (var s in _sharesWaitingList[share.Properties()]) {
                            // Each awaited earlier item still has its entry, because its reverse
                            // list holds this item until the cleanup below.
                            waits.Add(_waitHandles[s].signal);
                        }
                    }
                    else {
                        _sharesWaitingList.Remove(share.Properties());
                    }
                }
            }
        }

        // With nothing to wait for, the method returns without touching the maps again.
        if (waits.Count == 0) {
            return;
        }

        Logger.Debug(Resources.StringTable.GetString115(), share.Properties(), waits.Count);

        // Blocking outside both locks lets Unregister for the awaited items acquire them and Set
        // their events; holding a lock here would stall those calls. Because the events are
        // manual-reset, an event that was already set lets the wait pass at once.
        MultiWaitHandle.WaitAll(waits, -1);

        // Cleanup removes this item from each awaited item's reverse list and disposes that item's
        // entry once no other waiter remains.
        lock (_syncCollection) {
            lock (_syncwait) {
                foreach (var to in _sharesWaitingList[share.Properties()]) {
                    _reverseMapping[to].Remove(share.Properties());
                    // Example: if items 9 and 11 both wait on 3, the first to finish leaves 3's
                    // reverse list with one entry, and the second empties it and disposes 3's
                    // handle.
                    if (_reverseMapping[to].Count == 0) {
                        var wait = _waitHandles[to];
                        _waitHandles.Remove(to);
                        wait.Dispose();
                    }
                }
                _sharesWaitingList.Remove(share.Properties());
            }
        }
    }

    /// <summary>
    /// Removes the item from the in-work list and sets its event to release every waiter. The entry
    /// is disposed here only if nobody waits on it; otherwise the last waiter's cleanup in
    /// OnShareFinishesWork disposes it. The Contains checks mean that a repeated call, or a call
    /// for an item never registered, leaves the entries alone.
    /// </summary>
    public void Unregister(IDriveItem share) {

        lock (_syncCollection) {
            _sharesInWork.Remove(share.Properties());

            lock (_syncwait) {
                if (_waitHandles.Contains(share.Properties())) {
                    _waitHandles[share.Properties()].signal.Set();
                }

                // A missing reverse list and an empty one both mean there are no waiters; an empty
                // list is removed as well.
                if (!_reverseMapping.ContainsKey(share.Properties()) || _reverseMapping[share.Properties()].Count == 0) {
                    _reverseMapping.Remove(share.Properties());

                    if (_waitHandles.Contains(share.Properties())) {
                        var wait = _waitHandles[share.Properties()];
                        _waitHandles.Remove(share.Properties());
                        wait.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// decides whether share has to wait for inwork that was registered before it
    /// </summary>
    bool ShouldWait(IDriveItem share, IDriveItem inwork) {
        // Decision table keyed first on the later item's type and then on the earlier item's type.
        // The first matching is-check wins, so an object implementing several of these types is
        // judged by the earliest branch listed. Any combination that matches no branch returns
        // false, which means no wait.
        string sharePath = share.ItemPath();
        string inworkPath = inwork.ItemPath();

        if (share is IItemChangeNotifier) {
            if (inwork is FolderItem) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is FileItem || inwork is IDeleteRequest) {
                return PathUtil.IsNested(sharePath, inworkPath);
            }
            if (inwork is INamedItem) {
                return PathUtil.IsNested(sharePath, inworkPath) || PathUtil.IsNested(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                // Relate yields a SyncMode for the pair of locations, and In tests it against the
                // listed modes; here any of the five modes means the item waits.
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            return inwork is IUploadOperation && PathUtil.IsNested(sharePath, inworkPath);
        }

        if (share is FolderItem) {
            if (inwork is FolderItem) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            if (inwork is FileItem) {
                return Relate(sharePath, inworkPath) == SyncMode.Off;
            }
            if (inwork is IDeleteRequest) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            if (inwork is ITransferEvents) {
                return false;
            }
            if (inwork is INamedItem) {
                return PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous)
                    || In(Relate(sharePath, ((IDriveNotifier) inwork).Letter()), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            return inwork is IUploadOperation && PathUtil.IsSame(sharePath, inworkPath);
        }

        if (share is FileItem) {
            if (inwork is IDownloadOperation) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is INamedItem) {
                return PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous)
                    || In(Relate(sharePath, ((IDriveNotifier) inwork).Letter()), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            return inwork is IUploadOperation && PathUtil.IsSame(sharePath, inworkPath);
        }

        if (share is IDeleteRequest) {
            if (inwork is FolderItem) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is FileItem || inwork is IDeleteRequest || inwork is IDownloadOperation) {
                return PathUtil.IsNested(sharePath, inworkPath);
            }
            if (inwork is INamedItem) {
                return PathUtil.IsNested(sharePath, inworkPath) || PathUtil.IsNested(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                // A delete request compares its path against the notifier's path using only two
                // modes, but against the notifier's letter using all five.
                return In(Relate(sharePath, inworkPath), SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(sharePath, ((IDriveNotifier) inwork).Letter()), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            return false;
        }

        if (share is ITransferEvents) {
            if (inwork is FolderItem) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is IDriveNotifier) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            return false;
        }

        if (share is IDownloadOperation) {
            if (inwork is INamedItem) {
                return PathUtil.IsSame(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                return PathUtil.IsWithin(sharePath, ((IDriveNotifier) inwork).Letter());
            }
            return inwork is IUploadOperation && PathUtil.IsSame(sharePath, inworkPath);
        }

        if (share is INamedItem) {
            // A named item carries a second location, its letter, which the checks below use
            // alongside or instead of its path.
            string shareLetter = ((INamedItem) share).Letter();

            if (inwork is FolderItem) {
                return PathUtil.IsWithin(shareLetter, inworkPath);
            }
            if (inwork is FileItem) {
                return PathUtil.IsSame(shareLetter, inworkPath);
            }
            if (inwork is IDeleteRequest) {
                return In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            if (inwork is IDownloadOperation) {
                return PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(shareLetter, inworkPath);
            }
            if (inwork is INamedItem) {
                string inworkLetter = ((INamedItem) inwork).Letter();
                return PathUtil.IsSame(sharePath, inworkLetter)
                    || PathUtil.IsSame(shareLetter, inworkPath)
                    || PathUtil.IsSame(shareLetter, inworkLetter);
            }
            if (inwork is IDriveNotifier) {
                string inworkLetter = ((IDriveNotifier) inwork).Letter();
                return In(Relate(sharePath, inworkLetter), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous)
                    || In(Relate(((IDriveNotifier) share).Letter(), inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous)
                    || In(Relate(((IDriveNotifier) share).Letter(), inworkLetter), SyncMode.Scheduled, SyncMode.Continuous);
            }
            return inwork is IUploadOperation && (PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(shareLetter, inworkPath));
        }

        if (share is IDriveNotifier) {
            // A notifier's letter is likewise checked alongside its path against the earlier
            // item's path and letter.
            string shareLetter = ((IDriveNotifier) share).Letter();

            if (inwork is FolderItem) {
                return PathUtil.IsSame(sharePath, inworkPath) || Relate(shareLetter, inworkPath) == SyncMode.Scheduled;
            }
            if (inwork is FileItem) {
                return PathUtil.IsNested(sharePath, inworkPath)
                    || In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            if (inwork is IDeleteRequest) {
                return PathUtil.IsNested(sharePath, inworkPath)
                    || In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            if (inwork is ITransferEvents) {
                return false;
            }
            if (inwork is IDownloadOperation) {
                return PathUtil.IsSame(sharePath, inworkPath)
                    || In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            if (inwork is INamedItem) {
                string inworkLetter = ((INamedItem) inwork).Letter();
                return In(Relate(sharePath, inworkPath), SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(sharePath, inworkLetter), SyncMode.Off, SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(shareLetter, inworkLetter), SyncMode.OnDemand, SyncMode.Mirrored);
            }
            if (inwork is IDriveNotifier) {
                string inworkLetter = ((IDriveNotifier) inwork).Letter();
                return In(Relate(sharePath, inworkPath), SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(sharePath, inworkLetter), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(shareLetter, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored)
                    || In(Relate(shareLetter, inworkLetter), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous, SyncMode.OnDemand, SyncMode.Mirrored);
            }
            // Upload operations and status events conflict when either the notifier's path or its
            // letter is nested with the earlier item's path.
            if (inwork is IUploadOperation || inwork is IStatusEvents) {
                return PathUtil.IsNested(sharePath, inworkPath) || PathUtil.IsNested(shareLetter, inworkPath);
            }
            return false;
        }

        if (share is IUploadOperation) {
            if (inwork is FolderItem) {
                return Relate(sharePath, inworkPath) == SyncMode.Scheduled;
            }
            if (inwork is FileItem) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is IDeleteRequest) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled);
            }
            if (inwork is IDownloadOperation) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is INamedItem) {
                return PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous)
                    || In(Relate(sharePath, ((IDriveNotifier) inwork).Letter()), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            return inwork is IUploadOperation && PathUtil.IsSame(sharePath, inworkPath);
        }

        if (share is IStatusEvents) {
            if (inwork is FolderItem || inwork is FileItem || inwork is IDeleteRequest || inwork is IUploadOperation) {
                return PathUtil.IsSame(sharePath, inworkPath);
            }
            if (inwork is INamedItem) {
                return PathUtil.IsSame(sharePath, inworkPath) || PathUtil.IsSame(sharePath, ((INamedItem) inwork).Letter());
            }
            if (inwork is IDriveNotifier) {
                return In(Relate(sharePath, inworkPath), SyncMode.Off, SyncMode.Scheduled, SyncMode.Continuous);
            }
            return false;
        }

        // Any other item type never waits.
        return false;
    }

    /// <summary>
    /// Paths are compared case-insensitively with ordinal rules.
    /// </summary>
    static SyncMode Relate(string first, string second) {
        return PathUtil.Relate(first, second, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns true when mode appears among modes; for example, In(SyncMode.Scheduled,
    /// SyncMode.Off, SyncMode.Scheduled) finds it at index 1. An empty list gives false.
    /// </summary>
    static bool In(SyncMode mode, params SyncMode[] modes) {
        return Array.IndexOf(modes, mode) >= 0;
    }

    /// <summary>
    /// Per-item event that waiting items block on; it starts unsignaled, and Dispose closes its
    /// handle.
    /// </summary>
    private class DependencyEntry : IDisposable {
        public ItemProperties id;
        public ManualResetEvent signal;

        public DependencyEntry(IDriveItem item) {
            if (item == null) {
                throw new ArgumentNullException(Resources.StringTable.GetString116());
            }

            id = item.Properties();
            signal = new ManualResetEvent(false);
        }

        public void Dispose() {
            signal.Close();
        }
    }

    /// <summary>
    /// Keyed by each entry's id, so entries are looked up, tested and removed by ItemProperties.
    /// </summary>
    private class EntryCollection : KeyedCollection<ItemProperties, DependencyEntry> {
        protected override ItemProperties GetKeyForItem(DependencyEntry item) {
            return item.id;
        }
    }
}
