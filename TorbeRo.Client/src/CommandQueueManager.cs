/*
 * Runs queued command items in groups on one background worker and tracks byte totals, a progress
 * percentage and when the run is finished. Enqueue registers each item: it subscribes to the
 * item's events, waits for room in the collection and adds the item's bytes to the total. The item
 * is then either started on its scheduled worker or placed in a group keyed by BuildKey, and Wake
 * signals the worker loop. That loop takes one group at a time and passes each item through
 * RunItem. Status changes come back through OnItemStatusChanged and the idle, interrupt and finish
 * handlers, which update the collection, requeue single items and raise the public events. The
 * collection object is also the lock for byte totals and the stop flag, while the group list and
 * the task list each have their own lock.
 */
using TorbeRo.Base;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using Resources2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

public class CommandQueueManager
{
    /// <summary>
    /// Holds every registered item until RunItem or a cancellation removes it; its monitor also
    /// guards the byte totals, progress and the stop and enable flags.
    /// </summary>
    private readonly QueueItemCollection _queue;
    private int _progress;
    /// <summary>
    /// Processed-file count at the last file-based refresh; OnItemStatusChanged compares the
    /// difference against RefreshFileCount and moves this baseline forward when it fires.
    /// </summary>
    private int _current_file_number;
    /// <summary>
    /// Sum of the commands' TotalBytes, counting only non-negative values; cancelled and removed
    /// items subtract their own amount again.
    /// </summary>
    private long _total_bytes;
    /// <summary>
    /// Shared by all instances and incremented atomically in the constructor, so each manager gets
    /// a distinct Revision starting at 1.
    /// </summary>
    private static int _id_counter = 0;
    private int _processed_file_number;
    /// <summary>
    /// Bytes counted since the last byte-based refresh; reset to zero when RefreshByteCount is
    /// reached.
    /// </summary>
    private long _processed_file_bytes;
    private bool _is_new_command;
    /// <summary>
    /// Starts as Awaiting in the constructor, and Wake moves it to Running the first time it is
    /// called.
    /// </summary>
    private QueueItemStatus _is_busy_state;
    /// <summary>
    /// Only Cancel sets this and nothing clears it, so after a cancel RegisterItem and RunItem
    /// return at once for the rest of this instance's life.
    /// </summary>
    private bool _session_stopped;// flag that qp is stopped.
    /// <summary>
    /// Set by RequestStop; then the last RunItem to finish triggers CheckCompletion, and while
    /// AcceptsWork is false RegisterItem throws and OnFinished disposes the manager.
    /// </summary>
    private bool _stop_queue_processor;
    /// <summary>
    /// Set by Pause and cleared by Resume; while set, RegisterItem pauses each new item before
    /// queuing it.
    /// </summary>
    private bool _is_paused;
    private bool _is_cancel_asked;
    private bool _is_closed;
    /// <summary>
    /// Auto-reset, so several Set calls made before the worker waits collapse into one wake-up; the
    /// worker therefore drains every available group on each pass.
    /// </summary>
    private AutoResetEvent _autoResetEvent;
    private readonly BackgroundWorker _backgroundWorker;
    /// <summary>
    /// Task list guarded by _signalLock; GetNextTask only looks at its head and never removes it.
    /// </summary>
    private readonly List<IQueueCommand> _queue_major_commands;
    private object _closeLock = new object();
    private int _id;
    /// <summary>
    /// Number of RunItem calls in progress, counting the ones that return early; the finally block
    /// in RunItem decrements it.
    /// </summary>
    private int _running_commands;
    /// <summary>
    /// Computed by UpdateProgress: bytes of successful items plus the Bytes of every item not yet
    /// Success or Fail.
    /// </summary>
    private long _processed_bytes;
    /// <summary>
    /// Sum of Bytes of items that RunItem saw end in Success.
    /// </summary>
    private long _processed_total_bytes;
    private bool _accepts_work;

    private event CompletionHandler _process_command_progress;
    private event EventHandler<StateChangedEventArgs> _stop;
    private event StateHandler _remove;
    private event ProgressHandler _item_complete;
    private event ErrorHandler _item_status_changed;
    private event ErrorHandler _error_item_accured;
    private event EventHandler _queue_complete_single;
    private event EventHandler<ItemStatusEventArgs> _major_command_complete_sigle;
    private event EventHandler _queue_complete;
    private event EventHandler _queue_complete_with_fail;

    /// <summary>
    /// Distinct per instance and written to the log when TakeNextGroup picks a group.
    /// </summary>
    public int Revision
    {
        get { return _id; }
        private set { _id = value; }
    }

    /// <summary>
    /// Backed by _is_new_command, separate from Pause and _is_paused; when true, RegisterItem
    /// queues items without waiting for room in the collection.
    /// </summary>
    public bool Paused
    {
        get { return _is_new_command; }
        set { _is_new_command = value; }
    }

