using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
    /// <summary>
    /// A bucket's lifecycle configuration: the rules, each serialized as a repeated Rule element.
    /// </summary>
    [System.Serializable]
    [System.Reflection.Obfuscation]
    public class LifecycleConfiguration
    {
        [XmlElement("Rule")]
        public List<LifecycleRule> Rules;

        /// <summary>
        /// Reads the configuration a lifecycle request returned; the service's XML namespace is
        /// ignored, so the document binds to these classes.
        /// </summary>
        public static LifecycleConfiguration Load(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LifecycleConfiguration));
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.Namespaces = false;
                return (LifecycleConfiguration)serializer.Deserialize(reader);
            }
        }
    }
}
