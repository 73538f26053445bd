using System;

/// <summary>
/// Progress of one operation: GetPosition() is the bytes done, GetTotal() the total.
/// </summary>
public class ProgressEventArgs : EventArgs
{
    private readonly long position;

    private readonly long total;

    public ProgressEventArgs(long position, long total)
    {
        this.position = position;
        this.total = total;
    }

    /// <summary>
    /// A percentage reported as that many of 100.
    /// </summary>
    public static ProgressEventArgs Create(long percent)
    {
        return new ProgressEventArgs(percent, 100L);
    }

    public long GetPosition()
    {
        return this.position;
    }

    public long GetTotal()
    {
        return this.total;
    }
}
