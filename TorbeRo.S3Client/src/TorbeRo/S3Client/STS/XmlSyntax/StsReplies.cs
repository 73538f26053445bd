using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.STS.XmlSyntax
{
    /// <summary>The temporary credentials of a federation token reply.</summary>
    public class Credentials
    {
        [XmlElement("AccessKeyId")]
        public string AccessKeyId { get; set; }

        [XmlElement("SecretAccessKey")]
        public string SecretAccessKey { get; set; }

        [XmlElement("SessionToken")]
        public string SessionToken { get; set; }

        [XmlElement("Expiration")]
        public DateTime Expiration { get; set; }
    }

    /// <summary>The federated user a token was issued for.</summary>
    public class FederatedUser
    {
        [XmlElement("FederatedUserId")]
        public string FederatedUserId { get; set; }

        [XmlElement("Arn")]
        public string Arn { get; set; }
    }

    /// <summary>The whole federation token reply: the result and the request id.</summary>
    [XmlRoot("GetFederationTokenResponse", Namespace = STSReplies.Namespace)]
    public class GetFederationTokenResponse
    {
        [XmlElement("GetFederationTokenResult")]
        public GetFederationTokenResult GetFederationTokenResult { get; set; }

        [XmlElement("ResponseMetadata")]
        public ResponseMetadata ResponseMetadata { get; set; }

        /// <summary>Reads a reply; DTDs are prohibited, so it cannot pull in outside entities.</summary>
        public static GetFederationTokenResponse Load(Stream stream)
        {
            return STSReplies.Read<GetFederationTokenResponse>(stream);
        }
    }

    /// <summary>An error reply of the token service.</summary>
    [XmlRoot("ErrorResponse", Namespace = STSReplies.Namespace)]
    public class STSErrorResponse
    {
        [XmlElement("Error")]
        public Error Error { get; set; }

        [XmlElement("RequestId")]
        public string RequestId { get; set; }

        /// <summary>The error reply of the text; null for empty text or text that is no error reply.</summary>
        public static STSErrorResponse FromText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)))
                {
                    return STSReplies.Read<STSErrorResponse>(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }

    internal static class STSReplies
    {
        /// <summary>The namespace of the token service's replies (the one the result classes name).</summary>
        public const string Namespace = "https://sts.amazonaws.com/doc/2011-06-15/";

        public static T Read<T>(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
