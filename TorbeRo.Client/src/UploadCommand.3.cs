using TorbeRo.Base;
using TorbeRo.Client.Command;

/// <summary>
/// Upload command.
/// </summary>
public class UploadCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UploadCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    /// <param name="parameters">Parameters.</param>
    public UploadCommand(CommandQueue queue, CommandProxy proxy, CommandOptions parameters) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Upload;
        this.CommandParameters = parameters ?? new TransferOptions();
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // The executor does the transfer; parameters default to a new TransferOptions when none
        // are passed.
        this.executor.Execute(this.target, this);
    }

    /// <summary>
    /// Gets a value indicating whether the command can execute in parallel.
    /// </summary>
    public override bool SupportInProgress
    {
        // True lets the queue run this command alongside others.
        get { return true; }
    }
}
