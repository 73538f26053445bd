using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base.Collections;
using TorbeRo.Client;
using TorbeRo.S3Client;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.S3Client.CloudFront.XmlSyntax;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.Log;
using TorbeRo.S3Client.Glacier.Jobs;

namespace TorbeRo.S3Client.S3
{
    /// <summary>
    /// Data center
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum Datacenter
    {
        /// <summary>
        /// United States
        /// </summary>
        US,

        /// <summary>
        /// EU
        /// </summary>
        EU,

        /// <summary>
        /// US West
        /// </summary>
        US_WEST_1,

        /// <summary>
        /// Singapore
        /// </summary>
        APAC_SINGAPORE,

        /// <summary>
        /// Tokio
        /// </summary>
        APAC_TOKIO,

        /// <summary>
        /// US GOVCloud
        /// </summary>
        GOVCLOUD,

        /// <summary>
        /// The members from here on take implicit values after GOVCLOUD (5): US_WEST_2 is 6 and
        /// CN_NORTH_1 is 10. Inserting or reordering members above this point shifts every later
        /// number, which changes any value stored or compared as an integer.
        /// </summary>
        US_WEST_2,

        SA_EAST_1,

        APAC_SYDNEY,

        EU_CENTRAL_1,

        /// <summary>
        /// Unknown is pinned at 9999, so new regions added here keep counting up from 11 without
        /// reaching it.
        /// </summary>
        CN_NORTH_1,

        /// <summary>
        /// Unknown zone
        /// </summary>
        Unknown = 9999,
    }

    /// <summary>
    /// Buckets naming restrictions
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum BucketNaming
    {
        /// <summary>
        /// Allowed names
        /// </summary>
        Allowed,

        /// <summary>
        /// Valid names
        /// </summary>
        Valid,

        /// <summary>
        /// Valid DNS names
        /// </summary>
        ValidDNS
    }

    /// <summary>
    /// Metadata update direction
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum MetadataDirective
    {
        /// <summary>
        /// Copy metadata
        /// </summary>
        Copy,
        /// <summary>
        /// Update metadata
        /// </summary>
        Replace
    }
}
