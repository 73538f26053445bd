using System.Xml.Serialization;
using TorbeRo.S3Client.SES;

namespace TorbeRo.S3Client.SES
{
    [System.Reflection.Obfuscation(Exclude=true)]
    class XmlResponseParser<T>
        {
            /// <summary>
            /// Parses the response returned from an Amazon SimpleEmailService request 
            /// and returns a populated object of type T.
            /// </summary>
            /// <param name="response">An implementation of IXmlResponse.</param>
            public static T Parse(IXmlResponse response)
                {
                    // The root name comes from the response, so one deserializer for T works with
                    // whatever root element the reply declares.
                    XmlSerializer serializer = new XmlSerializer(typeof(T), response.Name);
                    // The reader is disposed once deserialization finishes, including when it
                    // throws on malformed XML.
                    using (System.Xml.XmlReader xmlReader = response.GetXmlReader())
                    {
                        T parsedObject = (T)serializer.Deserialize(xmlReader);
                        return parsedObject;
                    }
                }
        }
}
