/*
 * Upload command that delegates to Root.Transfer and supports in-progress reporting.
 */
using TorbeRo.Base;

using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public class UploadCommand : CommandBase
{
    public UploadCommand(FileSystemItem item, DestinationItem dest, CommandOptions parameters)
        : base(item, dest)
    {
        CommandType = CommandType.Upload;

        // Null parameters are replaced with a default FileTransferParameters.
        if (parameters == null)
        {
            CommandParameters = new FileTransferParameters();
        }
        else
        {
            CommandParameters = parameters;
        }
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
