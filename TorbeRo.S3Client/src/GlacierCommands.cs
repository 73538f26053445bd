using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;

/// <summary>
/// Base of an archive download that runs in two stages on 005's parallel copy: the first run
/// (mode 1) queues the parts and starts the command's work item, which waits for them; when the
/// work item completes, the queue runs the command again (mode 2) to put the file together. A
/// failed first run is run again as a first run. The members carry the names the download
/// classes use for 005's state (the source, the target, the queue of parts and its pending
/// count, the chunk assembler and the parts' errors).
/// </summary>
public abstract class DownloadTaskBase : ParallelCopyCommand
{
    private int nextMode = 1;

    /// <summary>The stage of the current run: 1 queues the parts, 2 puts the file together.</summary>
    protected int acL;

    protected DownloadTaskBase(ArchiveObject source, LocalFolder destination, OperationParams parameters)
        : base(source, destination, parameters)
    {
    }

    protected CloudNode ach
    {
        get { return location; }
    }

    protected StorageFolder acI
    {
        get { return target; }
    }

    protected CommandQueueManager acT
    {
        get { return waiter; }
    }

    protected int acU
    {
        get { return pendingCount; }
        set { pendingCount = value; }
    }

    protected ChunkAssembler acV
    {
        get { return progress; }
        set { progress = value; }
    }

    protected List<Exception> act
    {
        get { return errors; }
    }

    /// <summary>Whether the download is skipped (the target exists and is kept).</summary>
    protected bool b()
    {
        return IsSuspended();
    }

    /// <summary>Creates the queue the parts run in.</summary>
    protected void A()
    {
        Run();
    }

    /// <summary>Removes the queue of the parts.</summary>
    protected void a()
    {
        Reset();
    }

    protected void A(IWorkItem worker)
    {
        SetExecutionContext(worker);
    }

    protected ArchiveObject B()
    {
        return (ArchiveObject)location;
    }

    protected StorageFolder aZ()
    {
        return Policy;
    }

    protected Exception BA()
    {
        return LastError;
    }

    protected void Ba(Exception error)
    {
        SetLastError(error);
    }

    protected IWorkItem BE()
    {
        return Worker;
    }

    protected void aN(EventHandler handler)
    {
        AddCancelledHandler(handler);
    }

    /// <summary>Whether an interrupted download goes on from the parts it has.</summary>
    public virtual bool SupportsResume()
    {
        return true;
    }

    /// <summary>Runs the stage in acL.</summary>
    protected abstract void ExecuteMode();

    /// <summary>A part has finished: its error is kept and the pending count goes down.</summary>
    protected virtual void OnStateChanged(ItemStatusEventArgs e)
    {
        base.OnItemCompleted(e);
    }

    protected override void OnItemCompleted(ItemStatusEventArgs e)
    {
        OnStateChanged(e);
    }

    /// <summary>Whether the second stage may run: no part is pending, one failed, or the download was cancelled.</summary>
    internal bool ArePartsDone()
    {
        return pendingCount <= 0 || errors.Count > 0 || IsCancelled();
    }

    protected override void Execute()
    {
        acL = nextMode;
        nextMode = 1;
        ExecuteMode();
        if (acL == 1)
        {
            nextMode = 2;
        }
    }
}

/// <summary>
/// Base of the download of one part of an archive (005's chunk download) under the names the
/// part's source uses: its part (the status), its work item, the archive and the cancel event.
/// </summary>
public abstract class ArchiveStreamBase : DownloadChunkCommand
{
    protected ArchiveStreamBase(ArchiveObject source, LocalFolder destination, IndexedItem part, DownloadTaskBase owner)
        : base(source, destination, part, owner)
    {
    }

    protected CloudNode ach
    {
        get { return location; }
    }

    protected OperationParams BC()
    {
        return Status;
    }

    protected IWorkItem BE()
    {
        return Worker;
    }

    protected void Bc(OperationParams part)
    {
        SetStatus(part);
    }

    protected void A(IWorkItem worker)
    {
        SetExecutionContext(worker);
    }

    protected void aN(EventHandler handler)
    {
        AddCancelledHandler(handler);
    }
}

/// <summary>
/// The work item of a command that waits for other commands (the parts of a download): a timer
/// that looks at the command every second, and at once when a() is called on a finished part,
/// and completes once the command is ready for its next stage; the queue then runs the command
/// again.
/// </summary>
public class StateHandlerBase : TimerTask
{
    /// <summary>How long the handler waits between two looks at its command.</summary>
    private const int CheckInterval = 1000;

    public StateHandlerBase(CommandBase command)
        : base(command)
    {
        AddTimestampListener(OnInterval);
    }

    private bool IsReady()
    {
        DownloadTaskBase download = GetCommand() as DownloadTaskBase;
        return download == null || download.ArePartsDone();
    }

    private void OnInterval(object sender, CountChangedEventArgs e)
    {
        e.Count(IsReady() ? (int?)null : CheckInterval);
    }

    /// <summary>Called when a part has finished: completes once the command's parts are all done.</summary>
    public void a()
    {
        if (IsReady())
        {
            Stop();
        }
    }
}

/// <summary>
/// The timer of the vault inventory command: on each tick the command looks at its inventory job
/// and answers with the delay to the next look, or with none once the inventory is in.
/// </summary>
public class CommandEventHandler : TimerTask
{
    private readonly DelayedCommand command;

    public CommandEventHandler(DelayedCommand command)
        : base(command)
    {
        this.command = command;
        AddTimestampListener(command.OnInventoryTick);
    }

    /// <summary>Starts a new round: the job is looked up anew on the next tick.</summary>
    public void A()
    {
        command.ResetInventory();
    }
}

/// <summary>The upload of one part of a multipart archive upload.</summary>
public class CopyTask : ChunkUploadCommand
{
    public CopyTask(CloudNode item, StorageFolder parent, ChunkUploadContext part)
        : base(item, parent, part)
    {
    }
}

/// <summary>
/// The commands of archive (vault) items: a copy of an archive to a local folder is downloaded in
/// parts through retrieval jobs, an inventory request runs the vault's inventory job, and a
/// restore asks the vault to make an archive available.
/// </summary>
public class GlacierCommandFactory : CommandExecutor
{
    private static readonly GlacierCommandFactory instance = new GlacierCommandFactory();

    public static GlacierCommandFactory GetInstance()
    {
        return instance;
    }

    protected override UserResponseHandler CreateResponse()
    {
        return new UserResponseHandler();
    }

    public override CopyCommand CreateCopyCommand(CloudNode source, StorageFolder destination, OperationParams fileData)
    {
        ArchiveRecord archive = source as ArchiveRecord;
        if (archive != null && destination is LocalFolder)
        {
            return new ArchiveDownloadTask(archive, (LocalFolder)destination, fileData);
        }
        return base.CreateCopyCommand(source, destination, fileData);
    }

    public override ICloudObject BuildCommand(CloudNode source, StorageFolder destination, OperationParams fData, CommandType c, object o)
    {
        if (c == CommandType.GlacierGetInventory && source is ArchiveRecordContext)
        {
            return new DelayedCommand(source, fData ?? new JobRequest());
        }
        ArchiveRecord archive = source as ArchiveRecord;
        if (c == CommandType.GlacierSmartRestore && archive != null)
        {
            ArchiveRecordContext vault = archive.GetVault();
            return new ArchiveRestoreCommand(new JobContextOptions(vault.GetAccountSettings(), vault.GetRootPath(), vault.Name, archive.GetArchiveId()));
        }
        return base.BuildCommand(source, destination, fData, c, o);
    }
}
