/*
 * Three bucket naming levels with explicit values zero through two.
 */
using System.Reflection;

namespace TorbeRo.GoogleClient.Google
{
    [Obfuscation]
    public enum BucketNaming
    {
        Allowed = 0,
        Valid = 1,
        ValidDNS = 2,
    }
}
