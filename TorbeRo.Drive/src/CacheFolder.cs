/*
 * Maps drive paths to cached entries whose chunk files share one subdirectory of the storage
 * folder, and forwards entry change notifications to the store as uploads. Writes and resizes
 * create entries on demand without a chunk. OpenFile creates a new entry with an empty pending
 * chunk and fails if the path is already cached. ApplyOptions must supply the store before any
 * entry downloads or closes with pending content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Text;

internal class CacheFolder : ICacheClient
{
	private string storageDir_;

	private StoreBase store;

	private Dictionary<string, CacheEntry> cache;

	private object syncObj = new object();

	internal IFeatureSwitches Options { get; private set; }

	public StoreBase Listener
	{
		get
		{
			return store;
		}
	}

	public CacheFolder(string storagedDir, bool caseSensitive = false)
	{
		if (storagedDir == null)
		{
			throw new ArgumentNullException(StringTable.GetString46());
		}
		storageDir_ = storagedDir;
		// A null comparer gives the default case-sensitive comparison; otherwise "A.txt" and
		// "a.txt" share one entry.
		cache = new Dictionary<string, CacheEntry>(caseSensitive ? null : StringComparer.OrdinalIgnoreCase);
		FileFlags flags = new FileFlags();
		flags.SetEnabled(true);
		flags.SetPinned(false);
		flags.SetValid(false);
		Options = flags;
		createCacheDir();
	}

	public void ApplyOptions(StoreBase store)
	{
		if (store == null)
		{
			throw new ArgumentNullException(StringTable.GetString6());
		}
		this.store = store;
	}

	private string virtualStorageDir()
	{
		return Path.Combine(storageDir_, StringTable.GetString47());
	}

	private void createCacheDir()
	{
		Directory.CreateDirectory(virtualStorageDir());
	}

	private CacheEntry getOrCreateFile(string path)
	{
		CacheEntry virtualFile;
		lock (syncObj)
		{
			// Lookup and creation share one lock, so two writers to a new path get the same entry.
			virtualFile = findFile(path) ?? getOrCreateVirtualFile(path);
		}
		return virtualFile;
	}

	private CacheEntry findFile(string path)
	{
		CacheEntry result = null;
		cache.TryGetValue(path, out result);
		return result;
	}

	/// <summary>
	/// The caller holds syncObj. Entries created here have no chunk until their first change
	/// downloads the content.
	/// </summary>
	private CacheEntry getOrCreateVirtualFile(string path)
	{
		if (cache.ContainsKey(path))
		{
			throw new Exception(StringTable.GetString48());
		}
		CacheEntry virtualFile = new CacheEntry(virtualStorageDir(), path, this, false);
		cache[path] = virtualFile;
		virtualFile.AddChanged(OnFileChanged);
		return virtualFile;
	}

	/// <summary>
	/// Only drops the map entry; the chunk files stay on disk until ResetCache.
	/// </summary>
	private void remove(string path)
	{
		lock (syncObj)
		{
			CacheEntry value;
			if (cache.TryGetValue(path, out value))
			{
				cache.Remove(path);
				if (Options.IsCompressed())
				{
					Logger.Write(StringTable.GetString49(), value);
				}
			}
		}
	}

	public void WriteFile(string path, byte[] buf, int len, long offset)
	{
		CacheEntry file = getOrCreateFile(path);
		file.WriteChunk2(buf, len, offset);
	}

	public void SetFileSize(string path, long length)
	{
		CacheEntry file = getOrCreateFile(path);
		file.SetLength(length);
	}

	public ICacheWriter OpenFile(string path, uint fileAttributes)
	{
		CacheEntry virtualFile;
		lock (syncObj)
		{
			// The check and the insert share the lock, so two concurrent opens of the same new
			// path cannot both succeed.
			if (!cache.TryGetValue(path, out virtualFile))
			{
				virtualFile = new CacheEntry(virtualStorageDir(), path, this, true);
				virtualFile.AddChanged(OnFileChanged);
				cache[path] = virtualFile;
			}
			else
			{
				Logger.Warning(StringTable.GetString50(), path);
				throw ErrorFactory.ItemAlreadyExists();
			}
		}
		return virtualFile;
	}

	private void OnFileChanged(object sender, ItemResultArgs args)
	{
		// Exceptions are logged and swallowed, so a failed submit does not surface from
		// CacheEntry.Close.
		try
		{
			string name = ((CacheEntry)sender).Name;
			store.SubmitUpload(name, args.GetItem());
		}
		catch (Exception ex)
		{
			Logger.Error(StringTable.GetString51(), sender, ex);
		}
	}

	public IFileWriter OpenWriter(string path)
	{
		CacheEntry virtualFile = getOrCreateFile(path);
		return virtualFile;
	}

	public IChunkWriter CreateChunkWriter(string path)
	{
		return TryGetFile(path);
	}

	public void DeleteFile(string path)
	{
		remove(path);
	}

	public void RenameFile(string prevName, string nextName)
	{
		lock (syncObj)
		{
			CacheEntry value;
			// An unknown prevName does nothing.
			if (cache.TryGetValue(prevName, out value))
			{
				cache.Remove(prevName);
				value.Rename(nextName);
				// An entry already cached under nextName is replaced by the renamed one.
				cache[nextName] = value;
			}
		}
	}

	/// <summary>
	/// Read-only is cleared first because FileInfo.Delete fails on read-only files. A file that
	/// still fails is logged and skipped, and the entry map is left unchanged.
	/// </summary>
	public void ResetCache()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(virtualStorageDir());
		if (directoryInfo.Exists)
		{
			foreach (FileInfo file in directoryInfo.GetFiles())
			{
				try
				{
					if (file.IsReadOnly)
					{
						file.Attributes &= ~FileAttributes.ReadOnly;
					}
					file.Delete();
				}
				catch (Exception ex)
				{
					Logger.Warning(StringTable.GetString52(), file.FullName, ex.Message);
				}
			}
		}
	}

	public SourceReader TryGetFile(string path)
	{
		SourceReader result;
		lock (syncObj)
		{
			CacheEntry virtualFile = findFile(path);
			// Null for an unknown path or for an entry that is not ready, for example one whose
			// only chunk was deleted.
			result = (virtualFile == null || !virtualFile.IsReady) ? null : new SourceReader(virtualFile);
		}
		return result;
	}
}
