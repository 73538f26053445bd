using System.Collections.Generic;

/// <summary>
/// Segments handed from a pump thread to a reader, oldest first. The caller holds the lock.
/// HasRoomFor(size) tells whether size more bytes fit under the queue's capacity.
/// </summary>
internal class ByteQueue
{
    /// <summary>
    /// Unread bytes above which a writer should wait for the reader.
    /// </summary>
    internal const int Capacity = 1048576;

    private readonly Queue<ReadableSegment> segments = new Queue<ReadableSegment>();

    public int Count()
    {
        return this.segments.Count;
    }

    public long UnreadBytes()
    {
        long total = 0;
        foreach (ReadableSegment segment in this.segments)
        {
            total += segment.Remaining;
        }
        return total;
    }

    public void Enqueue(ReadableSegment segment)
    {
        this.segments.Enqueue(segment);
    }

    /// <summary>
    /// The oldest segment, left in the queue until Dequeue() removes it.
    /// </summary>
    public ReadableSegment Peek()
    {
        return this.segments.Peek();
    }

    public void Dequeue()
    {
        this.segments.Dequeue();
    }

    public bool HasRoomFor(int size)
    {
        return this.UnreadBytes() + size <= Capacity;
    }
}
