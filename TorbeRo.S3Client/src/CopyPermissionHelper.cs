/*
 * Decides how a copy or move command gets its permissions at the destination, and moves header and
 * encryption details between commands. BuildPermissionTask reads the global copy/move options and
 * tries one ACL source after another: the existing destination object, then the source object,
 * then the inherited folder ACL. When the chosen ACL's permission for the null principal is not
 * Private, it sets a canned-ACL header on the source command and returns null. Otherwise it
 * returns a PermissionTask holding a cloned ACL, or null when nothing applies. ApplyKeepHeaders
 * merges an existing destination file's headers into the command according to the keep mode.
 */
using System;
using App.Strings;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.Options;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.Security;

internal static class CopyPermissionHelper
{
	/// <summary>
	/// Everyday overload: calcForJob is false, so the user's global copy/move options set every
	/// flag.
	/// </summary>
	public static ICloudObject BuildPermissionTask(CommandBase source)
	{
		return BuildPermissionTask(source, false);
	}

	/// <summary>
	/// Set permissions according to Copy/Move options
	/// </summary>
	/// <param name="source">Source command</param>
	/// <param name="calcForJob">For Backup calculation cost</param>
	/// <returns>Set permissions command</returns>
	public static ICloudObject BuildPermissionTask(CommandBase source, bool calcForJob)
	{
		// Stays null unless a branch builds a PermissionTask. A null result means either nothing
		// applies or the permission was set as a header on the source command instead.
		ICloudObject command = null;
		//Get Copy/Move options with destination format options.
		var format = (source.GetFormat() as CopySettings) ?? PermissionCopyWorker.GetInstance().CreateDefaultArgs();

		// ACL handling runs only for CloudFolder destinations whose settings report ACL support;
		// any other destination returns null.
		if (source.GetDestination() is CloudFolder && ((CloudNode)source.GetDestination()).GetSettings().IsAclSupported)
		{
			bool setGlobalAcl, setObjectAclFromGlobalAcl;
			var setObjectAcl = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetPermissionsInheritance();
			bool setInheritanceLogically;

			// Job cost calculation uses fixed flags: copy the source ACL, never keep the
			// destination ACL, no inheritance. The result therefore does not depend on the user's
			// options.
			if (calcForJob)
			{
				setGlobalAcl = true;
				setObjectAclFromGlobalAcl = false;
				setInheritanceLogically = false; // PermissionsInheritance.DoNotInherit
			}
			else
			{
				setGlobalAcl = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.CopySourceAcl();
				setObjectAclFromGlobalAcl = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.KeepDestinationAcl();
				// Only InheritAll switches inheritance on here; OnlyForCloudFront is resolved just
				// below, and DoNotInherit leaves it off.
				setInheritanceLogically = setObjectAcl == PermissionsInheritance.InheritAll;

			}

			// Outside job mode, Roots inheritance applies only when the destination bucket is a
			// root.
			if (!calcForJob && setObjectAcl == PermissionsInheritance.OnlyForCloudFront)
			{
				var bucket = ((IStorageItem)source.GetDestination()).GetPermission() as BucketItem;
				// The as-cast yields null for anything that is not a BucketItem, and that also
				// switches inheritance off.
				setInheritanceLogically = bucket != null && bucket.IsRoot();
			}


			CloudNode destination = source.GetDestination();

			string destKey;
			// For an ArchiveObject source, the ACL target becomes the named child inside the
			// destination folder. Example: an empty format file name with a source named a.txt
			// targets child a.txt, while a format name of b.txt targets b.txt.
			if (source.GetSource() is ArchiveObject)
			{
				//Calculate destination object key from destination bucket and file name;
				destKey = string.IsNullOrEmpty(format.GetFileName()) ? source.GetSource().GetName() : format.GetFileName();
				destination = source.GetDestination().GetChild(destKey);
			}

			if (setObjectAclFromGlobalAcl)
			{
				//Keep the ACL of an existing destination object
				format.SetExistState(destination.CheckExists() ? ExistState.Exists : ExistState.NotExists);

				if (format.GetExistState() == ExistState.Exists)
				{
					var destFileRoles = destination.GetAcl() as ObjectAcl;
					if (destFileRoles != null)
					{
						try
						{
							// The permission for the null principal decides the path: anything
							// other than Private becomes a canned-ACL header on the source
							// command, and no separate task is built.
							var destFileAborle = destFileRoles.GetPrincipalPermission(null);
							if (destFileAborle != AclPermission.Private)
							{
								SetHttpHeader(source, S3Constants.SignatureHeaders.SigningHeader03, CannedAclMapper.GetCannedAclText(destFileAborle), false);
								//Cancel command execution
								return null;
							}
						}
						catch (Exception ex)
						{
							// A failed read is only logged, and execution falls through to cloning
							// the full ACL into a task.
							LogFacade.Warn2(string.Format(StringTable.CannotGetAcl(), destination), ex);
						}
					}

					// Reached when the permission is Private or its read failed.
					command = new PermissionTask(destination, null);
					command.SetData(FakeCloudClientACL.Clone((CloudClientACL)destFileRoles));

					//No more ACL operations should be made
					setInheritanceLogically = false;
				}
			}
			else if (setGlobalAcl && source.GetSource() is S3FileItem)
			{
				//Copy the ACL of the source object
				var destFileRoles = source.GetSource().GetAcl() as ObjectAcl;
				if (destFileRoles != null)
				{
					try
					{
						var destFileAborle = destFileRoles.GetPrincipalPermission(null);
						if (destFileAborle != AclPermission.Private)
						{
							SetHttpHeader(source, S3Constants.SignatureHeaders.SigningHeader03, CannedAclMapper.GetCannedAclText(destFileAborle), false);
							//Cancel command execution
							return null;
						}
					}
					catch (Exception ex)
					{
						LogFacade.Warn2(string.Format(StringTable.CannotGetAcl(), destination), ex);
					}
				}

				command = new PermissionTask(destination, null);
				command.SetData(FakeCloudClientACL.Clone(source.GetSource().GetAcl()));

				//No more ACL operations should be made
				setInheritanceLogically = false;
			}

			if (setInheritanceLogically)
			{
				//Get source aborle or parent aborle
				IParentItem sourceAborleHolder = format.GetSourceFolder();
				// When an ArchiveObject goes into a destination folder that already exists, that
				// folder's ACL replaces the source folder's.
				if (source.GetSource() is ArchiveObject && ((CloudNode)source.GetDestination()).CheckExists())
				{
					sourceAborleHolder = source.GetDestination();
				}

				if (sourceAborleHolder == null)
				{
					// No holder means nothing to inherit, so command stays null.
					LogFacade.Warn3(StringTable.CannotFindEntityForAcl());
				}
				else if (sourceAborleHolder is IStorageItem)
				{
					var folderAborles = sourceAborleHolder.GetFolderAcl() as ObjectAcl;

					if (folderAborles != null)
					{
						try
						{
							var destFolderAborle = folderAborles.GetPrincipalPermission(null);
							if (destFolderAborle != AclPermission.Private)
							{
								SetHttpHeader(source, S3Constants.SignatureHeaders.SigningHeader03, CannedAclMapper.GetCannedAclText(destFolderAborle), false);
								//Cancel command execution
								return null;
							}
						}
						catch (Exception ex)
						{
							LogFacade.Warn2(string.Format(StringTable.CannotGetAcl(), sourceAborleHolder), ex);
						}
					}

					var acl = FakeCloudClientACL.Clone(sourceAborleHolder.GetFolderAcl());
					// A default ACL produces no task.
					if (!acl.IsDefault)
					{
						command = new PermissionTask(destination, null);
						command.SetData(acl);
					}
				}
			}
		}
		return command;
	}

