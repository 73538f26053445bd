using System;
using System.Globalization;

/// <summary>
/// An inclusive range of bytes of an object or archive, as an HTTP Range header or a Glacier
/// retrieval range ("first-last") gives it. End is -1 for a range that runs to the end. Two ranges
/// with the same bounds are equal, so a range can key a dictionary.
/// </summary>
public class ByteRange
{
    /// <summary>Orders ranges by their first byte.</summary>
    public static readonly Comparison<ByteRange> a = (x, y) => x.Start.CompareTo(y.Start);

    private readonly long start;
    private readonly long end;

    private ByteRange(long start, long end)
    {
        this.start = start;
        this.end = end;
    }

    public long Start
    {
        get { return start; }
    }

    public long End
    {
        get { return end; }
    }

    /// <summary>The range of length bytes from offset; a negative length runs to the end.</summary>
    public static ByteRange A(long offset, long length)
    {
        return new ByteRange(offset, length < 0 ? -1 : offset + length - 1);
    }

    public static ByteRange Create(long offset, long length)
    {
        return A(offset, length);
    }

    /// <summary>Reads "first-last"; a missing last byte gives an open range.</summary>
    public static ByteRange Parse(string text)
    {
        string[] bounds = text.Trim().Split('-');
        if (bounds.Length != 2)
        {
            throw new FormatException(text);
        }
        long first = long.Parse(bounds[0], CultureInfo.InvariantCulture);
        long last = bounds[1].Length == 0 ? -1 : long.Parse(bounds[1], CultureInfo.InvariantCulture);
        return new ByteRange(first, last);
    }

    /// <summary>The number of bytes, or -1 for a range that runs to the end.</summary>
    public long b()
    {
        return end < 0 ? -1 : end - start + 1;
    }

    /// <summary>The value of an HTTP Range header for this range.</summary>
    public string ToHeaderValue()
    {
        return "bytes=" + ToString();
    }

    public string C()
    {
        return ToHeaderValue();
    }

    public override string ToString()
    {
        return start.ToString(CultureInfo.InvariantCulture) + "-" + (end < 0 ? string.Empty : end.ToString(CultureInfo.InvariantCulture));
    }

    public override bool Equals(object obj)
    {
        ByteRange other = obj as ByteRange;
        return other != null && other.start == start && other.end == end;
    }

    public override int GetHashCode()
    {
        return start.GetHashCode() ^ (end.GetHashCode() << 7);
    }
}
