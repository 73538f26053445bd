using System;
using App.Text;

/// <summary>
/// Fetches the single file at the path and deletes it from the storage.
/// </summary>
internal class ItemVisitCommand : ClientOperation, FileItem, IDriveItem
{
    public ItemVisitCommand(char c, CommandContext context)
        : base(c, context)
    {
        ResolveRemotePath();
    }

    protected override void Execute()
    {
        string path = GetRemotePath();

        IItem item = GetContext().GetConnection().GetFile(path);

        item.Delete(this);
    }

    protected override String GetTitle()
    {
        return StringTable.GetString166();
    }

    public override TorbeRo.Client.Command.CommandType GetCommandType()
    {
        return TorbeRo.Client.Command.CommandType.COMMAND_QueryableDriveObjectFlag;
    }
}
