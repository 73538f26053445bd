/*
 * Uploads the chunks that a stream transfer produces while it reads. Execute registers
 * OnChunkReady and runs the transfer. Each ready chunk is then either sent at once through the
 * IChunkUpload or wrapped in a ChunkUploadCommand and queued. A first chunk that is also final can
 * go as one whole object. In parallel mode, queue callbacks remove finished commands from
 * m_activeCommands, and Execute blocks on m_allDone before deciding whether to finalize. Byte
 * counts from in-flight and finished chunks are summed into m_uploadedBytes and raised through
 * Progress. Cancel, a cancelled outer command or a cancelled queue stops further work.
 */
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QueueItemStatus = TorbeRo.Client.Command.CommandQueue.QueueItemStatus;

/// <summary>
/// Uploads the chunks produced by a stream transfer, either one by one or in parallel through a command queue.
/// </summary>
public class ChunkUploader
{
    /// <summary>
    /// 900000 ms is 15 minutes. When a wait on m_allDone or m_queueFree runs out, a warning is
    /// logged and the wait is normally repeated instead of abandoned.
    /// </summary>
    private const int WaitTimeoutMs = 900000;

    private long m_totalSize;
    /// <summary>
    /// In parallel mode this total includes the partial bytes of chunks still in flight. Those
    /// updates happen under m_progressLock, in the progress handler and the status handler.
    /// </summary>
    private long m_uploadedBytes;
    private long m_lastProgress;
    private IStreamTransfer m_transfer;
    private IChunkUpload m_upload;
    private bool m_allowSingleObjectUpload;
    private bool m_parallel;
    /// <summary>
    /// Set when the whole object went up in one call. Execute then only logs and skips both
    /// NotAllChunksUploadedException and FinalizeUpload.
    /// </summary>
    private bool m_singleObjectUploaded;
    /// <summary>
    /// Counts every chunk event, including chunks that are skipped. It is used only in the
    /// stalled-wait warning.
    /// </summary>
    private long m_chunkCount;
    private CommandQueueManager m_queue;
    private object m_commandsLock;
    /// <summary>
    /// Holds queued commands that have not yet reported a status, keyed by chunk index. Once
    /// reading has finished, an empty dictionary means all parallel work is done.
    /// </summary>
    private Dictionary<long, ChunkUploadCommand> m_activeCommands;
    /// <summary>
    /// Until Execute's finally sets this, an empty m_activeCommands is not treated as done, because
    /// more chunks may still arrive.
    /// </summary>
    private bool m_readingFinished;
    /// <summary>
    /// Manual-reset event. It is set by the last command completion after reading ends, by a
    /// single-object upload, or when the status handler fails.
    /// </summary>
    private ManualResetEvent m_allDone;
    private bool m_failed;
    private bool m_chunkFailed;
    /// <summary>
    /// Auto-reset event, so each signal releases one wait in OnChunkReady. It is set when the
    /// queue's CompletedCount drops to zero or when a cancel is requested.
    /// </summary>
    private AutoResetEvent m_queueFree;
    private object m_queueLock;
    private bool m_queueCancelled;
    /// <summary>
    /// Set by any status other than Success. Execute then throws NotAllChunksUploadedException
    /// instead of finalizing.
    /// </summary>
    private bool m_notAllUploaded;
    private bool m_verboseLog;

    /// <summary>
    /// Serves as the cancel token for serial and single-object uploads. Cancel forwards to it only
    /// when not in parallel mode.
    /// </summary>
    private CancelToken m_tracker = new RangeTracker();
    /// <summary>
    /// Records the partial bytes already added to m_uploadedBytes for each in-flight chunk index,
    /// so that later reports add only the difference.
    /// </summary>
    private Dictionary<long, long> m_chunkProgress = new Dictionary<long, long>();
    private object m_progressLock = new object();
    private DateTime m_startTime = DateTime.Now;

    public event EventHandler<ProgressEventArgs> Progress;

    /// <summary>
    /// Raised as soon as the final chunk arrives, before that chunk is uploaded. Subscribers attach
    /// through AddCompletedHandler and RemoveCompletedHandler.
    /// </summary>
    private event EventHandler Completed;

    public void AddCompletedHandler(EventHandler handler)
    {
        Completed += handler;
    }

    public void RemoveCompletedHandler(EventHandler handler)
    {
        Completed -= handler;
    }

    protected void OnCompleted(EventArgs e)
    {
        if (Completed != null)
        {
            Completed(this, e);
        }
    }

