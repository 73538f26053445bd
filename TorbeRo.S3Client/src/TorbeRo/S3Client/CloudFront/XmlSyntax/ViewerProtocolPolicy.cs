using System;
using System.Reflection;

namespace TorbeRo.S3Client.CloudFront.XmlSyntax 
{

    /// <summary>
    /// The viewer protocol policy to apply to the origin. 
    /// <a href="http://docs.amazonwebservices.com/AmazonCloudFront/2012-05-05/APIReference/index.html?Callerserviceid.html">Reference</a>
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public enum ViewerProtocolPolicy 
    {

        /// <summary>
        /// Accessible to viewers via HTTPS only.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("https-only")]
        HttpsOnly,
        /// <summary>
        /// Accessible to viewers via both HTTP and HTTPS.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("allow-all")]
        AllowAll,
        /// <summary>
        /// If an end user requests the object via HTTP, CloudFront returns an HTTP status code 301 (Moved Permanently) and the HTTPS URL to the end user. The end user then resubmits the request to CloudFront using the HTTPS URL
        /// </summary>
        [System.Xml.Serialization.XmlEnum("redirect-to-https")]
        RedirectToHttps
    }

}
