using System.Xml.Serialization;

/// <summary>
/// Trusted signer account with its key pair ids
/// </summary>
[System.Serializable]
public class Signer
{
	#region  Field

	private string sAwsAccountNumber;
	private KeyPairIds oKeyPairs;

	#endregion

	#region Properties

	[XmlElement("AwsAccountNumber")]
	public string AwsAccountNumber
	{
		get { return sAwsAccountNumber; }
		set { sAwsAccountNumber = value; }
	}

	/// <summary>
	/// Serialized as a nested element holding Quantity and Items of KeyPairId.
	/// </summary>
	[XmlElement("KeyPairIds")]
	public KeyPairIds KeyPairs
	{
		get { return oKeyPairs; }
		set { oKeyPairs = value; }
	}

	#endregion
}
