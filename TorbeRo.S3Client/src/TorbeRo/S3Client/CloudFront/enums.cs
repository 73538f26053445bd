using System;
using System.Reflection;
using TorbeRo.S3Client.CloudFront.XmlSyntax;

namespace TorbeRo.S3Client.CloudFront
{
    /// <summary>
    /// Distribution status
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public enum DistributionStatus
    {
        /// <summary>
        /// Status is not defined
        /// </summary>
        NotExists,
        /// <summary>
        /// Distribution in progress
        /// </summary>
        [System.Xml.Serialization.XmlEnum("InProgress")]
        InProgress,
        /// <summary>
        /// Distribution deployed
        /// </summary>
        [System.Xml.Serialization.XmlEnum("Deployed")]
        Deployed,
    }

    /// <summary>
    /// The origin protocol policy to apply to your origin
    /// <a href="http://docs.amazonwebservices.com/AmazonCloudFront/2012-05-05/APIReference/index.html?Callerserviceid.html">Reference</a>
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public enum OriginProtocolPolicy
    {
        /// <summary>
        /// NA is the first member, so it is the value 0 that an unset field holds. It has no
        /// XmlEnum name of its own, which keeps it apart from HttpOnly and MatchViewer, the two
        /// values that map to protocol names on the wire.
        /// </summary>
        NA, //Help to hide as a optional XML element          
        /// <summary>
        /// CloudFront uses http to communicate with the origin server.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("http-only")]
        HttpOnly,
        /// <summary>
        /// CloudFront communicates with your origin using the same HTTP/HTTPS protocol that the viewer used to request the object.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("match-viewer")]
        MatchViewer
    }
}
