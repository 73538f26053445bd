using System;
using System.IO;

using App.Strings;

/// <summary>
/// A stream that will track the hash of another stream as it is read.
/// </summary>
public class ChecksumVerifyingStream : System.IO.Stream
{
	/// <summary>
	/// Leaf size is 1 MiB, which must match the chunk size used when the expected tree hash was
	/// computed.
	/// </summary>
	private const int BUFFERSIZE = 1048576;
	private byte[] inputBuffer = new byte[BUFFERSIZE];
	private System.IO.Stream baseStream;
	private int bufferSize = 0;
	private string expectedHash;
	private TreeHashStack hashStack;
	/// <summary>
	/// Set once verification has run, so repeated end-of-stream reads do not finish the stack a
	/// second time.
	/// </summary>
	private bool checkommited = false;

	public ChecksumVerifyingStream(System.IO.Stream baseStream, string treeHashHex)
	{
		if (string.IsNullOrEmpty(treeHashHex))
		{
			throw new ArgumentNullException(TorbeRo.S3Client.Properties.Resources.strTreeHashCannotBeEmpty);
		}

		this.baseStream = baseStream;
		this.expectedHash = treeHashHex;
		hashStack = new TreeHashStack();
		checkommited = false;
	}

	private void AddToBuffer(byte[] buffer, int offset, int count)
	{
		int remaining = count;
		int currentOffset = offset;
		while (true)
		{
			// A full buffer is hashed only when more bytes arrive. The last full chunk therefore
			// stays in the buffer, and CloseHash hashes it, which avoids pushing an extra empty
			// leaf.
			int capacity = BUFFERSIZE - bufferSize;
			// if bytes to hash are equal to the buffer size then hash bytes
			if (capacity == 0)
			{
				byte[] hash = TreeHash.ComputeSha256(inputBuffer, BUFFERSIZE);
				hashStack.Push(hash);
				bufferSize = 0;
			}
			else
			{
				// else add to the existing buffer
				int byteCount = (remaining > capacity) ? capacity : remaining;

				System.Array.Copy(buffer, currentOffset, inputBuffer, bufferSize, byteCount);

				bufferSize += byteCount;
				currentOffset += byteCount;
				remaining -= byteCount;

				if (remaining < 0)
					throw new Exception(typeof(ChecksumVerifyingStream).Name + StringTable.GetString1072());

				if (remaining == 0)
					break;
			}
		}
	}

	/// <summary>
	/// At the end close the stack and tell me the hash
	/// </summary>
	private void CloseHash()
	{
		//used int instead of long bufferSize will never be biger then 1048576
		int size = bufferSize;
		// An empty stream pushes no leaf, so Finish throws before any hash comparison is made.
		if (size > 0)
		{
			byte[] hash = TreeHash.ComputeSha256(inputBuffer, size);
			hashStack.Push(hash);
		}
		hashStack.Finish();
	}

	#region Stream implementation
	/// <summary>
	/// When the base stream can be read the hashing wrapper can be read
	/// </summary>
	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Hashing wrapper can not seek. It will fail verification if you try.
	/// </summary>
	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Hashing wrapper can never write. This is only for downloads
	/// and verifications
	/// </summary>
	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Flushes the underlying stream.
	/// </summary>
	public override void Flush()
	{
		this.baseStream.Flush();
	}

	/// <summary>
	/// The size of the underlying stream
	/// </summary>
	public override long Length
	{
		get
		{
			return this.baseStream.Length;
		}
	}

	/// <summary>
	/// Position will always be the end of the stream
	/// </summary>
	public override long Position
	{
		get
		{
			// Reports the base stream's length, so this property needs a base stream that supports
			// Length.
			return this.baseStream.Length;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Reads in bytes and increments the count
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count)
	{
		int read = this.baseStream.Read(buffer, offset, count);

		// Hashes only the bytes actually read, starting at the caller's offset in the caller's
		// buffer.
		if (read > 0)
		{
			this.AddToBuffer(buffer, offset, read);
		}
		else if (!checkommited) 
		{
			this.CloseHash();
			// The comparison is exact and ordinal, so the case of the hex text produced by
			// ByteFormatter.b must match treeHashHex.
			if (ByteFormatter.b(hashStack.GetHash()) != expectedHash)
			{
				throw new Exception(TorbeRo.S3Client.Properties.Resources.strChecksumVerificationFailed);
			}
			// If the check throws, this flag stays false, so a later zero-byte read calls
			// CloseHash again.
			checkommited = true;
		}

		return read;
	}

	/// <summary>
	/// You cannot seek in the stream if you want the hash to work
	/// </summary>
	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// You cannot remotely set the length of the hashing stream
	/// </summary>
	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// the wrapper cannot write
	/// </summary>
	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// if you dispose of the hash wrapper dispose of the main stream as well.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && baseStream != null)
		{
			// This stream owns the base stream. Clearing the field makes a second Dispose a no-op.
			baseStream.Dispose();
			baseStream = null;
		}
		base.Dispose(disposing);
	}
	#endregion Stream implementation
}
