/*
 * Datacenter locations; Unknown is 9999, outside the 0–2 range of named regions.
 */
using System.Reflection;

namespace TorbeRo.GoogleClient.Google
{
    [Obfuscation]
    public enum Datacenter
    {
        US = 0,
        EU = 1,
        US_WEST_1 = 2,
        Unknown = 9999,
    }
}
