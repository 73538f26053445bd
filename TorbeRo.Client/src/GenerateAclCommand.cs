using System.Threading;
using TorbeRo.Client.Command;

public class GenerateAclCommand : CommandBase
{
    private ManualResetEvent _waitCommand;

    public GenerateAclCommand(CloudNode node, StorageFolder folder)
        : base(node, folder)
    { }

    /// <summary>
    /// Used when a caller waits for completion: the given event is signalled once Execute has run.
    /// </summary>
    public GenerateAclCommand(object cbThread, ManualResetEvent doneEvent)
        : base(cbThread)
    {
        DoneEvent = doneEvent;
    }

    protected override void Execute()
    {
        // If arguments is not a CommandRunner, no ACL is generated, but completion is still
        // signalled below.
        if (arguments is CommandRunner)
        {
            var commandRunner = (CommandRunner)arguments;
            commandRunner.GenerateACL();
        }

        SetCommandComplete();
    }

    public ManualResetEvent DoneEvent
    {
        get
        {
            return _waitCommand;
        }
        set
        {
            _waitCommand = value;
        }
    }

    private void SetCommandComplete()
    {
        // The node-and-folder constructor leaves the event null, so nothing is signalled unless
        // DoneEvent is assigned.
        if (DoneEvent != null)
        {
            DoneEvent.Set();
        }
    }

    public override CommandType CommandKind()
    { return CommandType.GenerateACL; }
}
