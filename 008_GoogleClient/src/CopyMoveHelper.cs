using TorbeRo.Client.Security;

internal static class CopyMoveHelper
{
    public static CommandBase CreateTask(UploadOptions options)
    {
        return CreateTask(options, false);
    }

    /// <summary>
    /// Returns the task that applies an ACL to the copy target, or null when no ACL needs setting.
    /// </summary>
    public static CommandBase CreateTask(UploadOptions options, bool keepSourceAcl)
    {
        CommandBase task = null;
        // Falls back to the factory's default exist options when the caller passed none.
        le existOptions = (options.ef() as le) ?? CopyMoveTaskFactory.GetInstance().DS();
        if (options.ec() as GoogleFolder != null)
        {
            TorbeRo.Base.Options.PermissionsInheritance inheritance = AppContext.A().a().CopyMoveOptions.C();
            bool keepAcl;
            bool checkExisting;
            bool inheritAcl;
            // Keeping the source ACL overrides the user options: no existence check and no
            // inheritance.
            if (keepSourceAcl)
            {
                keepAcl = true;
                checkExisting = false;
                inheritAcl = false;
            }
            else
            {
                keepAcl = AppContext.A().a().CopyMoveOptions.c();
                checkExisting = AppContext.A().a().CopyMoveOptions.D();
                inheritAcl = (inheritance != TorbeRo.Base.Options.PermissionsInheritance.None);
            }
            CloudNode target = options.ec();
            // For content sources the target is the named file inside the folder, and an explicit
            // file name from the options wins over the source name.
            if (options.eb() as IOFile != null)
            {
                string fileName = string.IsNullOrEmpty(existOptions.a()) ? options.eb().fc() : existOptions.a();
                target = options.ec().di(fileName);
            }
            // If the target already exists, its own ACL is reapplied and inheritance is skipped,
            // so overwriting keeps the existing permissions.
            if (checkExisting)
            {
                existOptions.A(target.CQ() ? TorbeRo.Client.Command.Parameters.ExistState.Exists : TorbeRo.Client.Command.Parameters.ExistState.DoesNotExist);
                if (existOptions.A() == TorbeRo.Client.Command.Parameters.ExistState.Exists)
                {
                    task = new ItemTask(target);
                    task.eF(FakeCloudClientACL.Clone(target.a()));
                    inheritAcl = false;
                }
            }
            else
            {
                // Copying the source file's ACL replaces inheritance when keepAcl is set.
                if (keepAcl && options.eb() as StorageFile != null)
                {
                    task = new ItemTask(target);
                    task.eF(FakeCloudClientACL.Clone(options.eb().a()));
                    inheritAcl = false;
                }
            }
            if (inheritAcl)
            {
                // The parent comes from the exist options unless the target folder itself exists
                // for a content source.
                StorageFolder parent = existOptions.B();
                if (options.eb() as IOFile != null && options.ec().CQ())
                {
                    parent = options.ec();
                }
                if (parent == null)
                {
                    TorbeRo.GoogleClient.Logger.Warn(Strings.StringTable.DecodedText3());
                }
                else
                {
                    if (parent as IWebResource != null)
                    {
                        FakeCloudClientACL acl = FakeCloudClientACL.Clone(parent.df());
                        // A default ACL is not reapplied, so task stays null.
                        if (!acl.IsDefault)
                        {
                            task = new ItemTask(target);
                            task.eF(acl);
                        }
                    }
                }
            }
        }
        return task;
    }

    /// <summary>
    /// Merges the target file's existing HTTP headers into the upload options when headers are to
    /// be kept.
    /// </summary>
    public static void PreserveHeaders(UploadOptions options)
    {
        // Without explicit options, the copy/move setting picks All when true, otherwise MetaOnly.
        TorbeRo.Base.HttpUtil.KeepHeadersType keepHttpHeaders = ((options.eg() == null || options.eg().A() == TorbeRo.Base.HttpUtil.KeepHeadersType.Default)
            ? (AppContext.A().a().CopyMoveOptions.g() ? TorbeRo.Base.HttpUtil.KeepHeadersType.All : TorbeRo.Base.HttpUtil.KeepHeadersType.MetaOnly)
            : options.eg().A());
        if (keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.Replace ||
            keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.All)
        {
            if (options.ec() as GoogleFolder != null && options.eb() as IOFile != null)
            {
                le existOptions = (options.ef() as le) ?? options.ec().dl().DS();
                string fileName = string.IsNullOrEmpty(existOptions.a()) ? options.eb().fc() : existOptions.a();
                StorageFile existingFile = (StorageFile)options.ec().di(fileName);
                // Existence is resolved once here and stored in the options when it was left
                // unset.
                if (existOptions.A() == TorbeRo.Client.Command.Parameters.ExistState.Unset)
                {
                    existOptions.A(existingFile.CQ() ? TorbeRo.Client.Command.Parameters.ExistState.Exists : TorbeRo.Client.Command.Parameters.ExistState.DoesNotExist);
                }
                if (existOptions.A() == TorbeRo.Client.Command.Parameters.ExistState.Exists)
                {
                    // With no headers given, the existing headers are used as a whole.
                    if (options.eg() == null)
                    {
                        options.eH(new IM(existingFile.Headers, keepHttpHeaders) );
                        return;
                    }
                    // Headers missing from the options are added; headers already present are
                    // overwritten only in Replace mode, so All keeps the caller's values.
                    foreach (TorbeRo.Base.HttpUtil.HttpFileHeader current in existingFile.Headers.Values)
                    {
                        if (!options.eg().ContainsKey(current.Name))
                        {
                            options.eg().Add(current.Name, current);
                        }
                        else
                        {
                            if (keepHttpHeaders == TorbeRo.Base.HttpUtil.KeepHeadersType.Replace)
                            {
                                options.eg()[current.Name] = current;
                            }
                        }
                    }
                }
            }
        }
    }
}
