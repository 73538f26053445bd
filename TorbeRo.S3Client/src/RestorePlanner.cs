/*
 * Plans how a file of TotalLength bytes, read in ChunkSize chunks, is cut into at most PartCount
 * segments. Consecutive chunks are merged according to whether their index is in RestoredIndexes,
 * and the largest groups are then split to use up spare parts. The setters must run before
 * TryStart, which calls PlanSegments. Finished fires after planning, before any segment is raised
 * through SegmentCreated, and the constructor forwards SegmentCreated to Publish.
 */
using ChunkStream = ChunkBase;
using System;
using System.Collections.Generic;
using App.Strings;

public class RestorePlanner : RestoreSourceBase, IDisposable
{
    /// <summary>
    /// Kept for the whole plan so that IsCancelled can be checked inside SplitSegments and
    /// PublishSegments; a null token means planning cannot be cancelled.
    /// </summary>
    private CancelToken _token;
    /// <summary>
    /// Total size of the segments flagged as restored, recomputed at the end of every plan.
    /// </summary>
    private long _restoredBytes;

    public int ChunkSize { get; set; }

    public long MinimumSize { get; set; }

    public long MaximumSize { get; set; }

    /// <summary>
    /// Must hold ascending chunk indexes without repeats. The scan only ever tests the next entry,
    /// so an out-of-order or repeated value keeps every later entry from matching. It is not
    /// checked for null.
    /// </summary>
    public uint[] RestoredIndexes { get; set; }

    public long TotalLength { get; set; }

    public uint PartCount { get; set; }

    public long MinimumPartSize { get; set; }

    public long MaximumPartSize { get; set; }

    public event EventHandler<ChunkReadyEventArgs> SegmentCreated;

    /// <summary>The planned segments also go to the chunk listeners of 005's uploader.</summary>
    public RestorePlanner()
    {
        // Because this handler is attached in the constructor, SegmentCreated is never null, and
        // PublishSegments raises every segment.
        SegmentCreated += (sender, e) => Publish(e);
    }

    /// <summary>Plans the segments (005's IStreamTransfer start).</summary>
    public override bool TryStart(CancelToken flag)
    {
        return PlanSegments(flag);
    }

    public override ChunkBase Stream()
    {
        return GetResult();
    }

    // The setter forms the chunked upload command calls.
    public void AddFinished(EventHandler handler) { Finished += handler; }
    public void SetChunkSize(int value) { ChunkSize = value; }
    public void SetMinimumSize(long value) { MinimumSize = value; }
    public void SetMaximumSize(long value) { MaximumSize = value; }
    public void SetRestoredIndexes(uint[] value) { RestoredIndexes = value; }
    public void SetTotalLength(long value) { TotalLength = value; }
    public void SetPartCount(uint value) { PartCount = value; }
    public void SetMinimumPartSize(long value) { MinimumPartSize = value; }
    public void SetMaximumPartSize(long value) { MaximumPartSize = value; }

    public event EventHandler Finished;

    protected void OnFinished(EventArgs e)
    {
        if (Finished != null)
        {
            Finished(this, e);
        }
    }

    public ChunkStream GetResult()
    {
        return null;
    }

    public long RestoredBytes
    {
        get { return _restoredBytes; }
    }

