/*
 * Singleton registry, keyed by QueueItem, of the transfers reported to remote clients. Subscribe
 * hooks JobQueue so that each new queue entry gets handlers for its state, cancel, position and
 * removal events, and its items are wrapped in OperationInfoTracker objects. Only Glacier and
 * Azure upload and download operations are stored. Later notices refresh or add trackers, and
 * queue-level notices drop all of a queue's items. A Fail or Success status schedules the
 * tracker's removal 30 seconds later through its completed event. Adds, removals and lookups on
 * the collection take _syncObject, because the handlers and GetOperations can run on different
 * threads.
 */
using System.Collections.Generic;

internal class OperationTracker
{
    readonly object _syncObject = new object();
    readonly OperationCollection _operationList = new OperationCollection();
    /// <summary>
    /// Operation types kept in _operationList. Trackers for other types, the S3 ones and Unknown,
    /// are still built and returned by AddOperation but never stored.
    /// </summary>
    List<TorbeRo.Drive.Remote.OperationType> m_commandList = new List<TorbeRo.Drive.Remote.OperationType>(new[]
        {
            TorbeRo.Drive.Remote.OperationType.GlacierUpload,
            TorbeRo.Drive.Remote.OperationType.AZDownload,
            TorbeRo.Drive.Remote.OperationType.AZUpload,
            TorbeRo.Drive.Remote.OperationType.GlacierDownload
        });

    /// <summary>
    /// Keys each tracker by the QueueItem it wraps, so lookups and Remove(QueueItem) work by item.
    /// KeyedCollection throws ArgumentException when a second tracker with the same item is added.
    /// </summary>
    class OperationCollection : System.Collections.ObjectModel.KeyedCollection<QueueItem, OperationInfoTracker>
    {
        protected override QueueItem GetKeyForItem(OperationInfoTracker item)
        {
            return item.GetQueueItem();
        }
    }

    private static OperationTracker instance;
    /// <summary>
    /// Created on first access and kept for the rest of the process.
    /// </summary>
    public static OperationTracker Instance
    {
        get { return instance ?? (instance = new OperationTracker()); }
    }

    /// <summary>
    /// Copies the current OperationInfo references under the lock, so callers can enumerate the
    /// result while the handlers keep changing the collection.
    /// </summary>
    public List<TorbeRo.Drive.Remote.OperationInfo> GetOperations()
    {
        var list = new List<TorbeRo.Drive.Remote.OperationInfo>();
        lock (_syncObject)
        {
            foreach (var operation in _operationList)
            {
                list.Add(operation.GetInfo());
            }
        }
        return list;
    }

    public void Subscribe()
    {
        JobQueue.GetInstance().AddEntryAdded(new ItemEventHandler(OnQueueCreated));
    }

    /// <summary>
    /// Logs a warning and returns null for a null item. The tracker is returned even when its type
    /// is not stored, so callers can still call UpdateInfo or AddCompleted on it.
    /// </summary>
    OperationInfoTracker AddOperation(QueueItem queueItem)
    {
        if (queueItem == null)
        {
            Log.LogWarn((object)Messages.A());
            return null;
        }

        var operation = new OperationInfoTracker();
        operation.SetQueueItem(queueItem);

        if (m_commandList.Contains(operation.GetInfo().CommandType))
        {
            lock (_syncObject)
            {
                _operationList.Add(operation);
            }
        }

        Log.LogDebug((object)(Messages.a() + _operationList.Count));

        return operation;
    }

    /// <summary>
    /// Removes by key. Items that were never stored, such as untracked types, are passed over,
    /// because KeyedCollection.Remove returns false for a missing key.
    /// </summary>
    void RemoveOperations(List<QueueItem> items)
    {
        lock (_syncObject)
        {
            foreach (var item in items)
            {
                _operationList.Remove(item);
            }
        }

        Log.LogDebug((object)(Messages.B() + _operationList.Count));
    }

