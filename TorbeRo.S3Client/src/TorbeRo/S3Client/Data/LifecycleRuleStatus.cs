using System.Reflection;

using TorbeRo.S3Client;

namespace TorbeRo.S3Client.Data
{
    /// <remarks/>
    [Obfuscation(Exclude = true)]
    public enum LifecycleRuleStatus
    {
        /// <remarks/>
        Enabled,

        /// <remarks/>
        Disabled,
    }
}
