/*
 * A command of kind RemoveExternalBucket whose Execute removes the current location's path from
 * the SharedToMe collection of its settings.
 */
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using CommandSession = CloudNode;
using CommandRequest = StorageFolder;

public class UnshareCommand: CommandBase
{
    public UnshareCommand(CommandSession session, CommandRequest request)
        : base(session, request)
    {
    }
    public UnshareCommand(object pState)
      : base(pState)
    {
    }
    #region Overrides of CommandBase
    protected override void Execute()
    {
        // If the settings are not NirvanixSettings, Execute does nothing.
        if (location.Settings as NirvanixSettings != null)
            (location.Settings as NirvanixSettings).SharedToMe.Remove(location.Path );
    }
    #endregion
    #region Overrides of CommandBase
    public override CommandType CommandKind()
    {
        return CommandType.RemoveExternalBucket;
    }
    #endregion
}
