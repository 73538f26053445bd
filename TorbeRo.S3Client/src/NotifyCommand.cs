/*
 * Accepts only a BucketItem target and otherwise throws ArgumentException. When run, it has the
 * bucket delete its policy, passing itself along.
 */
using System;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Removes the policy of a bucket.
/// </summary>
public class NotifyCommand : S3CommandBase
{
	public NotifyCommand(CloudNode item)
		: base(item, null)
	{
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString426());
		}
	}

	protected override void Execute()
	{
		((BucketItem)GetTargetItem()).DeletePolicy(this);
	}

	public override CommandType GetCommandType()
	{
		return CommandType.DeletePolicy;
	}
}
