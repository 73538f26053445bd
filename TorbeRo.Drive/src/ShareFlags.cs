/*
 * Power-of-two flags, so Hidden plus ReadOnly gives 3; None is 0.
 */
using System;

[Flags]
internal enum ShareFlags
{
    None = 0,
    Hidden = 1,
    ReadOnly = 2,
    System = 4,
    Archive = 8,
    Temporary = 16
}
