using System;

namespace TorbeRo.Base.Options
{
    /// <summary>
    /// Speed limits a bandwidth schedule applies, in KB per second: one for traffic to the cloud,
    /// one for traffic on the local network. A limit counts only while its Enabled flag is set.
    /// </summary>
    [Serializable, System.Reflection.Obfuscation]
    public class Bandwidth
    {
        public bool BandwidthLimitEnabled { get; set; }

        public long BandwidthLimit { get; set; }

        public bool BandwidthLocalLimitEnabled { get; set; }

        public long BandwidthLocalLimit { get; set; }
    }
}
