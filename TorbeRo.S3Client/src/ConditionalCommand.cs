/// <summary>
/// At construction, gives an S3FileItem target the source customer key from the parameters'
/// ObjectInfoBase. On run, it builds a permission task and applies kept headers, runs the base
/// step, then runs the task if one was built.
/// </summary>
public class ConditionalCommand : ConditionalCommandBase
{
	public ConditionalCommand(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
		if (parameters != null)
		{
			ObjectInfoBase info = parameters.GetInfo() as ObjectInfoBase;
			if (info != null && item is S3FileItem)
			{
				((S3FileItem)item).SetEncryptionKey(info.source);
			}
		}
	}

	protected override void Execute()
	{
		ICloudObject permissionTask = CopyPermissionHelper.BuildPermissionTask(this, true);
		CopyPermissionHelper.ApplyKeepHeaders(this);
		base.Execute();
		if (permissionTask != null)
		{
			permissionTask.Run();
		}
	}
}
