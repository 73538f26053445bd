/*
 * XML shape of an STS error: its type, code and message elements each map to a string property.
 */
using System.Xml.Serialization;

namespace TorbeRo.S3Client.STS.XmlSyntax
{
    [XmlRoot(ElementName = "STSErrorResponse", Namespace = "https://sts.amazonaws.com/doc/2011-06-15/")]
    [System.Reflection.Obfuscation]
    public class Error
    {
        [XmlElement(@"Type")]
        public string Type { get; set; }
        [XmlElement(@"Code")]
        public string Code { get; set; }
        [XmlElement(@"Message")]
        public string Message { get; set; }
    }
}
