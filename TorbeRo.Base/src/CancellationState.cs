/*
 * Contract for a stoppable operation that reports status changes and completion through events.
 */
using System;

public interface CancellationState
{
    event EventHandler StatusChanged;

    event EventHandler Completed;

    bool IsRunning { get; }

    void Stop();
}
