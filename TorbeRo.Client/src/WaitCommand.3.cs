using System;
using System.Threading;
using TorbeRo.Client.Command;

/// <summary>
/// Wait command.
/// </summary>
public class WaitCommand : BaseCommand
{
    private Exception failure;

    /// <summary>
    /// Gets or sets error.
    /// </summary>
    public Exception Failure
    {
        get { return this.failure; }
        set { this.failure = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WaitCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    public WaitCommand(CommandQueue queue, CommandProxy proxy) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Wait;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WaitCommand"/> class.
    /// </summary>
    /// <param name="source">Source.</param>
    public WaitCommand(object source) : base(source)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Wait;
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // Any source other than a ManualResetEvent makes this a no-op that returns at once.
        if (this.sourceObject is ManualResetEvent)
        {
            ((ManualResetEvent)this.sourceObject).WaitOne();
            // Failure is checked only after the event is signalled, so whoever sets Failure should
            // do so before setting the event for the error to be rethrown here.
            if (this.Failure != null)
            {
                throw this.Failure;
            }
        }
    }
}
