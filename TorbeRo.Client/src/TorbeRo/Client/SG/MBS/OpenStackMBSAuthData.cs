/*
 * Holds OpenStack temporary credentials as a token, a list of endpoints and an expiry, serialized
 * with one-letter element names under the root "r". Both directions pass through
 * MBSAuthDataEncrypter, so renaming an element breaks decoding of data already produced.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.Client.SG.MBS
{
    [XmlRoot(ElementName = "r", Namespace = "")]
    public class OpenStackMBSAuthData
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild instances.
        /// </summary>
        public OpenStackMBSAuthData()
        {

        }

        [XmlElement("a")]
        public string AuthToken { get; set; }

        /// <summary>
        /// With XmlElement on a list, each endpoint is written as a repeated "b" element with no
        /// wrapper element.
        /// </summary>
        [XmlElement("b")]
        public List<OpenStackMBSEndpointData> Endpoints { get; set; }

        [XmlElement("c")]
        public DateTime ExpireDate { get; set; }

        public string ToEncryptedXml()
        {
            var encryptor = new MBSAuthDataEncrypter<OpenStackMBSAuthData>();
            return encryptor.ToEncryptedXml(this);
        }

        public static OpenStackMBSAuthData FromEncryptedXml(string s)
        {
            return MBSAuthDataEncrypter<OpenStackMBSAuthData>.FromEncryptedXml(s);
        }
    }

    public class OpenStackMBSEndpointData
    {
        public OpenStackMBSEndpointData()
        {
            //Used for (de)serialization
        }

        [XmlElement("a")]
        public string PublicURL { get; set; }
        /// <summary>
        /// Endpoint elements use "a", "d" and "c"; these letters are separate from the ones used by
        /// the parent type.
        /// </summary>
        [XmlElement("d")]
        public string InternalURL { get; set; }
        [XmlElement("c")]
        public string Region { get; set; }
    }
}
