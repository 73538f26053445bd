/// <summary>
/// Adds an enabled flag and status, MFA status and lifecycle strings to a bucket request. Its
/// GetSettings and GetBucket hide the base methods and return the enabled flag and the status,
/// while its constructor leaves the base settings and bucket null.
/// </summary>
public class VersioningRequest : BucketRequest
{
	private bool? m_Enabled;
	private string m_Status;
	private string m_MfaStatus;
	private string m_Lifecycle;

	public new bool? GetSettings()
	{
		return m_Enabled;
	}

	public void SetEnabled(bool? enabled)
	{
		m_Enabled = enabled;
	}

	public new string GetBucket()
	{
		return m_Status;
	}

	public void SetStatus(string status)
	{
		m_Status = status;
	}

	public string GetMfaStatus()
	{
		return m_MfaStatus;
	}

	public void SetMfaStatus(string mfaStatus)
	{
		m_MfaStatus = mfaStatus;
	}

	public string GetLifecycle()
	{
		return m_Lifecycle;
	}

	public void SetLifecycle(string lifecycle)
	{
		m_Lifecycle = lifecycle;
	}

	public VersioningRequest()
	{
	}
}
