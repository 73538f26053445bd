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
        G();
    }

    protected override void Execute()
    {
        string path = g();
        // The extra true argument differs from the other commands' folder lookups.
        IFolder folder = H().GetConnection().GetFolder(path, true);

        B(new List<IItem>(folder.GetItems(this)));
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
