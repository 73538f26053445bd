/*
 * Models the full distribution configuration, written as the DistributionConfig root in the
 * CloudFront namespace. It adds default root object, origins, default cache behavior and path
 * cache behaviors to the base fields. A new instance has an empty root object and an empty
 * behavior list. Origins and DefaultCacheBehavior start null until a caller or the deserializer
 * sets them.
 */
using TorbeRo.S3Client.CloudFront.XmlSyntax;
using System.IO;
using System.Xml.Serialization;

[XmlRoot(ElementName = "DistributionConfig", Namespace = "http://cloudfront.amazonaws.com/doc/2012-05-05/")]
public class DistributionConfig3 : DistributionConfigBase
{
    public DistributionConfig3()
    {
        this.DefaultRootObject = string.Empty;
        this.CacheBehaviors = new CacheBehaviorList();
        this.DefaultRootObject = string.Empty;
    }



    [System.Xml.Serialization.XmlElement("DefaultRootObject")]
    public string DefaultRootObject { get; set; }


    [System.Xml.Serialization.XmlElement("Origins")]
    public OriginCollection Origins { get; set; }


    [System.Xml.Serialization.XmlElement("DefaultCacheBehavior")]
    public CacheBehavior DefaultCacheBehavior { get; set; }


    [System.Xml.Serialization.XmlElement("CacheBehaviors")]
    public CacheBehaviorList CacheBehaviors { get; set; }


    public static DistributionConfig3 Deserialize(Stream stream)
    {
        // XmlSerializer throws InvalidOperationException if the stream does not hold a matching
        // DistributionConfig document.
        var serializer = new XmlSerializer(typeof(DistributionConfig3));
        return (DistributionConfig3)serializer.Deserialize(stream);
    }
}
