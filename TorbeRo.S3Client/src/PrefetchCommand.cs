/// <summary>
/// Copy command that builds a permission task before the base copy and runs it afterwards, when one
/// was built.
/// </summary>
public class PrefetchCommand : CopyCommandBase
{
	public PrefetchCommand(CloudNode item, StorageFolder parent, OperationParams parameters)
		: base(item, parent, parameters)
	{
	}

	protected override void Execute()
	{
		ICloudObject permissionTask = CopyPermissionHelper.BuildPermissionTask(this);
		base.Execute();
		if (permissionTask != null)
		{
			permissionTask.Run();
		}
	}
}
