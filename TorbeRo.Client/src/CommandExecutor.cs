/*
 * Turns one queued request into individual command objects and hands them, in batches, to whatever
 * is subscribed through the progress handler chain. ProcessCommand switches on the request's
 * command kind and routes it to a handler that lists folders, builds per-item commands through
 * BuildCommand, attaches settings, filter rules and pending counters, and emits them with
 * DispatchCommands, which stamps each command with the originating request before raising the
 * handlers. Handlers that walk folders first dispatch a WaitCommand carrying a ManualResetEvent,
 * use that WaitCommand as the listing's cancel token, and set the event in a finally block once
 * enumeration ends. RunInBackground runs ProcessCommand on a BackgroundWorker and then raises the
 * finished handlers, while ExecuteSynchronously collects the dispatched commands into a list
 * instead. Virtual hooks let subclasses supply the cipher, write checks, invalidation and
 * provider-specific commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using System.IO;
using System.Security.Cryptography;

using System.ComponentModel;
using System.Threading;

using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;

using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Execute;
using TorbeRo.Client.Compare;
using TorbeRo.Client.IO;

using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;
using TorbeRo.Client.Security;
using TorbeRo.Client.Properties;
using System.Linq;

/// <summary>
/// Subclasses must supply CreateResponse, and may override the virtual hooks and factories below.
/// All state the class keeps is the two handler chains, so per-request data travels in the
/// IQueueCommand and in locals.
/// </summary>
public abstract class CommandExecutor {
    /// <summary>
    /// Enumerates a fixed first node followed by the items of another enumerator. For example, with
    /// head F and rest yielding a, b, the sequence is F, a, b. With no rest, it is just F.
    /// </summary>
    class HeadedEnumerator : System.Collections.Generic.IEnumerator<CloudNode>
    {
        CloudNode head;
        System.Collections.Generic.IEnumerator<CloudNode> rest;
        /// <summary>
        /// Current returns null until the first MoveNext call, as the enumerator contract allows.
        /// </summary>
        bool notStarted = true;
        /// <summary>
        /// Set on the first MoveNext and cleared on every later call, so that Current switches from
        /// the head to the rest enumerator.
        /// </summary>
        bool atHead = true;

        public HeadedEnumerator(CloudNode first, System.Collections.Generic.IEnumerator<CloudNode> remaining)
        {
            head = first;
            rest = remaining;
        }

        /// <summary>
        /// Replaces the tail. To take effect, it must be called before iteration moves past the
        /// head, because MoveNext only consults rest on its second and later calls.
        /// </summary>
        public void SetRestEnumerator(System.Collections.Generic.IEnumerator<CloudNode> remaining)
        {
            rest = remaining;
        }

        #region IEnumerator<CloudNode> Members

        public CloudNode Current
        {
            get {
                if (notStarted)
                    return null;
                if (atHead)
                    return head;
                // When there is no tail, Current falls back to null once iteration has moved past
                // the head.
                if (rest == null)
                    return null;
                return rest.Current; 
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing also disposes the tail enumerator, so a foreach over the sequence ends the
        /// underlying listing as well.
        /// </summary>
        public void Dispose()
        {
            if (rest != null)
                rest.Dispose();
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// Trace: the first call returns true with Current = head. Each later call clears atHead
        /// and forwards to rest.MoveNext, or returns false when rest is null. A head-only sequence
        /// therefore yields exactly one item.
        /// </summary>
        public bool MoveNext()
        {
            if (notStarted)
            {
                notStarted = false;
                atHead = true;
                return true;
            }

            atHead = false;
            if (rest == null)
                return false;

            return rest.MoveNext();
        }

        /// <summary>
        /// Rewinding is not possible, because the tail is an arbitrary enumerator that is consumed
        /// as it goes.
        /// </summary>
        public void Reset()
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Pairs a head node with an optional tail. It wraps a single enumerator instance created in
    /// the constructor, and GetEnumerator hands back that same instance every time, so a sequence
    /// can be walked only once.
    /// </summary>
    class HeadedSequence : System.Collections.Generic.IEnumerable<CloudNode>
    {
        HeadedEnumerator enumerator;

        public HeadedSequence(CloudNode first, System.Collections.Generic.IEnumerable<CloudNode> remaining)
        {
            // GetEnumerator is called on the tail right away at construction, not when iteration
            // starts.
            enumerator = new HeadedEnumerator(first, remaining.GetEnumerator());
        }

        /// <summary>
        /// This form yields only the head until SetRest supplies a tail. ProcessTransferCommands
        /// builds a sequence this way for every item and adds a tail only for folders.
        /// </summary>
        public HeadedSequence(CloudNode first)
        {
            enumerator = new HeadedEnumerator(first, null);
        }

        /// <summary>
        /// Obtains the tail's enumerator immediately and swaps it into the shared enumerator. It
        /// must be called before the sequence is iterated past its head.
        /// </summary>
        public void SetRest(System.Collections.Generic.IEnumerable<CloudNode> remaining)
        {
            enumerator.SetRestEnumerator(remaining.GetEnumerator());
        }

        #region IEnumerable<CloudNode> Members

        public System.Collections.Generic.IEnumerator<CloudNode> GetEnumerator()
        {
            // The same enumerator object is returned each time, so iterating twice continues where
            // the first pass stopped instead of restarting.
            return enumerator;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return enumerator;
        }

        #endregion
    }

    /// <summary>
    /// Multicast chain that receives every batch built by DispatchCommands. When it is null,
    /// batches are only logged and nothing here runs them.
    /// </summary>
    private ChangeHandler progressHandlers;

    /// <summary>
    /// Raised once from OnDoWork's finally block after a background request ends, whether it
    /// succeeded, was cancelled or failed.
    /// </summary>
    private EventHandler finishedHandlers;

    /// <summary>
    /// Supplies the conflict-response handler that ProcessTransferCommands uses when the source and
    /// destination have the same settings type.
    /// </summary>
    protected abstract UserResponseHandler CreateResponse();

    protected CommandExecutor() { }

    /// <summary>
    /// Lock-free add. It reads the chain, builds a new combined delegate, and swaps it in only if
    /// the field still holds the value it read; otherwise it retries with the newer chain.
    /// Delegates are immutable, so concurrent adds and removes never lose each other's changes.
    /// </summary>
    public void AddProgressHandler(ChangeHandler handler)
    {
        var previous = progressHandlers;
        ChangeHandler current, combined;
        do
        {
            current = previous;
            combined = System.Delegate.Combine((Delegate)current, (Delegate)handler) as ChangeHandler;
            previous = System.Threading.Interlocked.CompareExchange<ChangeHandler>(ref progressHandlers, combined, current);
        } while (!ReferenceEquals(previous, current));
    }

    /// <summary>
    /// Same compare-exchange loop as AddProgressHandler. Removing the last subscriber yields null,
    /// which DispatchCommands treats as having no subscriber.
    /// </summary>
    public void RemoveProgressHandler(ChangeHandler handler)
    {
        var previous = progressHandlers;
        ChangeHandler current, combined;
        do
        {
            current = previous;
            combined = System.Delegate.Remove((Delegate)current, (Delegate)handler) as ChangeHandler;
            previous = System.Threading.Interlocked.CompareExchange<ChangeHandler>(ref progressHandlers, combined, current);
        } while (!ReferenceEquals(previous, current));
    }

    /// <summary>
    /// Compare-exchange retry loop, matching AddProgressHandler, applied to the finished-handler
    /// chain.
    /// </summary>
    public void AddFinishedHandler(EventHandler handler)
    {
        var previous = finishedHandlers;
        EventHandler current, combined;
        do
        {
            current = previous;
            combined = System.Delegate.Combine(current, handler) as EventHandler;
            previous = System.Threading.Interlocked.CompareExchange<EventHandler>(ref finishedHandlers, combined, current);
        } while (!ReferenceEquals(previous, current));
    }

    /// <summary>
    /// Compare-exchange retry loop for removal. The chain becomes null when its last handler is
    /// removed.
    /// </summary>
    public void RemoveFinishedHandler(EventHandler handler)
    {
        var previous = finishedHandlers;
        EventHandler current, combined;
        do
        {
            current = previous;
            combined = System.Delegate.Remove(current, handler) as EventHandler;
            previous = System.Threading.Interlocked.CompareExchange<EventHandler>(ref finishedHandlers, combined, current);
        } while (!ReferenceEquals(previous, current));
    }

    /// <summary>
    /// Only providers with external (shared) buckets make this command.
    /// </summary>
    protected virtual ICloudObject CreateExternalBucketCommand(CloudNode item)
    {
        // ProcessDelete calls this for every ExternalBucket node it finds, so the base class fails
        // such deletes with NotSupportedException.
        throw new NotSupportedException();
    }

    /// <summary>
    /// ProcessTransferCommands uses the result as the target name when the first request item is a
    /// file and the simple path rule does not apply. The base returns null, so that Path is then
    /// set to null.
    /// </summary>
    protected virtual String GetFileTargetName(IOFile fileBase)
    {
        return null;
    }

    /// <summary>
    /// Static completion callback for RunInBackground's workers. Exceptions that OnDoWork rethrows
    /// arrive here in e.Error and are logged and forwarded to ThreadExceptionNotifier. Cancellation
    /// exceptions are caught inside OnDoWork and never reach this point.
    /// </summary>
    static void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e != null && e.Error != null)
        {
            Logger.Error(Resources2.StringTable.GetString101(), e.Error);
            ThreadExceptionNotifier.RaiseThreadException(e.Error);
        }
    }

    /// <summary>
    /// Queues one SaveAclCommand per non-virtual-folder child. Each command is held by startEvent,
    /// so none of them starts until the caller sets that event. Children are listed lazily with the
    /// token, so listing can be cancelled in the middle.
    /// </summary>
    protected void EnqueueChildCommands(StorageFolder folder, object tag, IQueueCommand command, ManualResetEvent startEvent, CancelToken token)
    {
        // Iterates the listing with the supplied token, so cancelling the token can stop the
        // foreach partway through.
        var children = folder.IterateItems(token);
        foreach (var child in children)
        {

            // A command is built for every child, but only children that are not virtual folders
            // are dispatched below.
            var copyCmd = new SaveAclCommand(child, null);
            copyCmd.SetTag(tag);
            copyCmd.SetWaitEvent(startEvent);
            if (child.Kind != ObjectType.VirtualFolder)
            {

                var list = new List<ICloudObject>();
                list.Add(copyCmd);
                // Each child goes out in its own single-command batch as soon as it is listed, so
                // consumers can start before the listing ends.
                this.DispatchCommands(list, command);
            }
        }
    }

    /// <summary>
    /// Builds one batch for SaveACL and ForceACL requests. The batch starts with a
    /// GenerateAclCommand holding mreAfterFolders. Virtual folders contribute whatever
    /// CreateVirtualFolderCommands returns, and every other item becomes a SaveAclCommand that
    /// waits on mreAfterFolders. ForceACL then also queues commands for the direct children of each
    /// folder item.
    /// </summary>
    protected virtual void ProcessListing(IQueueCommand command)
    {
        // Stays null unless the request holds a virtual folder. With several virtual folders, it
        // ends up holding the event created for the last one, and that event is the one passed on
        // in the ForceACL pass.
        ManualResetEvent mreAclCopy = null;

        ManualResetEvent mreAfterFolders = new ManualResetEvent(false);
        List<ICloudObject> folders = new List<ICloudObject>();
        // Placed first so that it leads the batch ahead of the per-item commands that share
        // mreAfterFolders.
        folders.Add(new GenerateAclCommand(command.Tag(), mreAfterFolders));

        foreach (CloudNode file in command.Items())
        {
            if (file.Kind == ObjectType.VirtualFolder)
            {
                mreAclCopy = new ManualResetEvent(false);
                folders.AddRange(CreateVirtualFolderCommands(command, file, mreAclCopy, mreAfterFolders));
            }
            else
            {

                var copyObj = new SaveAclCommand(file, null);
                copyObj.SetWaitEvent(mreAfterFolders);
                folders.Add(copyObj);
            }
        }

        // All top-level commands are dispatched together as one batch, before any child commands.
        DispatchCommands(folders, command);

        if (command.CommandKind() == CommandType.ForceACL)
        {
            foreach (CloudNode f in command.Items())
            {
                if (f is StorageFolder)
                {
                    // A fresh event per folder is attached to the WaitCommand and set in the
                    // finally block, so the WaitCommand is released even when enumerating the
                    // children throws.
                    ManualResetEvent mre = new ManualResetEvent(false);

                    try
                    {
                        WaitCommand mreDest = StartWaitCommand(f, mre, command);

                        // The folder itself is used as the tag of every child command, which links
                        // each child to its parent item.
                        this.EnqueueChildCommands((StorageFolder)f, f, command, mreAclCopy, mreDest);
                    }
                    finally
                    {
                        mre.Set();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replays comparison results, typically gathered by a Compare request, as copy or delete
    /// commands. Every request item must be a ComparisonSession; any other item makes the foreach
    /// cast throw InvalidCastException.
    /// </summary>
    private void ProcessSyncAfterCompare(IQueueCommand command)
    {
        foreach (ComparisonSession objectCompare in command.Items())
        {
            this.ProcessComparison(objectCompare, command);
        }
    }

    /// <summary>
    /// Maps one comparison result to work. LeftToRight copies the left node into the right side's
    /// source folder, using the left source as the root for the relative path. RightToLeft does the
    /// mirror image. Delete removes whichever side has a node. Any other CompareAction value
    /// produces no command.
    /// </summary>
    private void ProcessComparison(ComparisonSession objectCompare, IQueueCommand command)
    {
        switch (objectCompare.Comparison)
        {
            case CompareAction.LeftToRight:
                this.QueueSyncCopy((CloudNode)objectCompare.Left.Target(), objectCompare.Right.Source(), objectCompare.Left.Source(), command);
                break;

            case CompareAction.RightToLeft:
                this.QueueSyncCopy((CloudNode)objectCompare.Right.Target(), objectCompare.Left.Source(), objectCompare.Right.Source(), command);
                break;

            case CompareAction.Delete:
                // Picks the left node when one exists and falls back to the right one.
                var tmpObj = objectCompare.Left.Target() ?? objectCompare.Right.Target() as CloudNode;
                // The destination argument for the delete is the request Target when the left node
                // is missing, and the request Policy otherwise.
                var tmpPath = objectCompare.Left.Target() == null ? command.Target() : command.Policy();
                // The delete runs with the recursion flag on and the primary flag set.
                var rmCmd = new RunState(true);
                rmCmd.SetPrimaryFlag(true);
                var cmd = BuildCommand(tmpObj, tmpPath, rmCmd, CommandType.Delete, null);
                var tmp = new List<ICloudObject>();
                tmp.Add(cmd);
                DispatchCommands(tmp, command);

                break;
        }
    }

    /// <summary>
    /// Runs the comparison in collect-only mode: each session reported by the compare commands is
    /// appended to the request's own item list, where a later SyncAfterCompare request can pick it
    /// up. The lock serialises appends, because several CompareCommands may report at the same
    /// time.
    /// </summary>
    private void ProcessCompare(IQueueCommand command)
    {
        object syncLock = new object();
        FileItemCallback comparer = new FileItemCallback(delegate(ComparisonSession objectCompare) {
            lock (syncLock) {
                command.Items().Add((ComparisonSession)objectCompare);
            }
        });
        RunComparison(command, comparer, false);
    }

    /// <summary>
    /// Runs the comparison and acts on each session as soon as it is reported. The lock keeps
    /// ProcessComparison calls from overlapping. The Tag must be SyncSettings, otherwise the cast
    /// throws before anything is listed.
    /// </summary>
    private void ProcessSync(IQueueCommand command)
    {
        object syncLock = new object();
        FileItemCallback comparer = new FileItemCallback(delegate(ComparisonSession objectCompare) {
            lock (syncLock) {
                this.ProcessComparison(objectCompare, command);
            }
        });
        RunComparison(command, comparer, ((SyncSettings)command.Tag()).QuickSync);
    }

    /// <summary>
    /// Drives a comparison. It first dispatches a SyncCommand whose state holds startEvent. Then it
    /// either re-dispatches a compare for each stored session (when the request already has items)
    /// or lists both folders, maps left files by relative key and compares every right file against
    /// that map. The finally block always sets startEvent, including on the many early returns.
    /// </summary>
    private void RunComparison(IQueueCommand command, FileItemCallback comparer, bool quickSync)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        ManualResetEvent startEvent = new ManualResetEvent(false);

        // The SyncState wraps startEvent and also receives any exception from the catch block
        // below.
        SyncCommand.SyncState onStateChange = new SyncCommand.SyncState(startEvent);
        SyncCommand handler = this.StartSyncCommand(onStateChange, command);
        // The SyncProgress is wired up before the null check, so a request without SyncSettings
        // still returns cleanly through the finally block.
        var stgs = command.Tag() as SyncSettings;
        SyncProgress syncHandler = new SyncProgress(stgs);
        syncHandler.ProgressSink(comparer);
        syncHandler.ProgressCallback((command is SyncCommand2) ? ((SyncCommand2)command).Progress() : null);
        try
        {
            if (stgs == null)
            {
                return;
            }

            if (command.Items() != null && command.Items().Count > 0)
            {
                // Walks backwards so that RemoveAt(i) only shifts entries that have already been
                // handled. Every entry is removed, whether or not it is a ComparisonSession, so
                // the list is empty when the loop completes.
                for (int i = command.Items().Count - 1; i >= 0; i--)
                {
                    // An IsRunning SyncCommand is treated here as the signal to stop. The method
                    // returns, leaving the unvisited items in the list.
                    if (handler.IsRunning)
                    {
                        return;
                    }
                    ComparisonSession fileCompare = command.Items()[i] as ComparisonSession;
                    if (fileCompare != null)
                    {
                        // Each stored session gets its own CompareCommand and is dispatched
                        // immediately as a one-command batch.
                        CompareCommand comparissonCommand = new CompareCommand(fileCompare, syncHandler);
                        cmd.Add(comparissonCommand);
                        DispatchCommands(cmd, command);
                        cmd = new List<ICloudObject>();
                    }
                    command.Items().RemoveAt(i);
                }
            }
            else
            {
                // Folders not already resolved are opened from the instance and path. Each side
                // needs both a non-null instance and a non-empty path, otherwise an error is
                // logged and nothing is compared.
                if (stgs.FolderLeft == null)
                {
                    if (stgs.InstanceLeft == null || String.IsNullOrEmpty(stgs.Path1))
                    {
                        Logger.Error(Resources2.StringTable.GetString102());
                        return;
                    }
                    else
                    {
                        stgs.FolderLeft = (StorageFolder)(stgs.InstanceLeft.OpenFolder(stgs.Path1));
                    }
                }
                if (stgs.FolderRight == null)
                {
                    if (stgs.InstanceRight == null || String.IsNullOrEmpty(stgs.Path2))
                    {
                        Logger.Error(Resources2.StringTable.GetString102());
                        return;
                    }
                    else
                    {
                        stgs.FolderRight = (StorageFolder)(stgs.InstanceRight.OpenFolder(stgs.Path2));
                    }
                }
                if (stgs.FolderLeft == null ||
                    stgs.FolderRight == null)
                {
                    Logger.Error(Resources2.StringTable.GetString102());
                    return;
                }
                else
                {
                    Logger.Info(Resources2.StringTable.GetString103());
                }
                // Invalidation is prepared only when the settings ask for it and at least one
                // side's folder passes the ShouldInvalidateCloudFront hook. With the base hook,
                // which returns false, it never happens.
                bool needToInvalidateCloudFront = stgs.InvalidateCloudFront && (this.ShouldInvalidateCloudFront(stgs.FolderLeft) || this.ShouldInvalidateCloudFront(stgs.FolderRight));
                if (needToInvalidateCloudFront)
                {
                    // The lock counter starts at 1 and is later handed to the final CompareCommand
                    // as its completion counter. QueueSyncCopy increments it again for each
                    // qualifying copy.
                    stgs.Locker = new PendingCounter(1);
                    stgs.ObjectsToInvalidate = new List<ICloudObject>();
                }

                if (handler.IsRunning)
                {
                    return;
                }

                string left = stgs.FolderLeft.FullPath;

                Logger.Info(Resources2.StringTable.GetString104(), left);

                // With IncludeSubfolders, the whole tree is collected recursively; otherwise only
                // direct items are read. Both listings take the SyncCommand as their token.
                CloudNode[] objects = stgs.IncludeSubfolders ? stgs.FolderLeft.CollectItems(handler).ToArray<CloudNode>() : stgs.FolderLeft.GetItems(handler);

                Dictionary<string, IOFile> objects1 = new Dictionary<string, IOFile>();

                if (handler.IsRunning)
                {
                    return;
                }

                // The total counts every listed node. Folders, links and duplicate keys are
                // therefore marked processed as they are skipped, so processed can still reach the
                // total.
                syncHandler.AddTotal(objects.Length);

                foreach (CloudNode item in objects)
                {
                    if (item is IOFile && ((IOFile)item).IsLink() == false)
                    {
                        if (item.FullPath.StartsWith(left))
                        {
                            // Derives the relative key. For example, left "/data/src" and item
                            // "/data/src/a\b.txt" give "/a\b.txt", then "/a/b.txt", then
                            // "a/b.txt". Files whose path does not start with the root prefix are
                            // left out of the map and are not counted as processed.
                            string key = item.FullPath.Substring(left.Length).Replace('\\', '/').Trim('/');
                            // When two files map to the same key, the first one wins. Later ones
                            // are logged as warnings and counted as processed.
                            if (objects1.ContainsKey(key))
                            {
                                Logger.Warn(Resources2.StringTable.GetString105(), key);
                                syncHandler.IncrementProcessed();
                            }
                            else
                            {
                                objects1.Add(key, item as IOFile);
                            }
                        }
                    }
                    else
                    {
                        syncHandler.IncrementProcessed();
                    }
                }
                // The left-side map is handed to SyncProgress, where right-side lookups and the
                // compare commands find it.
                syncHandler.Entries(objects1);

                if (handler.IsRunning)
                {
                    return;
                }

                string right = stgs.FolderRight.FullPath;

                Logger.Info(Resources2.StringTable.GetString104(), right);

                CloudNode[] objects2 = stgs.IncludeSubfolders ? stgs.FolderRight.CollectItems(handler).ToArray() : stgs.FolderRight.GetItems(handler);

                if (handler.IsRunning)
                {
                    return;
                }

                syncHandler.AddTotal(objects2.Length);

                // Counts the right-side compares dispatched below. The final CompareCommand
                // receives it as its sync counter.
                PendingCounter quickSyncLock = new PendingCounter();

                for (int i = 0; i < objects2.Length; i++)
                {
                    if (handler.IsRunning)
                    {
                        return;
                    }
                    CloudNode item = objects2[i];
                    if (item is IOFile && ((IOFile)item).IsLink() == false)
                    {
                        bool needToProcess = false;
                        // In quick sync, a right file whose key also exists on the left is settled
                        // here. Its entry is removed from the map and both sides are counted as
                        // processed, so no compare command is built for it.
                        if (quickSync && item.FullPath.StartsWith(right))
                        {
                            var key = item.FullPath.Substring(right.Length).Replace('\\', '/').Trim('/');
                            if (syncHandler.ContainsEntry(key))
                            {
                                syncHandler.RemoveEntry(key);
                                syncHandler.AddProcessed(2);
                                needToProcess = true;
                            }
                        }

                        if (!needToProcess)
                        {

                            // Every other right file is compared individually. The counter is
                            // incremented before dispatch, so it already accounts for this command
                            // when the command runs.
                            CompareCommand comparissonCommand = new CompareCommand(item, null, syncHandler);
                            comparissonCommand.SetCompletionCounter(quickSyncLock);
                            quickSyncLock.Increment();


                            cmd.Add(comparissonCommand);
                            DispatchCommands(cmd, command);
                            cmd = new List<ICloudObject>();
                        }
                    }
                    else
                    {
                        syncHandler.IncrementProcessed();
                    }
                }

                if (handler.IsRunning)
                {
                    return;
                }

                cmd = new List<ICloudObject>();

                // A closing CompareCommand with no item, dispatched after all per-file compares.
                // It carries the per-file counter and the invalidation lock, which is null when
                // invalidation is off.
                CompareCommand cmd1 = new CompareCommand(null, syncHandler);
                cmd1.SetSyncCounter(quickSyncLock);
                cmd1.SetCompletionCounter(stgs.Locker);
                cmd.Add(cmd1);
                DispatchCommands(cmd, command);

                if (needToInvalidateCloudFront)
                {
                    // The invalidation command, if the hook returns one, is dispatched last, after
                    // the closing compare.
                    ICloudObject comparissonCommand = this.CreateInvalidationCommand(stgs);
                    if (comparissonCommand != null)
                    {
                        cmd = new List<ICloudObject>();
                        cmd.Add(comparissonCommand);
                        DispatchCommands(cmd, command);
                    }

                }
            }
        }
        catch (Exception ex)
        {
            // Any failure during listing or dispatch is logged and recorded on the SyncState
            // instead of propagating out of the method. startEvent is still set by the finally
            // block.
            Logger.Error(Resources2.StringTable.GetString106(), ex);
            onStateChange.SetError(ex);
        }
        finally
        {
            // Setting the event on every exit path releases whatever waits on the SyncState's
            // event, even after an early return or an error.
            startEvent.Set();
        }
    }

    private void ProcessStreamUpload(IQueueCommand command)
    {
        // Needs a StreamSourceInfo in Tag; Target and Path give the upload location.
        StreamUploadCommand c = new StreamUploadCommand(command.Target(), command.Path(), (StreamSourceInfo)command.Tag());
        List<ICloudObject> cmd = new List<ICloudObject>();
        cmd.Add(c);
        DispatchCommands(cmd, command);
    }

    private void ProcessStreamDownload(IQueueCommand command)
    {
        // Only the first item is downloaded, and it must be an IOFile. An empty item list throws.
        StreamDownloadCommand c = new StreamDownloadCommand((IOFile)command.Items()[0], (StreamSourceInfo)command.Tag());
        List<ICloudObject> cmd = new List<ICloudObject>();
        cmd.Add(c);
        DispatchCommands(cmd, command);
    }

    /// <summary>
    /// Base hook returns false, which disables all CloudFront invalidation paths in this class.
    /// </summary>
    protected virtual bool ShouldInvalidateCloudFront(StorageFolder folder)
    {
        return false;
    }

    /// <summary>
    /// Base returns null, so RunComparison dispatches no invalidation command.
    /// </summary>
    protected virtual ICloudObject CreateInvalidationCommand(TorbeRo.Client.Options.SyncSettings settings)
    {
        return null;
    }

    /// <summary>
    /// Queues a SyncCopy of one node, placing it in the destination's subfolder that mirrors its
    /// position under sourceRoot. Trace: root key "docs/" and source key "docs/a/b/c.txt" with
    /// delimiter '/' give "a/b/c.txt", then parts a, b, c.txt, then folder parts a, b, so the
    /// target is destination.FromPathParts(["a","b"]).
    /// </summary>
    private void QueueSyncCopy(CloudNode source, StorageFolder destination, StorageFolder sourceRoot, IQueueCommand command)
    {
        Logger.Info(Resources2.StringTable.GetString107(), source, destination);
        List<ICloudObject> cmd = new List<ICloudObject>();
        StorageFolder m = null;

        // Math.Min keeps Substring in range when the source key is shorter than the root key; the
        // relative path is then empty.
        string pathSync = source.Key.Substring(Math.Min(sourceRoot.Key.Length, source.Key.Length));
        pathSync = pathSync.TrimStart(source.Settings.PathDelimiters);
        string[] items = pathSync.Split(source.Settings.PathDelimiters, StringSplitOptions.RemoveEmptyEntries);
        string[] path;
        if (items.Length == 0)
        {
            path = items;
        }
        else
        {
            // The last part is the item's own name, so it is dropped to leave only the folder
            // chain.
            path = new string[items.Length - 1];
            Array.Copy(items, 0, path, 0, path.Length);
        }

        //Check destination on Read-Only to avoid infinity loop.
        if (!CanWriteTo(destination))
        {
            // A destination that fails CanWriteTo aborts this copy with ApplicationException.
            // During ProcessSync, that exception ends RunComparison through its catch block.
            throw new ApplicationException(TorbeRo.Client.Properties.Resources.strIncorrectDestination);
        }

        if (path.Length == 0)
        {
            m = destination;
        }
        else
        {
            m = destination.FromPathParts(path);
        }

        Logger.Info(Resources2.StringTable.GetString108(), source, m);

        StorageFolder folderForEvent = destination;

        // The copy arguments come from the destination's item state, with no name and the
        // destination as parent.
        CopySettings copyData = folderForEvent.GetItemState().CreateArgs(null, destination);
        var obj = BuildCommand(source, m, copyData, CommandType.SyncCopy, null);
        TorbeRo.Client.Options.SyncSettings stgs = command.Tag() as TorbeRo.Client.Options.SyncSettings;
        if (stgs != null)
        {
            if (stgs.Headers != null)
            {
                obj.SetHeaders(stgs.Headers);
            }

            // Applies only when invalidation was prepared by RunComparison, so both Locker and the
            // list are set. Each qualifying copy adds one count to the shared lock and is
            // remembered for the invalidation command.
            if (stgs.InvalidateCloudFront && ShouldInvalidateCloudFront(destination) && stgs.Locker != null && stgs.ObjectsToInvalidate != null)
            {
                IOFile newobj = obj.Policy.GetFile(obj.Settings.Path);
                if (newobj.IsDirectory)
                {
                    stgs.Locker.Increment();
                    copyData.Provider(stgs.Locker);
                    stgs.ObjectsToInvalidate.Add(obj);
                }
            }
        }

        // Filter rules enabled for the destination decide compression, encryption and headers for
        // this copy.
        UploadRuleCollection dlgGroup = BuildFilterSet(command.Filter(), destination);

        this.ApplyCommandSettings(dlgGroup, (CommandBase)obj);

        cmd.Add(obj);
        DispatchCommands(cmd, command);
    }

    protected virtual List<ICloudObject> CreateVirtualFolderCommands(IQueueCommand command, CloudNode f, ManualResetEvent mreAclCopy, ManualResetEvent mreAfterFolders)
    {
        // The base contributes no commands for virtual folders in ProcessListing.
        return new List<ICloudObject>();
    }

    protected virtual void ProcessCreateFolder(IQueueCommand command)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        // Tag must be the new folder's name as a string; Policy is passed as the parent. The
        // encrypted args wrap GetCipher's result, which is null in the base.
        cmd.Add(new CreateFolderCommand(command.Policy(), this.CreateEncryptedArgs(this.GetCipher()), (string)(command.Tag())));
        DispatchCommands(cmd, command);
    }

    /// <summary>
    /// Wraps a single command in a one-item batch so that it follows the same dispatch path.
    /// </summary>
    protected void QueueCommand(ICloudObject command, IQueueCommand template)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        cmd.Add(command);
        DispatchCommands(cmd, template);
    }

    /// <summary>
    /// Stamps every command with the originating request before raising the handlers, so
    /// subscribers such as ResultCollector can match batches to requests. The handlers run
    /// synchronously on the calling thread. With no subscriber, the batch is only logged.
    /// </summary>
    protected void DispatchCommands(List<ICloudObject> cmd, IQueueCommand template)
    {
        foreach (ICloudObject comm in cmd)
        {
            comm.SetQueue(template);
        }

        if (progressHandlers != null)
        {
            Logger.Info(String.Format(Resources2.StringTable.GetString109(), cmd.Count));

            ExecutionEventArgs args = new ExecutionEventArgs(cmd, template);
            progressHandlers(this, args);
        }
        else
        {
            Logger.Info(Resources2.StringTable.GetString110());
        }
    }

    /// <summary>
    /// Dispatches a WaitCommand for the node, tagged with the caller's event, and returns it so
    /// that the caller can use it as the cancel token for a listing. Callers set the event in a
    /// finally block.
    /// </summary>
    protected WaitCommand StartWaitCommand(CloudNode f, ManualResetEvent mre, IQueueCommand data)
    {
        WaitCommand mreCmd = new WaitCommand(f, null);
        mreCmd.SetTag(mre);

        List<ICloudObject> cmd = new List<ICloudObject>();
        cmd.Add(mreCmd);
        DispatchCommands(cmd, data);

        return mreCmd;
    }

    /// <summary>
    /// Dispatches the SyncCommand ahead of any compare commands and returns it, so that
    /// RunComparison can poll IsRunning between steps.
    /// </summary>
    private SyncCommand StartSyncCommand(SyncCommand.SyncState cb, IQueueCommand data)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        SyncCommand wd = new SyncCommand(cb);
        cmd.Add(wd);
        DispatchCommands(cmd, data);

        return wd;
    }

    /// <summary>
    /// Downloads the first item into a new GUID-named folder under the directory named by an
    /// environment variable, then executes the downloaded copy. Load and Execute travel in one
    /// batch, in that order. The execute command is tagged with a clone of the source's ACL.
    /// </summary>
    protected void ProcessExecute(IQueueCommand command)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        String path = System.Environment.GetEnvironmentVariable(Resources2.StringTable.GetString111());
        // A new GUID per call keeps concurrent Execute requests from sharing a folder.
        path = System.IO.Path.Combine(path, System.Guid.NewGuid().ToString());
        System.IO.DirectoryInfo dir = new DirectoryInfo(path);
        if (!dir.Exists)
        {
            dir.Create();
        }

        StorageFolder dest = new LocalFolder(PhysicalFileSettings.Default, path);
        // The local file path is the temp folder combined with the item's Path, which is where the
        // LoadCommand is expected to place it.
        LocalFile src = new LocalFile(PhysicalFileSettings.Default, global::ChunkPathBuilder.Combine(path, ((CloudNode)command.Items()[0]).Path));

        cmd.Add(new LoadCommand((CloudNode)command.Items()[0], dest as StorageFolder));

        var noActionCmd = new ExecuteCommand((CloudNode)src, command.Policy());

        noActionCmd.SetTag(this.CloneAcl((CloudNode)command.Items()[0]));
        cmd.Add(noActionCmd);

        DispatchCommands(cmd, command);
    }

    /// <summary>
    /// Base clones the ACL through FakeCloudClientACL; subclasses can substitute their own copy.
    /// </summary>
    protected virtual object CloneAcl(CloudNode f)
    {
        return FakeCloudClientACL.Clone(f.Acl);
    }

    /// <summary>
    /// Builds a command without operation parameters. The object o is still passed through and
    /// becomes the command's tag.
    /// </summary>
    public ICloudObject CreateCommand(CloudNode source, StorageFolder destination, CommandType c, object o)
    {
        return this.BuildCommand(source, destination, null, c, o);
    }

    /// <summary>
    /// Maps a command kind to its concrete class and always stores o as the command's tag. Kinds
    /// not listed here, such as PutPolicy and the distribution kinds that ProcessCommand routes to
    /// it, throw NotImplementedException unless an override handles them.
    /// </summary>
    public virtual ICloudObject BuildCommand(CloudNode source, StorageFolder destination, OperationParams fData, CommandType c, object o)
    {
        ICloudObject res;

        switch (c)
        {

            case CommandType.Copy:
                res = new CopyCommand(source, destination, fData);
                break;

            case CommandType.Delete:
                res = new DeleteCommand(source, destination, fData);
                break;

            case CommandType.Execute:
                res = new ExecuteCommand(source, destination);
                break;

            case CommandType.GenerateACL:
                res = new GenerateAclCommand(source, destination);
                break;

            case CommandType.Load:
                res = new LoadCommand(source, destination);
                break;

            case CommandType.SyncCopy:
                res = new SyncCopyCommand(source, destination, fData);
                break;

            case CommandType.Restore:
                res = new RestoreCommand(source, destination, fData);
                break;

            case CommandType.Move:
                res = new MoveCommand(source, destination, fData);
                break;

            case CommandType.Rename:
                res = new RenameCommand(source, destination, fData);
                break;

            case CommandType.Upload:
                res = new UploadCommand(source, destination, fData);
                break;

            case CommandType.Wait:
                res = new WaitCommand(source, destination);
                break;

            case CommandType.SaveHeaders:
                res = new SaveHeadersCommand(source, (SourceHolder)o);
                break;

            case CommandType.DiffUpload:
                res = new DiffUploadCommand(source, destination, (EncryptionContext)o);
                ((EncryptionContext)o).SetTransform(this.GetCipher());
                break;

            case CommandType.DiffRestore:
                // Diff restore needs a real destination folder, so a null destination fails fast
                // with ArgumentNullException.
                if (destination == null)
                {
                    throw new ArgumentNullException(Resources2.StringTable.GetString112());
                }
                res = new DiffRestoreCommand(source, destination, (FileListInfo)o);
                break;

            case CommandType.DiffRestoreStream:
                res = new DiffRestoreStreamCommand(source, (StreamedFileList)o);
                break;

            default:
                throw new NotImplementedException(String.Format(Resources2.StringTable.GetString113(), c, (int)c));
        }

        res.SetTag(o);

        return res;
    }


    /// <summary>
    /// Each call creates its own BackgroundWorker, so several requests can run at once. Errors
    /// rethrown by OnDoWork surface in the static OnWorkerCompleted.
    /// </summary>
    public void RunInBackground(IQueueCommand command)
    {
        System.ComponentModel.BackgroundWorker backgroundRunner = new System.ComponentModel.BackgroundWorker();
        backgroundRunner.DoWork += new System.ComponentModel.DoWorkEventHandler(OnDoWork);
        backgroundRunner.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkerCompleted);
        backgroundRunner.RunWorkerAsync(command);
    }


    /// <summary>
    /// Progress subscriber that keeps only the batches belonging to one request, compared by
    /// reference.
    /// </summary>
    class ResultCollector
    {
        public List<ICloudObject> results;

        public IQueueCommand requestContext;

        public void CollectResults(object sender, ExecutionEventArgs e)
        {
            if (e != null && e.GetCommand() == requestContext)
            {
                this.results.AddRange(e.GetItems());
            }
        }
    }


    /// <summary>
    /// Subscribes a collector, runs ProcessCommand on the calling thread and unsubscribes in the
    /// finally block, so the handler never outlives the call. The result holds every command that
    /// this request dispatched during the call. Other subscribers still receive the same batches.
    /// </summary>
    public List<ICloudObject> ExecuteSynchronously(IQueueCommand command)
    {
        ResultCollector ch = new ResultCollector();

        ch.requestContext = command;

        ch.results = new List<ICloudObject>();

        ChangeHandler dccb = new ChangeHandler(ch.CollectResults);
        this.AddProgressHandler(dccb);
        try
        {
            this.ProcessCommand(ch.requestContext);
        }
        finally
        {
            RemoveProgressHandler(dccb);
        }

        return ch.results;
    }

    /// <summary>
    /// Worker body for RunInBackground. After ProcessCommand succeeds, it asks the request's queue
    /// manager to stop. OperationCanceledException is logged at debug level and swallowed. Other
    /// exceptions are logged and rethrown so that they reach OnWorkerCompleted. Finished handlers
    /// fire in every case, on the worker thread.
    /// </summary>
    protected virtual void OnDoWork(object s, System.ComponentModel.DoWorkEventArgs e)
    {
        try
        {
            IQueueCommand command = (IQueueCommand)e.Argument;

            this.ProcessCommand(command);

            if (command != null)
            {
                CommandQueueManager opChecker = command.Condition();
                if (opChecker != null)
                {
                    opChecker.RequestStop();
                }
                else
                {
                    Logger.Error(Resources2.StringTable.GetString114());
                }
            }
            else
            {
                Logger.Error(Resources2.StringTable.GetString115());
            }
        }
        catch (OperationCanceledException exception)
        {
            Logger.Debug(Resources2.StringTable.GetString116(), exception);
        }
        catch (Exception exception)
        {
            Logger.Error(Resources2.StringTable.GetString117(), exception);
            throw;
        }
        finally
        {
            if (finishedHandlers != null)
            {
                finishedHandlers(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Queues a SaveHeadersCommand for every file among the items. For folders, this means each
    /// listed node of kind File. Tag must be a SourceHolder.
    /// </summary>
    protected virtual void ProcessSaveHeaders(IQueueCommand command)
    {
        for (int i = 0; i < command.Items().Count; i++)
        {
            if (command.Items()[i] is StorageFolder)
            {
                ManualResetEvent mre = new ManualResetEvent(false);
                try
                {
                    // The WaitCommand doubles as the listing token, and its event is released in
                    // the finally block once the folder has been walked.
                    WaitCommand mreDest = StartWaitCommand((CloudNode)command.Items()[i], mre, command);

                    foreach (CloudNode f in ((StorageFolder)command.Items()[i]).IterateItems(mreDest))
                    {
                        // A command is built for every listed node, but only File nodes are
                        // dispatched.
                        var saveHeadersCmd = new SaveHeadersCommand(f, (SourceHolder)command.Tag());

                        if (f.Kind == ObjectType.File)
                        {
                            List<ICloudObject> run = new List<ICloudObject>();
                            run.Add(saveHeadersCmd);
                            DispatchCommands(run, command);
                        }
                    }
                }
                finally
                {
                    mre.Set();
                }
            }
            else
            {
                if (((CloudNode)command.Items()[i]).Kind == ObjectType.File)
                {
                    var saveHeadersCmd = new SaveHeadersCommand((CloudNode)command.Items()[i], (SourceHolder)command.Tag());
                    var run = new List<ICloudObject>();
                    run.Add(saveHeadersCmd);
                    DispatchCommands(run, command);
                }
            }
        }
    }

    /// <summary>
    /// Checks the rules in order and stops at the first one that matches. A rule that throws counts
    /// as a match, with a generic WarningMessage reason, so the node is skipped instead of failing
    /// the whole transfer. A null rule set skips nothing.
    /// </summary>
    private bool IsSkipped(CloudNode f, System.Collections.Generic.IEnumerable<IAccessRule> rules, ICommandVisitor visitor)
    {
        bool skipped = false;
        if (rules != null)
        {
            MessageBase reason;
            foreach (IAccessRule item in rules)
            {
                try
                {
                    skipped = item.Matches(f);
                    reason = item.Rule;

                }
                catch (Exception ex)
                {
                    skipped = true;
                    reason = new WarningMessage();
                    Logger.Error(ex);
                }

                if (skipped)
                {
                    Logger.Debug(Resources2.StringTable.GetString118(), f, reason);
                    // The skip and its reason are reported to the request's visitor, so the caller
                    // can see why the node was left out.
                    ReportFilterResult(visitor, f, reason);
                    break;
                }
            }
        }
        return skipped;
    }

    /// <summary>
    /// A null visitor is allowed, and the result is then simply not reported.
    /// </summary>
    protected void ReportFilterResult(ICommandVisitor cllb, CloudNode f, MessageBase r)
    {
        if (cllb != null)
        {
            cllb.Visit(new ContextEventArgs(f, r));
        }
    }

    /// <summary>
    /// Shared path for copy, upload, load, restore, move and rename. Items are processed files
    /// first. Each folder is expanded lazily through a HeadedSequence, and each node is checked
    /// against the skip rules. The method computes the node's target folder and operation
    /// parameters, builds the command and, for move or rename, wires pending counters per old
    /// folder path, then queues the command alone.
    /// </summary>
    protected virtual void ProcessTransferCommands(StorageFolder destination, IQueueCommand command)
    {

        UserResponseHandler resolveResult = null;
        // Matching settings types on both sides use the subclass's response handler; otherwise a
        // plain handler is used. Either way it is preset to Yes.
        if (destination.Settings.GetType() == command.Target().Settings.GetType())
        {
            resolveResult = this.CreateResponse();
        }
        else
        {
            resolveResult = new UserResponseHandler();
        }
        resolveResult.Response(UserResponse.Yes);

        //copy dir below copy files
        ((List<CloudNode>)command.Items()).Sort(delegate(CloudNode file1, CloudNode file2)
        {
            if (file1 is IOFile && file2 is StorageFolder)
            {
                return -1;
            }
            if (file1 is StorageFolder && file2 is IOFile)
            {
                return 1;
            }
            return 0;
        });

        // Rules are filtered once against the request Target and then reused for every file
        // command.
        UploadRuleCollection fileResult = this.BuildFilterSet(command.Filter(), command.Target());


        // One event is shared by the WaitCommands of all folder items. It is set only in the outer
        // finally block, after every item has been processed.
        ManualResetEvent windowClosing = new ManualResetEvent(false);
        try
        {
            for (int i = 0; i < command.Items().Count; i++)
            {
                // Yields the item itself first and then, for folders, the folder's listed
                // contents, so a folder's own command comes before its children's.
                HeadedSequence sequence = new HeadedSequence((CloudNode)command.Items()[i]);
                StorageFolder item = null;

                ItemCache enc = this.GetCipher();

                if (command.Items()[i] is StorageFolder)
                {
                    item = (StorageFolder)command.Items()[i];
                    WaitCommand mreSource = StartWaitCommand((CloudNode)command.Items()[i], windowClosing, command);
                    sequence.SetRest(((StorageFolder)command.Items()[i]).IterateItems(mreSource));
                }

                //create dictionaries for renaming folders
                Dictionary<String, PendingCounter> newPaths = new Dictionary<String, PendingCounter>();

                try
                {
                    // The top folder's counter receives one extra increment that lasts for the
                    // whole loop and is removed in the finally block below. This keeps the counter
                    // above the count of queued children while more are still being listed.
                    if (item != null)
                    {
                        var path = item.SplitPath();
                        var tempPath = String.Join(Resources2.StringTable.GetString119(), path);
                        if (!newPaths.ContainsKey(tempPath))
                        {
                            var t = new PendingCounter(tempPath);
                            t.Increment();
                            newPaths.Add(tempPath, t);
                        }
                    }

                    foreach (CloudNode srcFile in sequence)
                    {
                        // A running Timestamp stops the listing of the current item only. The
                        // outer loop continues and runs the same check on the next item.
                        if (command.Timestamp() != null && command.Timestamp().IsRunning)
                        {
                            Logger.Debug(Resources2.StringTable.GetString120());
                            break;
                        }

                        Logger.Debug(Resources2.StringTable.GetString121() + srcFile);

                        bool itemIsSkipped = this.IsSkipped(srcFile, command.Rules(), command.Mode());
                        if (itemIsSkipped)
                        {
                            continue;
                        }

                        CommandType currentCommand = command.CommandKind();

                        StorageFolder newDest = null;

                        string pathSync = null;
                        // When IsEnabled, the relative path is taken from the top item's parent
                        // (or from destination if it has none), so the top folder's name is kept.
                        // For example, item "photos/2020" with srcFile "photos/2020/a.jpg" gives
                        // "2020/a.jpg", and the folder parts are ["2020"].
                        if (command.IsEnabled())
                        {
                            if (command.Items()[i] == srcFile)
                            {
                                // The top item itself keeps only its name, so it has no folder
                                // parts and its target is Target.
                                pathSync = srcFile.Name;
                            }
                            else
                            {
                                CloudNode source = ((CloudNode)command.Items()[i]).Parent ?? destination;
                                pathSync = srcFile.Key.Substring(Math.Min(source.Key.Length, srcFile.Key.Length));
                                pathSync = pathSync.TrimStart(srcFile.Settings.PathDelimiters);
                            }
                        }
                        else
                        {
                            // Without IsEnabled, the path is relative to destination itself.
                            pathSync = srcFile.Key.Substring(Math.Min(destination.Key.Length, srcFile.Key.Length));
                            pathSync = pathSync.TrimStart(srcFile.Settings.PathDelimiters);
                        }
                        string[] items = pathSync.Split(srcFile.Settings.PathDelimiters, StringSplitOptions.RemoveEmptyEntries);
                        string[] path;
                        bool useSimpleWay;
                        if (items.Length == 0)
                        {
                            path = items;
                            useSimpleWay = true;
                        }
                        else
                        {
                            path = new string[items.Length - 1];
                            Array.Copy(items, 0, path, 0, path.Length);

                            // A request Path replaces the first folder part, so that the contents
                            // of a renamed top folder land under the new name. For example, parts
                            // ["2020","x"] with Path "2021" become ["2021","x"]. Renames of nested
                            // items then run as moves.
                            if (path.Length > 0 && command.Path() != null)
                            {
                                path[0] = command.Path();
                                useSimpleWay = false;
                                if (currentCommand == CommandType.Rename)
                                {
                                    currentCommand = CommandType.Move;
                                }
                            }
                            else
                            {
                                useSimpleWay = true;
                            }
                        }

                        //Check destination on Read-Only to avoid infinity loop.
                        if (!CanWriteTo(command.Target()))
                        {
                            throw new ApplicationException(TorbeRo.Client.Properties.Resources.strIncorrectDestination);
                        }

                        // No folder parts means the node goes straight into Target; otherwise the
                        // matching subfolder under Target is used.
                        if (path.Length == 0)
                        {
                            newDest = command.Target();
                        }
                        else
                        {
                            newDest = command.Target().FromPathParts(path);
                        }

                        // When the Tag already has the right parameter type, that same instance is
                        // reused for every node, so the Target, Path and Profile values set below
                        // are written onto one shared object.
                        OperationParams eventData;
                        if (currentCommand == CommandType.Move)
                        {
                            if (command.Tag() is ActiveOperationHolder)
                            {
                                // Move reuses an ActiveOperationHolder from the tag or creates one
                                // through CreateSyncArgs. Its target is the request Target.
                                eventData = (ActiveOperationHolder)command.Tag();
                            }
                            else
                            {
                                eventData = this.CreateSyncArgs();
                            }

                            ((CopySettings)eventData).Target(command.Target());
                        }
                        else if (currentCommand == CommandType.Rename)
                        {
                            // Rename reuses or creates ExtendedCommandParameters, targeted at the
                            // request Policy.
                            if (command.Tag() is ExtendedCommandParameters)
                            {
                                eventData = (ExtendedCommandParameters)command.Tag();
                            }
                            else
                            {
                                eventData = new ExtendedCommandParameters();
                            }

                            ((ExtendedCommandParameters)eventData).Target(command.Policy());
                        }
                        else
                        {
                            if (command.Tag() is CopySettings)
                            {
                                eventData = (CopySettings)command.Tag();
                            }
                            else
                            {
                                eventData = CreateDefaultArgs();
                            }

                            ((CopySettings)eventData).Target((currentCommand == CommandType.Rename) ? command.Policy() : command.Target());
                        }

                        // With the simple path rule, the request Path is passed on as the target
                        // name. Otherwise, when the first item is a file, GetFileTargetName
                        // supplies the name.
                        if (useSimpleWay && !String.IsNullOrEmpty(command.Path()))
                        {
                            ((CopySettings)eventData).Path(command.Path());
                        }
                        else
                        {
                            if (command.Items() != null && command.Items().Count > 0)
                            {
                                IOFile fileBase = command.Items()[0] as IOFile;
                                if (fileBase != null)
                                {
                                    ((CopySettings)eventData).Path(this.GetFileTargetName(fileBase));
                                }
                            }
                        }

                        //re-use encryption settings.
                        if (eventData is CopySettings)
                        {
                            ((CopySettings)eventData).Profile(enc);
                        }

                        // The Tag is passed as o, so it becomes the command's tag as well.
                        var cmd = BuildCommand(srcFile, newDest, eventData, currentCommand, command.Tag());

                        if (cmd != null)
                        {
                            
                            // When the Tag is CopySettings, its callback is attached instead of
                            // the settings object itself.
                            if (command.Tag() is CopySettings)
                            {
                                cmd.Attach(((CopySettings)command.Tag()).Callback());
                            }
                            else
                            {
                                cmd.Attach(command.Tag());
                            }


                            ((CommandBase)cmd).SetStrategy(resolveResult);
                            // Move and rename wire up counters. A folder command is bound to the
                            // counter keyed by its own path. Every command increments the counter
                            // of its parent path and registers it. For example, old path
                            // ["a","b","c.txt"] increments the counter for a and b joined.
                            if (command.CommandKind() == CommandType.Move || command.CommandKind() == CommandType.Rename)
                            {
                                //update file count for old folders
                                var oldPath = cmd.Settings.SplitPath();
                                var fdFileRes = (IHeaderProvider)cmd.Status;

                                //for move/delete folder itself
                                if (cmd.Settings is StorageFolder)
                                {
                                    var tempPath = String.Join(Resources2.StringTable.GetString119(), oldPath);
                                    if (!newPaths.ContainsKey(tempPath))
                                    {
                                        newPaths.Add(tempPath, new PendingCounter(tempPath));
                                    }
                                    fdFileRes.SetHeader(newPaths[tempPath]);
                                }

                                //for move/delete folder content
                                var tempPath1 = String.Join(Resources2.StringTable.GetString119(), oldPath, 0, oldPath.Length - 1);
                                if (!newPaths.ContainsKey(tempPath1))
                                {
                                    newPaths.Add(tempPath1, new PendingCounter(tempPath1));
                                }
                                newPaths[tempPath1].Increment();
                                ((CopySettings)fdFileRes).Provider(newPaths[tempPath1]);
                            }

                            // Filter rules are applied only to non-folder commands.
                            if (!(cmd.Settings is StorageFolder))
                            {
                                this.ApplyCommandSettings(fileResult, (CommandBase)cmd);
                            }
                            this.QueueCommand(cmd, command);
                        }
                    }
                }
                finally
                {
                    // Releases the extra count taken on the top folder's counter, even when
                    // listing or queuing throws.
                    if (item != null)
                    {
                        var path = item.SplitPath();
                        var tempPath = String.Join(Resources2.StringTable.GetString119(), path);
                        if (newPaths.ContainsKey(tempPath))
                        {
                            newPaths[tempPath].Decrement();
                        }
                    }
                }
            }
        }
        finally
        {
            // Releases every WaitCommand dispatched for source folders in this request.
            windowClosing.Set();
        }
    }


    /// <summary>
    /// A null rule set or folder yields an empty collection, which makes ApplyCommandSettings
    /// return immediately.
    /// </summary>
    protected virtual UploadRuleCollection BuildFilterSet(UploadRuleCollection rules, StorageFolder folder)
    {
        if (rules == null || folder == null)
        {
            return new UploadRuleCollection();
        }

        return rules.GetEnabledRulesFor(folder.Settings);
        
    }

    /// <summary>
    /// Folds the rules into the command. needSkip and needEnc are tri-state: null when no rule of
    /// that kind exists, false when every rule of that kind skipped the name, and true once one
    /// applied. For example, two compression rules where the first skips and the second matches
    /// give false, then true, so compression stays on. Only the all-skipped case forces the feature
    /// off afterwards.
    /// </summary>
    protected void ApplyCommandSettings(UploadRuleCollection rules, CommandBase command)
    {
        if (rules == null || command == null || rules.Count == 0)
            return;

        bool? needSkip = null;
        bool? needEnc = null;
        foreach (UploadRule rule in rules)
        {
            if (rule is CompressionRules)
            {
                if (rule.Filter.SkipByFileName(command.Settings.Name))
                {
                    if (!needSkip.HasValue)
                        needSkip = false;
                }
                else
                {
                    command.SetUseCompression(true);
                    needSkip = true;
                }
            }
            else if (rule is EncryptionRules)
            {
                if (rule.Filter.SkipByFileName(command.Settings.Name))
                {
                    if (!needEnc.HasValue)
                        needEnc = false;
                }
                else
                {
                    // When several encryption rules apply, the last one processed supplies the
                    // settings.
                    command.SetEncryptionSettings(((EncryptionRules)rule).EncryptionSettings.GetEncryptionSettings());
                    needEnc = true;
                }
            }
            else if (rule is HttpHeadersRules)
            {
                if (!rule.Filter.SkipByFileName(command.Settings.Name))
                {
                    // Header rules apply only when the command has no headers yet or defers to the
                    // global defaults, so explicit per-command headers are left untouched.
                    if (command.Headers == null || command.Headers.GetKeepHeaders() == KeepHeadersType.UseGlobalDefaults)
                    {
                        if (command.Headers == null)
                            command.SetHeaders(new HeaderSet());

                        // Each applying rule overwrites the keep type, so the last one wins.
                        // Header names already present are never replaced, so for each name the
                        // first rule that supplies it wins.
                        command.Headers.KeepType = ((HttpHeadersRules)rule).KeepHeaders;

                        foreach (HttpFileHeader hd in ((HttpHeadersRules)rule).Headers)
                        {
                            if(!command.Headers.ContainsKey(hd.Name))
                                command.Headers.Add(hd.Name, hd);
                        }
                    }
                }
            }
        }

        if (needSkip == false)
        {
            // Compression is explicitly cleared only when compression rules existed and every one
            // of them skipped this name.
            command.SetUseCompression(false);
        }

        if (needEnc == false)
        {
            // Empty encryption settings are set only when encryption rules existed and every one
            // of them skipped this name.
            command.SetEncryptionSettings(new EncryptionSettings());
        }

    }

    protected virtual void ProcessMove(IQueueCommand command)
    {
        // A move uses the request Policy as the base destination.
        this.ProcessTransferCommands(command.Policy(), command);
    }

    /// <summary>
    /// Does nothing for an empty request. A local or cached first item is renamed directly in its
    /// parent folder with the request Path as the new name, and only that item is handled. Any
    /// other node type goes through the transfer path with its parent as destination.
    /// </summary>
    protected virtual void ProcessRename(IQueueCommand command)
    {
        List<ICloudObject> cmd = new List<ICloudObject>();
        if (command.Items().Count == 0)
        {
            return;
        }

        if (command.Items()[0] is LocalFile ||
            command.Items()[0] is LocalFolder ||
            command.Items()[0] is CachedFile ||
            command.Items()[0] is CachedFolder)
        {
            CopySettings eventData = new CopySettings(command.Path());
            RenameCommand rename = new RenameCommand((CloudNode)command.Items()[0], (StorageFolder)((CloudNode)command.Items()[0]).Parent, eventData);
            cmd.Add(rename);
            DispatchCommands(cmd, command);
        }
        else
        {
            this.ProcessTransferCommands((StorageFolder)((CloudNode)command.Items()[0]).Parent, command);
        }
    }

    protected virtual bool CanWriteTo(StorageFolder folder)
    {
        // Base allows every destination; subclasses can block read-only targets.
        return true;
    }

    protected virtual List<CloudNode> GetChildren(StorageFolder folder, CancelToken token)
    {
        // Recursive listing used by ProcessDelete. Subclasses can change what a folder delete
        // covers.
        return folder.CollectItems(token);
    }

    /// <summary>
    /// Deletes each item in its own batch, without listing folder contents, with recursion on and
    /// no counters.
    /// </summary>
    protected void ProcessDeleteItems(IQueueCommand command)
    {
        for (int i = 0; i < command.Items().Count; i++)
        {
            List<ICloudObject> cmd = new List<ICloudObject>();
            ICloudObject eventData = BuildCommand((CloudNode)command.Items()[i], null, new RunState(true), CommandType.Delete, null);
            cmd.Add(eventData);
            DispatchCommands(cmd, command);
        }
    }

    /// <summary>
    /// For each item, collects the item and, for ordinary folders, all of its children. It builds a
    /// delete command for every node, orders the commands by PathComparer, gives them the shared
    /// Yes handler, wires pending counters and dispatches the whole set as one batch per item.
    /// </summary>
    protected virtual void ProcessDelete(IQueueCommand command)
    {
        //del dir below del FileBucket that is below del dir
        ((List<CloudNode>)command.Items()).Sort(delegate(CloudNode file1, CloudNode file2)
        {
            if (file1 is IOFile && file2 is StorageFolder)
            {
                return -1;
            }
            if (file1 is StorageFolder && file2 is IOFile)
            {
                return 1;
            }
            return 0;
        });

        // One handler, preset to Yes, is shared by every delete command in the request.
        PromptResponseHandler fileResult = new PromptResponseHandler();
        fileResult.Response(UserResponse.Yes);

        for (int i = 0; i < command.Items().Count; i++)
        {
            List<ICloudObject> cmd = new List<ICloudObject>();

            // Each item gets its own event, released in the finally block once its children have
            // been listed and dispatched.
            ManualResetEvent windowClosing = new ManualResetEvent(false);
            try
            {
                List<CloudNode> gfiles = new List<CloudNode>();
                gfiles.Add((CloudNode)command.Items()[i]);
                // External buckets are not listed; only the bucket node itself is deleted.
                if (command.Items()[i] is StorageFolder && ((CloudNode)command.Items()[i]).Kind != ObjectType.ExternalBucket)
                {
                    WaitCommand mreSource = StartWaitCommand((CloudNode)command.Items()[i], windowClosing, command);

                    var items = this.GetChildren((StorageFolder)command.Items()[i], mreSource);

                    gfiles.AddRange(items);
                }

                gfiles.Sort(new ItemNameComparer());

                foreach (CloudNode f in gfiles)
                {
                    if (f.Kind == ObjectType.ExternalBucket)
                    {
                        // Base CreateExternalBucketCommand throws NotSupportedException, so
                        // deleting an external bucket needs a subclass override.
                        cmd.Add(CreateExternalBucketCommand(f));
                    }
                    else
                    {
                        // Recursion defaults to on; a RunState in Tag overrides it with its
                        // secondary flag.
                        bool needRecurseDeletion = true;
                        RunState delArgs = command.Tag() as RunState;
                        if (delArgs != null)
                        {
                            needRecurseDeletion = delArgs.GetSecondaryFlag();
                        }

                        var del = BuildCommand(f, null, new RunState(needRecurseDeletion), CommandType.Delete, null);
                        if (del != null)
                        {
                            cmd.Add(del);
                        }
                    }
                }

                cmd.Sort(new PathComparer(false));
                foreach (CommandBase update in cmd)
                {
                    update.SetStrategy(fileResult);
                }

                Dictionary<String, PendingCounter> nums = new Dictionary<string, PendingCounter>();
                PendingCounter num = new PendingCounter();
                // DeleteVersions uses one shared counter. The item's own command holds it as
                // primary, and every other command increments it and holds it as secondary. For
                // example, a folder with three children gets a counter that is incremented three
                // times.
                for (int j = 0; j < cmd.Count; j++)
                {
                    //don't process delete of ExternalBuckets
                    if (cmd[j].CommandKind() != CommandType.RemoveExternalBucket)
                    {
                        if (command.CommandKind() == CommandType.DeleteVersions)
                        {
                            RunState fd = (RunState)cmd[j].Status;
                            if (cmd[j].Settings == command.Items()[i])
                            {
                                fd.SetPrimaryCounter(num);
                            }
                            else
                            {
                                num.Increment();
                                fd.SetSecondaryCounter(num);
                            }
                        }
                        else
                        {
                            // Plain deletes use path-keyed counters. A folder command holds the
                            // counter keyed by its own path as primary, and every command
                            // increments the counter of its parent path and holds it as secondary.
                            // For example, file a/b/c.txt increments a/b's counter, while folder
                            // a/b also becomes primary on that counter and increments a's.
                            var path = cmd[j].Settings.SplitPath();
                            RunState fd = (RunState)cmd[j].Status;

                            //for move/delete folder itself
                            if (cmd[j].Settings is StorageFolder)
                            {
                                var tempPath = String.Join(Resources2.StringTable.GetString119(), path);
                                if (!nums.ContainsKey(tempPath))
                                {
                                    nums.Add(tempPath, new PendingCounter(tempPath));
                                }
                                fd.SetPrimaryCounter(nums[tempPath]);
                            }

                            //for move/delete folder content
                            var tempPath1 = String.Join(Resources2.StringTable.GetString119(), path, 0, path.Length - 1);
                            if (!nums.ContainsKey(tempPath1))
                            {
                                nums.Add(tempPath1, new PendingCounter(tempPath1));
                            }
                            nums[tempPath1].Increment();
                            fd.SetSecondaryCounter(nums[tempPath1]);
                        }
                    }
                }

                if (i == command.Items().Count - 1)
                {
                    this.DispatchCommands(cmd, command);
                }
                else
                {
                    this.DispatchCommands(cmd, command);
                }
            }
            finally
            {
                windowClosing.Set();
            }
        }
    }

    /// <summary>
    /// Entry point for every request. It logs the kind, routes to the matching handler and logs
    /// again when routing returns. Most handlers only dispatch commands, so the work itself runs
    /// wherever the progress subscribers send it. Kinds not listed get one CreateCommand per item.
    /// </summary>
    public virtual void ProcessCommand(IQueueCommand command)
    {
        Logger.Info(Resources2.StringTable.GetString122(), command.CommandKind());
        switch (command.CommandKind())
        {
            case CommandType.Copy:
            case CommandType.Load:
            case CommandType.Upload:
            case CommandType.SyncCopy:
            case CommandType.Restore:
            case CommandType.ContinueUpload:
                // A plain copy of a single item with no Policy becomes one direct command; every
                // other transfer goes through the folder-expanding path with Policy as
                // destination.
                if (command.Policy() == null && command.CommandKind() == CommandType.Copy && command.Items().Count == 1)
                {
                    var data = this.CreateCommand((CloudNode)command.Items()[0], command.Target(),
                                      command.CommandKind(),
                                      command.Tag());
                    this.QueueCommand(data, command);
                }
                else
                {

                    this.ProcessTransferCommands(command.Policy(), command);
                }
                break;

            case CommandType.Move:
                ProcessMove(command);
                break;

            case CommandType.Delete:
            case CommandType.DeleteVersions:

                this.ProcessDelete(command);
                break;

            case CommandType.Rename:
                ProcessRename(command);
                break;

            case CommandType.CreateFolder:
                ProcessCreateFolder(command);
                break;

            case CommandType.Execute:
                ProcessExecute(command);
                break;

            case CommandType.SaveACL:
            case CommandType.ForceACL:
                this.ProcessListing(command);
                break;

            case CommandType.SaveHeaders:
                ProcessSaveHeaders(command);
                break;

            case CommandType.Sync:
                this.ProcessSync(command);
                break;

            case CommandType.SyncAfterCompare:
                this.ProcessSyncAfterCompare(command);
                break;

            case CommandType.Compare:
                this.ProcessCompare(command);
                break;

            case CommandType.PutPolicy:
                // The Tag doubles as operation parameters when it is an OperationParams, and is
                // null otherwise. The base BuildCommand has no PutPolicy case.
                var ev = BuildCommand((CloudNode)command.Items()[0], command.Target(), command.Tag() as OperationParams, command.CommandKind(),
                               command.Tag());

                var ccmd = new List<ICloudObject>();
                ccmd.Add(ev);
                DispatchCommands(ccmd, command);

                break;

            case CommandType.StreamUpload:
                this.ProcessStreamUpload(command);
                break;

            case CommandType.StreamDownload:
                this.ProcessStreamDownload(command);
                break;

            case CommandType.CreateDistribution:
            case CommandType.EditDistribution:
                
            case CommandType.DeleteDistribution:
                
            case CommandType.ChangePrivateContentDistribution:
                
            case CommandType.CreateStreamingDistribution:
                
            case CommandType.EditStreamingDistribution:
                
            case CommandType.DeleteStreamingDistribution:
            case CommandType.CreateDistribution2:
                // Distribution requests have no source node; the command is built from Target and
                // Tag alone.
                var s = this.CreateCommand(null, command.Target(), command.CommandKind(), command.Tag());
                this.QueueCommand(s, command);
                break;

            default:
                {
                    List<ICloudObject> cmd = new List<ICloudObject>();
                    // Each item must be a CloudNode. All resulting commands are sent together as
                    // one batch.
                    foreach (CloudNode s1 in command.Items())
                    {
                        cmd.Add(this.CreateCommand(s1, command.Target(), command.CommandKind(), command.Tag()));
                    }
                    DispatchCommands(cmd, command);
                    break;
                }
        }

        Logger.Info(Resources2.StringTable.GetString123());
    }

    /// <summary>
    /// Used by ProcessTransferCommands when the Tag is not CopySettings.
    /// </summary>
    public virtual CopySettings CreateDefaultArgs()
    {
        return new CopySettings();
    }

    public virtual CopySettings CreateNamedArgs(string s)
    {
        return this.CreateArgs(s, null);
    }

    public virtual CopySettings CreateArgs(string s, StorageFolder parent)
    {
        return new CopySettings(s, parent);
    }

    /// <summary>
    /// Base returns null, so transfers get a null profile, DiffUpload contexts a null transform,
    /// and CreateFolder args null data.
    /// </summary>
    public virtual ItemCache GetCipher()
    {
        return null;
    }

    /// <summary>
    /// Used for moves whose Tag is not already an ActiveOperationHolder.
    /// </summary>
    public virtual ActiveOperationHolder CreateSyncArgs()
    {
        return new ActiveOperationHolder();
    }

    public virtual DataHolder CreateEncryptedArgs(ItemCache p)
    {
        DataHolder result = new DataHolder();
        result.SetData(p);
        return result;
    }

    public virtual StreamSourceInfo CreateStreamArgs(Stream stream)
    {
        return new StreamSourceInfo(stream);
    }

    /// <summary>
    /// Uses ParallelDownload when CopyCommandFactory allows it for the source. That path requires
    /// an IOFile source and a LocalFolder destination, or the casts throw.
    /// </summary>
    public virtual CopyCommand CreateCopyCommand(CloudNode source, StorageFolder destination, OperationParams fileData)
    {
        if (CopyCommandFactory.CanUseParallelDownload(source))
        {
            return new ParallelDownload((IOFile)source, (LocalFolder)destination, fileData);
        }

        return new CopyCommand(source, destination, fileData);
    }

}
