/*
 * Two metadata directive choices: Copy is 0 and Replace is 1.
 */
using System.Reflection;

namespace TorbeRo.GoogleClient.Google
{
    [Obfuscation]
    public enum MetadataDirective
    {
        Copy = 0,
        Replace = 1,
    }
}
