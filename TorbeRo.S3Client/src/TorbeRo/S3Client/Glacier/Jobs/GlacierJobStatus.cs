using System.Reflection;
using System.Xml.Serialization;
using System.Security.Cryptography;

using TorbeRo.S3Client;

namespace TorbeRo.S3Client.Glacier.Jobs
{
    /// <summary>
    /// Describes enums for jobs work
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum GlacierJobStatus
    {
        /// <remarks/>
        NoJobs,
        /// <remarks/>
        InProgress,
        /// <remarks/>
        Succeeded,
        /// <remarks/>
        Failed
    }

    /// <summary>
    /// Describes enums for job types
    /// </summary>   
    [Obfuscation(Exclude = true)]
    public enum GlacierJobTypes
    {
        /// <remarks/>
        InventoryRetrieval,
        /// <remarks/>
        ArchiveRetrieval,
    }
}
