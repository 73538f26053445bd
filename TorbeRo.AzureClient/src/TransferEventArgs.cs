/*
 * Event data for a transfer: a name string taken from the statusMsg argument, plus bytes done and
 * bytes total. The setters are private, so the values are fixed at construction.
 */
using System;

public class TransferEventArgs : EventArgs
{
    private string containerName;
    private long bytesDone;
    private long bytesTotal;

    public TransferEventArgs(string statusMsg, long done, long total)
    {
        SetContainerName(statusMsg);
        SetBytesDone(done);
        SetBytesTotal(total);
    }

    public string GetContainerName()
    {
        return this.containerName;
    }

    private void SetContainerName(string v)
    {
        this.containerName = v;
    }

    public long GetBytesDone()
    {
        return this.bytesDone;
    }

    private void SetBytesDone(long v)
    {
        this.bytesDone = v;
    }

    public long GetBytesTotal()
    {
        return this.bytesTotal;
    }

    private void SetBytesTotal(long v)
    {
        this.bytesTotal = v;
    }
}
