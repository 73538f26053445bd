using System.Collections.Generic;
using App.Text;

/// <summary>
/// Lists the folder at the path, read again from the storage, and keeps its items as the result.
/// </summary>
internal class FolderListCommand : ClientOperation
{
    public FolderListCommand(char c, CommandContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        string path = GetRemotePath();
        // The extra true argument differs from the other commands' folder lookups.
        IFolder folder = GetContext().GetConnection().GetFolder(path, true);

        SetResult(new List<IItem>(folder.GetItems(this)));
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
