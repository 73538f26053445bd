/*
 * Downloads one file as several byte-range chunks that run in parallel. Execute checks the
 * schedule entry, runs the base setup and then ExecuteInternal, and it always resets state
 * afterwards. ExecuteInternal splits the file into chunks and queues one DownloadChunkCommand per
 * chunk on the shared waiter queue. It then blocks on that same object until no chunks are
 * pending, an error is recorded, or the user interrupts. The ChunkAssembler that holds every
 * chunk's status then joins the parts, or commits the finished chunks if anything throws.
 */
#region Usings

using System;
using System.Collections.Generic;
using TorbeRo.Base.Exceptions;

#endregion

public class ParallelDownload : ParallelCopyCommand
{
    public ParallelDownload(IOFile accessInfo, LocalFolder spathElem, OperationParams workerMessageProcessor)
        : base(accessInfo, spathElem, workerMessageProcessor)
    {
    }

    private void ExecuteInternal()
    {
        var progressCancelled = IsSuspended();
        if (progressCancelled)
            return;

        progress = new ChunkAssembler(GetUseCompression(), (LocalFolder)Policy, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword, this);

        var fileSize = GetUseCompression().GetBaseSize();
        int threadCount;

        // Thread count is the configured ThreadCount, reduced to the number of minimum-size chunks
        // that fit in the file, but never below 1.
        var chunksCount = fileSize / ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.MinDownloadChunkSize;
        if (chunksCount < ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount)
            threadCount = (int)Math.Max(1, chunksCount);
        else
            threadCount = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ThreadCount;

        Logger.Info(Localization.StringTable.GetString69(), GetUseCompression(), threadCount);

        // For example, a 10-byte file on 3 threads gives chunkSize 4, so the ranges are 0–4, 4–8,
        // and a last range of 10−8 = 2 bytes.
        var chunkSize = (long)Math.Ceiling((double)fileSize / threadCount);

        bytesDone = 0;

        try
        {
            CommandQueueManager singleDownloaderProcessor;
            // Every chunk is queued while the lock is held. Monitor.Wait then releases the lock on
            // waiter while blocked, and takes it back when the object is pulsed.
            lock (waiter)
            {
                for (var i = 0; i < threadCount; i++)
                {
                    var worker = new ChunkWorker();

                    var size = i != threadCount - 1 ? chunkSize : fileSize - (threadCount - 1) * chunkSize;
                    var chunkIndex = new IndexedItem(i + 1, ChunkRange.Create(i * chunkSize, size));
                    worker.chunkTransfer = new DownloadChunkCommand(GetUseCompression(), (LocalFolder)Policy, chunkIndex, this);
                    AddCancelledHandler(worker.OnChunkFinished);
                    progress.AddChunk(new UploadStatus(GetUseCompression().FullPath, chunkIndex));
                    singleDownloaderProcessor = waiter;
                    List<QueueItem> messagesGroup = new List<QueueItem>();
                    messagesGroup.Add(new QueueItem(worker.chunkTransfer, false));
                    singleDownloaderProcessor.Enqueue(messagesGroup);
                }
                pendingCount = threadCount;

                // Each wakeup checks for errors and user requests before it waits again.
                while (pendingCount > 0)
                {
                    System.Threading.Monitor.Wait(waiter);
                    if (errors.Count > 0)
                        break;

                    if (CheckUserRequestAndRaiseProgress())
                        throw new OperationCanceledException();
                }

                if (errors.Count > 0)
                {
                    waiter.Cancel();
                    // The queue is cancelled first, so the remaining chunks stop before the first
                    // recorded error is rethrown.
                    throw errors[0];
                }
            }
            if (CheckUserRequestAndRaiseProgress())
                throw new OperationCanceledException();
            progress.Assemble();
        }
        catch
        {
            // On any failure or cancellation, the chunks done so far are committed before the
            // exception is rethrown.
            progress.CommitChunks();
            throw;
        }
    }

    protected override void Execute()
    {
        var entry = Settings as IScheduleEntry;
        // On the first attempt only, a schedule entry that does not match this command forces a
        // PreparingRequiredException.
        if (entry != null && AttemptCount == 1 && !entry.Matches(this))
            throw new PreparingRequiredException();

        base.Run();

        try
        {
            ExecuteInternal();
        }
        finally
        {
            Reset();

            // Decrements the provider's counter only when a provider is present.
            if (((CopyCommand)this).Reset().Provider() != null)
                ((CopyCommand)this).Reset().Provider().Decrement();
        }
    }

    private sealed class ChunkWorker
    {
        public DownloadChunkCommand chunkTransfer;

        /// <summary>
        /// Registered through AddCancelledHandler; it pauses this worker's chunk transfer.
        /// </summary>
        public void OnChunkFinished(object sender, EventArgs e)
        {
            ((ICloudObject)chunkTransfer).Pause();
        }
    }
}
