/*
 * Two process-wide byte counters, created lazily with double-checked locking on volatile fields,
 * that any thread can add to and read through Interlocked operations.
 */
using System.Threading;

public class Counter
{
    private long CurrentBytesTransferred;

    static volatile Counter transfer;
    static volatile Counter receive;

    static object transferLock = new object();
    static object receiveLock = new object();

    private Counter()
    {
    }

    public static Counter GetPrimary()
    {
        if (transfer == null)
        {
            lock (transferLock)
            {
                if (transfer == null)
                {
                    transfer = new Counter();
                }
            }
        }

        return transfer;
    }

    public static Counter GetSecondary()
    {
        if (receive == null)
        {
            lock (receiveLock)
            {
                if (receive == null)
                {
                    receive = new Counter();
                }
            }
        }

        return receive;
    }

    public static void ResetAll()
    {
        // Either counter is created first if it does not exist yet; the two resets are separate
        // steps, so a concurrent reader can see one zeroed and not the other.
        Interlocked.Exchange(ref GetPrimary().CurrentBytesTransferred, 0);
        Interlocked.Exchange(ref GetSecondary().CurrentBytesTransferred, 0);
    }

    public void Add(int bytes)
    {
        Interlocked.Add(ref CurrentBytesTransferred, bytes);
    }

    public long GetValue()
    {
        return Interlocked.Read(ref CurrentBytesTransferred);
    }
}
