/*
 * Enums for user options: what to do when a target already exists, how permissions are inherited,
 * how queues are shown and when a tray icon appears.
 */
using System.Reflection;

namespace TorbeRo.Base.Options
{
    [Obfuscation]
    public enum OverwriteAction
    {
        AskEveryTime = 0,
        ForceSkip = 1,
        ForceOverwrite = 2
    }

    [Obfuscation]
    public enum PermissionsInheritance
    {
        DoNotInherit = 0,
        OnlyForCloudFront = 1,
        InheritAll = 2
    }

    [Obfuscation]
    public enum QueueMode
    {
        Tabs = 0,
        MegaQueue = 1
    }

    [Obfuscation]
    public enum ShowInSystemTray
    {
        Never = 0,
        WhenMinimized = 1,
        Always = 2
    }
}
