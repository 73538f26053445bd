/*
 * Models CloudFront cache behaviors for XML serialization. The base type carries target origin,
 * minimum TTL, forwarded values, trusted signers and viewer protocol policy. The subtype adds a
 * path pattern and is written as an Items root.
 */
using TorbeRo.S3Client.CloudFront.XmlSyntax;
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("Items")]
public class PathCacheBehavior : CacheBehavior
{
    [XmlElement("PathPattern")]
    public string PathPattern { get; set; }
}

[Serializable]
public class CacheBehavior
{
    [XmlElement("TargetOriginId")]
    public string TargetOriginId { get; set; }

    [XmlElement("MinTTL")]
    public long MinTtl { get; set; }

    [XmlElement("ForwardedValues")]
    public ForwardedValues ForwardedValues { get; set; }

    [XmlElement("TrustedSigners")]
    public TrustedSigners2 TrustedSigners { get; set; }

    [XmlElement("ViewerProtocolPolicy")]
    public ViewerProtocolPolicy ViewerProtocolPolicy { get; set; }

    public CacheBehavior()
    {
        // TrustedSigners starts as an empty object, so it is non-null before a caller or the
        // deserializer assigns it.
        this.TrustedSigners = new TrustedSigners2();

    }

}
