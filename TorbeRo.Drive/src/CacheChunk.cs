/*
 * Wraps one on-disk chunk file that holds one version of a cached file's content. The constructor
 * creates or empties the file, and writes, resizes and attribute or time changes go straight to
 * disk. IsHidden is a one-way latch: once it is set, Write, SetAttributes and the three Set...Time
 * methods throw, while reads still work. ApplyState deletes the file and raises the deleted event,
 * after which every member that calls throwIfDeleted throws. In-memory timestamps record creation,
 * the last modification and the last read, and Age and Idle turn these into durations.
 */
using System;
using System.IO;
using App.Text;
using FileAttributes = System.IO.FileAttributes;

internal class CacheChunk : IFileAttributes, IFileEntry, IDocumentSource
{
	/// <summary>
	/// Refreshed after writes and resizes, because FileInfo keeps Length and attributes from its
	/// last refresh; without the refresh, Size and Length would report stale values.
	/// </summary>
	private FileInfo fi;

	private DateTime lastAccessTime;

	private DateTime lastModifyTime;

	/// <summary>
	/// Set once at construction; Age measures from it.
	/// </summary>
	private DateTime lastStatisTime;

	/// <summary>
	/// Time of the last read or modification. isFinishTimeValid stays false until the first of
	/// these, and GetLastAccess throws until then.
	/// </summary>
	private DateTime finishTime;

	private bool isFinishTimeValid;

	private bool is_deleted_on_close_flag;

	/// <summary>
	/// Position in the owning entry's chunk sequence; the owner also builds the file name from it.
	/// </summary>
	private readonly int streamPartNumber;

	private event EventHandler<EventArgs> deleted;

	private bool readOnlyValue;

	private string nameValue;

	private bool needsToRewindOnCopyEndValue;

	public string Path
	{
		get
		{
			return nameValue;
		}
		private set
		{
			nameValue = value;
		}
	}

	public void AddDeleted(EventHandler<EventArgs> value)
	{
		deleted += value;
	}

	public void RemoveDeleted(EventHandler<EventArgs> value)
	{
		deleted -= value;
	}

