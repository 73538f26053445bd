/*
 * Carries S3Settings and a bucket name as operation parameters. The bucket is set only through the
 * public constructor, and the protected parameterless form leaves both fields null.
 */
using TorbeRo.Client.Options;

public class BucketRequest : OperationParams
{
	private S3Settings m_Settings;
	private string m_Bucket;

	public S3Settings GetSettings()
	{
		return m_Settings;
	}

	public void SetSettings(S3Settings settings)
	{
		m_Settings = settings;
	}

	public string GetBucket()
	{
		return m_Bucket;
	}

	private void SetBucket(string bucket)
	{
		m_Bucket = bucket;
	}

	protected BucketRequest()
	{
	}

	public BucketRequest(S3Settings settings, string bucket)
	{
		SetSettings(settings);
		SetBucket(bucket);
	}
}
