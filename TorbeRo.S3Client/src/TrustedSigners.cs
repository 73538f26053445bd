using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.Client.Options;

/// <summary>
/// List of Trusted signers
/// </summary>
[SerializableAttribute]
public class TrustedSigners
{
    /// <summary>
    /// Enabled, Whether any of the specified AWS accounts can have access to the private content by using signed URLs. 
    /// </summary>
    [XmlElement("Enabled")]
    public bool Enabled { get; set; }


    /// <summary>
    /// Quantity
    /// </summary>
    [XmlElement("Quantity")]
    public int Quantity
    {
        get
        {
            // The count always follows the Signers list and is 0 when it is null, so the XML
            // Quantity always matches Items.
            return Signers == null ? 0 : Signers.Count;
        }

        // Incoming values are discarded so that deserialization, which needs a setter, cannot make
        // Quantity disagree with Signers.
        set { }
    }


    /// <summary>
    /// Items in array - The AWS accounts, if any, that you want to allow to create signed URLs for private content.
    /// </summary>
    [XmlArray("Items"), XmlArrayItem("Signer", typeof(Signer))]
    public List<Signer> Signers { get; set; }
}
