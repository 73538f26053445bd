using System.Collections.Generic;

/// <summary>
/// Segments handed from a pump thread to a reader, oldest first. The caller holds the lock. A()
/// is the number of segments, b() the unread bytes in them; a(size) tells whether size more bytes
/// fit under the queue's capacity.
/// </summary>
internal class ByteQueue
{
    /// <summary>
    /// Unread bytes above which a writer should wait for the reader.
    /// </summary>
    internal const int Capacity = 1048576;

    private readonly Queue<ReadableSegment> segments = new Queue<ReadableSegment>();

    public int A()
    {
        return this.segments.Count;
    }

    public long b()
    {
        long total = 0;
        foreach (ReadableSegment segment in this.segments)
        {
            total += segment.Remaining;
        }
        return total;
    }

    public void A(ReadableSegment segment)
    {
        this.segments.Enqueue(segment);
    }

    /// <summary>
    /// The oldest segment, left in the queue until a() removes it.
    /// </summary>
    public ReadableSegment B()
    {
        return this.segments.Peek();
    }

    public void a()
    {
        this.segments.Dequeue();
    }

    public bool a(int size)
    {
        return this.b() + size <= Capacity;
    }
}
