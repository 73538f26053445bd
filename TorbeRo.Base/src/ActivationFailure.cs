/*
 * Flags enum whose members combine bitwise into one value; None (0) means no bit is set.
 */
using System;

[Flags]
public enum ActivationFailure
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128,
    Flag256 = 256,
    Flag1024 = 1024
}
