using System;
using System.Globalization;

/// <summary>
/// A range of bytes in a file: start, inclusive end and length. Ranges are made with A(start,
/// length) (or Create) and sorted by start with the comparison a(x, y).
/// </summary>
public class ChunkRange
{
    private readonly long start;
    private readonly long length;

    private ChunkRange(long start, long length)
    {
        if (start < 0 || length < 0)
        {
            throw new ArgumentOutOfRangeException(start < 0 ? "start" : "length");
        }
        this.start = start;
        this.length = length;
    }

    /// <summary>
    /// The range of length bytes that begins at start.
    /// </summary>
    public static ChunkRange A(long start, long length)
    {
        return new ChunkRange(start, length);
    }

    public static ChunkRange Create(long start, long length)
    {
        return A(start, length);
    }

    /// <summary>
    /// Two ranges are equal when they cover the same bytes.
    /// </summary>
    public override bool Equals(object obj)
    {
        ChunkRange other = obj as ChunkRange;
        return !ReferenceEquals(other, null) && other.start == start && other.length == length;
    }

    public override int GetHashCode()
    {
        return start.GetHashCode() ^ length.GetHashCode();
    }

    public static bool operator ==(ChunkRange x, ChunkRange y)
    {
        return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
    }

    public static bool operator !=(ChunkRange x, ChunkRange y)
    {
        return !(x == y);
    }

    /// <summary>
    /// Orders ranges by their start.
    /// </summary>
    public static int a(ChunkRange x, ChunkRange y)
    {
        return x.A().CompareTo(y.A());
    }

    /// <summary>
    /// Reads "bytes=first-last", "bytes first-last/total" or "first-last".
    /// </summary>
    public static ChunkRange Parse(string value)
    {
        string text = value.Trim();
        int eq = text.IndexOfAny(new[] { '=', ' ' });
        if (eq >= 0)
        {
            text = text.Substring(eq + 1);
        }
        int slash = text.IndexOf('/');
        if (slash >= 0)
        {
            text = text.Substring(0, slash);
        }
        string[] parts = text.Split('-');
        if (parts.Length != 2)
        {
            throw new FormatException(value);
        }
        long first = long.Parse(parts[0].Trim(), CultureInfo.InvariantCulture);
        long last = long.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
        return new ChunkRange(first, last - first + 1);
    }

    /// <summary>
    /// First byte.
    /// </summary>
    public long A()
    {
        return start;
    }

    /// <summary>
    /// Last byte (inclusive).
    /// </summary>
    public long a()
    {
        return start + length - 1;
    }

    /// <summary>
    /// Number of bytes.
    /// </summary>
    public long b()
    {
        return length;
    }

    /// <summary>
    /// True when the two ranges share at least one byte.
    /// </summary>
    public bool A(ChunkRange other)
    {
        return length > 0 && other.b() > 0 && start <= other.a() && other.A() <= a();
    }

    /// <summary>
    /// The value of an HTTP Range header: "bytes=first-last".
    /// </summary>
    public string ToHeaderValue()
    {
        return "bytes=" + C();
    }

    /// <summary>
    /// "first-last".
    /// </summary>
    public string C()
    {
        return start.ToString(CultureInfo.InvariantCulture) + "-" + a().ToString(CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return C();
    }
}
