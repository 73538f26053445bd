using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace TorbeRo.Base.Options.Certificates
{
    /// <summary>
    /// The accepted certificates of a settings profile, kept in an XML file: certificates by their
    /// hash, and certificate and host pairs. Save writes the file that Load read.
    /// </summary>
    public class SslIgnoreListInOptions : CertificateStore
    {
        private readonly object syncRoot = new object();
        private string fileName;

        public SslIgnoreListInOptions()
        {
            Certificates = new List<string>();
            Hosts = new List<IgnoredHost>();
        }

        /// <summary>
        /// Hash strings of the certificates accepted for any host.
        /// </summary>
        public List<string> Certificates { get; set; }

        public List<IgnoredHost> Hosts { get; set; }

        /// <summary>
        /// The list in the file; a missing file gives an empty list that Save creates.
        /// </summary>
        public static SslIgnoreListInOptions Load(string fileName)
        {
            SslIgnoreListInOptions list;
            if (File.Exists(fileName))
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    list = (SslIgnoreListInOptions)new XmlSerializer(typeof(SslIgnoreListInOptions)).Deserialize(stream);
                }
            }
            else
            {
                list = new SslIgnoreListInOptions();
            }
            list.fileName = fileName;
            return list;
        }

        public override void AddCertificate(X509Certificate certificate)
        {
            lock (syncRoot)
            {
                if (!Certificates.Contains(certificate.GetCertHashString()))
                {
                    Certificates.Add(certificate.GetCertHashString());
                }
            }
        }

        public override bool ContainsCerificate(X509Certificate certificate)
        {
            lock (syncRoot)
            {
                return Certificates.Contains(certificate.GetCertHashString());
            }
        }

        public override void AddCertificateHostPair(X509Certificate certificate, string host)
        {
            lock (syncRoot)
            {
                if (!ContainsCertificateHostPair(certificate, host))
                {
                    Hosts.Add(new IgnoredHost { Certificate = certificate.GetCertHashString(), Host = host });
                }
            }
        }

        public override bool ContainsCertificateHostPair(X509Certificate certificate, string host)
        {
            lock (syncRoot)
            {
                string hash = certificate.GetCertHashString();
                return Hosts.Exists(h => h.Certificate == hash && string.Equals(h.Host, host, System.StringComparison.OrdinalIgnoreCase));
            }
        }

        public override void Save()
        {
            lock (syncRoot)
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    new XmlSerializer(typeof(SslIgnoreListInOptions)).Serialize(stream, this);
                }
            }
        }

        /// <summary>
        /// A certificate accepted for one host.
        /// </summary>
        public class IgnoredHost
        {
            [XmlAttribute]
            public string Certificate { get; set; }

            [XmlAttribute]
            public string Host { get; set; }
        }
    }
}
