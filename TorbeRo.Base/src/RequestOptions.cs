using System;

public interface RequestOptions
{
    bool CanRetry { get; }

    TimeSpan Delay { get; }

    int MaxAttempts { get; }

    /// <summary>
    /// The number of the attempt now running: 1 until the first Reset.
    /// </summary>
    int CurrentAttempt();

    /// <summary>
    /// Reset takes no arguments, so it restores state the implementer holds.
    /// </summary>
    void Reset();
}
