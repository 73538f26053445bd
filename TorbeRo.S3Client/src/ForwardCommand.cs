/*
 * Accepts only a BucketItem target and throws ArgumentException for anything else. When run, it
 * has the bucket delete its website configuration, passing itself as the command.
 */
using System;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Removes the website configuration of a bucket.
/// </summary>
public class ForwardCommand : S3CommandBase
{
	public ForwardCommand(CloudNode item)
		: base(item, null)
	{
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString426());
		}
	}

	protected override void Execute()
	{
		((BucketItem)GetTargetItem()).DeleteWebsiteConfiguration(this);
	}

	public override CommandType GetCommandType()
	{
		return CommandType.DeleteWebsite;
	}
}
