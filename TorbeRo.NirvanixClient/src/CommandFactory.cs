/*
 * Provides one shared command factory that builds commands by type. RemoveExternalBucket and the
 * external-bucket hook are routed to UnshareCommand, and every other type goes to the base
 * CommandExecutor. Each command built is tagged with the caller's state, and writes are refused
 * for CloudFolder requests whose connection type is the read-only one.
 */
using System.ComponentModel;
using TorbeRo.Client.Command;
using CommandFactoryBase = CommandExecutor;
using BaseCommand = ICloudObject;
using CommandSession = CloudNode;
using CommandRequest = StorageFolder;
using CommandContext = OperationParams;
using ServiceState = UserResponseHandler;

public class CommandFactory: CommandFactoryBase
{
    public CancelEventHandler CancelRequested;
    private static volatile CommandFactoryBase m_Instance;
    public static CommandFactory Instance
    {

        get
        {
            // Double-checked locking: the volatile field lets the unlocked first check see a fully
            // built instance, and the second check under m_Sync stops two threads that both saw
            // null from creating two factories.
            if (m_Instance == null)
            {
                lock (m_Sync)
                {
                    if (m_Instance == null)
                        m_Instance = new CommandFactory();
                }
            }
            return (CommandFactory)m_Instance;
        }

    }

    #region Overrides of CommandFactoryBase
    protected override BaseCommand CreateExternalBucketCommand(CommandSession session)
    {
        var command = new UnshareCommand(session);
        return command;
    }

    public override BaseCommand BuildCommand(CommandSession session, CommandRequest request, CommandContext context, CommandType type, object state)
    {
        BaseCommand command = null;
        switch (type)
        {

            case CommandType.RemoveExternalBucket:
                // The request argument is not passed on; the command takes its input from the
                // state given to SetTag below.
                command = new UnshareCommand(session, null);
                break;
            default:
                command = base.BuildCommand(session, request, context, type, state);
                break;
        }

        // Runs for both branches, so a null from base.BuildCommand would fail here with
        // NullReferenceException.
        command.SetTag(state);
        return command;
    }

    protected override ServiceState CreateResponse()
    {
        return new ServiceState();
    }
    protected override bool CanWriteTo(CommandRequest request)
    {
        // Only CloudFolder requests can be refused; any other request type, including null,
        // returns true.
        if (request is CloudFolder && ((CloudFolder)request).ConnectionType == ResourceText.ResourceStrings.ReadOnlyConnectionType)
            return false;

        return true;
    }
    #endregion
    private static object m_Sync = new object();
}
