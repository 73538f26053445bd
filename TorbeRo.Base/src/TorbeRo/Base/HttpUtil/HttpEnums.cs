/*
 * Enums that choose how existing request headers are kept or replaced, and whether requests use
 * path or virtual-host style.
 */
using System.Reflection;

namespace TorbeRo.Base.HttpUtil
{
    [Obfuscation]
    public enum KeepHeadersType
    {
        UseGlobalDefaults = 0,
        ResetAllApplyNew = 1,
        KeepAllAddOnlyNew = 2,
        KeepAllOverwrite = 3
    }

    [Obfuscation]
    public enum RequestStyle
    {
        Path = 0,
        VHost = 1
    }
}
