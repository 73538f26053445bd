/*
 * Declares XmlSerializer shapes for the STS GetFederationToken response, covering credentials, the
 * federated user and the packed policy size, plus a holder for the request id.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.STS.XmlSyntax
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("GetFederationTokenResponse", Namespace = "https://sts.amazonaws.com/doc/2011-06-15/")]
    public class GetFederationTokenResult
    {
        [XmlElement("Credentials")]
        public Credentials Credentials { get; set; }

        [XmlElement("FederatedUser")]
        public FederatedUser FederatedUser { get; set; }

        [XmlElement("PackedPolicySize")]
        public Int32 PackedPolicySize { get; set; }
    }

    /// <summary>
    /// Shares the GetFederationTokenResponse root with the class above, so a serializer built for
    /// this type also expects that root element.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("GetFederationTokenResponse", Namespace = "https://sts.amazonaws.com/doc/2011-06-15/")]
    public class ResponseMetadata
    {
        [XmlElement("RequestId")]
        public string RequestId { get; set; }
    }
}