    /// <summary>
    /// Attaches four handlers to the new entry, then registers the items it already holds.
    /// </summary>
    void OnQueueCreated(object sender, QueueEntryEventArgs e)
    {
        e.GetEntry().AddStateChangedHandler(new System.EventHandler<StateChangedEventArgs>(OnQueueCleared));
        e.GetEntry().AddCancelRequestedHandler(new System.EventHandler(OnQueueReset));
        e.GetEntry().AddItemPositionChangedHandler(new ErrorHandler(OnQueueItemStatusChanged));
        e.GetEntry().AddItemRemovedHandler(new ErrorHandler(OnQueueItemProgress));

        foreach (var command in e.GetEntry().Items)
        {
            AddOperation(command);
        }
    }

    /// <summary>
    /// Any state change of a queue drops all of its items from the list. A sender that is not a
    /// CommandQueueManager is ignored.
    /// </summary>
    void OnQueueCleared(object sender, StateChangedEventArgs e)
    {
        var queue = sender as CommandQueueManager;
        if (queue == null) return;
        RemoveOperations(queue.Items);
    }

    /// <summary>
    /// A cancel request on a queue likewise removes every one of its items.
    /// </summary>
    void OnQueueReset(object sender, System.EventArgs e)
    {
        var queue = sender as CommandQueueManager;
        if (queue == null) return;
        RemoveOperations(queue.Items);
    }

    /// <summary>
    /// Looks up the batch's tracker under the lock; it adds one if none exists and otherwise
    /// refreshes it. On Fail or Success it subscribes OnOperationCompleted and starts the 30-second
    /// timeout, so a finished transfer stays listed until the timer fires. Exceptions are logged
    /// here and do not propagate into the queue that raised the event.
    /// </summary>
    void OnQueueItemStatusChanged(object sender, BatchEventArgs e)
    {
        try
        {
            if (e == null) return;
            if (e.GetBatch() == null) return;
            OperationInfoTracker operation = null;
            lock (_syncObject)
            {
                if (_operationList.Contains(e.GetBatch()))
                    operation = _operationList[e.GetBatch()];
            }
            if (operation == null)
                operation = AddOperation(e.GetBatch());
            else
                operation.UpdateInfo();

            if (e.GetBatch().Status == TorbeRo.Client.Command.CommandQueue.QueueItemStatus.Fail
                || e.GetBatch().Status == TorbeRo.Client.Command.CommandQueue.QueueItemStatus.Success)
            {
                operation.AddCompleted(OnOperationCompleted);
                operation.StartTimeout();
                Log.LogDebug(Messages.b(), e.GetBatch().Status, e.GetBatch().Percent);
            }
        }
        catch(System.Exception ex)
        {
            Log.LogError((object)Messages.C(), ex);
        }
    }

    /// <summary>
    /// The cast selects Collection&lt;T&gt;.Remove(item), which removes this exact tracker instead
    /// of looking it up by QueueItem key. It runs on the timer's thread, hence the lock.
    /// </summary>
    void OnOperationCompleted(object operation, System.EventArgs e)
    {
        lock (_syncObject)
        {
            ((System.Collections.ObjectModel.Collection<OperationInfoTracker>)_operationList).Remove((OperationInfoTracker)operation);
        }
        Log.LogDebug((object)(Messages.c() + _operationList.Count));
    }

    /// <summary>
    /// Does the same lookup-or-add as OnQueueItemStatusChanged but without the completion check, so
    /// it never schedules removal.
    /// </summary>
    void OnQueueItemProgress(object sender, BatchEventArgs e)
    {
        try
        {
            if (e == null) return;
            OperationInfoTracker operation = null;
            lock (_syncObject)
            {
                if (_operationList.Contains(e.GetBatch()))
                    operation = _operationList[e.GetBatch()];
            }
            if (operation == null)
                AddOperation(e.GetBatch());
            else
                operation.UpdateInfo();
        }
        catch(System.Exception ex)
        {
            Log.LogError((object)Messages.D(), ex);
        }
    }
}
