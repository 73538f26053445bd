/*
 * Carries one ChunkSegment to chunk-ready listeners, along with two flags that the handler sets.
 * Completed is set when the chunk is skipped; cancelled is set once the chunk has been handed to
 * the parallel queue.
 */
using System;

public class ChunkEventArgs: EventArgs
{
    public ChunkEventArgs(ChunkSegment upload)
    {
        this.Upload = upload;
    }

    /// <summary>
    /// The chunk this event is raised for.
    /// </summary>
    public ChunkSegment Upload;

    private bool m_completed;
    private bool m_cancelled;

    public bool IsCompleted()
    {
        return m_completed;
    }

    public void SetCompleted(bool value)
    {
        m_completed = value;
    }

    public bool IsCancelled()
    {
        return m_cancelled;
    }

    public void SetCancelled(bool value)
    {
        m_cancelled = value;
    }
}
