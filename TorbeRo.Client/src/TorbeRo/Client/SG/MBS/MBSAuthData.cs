using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace TorbeRo.Client.SG.MBS
{
    /// <summary>
    /// Temporary FTP credentials the security gateway hands out, as one encrypted XML string.
    /// </summary>
    [XmlRoot(ElementName = "r", Namespace = "")]
    public class FTPMBSAuthData
    {
        [XmlElement("a")]
        public string Login { get; set; }

        [XmlElement("b")]
        public string Password { get; set; }

        [XmlElement("c")]
        public DateTime ExpireDate { get; set; }

        public string ToEncryptedXml()
        {
            return new MBSAuthDataEncrypter<FTPMBSAuthData>().ToEncryptedXml(this);
        }

        public static FTPMBSAuthData FromEncryptedXml(string s)
        {
            return MBSAuthDataEncrypter<FTPMBSAuthData>.FromEncryptedXml(s);
        }
    }

    /// <summary>
    /// Temporary SFTP credentials the security gateway hands out, as one encrypted XML string.
    /// </summary>
    [XmlRoot(ElementName = "r", Namespace = "")]
    public class SFTPMBSAuthData
    {
        [XmlElement("a")]
        public string Login { get; set; }

        [XmlElement("b")]
        public string Password { get; set; }

        [XmlElement("c")]
        public DateTime ExpireDate { get; set; }

        public string ToEncryptedXml()
        {
            return new MBSAuthDataEncrypter<SFTPMBSAuthData>().ToEncryptedXml(this);
        }

        public static SFTPMBSAuthData FromEncryptedXml(string s)
        {
            return MBSAuthDataEncrypter<SFTPMBSAuthData>.FromEncryptedXml(s);
        }
    }

    /// <summary>
    /// Turns gateway credential data into the encrypted XML string the gateway sends, and back:
    /// XML serialization, then the settings encryption keyed with the data type's name.
    /// </summary>
    public class MBSAuthDataEncrypter<T> where T : class
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));

        public string ToEncryptedXml(T data)
        {
            using (StringWriter writer = new StringWriter())
            {
                Serializer.Serialize(writer, data);
                return TorbeRo.Client.Options.Settings.Encrypt(writer.ToString(), typeof(T).Name);
            }
        }

        public static T FromEncryptedXml(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            string xml = TorbeRo.Client.Options.Settings.Decrypt(s, typeof(T).Name);
            using (StringReader reader = new StringReader(xml))
            {
                return (T)Serializer.Deserialize(reader);
            }
        }
    }
}