	/// <summary>
	/// Adds or replaces one header by name and creates the HeaderSet on first use. Calling it twice
	/// with the same name leaves only the second value.
	/// </summary>
	public static void SetHttpHeader(ICloudObject item, string name, string value, bool isCustom)
	{
		if (item.GetHeaders() == null)
		{
			item.SetHeaders(new HeaderSet());
			item.GetHeaders().Add(name, new HttpFileHeader(name, value, isCustom));
		}
		else if (item.GetHeaders().ContainsKey(name))
		{
			item.GetHeaders()[name] = new HttpFileHeader(name, value, isCustom);
		}
		else
		{
			item.GetHeaders().Add(name, new HttpFileHeader(name, value, isCustom));
		}
	}

	/// <summary>
	/// Put copy options in upload/download/upload version commands
	/// </summary>
	/// <param name="command">Command for get command options</param>
	public static void ApplyKeepHeaders(CommandBase command)
	{
		KeepHeadersType keepHeadersType;
		// With no headers, or headers marked UseGlobalDefaults, the global KeepHttpHeaders option
		// decides the mode: true gives KeepAllAddOnlyNew, false gives ResetAllApplyNew.
		if (command.GetHeaders() == null || command.GetHeaders().GetKeepType() == KeepHeadersType.UseGlobalDefaults)
		{
			keepHeadersType = ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.KeepHttpHeaders() ? KeepHeadersType.KeepAllAddOnlyNew : KeepHeadersType.ResetAllApplyNew;
		}
		else
		{
			keepHeadersType = command.GetHeaders().GetKeepType();
		}

		//Get headers from existing object.
		if (keepHeadersType != KeepHeadersType.ResetAllApplyNew)
		{
			// Headers are merged only for an ArchiveObject copied into a CloudFolder, where the
			// target file can be found by name.
			if (command.GetDestination() is CloudFolder && command.GetSource() is ArchiveObject)
			{
				var format = (command.GetFormat() as CopySettings) ?? ((CloudNode)command.GetDestination()).GetItemState().CreateDefaultArgs();

				var destFileName = string.IsNullOrEmpty(format.GetFileName()) ? command.GetSource().GetName() : format.GetFileName();

				var destFile = (S3FileItem)command.GetDestination().GetChild(destFileName);

				// The existence check runs only while the state is Unknown, so a state set earlier
				// by BuildPermissionTask is reused.
				if (format.GetExistState() == ExistState.Unknown)
				{
					format.SetExistState(((CloudNode)destFile).CheckExists() ? ExistState.Exists : ExistState.NotExists);
				}

				if (format.GetExistState() == ExistState.Exists)
				{
					command.SetTransferLink(new CommandObserver(destFile));

					// Any other non-reset mode only sets the transfer link and leaves the headers
					// untouched.
					if (keepHeadersType == KeepHeadersType.KeepAllOverwrite || keepHeadersType == KeepHeadersType.KeepAllAddOnlyNew)
					{
						if (command.GetHeaders() == null)
						{
							// With no headers yet, the destination file's headers become the
							// command's set, tagged with the keep mode.
							command.SetHeaders(new HeaderSet(destFile.Headers, keepHeadersType));
						}
						else
						{
							// Merge by name. Example: the command has Content-Type=x, and the
							// destination has Content-Type=y and Cache-Control=z. KeepAllOverwrite
							// ends with y and z; KeepAllAddOnlyNew ends with x and z.
							foreach (var srcHeader in destFile.Headers.Values)
							{
								if (command.GetHeaders().ContainsKey(srcHeader.Name))
								{
									if (keepHeadersType == KeepHeadersType.KeepAllOverwrite)
									{
										command.GetHeaders()[srcHeader.Name] = srcHeader;
									}
								}
								else
								{
									command.GetHeaders().Add(srcHeader.Name, srcHeader);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Null when the item is not a CommandBase, when neither a format nor OperationParams
	/// properties exist, or when the object info is not an ObjectInfoBase.
	/// </summary>
	public static ObjectInfoBase GetTransferInfo(ICloudObject item)
	{
		//Get format options from main command(not possible to use properties, child only for one target)
		var cmdBottom = item as CommandBase;
		if (cmdBottom == null)
		{
			return null;
		}

		//Object properties or command format
		var format = cmdBottom.GetFormat() ?? (cmdBottom.GetProperties() as OperationParams);
		if (format == null)
		{
			return null;
		}

		var formatNewObject = format.GetObjectInfo() as ObjectInfoBase;
		return formatNewObject;
	}

	/// <summary>
	/// Source key of the transfer, or null whenever GetTransferInfo finds no ObjectInfoBase.
	/// </summary>
	public static SseCustomerKey GetSourceAcl(ICloudObject item)
	{
		ObjectInfoBase formatNewObject = GetTransferInfo(item);
		if (formatNewObject != null)
		{
			return formatNewObject.source;
		}
		return null;
	}


	/// <summary>
	/// Same lookup as GetSourceAcl, but returns the destination key.
	/// </summary>
	public static SseCustomerKey GetTargetAcl(ICloudObject item)
	{
		ObjectInfoBase formatNewObject = GetTransferInfo(item);
		if (formatNewObject != null)
		{
			return formatNewObject.destination;
		}
		return null;
	}
}