    public CancelToken CurrentCommand { get; private set; }

    public bool IsStopped { get; private set; }

    /// <summary>
    /// Returns whatever the transfer's Stream() gives, or null when no transfer is set.
    /// </summary>
    public ChunkBase GetSummary()
    {
        if (m_transfer != null)
        {
            return m_transfer.Stream();
        }
        return null;
    }

    /// <summary>
    /// Only upload is checked for null. parallel selects the queued path. allowSingleObjectUpload
    /// lets a transfer whose first chunk is final go as a single object.
    /// </summary>
    public ChunkUploader(IStreamTransfer transfer, bool parallel, bool allowSingleObjectUpload, IChunkUpload upload)
    {
        if (upload == null)
        {
            throw new ArgumentNullException(Resources2.StringTable.GetString29());
        }
        m_upload = upload;
        m_transfer = transfer;
        m_allowSingleObjectUpload = allowSingleObjectUpload;
        m_parallel = parallel;
        m_verboseLog = false;
    }

    public void Start(long totalSize, CancelToken command)
    {
        Execute(totalSize, command);
    }

    private void Execute(long totalSize, CancelToken command)
    {
        m_totalSize = totalSize;
        CurrentCommand = command;
        if (command != null)
        {
            // Cancelling the outer command routes into Cancel, which stops the queue or the
            // tracker.
            command.AddCancelledHandler(OnCommandCancelled);
        }
        // These synchronisation objects exist only in parallel mode; the serial path never touches
        // them.
        if (m_parallel)
        {
            m_commandsLock = new object();
            m_activeCommands = new Dictionary<long, ChunkUploadCommand>();
            m_allDone = new ManualResetEvent(false);
            m_queueLock = new object();
            m_queueFree = new AutoResetEvent(false);
        }

        // The transfer is disposed when Execute returns or throws, after the finally block below
        // has run.
        using (m_transfer)
        {
            try
            {
                try
                {
                    m_transfer.AddTransferProgressListener(OnChunkReady);
                    // The listener is registered before TryStart so that every chunk the transfer
                    // reports reaches OnChunkReady.
                    m_transfer.TryStart(command);
                }
                catch (NeedRestartException)
                {
                    Logger.Info(Resources2.StringTable.GetString30());
                    throw;
                }
                catch (OperationCanceledException)
                {
                    m_failed = true;
                    Logger.Error(Resources2.StringTable.GetString31());
                    throw;
                }
                catch (FileNotFoundException ex)
                {
                    m_failed = true;
                    Logger.Error(Resources2.StringTable.GetString32(), ex);
                    // The missing-file case is rethrown as FileMissingException, carrying the same
                    // message.
                    throw new FileMissingException(ex.Message);
                }
                catch (Exception ex)
                {
                    m_failed = true;
                    Logger.Error(Resources2.StringTable.GetString32(), ex);
                    throw;
                }
            }
            finally
            {
                // From this point, the status handler may set m_allDone when the last active
                // command completes.
                m_readingFinished = true;
                if (m_parallel)
                {
                    long pending;
                    lock (m_commandsLock)
                    {
                        pending = m_activeCommands.Count;
                    }
                    // The wait is skipped entirely when nothing is pending or a failure is already
                    // recorded. A failure set during the wait ends the loop after the current
                    // wait.
                    bool waiting = pending > 0;
                    while (waiting && !m_failed)
                    {
                        // There is no overall limit. Each 15-minute timeout logs the object name,
                        // the elapsed time, the pending count and the chunk count, then waits
                        // again.
                        waiting = !m_allDone.WaitOne(WaitTimeoutMs, false);
                        if (waiting)
                        {
                            lock (m_commandsLock)
                            {
                                pending = m_activeCommands.Count;
                            }
                            Logger.WarnFormat(Resources2.StringTable.GetString33(), m_upload.GetObjectName(), DateTime.Now - m_startTime, pending, m_chunkCount);
                        }
                    }

                    if (m_singleObjectUploaded)
                    {
                        if (IsStopped)
                        {
                            Logger.InfoFormat(Resources2.StringTable.GetString34(), m_upload.GetObjectName());
                        }
                        else
                        {
                            Logger.InfoFormat(Resources2.StringTable.GetString35(), m_upload.GetObjectName());
                        }
                    }
                    else if (!IsStopped && !m_queueCancelled)
                    {
                        // After a stop or a queue cancel, nothing is finalized. Any non-success
                        // status throws here, and an exception thrown inside finally replaces one
                        // already propagating from the try block. A failed chunk or a failed
                        // transfer skips FinalizeUpload.
                        if (m_notAllUploaded)
                        {
                            throw new NotAllChunksUploadedException();
                        }
                        if (!m_chunkFailed && !m_failed)
                        {
                            m_upload.FinalizeUpload(this);
                        }
                    }

                    if (m_queue != null)
                    {
                        m_queue.RemoveEmptiedHandler(OnQueueEmptied);
                        m_queue.RemoveItemPositionChangedHandler(OnQueueBatchChanged);
                        m_queue.RemoveCancelRequestedHandler(OnQueueCancelRequested);
                        m_queue.RemoveStateChangedHandler(OnQueueStateChanged);
                        if (!m_queueCancelled)
                        {
                            // The queue is cancelled after a failure or a stop, or when it still
                            // holds ready items while disabled. It is not cancelled again if it
                            // cancelled itself.
                            if (m_failed || IsStopped || (m_queue.ReadyCount > 0 && !m_queue.Enabled))
                            {
                                m_queue.Cancel();
                            }
                        }
                    }
                }
                // In both modes, a command that is an ICloudObject receives the byte count
                // reached, even after a failure.
                if (command is ICloudObject)
                {
                    ((ICloudObject)command).SetPosition(m_uploadedBytes);
                }
            }
        }
    }

