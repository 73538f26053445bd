/*
 * Enums for JSON writing: output formatting, the kind of open container and the writer's current
 * state; JsonType stays internal to the assembly.
 */
using System.Reflection;

namespace TorbeRo.Base.Json
{
    [Obfuscation]
    public enum Formatting
    {
        None = 0,
        Indented = 1
    }

    [Obfuscation]
    internal enum JsonType
    {
        Object = 0,
        Array = 1,
        None = 2
    }

    [Obfuscation]
    public enum WriteState
    {
        Error = 0,
        Closed = 1,
        Object = 2,
        Array = 3,
        Property = 4,
        Start = 5
    }
}
