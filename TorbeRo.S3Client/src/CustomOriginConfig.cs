/*
 * Holds custom origin settings serialized as XML. The ports default to 80 for HTTP and 443 for
 * HTTPS. The protocol policy setter refuses the NA value, which also makes deserializing such a
 * value fail.
 */
using App.Strings;
using TorbeRo.S3Client.CloudFront;
using System;
using System.Xml.Serialization;

[Serializable]
public class CustomOriginConfig : OriginBase
{
    private OriginProtocolPolicy _originProtocolPolicy;

    public CustomOriginConfig()
    {
        this.HttpPort = 80;
        this.HttpsPort = 443;
    }

    [XmlElement("HTTPPort")]
    public int HttpPort { get; set; }

    [XmlElement("HTTPSPort")]
    public int HttpsPort { get; set; }

    [XmlElement("OriginProtocolPolicy")]
    public OriginProtocolPolicy OriginProtocolPolicy
    {
        get
        {
            return this._originProtocolPolicy;
        }
        set
        {
            // On NA it throws before assigning, so the previous policy is kept. A new instance
            // holds default(OriginProtocolPolicy) until a value is set.
            if (value == OriginProtocolPolicy.NA)
            {
                throw new Exception(StringTable.GetString252());
            }
            this._originProtocolPolicy = value;
        }
    }
}
