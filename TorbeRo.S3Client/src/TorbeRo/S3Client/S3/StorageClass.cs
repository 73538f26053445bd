using System;
using System.Reflection;
using TorbeRo.S3Client;
using TorbeRo.S3Client.S3;

namespace TorbeRo.S3Client.S3
{
    /// <summary>
    /// File storage class
    /// </summary>
   	[Serializable]
    [Obfuscation(Exclude = true)]
	public enum StorageClass
	{
        /// <summary>
        /// Not defined
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// For default storage
        /// </summary>
        [System.Xml.Serialization.XmlEnum("STANDARD")]
        STANDARD,

        /// <summary>
        /// For reduced redundancy storage
        /// </summary>
        [System.Xml.Serialization.XmlEnum("REDUCED_REDUNDANCY")]
        REDUCED_REDUNDANCY,

        /// <summary>
        /// For Glacier archival
        /// </summary>
        [System.Xml.Serialization.XmlEnum("GLACIER")]
        GLACIER
	}

    /// <summary>
    /// Server side encryption 
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ServerSideEncryption
    {
        /// <summary>
        /// No encryption
        /// </summary>
        None,

        /// <summary>
        /// AES-256 encryption
        /// </summary>
        AES256,
    }
}
