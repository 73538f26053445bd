/*
 * XML-serializable trusted-signer list of account number strings whose Enabled and Quantity
 * elements are both derived from the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Trusted signer class - determine, who is authorized to sign URLs
/// </summary>
[System.Serializable]
public class TrustedSigners2
{
	#region  Field

	private List<string> lAwsAccountNumberList;

	#endregion

	#region Property

	[XmlElement("Enabled")]
	public bool Enabled
	{
		// True only when at least one account is listed; the empty setter discards the
		// deserialized value, so Enabled follows the list alone.
		get { return this.SignerCount > 0; }
		set { }
	}

	[XmlElement("Quantity")]
	public int SignerCount 
	{ 
		get 
		{ 
			// A null list counts as 0, which also makes Enabled false.
			if(AccountNumbers == null) return 0;
			return AccountNumbers.Count; 
		}
		set	{ }
	}

	[XmlArray("Items")]
	[XmlArrayItem("AwsAccountNumber", typeof(string))]
	public List<string> AccountNumbers
	{
		get { return lAwsAccountNumberList; }
		set { lAwsAccountNumberList = value; }
	}

	#endregion
}
