using App.Text;

/// <summary>
/// Lists the folder at the path. Items go to this command as the visitor.
/// </summary>
internal class FolderListCommand : ClientOperation
{
    public FolderListCommand(char c, CommandContext context)
        : base(c, context)
    {
        G();
    }

    protected override void Execute()
    {
        string path = g();
        // The extra true argument differs from the other commands' folder lookups.
        IFolder folder = H().GetConnection().a(path, true);

        folder.a(this);
    }

    protected override string GetTitle()
    {
        return StringTable.GetString165();
    }

    public override TorbeRo.Client.Command.CommandType GetCommandType()
    {
        return TorbeRo.Client.Command.CommandType.COMMAND_QueryableDriveListFlag;
    }
}
