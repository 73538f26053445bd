/*
 * Immutable record of used and total capacity, stamped with the local time (DateTime.Now) at
 * creation. Every setter is private, so the values are fixed once the constructor has run.
 */
using System;

public class UsageSample
{
    private DateTime timestamp;
    private long capacity;
    private long used;

    public UsageSample(long usedValue, long capacityValue)
    {
        this.SetTimestamp(DateTime.Now);
        this.SetUsed(usedValue);
        this.SetCapacity(capacityValue);
    }

    public DateTime GetTimestamp()
    {
        return this.timestamp;
    }

    private void SetTimestamp(DateTime value)
    {
        this.timestamp = value;
    }

    public long GetUsed()
    {
        return this.used;
    }

    private void SetUsed(long value)
    {
        this.used = value;
    }

    public long GetCapacity()
    {
        return this.capacity;
    }

    private void SetCapacity(long value)
    {
        this.capacity = value;
    }
}
