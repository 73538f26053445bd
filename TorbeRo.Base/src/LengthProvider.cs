using System;
using System.Text;

/// <summary>
/// Range of data positions given by a start and an end index and a unit.
/// A start below zero means the range is given only by its end.
/// </summary>
public class LengthProvider {

	/// <summary>
	/// Start index
	/// </summary>
	public long Start { get { return start; } private set { start = value; } }

	/// <summary>
	/// End index
	/// </summary>
	public long End { get { return end; } private set { end = value; } }

	/// <summary>
	/// Unit of the range
	/// </summary>
	public string Unit { get { return unit; } private set { unit = value; } }

	private long start;
	private long end;
	private string unit;

	public static bool operator == (LengthProvider t1, LengthProvider t2) {
		// Two nulls are equal, and a null is never equal to an instance.
		if (Object.ReferenceEquals(t1, null) && Object.ReferenceEquals(t2, null)) {
			return true;
		} else if (Object.ReferenceEquals(t1, null) || Object.ReferenceEquals(t2, null)) {
			return false;
		}
		return t1.Equals(t2);
	}

	public static bool operator != (LengthProvider t1, LengthProvider t2) {
		return !(t1 == t2);
	}

	/// <summary>
	/// Private constructor used internally.
	/// </summary>
	/// <param name="start"></param>
	/// <param name="end"></param>
	private LengthProvider(long start, long end) {
		// A negative start marks an end-only range and a negative end an open end, so start > end
		// is only rejected when the end is known.
		if ((start < 0) && (end < 0)) {
			throw new System.ArgumentException(string.Format(Strings.Messages.BothBoundsNegativeError(), start, end));
		} else if ((start > end) && (end >= 0)) {
			throw new System.ArgumentException(string.Format(Strings.Messages.StartGreaterThanEndError(), start, end));
		}
		this.Start = start;
		this.End = end;
		this.Unit = Strings.Messages.BytesUnit();
	}

	/// <summary>
	/// Checks that both ranges have known bounds.
	/// </summary>
	/// <param name="range1">Range 1</param>
	/// <param name="range2">Range 2</param>
	private static void checkKnownBounds(LengthProvider range1, LengthProvider range2) {
		// Any negative bound means start or end is not known, so ordering and overlap are refused.
		if ((range1.Start < 0) || (range1.End < 0) || (range2.Start < 0) || (range2.End < 0)) {
			throw new NotSupportedException(Strings.Messages.UnknownBoundsError());
		}
	}

