/*
 * Requires a non-null WebsiteConfigRequest and a BucketItem target, and throws
 * ArgumentNullException or ArgumentException otherwise. The request is kept as the command
 * parameters, and its Configuration is handed to the bucket on run.
 */
using System;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Sets the website configuration of a bucket.
/// </summary>
public class DescriptorCommand : S3CommandBase
{
	public DescriptorCommand(CloudNode item, WebsiteConfigRequest request)
		: base(item, null)
	{
		if (request == null)
		{
			throw new ArgumentNullException(StringTable.GetString424());
		}
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString426());
		}
		commandParams = request;
	}

	public WebsiteConfigRequest GetDescriptor()
	{
		return (WebsiteConfigRequest)commandParams;
	}

	protected override void Execute()
	{
		((BucketItem)GetTargetItem()).SetWebsiteConfiguration(GetDescriptor().Configuration, this);
	}

	public override CommandType GetCommandType()
	{
		return CommandType.PutWebsite;
	}
}
