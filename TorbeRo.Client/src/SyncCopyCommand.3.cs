using TorbeRo.Client.Command;

/// <summary>
/// Sync Copy command.
/// </summary>
public class SyncCopyCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SyncCopyCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    /// <param name="parameters">Parameters.</param>
    public SyncCopyCommand(CommandQueue queue, CommandProxy proxy, CommandOptions parameters) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.SyncCopy;
        this.CommandParameters = parameters ?? new TransferOptions();
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // Completed is set in the finally block, so waiters are released even when the copy
        // throws.
        try
        {
            this.executor.Execute(this.target, this);
        }
        finally
        {
            // The cast assumes TransferOptions; the constructor supplies one only when null is
            // passed, so other option types will throw here.
            if (((TransferOptions)this.CommandParameters).Completed != null)
            {
                ((TransferOptions)this.CommandParameters).Completed.Set();
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the command can execute in parallel.
    /// </summary>
    public override bool SupportInProgress
    {
        get { return true; }
    }
}