    /// <summary>
    /// Each Add/Remove pair subscribes to one private event whose field name differs from the
    /// pair's name; for example this pair feeds _process_command_progress, which OnEmptied raises.
    /// </summary>
    public void AddEmptiedHandler(CompletionHandler handler)
    {
        this._process_command_progress += handler;
    }
    public void RemoveEmptiedHandler(CompletionHandler handler)
    {
        this._process_command_progress -= handler;
    }
    public void AddStateChangedHandler(EventHandler<StateChangedEventArgs> handler)
    {
        this._stop += handler;
    }
    public void RemoveStateChangedHandler(EventHandler<StateChangedEventArgs> handler)
    {
        this._stop -= handler;
    }
    public void AddItemsChangedHandler(StateHandler handler)
    {
        this._remove += handler;
    }
    public void RemoveItemsChangedHandler(StateHandler handler)
    {
        this._remove -= handler;
    }
    public void AddOwnerChangedHandler(ProgressHandler handler)
    {
        this._item_complete += handler;
    }
    public void RemoveOwnerChangedHandler(ProgressHandler handler)
    {
        this._item_complete -= handler;
    }
    public void AddItemPositionChangedHandler(ErrorHandler handler)
    {
        this._item_status_changed += handler;
    }
    public void RemoveItemPositionChangedHandler(ErrorHandler handler)
    {
        this._item_status_changed -= handler;
    }
    public void AddItemRemovedHandler(ErrorHandler handler)
    {
        this._error_item_accured += handler;
    }
    public void RemoveItemRemovedHandler(ErrorHandler handler)
    {
        this._error_item_accured -= handler;
    }
    public void AddCancelRequestedHandler(EventHandler handler)
    {
        this._queue_complete_single += handler;
    }
    public void RemoveCancelRequestedHandler(EventHandler handler)
    {
        this._queue_complete_single -= handler;
    }
    public void AddItemCompletedHandler(EventHandler<ItemStatusEventArgs> handler)
    {
        this._major_command_complete_sigle += handler;
    }
    public void RemoveItemCompletedHandler(EventHandler<ItemStatusEventArgs> handler)
    {
        this._major_command_complete_sigle -= handler;
    }
    public void AddIdleHandler(EventHandler handler)
    {
        this._queue_complete += handler;
    }
    public void RemoveIdleHandler(EventHandler handler)
    {
        this._queue_complete -= handler;
    }
    public void AddUpdatedHandler(EventHandler handler)
    {
        this._queue_complete_with_fail += handler;
    }
    public void RemoveUpdatedHandler(EventHandler handler)
    {
        this._queue_complete_with_fail -= handler;
    }

    /// <summary>
    /// Used by PauseItems and ResumeItems, which call these for every item while holding the list's
    /// lock.
    /// </summary>
    private static void PauseItem(QueueItem item)
    {
        item.Pause();
    }
    private static void ResumeItem(QueueItem item)
    {
        item.Resume();
    }

    /// <summary>
    /// Raised by CheckCompletion when no items are running, awaiting, paused or running idly and no
    /// RunItem call is in progress.
    /// </summary>
    protected void OnIdle(EventArgs e)
    {
        if (_queue_complete != null)
        {
            _queue_complete(this, e);
        }
    }
    /// <summary>
    /// Raised by Cancel before the items are cancelled, so handlers still see the full collection.
    /// </summary>
    protected void OnCancelRequested()
    {
        if (_queue_complete_single != null)
        {
            _queue_complete_single(this, new EventArgs());
        }
    }
    protected void OnItemsChanged(ItemEventArgs e)
    {
        if (_remove != null)
        {
            _remove(this, e);
        }
    }
    /// <summary>
    /// Enqueue and OnEmptied raise this with null arguments, so handlers must accept null.
    /// </summary>
    protected void OnItemPositionChanged(BatchEventArgs e)
    {
        if (this._item_status_changed != null)
        {
            this._item_status_changed(this, e);
        }
    }

    /// <summary>
    /// Raised by OnItemStarted and by OnItemStatusChanged on every status change, not only when an
    /// item leaves the collection.
    /// </summary>
    protected void OnItemRemoved(BatchEventArgs e)
    {
        if (this._error_item_accured != null)
        {
            this._error_item_accured(this, e);
        }
    }

    protected void OnUpdated(EventArgs e)
    {
        if (this._queue_complete_with_fail != null)
        {
            this._queue_complete_with_fail(this, e);
        }
    }
    #region private methods
    /// <summary>
    /// Called directly by RegisterItem and also subscribed to each item's Started event; it reports
    /// index 0 because the item's position is not looked up, and the progress update here is
    /// throttled.
    /// </summary>
    private void OnItemStarted(object sender, EventArgs e)
    {
        int item_id;
        var item = (QueueItem)sender;
        item_id = default(int);
        this.UpdateProgress(false);
        this.OnItemRemoved(new BatchEventArgs(item, item_id));
    }

