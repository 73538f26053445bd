using System;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Reads the website configuration of a bucket into the command result.
/// </summary>
public class ResultForwardCommand : S3CommandBase
{
	public ResultForwardCommand(CloudNode item)
		: base(item, null)
	{
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString426());
		}
	}

	protected override void Execute()
	{
		SetResult(((BucketItem)GetTargetItem()).GetWebsiteConfiguration(this));
	}

	public override CommandType GetCommandType()
	{
		return CommandType.GetWebsite;
	}
}