	/// <summary>
	/// An empty path throws. Create truncates an existing file at the path to zero length, and its
	/// stream is closed at once so that later opens are not blocked by it.
	/// </summary>
	private CacheChunk(int streamPartNumber, string filePath)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			throw new ArgumentNullException();
		}
		this.streamPartNumber = streamPartNumber;
		Path = filePath;
		fi = new FileInfo(filePath);
		using (fi.Create())
		{
		}
		fi.Refresh();
		DateTime utcNow = DateTime.UtcNow;
		lastStatisTime = utcNow;
		lastModifyTime = utcNow;
		lastAccessTime = utcNow;
	}

	public static CacheChunk Open(int streamPartNumber, string filePath)
	{
		return new CacheChunk(streamPartNumber, filePath);
	}

	public bool IsHidden
	{
		get
		{
			return readOnlyValue;
		}
		// A change from false to true is allowed, a change from true to false throws, and setting
		// the same value again changes nothing.
		set
		{
			if (readOnlyValue && !value)
			{
				throw new InvalidOperationException(StringTable.GetString41());
			}
			readOnlyValue = value;
		}
	}

	public bool IsDeleted
	{
		get
		{
			return is_deleted_on_close_flag;
		}
	}

	public int Index
	{
		get
		{
			return streamPartNumber;
		}
	}

	public long Size
	{
		get
		{
			return fi.Length;
		}
		// Truncates or extends the file without the hidden or deleted checks, then refreshes. For
		// example, setting 0 on a 4096-byte file leaves an empty file and the getter returns 0.
		set
		{
			using (FileStream fileStream = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.Write))
			{
				fileStream.SetLength(value);
			}
			setLastModifyTime();
			fi.Refresh();
		}
	}

	private void throwIfReadOnly()
	{
		if (readOnlyValue)
		{
			throw new InvalidOperationException(StringTable.GetString42());
		}
	}

	private void throwIfDeleted()
	{
		if (is_deleted_on_close_flag)
		{
			throw new InvalidOperationException(string.Format(StringTable.GetString43(), Path));
		}
	}

	public void Write(byte[] buf, int len, long offset)
	{
		throwIfDeleted();
		throwIfReadOnly();
		using (FileStream fileStream = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
		{
			fileStream.Seek(offset, SeekOrigin.Begin);
			fileStream.Write(buf, 0, len);
			setLastModifyTime();
		}
		fi.Refresh();
	}

	/// <summary>
	/// Returns whatever ReadStream reports for up to len bytes at offset; FileMode.Open throws if
	/// the file is gone. The check skips IsHidden, and each call counts as an access for Idle.
	/// </summary>
	public int Read(byte[] buf, int len, long offset)
	{
		throwIfDeleted();
		using (FileStream fileStream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			fileStream.Seek(offset, SeekOrigin.Begin);
			int result = CollectionHelper.ReadStream(fileStream, buf, 0, len);
			UpdateTimeAttributeOnRead();
			return result;
		}
	}

	public void Flush()
	{
	}

	public void SetAttributes(uint attr)
	{
		throwIfDeleted();
		throwIfReadOnly();
		fi.Attributes = (FileAttributes)attr;
		setLastModifyTime();
	}

	public void SetLastAccessTime(DateTime time)
	{
		throwIfDeleted();
		throwIfReadOnly();
		fi.LastAccessTimeUtc = time.ToUniversalTime();
		setLastModifyTime();
	}

	public void SetLastWriteTime(DateTime time)
	{
		throwIfDeleted();
		throwIfReadOnly();
		fi.LastWriteTimeUtc = time.ToUniversalTime();
		setLastModifyTime();
	}

	public void SetCreationTime(DateTime time)
	{
		throwIfDeleted();
		throwIfReadOnly();
		fi.CreationTimeUtc = time.ToUniversalTime();
		setLastModifyTime();
	}

	/// <summary>
	/// FileShare.Delete lets ApplyState delete the file while this reader is still open. The caller
	/// owns the returned stream and must dispose it.
	/// </summary>
	public Stream OpenReadStream()
	{
		throwIfDeleted();
		FileStream fileStream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
		return fileStream;
	}

	/// <summary>
	/// The returned stream starts at position 0 and is not checked against IsHidden; the caller
	/// disposes it.
	/// </summary>
	public Stream OpenStream()
	{
		throwIfDeleted();
		FileStream fileStream = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
		return fileStream;
	}

	/// <summary>
	/// Sets the file's write time directly, with no hidden or deleted check and no change to the
	/// in-memory times.
	/// </summary>
	public void SetLastModified(DateTime time)
	{
		File.SetLastWriteTimeUtc(Path, time);
	}

	/// <summary>
	/// Checked by the owner on Close to decide whether this chunk's content is handed on for
	/// upload.
	/// </summary>
	internal bool IsPending
	{
		get
		{
			return needsToRewindOnCopyEndValue;
		}
	}

	internal void SetPending(bool value)
	{
		needsToRewindOnCopyEndValue = value;
	}

	/// <summary>
	/// Builds a snapshot from FileInfo, with AllocationSize equal to Length. Reading it counts as
	/// an access, so Idle drops back to zero.
	/// </summary>
	public ItemMetadata Metadata
	{
		get
		{
			throwIfDeleted();
			ItemMetadata result = new ItemMetadata();
			result.AllocationSize = fi.Length;
			result.Attributes = fi.Attributes;
			result.SetCreationTime(fi.CreationTimeUtc);
			result.IsDirectory = false;
			result.SetLastAccessTime(fi.LastAccessTimeUtc);
			result.SetLastWriteTime(fi.LastWriteTimeUtc);
			result.Length = fi.Length;
			UpdateTimeAttributeOnRead();
			return result;
		}
	}

	public TimeSpan Age
	{
		get
		{
			return DateTime.UtcNow - lastStatisTime;
		}
	}

	/// <summary>
	/// Time since the last read or modification; before either has happened, it falls back to Age.
	/// </summary>
	public TimeSpan Idle
	{
		get
		{
			if (isFinishTimeValid)
			{
				return DateTime.UtcNow - GetLastAccess();
			}
			return Age;
		}
	}

	public DateTime LastWriteUtc
	{
		get
		{
			return lastModifyTime;
		}
	}

	public DateTime GetLastAccess()
	{
		if (!isFinishTimeValid)
		{
			throw new InvalidOperationException(StringTable.GetString44());
		}
		return finishTime;
	}

	private void UpdateTimeAttributeOnRead()
	{
		isFinishTimeValid = true;
		finishTime = DateTime.UtcNow;
	}

	private void setLastModifyTime()
	{
		UpdateTimeAttributeOnRead();
		lastModifyTime = DateTime.UtcNow;
	}

	public DateTime LastWriteTime
	{
		get
		{
			return lastAccessTime;
		}
	}

	public long Length
	{
		get
		{
			return fi.Length;
		}
	}

	public Stream GetContentStream()
	{
		return OpenReadStream();
	}

	/// <summary>
	/// Read-only is cleared first because FileInfo.Delete fails on read-only files. Handlers run
	/// before the file is removed and before IsDeleted turns true, so during the event the chunk
	/// still reports that it is not deleted.
	/// </summary>
	public void ApplyState(object owner)
	{
		if (fi.IsReadOnly)
		{
			fi.Attributes &= ~FileAttributes.ReadOnly;
		}
		notifyDeleted();
		fi.Delete();
		is_deleted_on_close_flag = true;
	}

	private void notifyDeleted()
	{
		if (deleted != null)
		{
			deleted(this, new EventArgs());
		}
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString45(), Path, Size, lastAccessTime);
	}
}