    /// <summary>
    /// Central handler for item status changes: it syncs the collection's status bookkeeping and
    /// refreshes progress, fires refresh events for successes, removes cancelled items and finishes
    /// with the completion checks in OnEmptied.
    /// </summary>
    private void OnItemStatusChanged(object sender, StatusChangedEventArgs e)
    {
        int num;
        QueueItem queue_item = (QueueItem)sender;
        QueueItemStatus queueItemStatus;
        bool flag;
        long num1;
        ICloudObject item;
        long num2;
        BatchEventArgs batchArgs;

        // The index lookup, the collection's status update and the status read happen under one
        // lock, and the events below are raised after it is released.
        lock (this._queue)
        {
            num = _queue.IndexOf(queue_item);
            if (num != -1)
            {
                _queue.ChangeStatus(e.GetOldStatus(), e.GetNewStatus(), queue_item);
            }
            queueItemStatus = queue_item.Status;
        }
        this.UpdateProgress(false);
        this.OnItemRemoved(new BatchEventArgs(queue_item, num));
        if (QueueItemStatus.Success == queueItemStatus)
        {
            flag = false;
            // File-based refresh: with RefreshFileCount 10, the event fires once at least ten
            // files are processed past the last baseline, and the baseline then moves up to the
            // current count.
            if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.RefreshAfterFiles && checked(this._processed_file_number - this._current_file_number) >= ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.RefreshFileCount)
            {
                this.OnItemsChanged(new ItemEventArgs(queue_item.Command));
                this._current_file_number = this._processed_file_number;
                flag = true;
            }
            try
            {
                // Byte-based refresh: with RefreshByteCount 1000, 700 bytes already counted and an
                // Offset of 400, the sum 1100 reaches the limit, so the counter resets to 0 and
                // the event fires unless the file rule already fired it.
                num1 = queue_item.Command.Offset();
                if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.RefreshAfterBytes)
                {
                    if (checked(this._processed_file_bytes + num1) >= ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.RefreshByteCount)
                    {
                        this._processed_file_bytes = 0L;
                        if (!flag)
                        {
                            this.OnItemsChanged(new ItemEventArgs(queue_item.Command));
                        }
                    }
                    else
                    {
                        this._processed_file_bytes = checked(this._processed_file_bytes + num1);
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure in Offset or in reading the options is only logged, and the finish,
                // position and emptied notifications below still run.
                Logger.b((object)StringTable.GetString127(), exception);
            }
        }
        else if (QueueItemStatus.Cancelled == queueItemStatus)
        {
            lock (this._queue)
            {
                // The index is looked up again because the collection may have changed since the
                // first lock was released.
                num = this._queue.IndexOf(queue_item);
                if (-1 != num && num < this._queue.Count)
                {
                    item = this._queue[num].Command;
                    num2 = 0L;
                    try
                    {
                        num2 = item.TotalBytes();
                    }
                    catch (Exception exception1)
                    {
                        Logger.b(StringTable.GetString128(), (object)exception1);
                    }
                    // Negative TotalBytes is skipped here just as RegisterItem skips it when
                    // adding, so the total stays balanced.
                    if (num2 >= 0L)
                    {
                        this._total_bytes = checked(this._total_bytes - num2);
                    }
                    this._queue.RemoveAt2(num);
                }
            }
        }
        // Only the three terminal states report a finished command; Paused, Awaiting and the
        // running states do not.
        switch (queueItemStatus)
        {
            case QueueItemStatus.Success:
            case QueueItemStatus.Fail:
            case QueueItemStatus.Cancelled:
            {
                this.OnCommandFinished(queue_item.Command, queueItemStatus);
                break;
            }
        }

        // For a cancelled item this index is its position before removal, and it is -1 when the
        // item was not in the collection.
        batchArgs = new BatchEventArgs(queue_item, num);
        this.OnItemPositionChanged(batchArgs);

        // Runs last so that its empty-collection check sees any removal made above.
        this.OnEmptied(new FlagEventArgs2());
    }

    /// <summary>
    /// Lowers the byte total by the command's non-negative TotalBytes and logs any failure, then
    /// removes the item if it is present; OnEmptied finishes the run if the collection is now
    /// empty.
    /// </summary>
    public void RemoveItem(QueueItem item)
    {
        long totalBytes;

        lock (this._queue)
        {
            try
            {
                totalBytes = item.Command.TotalBytes();
                if (totalBytes >= 0L)
                {
                    this._total_bytes = checked(this._total_bytes - totalBytes);
                }
            }
            catch (Exception exception)
            {
                Logger.b(StringTable.GetString128(), (object)exception);
            }

            if (this._queue.Contains(item))
            {
                this._queue.RemoveItem(item);
            }
        }
        this.OnEmptied(new FlagEventArgs2());
    }

