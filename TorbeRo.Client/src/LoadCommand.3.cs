using TorbeRo.Base;
using TorbeRo.Client.Command;

/// <summary>
/// Load command.
/// </summary>
public class LoadCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoadCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    public LoadCommand(CommandQueue queue, CommandProxy proxy) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Load;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadCommand"/> class.
    /// </summary>
    /// <param name="source">Source.</param>
    public LoadCommand(object source) : base(source)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Load;
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // Unlike upload and restore, neither constructor sets CommandParameters, so the executor
        // gets whatever the base class holds.
        this.executor.Execute(this.target, this);
    }

    /// <summary>
    /// Gets a value indicating whether the command can execute in parallel.
    /// </summary>
    public override bool SupportInProgress
    {
        // True lets the queue run loads in parallel with other commands.
        get { return true; }
    }
}
