/*
 * Deserializes an XML response body into T with XmlSerializer, optionally overriding the expected
 * root element name; the ApiResponse overload opens the response stream and disposes it after
 * parsing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Base.HttpUtil
{
    [Obfuscation]
    public class XmlResponseParser<T>
    {
        public static T Parse(Stream stream, string namespaceURI, string defaultRootAttribute = null)
        {
            XmlSerializer serializer;
            if (string.IsNullOrEmpty(defaultRootAttribute))
            {
                serializer = new XmlSerializer(typeof(T), namespaceURI);
            }
            else
            {
                serializer = new XmlSerializer(typeof(T), null, new Type[0], new XmlRootAttribute(defaultRootAttribute), namespaceURI);
            }

            using (var reader = new XmlTextReader(stream))
            {
                // Clearing XmlResolver stops the reader from resolving external resources, such as
                // DTDs, that the document refers to.
                reader.XmlResolver = null;
                return (T)serializer.Deserialize(reader);
            }
        }

        public static T Parse(ApiResponse response, string namespaceURI, string defaultRootAttribute = null)
        {
            using (Stream stream = response.GetStream())
            {
                return Parse(stream, namespaceURI, defaultRootAttribute);
            }
        }
    }
}
