/*
 * Abstract cloud file node that reads its size, modification time, encryption and compression
 * state from per-file metadata headers, and uploads or copies its content. The header-based
 * queries need a subclass to supply both Headers and GetHeaderMap; the base versions return null,
 * and CheckChunksInfo then makes those queries throw. A copy runs TransferWith, which decides
 * whether to write, then OpenWith, which streams this file into the destination's upload along
 * with a CommandObserver filled by ApplySourceHeaders. Uploads use UploadStream for a single body,
 * optionally buffered through a temporary encrypted stream, or UploadChunks for chunked transfer
 * with a size-dependent chunk length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.Options;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue.SaveObjects;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;
using TorbeRo.Client.Properties;
using TorbeRo.Client.SmartHeaders;
using Resources2;

/// <summary>
/// Содержит объектноориентированную обертку над файлом
/// Предоставляет доступ к основным свойствам файла, как к файлу на файловой системе, и потоковый интерфейс
/// чтения/записи
/// </summary>
public abstract class IOFile : CloudNode
{
	/// <summary>
	/// Fallback size in bytes, returned by GetBaseSize when no size header applies; set by the
	/// constructor and SetBaseSize.
	/// </summary>
	protected long knownSize;

	/// <summary>
	/// Subscribers of the Completed notification, changed only through AddCompleted and
	/// RemoveCompleted and invoked by Remove2.
	/// </summary>
	private EventHandler _completed;

	/// <summary>
	/// Subscribers of the Progress notification, changed only through AddProgress and
	/// RemoveProgress and invoked by RaiseProgress.
	/// </summary>
	private EventHandler<MessageEventArgs> _progress;

	protected string FileName;

	/// <summary>
	/// Opens the file for reading
	/// </summary>
	public abstract Stream OpenStream(CancelToken callerInfo);

	public void AddCompleted(EventHandler d)
	{
		// Lock-free subscribe: build the combined delegate from a snapshot and publish it only if
		// the field still holds that snapshot, otherwise retry with the value another thread
		// wrote, so concurrent adds are not lost.
		EventHandler eventHandler = _completed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, d);
			eventHandler = Interlocked.CompareExchange(ref _completed, value, eventHandler2);
		} while (eventHandler != eventHandler2);
	}

	public void RemoveCompleted(EventHandler d)
	{
		// Same compare-and-swap retry as AddCompleted; removing a handler that was never added
		// leaves the list unchanged.
		EventHandler eventHandler = _completed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, d);
			eventHandler = Interlocked.CompareExchange(ref _completed, value, eventHandler2);
		} while (eventHandler != eventHandler2);
	}

	public void AddProgress(EventHandler<MessageEventArgs> d)
	{
		// Same compare-and-swap retry loop as AddCompleted, applied to the progress handler list.
		EventHandler<MessageEventArgs> eventHandler = _progress;
		EventHandler<MessageEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<MessageEventArgs> value = (EventHandler<MessageEventArgs>)Delegate.Combine(eventHandler2, d);
			eventHandler = Interlocked.CompareExchange(ref _progress, value, eventHandler2);
		} while (eventHandler != eventHandler2);
	}

	public void RemoveProgress(EventHandler<MessageEventArgs> d)
	{
		// Compare-and-swap retry loop that removes one occurrence of the handler from the progress
		// list.
		EventHandler<MessageEventArgs> eventHandler = _progress;
		EventHandler<MessageEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<MessageEventArgs> value = (EventHandler<MessageEventArgs>)Delegate.Remove(eventHandler2, d);
			eventHandler = Interlocked.CompareExchange(ref _progress, value, eventHandler2);
		} while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Raise Progress event
	/// </summary>
	protected void RaiseProgress(MessageEventArgs e)
	{
		if (_progress != null)
		{
			_progress(this, e);
		}
	}

	/// <summary>
	/// Raise Completed event
	/// </summary>
	protected void Remove2()
	{
		// Does nothing when there are no subscribers; otherwise invokes the completed handlers
		// with this file as sender and empty arguments.
		if (_completed != null)
		{
			_completed(this, EventArgs.Empty);
		}
	}

	public virtual Stream WrapStream(Stream input)
	{
		return input;
	}

	/// <summary>
	/// Throws exception if file isn't encrypted
	/// </summary>
	protected internal void EnsureEncrypted()
	{
		if (!IsEncrypted())
		{
			throw new Exception(StringTable.GetString390());
		}
	}

	/// <summary>
	/// This file is encrypted and compressed
	/// </summary>
	public virtual bool IsCompressed()
	{
		// Throws NotSupportedException when the subclass has no header map.
		CheckChunksInfo();

		if (IsEncrypted())
		{
			// A chunk manifest may be stored under the map's ETag key or, for maps that define
			// one, its LastModified key; either manifest with compression info counts.
			if (this.Headers.ContainsKey(GetHeaderMap().ETag()))
			{
				ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().ETag()].Value);
				if (data.CompressionInfo != null) return true;
			}

			if (GetHeaderMap().LastModified() != null &&
				this.Headers.ContainsKey(GetHeaderMap().LastModified()))
			{
				ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().LastModified()].Value);
				if (data.CompressionInfo != null) return true;
			}
		}

		// Without a compressing manifest, the file still counts as compressed when the format
		// header holds the expected marker value.
		if (this.Headers.ContainsKey(HeaderKeys.FormatHeader) &&
			this.Headers[HeaderKeys.FormatHeader].Value.Equals(
				StringTable.GetString3()))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Is this file encrypted.
	/// </summary>
	public virtual bool IsEncrypted()
	{
		// Each call parses the manifest again from the header value; nothing is cached.
		CheckChunksInfo();

		// Encrypted means a parsed manifest under the ETag key or the LastModified key carries
		// encryption info; an ETag manifest without it still lets the LastModified one decide.
		if (this.Headers.ContainsKey(GetHeaderMap().ETag()))
		{
			ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().ETag()].Value);
			if (data.EncryptionInfo != null) return true;
		}

		if (GetHeaderMap().LastModified() != null &&
			this.Headers.ContainsKey(GetHeaderMap().LastModified()))
		{
			ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().LastModified()].Value);
			if (data.EncryptionInfo != null) return true;
		}

		return false;
	}

	public virtual bool SupportsPartialRead()
	{
		return false;
	}

	/// <summary>
	/// Gets Original file Size
	/// </summary>
	public virtual long GetSize()
	{
		// Size sources in priority order: the manifest's original size for encrypted files, then
		// the numeric value under the map's ContentType key, then the file size header, and
		// finally knownSize.
		CheckChunksInfo();

		if (IsEncrypted())
		{
			// For an encrypted file the ETag manifest wins when present, even though the
			// LastModified manifest may also exist.
			if (this.Headers.ContainsKey(GetHeaderMap().ETag()))
			{
				ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().ETag()].Value);
				return data.Size;
			}

			if (GetHeaderMap().LastModified() != null &&
				this.Headers.ContainsKey(GetHeaderMap().LastModified()))
			{
				ChunkManifest data = ChunkManifest.CreateFromHeaders(this.Headers[GetHeaderMap().LastModified()].Value);
				return data.Size;
			}
		}

		// The header value must be a plain integer; Int64.Parse throws FormatException otherwise.
		if (this.Headers.ContainsKey(GetHeaderMap().ContentType()))
		{
			return Int64.Parse(this.Headers[GetHeaderMap().ContentType()].Value);
		}

		if (this.Headers.ContainsKey(HeaderKeys.FileSizeHeader))
		{
			return Int64.Parse(this.Headers[HeaderKeys.FileSizeHeader].Value);
		}

		return GetBaseSize();
	}

	/// <summary>
	/// Returns -1 in the base class, which UploadChunks reads as no limit; a subclass can return
	/// the chunk count used to test whether the configured chunk size is large enough.
	/// </summary>
	public virtual long ResetAcl()
	{
		return -1;
	}

	public virtual bool IsLink()
	{
		return false;
	}

	/// <summary>
	/// Gets last modified UTC time.
	/// </summary>
	public virtual DateTime GetModifiedTime()
	{
		CheckChunksInfo();

		// A file with no modification header reports DateTime.MinValue.
		DateTime modificationTime = DateTime.MinValue;

		if (this.Headers.ContainsKey(GetHeaderMap().CacheControl()))
		{
			// The stored text is parsed with a fixed format and invariant culture, treated as UTC
			// when it carries no zone, and returned in UTC.
			modificationTime = DateTime.ParseExact(
				this.Headers[GetHeaderMap().CacheControl()].Value,
				StringTable.GetString391(),
				CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal).ToUniversalTime();
		}

		return modificationTime;
	}

	/// <summary>
	/// Gets file size in bytes.
	/// </summary>
	public virtual long GetBaseSize()
	{
		return this.knownSize;
	}

	public void SetBaseSize(long x)
	{
		this.knownSize = x;
	}

	public virtual bool CanResume()
	{
		return false;
	}

	public virtual string GetEtag()
	{
		return null;
	}

	protected IOFile()
	{
	}

	/// <summary>
	/// Builds a file under the given folder with a known size and modification time and marks the
	/// node as a file.
	/// </summary>
	protected IOFile(Settings settings, StorageFolder parentFolder, long fileLength, DateTime dateOfCreation)
	{
		ApplySettings(settings);
		this.parent = parentFolder;
		this.knownSize = fileLength;
		this.modifiedTime = dateOfCreation;
		AssignKind(ObjectType.File);
	}

	/// <summary>
	/// Extension name.
	/// </summary>
	public string Extension()
	{
		// Splits the node's path on every dot and returns the last piece, so "a.tar.gz" gives
		// "gz", "readme" gives an empty string, and "name." also gives an empty string.
		string[] extensionParts = Path.Split('.');
		if (extensionParts.Length == 1)
		{
			return String.Empty;
		}

		return extensionParts[extensionParts.Length - 1];
	}

	public virtual DateTime GetLastWriteTime()
	{
		return ModifiedTime;
	}

	public virtual void Flush()
	{
	}

	public virtual bool SupportsTimestamps()
	{
		return false;
	}

	/// <summary>
	/// Opens the file for reading
	/// </summary>
	public virtual Stream OpenReadStream()
	{
		// Passes no cancel token, so the read stream cannot be cancelled through this call.
		return OpenStream(null);
	}

	/// <summary>
	/// Writes the stream into this file, keeping the given modification time
	/// </summary>
	public virtual void WriteSmartStream(Stream stream, long fileLength, DateTime date, ResumableRangeTracker callback)
	{
		// Only files that implement IUploader can be written; any other subclass gets
		// NotImplementedException.
		IUploader dest = this as IUploader;

		if (dest == null)
		{
			throw new NotImplementedException(StringTable.GetString392());
		}

		CommandObserver updateHeaders = new CommandObserver(dest);
		// The map's CacheControl key carries the modification time, matching what GetModifiedTime
		// parses, so the uploaded file keeps the given date.
		ModifiedDateHeader modificationTime =
			new ModifiedDateHeader(GetHeaderMap().CacheControl(), date);

		updateHeaders.Add(modificationTime, Sources.OriginalFile);

		dest.Upload(stream, fileLength, callback, updateHeaders);
	}

	public override CloudNode OpenWith(StorageFolder dest, string name, ResumableRangeTracker callback)
	{
		// The callback must be a CommandBase; any other implementation fails this cast.
		CommandBase thisCallback = (CommandBase)callback;
		string name2 = name ?? Path;

		IOFile to = dest.GetFile(name2);

		bool updateRequired;

		// Decides from the existing target whether to skip; a true result ends the copy and
		// returns null instead of the destination.
		CloudNode.ShouldSkipExisting(thisCallback, dest, to, callback, out updateRequired);

		if (updateRequired)
		{
			return null;
		}

		// Local cancel tracker handed to the read stream; the cancel handler below forwards
		// cancellation of the outer callback to it.
		RangeTracker emptyHeader = new RangeTracker();

		EventHandler cancelHandler = delegate(object sender, EventArgs e)
		{
			emptyHeader.Cancel();
		};
		// Progress reported by the destination is passed to the command when it implements
		// IEncryptionKey; otherwise progress is dropped.
		EventHandler<MessageEventArgs> copyToProgress = delegate(object sender, MessageEventArgs e)
		{
			IEncryptionKey key = thisCallback as IEncryptionKey;

			if (key != null)
			{
				key.Apply(e);
			}
		};

		if (callback != null)
		{
			callback.AddCancelledHandler(cancelHandler);
		}

		try
		{
			try
			{
				to.AddProgress(copyToProgress);

				using (Stream copyStream = OpenStreamWithProgress(emptyHeader))
				{
					// An uploader target gets the command's observer, or a fresh one when Run
					// returns null, filled with this file's metadata before the upload; other
					// targets fall back to WriteSmartStream with only the last write time.
					if (to is IUploader)
					{
						CommandObserver observer = thisCallback.Run();
						if (observer == null)
						{
							observer = new CommandObserver(to as IUploader);
						}
						ApplySourceHeaders(observer);
						((IUploader)to).Upload(copyStream, copyStream.Length, callback, observer);
					}
					else
					{
						to.WriteSmartStream(copyStream, copyStream.Length, GetLastWriteTime(), callback);
					}
				}
			}
			catch (InvalidKeyException)
			{
				// A wrong key leaves a partial destination, so it is removed first; a failure
				// during removal is only logged so that the original InvalidKeyException still
				// propagates.
				try
				{
					to.RemoveWith(callback);
				}
				catch (Exception ex)
				{
					Logger.Error(StringTable.GetString393(), ex);
				}

				throw;
			}
		}
		finally
		{
			// Handlers are detached in finally so that neither the destination nor the callback
			// keeps referencing this copy after success, skip-free failure or cancellation.
			to.RemoveProgress(copyToProgress);

			if (callback != null)
			{
				callback.RemoveCancelledHandler(cancelHandler);
			}
		}

		return to;
	}

	/// <summary>
	/// Opens this file and returns its stream
	/// </summary>
	public virtual Stream OpenStreamWithProgress(CancelToken callerInfo)
	{
		return OpenStream(callerInfo);
	}

	/// <summary>
	/// Copies provided custom headers to the destination
	/// </summary>
	protected void AddHeaders(CaseInsensitiveDictionary headers, CommandObserver dest)
	{
		// Keys the destination's header map already knows are left to PreserveHeaders; only
		// unknown custom keys are forwarded here.
		IHeaderCollection extension = dest.GetTarget().UploadOptions();
		RuleSetBase res;

		foreach (KeyValuePair<string, string> item in headers)
		{
			if (!extension.Contains(item.Key))
			{
				// The format header gets its own rule type; every other unknown key is passed
				// through as a generic custom header.
				if (item.Key == HeaderKeys.FormatHeader)
				{
					res = new CopyMoveHeaderRules(item.Value);
				}
				else
				{
					res = new CustomHeader(item.Key, item.Value);
				}
				dest.Add(res, Sources.EditHeadersManually);
			}
		}
	}

	/// <summary>
	/// Make needed updates to headers, provided on copy and reuse them the the destination
	/// </summary>
	protected void PreserveHeaders(CaseInsensitiveDictionary headers, CommandObserver dest)
	{
		// Maps each header the destination knows to a typed rule marked PreserveValueOnTarget;
		// known keys not matched below are skipped.
		IHeaderCollection extension = dest.GetTarget().UploadOptions();
		RuleSetBase res;

		foreach (KeyValuePair<string, string> item in headers)
		{
			if (extension.Contains(item.Key))
			{
				res = null;

				if (item.Key == extension.CacheControl())
				{
					res = new ModifiedDateHeader(item.Key, item.Value);
				}
				else if (item.Key == extension.ContentType())
				{
					// Size-type values go through Convert.ToInt64, so a non-numeric value throws
					// FormatException.
					res = new LegacyHeaderRules(item.Key, Convert.ToInt64(item.Value));
				}
				else if (item.Key == extension.ContentEncoding())
				{
					res = new ModernHeaderRules(item.Key, Convert.ToInt64(item.Value));
				}
				else if (item.Key == extension.ETag() || item.Key == extension.LastModified())
				{
					res = new ChunkManifestHeader(extension.ETag(), item.Value);
				}

				if (res != null)
				{
					dest.Add(res, Sources.PreserveValueOnTarget);
				}
			}
		}
	}

	/// <summary>
	/// Delete all supplementary meta data headers. 
	/// </summary>
	protected void RemoveSystemHeaders(CommandObserver dest)
	{
		// Queues removal of every metadata header this class manages: modification time, both size
		// headers, the manifest and the format marker; the values given are placeholders because
		// the action is Remove, and PreventFromEditing keeps them from being changed.
		IHeaderCollection extension = dest.GetTarget().UploadOptions();

		RuleSetBase res = new ModifiedDateHeader(extension.CacheControl(), DateTime.MinValue);
		dest.Add(res, Actions.Remove, Sources.PreventFromEditing);

		res = new LegacyHeaderRules(extension.ContentType(), 0);
		dest.Add(res, Actions.Remove, Sources.PreventFromEditing);

		res = new ModernHeaderRules(extension.ContentEncoding(), 0);
		dest.Add(res, Actions.Remove, Sources.PreventFromEditing);

		res = new ChunkManifestHeader(extension.ETag(), StringTable.GetString259());
		dest.Add(res, Actions.Remove, Sources.PreventFromEditing);

		res = new CopyMoveHeaderRules(StringTable.GetString259());
		dest.Add(res, Actions.Remove, Sources.PreventFromEditing);
	}

	/// <summary>
	/// Passes this file's meta data headers on to the destination
	/// </summary>
	private void ApplySourceHeaders(CommandObserver dest)
	{
		try
		{
			// The modification time from GetLastWriteTime is always added; the other headers are
			// added only when this file has them.
			IHeaderCollection extension = dest.GetTarget().UploadOptions();

			ModifiedDateHeader headerProvider = new ModifiedDateHeader(extension.CacheControl(),
				GetLastWriteTime());

			dest.Add(headerProvider, Sources.OriginalFile);

			if (GetHeaderMap() != null)
			{
				if (Headers.ContainsKey(GetHeaderMap().ContentType()))
				{
					LegacyHeaderRules sizeHeader = new LegacyHeaderRules(extension.ContentType(), GetSize());

					// With DoNotDecompressDecrypt on, size, manifest and format headers are kept
					// on the destination; with it off, each is added with Actions.Remove so it is
					// not carried over.
					if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
						dest.Add(sizeHeader, Sources.OriginalFile);
					else
						dest.Add(sizeHeader, Actions.Remove, Sources.OriginalFile);
				}

				if (Headers.ContainsKey(GetHeaderMap().ContentEncoding()))
				{
					ModernHeaderRules originalFileSizeHeader =
						new ModernHeaderRules(extension.ContentEncoding(),
											  Convert.ToInt64(Headers[
												  GetHeaderMap().ContentEncoding()].
												  Value));

					if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
						dest.Add(originalFileSizeHeader, Sources.OriginalFile);
					else
						dest.Add(originalFileSizeHeader, Actions.Remove, Sources.OriginalFile);
				}

				if (Headers.ContainsKey(GetHeaderMap().ETag()))
				{
					ChunkManifestHeader chunksheader = new ChunkManifestHeader(extension.ETag(),
												   Headers[GetHeaderMap().ETag()].
													   Value);

					if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
						dest.Add(chunksheader, Sources.OriginalFile);
					else
						dest.Add(chunksheader, Actions.Remove, Sources.OriginalFile);
				}

				// A manifest under the source's LastModified key is written to the target's ETag
				// key, the same mapping PreserveHeaders uses.
				if ((GetHeaderMap().LastModified() != null) &&
					Headers.ContainsKey(GetHeaderMap().LastModified()))
				{
					ChunkManifestHeader chunksheaderPrevious = new ChunkManifestHeader(extension.ETag(),
												   Headers[GetHeaderMap().LastModified()].
													   Value);

					if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
						dest.Add(chunksheaderPrevious, Sources.OriginalFile);
					else
						dest.Add(chunksheaderPrevious, Actions.Remove, Sources.OriginalFile);
				}
			}

			if ((Headers != null) &&
				Headers.ContainsKey(HeaderKeys.FormatHeader))
			{
				CopyMoveHeaderRules header = new CopyMoveHeaderRules(Headers[HeaderKeys.FormatHeader].Value);

				if (ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DoNotDecompressDecrypt)
					dest.Add(header, Sources.OriginalFile);
				else
					dest.Add(header, Actions.Remove, Sources.OriginalFile);
			}
		}
		catch (MissingPriorityException)
		{
			// Logs the header map type and every current header to show which header had no
			// priority, then rethrows so the copy still fails.
			if (GetHeaderMap() != null)
			{
				Logger.Error(String.Format(StringTable.GetString394(), GetHeaderMap().GetType().FullName));
			}
			else
			{
				Logger.Error(StringTable.GetString395());
			}

			if (Headers != null)
			{
				Logger.Error(StringTable.GetString396());
				foreach (KeyValuePair<string, HttpFileHeader> item in Headers)
				{
					Logger.Error(String.Format(StringTable.GetString397(), item.Key, item.Value));
				}
			}
			else
			{
				Logger.Error(StringTable.GetString398());
			}

			throw;
		}
	}

	/// <summary>
	/// Copies or moves the file to the destination, asking the user on conflicts
	/// </summary>
	public override void TransferWith(StorageFolder dest, string name, ResumableRangeTracker callback)
	{
		CommandBase thisCallback = (CommandBase)callback;

		// Compression is switched on for the whole transfer and switched back off in finally, even
		// when the copy throws.
		callback.SetUseCompression(true);

		try
		{
			bool shouldCreate;

			IOFile destination = dest.GetFile(name ?? Name);
			CopySettings condition = thisCallback.Status as CopySettings;

			// Decision order: a global force-overwrite always writes, then a missing strategy
			// writes without asking, then an all-yes answer writes; otherwise existence of the
			// target decides whether to ask.
			if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetOverwriteAction() ==
				OverwriteAction.ForceOverwrite
				)
			{
				shouldCreate = true;
			}
			else if (thisCallback.GetStrategy() != null)
			{
				if (thisCallback.GetStrategy().Response() == UserResponse.AllYes)
				{
					shouldCreate = true;
				}
				else
				{
					bool destinationExistsFlag;
					// When the copy settings don't know whether the target exists, the flag is
					// taken from the destination's IsDirectory property.
					if ((condition == null) || (condition.ExistState() == ExistState.Unknown))
					{
						destinationExistsFlag = destination.IsDirectory;
					}
					else
					{
						destinationExistsFlag = (condition.ExistState() == ExistState.Exists);
					}

					if ((destinationExistsFlag == false))
					{
						//file doesn't exist, create it
						shouldCreate = true;
					}
					else
					{
						// An existing target is skipped under a global force-skip or an earlier
						// all-no answer; only otherwise is the user prompted through
						// ResolveOverwrite.
						if (ClientEnvironment.Instance().GetGlobalOptions().CopyMoveOptions.GetOverwriteAction() ==
							OverwriteAction.ForceSkip)
						{
							shouldCreate = false;
						}
						else if (thisCallback.GetStrategy().Response() == UserResponse.AllNo)
						{
							shouldCreate = false;
						}
						else
						{
							CloudNode.ResolveOverwrite((ICloudObject)thisCallback, thisCallback.GetStrategy());

							// A Yes (the default answer) after the prompt is treated as permission to
							// overwrite.
							if ((thisCallback.GetStrategy().Response() == UserResponse.Yes) ||
								(thisCallback.GetStrategy().Response() == UserResponse.AllYes))
							{
								shouldCreate = true;
							}
							else
							{
								shouldCreate = false;
							}
						}
					}
				}
			}
			else
			{
				//do not need to ask
				shouldCreate = true;
			}

			if (shouldCreate == true)
			{
				// OpenWith returns null when it skipped the file; the completion step runs only
				// for a real write and only when the callback is absent or no longer running.
				if (OpenWith(dest, name, callback) != null)
				{
					if ((callback == null) || (callback.IsRunning == false))
					{
						base.Remove2();
					}
				}
			}
		}
		finally
		{
			callback.SetUseCompression(false);
		}
	}

	/// <summary>
	/// Custom headers reading/writing settings.
	/// </summary>
	public virtual HeaderSet Headers
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Предоставляет объект, хранящий знания о заголовках для данного типа файлов и их значения
	/// </summary>
	public virtual IHeaderCollection GetHeaderMap()
	{
		return null;
	}

	/// <summary>
	/// Throw an exception if this file has no header support.
	/// </summary>
	private void CheckChunksInfo()
	{
		// Guard used by every header-based query and upload helper, since the base GetHeaderMap
		// returns null.
		if (GetHeaderMap() == null)
		{
			throw new NotSupportedException(StringTable.GetString399());
		}
	}

	public override IOBaseSaveObject CreateSaveObject()
	{
		// Records the instance name from the node's children settings, the full path and a file
		// flag for saving this node in the command queue.
		IOBaseSaveObject obj = new IOBaseSaveObject();
		obj.Instance = GetChildren().GetSettings().Name;
		obj.AbsolutePath = FullPath;
		obj.IsFile = true;

		return obj;
	}

	[Obsolete]
	protected void ApplyHeaders(ref CaseInsensitiveDictionary additionalMeta, bool trackChanges, String[] parameterArray)
	{
		bool containsKey;
		String stringData;
		foreach (String item in parameterArray)
		{
			// With change tracking, each listed header present in this file is copied into
			// additionalMeta, creating the dictionary on first use, and a missing one is removed;
			// without tracking, all listed keys are removed. With tracking but no Headers, nothing
			// changes.
			if (trackChanges == true)
			{
				if (this.Headers != null)
				{
					containsKey = this.Headers.ContainsKey(item);
					stringData = null;

					if (containsKey == true)
					{
						stringData = this.Headers[item].Value;
					}

					if (stringData != null)
					{
						additionalMeta = additionalMeta ?? new CaseInsensitiveDictionary(false);
						additionalMeta[item] = stringData;
					}
					else
					{
						if (additionalMeta != null)
						{
							additionalMeta.Remove(item);
						}
					}
				}
			}
			else
			{
				if (additionalMeta != null)
				{
					additionalMeta.Remove(item);
				}
			}
		}
	}

	[Obsolete]
	protected virtual void ApplyEncryptionHeaders(ref CaseInsensitiveDictionary additionalMeta, bool trackChanges)
	{
		CheckChunksInfo();
		if (trackChanges == true)
		{
			if (this.Headers != null)
			{
				// The format marker and the size under the ContentType key are copied together
				// only when both exist and the marker matches; otherwise both are removed from
				// additionalMeta.
				if (this.Headers.ContainsKey(HeaderKeys.FormatHeader) &&
					this.Headers[HeaderKeys.FormatHeader].Value == StringTable.GetString3() &&
					this.Headers.ContainsKey(GetHeaderMap().ContentType()))
				{
					additionalMeta = additionalMeta ?? new CaseInsensitiveDictionary(false);
					additionalMeta[HeaderKeys.FormatHeader] = this.Headers[HeaderKeys.FormatHeader].Value;
					additionalMeta[GetHeaderMap().ContentType()] =
						this.Headers[GetHeaderMap().ContentType()].Value;
				}
				else
				{
					if (additionalMeta != null)
					{
						additionalMeta.Remove(HeaderKeys.FormatHeader);
						additionalMeta.Remove(GetHeaderMap().ContentType());
					}
				}
			}
		}
		else
		{
			// Without tracking, the pair is removed only if additionalMeta carries the matching
			// format marker.
			if ((additionalMeta != null) &&
				additionalMeta.ContainsKey(HeaderKeys.FormatHeader) &&
				additionalMeta[HeaderKeys.FormatHeader] == StringTable.GetString3())
			{
				additionalMeta.Remove(HeaderKeys.FormatHeader);
				additionalMeta.Remove(GetHeaderMap().ContentType());
			}
		}
	}

	protected void AddFinalTime(CommandObserver addHeaders, DateTime date)
	{
		CheckChunksInfo();
		// Queued with the FinalPreparation source, the same source the upload helpers use for
		// their final headers.
		ModifiedDateHeader header = new ModifiedDateHeader(GetHeaderMap().CacheControl(), date);

		addHeaders.Add(header, Sources.FinalPreparation);
	}

	/// <summary>
	/// Prepares data and headers for upload.
	///            
	///            Has no chunking, header doesn't support chunks.
	/// </summary>
	protected void UploadStream(IStreamFactory to, Stream source, long size,
		CancelToken cb, EncryptionSettings encryptionSettings, bool setEncryptionHeader, CommandObserver destHeaders)
	{
		if (to == null)
		{
			throw new ArgumentNullException(StringTable.GetString400());
		}

		CheckChunksInfo();

		IUploadContent content = this as IUploadContent;

		if (content == null)
		{
			throw new NotSupportedException(StringTable.GetString401());
		}

		// Without settings, or with encryption switched off, a default EncryptionSettings is used;
		// otherwise the Clone of the passed settings is used.
		EncryptionSettings encryptionInfo = encryptionSettings == null || !encryptionSettings.UseEncryption ? new EncryptionSettings() : encryptionSettings.Clone();

		bool useEncryption = EncryptionSettings.IsEncryptionUsed(encryptionInfo);

		// Streams over 22 bytes that need the encryption header are buffered through a checksum
		// and encryption pipeline into a temporary stream; the branches below cover
		// encryption-only and plain uploads.
		if (setEncryptionHeader && size > 22)
		{
			const double ExpansionEncryptionFactor = 1.0005d;
			// Temporary capacity estimate: 1.0005 times the size, plus 100 bytes under 100000; for
			// example, 50000 bytes gives 50025 + 100 = 50125, and 1000000 gives 1000500.
			long finalSize = Convert.ToInt64(ExpansionEncryptionFactor * size);

			if (size < 100000)
			{
				finalSize += 100;
			}

			Stream temp = TempStreamFactory.Instance().CreateStream(finalSize);
			try
			{
				using (EncryptingStream aedStream = new EncryptingStream(temp, encryptionInfo.Algorithm, encryptionInfo.Key))
				using (ChecksumStream ce = new ChecksumStream(aedStream))
				{
					RangeTracker abortFlag = new RangeTracker();

					if (cb != null)
					{
						// Cancellation of the caller's token flips a local tracker that
						// Base64Helper.Copy checks while copying.
						cb.AddCancelledHandler(delegate(object sender, EventArgs e)
						{
							abortFlag.Cancel();
						});
					}

					// Data flows source, then checksum stream, then encrypting stream, then temp;
					// the checksum is finished before encryption is finalized so the checksum's
					// final output is encrypted too.
					Base64Helper.Copy(source, ce, abortFlag, false);

					ce.Finish();

					aedStream.FinishEncryption();

					if (useEncryption)
					{
						// The manifest records the settings, the IV, the original size and the
						// final encrypted length, which GetSize and IsEncrypted later read back.
						ChunkManifestHeader dataHeaderHeader = new ChunkManifestHeader(GetHeaderMap().ETag(),
							ChunkManifest.CreateHeaderString(setEncryptionHeader,
								encryptionInfo, aedStream.GetIv(), size, temp.Length));

						destHeaders.Add(dataHeaderHeader, Sources.FinalPreparation);
					}
					else
					{
						// Without encryption, the format marker and the original size under the
						// ContentType key describe the buffered content instead of a manifest.
						CopyMoveHeaderRules formatHeader = new CopyMoveHeaderRules(StringTable.GetString3());
						destHeaders.Add(formatHeader, Sources.FinalPreparation);

						LegacyHeaderRules sizeHeader = new LegacyHeaderRules(GetHeaderMap().ContentType(), size);
						destHeaders.Add(sizeHeader, Sources.FinalPreparation);
					}

					CaseInsensitiveDictionary finalHeaders = destHeaders.CompleteHeaderProvider();
					// The provider rewinds temp to position 0 on every call, so the content can be
					// read again from the start.
					to.OpenWrite(content, finalHeaders,
						new StreamProvider<Stream>(delegate() { temp.Position = 0; return temp; }),
						false, temp.Length, cb);

					if (cb is ICloudObject)
					{
						((ICloudObject)cb).SetPosition(temp.Length);
					}
					// Reports 100 percent when the token has stopped running after the write.
					if (cb != null && !cb.IsRunning)
					{
						ProgressEventArgs progress = ProgressEventArgs.Create(100);
						cb.ApplyRange(progress);
					}
				}
			}
			finally
			{
				if (temp != null)
				{
					temp.Dispose();
				}
			}
		}
		else if (useEncryption)
		{
			// Encryption without the header needs no size estimate: the buffer is the plain size
			// plus 256 bytes, and no cancel tracker is passed to the copy.
			Stream temp = TempStreamFactory.Instance().CreateStream(size + 256);
			try
			{
				using (EncryptingStream aedStream = new EncryptingStream(temp, encryptionInfo.Algorithm, encryptionInfo.Key))
				{
					Base64Helper.Copy(source, aedStream, null, false);

					aedStream.FinishEncryption();

					ChunkManifestHeader dataHeaderHeader = new ChunkManifestHeader(GetHeaderMap().ETag(),
						ChunkManifest.CreateHeaderString(setEncryptionHeader,
							encryptionInfo,
							aedStream.GetIv(),
							size,
							temp.Length));

					destHeaders.Add(dataHeaderHeader, Sources.FinalPreparation);

					CaseInsensitiveDictionary finalHeaders = destHeaders.CompleteHeaderProvider();
					to.OpenWrite(content, finalHeaders,
						new StreamProvider<Stream>(delegate() { temp.Position = 0; return temp; }),
						false, temp.Length, cb);
				}
			}
			finally
			{
				if (temp != null)
				{
					temp.Dispose();
				}
			}
		}
		else
		{
			// Plain upload: the source is handed over as it is, without rewinding, and the
			// declared size is the caller's size.
			CaseInsensitiveDictionary finalHeaders = destHeaders.CompleteHeaderProvider();
			to.OpenWrite(content, finalHeaders,
				new StreamProvider<Stream>(delegate() { return source; }),
				false, size, cb);

			if (cb is ICloudObject)
			{
				((ICloudObject)cb).SetPosition(size);
			}
		}
	}

	/// <summary>
	/// Picks a chunk length from the total size; for example, an 8 GiB file (over 5 GiB, at most 50
	/// GiB) gets 10 MiB chunks.
	/// </summary>
	private static long CalculateChunkSize(long iSize)
	{
		long myMinLength;

		// Up to 5 GiB the chunk is 5 MiB; each later step raises the chunk length as the size
		// limit grows, ending at 600 MiB beyond 4 TiB.
		if (iSize <= 5368709120L)
		{
			myMinLength = 5242880;
		}
		// <= 50gb 10mb чанки
		else if (iSize <= 53687091200L)
		{
			myMinLength = 10485760;
		}
		//50gb - 100 gb 50мб чанки
		else if (iSize <= 107374182400L)
		{
			myMinLength = 52428800;
		}

		//100gb - 500 gb 100мб чанки
		else if (iSize <= 536870912000L)
		{
			myMinLength = 104857600;
		}

		//500gb - 1tb 200мб чанки
		else if (iSize <= 1099511627776L)
		{
			myMinLength = 209715200;
		}
		//1tb- 2tb 300мб чанки
		else if (iSize <= 2199023255552L)
		{
			myMinLength = 314572800;
		}
		//2-3tb 400мб
		else if (iSize <= 3298534883328L)
		{
			myMinLength = 419430400;
		}
		// 3-4tb 500мб
		else if (iSize <= 4398046511104L)
		{
			myMinLength = 524288000;
		}
		else
		{
			myMinLength = 629145600;
		}

		return myMinLength;
	}

	/// <summary>
	/// Prepares data and headers for upload in chunks.
	/// </summary>
	/// <param name="dest">destination</param>
	/// <param name="source">Source stream</param>
	protected void UploadChunks(IChunkUpload dest, Stream source, long size,
		CancelToken cb, EncryptionSettings encryptionInfo, bool setEncryptionHeader)
	{
		long myChunkSize = ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSize;

		// Applies only when a subclass returns a chunk limit: if the configured chunk size times
		// the limit is smaller than the bytes to upload, the size-based chunk length is used
		// instead.
		if (ResetAcl() != -1)
		{
			bool checkChunkSize;

			if (setEncryptionHeader == true)
			{
				// The expected upload size matches UploadStream's buffering: 1.0005 times the size
				// with the encryption header, plus 256 for encryption only, or the raw size.
				checkChunkSize = (myChunkSize * ResetAcl()) < (size * 1.0005);
			}
			else
			{
				if (EncryptionSettings.IsEncryptionUsed(encryptionInfo) == false)
				{
					checkChunkSize = (myChunkSize * ResetAcl()) < size;
				}
				else
				{
					checkChunkSize = ((myChunkSize * ResetAcl()) < (size + 256));
				}
			}

			if (checkChunkSize == true)
			{
				// For example, a 60000000000-byte plain file with a limit of 10000 and 5 MiB
				// chunks (52428800000 bytes capacity) switches to 50 MiB chunks, logged as 51200
				// KB.
				myChunkSize = CalculateChunkSize(size);
				Logger.WarnFormat(
					StringTable.GetString402(),
					ResetAcl(),
					Key, myChunkSize / 1024);
			}
		}

		// A zero or negative chunk size from the options is rejected before any data is read.
		if (myChunkSize <= 0)
		{
			throw ClientLibException.Create(Resources.strFormatInvalidChunkSize, myChunkSize);
		}
		using (EncryptedChunkWriter cs = new EncryptedChunkWriter(source, size, myChunkSize, encryptionInfo, setEncryptionHeader))
		{
			bool isThreadPooled = false;
			// The uploader reads chunks from the writer and sends them to dest, with the
			// thread-pool flag set to false.
			ChunkUploader virtualData = new ChunkUploader(cs, isThreadPooled, true, dest);

			// Chunk progress is forwarded to the caller's token when one is given.
			virtualData.Progress += delegate(object sender, ProgressEventArgs e)
			{
				if (cb != null)
				{
					cb.ApplyRange(e);
				}
			};

			virtualData.Start(size, cb);
		}
	}

	/// <summary>
	/// Allow parallel file download?
	/// </summary>
	public virtual bool CanDownloadInParallel()
	{
		// Whether parallel download is allowed comes from the settings of this node's children,
		// not from the file itself.
		return GetChildren().GetSettings().SupportsParallelDownload;
	}
}
