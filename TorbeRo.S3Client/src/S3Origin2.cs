using System.Xml.Serialization;

/// <summary>
/// S3Origin element for distribution config element.
/// (Server name and origin access identity)
/// </summary>
[System.Serializable]
public class S3Origin2
{
	#region  Field

	private string sDNSName;

	#endregion

	#region Properties

	[XmlElement("DNSName")]
	public string DnsName
	{
		set { sDNSName = value; }
		get { return sDNSName; }
	}

	/// <summary>
	/// The value is passed through as given; unlike S3OriginConfig, no prefix is added or removed.
	/// </summary>
	[XmlElement("OriginAccessIdentity")]
	public string OriginAccessIdentity
	{
		get;
		set;
	}

	#endregion
}