    public bool PlanSegments(CancelToken token)
    {
        if (MinimumPartSize <= 0)
        {
            throw new ArgumentException(StringTable.GetString523());
        }
        if (MaximumPartSize <= 0)
        {
            throw new ArgumentException(StringTable.GetString524());
        }
        if (MinimumSize <= 0)
        {
            throw new ArgumentException(StringTable.GetString525());
        }
        if (MaximumSize <= 0)
        {
            throw new ArgumentException(StringTable.GetString526());
        }
        if (ChunkSize <= 0)
        {
            throw new ArgumentException(StringTable.GetString527());
        }
        if (PartCount == 0)
        {
            throw new ArgumentException(StringTable.GetString528());
        }

        _token = token;
        IList<Segment> segments = new List<Segment>();
        // Ceiling division: TotalLength 10 with ChunkSize 4 gives 3 chunks. A TotalLength of 0
        // gives no chunks and leaves one empty segment.
        long chunkCount = (TotalLength + ChunkSize - 1) / ChunkSize;
        // This start value matches neither chunk state. The first chunk never compares against it,
        // because the empty first segment is below MinimumSize, which was checked to be positive.
        OutputFormat previousState = OutputFormat.Xml;
        Segment current = new Segment(0, 0);
        segments.Add(current);
        int nextRestored = 0;

        for (int chunk = 0; chunk < chunkCount; chunk++)
        {
            if (IsCancelled())
            {
                return false;
            }

            bool restored = nextRestored < RestoredIndexes.Length && RestoredIndexes[nextRestored] == chunk;
            if (restored)
            {
                nextRestored++;
            }

            OutputFormat state = restored ? OutputFormat.Restored : OutputFormat.NotRestored;
            // A segment keeps growing while it is under MinimumSize, or while it is under
            // MaximumSize and the state matches the previous one. With ChunkSize 4, MinimumSize 8,
            // MaximumSize 16 and chunks restored, restored, not restored, the first two fill one
            // 8-byte segment and the third starts a new segment at offset 8.
            if (current.Size < MinimumSize || (current.Size < MaximumSize && state == previousState))
            {
                current.Extend(ChunkSize, restored);
            }
            else
            {
                current = new Segment(current.End, 0);
                current.Extend(ChunkSize, restored);
                segments.Add(current);
            }
            // The state is taken from the segment, not the chunk. Extend ORs the restored flag
            // into IsLast, so once a segment holds any restored chunk it counts as restored.
            previousState = current.IsLast ? OutputFormat.Restored : OutputFormat.NotRestored;
        }

        Segment last = segments[segments.Count - 1];
        // The chunk loop overshoots by the unused part of the final partial chunk. This negative
        // extension makes the last segment end at TotalLength, for example trimming an end of 12
        // back to 10.
        last.Extend(TotalLength - last.End);

        int spare = (int)PartCount - segments.Count;
        if (spare > 0)
        {
            // Restored segments are cut into the smaller part size and pending ones into the
            // larger, and neither size goes below MinimumSize.
            long restoredPartSize = Math.Max(MinimumPartSize, MinimumSize);
            long pendingPartSize = Math.Max(MaximumPartSize, MinimumSize);
            long largeRestoredCount = 0;
            long largePendingCount = 0;
            List<Segment> restoredSegments = new List<Segment>();
            List<Segment> pendingSegments = new List<Segment>();
            SortedList<long, Segment> result = new SortedList<long, Segment>();

            foreach (Segment segment in segments)
            {
                if (segment.IsLast)
                {
                    restoredSegments.Add(segment);
                    // This is the same test as the cut loop in SplitSegments: a segment is large
                    // when at least one part can be taken while more than MinimumSize remains.
                    if (segment.Size > restoredPartSize + MinimumSize)
                    {
                        largeRestoredCount++;
                    }
                }
                else
                {
                    pendingSegments.Add(segment);
                    if (segment.Size > pendingPartSize + MinimumSize)
                    {
                        largePendingCount++;
                    }
                }
            }

            // Restored segments are split first, so they get first claim on the spare parts.
            if (!SplitSegments(restoredSegments, largeRestoredCount, restoredPartSize, result, ref spare))
            {
                return false;
            }
            if (!SplitSegments(pendingSegments, largePendingCount, pendingPartSize, result, ref spare))
            {
                return false;
            }
            // The sorted list is keyed by start offset, which puts the split pieces back in file
            // order.
            segments = result.Values;
        }

        if (LogFacade.IsInfoEnabled)
        {
            long pendingTotal = 0;
            long restoredTotal = 0;
            foreach (Segment segment in segments)
            {
                if (segment.IsLast)
                {
                    restoredTotal += segment.Size;
                }
                else
                {
                    pendingTotal += segment.Size;
                }
            }
            LogFacade.InfoFormat3(StringTable.GetString529(), segments.Count, ByteFormatter.Format(restoredTotal), ByteFormatter.Format(pendingTotal));
        }

        if (IsCancelled())
        {
            return false;
        }

        // Reached when merging alone produced more segments than PartCount, since splitting only
        // runs while parts are spare.
        if (segments.Count > PartCount)
        {
            throw new Exception(string.Format(StringTable.GetString530(), segments.Count, PartCount));
        }

        _restoredBytes = 0;
        foreach (Segment segment in segments)
        {
            _restoredBytes += segment.IsLast ? segment.Size : 0;
        }

        // Listeners of Finished see RestoredBytes already set, but no segment has been published
        // yet.
        OnFinished(EventArgs.Empty);
        PublishSegments(segments);
        return token != null && token.IsCancelled();
    }

    private bool SplitSegments(List<Segment> segments, long largeCount, long partSize, SortedList<long, Segment> result, ref int spare)
    {
        // CompareLength puts larger sizes first, so the first largeCount entries are exactly the
        // segments counted as large.
        segments.Sort(Segment.CompareLength);
        for (int index = 0; index < segments.Count; index++)
        {
            Segment segment = segments[index];
            if (index < largeCount && spare > 0)
            {
                if (IsCancelled())
                {
                    return false;
                }

                long remaining = segment.Size;
                long offset = 0;
                // Cuts full parts from the front of the segment. Size 100 with partSize 30 and
                // MinimumSize 10 gives pieces of 30 and 30, then a 40-byte remainder, since 40
                // minus 10 is not more than 30.
                for (; remaining - MinimumSize > partSize && spare > 0; spare--)
                {
                    if (IsCancelled())
                    {
                        return false;
                    }
                    long start = segment.StartPosition + offset;
                    result.Add(start, new Segment(start, partSize, segment.IsLast));
                    remaining -= partSize;
                    offset += partSize;
                }

                if (remaining > 0)
                {
                    long start = segment.StartPosition + offset;
                    result.Add(start, new Segment(start, remaining, segment.IsLast));
                    if (spare > 0)
                    {
                        spare--;
                    }
                }
            }
            else
            {
                // Segments that are not large, or that come after the spare parts run out, are
                // kept whole.
                result.Add(segment.StartPosition, segment);
            }
        }
        return true;
    }

    private bool IsCancelled()
    {
        return _token != null && _token.IsCancelled();
    }

    private void PublishSegments(IList<Segment> segments)
    {
        // IsLastPart marks the final segment of the file. It differs from IsLast, which flags a
        // segment holding restored chunks.
        segments[segments.Count - 1].MarkLast();
        int number = 1;
        foreach (Segment segment in segments)
        {
            if (SegmentCreated != null)
            {
                if (IsCancelled())
                {
                    return;
                }
                // Part numbers start at 1 in file order. A cancellation stops publishing, and
                // later segments stay unnumbered and are never raised.
                segment.SetCount(number);
                number++;
                SegmentCreated(this, new ChunkReadyEventArgs(segment));
            }
        }
    }

    public void Dispose()
    {
    }
}
