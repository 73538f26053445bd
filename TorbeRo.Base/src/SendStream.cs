/*
 * Provides stream wrappers for moving data through the library: chunked read-ahead over a base
 * stream, hash checking while reading, a metadata-carrying pass-through, and a pump that turns
 * writes made on a background thread into reads on the caller's thread. In the pump path, the
 * first Read on a PumpedStream starts CopyData asynchronously. The data CopyData produces reaches
 * WriteBlock, for instance through a ForwardWriteStream whose Target is the pump, and is queued as
 * ReadableSegment copies. Read hands those copies out under one shared lock, with Monitor.Pulse
 * waking whichever side waits. The cancellation state's StatusChanged event and the pump's own
 * Cancel both end those waits early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

/// <summary>
/// Fixed-size buffer filled at WritePosition and drained at ReadPosition; bytes between the two are
/// Available, space after WritePosition is Remaining.
/// </summary>
internal class BufferChunk
{
	public BufferChunk(int capacity)
	{
		this.capacity = capacity;
		this.buffer = new byte[capacity];
		this.Reset();
	}

	/// <summary>
	/// Clears both positions so the chunk can be refilled; EndOfStream keeps whatever value it had.
	/// </summary>
	public void Reset()
	{
		this.ReadPosition = 0;
		this.WritePosition = 0;
	}

	/// <summary>
	/// Reads until the chunk is full or the stream returns 0, the latter setting EndOfStream; a
	/// chunk that fills exactly leaves EndOfStream false even if the stream has nothing more.
	/// </summary>
	public void FillFrom(Stream stream)
	{
		while (this.Remaining > 0)
		{
			int num = stream.Read(this.buffer, this.WritePosition, this.Remaining);
			this.WritePosition = checked(this.WritePosition + num);
			if (num == 0)
			{
				this.EndOfStream = true;
				break;
			}
		}
	}

	/// <summary>
	/// Copies at most Available bytes, so a short result means this chunk is drained, not that the
	/// stream has ended.
	/// </summary>
	public int ReadInto(byte[] b, int off, int count)
	{
		int num = (this.Available < count) ? this.Available : count;
		Array.Copy(this.buffer, this.ReadPosition, b, off, num);
		this.ReadPosition = checked(this.ReadPosition + num);
		return num;
	}

	public int WritePosition { get; private set; }

	public int ReadPosition { get; private set; }

	public bool EndOfStream { get; private set; }

	public int Available
	{
		get
		{
			return checked(this.WritePosition - this.ReadPosition);
		}
	}

	public int Remaining
	{
		get
		{
			return checked(this.capacity - this.WritePosition);
		}
	}

	public bool IsFull
	{
		get
		{
			return this.Remaining == 0;
		}
	}

	private readonly int capacity;

	private byte[] buffer;
}

/// <summary>
/// Byte slice consumed from the front by ReadInto and Skip; offset points at the next unread byte
/// and remaining counts what is left of the original count.
/// </summary>
public class ReadableSegment
{
	public ReadableSegment(byte[] getdata, int offset, int count, bool takeOwnerShip)
	{
		// With takeOwnerShip the caller's array is used directly, so later changes to it show
		// through.
		if (takeOwnerShip)
		{
			this.data = getdata;
		}
		else
		{
			// The copy has the full source length and keeps the slice at its original offset so
			// offset stays valid; for a 100-byte array with offset 10 and count 20, a new 100-byte
			// array receives bytes 10 to 29 and reads start at 10.
			this.data = new byte[getdata.Length];
			Array.Copy(getdata, offset, this.data, offset, count);
		}
		this.offset = offset;
		this.OriginalLength = count;
		this.remaining = count;
	}

	public ReadableSegment(byte[] getdata, int offset, int count) : this(getdata, offset, count, false)
	{
	}

	public int ReadInto(byte[] b, int off, int count)
	{
		// Clamps count to the bytes left, so a drained segment returns 0.
		int num = (count <= this.remaining) ? count : this.remaining;
		Array.Copy(this.data, this.offset, b, off, num);
		this.offset = checked(this.offset + num);
		this.remaining = checked(this.remaining - num);
		return num;
	}

	public void Skip(int count)
	{
		int num = (count <= this.remaining) ? count : this.remaining;
		this.offset = checked(this.offset + num);
		this.remaining = checked(this.remaining - num);
	}

	public bool HasRemaining
	{
		get
		{
			return this.remaining > 0;
		}
	}

	public int Remaining
	{
		get
		{
			return this.remaining;
		}
	}

	public int OriginalLength { get; private set; }

	/// <summary>
	/// Length of the backing array, which can exceed OriginalLength because the slice keeps its
	/// offset.
	/// </summary>
	public int DataLength
	{
		get
		{
			return this.data.Length;
		}
	}

	private byte[] data;

	private int offset;

	private int remaining;
}

public class ByteCountEventArgs : EventArgs
{
	public long TotalBytes { get; private set; }

	public ByteCountEventArgs(long totalBytes)
	{
		this.TotalBytes = totalBytes;
	}
}

/// <summary>
/// Holds a stop flag and the events raised for status changes, progress and completion.
/// </summary>
public abstract class OperationBase : CancellationState
{
	public abstract void UpdateProgress(long bytes);

	/// <summary>
	/// Returns stopRequested: false until Stop has been called, true afterwards.
	/// </summary>
	public bool IsRunning
	{
		get
		{
			return this.stopRequested;
		}
	}

	/// <summary>
	/// The flag is set before StatusChanged is raised, so handlers already see the stopped state.
	/// </summary>
	public void Stop()
	{
		this.stopRequested = true;
		if (this.StatusChanged != null)
		{
			this.StatusChanged(this, EventArgs.Empty);
		}
	}

	public void Start()
	{
	}

	public void Stop2()
	{
	}

	public event EventHandler<ProgressEventArgs> ProgressChanged;

	public event EventHandler StatusChanged;

	public event EventHandler Completed;

	internal void OnStarted()
	{
		if (this.Completed != null)
		{
			this.Completed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Progress events are dropped once Stop has been called.
	/// </summary>
	public virtual void OnProgress(ProgressEventArgs x)
	{
		if (this.stopRequested)
		{
			return;
		}
		if (this.ProgressChanged != null)
		{
			this.ProgressChanged(this, x);
		}
	}

	/// <summary>
	/// volatile so a Stop made on one thread is seen by other threads reading the flag without a
	/// lock.
	/// </summary>
	private volatile bool stopRequested;

	internal struct ByteRange
	{
		public long Start;

		public long End;
	}
}

public class SimpleOperation : OperationBase
{
	public SimpleOperation()
	{
	}

	public override void UpdateProgress(long a)
	{
	}
}

/// <summary>
/// Reads the base stream in chunks of bufferSize bytes through two BufferChunk objects: readChunk
/// is served to callers while fillChunk holds the next chunk already read, giving one chunk of
/// read-ahead. Refills happen synchronously inside Read.
/// </summary>
public class DoubleBufferedStream : Stream
{
	public DoubleBufferedStream(Stream stream, int bufferSize)
	{
		this.baseStream = stream;
		this.firstChunk = new BufferChunk(bufferSize);
		this.secondChunk = new BufferChunk(bufferSize);
		// Starting with readChunk empty and filledCount 0 sends the first Read down the refill
		// path, which fills both chunks.
		this.readChunk = this.secondChunk;
		this.fillChunk = this.firstChunk;
		this.filledCount = 0;
	}

	private void SwapChunks()
	{
		BufferChunk drained = this.readChunk;
		this.readChunk = this.fillChunk;
		this.fillChunk = drained;
		this.fillChunk.Reset();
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
		this.baseStream.Flush();
	}

	public override long Length
	{
		get
		{
			return this.baseStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.baseStream.Position;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		// Serves only what is left in readChunk, so a call can return fewer than count bytes well
		// before the end.
		if (this.readChunk.Available > 0)
		{
			int result = this.readChunk.ReadInto(buffer, offset, count);
			return result;
		}
		// Refill path: the chunk read ahead becomes readChunk and the drained one is reset for
		// filling; filledCount counts chunks holding unread data.
		if (!this.readChunk.EndOfStream)
		{
			this.SwapChunks();
			if (checked(--this.filledCount) < 0)
			{
				this.filledCount = 0;
			}
			// First call: the swap makes firstChunk readChunk and filledCount goes from -1 to 0.
			// secondChunk is filled, and reaching count 1 swaps it into readChunk. firstChunk is
			// filled next and the count reaches 2. Later refills start at count 1 and fill only
			// the drained chunk, without a swap.
			while (this.filledCount < 2)
			{
				this.fillChunk.FillFrom(this.baseStream);
				this.filledCount = checked(this.filledCount + 1);
				if (this.filledCount == 1)
				{
					this.SwapChunks();
				}
			}
			// With a positive bufferSize, readChunk now either holds data or has EndOfStream set,
			// so this recursion goes at most one level deeper.
			return this.Read(buffer, offset, count);
		}
		// readChunk is drained and reached the end of the base stream, so no further data follows.
		return 0;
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

	/// <summary>
	/// Disposing also disposes the base stream, so closing this stream in RangeStream's retry path
	/// also closes the stream MetadataKeys opened.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.baseStream != null)
		{
			this.baseStream.Dispose();
			this.baseStream = null;
		}
		base.Dispose(disposing);
	}

	private Stream baseStream;

	private BufferChunk firstChunk;

	private BufferChunk secondChunk;

	private BufferChunk fillChunk;

	private BufferChunk readChunk;

	private int filledCount;
}

/// <summary>
/// Write-only stream that forwards each write as one block to Target; Target must be set before the
/// first write. Nothing is buffered, so Flush has nothing to do.
/// </summary>
public class ForwardWriteStream : Stream
{
	public IBlockWriter Target { get; set; }

	public ForwardWriteStream()
	{
	}

	public override bool CanRead
	{
		get
		{
			return false;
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
			return true;
		}
	}

	public override void Flush()
	{
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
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
		this.Target.WriteBlock(buffer, offset, count);
	}

	public override int ReadByte()
	{
		throw new NotSupportedException();
	}

	public override void WriteByte(byte value)
	{
		// A single byte goes through WriteBlock as a one-byte array.
		IBlockWriter target = this.Target;
		byte[] array = new byte[1];
		array[0] = value;
		target.WriteBlock(array, 0, 1);
	}
}

/// <summary>
/// Feeds every byte read from the base stream into each entry's hash algorithm and compares the
/// results with the expected values once the stream reports its end or is disposed.
/// </summary>
public class HashVerifyingStream : Stream
{
	public HashVerifyingStream(Stream baseStream, HashVerifyingStream.HashEntry hash) : this(baseStream, new HashVerifyingStream.HashEntry[]
	{
		hash
	})
	{
	}

	public HashVerifyingStream(Stream baseStream, IEnumerable<HashVerifyingStream.HashEntry> hashes)
	{
		if (baseStream == null)
		{
			throw new ArgumentNullException(Strings.Messages.rR());
		}
		this.baseStream = baseStream;
		// A null sequence becomes empty, so no hash is checked; null entries are rejected here
		// rather than during reads.
		this.hashes = (hashes ?? new List<HashVerifyingStream.HashEntry>());
		foreach (HashVerifyingStream.HashEntry dx in this.hashes)
		{
			if (dx == null)
			{
				throw new ArgumentNullException(Strings.Messages.Uz());
			}
		}
	}

	public override bool CanRead
	{
		get
		{
			return this.baseStream.CanRead;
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
		this.baseStream.Flush();
	}

	public override long Length
	{
		get
		{
			return this.baseStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.baseStream.Position;
		}
		// Position can only be set to its current value, which does nothing.
		set
		{
			if (value != this.baseStream.Position)
			{
				throw new InvalidOperationException();
			}
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int num;
		try
		{
			num = this.baseStream.Read(buffer, offset, count);
		}
		catch (Exception exception)
		{
			// Recorded so that Dispose does not verify hashes over data cut short by a failed
			// read.
			this.readException = exception;
			throw;
		}
		if (num > 0)
		{
			this.UpdateHashes(buffer, offset, num);
		}
		else
		{
			// A zero-byte read marks the end and the hashes are checked here, so a mismatch throws
			// out of this Read.
			this.VerifyHashes();
		}
		return num;
	}

	public override int ReadByte()
	{
		int num;
		try
		{
			num = this.baseStream.ReadByte();
		}
		catch (Exception exception)
		{
			this.readException = exception;
			throw;
		}
		if (num != -1)
		{
			byte[] array = new byte[1];
			array[0] = checked((byte)num);
			this.UpdateHashes(array, 0, 1);
		}
		else
		{
			this.VerifyHashes();
		}
		return num;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new InvalidOperationException();
	}

	public override void SetLength(long value)
	{
		throw new InvalidOperationException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new InvalidOperationException();
	}

	public override void WriteByte(byte value)
	{
		throw new InvalidOperationException();
	}

	private void UpdateHashes(byte[] buffer, int offset, int count)
	{
		foreach (HashVerifyingStream.HashEntry dx in this.hashes)
		{
			// Passing the same buffer and offset as output leaves the caller's data in place; only
			// the hash state changes.
			dx.Algorithm.TransformBlock(buffer, offset, count, buffer, offset);
		}
	}

	/// <summary>
	/// Runs at most once per stream. Each algorithm is finalized with an empty block and its result
	/// compared with the expected value. On the first mismatch, verified is set before throwing, so
	/// Dispose does not finalize again, and the entries after it stay unfinalized.
	/// </summary>
	private void VerifyHashes()
	{
		if (!this.verified)
		{
			foreach (HashVerifyingStream.HashEntry dx in this.hashes)
			{
				dx.Algorithm.TransformFinalBlock(new byte[0], 0, 0);
				if (!this.HashesEqual(dx.Algorithm.Hash, dx.ExpectedHash))
				{
					this.verified = true;
					throw new ApplicationException(string.Format(Strings.Messages.uA(), CollectionHelper.ToHex(dx.Algorithm.Hash, false), CollectionHelper.ToHex(dx.ExpectedHash, false)));
				}
			}
			this.verified = true;
		}
	}

	/// <summary>
	/// A null on either side throws; arrays of different lengths are unequal, otherwise they are
	/// compared byte by byte.
	/// </summary>
	private bool HashesEqual(byte[] value1, byte[] value2)
	{
		if (value1 == null || value2 == null)
		{
			throw new ArgumentNullException(Strings.Messages.ua());
		}
		if (value2.Length != value1.Length)
		{
			return false;
		}
		for (int i = 0; i < value1.Length; i = checked(i + 1))
		{
			if (value1[i] != value2[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The base stream is disposed first. Unless a read failed, the hashes are then checked over
	/// whatever was read, so disposing before the end can throw a mismatch. The finally block
	/// disposes every algorithm even when verification throws.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.baseStream.Dispose();
			try
			{
				if (this.readException == null)
				{
					this.VerifyHashes();
				}
			}
			finally
			{
				foreach (HashVerifyingStream.HashEntry dx in this.hashes)
				{
					dx.Algorithm.Dispose();
				}
			}
		}
		base.Dispose(disposing);
	}

	private Stream baseStream;

	private IEnumerable<HashVerifyingStream.HashEntry> hashes;

	private Exception readException;

	private bool verified;

	/// <summary>
	/// Pairs a hash algorithm with the value it must produce. The entry takes ownership of the
	/// algorithm: it disposes the algorithm if construction fails, and HashVerifyingStream disposes
	/// it later.
	/// </summary>
	public class HashEntry
	{
		public HashAlgorithm Algorithm { get; private set; }

		public byte[] ExpectedHash { get; private set; }

		public string ExpectedHashHex
		{
			get
			{
				return CollectionHelper.b(this.ExpectedHash);
			}
		}

		public HashEntry(HashAlgorithm hashAlgorithm, byte[] hash)
		{
			if (hashAlgorithm == null)
			{
				throw new ArgumentNullException(Strings.Messages.uB());
			}
			try
			{
				if (hash == null)
				{
					throw new ArgumentNullException(Strings.Messages.ua());
				}
				// Cloned so later changes to the caller's array do not affect the comparison.
				this.ExpectedHash = (byte[])hash.Clone();
				this.Algorithm = hashAlgorithm;
				// The expected value's bit length must equal HashSize, so a 256-bit algorithm
				// needs a 32-byte value.
				int num = checked(this.ExpectedHash.Length * 8);
				if (num != hashAlgorithm.HashSize)
				{
					throw new ArgumentException(string.Format(Strings.Messages.ub(), num));
				}
			}
			catch
			{
				hashAlgorithm.Dispose();
				throw;
			}
		}

		public HashEntry(HashAlgorithm hashAlgorithm, string hash) : this(hashAlgorithm, CollectionHelper.FromHex(hash))
		{
		}
	}
}

/// <summary>
/// Passes every stream operation to innerStream and carries a copy of a metadata dictionary plus a
/// length derived from it.
/// </summary>
public class MetadataStream : Stream
{
	public MetadataStream(Stream innerStream, CaseInsensitiveDictionary metadata)
	{
		if (innerStream == null)
		{
			throw new ArgumentNullException(Strings.Messages.uC());
		}
		this.innerStream = innerStream;
		// Both branches build a new dictionary, so later edits to the caller's dictionary are not
		// seen here.
		if (metadata == null)
		{
			this.metadata = new CaseInsensitiveDictionary(false);
		}
		else
		{
			this.metadata = new CaseInsensitiveDictionary(metadata, false);
		}
		// HeaderKey13 gives the stored length directly. Without it, an absent HeaderKey41 gives 0,
		// and HeaderKey41 holding the one accepted value gives -1; any other HeaderKey41 value
		// throws NotSupportedException.
		if (this.metadata.ContainsKey(HeaderNames.HeaderKey13))
		{
			this.storedLength = Convert.ToInt64(this.metadata[HeaderNames.HeaderKey13]);
			return;
		}
		if (!this.metadata.ContainsKey(HeaderNames.HeaderKey41))
		{
			this.storedLength = 0L;
			return;
		}
		if (this.metadata[HeaderNames.HeaderKey41] != Strings.Messages.uc())
		{
			throw new NotSupportedException(string.Format(Strings.Messages.uD(), this.metadata[HeaderNames.HeaderKey41]));
		}
		this.storedLength = -1L;
	}

	public CaseInsensitiveDictionary Metadata
	{
		get
		{
			return this.metadata;
		}
	}

	public long StoredLength
	{
		get
		{
			return this.storedLength;
		}
	}

	public override bool CanRead
	{
		get
		{
			return this.innerStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return this.innerStream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.innerStream.CanWrite;
		}
	}

	public override void Flush()
	{
		this.innerStream.Flush();
	}

	public override long Length
	{
		get
		{
			return this.innerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.innerStream.Position;
		}
		set
		{
			this.innerStream.Position = value;
		}
	}

	public override int Read(byte[] b, int off, int count)
	{
		return this.innerStream.Read(b, off, count);
	}

	public override long Seek(long b, SeekOrigin c)
	{
		return this.innerStream.Seek(b, c);
	}

	public override void SetLength(long b)
	{
		this.innerStream.SetLength(b);
	}

	public override void Write(byte[] b, int off, int count)
	{
		this.innerStream.Write(b, off, count);
	}

	public override IAsyncResult BeginRead(byte[] b, int off, int count, AsyncCallback c, object d)
	{
		return this.innerStream.BeginRead(b, off, count, c, d);
	}

	public override IAsyncResult BeginWrite(byte[] b, int off, int count, AsyncCallback c, object d)
	{
		return this.innerStream.BeginWrite(b, off, count, c, d);
	}

	public override int EndRead(IAsyncResult b)
	{
		return this.innerStream.EndRead(b);
	}

	public override void EndWrite(IAsyncResult b)
	{
		this.innerStream.EndWrite(b);
	}

	public override void WriteByte(byte b)
	{
		this.innerStream.WriteByte(b);
	}

	public override int ReadByte()
	{
		return this.innerStream.ReadByte();
	}

	public override bool CanTimeout
	{
		get
		{
			return this.innerStream.CanTimeout;
		}
	}

	public override int ReadTimeout
	{
		get
		{
			return this.innerStream.ReadTimeout;
		}
		set
		{
			this.innerStream.ReadTimeout = value;
		}
	}

	public override int WriteTimeout
	{
		get
		{
			return this.innerStream.WriteTimeout;
		}
		set
		{
			this.innerStream.WriteTimeout = value;
		}
	}

	public override void Close()
	{
		this.innerStream.Close();
	}

	protected override void Dispose(bool b)
	{
		if (b)
		{
			this.innerStream.Dispose();
		}
		base.Dispose(b);
	}

	private CaseInsensitiveDictionary metadata;

	protected Stream innerStream;

	private long storedLength;
}

/// <summary>
/// Bridges a producer writing on a background thread to a consumer reading this stream. CopyData,
/// supplied by subclasses, runs on the pump thread and its data arrives through WriteBlock; Read
/// hands that data out. Shared state other than the volatile cancelled flag is read and changed
/// under syncRoot, and each change is followed by Monitor.Pulse to wake the other side.
/// </summary>
public abstract class PumpedStream : Stream, IBlockWriter
{
	protected PumpedStream(Stream underlyingStream, CancellationState cancel)
	{
		this.queue = new ByteQueue();
		this.outputStream = underlyingStream;
		this.started = false;
		this.finished = false;
		this.operation = cancel;
		if (this.operation != null)
		{
			// StatusChanged on the operation pulses, so a waiting Read or WriteBlock wakes and
			// rechecks cancellation.
			this.operation.StatusChanged += new EventHandler(this.OnOperationStatusChanged);
		}
	}

	protected abstract void CopyData();

	private void OnOperationStatusChanged(object sender, EventArgs e)
	{
		lock (this.syncRoot)
		{
			Monitor.Pulse(this.syncRoot);
		}
	}

	private void StartPump()
	{
		this.started = true;
		this.pump = new PumpedStream.PumpDelegate(this.RunPump);
		// BeginInvoke runs RunPump on a thread-pool thread; EndInvoke in Dispose waits for it and
		// rethrows any exception it let through.
		this.asyncResult = this.pump.BeginInvoke(null, null);
	}

	private void RunPump()
	{
		try
		{
			// After CopyData returns normally and the stream was not cancelled, an IStartable
			// output stream is started and then flushed.
			this.CopyData();
			if (!this.cancelled)
			{
				IStartable startable = this.outputStream as IStartable;
				if (startable != null)
				{
					startable.Start();
					this.outputStream.Flush();
				}
			}
		}
		catch
		{
			// Failures are swallowed when this stream was cancelled or the operation reports
			// IsRunning; otherwise they propagate to EndInvoke.
			if (!this.cancelled && (this.operation == null || !this.operation.IsRunning))
			{
				throw;
			}
		}
		finally
		{
			lock (this.syncRoot)
			{
				// finished is set in every outcome, so a Read waiting on an empty queue returns 0
				// instead of waiting on.
				this.finished = true;
				Monitor.Pulse(this.syncRoot);
			}
		}
	}

	/// <summary>
	/// Cancel gives a quiet true, so Read returns 0 and WriteBlock drops data; IsRunning on the
	/// operation instead throws OperationCanceledException out of the caller.
	/// </summary>
	private bool IsCancelled()
	{
		if (this.cancelled)
		{
			return true;
		}
		if (this.operation != null && this.operation.IsRunning)
		{
			throw new OperationCanceledException();
		}
		return false;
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
		throw new NotSupportedException();
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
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

	/// <summary>
	/// Returns 0 at end of data or after Cancel, and throws OperationCanceledException when the
	/// operation reports IsRunning.
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count)
	{
		int result;
		lock (this.syncRoot)
		{
			if (this.IsCancelled())
			{
				if (Logger2.IsDebugEnabled)
				{
					Logger2.Debug(Strings.Messages.ud());
				}
				result = 0;
			}
			else
			{
				// The pump starts lazily on the first Read rather than in the constructor.
				if (!this.started)
				{
					this.StartPump();
				}
				if (Logger2.IsDebugEnabled)
				{
					Logger2.DebugFormat(Strings.Messages.uE(), this.queue.UnreadBytes(), this.queue.Count());
				}
				// Waits until queue.Count() is nonzero or the pump has finished; 0 is returned as end
				// of stream only once finished is set. Cancellation is rechecked after every
				// wake-up.
				while (this.queue.Count() == 0)
				{
					if (this.finished)
					{
						if (Logger2.IsDebugEnabled)
						{
							Logger2.Debug(Strings.Messages.ue());
						}
						return 0;
					}
					if (Logger2.IsDebugEnabled)
					{
						Logger2.Debug(Strings.Messages.uF());
					}
					Monitor.Wait(this.syncRoot);
					if (this.IsCancelled())
					{
						if (Logger2.IsDebugEnabled)
						{
							Logger2.Debug(Strings.Messages.uf());
						}
						return 0;
					}
				}
				ReadableSegment segment = null;
				bool flag = false;
				if (this.queue.Count() > 0)
				{
					// Only the head segment is used, so one call returns at most the rest of one
					// queued write even when more are queued.
					segment = this.queue.Peek();
					if (segment.HasRemaining)
					{
						flag = true;
					}
				}
				if (flag)
				{
					if (Logger2.IsDebugEnabled)
					{
						Logger2.DebugFormat(Strings.Messages.uG(), count);
					}
					int num = segment.ReadInto(buffer, offset, count);
					if (segment.Remaining == 0)
					{
						// A drained segment is dequeued, and the pulse that follows wakes a writer
						// waiting for room.
						this.queue.Dequeue();
					}
					Monitor.Pulse(this.syncRoot);
					if (Logger2.IsDebugEnabled)
					{
						Logger2.DebugFormat(Strings.Messages.ug(), num);
					}
					// position counts the bytes handed out to readers.
					this.position = checked(this.position + (long)num);
					result = num;
				}
				else
				{
					Monitor.Pulse(this.syncRoot);
					result = 0;
				}
			}
		}
		return result;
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

	public override int ReadByte()
	{
		byte[] array = new byte[1];
		if (this.Read(array, 0, 1) == 0)
		{
			return -1;
		}
		return (int)array[0];
	}

	public override void WriteByte(byte value)
	{
		throw new NotSupportedException();
	}

	public void Cancel()
	{
		lock (this.syncRoot)
		{
			this.cancelled = true;
			Monitor.Pulse(this.syncRoot);
		}
	}

	/// <summary>
	/// Cancelling first wakes both sides. The output stream is then disposed, and EndInvoke waits
	/// for the pump to end, rethrowing any failure RunPump let through. pump is cleared in a
	/// finally block, so a second Dispose does not wait again.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				if (!this.finished)
				{
					this.Cancel();
				}
			}
			if (this.outputStream != null)
			{
				this.outputStream.Dispose();
				this.outputStream = null;
			}
			if (this.operation != null)
			{
				this.operation.StatusChanged -= new EventHandler(this.OnOperationStatusChanged);
			}
			if (this.pump != null)
			{
				try
				{
					this.pump.EndInvoke(this.asyncResult);
				}
				finally
				{
					this.pump = null;
				}
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Called by the producer; after cancellation, blocks are dropped without error. The block is
	/// copied into a new ReadableSegment, so the caller may reuse its buffer. The pulse in the
	/// finally block runs on every exit path and wakes a Read waiting for data.
	/// </summary>
	public void WriteBlock(byte[] buffer, int offset, int count)
	{
		lock (this.syncRoot)
		{
			try
			{
				if (this.IsCancelled())
				{
					return;
				}
				if (Logger2.IsDebugEnabled)
				{
					Logger2.DebugFormat(Strings.Messages.uH(), offset, count);
				}
				// When queue.HasRoomFor returns false, this waits for a single pulse and then enqueues
				// anyway.
				if (!this.queue.HasRoomFor(buffer.Length))
				{
					if (Logger2.IsDebugEnabled)
					{
						Logger2.Debug(Strings.Messages.uh());
					}
					Monitor.Wait(this.syncRoot);
					if (this.IsCancelled())
					{
						return;
					}
					if (Logger2.IsDebugEnabled)
					{
						Logger2.Debug(Strings.Messages.uI());
					}
				}
				this.queue.Enqueue(new ReadableSegment(buffer, offset, count));
			}
			finally
			{
				Monitor.Pulse(this.syncRoot);
			}
		}
	}

	private bool started;

	private bool finished;

	private volatile IAsyncResult asyncResult;

	private volatile PumpedStream.PumpDelegate pump;

	private ByteQueue queue;

	private volatile bool cancelled;

	private long position;

	protected Stream outputStream;

	protected CancellationState operation;

	/// <summary>
	/// Lock and monitor object shared by Read, WriteBlock, Cancel, RunPump, the StatusChanged
	/// handler and Dispose.
	/// </summary>
	private object syncRoot = new object();

	private delegate void PumpDelegate();
}

/// <summary>
/// CopyData passes source, the output stream and the operation to CollectionHelper.CopyStream. Writes
/// made to forwardStream reach this stream's queue through WriteBlock. forwardStream and source are
/// disposed with this stream.
/// </summary>
public class SourcePumpStream : PumpedStream
{
	public SourcePumpStream(Stream source, Stream outputStream, ForwardWriteStream forwardStream, CancellationState cancel) : base(outputStream, cancel)
	{
		// Setting Target makes writes on forwardStream arrive at this stream's WriteBlock;
		// forwardStream must not be null.
		this.forwardStream = forwardStream;
		this.forwardStream.Target = this;
		this.source = source;
	}

	/// <summary>
	/// Length comes from source, whereas the base class throws.
	/// </summary>
	public override long Length
	{
		get
		{
			return this.source.Length;
		}
	}

	/// <summary>
	/// Runs on the pump thread, copying source into outputStream under the given operation.
	/// </summary>
	protected override void CopyData()
	{
		CollectionHelper.CopyStream(this.source, this.outputStream, this.operation, false);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Cancel runs before forwardStream and source are disposed, so a pump still running
			// drops its writes, and a failure it then hits is swallowed because cancelled is set;
			// base.Dispose then waits for the pump.
			this.Cancel();
			if (this.forwardStream != null)
			{
				this.forwardStream.Dispose();
			}
			if (this.source != null)
			{
				this.source.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private ForwardWriteStream forwardStream;

	private Stream source;
}
