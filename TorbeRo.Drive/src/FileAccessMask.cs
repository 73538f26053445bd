/*
 * Access bits; GroupFull, 297, is GroupAccess 296 plus Execute 1.
 */
using System;

[Flags]
internal enum FileAccessMask
{
    Extended = 65536,
    Execute = 1,
    GroupAccess = 296,
    GroupFull = 297,
    Append = 2,
    ModifyAll = 598,
    Modify = 598
}