    private void OnCommandCancelled(object sender, EventArgs e)
    {
        Cancel();
    }

    /// <summary>
    /// IsStopped is set first, so Execute and the serial path see the stop. If the queue cancel
    /// throws, m_failed is set and the exception is rethrown.
    /// </summary>
    public void Cancel()
    {
        IsStopped = true;
        if (m_parallel)
        {
            try
            {
                if (!m_queueCancelled && m_queue != null)
                {
                    m_queue.Cancel();
                }
            }
            catch
            {
                m_failed = true;
                throw;
            }
        }
        else if (m_tracker != null)
        {
            m_tracker.Cancel();
        }
    }

    private void OnChunkReady(object sender, ChunkEventArgs e)
    {
        Logger.InfoFormat(Resources2.StringTable.GetString36(), e.Upload.Index, m_upload.GetObjectName(), e.Upload.Offset, e.Upload.Length);
        if (e.Upload.IsFinal)
        {
            OnCompleted(EventArgs.Empty);
        }
        // Counted before any skip or early return, so the count includes chunks dropped after a
        // cancel.
        m_chunkCount++;
        if (m_failed)
        {
            e.SetCompleted(true);
        }

        // Index 1 is the first chunk. It either becomes a whole-object upload or triggers Init
        // before any chunk is uploaded or queued.
        if (e.Upload.Index == 1)
        {
            // When a single chunk holds the entire stream, the object is sent in one call.
            // Progress jumps to the chunk length, and m_allDone is set so Execute does not wait.
            // The method returns before Init or the queue is touched.
            if (e.Upload.IsFinal && m_allowSingleObjectUpload)
            {
                m_singleObjectUploaded = true;
                m_tracker.AddProgressListener(OnSingleObjectProgress);
                m_upload.UploadSingleObject(this, e.Upload, m_tracker);
                m_tracker.RemoveProgressListener(OnSingleObjectProgress);
                m_uploadedBytes = e.Upload.Length;
                RaiseProgress(m_uploadedBytes);
                if (m_parallel)
                {
                    m_allDone.Set();
                }
                return;
            }
            m_upload.Init(this);
        }

        if (m_parallel)
        {
            // The queue is created lazily, on the first chunk that takes the parallel path. Its
            // visibility argument comes from the ShowParallelUploadQueue option.
            if (m_queue == null)
            {
                Logger.InfoFormat(Resources2.StringTable.GetString37(), m_upload.GetObjectName());
                m_queue = JobQueue.GetInstance().CreateEmptyItem(true, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ShowParallelUploadQueue);
                m_queue.AddItemCompletedHandler(OnQueueItemStatusChanged);
                m_queue.AddCancelRequestedHandler(OnQueueCancelRequested);
                m_queue.AddItemPositionChangedHandler(OnQueueBatchChanged);
                m_queue.AddEmptiedHandler(OnQueueEmptied);
            }

            // Throttling happens here. While the queue reports a CompletedCount above zero, the
            // reading thread blocks on m_queueFree until UpdateQueueState sees zero or a cancel
            // request releases it.
            bool busy = false;
            int completed = 0;
            lock (m_queueLock)
            {
                completed = m_queue.CompletedCount;
                busy = completed > 0;
            }

            int timeout = WaitTimeoutMs;
            if (busy)
            {
                LogDebug(Resources2.StringTable.GetString38(), m_queue.CompletedCount, completed, e.Upload.Index);
                long waited = 0;
                while (busy)
                {
                    if (m_queueFree.WaitOne(timeout, false))
                    {
                        busy = false;
                    }
                    else
                    {
                        waited += timeout;
                        Logger.WarnFormat(Resources2.StringTable.GetString39(), waited / 1000 / 60, e.Upload.Index, m_upload.GetObjectName());
                        // After a timeout, the loop keeps waiting unless the queue has been
                        // cancelled meanwhile.
                        busy = !m_queueCancelled;
                    }
                }
                LogDebug(Resources2.StringTable.GetString40(), e.Upload.Index);
            }

            // Once the queue is cancelled, the chunk is marked completed and dropped without
            // creating a command.
            if (m_queueCancelled)
            {
                e.SetCompleted(true);
                return;
            }

            // Subscribing to the command's progress lets partial bytes of this chunk count before
            // it finishes.
            ChunkUploadCommand chunkCommand = m_upload.GenerateUploadChunkCommand(this, e.Upload);
            ((CancelToken)chunkCommand).AddProgressListener(OnParallelChunkProgress);
            List<QueueItem> items = new List<QueueItem>();
            items.Add(new QueueItem(chunkCommand, false));
            // The command is registered before Enqueue, so a completion that arrives quickly finds
            // and removes it. If Enqueue throws, the entry is taken out again so Execute does not
            // wait for it.
            lock (m_commandsLock)
            {
                m_activeCommands[e.Upload.Index] = chunkCommand;
            }
            try
            {
                m_queue.Enqueue(items);
                LogDebug(Resources2.StringTable.GetString41(), e.Upload.Index);
                // After the final chunk, the queue is told to stop once its work is done and to
                // accept no more items.
                if (e.Upload.IsFinal)
                {
                    m_queue.RequestStop();
                    m_queue.AcceptsWork = false;
                }
                e.SetCancelled(true);
            }
            catch
            {
                lock (m_commandsLock)
                {
                    m_activeCommands.Remove(e.Upload.Index);
                }
                throw;
            }
        }
        else
        {
            // Progress inside the chunk is reported on top of the bytes already finished. For
            // example, 2000 finished plus 300 reported raises 2300.
            m_tracker.AddProgressListener(OnChunkProgress);
            m_upload.UploadChunk(this, e.Upload, m_tracker);
            m_tracker.RemoveProgressListener(OnChunkProgress);
            // The chunk's Length is added as its completed byte count, the same way the parallel
            // status handler does.
            m_uploadedBytes += e.Upload.Length;
            RaiseProgress(m_uploadedBytes);
            // If the tracker still reports running after UploadChunk returns, the uploader treats
            // itself as stopped, and the final chunk is then not finalized.
            if (m_tracker.IsRunning)
            {
                IsStopped = true;
            }
            if (e.Upload.IsFinal && !IsStopped)
            {
                m_upload.FinalizeUpload(this);
            }
        }
    }

