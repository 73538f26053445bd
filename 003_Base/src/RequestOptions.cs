using System;

public interface RequestOptions
{
    bool CanRetry { get; }

    TimeSpan Delay { get; }

    int MaxAttempts { get; }

    /// <summary>
    /// Reset takes no arguments, so it restores state the implementer holds.
    /// </summary>
    void Reset();
}
