/*
 * Event data with a nullable count, read and written through Count.
 */
using System;

public class CountChangedEventArgs : EventArgs
{
    public int? Count()
    {
        return count;
    }

    public void Count(int? a)
    {
        count = a;
    }

    private int? count;
}
