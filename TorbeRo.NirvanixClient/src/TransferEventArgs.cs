/*
 * Carries one transfer's name, bytes sent so far and total byte count as event data, set once at
 * construction and read through getter methods.
 */
using System;

public class TransferEventArgs : EventArgs
{
    private string name;
    private long bytesSent;
    private long bytesTotal;

    /// <summary>
    /// Arguments map in order: t to the name, u to bytes sent, v to bytes total, all stored without
    /// checks.
    /// </summary>
    public TransferEventArgs(string t, long u, long v)
    {
        name = t;
        bytesSent = u;
        bytesTotal = v;
    }

    public String GetName()
    {
        return name;
    }

    public Int64 GetBytesSent()
    {
        return bytesSent;
    }

    public long GetBytesTotal()
    {
        return bytesTotal;
    }
}
