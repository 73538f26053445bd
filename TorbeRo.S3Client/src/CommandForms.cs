using System;
using System.Collections;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Command;

/// <summary>
/// The calls this part makes on 005's command types (ICloudObject, CommandBase, IQueueCommand,
/// CopySettings) under its own names: each is the 005 member of that meaning.
/// </summary>
internal static class CommandForms
{
    // ICloudObject (a queued command)
    public static void SetData(this ICloudObject command, object data) { command.SetTag(data); }
    /// <summary>
    /// SetData and SetArgument write the same tag, so whichever runs last wins, and GetProperties
    /// reads that value back.
    /// </summary>
    public static void SetArgument(this ICloudObject command, object argument) { command.SetTag(argument); }
    public static HeaderSet GetHeaders(this ICloudObject command) { return command.Headers; }
    public static void SetTransferredBytes(this ICloudObject command, long bytes) { command.SetPosition(bytes); }
    /// <summary>
    /// GetTargetItem, GetSource and GetAccount all return the same Settings node; they differ only
    /// in the name the caller uses.
    /// </summary>
    public static CloudNode GetTargetItem(this ICloudObject command) { return command.Settings; }
    public static CloudNode GetSource(this ICloudObject command) { return command.Settings; }
    public static CloudNode GetAccount(this ICloudObject command) { return command.Settings; }
    /// <summary>
    /// The cast yields null when the policy is not an IParentItem, so callers must check before
    /// use.
    /// </summary>
    public static IParentItem GetParentItem(this ICloudObject command) { return command.Policy as IParentItem; }
    public static IParentItem GetDestination(this ICloudObject command) { return command.Policy as IParentItem; }
    public static StorageFolder GetSettings(this ICloudObject command) { return command.Policy; }
    /// <summary>
    /// GetParams and GetFormat both return Status.
    /// </summary>
    public static OperationParams GetParams(this ICloudObject command) { return command.Status; }
    public static OperationParams GetFormat(this ICloudObject command) { return command.Status; }
    public static object GetProperties(this ICloudObject command) { return command.Tag; }
    public static Exception GetError(this ICloudObject command) { return command.LastError; }
    public static CommandType GetCommandType(this ICloudObject command) { return command.CommandKind(); }

    /// <summary>Adds transferred bytes to the command's progress (commands are cancel tokens).</summary>
    public static void ReportBytes(this ICloudObject command, long bytes)
    {
        // A command that is not a CancelToken gets no progress; the bytes are dropped without
        // error.
        CancelToken token = command as CancelToken;
        if (token != null)
        {
            token.AddProgress(bytes);
        }
    }

    // CommandBase
    public static UserResponseHandler GetOverwriteQuestion(this CommandBase command) { return command.GetStrategy(); }
    public static void SetTransferLink(this CommandBase command, CommandObserver observer) { command.SetObserver(observer); }

    // IQueueCommand (a queued request the executor turns into commands)
    public static IList GetItems(this IQueueCommand command) { return command.Items(); }
    public static StorageFolder GetLocation(this IQueueCommand command) { return command.Policy(); }
    public static StorageFolder GetTarget(this IQueueCommand command) { return command.Target(); }
    public static object GetArgument(this IQueueCommand command) { return command.Tag(); }
    public static CommandType GetCommandType(this IQueueCommand command) { return command.CommandKind(); }
    public static UploadRuleCollection GetPermissions(this IQueueCommand command) { return command.Filter(); }

    // CopySettings (a transfer's parameters)
    public static bool IsGroupMember(this CopySettings settings) { return settings.IsEnabled(); }
    public static void SetGroupMember(this CopySettings settings, bool value) { settings.IsEnabled(value); }
    public static IOFile GetGroupItem(this CopySettings settings) { return settings.Account(); }
    /// <summary>
    /// GetTargetName and GetFileName both return the path, so a change to one shows in both.
    /// </summary>
    public static string GetTargetName(this CopySettings settings) { return settings.Path(); }
    public static string GetFileName(this CopySettings settings) { return settings.Path(); }
}
