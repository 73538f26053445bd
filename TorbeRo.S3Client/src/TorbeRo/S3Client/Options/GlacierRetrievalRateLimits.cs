using System.Reflection;

namespace TorbeRo.S3Client.Options
{
    /// <summary>
    /// Specifies rate limit for data retrieval
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum GlacierRetrievalRateLimits
    {
        /// <summary>
        /// No rate limits
        /// </summary>
        No,

        /// <summary>
        /// Concrete rate limits
        /// </summary>
        Specified
    }
}
