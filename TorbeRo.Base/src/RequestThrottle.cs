/*
 * Spaces out request starts. Each WaitForSlot writes the current time into a ring of timestamps;
 * if the entry one slot ahead is younger than the window, it sleeps for the rest of the window
 * while still holding the lock, so concurrent callers queue behind it.
 */
using System;
using System.Threading;

public class RequestThrottle
{
    private int slots;
    private int windowTicks;
    private long[] timestamps;
    private int current;
    private int oldest;

    public RequestThrottle(int attempts, int bytesInBucket)
    {
        this.slots = attempts;
        // The second argument is treated as milliseconds: 10000 ticks make one millisecond, so 500
        // gives a window of 5,000,000 ticks.
        this.windowTicks = bytesInBucket * 10000;
        int num = this.slots;
        // A one-entry ring would make current and oldest the same slot, so one slot uses two
        // entries and oldest then holds the previous call's time.
        if (num == 1)
        {
            num = 2;
        }
        this.timestamps = new long[num];
        for (int i = 0; i < this.slots; i++)
        {
            this.timestamps[i] = 0L;
        }
        this.current = 0;
        this.oldest = 1;
    }

    private object syncRoot = new object();

    public void WaitForSlot()
    {
        int num;
        lock (this.syncRoot)
        {
            long ticks = DateTime.UtcNow.Ticks;
            this.current++;
            if (this.current >= this.timestamps.Length)
            {
                this.current = 0;
            }
            this.oldest++;
            if (this.oldest >= this.timestamps.Length)
            {
                this.oldest = 0;
            }
            this.timestamps[this.current] = ticks;
            // Example: with a 1000 ms window (10,000,000 ticks) and an oldest entry written 300 ms
            // ago, 7,000,000 ticks remain, so it sleeps 700 + 1 = 701 ms. Zero entries give a huge
            // elapsed time and no wait.
            long num2 = (long)this.windowTicks - (ticks - this.timestamps[this.oldest]);
            if (num2 <= 0)
            {
                return;
            }
            else
            {
                if (num2 > (long)this.windowTicks)
                {
                    num2 = (long)this.windowTicks;
                }
                num = (int)(num2 / 10000) + 1;
                Thread.Sleep(num);
            }
        }
        Logger2.a(Strings.Messages.ll(), num);
        return;
    }
}
