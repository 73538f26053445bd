/*
 * Runs command queues on a pool of background workers and publishes aggregate progress for them.
 * Commands are enqueued through a CommandExecutor, whose progress callback
 * (commandExecutor_Execute) turns item lists into QueueItem groups on the command's queue. Workers
 * sleep on per-worker AutoResetEvents until WakeWorkers signals them, then take groups round-robin
 * from all registered queues. Queues leave the shared list on cancellation or on a state change
 * when they do not accept further work, raising Finished. Queue callbacks recompute totals,
 * progress and transfer rates into fields that the getters read. The `queues` list is locked on
 * itself, and the worker dictionary is locked on xLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Properties;
using Resources2;

// Класс для управления очередями во время выполнения
public class JobQueue
{
    #region Singleton
    /// <summary>
    /// Created lazily by GetInstance; the constructor starts the workers and subscribes to
    /// thread-count changes.
    /// </summary>
    private static JobQueue instance;

    private List<CommandQueueManager> queues;
    /// <summary>
    /// Position of the next queue to poll in FindAvailableQueue, kept across calls so that work is
    /// spread over the queues in turn.
    /// </summary>
    private int _QueueIndex;
    private int totalFiles;
    private int completedCount;
    private int pendingCount;
    private int processedCount;
    private int averageLoad;
    private long transferRate;
    private long primaryRate;
    private long secondaryRate;
    private int activeCount;

    /// <summary>
    /// One wake-up event per worker; a worker blocks on its event and is only removed from here by
    /// its own finally block, by checkForDeadThreads, or by the finalizer.
    /// </summary>
    private readonly Dictionary<BackgroundWorker, AutoResetEvent> managedThreads = new Dictionary<BackgroundWorker, AutoResetEvent>();
    private object xLock = new object();

    protected JobQueue()
    {
        averageLoad = 0;
        _QueueIndex = 0;
        SetActiveCount(0);
        queues = new List<CommandQueueManager>();
        createBackgroundThreads();
        ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCountChanged += new EventHandler(AdvancedOptions_ThreadCountChanged);
    }

    //инстанциация
    public static JobQueue GetInstance()
    {
        if (instance == null)
            instance = new JobQueue();
        return instance;
    }
    #endregion

    #region Events
    private event EventHandler Changed;
    private event EventHandler UploadStarted;
    private event ItemEventHandler EntryAdded;
    private event SessionEventHandler Finished;

    public void AddChanged(EventHandler handler)
    {
        Changed += handler;
    }

    public void RemoveChanged(EventHandler handler)
    {
        Changed -= handler;
    }

    public void AddUploadStarted(EventHandler handler)
    {
        UploadStarted += handler;
    }

    public void RemoveUploadStarted(EventHandler handler)
    {
        UploadStarted -= handler;
    }

    public void AddEntryAdded(ItemEventHandler handler)
    {
        EntryAdded += handler;
    }

    public void RemoveEntryAdded(ItemEventHandler handler)
    {
        EntryAdded -= handler;
    }

    public void AddFinished(SessionEventHandler handler)
    {
        Finished += handler;
    }

    public void RemoveFinished(SessionEventHandler handler)
    {
        Finished -= handler;
    }

    // Cобытие для метода расчета прогресса
    protected void OnChanged(EventArgs mE)
    {
        if (Changed != null)
            Changed(this, mE);
    }

    protected void OnEntryAdded(QueueEntryEventArgs mE)
    {
        if (EntryAdded != null)
            EntryAdded(this, mE);
    }
    #endregion

    #region Sufaces
    /// <summary>
    /// Запуск потоков работы с очередью если они остановлены.
    /// </summary>
    public void WakeWorkers()
    {
        Logger.Info(StringTable.GetString171());
        // Every worker is signalled, including one already running; an AutoResetEvent set while
        // nobody waits stays signalled, so that worker passes its next WaitOne immediately.
        lock (xLock) {
            foreach (var mThread in managedThreads.Values)
                mThread.Set();
        }
    }

    private void commandExecutor_Execute(object mSender, ExecutionEventArgs mE)
    {
        // Items can only be enqueued when the command has a queue attached; EnqueueItemTracked and
        // ExecuteBatch attach it before execution starts.
        if (mE.GetCommand().Condition() != null) {
            Logger.Info(string.Format(StringTable.GetString172(), mE.GetItems().Count));
            // Above 100 items the list is enqueued in groups of 100, e.g. 250 items become batches
            // of 100, 100 and 50.
            if (mE.GetItems().Count > 100) {
                int batchIndex = 0;
                int endIndex;
                do {
                    List<QueueItem> batch = new List<QueueItem>();
                    endIndex = Math.Min((batchIndex + 1) * 100, mE.GetItems().Count);
                    for (int index = batchIndex * 100; index < endIndex; index++) {
                        batch.Add(new QueueItem(mE.GetItems()[index], mE.GetIsRunning()));
                    }
                    mE.GetCommand().Condition().Enqueue(batch);
                    batchIndex++;
                } while (endIndex != mE.GetItems().Count);
                return;
            }
            // For 100 items or fewer, one group holds them all, and each QueueItem carries the
            // executor's running flag.
            List<QueueItem> queueItems = new List<QueueItem>();
            foreach (ICloudObject item in mE.GetItems()) {
                queueItems.Add(new QueueItem(item, mE.GetIsRunning()));
            }
            mE.GetCommand().Condition().Enqueue(queueItems);
            // A queue whose items are not marked running is woken here; when they are already
            // running, only a log entry is written.
            if (!mE.GetIsRunning()) {
                mE.GetCommand().Condition().Wake();
                return;
            }
            Logger.Info(StringTable.GetString173());
            return;
        }
        Logger.Error(StringTable.GetString174());
    }

    // Общий размер файлов выполниемых операций
    public long GetRemainingSize()
    {
        // Sums the total bytes of every queue and subtracts the bytes reported active, e.g. queues
        // with 1000/200 and 500/100 give 1200.
        long result = 0;
        long totalBytesTransfered = 0;
        lock (queues) {
            foreach (var queue in queues) {
                result += queue.TotalBytes;
                totalBytesTransfered += queue.ActiveBytes;
            }
        }
        return result - totalBytesTransfered;
    }

    // Удалить очередь из набора
    public void RemoveItem(CommandQueueManager mQueue)
    {
        bool isRemoved;
        lock (queues) {
            // The Remove result makes a second removal of the same queue (cancel request plus a
            // state change) a no-op, so Finished is raised only once per queue, and it is raised
            // outside the lock.
            isRemoved = queues.Remove(mQueue);
        }
        if (isRemoved && Finished != null) {
            Finished(this, new QueueEventArgs(mQueue));
        }
    }

    private void queue_CancelRequested(object sender, EventArgs e)
    {
        RemoveItem((CommandQueueManager)sender);
    }

    private void internalHandleRemove(object sender, EventArgs e)
    {
        CommandQueueManager mQueue = sender as CommandQueueManager;
        if (mQueue == null)
            return;
        // Queues flagged as accepting work stay registered on any state change; all others are
        // removed at their first state change.
        if (mQueue.AcceptsWork) {
            return;
        }
        RemoveItem(mQueue);
    }

    private void backgroundQueueTask_RunWorkerCompleted(object mSender, RunWorkerCompletedEventArgs mE)
    {
        if (mE.Error != null)
        {
            // Errors thrown out of doWork_DoWork end up here, where they are logged and passed on
            // to the thread-exception notifier.
            Logger.Error(Resources.strQManagerWorkerThreadFailed, mE.Error);
            ThreadExceptionNotifier.RaiseThreadException(mE.Error);
        }
    }

    // Получить доступную очередь для работы
    private List<QueueItem> FindAvailableQueue(out CommandQueueManager outQueue)
    {
        lock (queues) {
            if (queues.Count == 0) {
                outQueue = null;
                return null;
            }
            // чтобы циклически доходить до конца очереди
            if (_QueueIndex >= queues.Count) 
                _QueueIndex = 0;
            
            // The starting position marks a full lap, e.g. with 3 queues and index 2, queues 2, 0
            // and 1 are tried and the search stops when the index returns to 2.
            int currentIndex = _QueueIndex;

            do {
                outQueue = queues[_QueueIndex];

                // The argument tells the queue whether it has no skipped items.
                List<QueueItem> queueItemToRun = queues[_QueueIndex].TakeNextGroup(queues[_QueueIndex].SkippedCount == 0);

                // определяем следующий индекс
                if (_QueueIndex + 1 < queues.Count) 
                    _QueueIndex = _QueueIndex + 1;
                else if (queues.Count > 0) 
                    _QueueIndex = 0;

                if (queueItemToRun != null)
                {
                    return queueItemToRun;
                }
            } while (currentIndex != _QueueIndex);
            // A full lap without a group means no queue has work right now.
            outQueue = null;
            return null;
        }
    }

    private void doWork_DoWork(object mSender, DoWorkEventArgs mE)
    {
        BackgroundWorker currentThread = (BackgroundWorker)mSender;

        AutoResetEvent resetEvent = null;

        lock (xLock)
        {
            // The entry exists because createBackgroundThreads adds it before starting the worker.
            resetEvent = managedThreads[currentThread];
        }

        try {
            while (true) {
                // Workers block here until WakeWorkers, checkForDeadThreads or the finalizer
                // signals them; cancellation is only noticed after such a signal.
                resetEvent.WaitOne();

                if (currentThread.CancellationPending) {
                    mE.Cancel = true;
                    break;
                }

                // Once woken, a worker keeps taking groups until no queue yields one or
                // cancellation is requested, then goes back to waiting.
                do {
                    CommandQueueManager currentItemQueue;
                    List<QueueItem> queueItem = FindAvailableQueue(out currentItemQueue);

                    if (queueItem != null) {
                        currentItemQueue.StartItems(queueItem);
                    }
                    else {
                        // очередь обработки пуста, ждем сигнал
                        Logger.Info(StringTable.GetString157());
                    }

                    if (currentThread.CancellationPending) {
                        mE.Cancel = true;
                    }

                    // there are no more queues to process, wait
                    if (queueItem == null) {
                        break;
                    }
                }
                while (mE.Cancel == false);
            }
        } finally {
            // The worker unregisters itself and closes its event on any exit, including an
            // exception, which is why the finalizer must guard against a closed handle.
            lock (xLock)
            {
                managedThreads.Remove(currentThread);
            }
            resetEvent.Close();
        }
    }

    private void AdvancedOptions_ThreadCountChanged(object obj, EventArgs e)
    {
        // createBackgroundThreads and WakeWorkers lock xLock again on this thread, which Monitor
        // locks allow.
        lock (xLock)
        {
            if (managedThreads.Count < ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount)
            {
                createBackgroundThreads();
                WakeWorkers();
            }
            else if (managedThreads.Count > ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount)
            {
                checkForDeadThreads();
            }
        }
    }

    /// <summary>
    /// Update MinThreadPoolSize to reflect current thread count
    /// </summary>
    private void createBackgroundThreads()
    {
        // Set min thread pool size (3 for system and extra for each thread we start) since an any time
        // any number of our threads could call system calls which could be a blocking function call which
        // would block an entire newly created thread from our global thread pool if thread count is less than 16
        // This should be safe to run each time we make a new thread since it will not reset existing threads 
        int minThreads;
        int minIocpThreads;
        ThreadPool.GetMinThreads(out minThreads, out minIocpThreads);
        // Worker minimum becomes ThreadCount + 3, and the IOCP minimum is raised by ThreadCount
        // over its current value, e.g. ThreadCount 4 with an IOCP minimum of 8 gives (7, 12).
        ThreadPool.SetMinThreads(ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount + 3, minIocpThreads + ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount);

        lock (xLock)
        {
            // Only the shortfall is created, so with 2 workers and ThreadCount 5 three new workers
            // start.
            while (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount > managedThreads.Count)
            {
                // The event starts unsignalled, so a new worker sleeps until it is woken.
                AutoResetEvent newEvent = new AutoResetEvent(false);
                BackgroundWorker queueBgTask = new BackgroundWorker();

                queueBgTask.WorkerSupportsCancellation = true;
                queueBgTask.DoWork += doWork_DoWork;
                queueBgTask.RunWorkerCompleted += backgroundQueueTask_RunWorkerCompleted;

                // Registration must precede RunWorkerAsync; otherwise doWork_DoWork could look up
                // a key that is not there yet.
                managedThreads.Add(queueBgTask, newEvent);

                queueBgTask.RunWorkerAsync();
            }
        }
    }

    private void checkForDeadThreads()
    {
        int currentThreadsCount;
        lock (xLock)
        {
            currentThreadsCount = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount;
            if (managedThreads.Count > currentThreadsCount)
            {
                // Only the surplus is dropped, e.g. 6 workers with ThreadCount 4 removes the first
                // 2 in dictionary order.
                int differenceThreadCount = managedThreads.Count - currentThreadsCount;
                List<BackgroundWorker> threadKeys = new List<BackgroundWorker>(managedThreads.Keys);
                foreach (BackgroundWorker aThread in threadKeys)
                {
                    if (aThread.IsBusy)
                    {
                        // A busy worker is parked in WaitOne, so it is cancelled and then
                        // signalled to let it see the cancellation and exit.
                        aThread.CancelAsync();
                        managedThreads[aThread].Set();
                    }
                    managedThreads.Remove(aThread);
                    if (--differenceThreadCount <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void Enqueue(CommandExecutor mExecutor, IQueueCommand mCommand)
    {
        EnqueueItem(mExecutor, mCommand, false);
    }

    public CommandQueueManager EnqueueItem(CommandExecutor mExecutor, IQueueCommand mCommand, bool mAcceptsWork)
    {
        return EnqueueItemTracked(mExecutor, mCommand, mAcceptsWork, true);
    }

    public CommandQueueManager EnqueueItemTracked(CommandExecutor mExecutor, IQueueCommand mCommand, bool mAcceptsWork, bool mEnabled)
    {
        // The queue is created and attached to the command before RunInBackground, so progress
        // callbacks from the executor find a queue on the command.
        CommandQueueManager queue = CreateItem(mCommand, mAcceptsWork, mEnabled);
        mCommand.SetCondition(queue);
        mExecutor.AddProgressHandler(new ChangeHandler(commandExecutor_Execute));
        mExecutor.AddFinishedHandler(new EventHandler(bwQueue_ThreadFinished));
        mExecutor.RunInBackground(mCommand);
        // Counts executors running in the background; bwQueue_ThreadFinished decrements it when an
        // executor finishes.
        SetActiveCount(GetActiveCount() + 1);
        return queue;
    }

    public CommandQueueManager CreateItem(IQueueCommand mCommand, bool mAcceptsWork, bool mEnabled)
    {
        CommandQueueManager queue = new CommandQueueManager();
        queue.Enabled = mEnabled;
        queue.AcceptsWork = mAcceptsWork;
        queue.AddStateChangedHandler(new EventHandler<StateChangedEventArgs>(internalHandleRemove));
        queue.AddCancelRequestedHandler(new EventHandler(queue_CancelRequested));
        // Only enabled queues feed the progress and statistics recounts.
        if (mEnabled) {
            queue.AddItemPositionChangedHandler(new ErrorHandler(recountQueueStats));
            queue.AddItemRemovedHandler(new ErrorHandler(recountProgress));
        }
        lock (queues) {
            // The queue is registered before the task is added and before EntryAdded is raised, so
            // subscribers and workers can already see it.
            queues.Add(queue);
        }
        if (mCommand != null) {
            queue.AddTask(mCommand);
        }
        QueueEntryEventArgs entryArgs = new QueueEntryEventArgs(queue);
        OnEntryAdded(entryArgs);
        return queue;
    }

    public void SubscribeStatus(CommandExecutor mExecutor)
    {
        // Detaches commandExecutor_Execute from the executor's progress notifications; delegate
        // removal matches by target and method, so a new delegate instance removes the one added
        // earlier.
        mExecutor.RemoveProgressHandler(new ChangeHandler(commandExecutor_Execute));
    }

    public void SubscribeRemoval(CommandExecutor mExecutor)
    {
        // Detaches the finished handler, after which that executor no longer lowers the active
        // count.
        mExecutor.RemoveFinishedHandler(new EventHandler(bwQueue_ThreadFinished));
    }

    public CommandQueueManager CreateEmptyItem(bool mAcceptsWork, bool mEnabled)
    {
        return CreateItem(null, mAcceptsWork, mEnabled);
    }

    public CommandQueueManager CreateItemWithHandler(bool mAcceptsWork, bool mEnabled, CommandExecutor mExecutor)
    {
        mExecutor.AddProgressHandler(new ChangeHandler(commandExecutor_Execute));
        return CreateItem(null, mAcceptsWork, mEnabled);
    }

    public CommandQueueManager ExecuteBatch(List<ICloudObject> mItems, long mSize, int mCount, object[] mParameters)
    {
        // An empty list creates no queue and returns null.
        if (mItems.Count < 1) {
            return null;
        }
        CommandQueueManager queue = new CommandQueueManager();
        queue.AddStateChangedHandler(new EventHandler<StateChangedEventArgs>(internalHandleRemove));
        queue.AddCancelRequestedHandler(new EventHandler(queue_CancelRequested));
        queue.AddItemPositionChangedHandler(new ErrorHandler(recountQueueStats));
        queue.AddItemRemovedHandler(new ErrorHandler(recountProgress));
        lock (queues) {
            queues.Add(queue);
        }
        QueueEntryEventArgs entryArgs = new QueueEntryEventArgs(queue);
        entryArgs.SetIsHandled(true);
        // The command kind comes from the first item, and each item is then bound to this single
        // command.
        CommandEventArgs command = new CommandEventArgs((List<CloudNode>)null, mItems[0].CommandKind(), (StorageFolder)null, (StorageFolder)null, mParameters);
        queue.AddTask(command);
        foreach (ICloudObject item in mItems) {
            item.SetQueue(command);
        }
        ExecutionEventArgs executionArgs = new ExecutionEventArgs(mItems, command);
        // Marking the items as running means that for 100 items or fewer commandExecutor_Execute
        // skips Wake.
        executionArgs.SetIsRunning(true);
        executionArgs.GetCommand().SetCondition(queue);
        OnEntryAdded(entryArgs);
        // The queue stays paused while its items are enqueued, and the finally block unpauses it
        // even if enqueuing throws.
        queue.Paused = true;
        try {
            commandExecutor_Execute(this, executionArgs);
        } finally {
            queue.Paused = false;
        }
        return queue;
    }

    /// <summary>
    /// Рассчет прогресса выполнения очереди в целом.
    /// </summary>
    /// <param name="mSender"></param>
    /// <param name="mE"></param>
    private void recountProgress(object mSender, BatchEventArgs mE)
    {
        try {
            int totalProgress = 0;

            lock (queues) {
                foreach (var queue in queues) 
                    totalProgress += queue.Progress;

                if (queues.Count != 0) {
                    // Integer average of per-queue progress, e.g. 50 and 75 give 62.
                    totalProgress = totalProgress / queues.Count;
                } else {
                    // some operations are aborted, queue will be removed, set progress 100% because run queue is done 
                    totalProgress = 100;
                }
            }

            primaryRate = TransformOptions.GetPrimary().GetSpeed();
            secondaryRate = TransformOptions.GetSecondary().GetSpeed();

            // A zero rate falls back to the other one, and when both are nonzero the smaller wins,
            // e.g. 300 and 200 give 200.
            if (primaryRate == 0) {
                transferRate = secondaryRate;
            } else if (secondaryRate == 0) {
                transferRate = primaryRate;
            } else {
                transferRate = Math.Min(primaryRate, secondaryRate);
            }
            averageLoad = totalProgress;
        } catch (Exception ex) {
            Logger.Error(StringTable.GetString175(), ex);
        }
    }

    /// <summary>
    /// Обработчик завершения выполнения очереди.
    /// </summary>
    /// <param name="mSender"></param>
    /// <param name="mE"></param>
    private void bwQueue_ThreadFinished(object mSender, EventArgs mE)
    {
        SetActiveCount(GetActiveCount() - 1);
        Logger.Info(StringTable.GetString176(), GetActiveCount());
    }

    private void recountQueueStats(object mSender, BatchEventArgs mE)
    {
        // The totals are reset and rebuilt from every registered queue, and Changed is raised
        // afterwards so subscribers read fresh values.
        totalFiles = 0;
        completedCount = 0;
        pendingCount = 0;
        processedCount = 0;

        lock (queues) {
            foreach (var queue in queues)
            {
                totalFiles += queue.CompletedCount;
                completedCount += queue.PendingCount;
                pendingCount += queue.ReadyCount;
                processedCount += queue.RunningCount;
            }
        }
        OnChanged(EventArgs.Empty);
    }

    public void HandleUploadRequested(object sender, EventArgs e)
    {
        // With no subscriber the request is ignored, and the handler stays attached to the item.
        if (UploadStarted != null) {
            ICloudObject item = (ICloudObject)sender;
            // The handler unhooks itself from the item, so a later failure of the same item does
            // not raise another upload request.
            item.RemoveFailedListener(new EventHandler(HandleUploadRequested));
            List<CloudNode> nodes = new List<CloudNode>();
            nodes.Add(item.Settings);
            CommandEventArgs commandArgs = new CommandEventArgs(nodes, CommandType.Upload, (StorageFolder)item.Settings.Parent, item.Policy, item.Tag);
            // The upload's command arguments are passed as the sender, built from the item's
            // settings node, its parent folder, policy and tag.
            UploadStarted(commandArgs, EventArgs.Empty);
        }
    }

    public long GetEstimatedDuration()
    {
        // Returns the transfer rate last stored by recountProgress.
        return transferRate;
    }

    public long GetPrimaryDuration()
    {
        return primaryRate;
    }

    public long GetSecondaryDuration()
    {
        return secondaryRate;
    }

    public int GetTotalFiles()
    {
        return totalFiles;
    }

    public int GetCompletedCount()
    {
        return completedCount;
    }

    public int GetPendingCount()
    {
        return pendingCount;
    }

    public int GetProcessedCount()
    {
        return processedCount;
    }

    public int GetAverageLoad()
    {
        return averageLoad;
    }

    public int GetActiveCount()
    {
        return activeCount;
    }

    private void SetActiveCount(int value)
    {
        activeCount = value;
    }

    public CommandQueueManager[] GetItemsSnapshot()
    {
        lock (queues) {
            // The copy lets callers enumerate queues without holding the list lock.
            return queues.ToArray();
        }
    }

    public TimeSpan GetRemainingTime()
    {
        long rate = transferRate;
        // A zero or negative rate yields an unbounded estimate instead of dividing by it.
        if (0 >= rate) {
            return TimeSpan.MaxValue;
        }
        long remaining = 0;
        try {
            remaining = GetRemainingSize();
            // E.g. 1200 remaining at a rate of 100 gives 12 seconds.
            double seconds = (double)GetRemainingSize() / rate;
            return TimeSpan.FromSeconds(seconds);
        } catch (Exception ex) {
            Logger.Error(string.Format(StringTable.GetString177(), remaining, rate), ex);
            // Overflow in TimeSpan.FromSeconds and other failures are logged and reported as an
            // unbounded time.
            return TimeSpan.MaxValue;
        }
    }

    ~JobQueue()
    {
        foreach (BackgroundWorker aThread in managedThreads.Keys) {
            if (aThread.IsBusy) {
                aThread.CancelAsync();
                try {
                    // A worker that already left its loop has closed its event, so the handle is
                    // checked and ObjectDisposedException is ignored.
                    if (!managedThreads[aThread].SafeWaitHandle.IsClosed) {
                        managedThreads[aThread].Set();
                    }
                } catch (ObjectDisposedException) {
                }
            }
        }
        managedThreads.Clear();
    }
    #endregion
}

/// <summary>
/// Carries a single flag given at construction and exposed only through a getter.
/// </summary>
public class StateChangedEventArgs : EventArgs
{
    private bool isEmpty;

    public bool GetIsEmpty()
    {
        return isEmpty;
    }

    private void SetIsEmpty(bool value)
    {
        isEmpty = value;
    }

    public StateChangedEventArgs(bool mIsEmpty)
    {
        SetIsEmpty(mIsEmpty);
    }
}
