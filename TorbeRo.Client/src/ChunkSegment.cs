/*
 * Describes one chunk by index, starting byte offset, length and whether it is the last one;
 * outside code can only read these values.
 */
using System;

public class ChunkSegment
{
    public uint Index
    {
        get;
        protected set;
    }

    public long Length
    {
        get;
        private set;
    }

    public long Offset
    {
        get;
        protected set;
    }

    public bool IsFinal
    {
        get;
        protected set;
    }

    public ChunkSegment(uint partNum, long st, long sz, bool dn)
    {
        Length = sz;
        IsFinal = dn;
        Index = partNum;
        Offset = st;
    }
}