    private void OnQueueEmptied(object sender, FlagEventArgs2 e)
    {
        UpdateQueueState();
    }

    private void OnQueueBatchChanged(object sender, BatchEventArgs e)
    {
        UpdateQueueState();
    }

    /// <summary>
    /// The same lock guards the CompletedCount read in OnChunkReady, so the event state and that
    /// check are consistent.
    /// </summary>
    private void UpdateQueueState()
    {
        lock (m_queueLock)
        {
            if (m_queue.CompletedCount <= 0)
            {
                LogDebug(Resources2.StringTable.GetString42());
                m_queueFree.Set();
            }
            else
            {
                LogDebug(Resources2.StringTable.GetString43());
                m_queueFree.Reset();
            }
        }
    }

    /// <summary>
    /// The queue is marked cancelled and the outer command is cancelled if it is not running. Any
    /// chunk thread blocked on m_queueFree is then released.
    /// </summary>
    private void OnQueueCancelRequested(object sender, EventArgs e)
    {
        m_queueCancelled = true;
        if (CurrentCommand != null && !CurrentCommand.IsRunning)
        {
            CurrentCommand.Cancel();
        }
        LogDebug(Resources2.StringTable.GetString44());
        m_queueFree.Set();
    }

    private void OnQueueStateChanged(object sender, StateChangedEventArgs e)
    {
        // An empty state is treated the same as a cancel: the queue is marked cancelled and
        // CurrentCommand is cancelled.
        if (e.GetIsEmpty())
        {
            m_queueCancelled = true;
            CurrentCommand.Cancel();
        }
    }

