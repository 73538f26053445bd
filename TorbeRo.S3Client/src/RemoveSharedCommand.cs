using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

/// <summary>
/// Removes a bucket from the list of buckets shared to the current account.
/// </summary>
public class RemoveSharedCommand : S3CommandBase
{
	public RemoveSharedCommand(CloudNode item, IParentItem parent)
		: base(item, parent)
	{
	}

	public RemoveSharedCommand(object state)
		: base(state)
	{
	}

	protected override void Execute()
	{
		// Only settings of the S3 kind keep a shared-to-me list; for any other settings the
		// command does nothing.
		if (targetItem.GetSettings() is S3SettingsBase)
		{
			((S3SettingsBase)targetItem.GetSettings()).SharedToMe.Remove(targetItem.GetShortName());
		}
	}

	public override CommandType GetCommandType()
	{
		return CommandType.RemoveExternalBucket;
	}
}
