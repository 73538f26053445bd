/*
 * Enum that selects stream compression: none or GZip.
 */
using System.Reflection;

namespace TorbeRo.Base.StreamImpl
{
    [Obfuscation]
    public enum CompressionAlgorithm
    {
        None = 0,
        GZip = 1
    }
}
