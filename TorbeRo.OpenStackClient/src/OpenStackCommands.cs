/*
 * Supplies the command types and the command factory for this storage client. CommandFactory is a
 * lazily created singleton. It builds SetFlagCommand itself for SetPublicSettings, passes every
 * other type to the base factory and tags the result with args. It also routes SaveHeaders
 * messages whose first item is an ObjectTarget to a local SaveHeadersCommand. ConnectionCommand
 * and SetFlagCommand accept only ObjectTarget entries, and when executed they call WaitFor or
 * SetPublicState on that target.
 */
extern alias client;
using System;
using System.Collections.Generic;
using App.Text;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using Command2 = ICloudObject;
using CommandContext = OperationParams;
using CommandFactoryBase = CommandExecutor;
using CommandList = UserResponseHandler;
using CommandMessage = IQueueCommand;
using HeaderCommandBase = client::SaveHeadersCommand;
using HeaderSource = SourceHolder;
using StorageEntry = CloudNode;
using StorageItem = StorageFolder;

public class ConnectionCommand : CommandBase
{
    public ConnectionCommand(StorageEntry entry)
        : base(entry, (StorageItem)null)
    {
        // The type is checked at construction because Execute casts location to ObjectTarget.
        if (!(entry is ObjectTarget))
        {
            throw new ArgumentException(StringTable.GetString152());
        }
    }

    protected override void Execute()
    {
        ((ObjectTarget)location).WaitFor();
    }

    public override CommandType CommandKind()
    {
        return CommandType.Wait;
    }
}

internal class SaveHeadersCommand : HeaderCommandBase
{
    public SaveHeadersCommand(StorageEntry entry, HeaderSource source)
        : base(entry, source)
    {
    }

    protected override void Execute()
    {
        // Run is called before the headers are read and passed to the item's SaveHeaders.
        Run();
        ((IWebItem)location).SaveHeaders(Headers, this);
    }
}

public class SetFlagCommand : CommandBase
{
    private bool isPublic;

    public SetFlagCommand(StorageEntry entry, bool isPublic)
        : base(entry, (StorageItem)null)
    {
        if (!(entry is ObjectTarget))
        {
            throw new ArgumentException(StringTable.GetString152());
        }
        this.isPublic = isPublic;
    }

    protected override void Execute()
    {
        ((ObjectTarget)location).SetPublicState(isPublic);
    }

    public override CommandType CommandKind()
    {
        return CommandType.SetPublicSettings;
    }
}

public class CommandFactory : CommandFactoryBase
{
    /// <summary>
    /// The field is volatile and uses double-checked locking: GetInstance reads it without the
    /// lock, then checks again inside the lock, so concurrent first calls create one instance.
    /// </summary>
    private static volatile CommandFactoryBase instance;
    private static object syncRoot = new object();

    public static CommandFactory GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new CommandFactory();
                }
            }
        }
        // The cast holds because GetInstance is the only place that assigns instance, and it only
        // ever assigns a CommandFactory.
        return (CommandFactory)instance;
    }

    public CommandFactory()
    {
    }

    protected override CommandList CreateResponse()
    {
        return new CommandList();
    }

    public override Command2 BuildCommand(StorageEntry entry, StorageItem parent, CommandContext context, CommandType type, object args)
    {
        Command2 command = null;
        // This branch returns before SetTag, so the command carries no tag; args must be a boxed
        // bool, or the cast throws.
        if (type == CommandType.SetPublicSettings)
        {
            return new SetFlagCommand(entry, (bool)args);
        }
        command = base.BuildCommand(entry, parent, context, type, args);
        command.SetTag(args);
        return command;
    }

    public override void ProcessCommand(CommandMessage message)
    {
        if (message.CommandKind() == CommandType.SaveHeaders)
        {
            // Only the first item is checked and placed in the command, and the message tag is
            // cast to the header source type. Other SaveHeaders messages fall through to the base.
            if (message.Items()[0] is ObjectTarget)
            {
                List<Command2> commands = new List<Command2>();
                Command2 command = new SaveHeadersCommand((ObjectTarget)message.Items()[0], (HeaderSource)message.Tag());
                commands.Add(command);
                DispatchCommands(commands, message);
                return;
            }
            base.ProcessCommand(message);
            return;
        }
        base.ProcessCommand(message);
    }

    /// <summary>
    /// Containers of other accounts cannot be added to an OpenStack account.
    /// </summary>
    protected override Command2 CreateExternalBucketCommand(StorageEntry item)
    {
        throw new NotSupportedException();
    }
}
