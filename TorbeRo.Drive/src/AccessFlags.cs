/*
 * Read and Write are separate bits, so 3 means both.
 */
using System;

[Flags]
internal enum AccessFlags
{
    Read = 1,
    Write = 2
}
