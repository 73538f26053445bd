using System;

using TorbeRo.Client.Command;
using DownloadHandle = System.IO.Stream;
using FileSource = IOFile;
using IProgressReporter = CancelToken;

/// <summary>
/// Download file command class.
/// </summary>
public class DownloadFileCommand : CommandBase
{
	/// <summary>
	/// Gets the target item.
	/// </summary>
	public FileSource GetSourceItem()
	{
		return this.targetItem;
	}

	/// <summary>
	/// Sets the target item.
	/// </summary>
	public void SetSourceItem(FileSource value)
	{
		this.targetItem = value;
	}

	/// <summary>
	/// Gets the offset.
	/// </summary>
	public long GetStartOffset()
	{
		return this.startOffset;
	}

	/// <summary>
	/// Sets the offset.
	/// </summary>
	public void SetStartOffset(long value)
	{
		this.startOffset = value;
	}

	/// <summary>
	/// Gets the length.
	/// </summary>
	public long GetLength()
	{
		return this.length;
	}

	/// <summary>
	/// Sets the length.
	/// </summary>
	public void SetLength(long value)
	{
		this.length = value;
	}

	/// <summary>
	/// Gets the last write time.
	/// </summary>
	public DateTime GetModifiedTime()
	{
		return this.modifiedTime;
	}

	/// <summary>
	/// Sets the last write time.
	/// </summary>
	public void SetModifiedTime(DateTime value)
	{
		this.modifiedTime = value;
	}

	/// <summary>
	/// Gets the progress reporter.
	/// </summary>
	public IProgressReporter GetProgressHandler()
	{
		return this.progressHandler;
	}

	/// <summary>
	/// Sets the progress reporter.
	/// </summary>
	public void SetProgressHandler(IProgressReporter value)
	{
		this.progressHandler = value;
	}

	/// <summary>
	/// Gets the buffer size.
	/// </summary>
	public new int GetExecutionStrategy()
	{
		return this.bufferSize;
	}

	/// <summary>
	/// Sets the buffer size.
	/// </summary>
	public void SetBufferSize(int value)
	{
		this.bufferSize = value;
	}

	/// <summary>
	/// Gets the retry count.
	/// </summary>
	public int GetRetryCount()
	{
		return this.retryCount;
	}

	/// <summary>
	/// Sets the retry count.
	/// </summary>
	public void SetRetryCount(int value)
	{
		this.retryCount = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DownloadFileCommand"/> class.
	/// </summary>
	public DownloadFileCommand(DownloadHandle handle) : base(new object[0])
	{
		// An empty parameter array makes Priority 0. A null handle is opened later in
		// Execute.
		transfer = handle;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		FileSource source = (FileSource)this.Settings;
		if (transfer == null)
		{
			// A handle is opened only when none was supplied, using the stored offset, length and
			// progress handler.
			transfer = ((IRangeStreamSource)source).OpenRange(this.GetStartOffset(), this.GetLength(), this.GetProgressHandler());
		}
		// The download is saved into the target item with the given modified time.
		this.GetSourceItem().WriteSmartStream(transfer, transfer.Length, this.GetModifiedTime(), this);
	}

	private FileSource targetItem;

	private long startOffset;

	private long length;

	private DateTime modifiedTime;

	private IProgressReporter progressHandler;

	private int bufferSize;

	private int retryCount;

	private DownloadHandle transfer;

	/// <summary>
	/// A byte range of a file downloaded into a local file: the chunk download's kind.
	/// </summary>
	public override CommandType CommandKind()
	{
		return CommandType.DownloadChunk;
	}
}
