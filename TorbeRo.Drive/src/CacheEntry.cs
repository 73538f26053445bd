/*
 * Keeps one cached file as a sequence of chunk versions in myStreams, keyed from 0 up to
 * maxLiveStreamId, and only the newest chunk takes writes. After Close hides the newest chunk, the
 * next write, resize, flush or write-time change adds a fresh chunk and fills it by copying the
 * previous one, or by downloading when that one was deleted. Pending chunks go to changed
 * subscribers on Close, and CacheFolder turns these into uploads. fileInformationValue is taken
 * from chunk metadata until needsToRewind marks a local change. syncObj guards this state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using App.Text;

internal class CacheEntry : ICacheWriter, IFileWriter, IEntry
{
	/// <summary>
	/// Any set bit of this mask makes SetTimestamps reject the attributes.
	/// </summary>
	private const uint UNSUPPORTED_FILE_ATTRIBUTES = 52288u;

	private string fileIdValue;

	private ItemMetadata fileInformationValue;

	private event EventHandler<ItemResultArgs> changed;

	private CacheFolder parentVFS;

	/// <summary>
	/// Once true, fileInformationValue is the local authority: chunk metadata no longer replaces
	/// it, and GetInfo stops throwing.
	/// </summary>
	private bool needsToRewind;

	private DateTime creationTime;

	/// <summary>
	/// Key of the newest chunk in myStreams, or -1 when there is none. Chunk indexes equal their
	/// keys because this field and lastStreamNumber both start at -1, advance once per new chunk
	/// and reset together.
	/// </summary>
	private int maxLiveStreamId = -1;

	private Dictionary<int, CacheChunk> myStreams = new Dictionary<int, CacheChunk>();

	private object syncObj = new object();

	private int lastStreamNumber = -1;

	public string Name { get; private set; }

	public string Folder { get; private set; }

	public bool IsReady { get; private set; }

	public void AddChanged(EventHandler<ItemResultArgs> value)
	{
		changed += value;
	}

	public void RemoveChanged(EventHandler<ItemResultArgs> value)
	{
		changed -= value;
	}

	/// <summary>
	/// With createFileStream, the entry starts with an empty pending chunk that Close will hand on.
	/// CreateStreamWithAttributes runs while needsToRewind is still false, so the metadata becomes
	/// a clone of the new chunk's metadata and replaces the values set just before.
	/// </summary>
	public CacheEntry(string storageDir, string virtualPath, CacheFolder owner, bool createFileStream)
	{
		if (virtualPath == null)
		{
			throw new ArgumentNullException(StringTable.GetString7());
		}
		if (owner == null)
		{
			throw new ArgumentNullException(StringTable.GetString40());
		}
		Folder = storageDir;
		Name = virtualPath;
		parentVFS = owner;
		fileIdValue = Guid.NewGuid().ToString();
		fileInformationValue = new ItemMetadata();
		fileInformationValue.Attributes = FileAttributes.Normal;
		creationTime = DateTime.UtcNow;
		if (createFileStream)
		{
			fileInformationValue.SetCreationTime(DateTime.UtcNow);
			CacheChunk driveStream = CreateStreamWithAttributes();
			driveStream.SetPending(true);
			needsToRewind = true;
			IsReady = true;
		}
	}

	/// <summary>
	/// Sums every chunk still in the map, older versions included.
	/// </summary>
	public long Size
	{
		get
		{
			long num = 0L;
			lock (syncObj)
			{
				foreach (CacheChunk value in myStreams.Values)
				{
					num += value.Size;
				}
			}
			return num;
		}
	}

	public void WriteChunk2(byte[] buf, int len, long offset)
	{
		if (parentVFS.Options.IsEncrypted())
		{
			Logger.Write(StringTable.GetString53(), Name, offset, len);
		}
		lock (syncObj)
		{
			// The chunk is fetched, with any download or copy done first, before needsToRewind is
			// set, so downloaded metadata is captured before local changes take over.
			CacheChunk currentOrEmptyNewStream = GetCurrentOrEmptyNewStream(false);
			currentOrEmptyNewStream.Write(buf, len, offset);
			fileInformationValue.SetLastWriteTime(DateTime.UtcNow);
			needsToRewind = true;
			IsReady = true;
		}
	}

	/// <summary>
	/// Adds the chunk as the new maxLiveStreamId, so it must run before CopyFromPreviousStream or
	/// DownloadToCurrentStream. Those read the new chunk at that key and the old one at
	/// maxLiveStreamId - 1. A missing storage folder is recreated.
	/// </summary>
	private CacheChunk CreateStreamWithAttributes()
	{
		int streamNumber = GetStreamNumber();
		if (parentVFS.Options.IsOnline())
		{
			Logger.Write(StringTable.GetString54(), streamNumber, Name);
		}
		if (!Directory.Exists(Folder))
		{
			Directory.CreateDirectory(Folder);
		}
		CacheChunk driveStream = CacheChunk.Open(streamNumber, createFilePath(streamNumber));
		driveStream.AddDeleted(OnStreamDeleted);
		maxLiveStreamId++;
		myStreams[maxLiveStreamId] = driveStream;
		if (parentVFS.Options.IsOnline())
		{
			Logger.Write(StringTable.GetString55(), streamNumber, driveStream);
		}
		if (!needsToRewind)
		{
			fileInformationValue = (ItemMetadata)driveStream.Metadata.Clone();
		}
		return driveStream;
	}

	private void OnStreamDeleted(object sender, EventArgs e)
	{
		lock (syncObj)
		{
			CacheChunk driveStream = (CacheChunk)sender;
			// The newest chunk stays in the map while older chunks remain, so the next change sees
			// it as deleted and downloads the content again; until then reads go to the storage and
			// a close uploads nothing.
			if (driveStream.Index == maxLiveStreamId && myStreams.Count > 1)
			{
				IsReady = false;
				driveStream.SetPending(false);
				return;
			}
			myStreams.Remove(driveStream.Index);
			if (myStreams.Count == 0)
			{
				IsReady = false;
				lastStreamNumber = -1;
				maxLiveStreamId = -1;
			}
		}
	}

	/// <summary>
	/// The counter starts at -1, so the first chunk gets number 0.
	/// </summary>
	private int GetStreamNumber()
	{
		return Interlocked.Increment(ref lastStreamNumber);
	}

	private string createFilePath(int streamNumber)
	{
		return Path.Combine(Folder, string.Concat(fileIdValue, StringTable.GetString56(), streamNumber, StringTable.GetString57()));
	}

	public void Rename(string name)
	{
		lock (syncObj)
		{
			Name = name;
		}
	}

	public void WriteChunk(byte[] buf, int len, long offset)
	{
		WriteChunk2(buf, len, offset);
	}

	public void SetLength(long length)
	{
		lock (syncObj)
		{
			if (parentVFS.Options.IsEncrypted())
			{
				Logger.Write(StringTable.GetString58(), length, Name);
			}
			// A zero length needs no old content, so a replacement chunk is left empty and is
			// marked pending directly. For example, SetLength(0) after Close creates chunk n+1
			// with no copy or download.
			bool skipContent = length == 0L;
			CacheChunk driveStream = GetCurrentOrEmptyNewStream(skipContent);
			driveStream.Size = length;
			needsToRewind = true;
			fileInformationValue.Length = length;
			if (length == 0L)
			{
				driveStream.SetPending(true);
			}
			IsReady = true;
		}
	}

	/// <summary>
	/// The chunk's Flush does nothing, but fetching the current chunk still adds and fills a new
	/// one when the newest chunk is hidden.
	/// </summary>
	public void Flush()
	{
		lock (syncObj)
		{
			if (maxLiveStreamId >= 0)
			{
				CacheChunk driveStream = GetCurrentOrEmptyNewStream(false);
				driveStream.Flush();
			}
		}
	}

	public void SetTimestamps(uint fileAttribute, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime)
	{
		lock (syncObj)
		{
			// Zero leaves the attributes unchanged. Bit 0x10 or any bit in the mask throws before
			// any field is changed.
			if (fileAttribute != 0)
			{
				if ((fileAttribute & 0x10u) != 0)
				{
					throw new ArgumentException(StringTable.GetString59());
				}
				if ((fileAttribute & UNSUPPORTED_FILE_ATTRIBUTES) != 0)
				{
					throw new ArgumentException(string.Format(StringTable.GetString60(), fileAttribute));
				}
				fileInformationValue.Attributes = (FileAttributes)fileAttribute;
				needsToRewind = true;
			}
			// DateTime.MinValue in any of the three times means "leave this time unchanged".
			if (creationTime != DateTime.MinValue)
			{
				fileInformationValue.SetCreationTime(creationTime.ToUniversalTime());
				needsToRewind = true;
			}
			if (lastWriteTime != DateTime.MinValue)
			{
				// The chunk's own write time is set too. Going through GetCurrentOrEmptyNewStream
				// replaces a hidden chunk first, because SetLastWriteTime throws on a hidden
				// chunk.
				if (maxLiveStreamId >= 0)
				{
					CacheChunk driveStream = GetCurrentOrEmptyNewStream(false);
					driveStream.SetLastWriteTime(lastWriteTime);
				}
				fileInformationValue.SetLastWriteTime(lastWriteTime.ToUniversalTime());
				needsToRewind = true;
			}
			if (lastAccessTime != DateTime.MinValue)
			{
				fileInformationValue.SetLastAccessTime(lastAccessTime.ToUniversalTime());
				needsToRewind = true;
			}
		}
	}

	/// <summary>
	/// Returns the newest chunk while it is still writable. Otherwise it adds a new chunk and,
	/// unless skipContent is set, fills it from the previous chunk, or downloads when that chunk
	/// was deleted. For example, with chunks 0 and 1 and chunk 1 hidden, a write adds chunk 2 and
	/// copies chunk 1 into it. With no chunk at all, the content is downloaded unless skipped.
	/// </summary>
	private CacheChunk GetCurrentOrEmptyNewStream(bool skipContent = false)
	{
		CacheChunk result;
		if (maxLiveStreamId >= 0)
		{
			CacheChunk current = myStreams[maxLiveStreamId];
			if (current.IsHidden)
			{
				result = CreateStreamWithAttributes();
				if (!skipContent)
				{
					if (current.IsDeleted)
					{
						DownloadToCurrentStream();
					}
					else
					{
						CopyFromPreviousStream();
					}
				}
			}
			else
			{
				result = current;
			}
		}
		else
		{
			result = CreateStreamWithAttributes();
			if (!skipContent)
			{
				DownloadToCurrentStream();
			}
		}
		return result;
	}

	public void Close()
	{
		CacheChunk pendingStream = null;
		lock (syncObj)
		{
			if (parentVFS.Options.IsEncrypted())
			{
				Logger.Write(StringTable.GetString61(), Name, maxLiveStreamId);
			}
			// Only the newest chunk is hidden, and a notification goes out only when that chunk is
			// pending.
			if (maxLiveStreamId != -1)
			{
				CacheChunk driveStream = myStreams[maxLiveStreamId];
				driveStream.IsHidden = true;
				if (driveStream.IsPending)
				{
					pendingStream = driveStream;
				}
			}
		}
		// The event is raised after the lock is released, so subscribers run without syncObj held.
		if (pendingStream != null)
		{
			notifyChanged(pendingStream);
		}
	}

	private void CopyFromPreviousStream()
	{
		if (parentVFS.Options.IsEncrypted())
		{
			Logger.Write(StringTable.GetString62(), maxLiveStreamId, Name);
		}
		CacheChunk target = myStreams[maxLiveStreamId];
		CacheChunk source = myStreams[maxLiveStreamId - 1];
		using (Stream readStream = source.OpenReadStream())
		{
			using (Stream writeStream = target.OpenStream())
			{
				CollectionHelper.CopyStream(readStream, writeStream, null);
			}
		}
		// The entry's attributes and times are applied to the new copy, and it is marked pending
		// for the next Close.
		target.SetAttributes((uint)fileInformationValue.Attributes);
		target.SetCreationTime(fileInformationValue.GetCreationTime());
		target.SetLastWriteTime(fileInformationValue.GetLastWriteTime());
		target.SetLastAccessTime(fileInformationValue.GetLastAccessTime());
		target.SetPending(true);
	}

	private void DownloadToCurrentStream()
	{
		CacheChunk driveStream = myStreams[maxLiveStreamId];
		if (parentVFS.Options.IsEncrypted())
		{
			Logger.Write(StringTable.GetString63(), Name);
		}
		// Five hours is 18,000,000 ms, which fits in an int.
		int timeout = (int)TimeSpan.FromHours(5.0).TotalMilliseconds;
		IUploader uploader = parentVFS.Listener.GetQuery();
		IDriveItem item = uploader.StartUpload(Name, driveStream);
		// A false result throws, and the empty new chunk stays in the map as the newest.
		if (!RequestScheduler.GetInstance().Execute(item, timeout, (IDriveContext)null))
		{
			throw ErrorFactory.RequestFailed();
		}
		if (!needsToRewind)
		{
			fileInformationValue = (ItemMetadata)driveStream.Metadata.Clone();
		}
		driveStream.SetPending(true);
	}

	public ItemMetadata GetInfo()
	{
		ItemMetadata result = new ItemMetadata();
		lock (syncObj)
		{
			// Throws until a local change or the createFileStream constructor has set
			// needsToRewind.
			if (!needsToRewind)
			{
				throw new InvalidOperationException(string.Format(StringTable.GetString64(), Name));
			}
			result = (ItemMetadata)fileInformationValue.Clone();
			return result;
		}
	}

	/// <summary>
	/// The last part of the drive path; the path's separator is the backslash on every platform.
	/// </summary>
	public string GetDisplayName()
	{
		return Name.Substring(Name.LastIndexOf('\\') + 1);
	}

	public int Read(byte[] buf, int len, long offset)
	{
		lock (syncObj)
		{
			// -1 means the entry has no chunk; otherwise the newest chunk is read even if it is
			// hidden.
			if (maxLiveStreamId == -1)
			{
				return -1;
			}
			return myStreams[maxLiveStreamId].Read(buf, len, offset);
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(StringTable.GetString65(), Name);
		stringBuilder.AppendFormat(StringTable.GetString66(), maxLiveStreamId);
		return stringBuilder.ToString();
	}

	public TimeSpan MaxAge
	{
		get
		{
			return DateTime.UtcNow - creationTime;
		}
	}

	/// <summary>
	/// Idle time of the newest chunk, or the entry's age when it has none.
	/// </summary>
	public TimeSpan MinAge
	{
		get
		{
			lock (syncObj)
			{
				if (maxLiveStreamId == -1)
				{
					return MaxAge;
				}
				return myStreams[maxLiveStreamId].Idle;
			}
		}
	}

	private void notifyChanged(CacheChunk stream)
	{
		if (changed != null)
		{
			changed(this, new ItemResultArgs(stream));
		}
	}
}
