using System;
using ChunkDescriptor = ChunkSegment;

public class Segment : ChunkDescriptor, IComparable<Segment>
{
    private bool _isLast;
    /// <summary>
    /// Parameterless construction always throws; a segment needs an offset and a size.
    /// </summary>
    protected Segment() : base(0, 0, 0, false)
    {
        throw new NotSupportedException();
    }
    
    public bool IsLast
    {
        get { return _isLast; }
    }
    
    /// <param name="offset">Part offset in the Big File</param>
    /// <param name="size">Part size</param>
    public Segment(long offset, long size) : base(0, offset, size, false)
    {
        Size = size;
    }
    
    
    /// <param name="offset">Part offset in the Big File</param>
    /// <param name="size">Part size</param>
    /// <param name="isLast">що ця чястина помічена як остання якщо наборт плюс поточний розмір >= розміру фінального файла/param>
    public Segment(long offset, long size, bool isLast) : this(offset, size)
    {
        _isLast = isLast;
    }

    /// <summary>
    /// Exclusive end offset: a segment at 100 with size 50 ends at 150, where the next one starts.
    /// </summary>
    // The chunk fields under the names this class uses: the size grows while segments are planned,
    // so it is kept here, and Snapshot gives the published chunk with the final values.
    private long size;

    internal long Size
    {
        get { return size; }
        set { size = value; }
    }

    internal long StartPosition
    {
        get { return Offset; }
        set { Offset = value; }
    }

    internal uint PartNumber
    {
        get { return Index; }
        set { Index = value; }
    }

    internal bool IsLastPart
    {
        get { return IsFinal; }
        set { IsFinal = value; }
    }

    /// <summary>A planned segment as a chunk with its final index, offset, size and last flag.</summary>
    internal static ChunkSegment Snapshot(ChunkSegment chunk)
    {
        Segment segment = chunk as Segment;
        if (segment == null)
            return chunk;
        Segment copy = new Segment(segment.StartPosition, segment.Size, segment._isLast);
        copy.PartNumber = segment.PartNumber;
        copy.IsLastPart = segment.IsLastPart;
        return copy;
    }

    public long End
    {
        get { return Size + StartPosition; }
    }
    
    public void Extend(long size)
    {
        Size += size;
    }

    /// <summary>
    /// The flag only ever turns on; once any extended piece is flagged, it stays set.
    /// </summary>
    public void Extend(long size, bool isLast)
    {
        _isLast |= isLast;
        Extend(size);
    }

    /// <summary>
    /// The index is cast to uint unchecked, so a negative value wraps.
    /// </summary>
    internal void SetCount(int index)
    {
        PartNumber = (uint) index;
    }
    
    /// <summary>
    /// Sets the base part flag, which is separate from IsLast.
    /// </summary>
    internal void MarkLast()
    {
        IsLastPart = true;
    }

    /// <summary>
    /// Сравнивает данный объект <see cref="Segment"/> с другим объектом <see cref="Segment"/>. 
    /// </summary>
    /// <param name="other">Объект для сравнения.</param>
    /// <returns>
    /// Отрицательное число, если данный оект меньше указанного, ноль, если они равны, положительное число, 
    /// если данный объект больше указанного.
    /// </returns>
    public int CompareTo(Segment other)
    {
        // Orders by start offset only; equal starts compare as equal.
        return StartPosition.CompareTo(other.StartPosition);
    }

    public override string ToString()
    {
        return string.Format("Offset: {0}; Length: {1}; IsLast: {2}", StartPosition, Size, _isLast);
    }
    
    /// <summary>
    /// Sorts larger segments first: sizes 20 and 10 give -1, so 20 comes before 10.
    /// </summary>
    public static int CompareLength(Segment x, Segment y)
    {
        if (x == null || y == null)
        {
            throw new ArgumentNullException("Can not compare to empty");
        }

        if (x.Size < y.Size)
        {
            return 1;
        }
        
        return x.Size == y.Size ? 0: -1;
    }
}