    /// <summary>
    /// Recomputes the progress percentage under the collection lock, at most once every 250 ms
    /// unless force is set, and does nothing while Enabled is false.
    /// </summary>
    private void UpdateProgress(bool force)
    {
        if (!this.Enabled)
        {
            return;
        }
        // Environment.TickCount is an int that wraps to negative values, so a negative difference
        // is treated as elapsed time rather than blocking updates forever.
        long tickCount = checked(Environment.TickCount - this._last_notification_tick);
        if (force || tickCount > 250L || tickCount < 0L)
        {
            this._last_notification_tick = (long)Environment.TickCount;
        }
        else
        {
            return;
        }

        lock (this._queue)
        {
            // Starts from the bytes of successful items, then adds the Bytes of every item that is
            // neither Success nor Fail.
            this._processed_bytes = this.ProcessedBytes;
            if (this._queue.Count > 0)
            {
                using (IEnumerator<QueueItem> enumerator = this._queue.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        QueueItem current = enumerator.Current;
                        if (current.Status == QueueItemStatus.Success || current.Status == QueueItemStatus.Fail)
                        {
                            continue;
                        }
                        this._processed_bytes = checked(this._processed_bytes + current.Bytes);
                    }
                }
            }
            if (this.TotalBytes == 0L)
            {
                this._progress = 0;
            }
            else
            {
                // With 300 processed bytes out of 1200 total this gives 25; values above 100 are
                // capped at 100, and a zero total gives 0 instead of dividing by zero.
                int percent = checked((int)((100L * this._processed_bytes) / this.TotalBytes));
                if (percent <= 100)
                {
                    this._progress = percent;
                }
                else
                {
                    this._progress = 100;
                }
            }
        }
    }

    /// <summary>
    /// The progress event fires on every call, but the finish path runs only when the collection is
    /// empty; it runs inside the collection lock, so handlers execute while that lock is held.
    /// </summary>
    protected void OnEmptied(FlagEventArgs2 e)
    {
        if (this._process_command_progress != null)
        {
            this._process_command_progress(this, e);
        }

        lock (this._queue)
        {
            if (this._queue.Count == 0)
            {
                this.OnItemPositionChanged(null);

                this.OnFinished();
                Logger.A((object)StringTable.GetString129());
            }
        }
    }

    /// <summary>
    /// Carries the command and its terminal status to handlers; OnItemStatusChanged calls it for
    /// Success, Fail and Cancelled.
    /// </summary>
    private void OnCommandFinished(ICloudObject command, QueueItemStatus status)
    {
        if (_major_command_complete_sigle != null)
        {
            _major_command_complete_sigle(this, new ItemStatusEventArgs(command, status));
        }
    }

    /// <summary>
    /// Announces a whole-list change with a null command, then reports stop with the cancel flag,
    /// so handlers can tell a cancelled run from a normal end.
    /// </summary>
    protected void OnFinished()
    {
        this.OnItemsChanged(new ItemEventArgs((ICloudObject)null));

        if (this._stop != null)
        {
            this._stop(this, new StateChangedEventArgs(this._session_stopped));
        }
        // Disposing here stops the worker only when a stop was requested and no more work is
        // accepted.
        if (this._stop_queue_processor && !this.AcceptsWork)
        {
            this.Dispose();
        }
    }
    #endregion

    /// <summary>
    /// Backs Enabled; true by default, so progress is computed unless a caller turns it off.
    /// </summary>
    private bool _start_busy = true;
    private readonly List<QueueItemGroup> _queue_minor_commands = new List<QueueItemGroup>();
    /// <summary>
    /// Set to the creation tick, so an unforced progress update in the first 250 ms is skipped.
    /// </summary>
    private long _last_notification_tick = Environment.TickCount;
    private readonly object _signalLock = new object();

    /// <summary>
    /// The event must exist before RunWorkerAsync because OnDoWork waits on it as soon as the
    /// worker thread starts.
    /// </summary>
    public CommandQueueManager()
    {
        this.Revision = Interlocked.Increment(ref CommandQueueManager._id_counter);
        this._stop_queue_processor = false;
        this._start_busy = true;
        this._queue = new QueueItemCollection();
        this._queue_major_commands = new List<IQueueCommand>();
        this._progress = 0;
        this._is_busy_state = QueueItemStatus.Awaiting;
        _backgroundWorker = new BackgroundWorker();
        _backgroundWorker.WorkerSupportsCancellation = true;
        _backgroundWorker.DoWork += new DoWorkEventHandler(this.OnDoWork);
        _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnWorkerCompleted);
        _autoResetEvent = new AutoResetEvent(false);
        _backgroundWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Logs how the worker loop ended and then closes the wake event that the loop was waiting on.
    /// </summary>
    private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            Logger.C((object)StringTable.GetString130(), e.Error);
        }
        else
        {
            Logger.a((object)StringTable.GetString131());
        }
        _autoResetEvent.Close();
    }

    /// <summary>
    /// Worker loop: it waits for a Wake signal and then runs groups until none are left. On a
    /// timeout it doubles the wait while it is under one day, so the waits go 1, 2, 4, 8, 16, 32
    /// hours and then stay at 24.
    /// </summary>
    private void OnDoWork(object sender, DoWorkEventArgs e)
    {
        Logger.a(StringTable.GetString132(), (object)Thread.CurrentThread.ManagedThreadId);
        BackgroundWorker checking_thread = (BackgroundWorker)sender;
        TimeSpan timeout = TimeSpan.FromHours(1);
        var max_timeout = TimeSpan.FromDays(1);
        bool work = false;

        while (!work)
        {
            // The timeout is not reset after a signal, so a long idle period keeps the longer
            // wait.
            if (!_autoResetEvent.WaitOne(timeout, false))
            {
                Logger.a(StringTable.GetString133(), (object)Thread.CurrentThread.ManagedThreadId, (object)Convert.ToInt32(timeout.TotalHours));
                if (timeout < max_timeout)
                {
                    timeout += timeout;
                }
                else
                {
                    timeout = max_timeout;
                }
                continue;
            }
            // StopWorker requests cancellation and then signals, so the loop wakes up here and
            // exits.
            if (checking_thread.CancellationPending)
            {
                work = true;
                continue;
            }
            List<QueueItem> commands = null;

            // Groups that contain a copy item are taken only when the collection's
            // GetRunningWaitCount returns zero.
            commands = this.TakeNextGroup(this._queue.GetRunningWaitCount() == 0);
            if (commands == null)
            {
                Logger.A((object)StringTable.GetString134());
            }
            else if (commands.Count <= 0)
            {
                Logger.A((object)StringTable.GetString135());
            }

            // Keeps taking groups until TakeNextGroup returns null or cancellation is requested,
            // and then goes back to waiting.
            while (commands != null && !checking_thread.CancellationPending)
            {
                // Paused items are added back to the queue.
                var inserted_commands = new List<QueueItem>();
                QueueItem previous_item = null;
                foreach (var command in commands)
                {
                    if (command.Status == QueueItemStatus.Paused)
                    {
                        inserted_commands.Add(command);
                    }
                    else
                    {
                        // Items run one after another on this thread; previous_item also points at
                        // paused items, and RunItem uses it for the owner substitution rule.
                        this.RunItem(command, previous_item);
                    }
                    previous_item = command;

                }
                if (inserted_commands.Count > 0)
                {
                    Logger.A(StringTable.GetString136(), (object)inserted_commands.Count);
                    // Paused items go back through Enqueue after the rest of the group has run, so
                    // they are grouped again rather than dropped.
                    this.Enqueue(inserted_commands);
                }

                commands = this.TakeNextGroup(this._queue.GetRunningWaitCount() == 0);
            }
            work = checking_thread.CancellationPending;
        }
        Logger.a(StringTable.GetString137(), (object)Thread.CurrentThread.ManagedThreadId);
    }
    /// <summary>
    /// Returns the items of the first group, in list order, that has no paused item, skipping
    /// groups with a copy item when includeCopyItems is false; the group is removed from the list,
    /// and the result is null when none fits.
    /// </summary>
    internal List<QueueItem> TakeNextGroup(bool includeCopyItems)
    {
        List<QueueItem> commands_;

        QueueItemGroup group;
        lock (this._queue_minor_commands)
        {
            group = null;
            foreach (var item in this._queue_minor_commands)
            {
                if (!includeCopyItems && item.HasCopyItem())
                    continue;
                if (!item.HasPausedItem())
                {
                    group = item;
                    break;
                }
            }

            if (group != null)
            {
                Logger.A(StringTable.GetString138(), (object)this._queue_minor_commands.Count, (object)this.Revision);
                this._queue_minor_commands.Remove(group);
                commands_ = group.items;
            }
            else
            {
                commands_ = null;
            }
        }

        return commands_;
    }

    /// <summary>
    /// Runs one item synchronously and then updates byte totals, removal and progress; the finally
    /// block lets the last finishing call check for completion when a stop was requested.
    /// </summary>
    private void RunItem(QueueItem item, QueueItem previous)
    {
        try
        {
            // The count is raised before the early return so that the decrement in finally always
            // stays balanced.
            Interlocked.Increment(ref this._running_commands);
            if (this._session_stopped)
            {
                Logger.A((object)StringTable.GetString139());
                return;
            }

            Logger.A((object)StringTable.GetString140());

            try
            {
                if (CommandType.Execute == item.Command.CommandKind())
                {
                    item.Command.AddFailedListener(new EventHandler(JobQueue.GetInstance().HandleUploadRequested));
                }
                // Owner substitution on a SaveAclCommand depends on the command that ran just
                // before it in the same group or StartItems call; the first item has no previous
                // item.
                if (previous != null && Base64Helper.A((object)previous.Command.CommandKind(), new object[] { CommandType.Move, CommandType.Copy, CommandType.Upload, CommandType.Rename, CommandType.SyncCopy, CommandType.Restore }))
                {
                    var transfer = item.Command as SaveAclCommand;
                    if (transfer != null)
                    {
                        transfer.Settings.Acl.SubstituteOwner();
                    }
                }

                item.Run();
            }
            catch (Exception exception)
            {
                Logger.b((object)StringTable.GetString141(), exception);
                throw;
            }

            // Run is expected to return with the item no longer Running; if it is still Running,
            // that is turned into an exception, which the finally block still counts down.
            if (item.Status == QueueItemStatus.Running)
            {
                Logger.C((object)StringTable.GetString142());
                throw new Exception(StringTable.GetString142());
            }

            try
            {
                var previous_item_id = false;
                lock (this._queue)
                {
                    if (Base64Helper.A((object)item.Status, new object[] { QueueItemStatus.Success, QueueItemStatus.Cancelled }))
                    {
                        if (item.Status == QueueItemStatus.Success)
                        {
                            this.ProcessedBytes = checked(this.ProcessedBytes + item.Bytes);

                            // The completion event fires only when no other item in the collection
                            // shares this item's Command.Queue: with two such items, the first to
                            // finish sees the other and stays silent, and the second fires it.
                            if (this._item_complete != null)
                            {
                                var is_all_complete = false;
                                var item_command = item.Command.Queue;
                                foreach (var queue_item in this._queue)
                                {
                                    if ((queue_item != item) && (queue_item.Command.Queue == item_command))
                                    {
                                        is_all_complete = true;
                                        break;
                                    }
                                }
                                //When all commands with equal operation are complete
                                if (!is_all_complete)
                                {
                                    previous_item_id = true;
                                }
                            }
                        }
                        this._queue.RemoveItem(item);
                    }
                }
                //Fire the event OUTSIDE from lock
                if (previous_item_id)
                {
                    this._item_complete(this, new TaskChangedEventArgs(item.Command.Queue, item.Command));
                }
                // Forced so that the state after this item is reported even inside the 250 ms
                // throttle window.
                this.UpdateProgress(true);

                this.OnEmptied(new FlagEventArgs2(false));
            }
            catch (Exception exception1)
            {
                Logger.C((object)StringTable.GetString143(), exception1);
                throw;
            }
        }
        finally
        {
            int num = Interlocked.Decrement(ref this._running_commands);
            // When the last running command finishes after RequestStop, CheckCompletion decides
            // whether the run is idle or finished.
            if (num == 0)
            {
                if (this._stop_queue_processor)
                {
                    this.CheckCompletion(item);
                }
                else if (Logger.InfoEnabled)
                {
                    Logger.A((object)StringTable.GetString144());
                }
            }
        }
    }

    public bool IsCancelled
    {
        get { return this._session_stopped; }
    }

    /// <summary>
    /// Returns the live collection, not a copy; lock it while enumerating, as this class does.
    /// </summary>
    public List<QueueItem> Items
    {
        get { return this._queue; }
    }
    /// <summary>
    /// Each count property returns the collection count named by the method it calls, not by its
    /// own name; for example, CompletedCount reports GetAwaitingCount.
    /// </summary>
    public int CompletedCount
    {
        get { return this._queue.GetAwaitingCount(); }
    }
    public int FailedCount
    {
        get { return this._queue.GetRunningIdlyCount(); }
    }
    public int PendingCount
    {
        get { return this._queue.GetRunningCount(); }
    }
    public int ReadyCount
    {
        get { return this._queue.GetFailedCount(); }
    }
    public int RunningCount
    {
        get { return this._queue.GetSuccessCount(); }
    }
    public int WaitingCount
    {
        get { return this._queue.GetTotalCount(); }
    }
    public int Progress
    {
        get { return this._progress; }
    }
    public int SkippedCount
    {
        get { return this._queue.GetRunningWaitCount(); }
    }
    /// <summary>
    /// While false after RequestStop, registration throws and OnFinished disposes the manager.
    /// </summary>
    public bool AcceptsWork
    {
        get { return this._accepts_work; }
        set { this._accepts_work = value; }
    }

    /// <summary>
    /// Returns true only when the item was handed to its scheduled worker to run idly; such items are
    /// not grouped by Enqueue.
    /// </summary>
    private bool RegisterItem(QueueItem item)
    {
        // After Cancel the item is not registered, but Enqueue still groups it because false is
        // returned; RunItem then returns without running it.
        if (this._session_stopped)
        {
            return false;
        }
        bool flag = false;
        Logger.A((object)StringTable.GetString145());
        if (this._is_paused)
        {
            item.Pause();
        }
        // Once a stop is requested and work is not accepted, new items are refused with an
        // exception after the log entry.
        if (this._stop_queue_processor && !this.AcceptsWork)
        {
            Logger.b((object)StringTable.GetString146());
            throw new ArgumentException(StringTable.GetString146());
        }
        else
        {
            item.Started += new EventHandler(this.OnItemStarted);
            item.StatusChanged += new DataHandler(this.OnItemStatusChanged);
            item.Finished += new EventHandler(this.OnItemFinished);
            // Called directly so that listeners see the new item at once, before any queuing wait.
            this.OnItemStarted(item, EventArgs.Empty);
            try
            {
                // Queues the item when its command is not enabled, the collection has room, or
                // Paused is set; otherwise it waits for the collection to change and tries again.
                while (true)
                {
                    bool flag1 = true;
                    lock (this._queue)
                    {
                        if (!item.Command.IsEnabled() || this._queue.HasRoomForMore || this.Paused)
                        {
                            this._queue.Enqueue(item);
                            if (item.Command.TotalBytes() >= 0L)
                            {
                                this._total_bytes = checked(this._total_bytes + item.Command.TotalBytes());
                            }
                            flag1 = false;
                        }
                    }
                    if (!flag1)
                    {
                        break;
                    }
                    // The wait happens outside the lock so that other threads can remove items and
                    // make room while this thread blocks.
                    this._queue.WaitForChange();
                }
                this.OnEmptied(new FlagEventArgs2(true));
                // An item whose worker is scheduled is marked RunningIdly and started on that
                // worker; its Idled and Interrupted events later bring it back as a single-item
                // group.
                IWorkItem worker = item.Command.Worker;
                if (worker != null)
                {
                    item.Idled += new EventHandler(this.OnItemIdled);
                    item.Interrupted += new EventHandler(this.OnItemInterrupted);
                    if (worker.IsScheduled())
                    {
                        item.Status = QueueItemStatus.RunningIdly;
                        worker.Execute();
                        flag = true;
                    }
                }
            }
            finally
            {
                // Wake runs even if registration throws, so the worker still gets signalled.
                this.Wake();
            }
            return flag;
        }
    }
    /// <summary>
    /// An interrupted item becomes Fail if its command recorded an error, and Paused otherwise.
    /// </summary>
    private void OnItemInterrupted(object sender, EventArgs e)
    {
        try
        {
            var item = (QueueItem)sender;
            item.Status = item.Command.LastError != null ? QueueItemStatus.Fail : QueueItemStatus.Paused;
        }
        catch (Exception exception)
        {
            Logger.b((object)exception.Message, exception);
            throw;
        }
    }

    /// <summary>
    /// A command still running counts as cancelled; otherwise the item becomes Fail or Awaiting and
    /// is queued alone as a new group so the worker picks it up.
    /// </summary>
    private void OnItemIdled(object sender, EventArgs e)
    {

        try
        {
            var queue_item = (QueueItem)sender;
            if (queue_item.Command.IsRunning)
            {
                queue_item.Status = QueueItemStatus.Cancelled;
            }
            else
            {
                queue_item.Status = queue_item.Command.LastError != null ? QueueItemStatus.Fail : QueueItemStatus.Awaiting;
            }

            if (!queue_item.Command.IsRunning)
            {
                lock (this._queue_minor_commands)
                {
                    // The scheduled check and the add happen under the same lock, so the item
                    // can't end up in two groups; a duplicate throws InvalidOperationException.
                    if (this.IsScheduled(queue_item))
                    {
                        throw new InvalidOperationException(string.Format(StringTable.GetString147(), (object)queue_item));
                    }
                    var commands = new List<QueueItem>(1)
                    {
                        queue_item
                    };

                    var group = new QueueItemGroup(commands);
                    this._queue_minor_commands.Add(group);
                    Logger.A(StringTable.GetString148(), (object)commands.Count, (object)this._queue_minor_commands.Count);
                }

            }

        }
        catch (Exception exception)
        {
            Logger.b((object)exception.Message, exception);
            throw;
        }
        finally
        {
            this.Wake();
        }
    }
    /// <summary>
    /// Linear scan over all groups; callers must hold the _queue_minor_commands lock, as
    /// OnItemIdled does.
    /// </summary>
    private bool IsScheduled(QueueItem item)
    {
        bool flag;
        using (List<QueueItemGroup>.Enumerator enumerator = this._queue_minor_commands.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (!enumerator.Current.items.Contains(item))
                {
                    continue;
                }
                flag = true;
                return flag;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts the finished item back as a single-item group and wakes the worker; unlike OnItemIdled,
    /// it does not check for an existing group.
    /// </summary>
    private void OnItemFinished(object sender, EventArgs e)
    {
        Logger.A((object)StringTable.GetString149());
        QueueItem queue_item = (QueueItem)sender;
        var commands = new List<QueueItem>();
        commands.Add(queue_item);
        QueueItemGroup group;
        lock (this._queue_minor_commands)
        {
            group = new QueueItemGroup(commands);
            this._queue_minor_commands.Add(group);
            Logger.A(StringTable.GetString150(), (object)commands.Count, (object)this._queue_minor_commands.Count);
        }
        this.Wake();
    }
    private void CheckCompletion(QueueItem lastItem)
    {
        // Statuses other than those counted here, such as Cancelled, are ignored; the else-if
        // chain counts each item under at most one state.
        int item_complete_with_warning_num = 0, queued_item_num = 0, running_item_num = 0, idly_item_num = 0, failed_count = 0, paused_count = 0;

        lock (this._queue)
        {
            foreach (var item in this._queue)
            {
                if (item.Status == QueueItemStatus.Running)
                {
                    running_item_num = checked(running_item_num + 1);
                }
                if (item.Status == QueueItemStatus.RunningIdly)
                {
                    idly_item_num = checked(idly_item_num + 1);
                }
                else if (item.Status == QueueItemStatus.Awaiting)
                {
                    queued_item_num = checked(queued_item_num + 1);
                }
                else if (item.Status == QueueItemStatus.Paused)
                {
                    paused_count = checked(paused_count + 1);
                }
                else if (item.Status == QueueItemStatus.Success)
                {
                    item_complete_with_warning_num = checked(item_complete_with_warning_num + 1);
                }
                else if (item.Status == QueueItemStatus.Fail)
                {
                    failed_count = checked(failed_count + 1);
                }
            }
        }

        int all, all_work;
        {
            // all adds failed items to the remaining work; all_work leaves them out. With only two
            // failed items, all_work is 0, so Idle fires, but all is 2 and the method returns
            // before finishing.
            all = checked(((running_item_num + queued_item_num + paused_count) + failed_count) + idly_item_num);
            {
                all_work = checked((running_item_num + queued_item_num) + paused_count + idly_item_num);
                Logger.a(StringTable.GetString151(), (object)running_item_num, (object)queued_item_num, (object)paused_count, (object)item_complete_with_warning_num, (object)failed_count, (object)this.RunningCount, (object)this._running_commands, (object)idly_item_num);
                if (all_work == 0 && this._running_commands == 0)
                {
                    this.OnIdle(EventArgs.Empty);
                }
                if (0 < all)
                {
                    return;
                }
                // The finish path runs only when no running, awaiting, paused, failed or idle
                // items remain; a final refresh fires only if the last item succeeded.
                if (QueueItemStatus.Success == lastItem.Status)
                {
                    this.OnItemsChanged(new ItemEventArgs(lastItem.Command));
                }
                Logger.A((object)StringTable.GetString152());
                this.OnFinished();
            }
        }
    }

    /// <summary>
    /// Normal entry point: each item is registered and then grouped for the worker.
    /// </summary>
    public void Enqueue(List<QueueItem> items)
    {
        this.Enqueue(items, false);
    }
    /// <summary>
    /// With rerun set, registration is skipped because the items are already queued with handlers
    /// attached; only scheduled workers are restarted.
    /// </summary>
    private void Enqueue(List<QueueItem> items, bool rerun)
    {
        // Items started on their scheduled worker are left out of the groups, on both paths.
        var local_list = new List<QueueItem>();
        if (rerun == false)
        {
            foreach (var item in items)
            {
                var isSuspended = RegisterItem(item);
                if (!isSuspended)
                {
                    local_list.Add(item);
                }
            }
        }
        else
        {
            foreach (var item in items)
            {
                bool wasSuspended = false;

                var backup = item.Command.Worker;
                if (backup != null && backup.IsScheduled())
                {
                    item.Status = QueueItemStatus.RunningIdly;
                    backup.Execute();
                    wasSuspended = true;
                }

                if (wasSuspended) continue;

                local_list.Add(item);
            }
        }

        // Items with the same BuildKey share one group and run one after another; two copies with
        // the same Etag form one group of two, while each Wait item gets its own group.
        Dictionary<string, QueueItemGroup> commands_table = new Dictionary<string, QueueItemGroup>();
        for (int i = 0; i < local_list.Count; i++)
        {
            string command_id = CommandQueueManager.BuildKey(local_list[i].Command);
            if (!commands_table.ContainsKey(command_id))
            {
                commands_table.Add(command_id, new QueueItemGroup());
            }
            else
            {
                Logger.A((object)StringTable.GetString153());
            }
            commands_table[command_id].Add(local_list[i]);
        }

        lock (this._queue_minor_commands)
        {
            this._queue_minor_commands.AddRange(commands_table.Values);
            Logger.A(StringTable.GetString154(), (object)commands_table.Values.Count, (object)this._queue_minor_commands.Count);
        }
        // The update and position events go out before the worker is signalled, so listeners see
        // the queued items first.
        this.OnUpdated(EventArgs.Empty);
        this.OnItemPositionChanged(null);

        this.Wake();

    }

    /// <summary>
    /// Builds the grouping key: transfer kinds use the Etag plus "/" and the content type when
    /// locked, Rename does the same unless Priority is above 2, Wait gets a fresh Guid, and other
    /// kinds use Description.
    /// </summary>
    public static string BuildKey(ICloudObject command)
    {
        var id = string.Empty;
        switch (command.CommandKind())
        {
            case CommandType.Copy:
            case CommandType.Move:
            case CommandType.Load:
            case CommandType.Upload:
            case CommandType.Sync:
            case CommandType.SyncCopy:
            case CommandType.Restore:
            case CommandType.ContinueUpload:
            {
                id = command.Etag();
                if (command.IsLocked)
                {
                    id += '/' + command.ContentType();
                }
                break;
            }
            case CommandType.Rename:
            {
                if (command.Priority > 2)
                {
                    id = command.Etag();
                }
                else
                {
                    id = command.Etag();
                    if (command.IsLocked)
                    {
                        id += '/' + command.ContentType();
                    }
                }
                break;
            }
            case CommandType.Wait:
            {
                id = Guid.NewGuid().ToString();
                break;
            }
            default:
            {
                id = command.Description();
                break;
            }
        }
        // Backslashes become forward slashes, then one pass turns each pair of slashes into one:
        // "a\\b" becomes "a/b", and "a///b" becomes "a//b" because the leftover slash is not
        // revisited.
        id = id.Replace('\\', '/');
        id = id.Replace("//", "/");
        return id;
    }
    /// <summary>
    /// Sets the stop flag under the collection lock; it takes effect when the last running command
    /// finishes, or at the next empty-collection finish.
    /// </summary>
    public void RequestStop()
    {
        bool flag = false;
        try
        {
            Monitor.Enter(this._queue, ref flag);
            this._stop_queue_processor = true;
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(this._queue);
            }
        }
    }

    /// <summary>
    /// Read without the lock, but written under the collection lock; UpdateProgress does nothing
    /// while this is false.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return this._start_busy;
        }
        set
        {
            bool flag = false;
            try
            {
                Monitor.Enter(this._queue, ref flag);
                this._start_busy = value;
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(this._queue);
                }
            }
        }
    }

    /// <summary>
    /// Signals the worker loop of this manager and also wakes the JobQueue workers.
    /// </summary>
    public void Wake()
    {
        if (QueueItemStatus.Awaiting == this._is_busy_state)
        {
            _is_busy_state = QueueItemStatus.Running;
        }
        SignalWorker();
        JobQueue.GetInstance().WakeWorkers();
    }
    private void SignalWorker()
    {
        this._autoResetEvent.Set();
    }
    /// <summary>
    /// Marks the session stopped, notifies listeners, cancels every item under the collection lock
    /// and then stops the worker; items registered later are refused.
    /// </summary>
    public void Cancel()
    {
        this._session_stopped = true;
        this.OnCancelRequested();

        lock (this._queue)
        {
            this.AbortItems(this._queue);
        }

        Dispose();
    }
    /// <summary>
    /// Failed items are reset to awaiting, refreshed and requeued with rerun set, so their handlers
    /// are not attached a second time.
    /// </summary>
    public void RetryFailed()
    {
        Logger.A((object)StringTable.GetString155());
        var items_to_restart = new List<QueueItem>();
        lock (this._queue)
        {
            foreach (QueueItem item in this._queue)
            {
                if (QueueItemStatus.Fail != item.Status) continue;
                item.Await();
                item.Refresh();
                items_to_restart.Add(item);
            }
        }
        this.Enqueue(items_to_restart, true);

        this.Wake();
    }

    /// <summary>
    /// Walks the list backwards and rechecks the bound, so the index stays valid if cancelling an
    /// item removes it from the list, as OnItemStatusChanged's Cancelled branch does under the same
    /// reentrant lock.
    /// </summary>
    public void AbortItems(List<QueueItem> items)
    {
        lock (items)
        {
            for (int i = checked(items.Count - 1); i >= 0; i = checked(i - 1))
            {
                if (i >= items.Count)
                {
                    continue;
                }
                QueueItem item = items[i];
                try
                {
                    item.Cancel();
                }
                catch (Exception exception)
                {
                    Logger.b((object)string.Format(StringTable.GetString156(), (object)item), exception);
                }
            }
        }
    }
    /// <summary>
    /// Runs the items synchronously on the caller's thread in list order, passing each item's
    /// predecessor on; it does nothing after Cancel and only logs a null list.
    /// </summary>
    public void StartItems(List<QueueItem> items)
    {
        if (this._session_stopped)
        {
            return;
        }

        if (items != null)
        {
            QueueItem previous = null;

            foreach (QueueItem item in items)
            {
                this.RunItem(item, previous);
                previous = item;
            }
        }
        else
        {
            Logger.A((object)StringTable.GetString157());
        }
    }

    /// <summary>
    /// Sets the flag first so that items registered from now on are also paused.
    /// </summary>
    public void Pause()
    {
        this._is_paused = true;
        this.PauseItems(this._queue);
    }
    public void PauseItems(List<QueueItem> items)
    {
        lock (items)
        {
            foreach (QueueItem item in items)
            {
                CommandQueueManager.PauseItem(item);
            }
        }
    }
    /// <summary>
    /// Clears the flag, resumes all items and wakes the worker so held groups can be taken again.
    /// </summary>
    public void Resume()
    {
        this._is_paused = false;
        this.ResumeItems(this._queue);
    }
    public void ResumeItems(List<QueueItem> items)
    {
        lock (items)
        {
            foreach (QueueItem item in items)
            {
                ResumeItem(item);
            }
        }
        this.Wake();
    }

    /// <summary>
    /// Only RunItem adds to this, when an item succeeds.
    /// </summary>
    public long ProcessedBytes
    {
        get { return this._processed_total_bytes; }
        private set { this._processed_total_bytes = value; }
    }

    public long ActiveBytes
    {
        get { return this._processed_bytes; }
    }
    public long TotalBytes
    {
        get { return this._total_bytes; }
    }
    /// <summary>
    /// Appends under _signalLock, the same lock GetNextTask reads under.
    /// </summary>
    public void AddTask(IQueueCommand task)
    {
        bool flag = false;
        object _openLock = default(object);
        try
        {
            Monitor.Enter(_openLock = this._signalLock, ref flag);
            this._queue_major_commands.Add(task);
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(_openLock);
            }
        }
    }
    /// <summary>
    /// Returns the first task without removing it, so repeated calls return the same task; returns
    /// null when the list is empty.
    /// </summary>
    public IQueueCommand GetNextTask()
    {
        object _openLock = default(object);
        bool flag = false;
        IQueueCommand item;
        try
        {
            Monitor.Enter(_openLock = this._signalLock, ref flag);
            if (this._queue_major_commands.Count == 0)
            {
                item = null;
                return item;
            }
            item = this._queue_major_commands[0];
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(_openLock);
            }
        }
        return item;
    }
    /// <summary>
    /// Requests cancellation before signalling, so the woken loop sees CancellationPending and
    /// exits instead of looking for groups.
    /// </summary>
    private void StopWorker()
    {
        if (this._backgroundWorker != null)
        {
            this._backgroundWorker.CancelAsync();
            this._backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.OnWorkerCompleted);
            this._backgroundWorker.DoWork -= new DoWorkEventHandler(this.OnDoWork);
            SignalWorker();
            this._backgroundWorker.Dispose();
        }
    }

    /// <summary>
    /// Guarded by _closeLock so that the worker is stopped only once, even when Cancel and
    /// OnFinished both call Dispose.
    /// </summary>
    public void Dispose()
    {
        bool flag = false;
        object openLock = default(object);
        try
        {
            Monitor.Enter(openLock = this._closeLock, ref flag);
            if (!this._is_closed)
            {
                StopWorker();
            }
            this._is_closed = true;
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(openLock);
            }
        }
    }

    static CommandQueueManager() { }
}
