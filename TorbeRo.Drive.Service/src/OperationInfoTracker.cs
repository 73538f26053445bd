/*
 * Keeps a live OperationInfo snapshot of one queued transfer. SetQueueItem stores the item, picks
 * an OperationType from the runtime type of its command and fills the snapshot. UpdateInfo
 * refreshes the snapshot on later notices, and GetInfo returns the same OperationInfo instance
 * each time. Once the item has finished, StartTimeout arms a one-shot 30-second timer whose
 * callback raises the handlers registered through AddCompleted.
 */
using System;
using System.Threading;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandTypes;
using TorbeRo.Drive.Remote;

public class OperationInfoTracker
{
    private QueueItem queueItem;

    OperationInfo operationInfo = new OperationInfo();

    private EventHandler completed;

    Timer operationCompleteTimer;

    /// <summary>
    /// Adds the handler without a lock. It reads the current delegate, combines c into it and
    /// publishes the result with CompareExchange only if no other thread replaced the field in
    /// between; otherwise it retries.
    /// </summary>
    public void AddCompleted(EventHandler c)
    {
        EventHandler local;
        EventHandler prev;
        do
        {
            local = completed;
            prev = System.Threading.Interlocked.CompareExchange<EventHandler>(ref completed, (EventHandler) System.Delegate.Combine(local, c), local);
        }
        while (prev != local);
    }

    public void RemoveCompleted(EventHandler c)
    {
        EventHandler local;
        EventHandler prev;
        do
        {
            local = completed;
            prev = System.Threading.Interlocked.CompareExchange<EventHandler>(ref completed, (EventHandler) System.Delegate.Remove(local, c), local);
        }
        while (prev != local);
    }

    public QueueItem GetQueueItem()
    {
        return queueItem;
    }

    /// <summary>
    /// value must be non-null, since its Command is read at once. The type checks run in order and
    /// the first match wins; any command type not listed maps to Unknown.
    /// </summary>
    public void SetQueueItem(QueueItem value)
    {
        queueItem = value;

        if (queueItem.Command is S3DownloadCommand)
        {
            operationInfo.CommandType = OperationType.S3Download;    
        }
        else if (queueItem.Command is S3UploadCommand)
        {
            operationInfo.CommandType = OperationType.S3Upload;
        }
        else if (queueItem.Command is GlacierDownloadCommand)
        {
            operationInfo.CommandType = OperationType.GlacierDownload;
        }
        else if (queueItem.Command is GlacierUploadCommand)
        {
            operationInfo.CommandType = OperationType.GlacierUpload;
        }
        else if (queueItem.Command is AzureDownloadCommand)
        {
            operationInfo.CommandType = OperationType.AZDownload;   
        }
        else if (queueItem.Command is AzureUploadCommand)
        {
            operationInfo.CommandType = OperationType.AZUpload;
        }
        else
        {
            operationInfo.CommandType = OperationType.Unknown;
        }

        UpdateInfo();
    }

    public OperationInfo GetInfo()
    {
        return operationInfo;
    }

    /// <summary>
    /// Requires SetQueueItem to have run first, because queueItem is dereferenced. Source stays
    /// empty when the command is not a CommandBase, and Error stays empty when there is no
    /// LastError.
    /// </summary>
    public void UpdateInfo()
    {
        var command = queueItem.Command as CommandBase;

        operationInfo.Source = command == null ? string.Empty : command.Description() + Messages.d() + command.ContentType();
        operationInfo.Destination = queueItem.Command.Etag();
        operationInfo.Error = queueItem.Command.LastError == null ? string.Empty : queueItem.Command.LastError.Message;
        operationInfo.Size = queueItem.Command.TotalBytes();
        operationInfo.Percent = queueItem.Percent;
    }

    /// <summary>
    /// Only the first call creates the timer. The field is never cleared, so later calls do
    /// nothing, even after the timer has fired. A due time of 30000 ms with an infinite period
    /// gives a single callback.
    /// </summary>
    public void StartTimeout()
    {
        if (operationCompleteTimer != null) return;

        operationCompleteTimer = new System.Threading.Timer(OnOperationCompleteTimer,
            null, 30000, System.Threading.Timeout.Infinite);
    }

    /// <summary>
    /// Runs on a thread-pool thread and passes this tracker as the sender, so subscribers can tell
    /// which operation finished.
    /// </summary>
    private void OnOperationCompleteTimer(object state)
    {
        operationCompleteTimer.Dispose();
        if (completed == null) return;
        completed(this, System.EventArgs.Empty);
        return;
    }
}
