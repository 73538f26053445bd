/*
 * S3 container settings that add a storage class and options for serving downloads through a
 * distribution: its DNS name, HTTPS use, privacy, policy file and key pair ID.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("S3ContainerSettings")]
    public class S3ContainerSettings : ContainerSettings
    {
        private StorageClassType m_storageClass;

        public StorageClassType StorageClass
        {
            get { return m_storageClass; }
            set { m_storageClass = value; }
        }

        public bool DistibutionDownloadEnabled { get; set; }

        public string DistributionDnsName { get; set; }

        public bool DistributionUseHttps { get; set; }

        public bool DistributionIsPrivate { get; set; }

        public string DistributionPolicyFileName { get; set; }

        public string DitributionKeyPairId { get; set; }

        public string ToDistributionRootUri()
        {
            // Yields the scheme, a colon and two slashes, then the DNS name, with no trailing
            // slash; a null name leaves only the scheme part.
            return string.Format("{0}://{1}", DistributionUseHttps ? "https" : "http", DistributionDnsName);
        }
    }
}
