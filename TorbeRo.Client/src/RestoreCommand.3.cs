using TorbeRo.Base;
using TorbeRo.Client.Command;

/// <summary>
/// Restore command.
/// </summary>
public class RestoreCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RestoreCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    /// <param name="parameters">Parameters.</param>
    public RestoreCommand(CommandQueue queue, CommandProxy proxy, CommandOptions parameters) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Restore;
        this.CommandParameters = parameters ?? new TransferOptions();
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // The executor performs the restore on the target; parameters default to a new
        // TransferOptions.
        this.executor.Execute(this.target, this);
    }

    /// <summary>
    /// Gets a value indicating whether the command can execute in parallel.
    /// </summary>
    public override bool SupportInProgress
    {
        // True lets the queue run restores in parallel with other commands.
        get { return true; }
    }
}
