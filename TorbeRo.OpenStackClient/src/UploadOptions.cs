/*
 * Holds upload settings: a byte range, a part size and headers whose names compare ignoring case.
 * The constructor sets range start, range end and part size to -1. SetHeader with a name that
 * already exists, in any letter case, replaces that header's value.
 */
using System;
using System.Collections.Generic;

public class UploadOptions
{
	long rangeEnd;
	Dictionary<string,string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	long partSize;
	long rangeStart;

	public UploadOptions()
	{
		SetRangeEnd(-1);
		SetPartSize(-1);
		SetRangeStart(-1);
	}

	public long GetRangeStart()
	{
		return rangeStart;
	}

	public void SetRangeStart(long rangeStart)
	{
		this.rangeStart = rangeStart;
	}

	public long GetRangeEnd()
	{
		return rangeEnd;
	}

	public void SetRangeEnd(long rangeEnd)
	{
		this.rangeEnd = rangeEnd;
	}

	public long GetPartSize()
	{
		return partSize;
	}

	public void SetPartSize(long partSize)
	{
		this.partSize = partSize;
	}

	public Dictionary<string, string> GetHeaders()
	{
		return headers;
	}
	public void SetHeader(string name, string value)
	{
		headers[name] = value;
	}
}