	/// <summary>
	/// Compares two ranges by their start
	/// </summary>
	/// <param name="range1">Range 1</param>
	/// <param name="range2">Range 2</param>
	/// <returns></returns>
	public static int Compare(LengthProvider range1, LengthProvider range2) {
		// Only starts are compared, so 0 does not mean the ranges are equal.
		checkKnownBounds(range1, range2);
		if (range1.Start < range2.Start) {
			return -1;
		} else if (range1.Start == range2.Start) {
			return 0;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Number of positions in range
	/// </summary>
	/// <returns></returns>
	public long Length() {
		// An end-only range reports End as its length. An open end gives -1. Otherwise ends are
		// inclusive: 10..19 gives 10.
		if (this.Start < 0) {
			return this.End;
		} else if (this.End < 0) {
			return -1;
		}
		return this.End - this.Start + 1;
	}

	/// <summary>
	/// Range from zero up to the given end index
	/// </summary>
	/// <param name="end">End index</param>
	/// <returns></returns>
	public static LengthProvider UpTo(long end) {
		return new LengthProvider(0, end);
	}

	/// <summary>
	/// Range from start index and length of range
	/// </summary>
	/// <param name="start">Start</param>
	/// <param name="length">Length</param>
	/// <returns></returns>
	public static LengthProvider FromCount(long start, long length) {
		if (length == -1) {
			return new LengthProvider(start, length);
		}
		// Ends are inclusive, so start 5 with length 10 gives 5..14. A length of -1 passes through
		// as an open end.
		return new LengthProvider(start, start + length - 1);
	}

	/// <summary>
	/// Range given only by its end
	/// </summary>
	/// <param name="end">End</param>
	/// <returns></returns>
	public static LengthProvider EndOnly(long end) {
		// Built with start 0 so the constructor's checks pass, then Start is set to -1 to mark a
		// range given only by its end.
		LengthProvider result = new LengthProvider(0, end);
		result.Start = -1;
		return result;
	}

	/// <summary>
	/// Throws an exception for the given text.
	/// </summary>
	/// <param name="func">The text that could not be parsed.</param>
	private static void throwRangeException(string func) {
		throw new Exception(Strings.Messages.RangeSyntaxError() + func);
	}

	/// <summary>
	/// Parses range header text and returns a range object.
	/// </summary>
	/// <param name="func">Range header text.</param>
	/// <returns>A new range object.</returns>
	public static LengthProvider Parse(string func) {

		string toParse = func;
		if (!toParse.StartsWith(Strings.Messages.BytesUnit())) {
			throwRangeException(func);
		}
		toParse = toParse.Substring(Strings.Messages.BytesUnit().Length);

		if (!toParse.StartsWith(Strings.Messages.UnitSeparator())) {
			throwRangeException(func);
		}
		// Drops only the first character, so this relies on the separator being one character
		// long.
		toParse = toParse.Substring(1);

		string neededString = toParse;
		string[] tempArray = neededString.Split('/');
		if (tempArray.Length != 2) {
			throwRangeException(func);
		}

		// Split on '-' means a negative bound gives more than two parts and is rejected.
		string[] tempArray2 = tempArray[0].Split('-');
		if (tempArray2.Length != 2) {
			throwRangeException(func);
		}

		long start = long.Parse(tempArray2[0]);
		long end = long.Parse(tempArray2[1]);
		// The total after '/' is parsed only to check its syntax and is then discarded. The
		// unknown-length marker skips that check.
		if (tempArray[1] != Strings.Messages.UnknownLengthMarker()) {
			long.Parse(tempArray[1]);
		}

		return new LengthProvider(start, end);
	}

	public override bool Equals(object obj) {
		LengthProvider other = (obj as LengthProvider);
		if (Object.ReferenceEquals(other, null)) return false;
		return this.Start == other.Start && this.End == other.End && this.Unit == other.Unit;
	}

	public override int GetHashCode() {
		// Uses the same three fields as Equals, so equal ranges hash alike.
		return this.Start.GetHashCode() + this.End.GetHashCode() + this.Unit.GetHashCode();
	}

	public override string ToString() {
		return String.Format(Strings.Messages.RangeToStringFormat(), Format(), this.Length());
	}

	/// <summary>
	/// Assembles a string describing the range with its unit.
	/// </summary>
	public string Format()
	{
		StringBuilder result = new StringBuilder(100);
		if (this.Start < 0) {
			if (this.End < 0) {
				// With both bounds unknown there is nothing to show.
				return String.Empty;
			} else {
				result.AppendFormat(Strings.Messages.OpenStartFormat(), this.Unit, this.End);
			}
		} else if (this.End < 0) {
			result.AppendFormat(Strings.Messages.OpenEndFormat(), this.Unit, this.Start);
		} else {
			result.AppendFormat(Strings.Messages.ClosedRangeFormat(), this.Unit, this.Start, this.End);
		}
		return result.ToString();
	}

	/// <summary>
	/// Returns a string with the values of start and end.
	/// </summary>
	/// <returns>A string with the values of start and end</returns>
	public string ToBoundsString() {
		return String.Format(Strings.Messages.BoundsFormat(), Start, End);
	}

	/// <summary>
	/// Returns a range object based on the string value given. The string must be in the form "x-y", where x is the
	/// start value and y is the end value.
	/// </summary>
	/// <param name="wrapStr">String to parse.</param>
	/// <returns>A new range object based on the string given.</returns>
	public static LengthProvider ParseRange(string wrapStr) {
		string[] split = wrapStr.Split('-');
		if (split.Length != 2) {
			throw new ArgumentException(Strings.Messages.BoundsSyntaxError() + wrapStr);
		}
		long start = Convert.ToInt64(split[0]);
		long end = Convert.ToInt64(split[1]);

		return new LengthProvider(start, end);
	}

	/// <summary>
	/// Returns whether the intersection of this range and the given range is non-empty.
	/// </summary>
	/// <param name="rng"></param>
	/// <returns>Whether the two ranges overlap.</returns>
	public bool Overlaps(LengthProvider rng) {
		checkKnownBounds(this, rng);
		// Ends are inclusive, so 0..9 and 9..20 overlap.
		return Math.Max(this.Start, rng.Start) <= Math.Min(this.End, rng.End);
	}
};
