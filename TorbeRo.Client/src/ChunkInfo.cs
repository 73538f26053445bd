/*
 * A ChunkSegment that also carries the IOFile the segment belongs to; Index() returns it, and a
 * null file leaves it null.
 */
using System;

public class ChunkInfo : ChunkSegment
{
    private IOFile _file;

    public ChunkInfo(IOFile context, uint number, long length, long tempPosition, bool isFinal) : base(number, tempPosition, length, isFinal)
    {
        if (context != null)
        {
            this.SetFile(context);
        }
    }

    public IOFile Index() => 
        this._file;

    private void SetFile(IOFile file)
    {
        this._file = file;
    }
}
