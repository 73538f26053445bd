/*
 * Load command: Execute passes Origin and this command to Root.Transfer, and SupportInProgress
 * always reports true.
 */
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public class LoadCommand : CommandBase
{
    public LoadCommand(FileSystemItem item, DestinationItem dest)
        : base(item, dest)
    {
        CommandType = CommandType.Load;
    }

    public LoadCommand(object origin)
        : base(origin)
    {
        CommandType = CommandType.Load;
    }

    protected override void Execute()
    {
        Root.Transfer(Origin, this);
    }

    public override bool SupportInProgress
    {
        get { return true; }
    }
}
