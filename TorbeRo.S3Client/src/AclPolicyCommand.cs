/*
 * Runs the base ACL command, then applies permissions to its result. When the parent is a cloud
 * folder whose settings support ACLs, a permission task is built beforehand and run only after
 * base.Execute returns.
 */
using System;
using App.Strings;

public class AclPolicyCommand : AclCommandBase
{
	public AclPolicyCommand(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
	}

	protected override void Execute()
	{
		// A version carried in the target key is set on the archive object before anything else
		// reads it.
		VersionedKey versionedKey = new VersionedKey(GetTargetItem().GetKey());
		if (versionedKey.HasVersion())
		{
			((ArchiveObject)GetTargetItem()).SetVersion(versionedKey.GetVersion());
		}
		ICloudObject aclTask = null;
		if (GetParentItem() is CloudFolder)
		{
			CloudNode target = GetParentItem();
			if (GetTargetItem() is ArchiveObject)
			{
				// The permission target is a new file item under the parent's key. Its name is the
				// CopySettings target name, or the source's short name when that is null.
				string name = ((CopySettings)GetParams()).GetTargetName() ?? GetTargetItem().GetShortName();
				S3FileItem file = new S3FileItem(((CloudFolder)GetParentItem()).GetSession(), null, ((CloudFolder)target).GetBucketName(), string.Format(StringTable.GetString431(), target.GetKey(), name), 0L, DateTime.MinValue);
				target = file;
			}
			if (target.GetSettings().IsAclSupported)
			{
				aclTask = new PermissionTask(target, null);
				aclTask.SetArgument(GetArgument());
			}
		}
		base.Execute();
		if (aclTask != null)
		{
			aclTask.Run();
		}
	}
}
