/*
 * Holds a server-side encryption mode. The bool constructor maps true to AES256 and false to None,
 * and the other constructor takes the mode directly.
 */
using TorbeRo.S3Client.S3;

public class EncryptionRequest : OperationParams
{
	private ServerSideEncryption m_Encryption;

	public ServerSideEncryption GetEncryption()
	{
		return m_Encryption;
	}

	public void SetEncryption(ServerSideEncryption encryption)
	{
		m_Encryption = encryption;
	}

	public EncryptionRequest(bool enabled)
		: this(enabled ? ServerSideEncryption.AES256 : ServerSideEncryption.None)
	{
	}

	public EncryptionRequest(ServerSideEncryption encryption)
	{
		SetEncryption(encryption);
	}
}
