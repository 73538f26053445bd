/*
 * Keeps the policy text holder as parameters after checking that it is non-null and that the
 * target is a bucket. On run, the holder's Key string becomes the bucket policy.
 */
using System;
using System.Text;
using TorbeRo.Client.Command;
using App.Strings;

/// <summary>
/// Sends a text document (the bucket policy) to a bucket.
/// </summary>
public class TextUploadCommand : S3CommandBase
{
	private long m_DataSize;

	public TextUploadCommand(CloudNode item, KeyHolder text)
		: base(item, null)
	{
		if (text == null)
		{
			throw new ArgumentNullException(StringTable.GetString424());
		}
		if (!(item is BucketItem))
		{
			throw new ArgumentException(StringTable.GetString426());
		}
		commandParams = text;
		// Size is the UTF-8 byte count, not the character count: the text "é" gives 2.
		m_DataSize = Encoding.UTF8.GetByteCount(text.Key);
	}

	public override long GetDataSize()
	{
		return m_DataSize;
	}

	protected override void Execute()
	{
		((BucketItem)GetTargetItem()).SetPolicy(((KeyHolder)commandParams).Key, this);
	}

	public override CommandType GetCommandType()
	{
		return CommandType.PutPolicy;
	}
}
