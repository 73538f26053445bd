/// <summary>
/// Holds an S3Storage and name, value and owner strings, all set only by the constructor, since
/// every setter is private. ObjectCommand passes the three strings in this order.
/// </summary>
public class ObjectRequest : OperationParams
{
	private S3Storage m_Settings;
	private string m_Name;
	private string m_Value;
	private string m_Owner;

	public S3Storage GetSettings()
	{
		return m_Settings;
	}

	private void SetSettings(S3Storage settings)
	{
		m_Settings = settings;
	}

	public string GetName()
	{
		return m_Name;
	}

	private void SetName(string name)
	{
		m_Name = name;
	}

	public string GetValue()
	{
		return m_Value;
	}

	private void SetValue(string value)
	{
		m_Value = value;
	}

	public string GetOwner()
	{
		return m_Owner;
	}

	private void SetOwner(string owner)
	{
		m_Owner = owner;
	}

	public ObjectRequest(S3Storage settings, string name, string value, string owner)
	{
		SetSettings(settings);
		SetName(name);
		SetValue(value);
		SetOwner(owner);
	}
}
