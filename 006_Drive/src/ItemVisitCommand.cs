using System;
using App.Text;

/// <summary>
/// Fetches the single item at the path and lets it visit this command.
/// </summary>
internal class ItemVisitCommand : ClientOperation, FileItem, IDriveItem
{
    public ItemVisitCommand(char c, CommandContext context)
        : base(c, context)
    {
        G();
    }

    protected override void Execute()
    {
        string path = g();

        IItem item = H().GetConnection().A(path);

        item.A(this);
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
