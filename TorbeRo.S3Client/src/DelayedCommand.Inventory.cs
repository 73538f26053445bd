using System;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.S3Client.Glacier.Command;

/// <summary>
/// The work of the vault inventory command (its item is the vault, its parameters the job to
/// follow): on each tick of its timer it looks at the vault's inventory job, starting one when
/// none runs, and waits until the job is done; the finished inventory goes into the local store.
/// </summary>
public partial class DelayedCommand
{
    private ArchiveJobRetriever retriever;

    private ArchiveRecordContext GetVault()
    {
        return (ArchiveRecordContext)Settings;
    }

    /// <summary>Starts a new round: the job is looked up anew on the next tick.</summary>
    internal void ResetInventory()
    {
        retriever = null;
    }

    /// <summary>
    /// One look at the job: once it is done, its inventory is read (into the local store) and the
    /// timer stops; otherwise the timer waits as long as the job is expected to take.
    /// </summary>
    internal void OnInventoryTick(object sender, CountChangedEventArgs e)
    {
        if (retriever == null)
        {
            JobRequest request = Status as JobRequest;
            retriever = new ArchiveJobRetriever(GetVault(), request == null ? null : request.JobId, this);
            retriever.AddCompleted(OnInventoryCompleted);
        }
        if (retriever.ResolveStatus() == ArchiveRetryMode.Fixed)
        {
            retriever.WaitForRetrieval();
            e.Count(null);
            return;
        }
        DateTime nextPoll;
        e.Count(RetrievalTimes.A(retriever.GetJob().CreationDate, out nextPoll));
    }

    private void OnInventoryCompleted(object sender, JobCompletedEventArgs e)
    {
        ArchiveRecordContext vault = GetVault();
        ArchiveDatabase.GetInstance().SyncVaultArchives(retriever, e.GetJob(), vault.Settings.ID, vault.GetRootPath(), vault.Name, e.GetFiles(), this);
    }

    public QueueSerializationItemBase Deserialize(InstanceList instances)
    {
        return new CommandGlacierGetInventoryQueueSerializationItem(instances);
    }

    /// <summary>Keeps the vault, the job followed and whether the command waits idly.</summary>
    public void Serialize(QueueSerializationItemBase serializationItem)
    {
        CommandGlacierGetInventoryQueueSerializationItem item = (CommandGlacierGetInventoryQueueSerializationItem)serializationItem;
        item.Instance = GetVault().GetAccountSettings().GetSettings().Name;
        item.AbsolutePath = GetVault().FullPath;
        item.JobID = retriever != null && retriever.GetJob() != null ? retriever.GetJob().Location : null;
        item.IdleMode = Worker.IsScheduled();
    }
}
