/*
 * Reads a fixed-length byte range from a source that subclasses open through MetadataKeys,
 * resuming after transient failures. Reopen opens the first DoubleBufferedStream at baseOffset
 * plus the current position. Read pulls from that stream and tracks a position relative to the
 * range start. On a retryable failure, Read closes the stream and reopens only the unread
 * remainder, and RetryPolicy2 decides how often. ParseRange and GetLength are static helpers that
 * compute a length from a range string or from a LengthProvider.
 */
using System;
using System.IO;
using TorbeRo.Base.Exceptions;

public abstract class RangeStream : Stream
{
	/// <summary>
	/// blockSize is the absolute source offset of the range's first byte and is stored as both
	/// baseOffset and initialOffset; position starts at 0 and is relative to it.
	/// </summary>
	protected RangeStream(int retryCount, long blockSize, long length, int bufferSize)
	{
		this.length = length;
		this.baseOffset = blockSize;
		this.position = 0L;
		this.initialOffset = blockSize;
		this.retryCount = retryCount;
		this.bufferSize = bufferSize;
	}

	/// <summary>
	/// Subclasses open a new stream over count bytes starting at an absolute source offset; the
	/// result ends up disposed with the DoubleBufferedStream that wraps it.
	/// </summary>
	protected abstract Stream MetadataKeys(long offset, long count);

	private DoubleBufferedStream OpenRange(long position, long count)
	{
		long num = count;
		Logger2.InfoFormat(Strings.Messages.ui(), position, num);
		return new DoubleBufferedStream(this.MetadataKeys(position, num), this.bufferSize);
	}

	/// <summary>
	/// Call this before the first Read, since only this method and the retry path assign
	/// currentStream; it opens at the absolute offset of the current position.
	/// </summary>
	public void Reopen()
	{
		this.currentStream = this.OpenRange(checked(this.position + this.baseOffset), this.length);
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	public override void Flush()
	{
		this.currentStream.Flush();
	}

	public override long Length
	{
		get
		{
			return this.length;
		}
	}

	public override long Position
	{
		get
		{
			return this.position;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (this.position == this.length)
		{
			return 0;
		}
		// A new policy is created for each Read call, so the retry budget covers failures within
		// this call only.
		RetryPolicy2 retryPolicy = new RetryPolicy2(this.retryCount);
		int num;
		for (;;)
		{
			try
			{
				if (this.position == this.length)
				{
					num = 0;
				}
				else
				{
					num = this.currentStream.Read(buffer, offset, count);
				}
				// A zero-byte read before position reaches length counts as a failure;
				// RetryPolicy2 treats PrematureEndOfStreamException as retryable.
				if (num == 0 && this.position < this.length)
				{
					throw new PrematureEndOfStreamException();
				}
			}
			catch (Exception lastException)
			{
				string text = string.Format(Strings.Messages.uJ(), this.position);
				Logger2.Error(text, lastException);
				if (!retryPolicy.ShouldRetry(lastException))
				{
					throw;
				}
				Logger2.InfoFormat(Strings.Messages.uj(), retryPolicy.RemainingAttempts);
				this.currentStream.Close();
				// Reopens for only the unread bytes: with baseOffset 1000, length 500 and position
				// 200, the new stream starts at 1200 for 300 bytes. position is advanced only
				// after a successful read, so the retried read resumes exactly where the failed
				// one stopped.
				this.currentStream = this.OpenRange(checked(this.position + this.baseOffset), checked(this.length - this.position));
				continue;
			}
			break;
		}
		this.position = checked(this.position + (long)num);
		return num;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.currentStream != null)
		{
			this.currentStream.Dispose();
			this.currentStream = null;
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Checks the prefix, the single '/' and the 'start-end' pair before it, then returns the
	/// inclusive byte count, so parts 0 and 499 give 500. The part after '/' is only counted, never
	/// parsed. Format errors throw ApplicationException; unsupported forms throw
	/// NotSupportedException.
	/// </summary>
	protected static long ParseRange(string id)
	{
		string[] array = id.Split(new char[]
		{
			'/'
		});
		if (!id.StartsWith(Strings.Messages.uK()))
		{
			throw new NotSupportedException(string.Format(Strings.Messages.uk(), id));
		}
		if (array.Length != 2)
		{
			throw new ApplicationException(string.Format(Strings.Messages.uL(), id));
		}
		string text = array[0];
		if (text == Strings.Messages.an())
		{
			throw new NotSupportedException(string.Format(Strings.Messages.uk(), id));
		}
		string[] array2 = text.Split(new char[]
		{
			'-'
		});
		if (array2.Length != 2)
		{
			throw new ApplicationException(string.Format(Strings.Messages.uL(), id));
		}
		long num;
		if (!long.TryParse(array2[0], out num) || num < 0L)
		{
			throw new ApplicationException(string.Format(Strings.Messages.uL(), id));
		}
		long num2;
		if (!long.TryParse(array2[1], out num2) || num2 < 0L)
		{
			throw new ApplicationException(string.Format(Strings.Messages.uL(), id));
		}
		if (num > num2)
		{
			throw new ApplicationException(string.Format(Strings.Messages.uL(), id));
		}
		return checked(num2 - num + 1L);
	}

	public static long GetLength(LengthProvider read)
	{
		// A null provider counts as length 0.
		if (read == null)
		{
			return 0L;
		}
		return read.Length();
	}

	private DoubleBufferedStream currentStream;

	private readonly int bufferSize;

	protected long length;

	private long position;

	protected long baseOffset;

	private long initialOffset;

	private int retryCount;
}
