/*
 * Holds a start and an end row number.
 */
using TorbeRo.Client;

public class IndexRange
{
	private int _startRow;
	private int _endRow;

	/// <summary>
	/// The end comes first in the parameter order.
	/// </summary>
	public IndexRange(int end, int start)
	{
		End = end;
		Start = start;
	}

	public int Start {
		get { return _startRow; }
		set { _startRow = value; }
	}

	public int End {
		get { return _endRow; }
		set { _endRow = value; }
	}
} // end of IndexRange
