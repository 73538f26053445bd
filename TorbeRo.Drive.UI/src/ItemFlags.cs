/*
 * Bit-flag enum of single bits with some preset combinations, plus a struct of seven unsigned
 * values, an object and a handle.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
[Flags]
internal enum ItemFlags {
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag16 = 16,
    Flag1024 = 0x400,
    Flag4096 = 0x1000,
    Flag8192 = 0x2000,
    Flag16384 = 0x4000,
    Flag32768 = 0x8000,
    Flag65536 = 0x10000,
    Flag131072 = 0x20000,
    /// <summary>
    /// Combined members are ORs of the single bits: 3 = 1|2, 21 = 1|4|16, 23 = 1|2|4|16.
    /// </summary>
    Flags1And2 = 3,
    Flags1And4And16 = 21,
    Flags1And2And4And16 = 23
}

internal struct NativeState {
    internal uint Value1;

    internal uint Value2;
    internal uint Value3;
    internal uint Value4;
    internal uint Value5;
    internal uint Value6;
    internal uint Value7;
    private object Data;
    internal IntPtr Handle;
}
