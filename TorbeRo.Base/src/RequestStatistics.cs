using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Successes and failures of the requests sent in this process, per request key (verb or
/// resource), since the process started.
/// </summary>
public class RequestStatistics
{
    private static readonly RequestStatistics instance = new RequestStatistics();

    private readonly Dictionary<string, CounterEntry> counters = new Dictionary<string, CounterEntry>();

    private readonly Stopwatch uptime = Stopwatch.StartNew();

    public static RequestStatistics Instance
    {
        get { return instance; }
    }

    public static RequestStatistics GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Empties the counters and starts the elapsed time again.
    /// </summary>
    public void Reset()
    {
        lock (this.counters)
        {
            this.counters.Clear();
            this.uptime.Restart();
        }
    }

    public void RecordSuccess(string key)
    {
        lock (this.counters)
        {
            this.Get(key).Successes++;
        }
    }

    public void RecordFailure(string key)
    {
        lock (this.counters)
        {
            this.Get(key).Failures++;
        }
    }

    /// <summary>
    /// A copy of the counters, so callers can read it while requests go on.
    /// </summary>
    public Dictionary<string, CounterEntry> Snapshot()
    {
        lock (this.counters)
        {
            Dictionary<string, CounterEntry> copy = new Dictionary<string, CounterEntry>();
            foreach (KeyValuePair<string, CounterEntry> pair in this.counters)
            {
                copy.Add(pair.Key, new CounterEntry { Successes = pair.Value.Successes, Failures = pair.Value.Failures });
            }
            return copy;
        }
    }

    public TimeSpan Elapsed()
    {
        return this.uptime.Elapsed;
    }

    private CounterEntry Get(string key)
    {
        string name = key ?? string.Empty;
        CounterEntry entry;
        if (!this.counters.TryGetValue(name, out entry))
        {
            entry = new CounterEntry();
            this.counters.Add(name, entry);
        }
        return entry;
    }
}

public class CounterEntry
{
    public long Successes { get; set; }

    public long Failures { get; set; }
}
