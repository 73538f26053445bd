/*
 * Models a distribution document in the CloudFront XML namespace. It adds the full
 * DistributionConfig3 and the in-progress invalidation batch count to the summary fields inherited
 * from DistributionSummary2. Config exposes the same DistributionConfig object through the base
 * config type and is excluded from XML, so the config is serialized once. Deserialize reads one
 * such document from a stream.
 */
using TorbeRo.S3Client.CloudFront.XmlSyntax;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


[Serializable()]
[XmlRoot(ElementName = "Distribution", Namespace = "http://cloudfront.amazonaws.com/doc/2012-05-05/")]
public class Distribution2 : DistributionSummary2
{
    private DistributionConfig3 distributionConfig;

    private int inProgressInvalidationBatches;

    [System.Xml.Serialization.XmlElement("DistributionConfig")]
    public DistributionConfig3 DistributionConfig
    {
        get
        {
            return this.distributionConfig;
        }
        set
        {
            this.distributionConfig = value;
        }
    }

    [System.Xml.Serialization.XmlElement("InProgressInvalidationBatches")]
    public int InProgressInvalidationBatches
    {
        get
        {
            return this.inProgressInvalidationBatches;
        }
        set
        {
            this.inProgressInvalidationBatches = value;
        }
    }

    [XmlIgnore]
    public override DistributionConfigBase Config
    {
        get
        {
            return this.DistributionConfig;
        }
        set
        {
            // Assigning any other DistributionConfigBase subtype throws InvalidCastException; null
            // passes through.
            this.DistributionConfig = (DistributionConfig3)value;
        }
    }

    public static Distribution2 Deserialize(Stream stream)
    {
        var serializer = new XmlSerializer(typeof(Distribution2));
        // XmlSerializer throws InvalidOperationException when the stream does not hold a matching
        // Distribution document.
        return (Distribution2)serializer.Deserialize(stream);
    }

}
