/// <summary>
/// Adds an ETag string and a byte array to ObjectInfoBase. The transfer commands copy these into
/// their label and digest.
/// </summary>
public class ObjectInfo : ObjectInfoBase
{
	private string m_ETag;
	private byte[] m_Content;

	public string GetETag()
	{
		return m_ETag;
	}

	public void SetETag(string etag)
	{
		m_ETag = etag;
	}

	public byte[] GetContent()
	{
		return m_Content;
	}

	public void SetContent(byte[] content)
	{
		m_Content = content;
	}

	public ObjectInfo()
	{
	}
}
