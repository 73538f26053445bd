/*
 * Upload rule that carries the encryption settings for the files it matches; XML serialization
 * writes them as an EncryptionSettings element.
 */
using TorbeRo.Client.Options.UploadRules;
using System;
using System.Xml.Serialization;

[Serializable]
[XmlType("EncryptionRules")]
public class EncryptionRules : UploadRule
{
    [XmlElement("EncryptionSettings")]
    public EncryptionRuleSettings EncryptionSettings
    {
        get
        {
            return encryptionRuleSettings;
        }
        set
        {
            encryptionRuleSettings = value;
        }
    }

    /// <summary>
    /// Starts as a default instance, so the getter returns null only after null is assigned.
    /// </summary>
    EncryptionRuleSettings encryptionRuleSettings = new EncryptionRuleSettings();
}
