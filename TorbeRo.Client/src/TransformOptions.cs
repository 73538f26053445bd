using System;

/// <summary>
/// The speed of the traffic that Counter counts (primary: sent, secondary: received), in bytes a
/// second since the speed was last asked for; 0 on the first call or after the counters were reset.
/// </summary>
internal class TransformOptions
{
    private static readonly TransformOptions primary = new TransformOptions(Counter.GetPrimary());
    private static readonly TransformOptions secondary = new TransformOptions(Counter.GetSecondary());

    private readonly Counter counter;
    private readonly object sync = new object();
    private long lastBytes = -1;
    private DateTime lastTime;

    private TransformOptions(Counter counter)
    {
        this.counter = counter;
    }

    public static TransformOptions GetPrimary()
    {
        return primary;
    }

    public static TransformOptions GetSecondary()
    {
        return secondary;
    }

    public long GetSpeed()
    {
        lock (sync)
        {
            long bytes = counter.GetValue();
            DateTime now = DateTime.UtcNow;
            long speed = 0;
            double seconds = (now - lastTime).TotalSeconds;
            if (lastBytes >= 0 && bytes >= lastBytes && seconds > 0)
            {
                speed = (long)((bytes - lastBytes) / seconds);
            }
            lastBytes = bytes;
            lastTime = now;
            return speed;
        }
    }
}
