/*
 * Builds the optional ACL-saving command for a copy or move into a GoogleFolder destination, and
 * merges the destination file's existing HTTP headers into the upload's header set. CreateTask
 * reads copy settings from options.Status, or uses factory defaults, and resolves the destination
 * entry. It then picks one ACL source: the destination's own ACL when the destination is checked
 * and found to exist, else the source file's ACL, else a non-default parent ACL when inheritance
 * is on. PreserveHeaders changes options in place. Both methods may record an ExistState on the
 * same CopySettings object.
 */
using FileTask = CommandBase;
using UploadOptions = CommandBase;
using EntryState = CloudNode;
using StorageEntry = StorageFolder;
using ContentSource = IOFile;
using ItemTask = SaveAclCommand;
using TorbeRo.Client.Security;

internal static class CopyMoveHelper
{
    /// <summary>
    /// Leaves keepSourceAcl false, so the global copy/move options decide which ACL is applied.
    /// </summary>
    public static FileTask CreateTask(UploadOptions options)
    {
        return CreateTask(options, false);
    }

    /// <summary>
    /// Returns null when the destination is not a GoogleFolder or when no branch produces an ACL. A
    /// branch that creates a task clears inheritAcl, so inheritance cannot replace that task later.
    /// </summary>
    public static FileTask CreateTask(UploadOptions options, bool keepSourceAcl)
    {
        FileTask task = null;
        // This settings object may be the caller's own Status, and ExistState is written back into
        // it below.
        CopySettings existOptions = (options.Status as CopySettings) ?? CopyMoveTaskFactory.GetInstance().CreateDefaultArgs();
        if (options.Policy as GoogleFolder != null)
        {
            TorbeRo.Base.Options.PermissionsInheritance inheritance = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetPermissionsInheritance();
            bool keepAcl;
            bool checkExisting;
            bool inheritAcl;
            // Forcing the source ACL turns off both the destination-existence check and
            // inheritance.
            if (keepSourceAcl)
            {
                keepAcl = true;
                checkExisting = false;
                inheritAcl = false;
            }
            else
            {
                keepAcl = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.CopySourceAcl();
                checkExisting = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.KeepDestinationAcl();
                inheritAcl = (inheritance != TorbeRo.Base.Options.PermissionsInheritance.DoNotInherit);
            }
            EntryState target = options.Policy;
            // For a ContentSource, the target becomes a file inside the destination folder. For
            // example, an empty Path() and a source named a.txt resolve to
            // Policy.GetFile("a.txt").
            if (options.Settings as ContentSource != null)
            {
                string fileName = string.IsNullOrEmpty(existOptions.Path()) ? options.Settings.Name : existOptions.Path();
                target = options.Policy.GetFile(fileName);
            }
            if (checkExisting)
            {
                // Exists is recorded when target.IsDirectory is true. PreserveHeaders only
                // recomputes ExistState while it is Unknown, so it reuses this value when it gets
                // the same settings object.
                existOptions.ExistState(target.IsDirectory ? TorbeRo.Client.Command.Parameters.ExistState.Exists : TorbeRo.Client.Command.Parameters.ExistState.NotExists);
                if (existOptions.ExistState() == TorbeRo.Client.Command.Parameters.ExistState.Exists)
                {
                    // The existing destination keeps a clone of its own ACL.
                    task = new ItemTask(target, null);
                    task.SetTag(FakeCloudClientACL.Clone(target.Acl));
                    inheritAcl = false;
                }
            }
            else
            {
                // Only StorageFile sources carry their ACL over.
                if (keepAcl && options.Settings as StorageFile != null)
                {
                    task = new ItemTask(target, null);
                    task.SetTag(FakeCloudClientACL.Clone(options.Settings.Acl));
                    inheritAcl = false;
                }
            }
            if (inheritAcl)
            {
                // The parent is normally existOptions.Target(). A ContentSource copied into a
                // directory uses the destination folder itself as the parent.
                StorageEntry parent = existOptions.Target();
                if (options.Settings as ContentSource != null && options.Policy.IsDirectory)
                {
                    parent = options.Policy;
                }
                if (parent == null)
                {
                    TorbeRo.GoogleClient.Logger.Warn(Strings.StringTable.DecodedText3());
                }
                else
                {
                    if (parent as IWebResource != null)
                    {
                        FakeCloudClientACL acl = FakeCloudClientACL.Clone(parent.GetAccessControl());
                        // A default ACL produces no task, so nothing is saved.
                        if (!acl.IsDefault)
                        {
                            task = new ItemTask(target, null);
                            task.SetTag(acl);
                        }
                    }
                }
            }
        }
        return task;
    }

    public static void PreserveHeaders(UploadOptions options)
    {
        // Null headers or UseGlobalDefaults fall back to the global switch: true gives
        // KeepAllAddOnlyNew, and false gives ResetAllApplyNew, which skips the merge below.
        TorbeRo.Base.HttpUtil.KeepHeadersType keepHttpHeaders = ((options.Headers == null || options.Headers.GetKeepHeaders() == TorbeRo.Base.HttpUtil.KeepHeadersType.UseGlobalDefaults)
            ? (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.KeepHttpHeaders() ? TorbeRo.Base.HttpUtil.KeepHeadersType.KeepAllAddOnlyNew : TorbeRo.Base.HttpUtil.KeepHeadersType.ResetAllApplyNew)
            : options.Headers.GetKeepHeaders());
        if (keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.KeepAllOverwrite ||
            keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.KeepAllAddOnlyNew)
        {
            // Headers are only merged for a file source going into a GoogleFolder.
            if (options.Policy as GoogleFolder != null && options.Settings as ContentSource != null)
            {
                CopySettings existOptions = (options.Status as CopySettings) ?? options.Policy.GetItemState().CreateDefaultArgs();
                string fileName = string.IsNullOrEmpty(existOptions.Path()) ? options.Settings.Name : existOptions.Path();
                StorageFile existingFile = (StorageFile)options.Policy.GetFile(fileName);
                if (existOptions.ExistState() == TorbeRo.Client.Command.Parameters.ExistState.Unknown)
                {
                    existOptions.ExistState(existingFile.IsDirectory ? TorbeRo.Client.Command.Parameters.ExistState.Exists : TorbeRo.Client.Command.Parameters.ExistState.NotExists);
                }
                if (existOptions.ExistState() == TorbeRo.Client.Command.Parameters.ExistState.Exists)
                {
                    // With no header set yet, the existing file's headers become the new set and
                    // no merge is needed.
                    if (options.Headers == null)
                    {
                        options.SetHeaders(new HeaderSet(existingFile.Headers, keepHttpHeaders) );
                        return;
                    }
                    // Headers missing from options are added. Headers already present are replaced
                    // only under KeepAllOverwrite. For example, if options holds Content-Type and
                    // the existing file has Content-Type and Cache-Control, KeepAllAddOnlyNew adds
                    // only Cache-Control.
                    foreach (TorbeRo.Base.HttpUtil.HttpFileHeader current in existingFile.Headers.Values)
                    {
                        if (!options.Headers.ContainsKey(current.Name))
                        {
                            options.Headers.Add(current.Name, current);
                        }
                        else
                        {
                            if (keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.KeepAllOverwrite)
                            {
                                options.Headers[current.Name] = current;
                            }
                        }
                    }
                }
            }
        }
    }
}
