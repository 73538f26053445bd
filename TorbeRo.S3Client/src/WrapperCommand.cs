/// <summary>
/// Copy command that builds a permission task, applies kept headers, runs the base copy, and then
/// runs the task when one was built.
/// </summary>
public class WrapperCommand : CopyCommandBase
{
	public WrapperCommand(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
	}

	protected override void Execute()
	{
		ICloudObject permissionTask = CopyPermissionHelper.BuildPermissionTask(this);
		CopyPermissionHelper.ApplyKeepHeaders(this);
		base.Execute();
		if (permissionTask != null)
		{
			permissionTask.Run();
		}
	}
}
