/*
 * XML-serializable list of key pair id strings, written as a count element followed by an item
 * array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// List of key pair ids of a trusted signer
/// </summary>
[System.Serializable]
public class KeyPairIds
{
	#region  Field

	private List<string> lAwsAccountNumberList;

	#endregion

	#region  Property

	[XmlElement("Quantity")]
	public int KeyPairCount 
	{ 
		// Quantity comes from the list, 0 when it is null; the empty setter lets deserialization
		// accept the element while discarding its value.
		get 
		{ 
			if(KeyIds == null) return 0;
			return KeyIds.Count; 
		}
		set	{ }
	}

	[XmlArray("Items")]
	[XmlArrayItem("KeyPairId", typeof(string))]
	public List<string> KeyIds
	{
		get { return lAwsAccountNumberList; }
		set { lAwsAccountNumberList = value; }
	}

	#endregion
}