    private void OnQueueItemStatusChanged(object sender, ItemStatusEventArgs e)
    {
        try
        {
            // Any status other than Success, not only Fail, marks the upload as incomplete.
            if (e.GetStatus() != QueueItemStatus.Success)
            {
                m_notAllUploaded = true;
            }
            // Items without a ChunkUploadContext status skip the byte and pending accounting,
            // although their status was already checked above.
            ChunkUploadContext context = e.GetItem().Status as ChunkUploadContext;
            if (context == null)
            {
                return;
            }
            long index = context.GetOwner().Index;
            lock (m_commandsLock)
            {
                m_activeCommands.Remove(index);
                lock (m_progressLock)
                {
                    // The partial progress counted for this chunk is replaced by its full size on
                    // success, or dropped on failure. For example, 300 bytes reported and then
                    // Success with Length 1000 adds 700 in total; with none reported it adds 1000.
                    if (m_chunkProgress.ContainsKey(index))
                    {
                        m_uploadedBytes -= m_chunkProgress[index];
                        m_chunkProgress.Remove(index);
                    }
                    if (e.GetStatus() == QueueItemStatus.Success)
                    {
                        m_uploadedBytes += context.GetOwner().Length;
                    }
                }
                RaiseProgress(m_uploadedBytes);
                // When this is the last pending command after reading has finished, Execute's wait
                // is released.
                if (m_readingFinished && m_activeCommands.Count == 0)
                {
                    m_allDone.Set();
                }
                if (e.GetStatus() == QueueItemStatus.Fail)
                {
                    m_chunkFailed = true;
                }
            }
        }
        catch (Exception)
        {
            m_failed = true;
            m_allDone.Set();
            throw;
        }
    }

    /// <summary>
    /// The total passed is m_totalSize + 1. For example, a 1000-byte transfer reports against 1001,
    /// and a zero-length transfer reports against 1.
    /// </summary>
    public void RaiseProgress(long bytes)
    {
        if (Progress != null)
        {
            Progress(this, new ProgressEventArgs(bytes, m_totalSize + 1));
        }
    }

    private void OnSingleObjectProgress(object sender, ProgressEventArgs e)
    {
        RaiseProgress(e.GetPosition());
    }

    private void OnChunkProgress(object sender, ProgressEventArgs e)
    {
        RaiseProgress(m_uploadedBytes + e.GetPosition());
    }

    /// <summary>
    /// The first report from a chunk adds its position, and later reports add only the change. For
    /// example, chunk 3 reporting 200 and then 500 adds 200 and then 300.
    /// </summary>
    private void OnParallelChunkProgress(object sender, ProgressEventArgs e)
    {
        ChunkUploadCommand command = sender as ChunkUploadCommand;
        if (command == null)
        {
            return;
        }
        // The chunk index is read from the command's Run() result through its owner, so the value
        // matches the key used in m_chunkProgress.
        long index = command.Run().GetOwner().Index;
        long uploaded;
        bool notify = false;
        lock (m_progressLock)
        {
            if (m_chunkProgress.ContainsKey(index))
            {
                m_uploadedBytes += e.GetPosition() - m_chunkProgress[index];
                m_chunkProgress[index] = e.GetPosition();
            }
            else
            {
                m_chunkProgress[index] = e.GetPosition();
                m_uploadedBytes += e.GetPosition();
            }
            uploaded = m_uploadedBytes;
            // A raise happens on every report when the size is zero. Otherwise the counted
            // fraction minus m_lastProgress must exceed 0.01; for example, with 1,000,000 bytes
            // and m_lastProgress at 0, more than 10,000 bytes are needed.
            if (m_totalSize == 0)
            {
                notify = true;
            }
            else if ((double)m_uploadedBytes / (double)m_totalSize - m_lastProgress > 0.01)
            {
                notify = true;
            }
        }
        // The event is raised outside m_progressLock, using the total captured inside the lock.
        if (notify)
        {
            RaiseProgress(uploaded);
        }
    }

    /// <summary>
    /// Logs only when m_verboseLog is true; the constructor sets it to false.
    /// </summary>
    private void LogDebug(string format, params object[] args)
    {
        if (m_verboseLog)
        {
            Logger.InfoFormat(format, args);
        }
    }
}
