/*
 * Runs a CBFS virtual drive and passes each kernel request to an abstract storage back end,
 * logging every step. The constructor registers private callbacks on one CallbackFileSystem
 * instance. Each callback decides whether to log, turns the CBFS handle or enumeration context
 * into the object a derived class gave earlier, calls the matching abstract member, and writes
 * results back through ref parameters. Mount must run before any callback fires, and Unmount or
 * Dispose tears the drive down. ECBFSError exceptions are logged and rethrown unchanged. Other
 * exceptions are logged and rethrown after ExceptionConverter.Convert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using App.Strings;
using CallbackFS;

/// <remarks>The main class implementing a helper file system for the CBFS library. Does all callback logging and
/// initializes some properties for storage.
/// Can be easily derived and used to create a new driver. </remarks>
public abstract class CallbackFileSystemHost : IFileNotificationSink, IDisposable
{
	/// <summary>
	/// Cast to NotifyFilters and passed as the storage characteristics when the short constructor
	/// gets fastFileListCreation true; otherwise 0 is passed.
	/// </summary>
	private const int FastFileListCreation = 2;
	/// <summary>
	/// Returned by the default MountTimeout and handed to MountMedia in Mount; a derived class
	/// changes it by overriding MountTimeout, not this constant.
	/// </summary>
	private const int DefaultMountTimeout = 360000;
	/// <summary>
	/// Passed to AddMountingPoint together with the composed mount-point name that Mount builds.
	/// </summary>
	private const uint NetworkMountingPointFlags = 0x00040001;
	/// <summary>
	/// LogDebug compares the originator process id with this value; on a match it uses a fixed
	/// label and does not look up the process name.
	/// </summary>
	private const uint SystemProcessId = 4;

	/// <summary>
	/// Called when the instance state is changed
	/// </summary>
	public event EventHandler<EntryChangedArgs> CurrentEntryChanged;

	/// <summary>
	/// Counts failures of the two error loggers and is never reset, so each host writes at most two
	/// event-log warnings however often logging fails.
	/// </summary>
	private int _logErrorCounter;
	/// <summary>
	/// Created once in InitializeCbfs, which also hooks every callback to it; Dispose2 disposes it.
	/// </summary>
	private CallbackFS.CallbackFileSystem _cbfs;
	/// <summary>
	/// Set only by ApplySettings, which replaces null with defaults, so the callbacks can read
	/// Options without a null check.
	/// </summary>
	private ILoggingOptions _options;
	/// <summary>
	/// Stays null until a non-empty file filter is applied; RegExMatch treats null or empty as
	/// "match every name".
	/// </summary>
	private List<Regex> _regExListIn;
	/// <summary>
	/// Bit set of CallbackFilterFlags built by SetFilter; ActiveFilter tests callbacks against it.
	/// </summary>
	private CallbackFilterFlags _cbfsFilter = 0;
	/// <summary>
	/// Backing field for CurrentEntry; only the property setter should write it, so that the change
	/// event fires.
	/// </summary>
	private ProcessingStage _state;

	/// <summary>
	/// Maps callback-filter names, compared without regard to case, to flag sets. Some names map to
	/// single flags, some share a set, and some map to unions that cover groups of callbacks. The
	/// keys must be distinct, because the collection initializer calls Add, which throws on a
	/// duplicate key and makes the type's static initialization fail.
	/// </summary>
	private static readonly Dictionary<string, CallbackFilterFlags> _flagsByNameCaseInsensitive
		= new Dictionary<string, CallbackFilterFlags>(StringComparer.OrdinalIgnoreCase)
	{
		{ StringTable.GetString128(), CallbackFilterFlags.None },
		{ StringTable.GetString9(), CallbackFilterFlags.CanDeleteFile },
		{ StringTable.GetString12(), CallbackFilterFlags.EnumerateDirectory },
		{ StringTable.GetString20(), CallbackFilterFlags.CloseFile },
		{ StringTable.GetString23(), CallbackFilterFlags.VolumeMount },
		{ StringTable.GetString24(), CallbackFilterFlags.OpenFile },
		{ StringTable.GetString33(), CallbackFilterFlags.GetFileInfo },
		{ StringTable.GetString37(), CallbackFilterFlags.ReadDirectoryEntry },
		{ StringTable.GetString41(), CallbackFilterFlags.EnumerateNamedStreams },
		{ StringTable.GetString46(), CallbackFilterFlags.GetFileContext },
		{ StringTable.GetString50(), CallbackFilterFlags.GetFileInformation },
		{ StringTable.GetString129(), CallbackFilterFlags.GetFileName },
		{ StringTable.GetString58(), CallbackFilterFlags.GetFileSecurity },
		{ StringTable.GetString61(), CallbackFilterFlags.GetVolumeId },
		{ StringTable.GetString64(), CallbackFilterFlags.GetVolumeLabel },
		{ StringTable.GetString67(), CallbackFilterFlags.GetVolumeSize },
		{ StringTable.GetString70(), CallbackFilterFlags.IsDirectoryEmpty },
		{ StringTable.GetString73(), CallbackFilterFlags.VolumeOpen },
		{ StringTable.GetString76(), CallbackFilterFlags.CreateFile },
		{ StringTable.GetString79(), CallbackFilterFlags.FlushVolume },
		{ StringTable.GetString85(), CallbackFilterFlags.ReadFile },
		{ StringTable.GetString130(), CallbackFilterFlags.SetFileTarget },
		{ StringTable.GetString93(), CallbackFilterFlags.SetFileSize },
		{ StringTable.GetString131(), CallbackFilterFlags.SetEndOfFile },
		{ StringTable.GetString103(), CallbackFilterFlags.SetFileTimes },
		{ StringTable.GetString106(), CallbackFilterFlags.SetFileSecurity },
		{ StringTable.GetString109(), CallbackFilterFlags.DeleteFile },
		{ StringTable.GetString112(), CallbackFilterFlags.StorageEjected },
		{ StringTable.GetString115(), CallbackFilterFlags.Unmount },
		{ StringTable.GetString119(), CallbackFilterFlags.WriteFile },
		{ StringTable.GetString132(), CallbackFilterFlags.All },
		{ StringTable.GetString133(), CallbackFilterFlags.All },
		{ StringTable.GetString118(), CallbackFilterFlags.WriteFile },
		{ StringTable.GetString84(), CallbackFilterFlags.ReadFile },
		{ StringTable.GetString134(), CallbackFilterFlags.SetFileSize | CallbackFilterFlags.SetEndOfFile | CallbackFilterFlags.SetFileTimes
				| CallbackFilterFlags.SetFileSecurity | CallbackFilterFlags.DeleteFile },
		{ StringTable.GetString135(), CallbackFilterFlags.GetFileInformation | CallbackFilterFlags.GetFileName | CallbackFilterFlags.GetFileSecurity
				| CallbackFilterFlags.GetVolumeId | CallbackFilterFlags.GetVolumeLabel | CallbackFilterFlags.GetVolumeSize | CallbackFilterFlags.IsDirectoryEmpty },
		{ StringTable.GetString136(), CallbackFilterFlags.EnumerateDirectory | CallbackFilterFlags.ReadDirectoryEntry | CallbackFilterFlags.EnumerateNamedStreams },
		{ StringTable.GetString137(), CallbackFilterFlags.EnumerateDirectory | CallbackFilterFlags.ReadDirectoryEntry | CallbackFilterFlags.EnumerateNamedStreams },
		{ StringTable.GetString138(), CallbackFilterFlags.VolumeMount | CallbackFilterFlags.GetVolumeId | CallbackFilterFlags.GetVolumeLabel
				| CallbackFilterFlags.GetVolumeSize | CallbackFilterFlags.VolumeOpen | CallbackFilterFlags.FlushVolume | CallbackFilterFlags.DeleteFile
				| CallbackFilterFlags.StorageEjected | CallbackFilterFlags.Unmount },
		{ StringTable.GetString139(), CallbackFilterFlags.CanDeleteFile | CallbackFilterFlags.CloseFile | CallbackFilterFlags.OpenFile
				| CallbackFilterFlags.GetFileInfo | CallbackFilterFlags.EnumerateNamedStreams | CallbackFilterFlags.GetFileContext
				| CallbackFilterFlags.GetFileInformation | CallbackFilterFlags.GetFileName | CallbackFilterFlags.CreateFile | CallbackFilterFlags.ReadFile
				| CallbackFilterFlags.SetFileTarget | CallbackFilterFlags.SetFileSize | CallbackFilterFlags.SetEndOfFile | CallbackFilterFlags.SetFileTimes
				| CallbackFilterFlags.SetFileSecurity | CallbackFilterFlags.WriteFile },
		{ StringTable.GetString140(), CallbackFilterFlags.EnumerateDirectory | CallbackFilterFlags.ReadDirectoryEntry | CallbackFilterFlags.IsDirectoryEmpty },
		{ StringTable.GetString141(), CallbackFilterFlags.OpenFile | CallbackFilterFlags.CreateFile | CallbackFilterFlags.FlushVolume },
		{ StringTable.GetString142(), CallbackFilterFlags.CloseFile | CallbackFilterFlags.VolumeMount },
	};

	#region Abstract members
	/// <summary>
	/// The result is written straight into CBFS's fileCanBeDeleted flag.
	/// </summary>
	protected abstract bool IsFileDeletable(CbFsFileInfo fileInfo);
	/// <summary>
	/// Receives the content of the enumeration's context holder, or null. That content is disposed
	/// right after this returns if it implements IDisposable.
	/// </summary>
	protected abstract void PopulateDirectory(CbFsFileInfo directoryInfo, object context);
	/// <summary>
	/// Called from OnCloseFile for every handle close; close is true only when the handle context
	/// is missing or its open count is 1.
	/// </summary>
	protected abstract void HandleOpenedFile(CbFsFileInfo fileInfo, object context, bool close);
	[Obsolete("CBFS4 doesn't use this")]
	protected abstract void PrepareVolume();
	/// <summary>
	/// Whatever this returns is wrapped in a new HandleContext stored in the file's UserContext. It
	/// becomes the context argument of later read, write, size, time and security calls.
	/// </summary>
	protected abstract object CreateFileHandle(string fileName, uint desiredAccess, uint fileAttributes, uint shareMode);
	protected abstract void ReadFileInfo(CbFsFileInfo fileInfo, object context);
	/// <summary>
	/// May replace context through the ref parameter, and the caller then stores the new value for
	/// the next call. Returning null tells CBFS no more entries were found.
	/// </summary>
	protected abstract ItemMetadata FindFileEntry(CbFsFileInfo directoryInfo, ref object context, string searchMask, bool restartEnumeration, out string foundName);
	protected abstract void AssignFileContext(CbFsFileInfo fileInfo, object context);
	/// <summary>
	/// A null entry, or an entry whose GetInfo returns null, is reported to CBFS as a missing file.
	/// </summary>
	protected abstract IEntry FindEntryByPath(string fileName);
	/// <summary>
	/// A null result leaves CBFS's fileName and length unchanged.
	/// </summary>
	protected abstract string GetFileNameById(long fileId);
	protected abstract void GetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor,
												uint length, ref uint lengthNeeded);
	protected abstract uint GetVolumeId();
	/// <summary>
	/// Called from the label callback and also directly by Mount before the media is mounted, so it
	/// must work with no callbacks yet. A null or empty result makes Mount use the drive string
	/// instead.
	/// </summary>
	protected abstract string GetVolumeLabel();
	/// <summary>
	/// OnGetVolumeSize raises a TotalSectors value below 16 to 16; FreeSectors is passed through as
	/// is.
	/// </summary>
	protected abstract VolumeInfo GetVolumeSizeInfo();
	protected abstract bool IsEmptyDirectory(string fileName);
	protected abstract void ReleaseVolume();
	/// <summary>
	/// Receives the existing handle content, or null on a first open. Returning null makes
	/// OnOpenFile throw CbfsErrors.OpenFailed. A non-null result is stored only when no handle
	/// context exists yet; otherwise only the open count changes.
	/// </summary>
	protected abstract object ReopenFileHandle(string fileName, uint desiredAccess, uint shareMode, object context);
	protected abstract void CloseVolume();
	/// <summary>
	/// The return value becomes bytesRead; a value that differs from bytesToRead is logged as a
	/// warning but not treated as a failure.
	/// </summary>
	protected abstract int ReadFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToRead);
	protected abstract void SetFileTarget(CbFsFileInfo fileInfo, string newFileName);
	protected abstract void SetFileSize(CbFsFileInfo fileInfo, object context, long allocationSize);
	protected abstract void SetFileLength(CbFsFileInfo fileInfo, object context, long endOfFile);
	protected abstract void SetFileTimes(CbFsFileInfo fileInfo, object context, DateTime creationTime, DateTime lastAccessTime,
										 DateTime lastWriteTime, uint attributes);
	protected abstract void SetFileSecurityData(CbFsFileInfo fileInfo, object context, uint securityInformation, IntPtr securityDescriptor, uint length);
	protected abstract void DeleteFileEntry(string name);
	protected abstract void EjectStorage();
	protected abstract void FinishUnmount();
	/// <summary>
	/// The return value is written back to CBFS as bytesWritten unchanged.
	/// </summary>
	protected abstract int WriteFileData(CbFsFileInfo fileInfo, object context, long position, byte[] buffer, int bytesToWrite);
	#endregion

	#region Nonabstract and nonvirtual properties
	/// <summary>
	/// Exposes the wrapper to derived classes. The loggers also use it to ask for the originator
	/// process of the current request.
	/// </summary>
	protected CallbackFS.CallbackFileSystem FileSystem { get { return _cbfs; } }
	#endregion

	/// <summary>
	/// Logging options used by all callbacks
	/// </summary>
	public virtual ILoggingOptions Options { get { return _options; } }

	/// <summary>
	/// Can be called again after construction to change logging. The file filter is replaced only
	/// by a non-empty value, and callback flags only build up (see SetFilter).
	/// </summary>
	public void ApplySettings(ILoggingOptions options)
	{
		// A null argument falls back to defaults so that _options is never null.
		_options = options ?? DefaultLoggingOptions.Create();
		SetRegExIn(_options.FileFilter);
		SetFilter(_options.CallbackFilter);
	}

	/// <summary>
	/// Builds one case-insensitive LiteralRegex per semicolon-separated piece.
	/// </summary>
	private void SetRegExIn(string filter)
	{
		// An empty or null filter leaves the previous list in place instead of clearing it.
		if (!string.IsNullOrEmpty(filter))
		{
			_regExListIn = new List<Regex>();
			// Empty pieces are dropped, so "a;;b;" yields two patterns.
			foreach (string s in filter.Split(new char[] { ';' },
										   StringSplitOptions.RemoveEmptyEntries))
			{
				_regExListIn.Add(new LiteralRegex(s, RegexOptions.IgnoreCase));
			}
		}
	}

	/// <summary>
	/// Turns a semicolon-separated list of names into flag bits through
	/// _flagsByNameCaseInsensitive.
	/// </summary>
	private void SetFilter(string callbackFilter)
	{
		if (string.IsNullOrEmpty(callbackFilter))
		{
			// Only an empty or null string clears the flags; any other value adds to the current
			// set.
			_cbfsFilter = CallbackFilterFlags.None;
			return;
		}

		// Names missing from the table are skipped silently. Each known name ORs its bits in, so
		// names that share a flag do no harm.
		foreach (string s in callbackFilter.Split(new char[] { ';' },
												  StringSplitOptions.RemoveEmptyEntries))
		{
			CallbackFilterFlags v;
			if (_flagsByNameCaseInsensitive.TryGetValue(s, out v))
			{
				_cbfsFilter |= v;
			}
		}
	}

	/// <summary>
	/// Decides whether a file name passes the configured file filter; the callbacks use it to limit
	/// both debug and error logging.
	/// </summary>
	private bool RegExMatch(string name)
	{
		if (_regExListIn == null || _regExListIn.Count == 0) return true;
		// Callbacks with no file name (volume-level ones) are never filtered out.
		if (name == null) return true; //no name - no filter
		foreach (Regex regex in _regExListIn)
		{
			if (regex.IsMatch(name))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when every bit of filter is set in _cbfsFilter. With ReadFile and WriteFile
	/// configured, _cbfsFilter is 0x90000, and ActiveFilter(ReadFile 0x80000) gives 0x80000 ==
	/// 0x80000, so it is true. A filter of All turns every check on.
	/// </summary>
	private bool ActiveFilter(CallbackFilterFlags filter)
	{
		return (filter & _cbfsFilter) == filter;
	}

	/// <summary>
	/// Initializes a new instance of the CallbackFileSystemHost class.
	/// </summary>
	protected CallbackFileSystemHost(bool fastFileListCreation = false)
		: this(CbFsStorageType.stDisk,
			   (NotifyFilters)(fastFileListCreation ? FastFileListCreation : 0),
			   false,
			   DefaultLoggingOptions.Create())
	{
	}

	/// <summary>
	/// Initializes a new instance of the CallbackFileSystemHost class.
	/// </summary>
	protected CallbackFileSystemHost(CbFsStorageType storageType,
									 NotifyFilters cbfsStorageCharacteristics,
									 bool supportSecurity,
									 ILoggingOptions options)
	{
		// CBFS is set up before settings are applied. This works because no callback can fire
		// until Mount, and by then _options is set.
		InitializeCbfs(storageType, cbfsStorageCharacteristics, supportSecurity);
		ApplySettings(options);
	}

	/// <summary>
	/// Sets the storage flags and hooks the private callbacks to the new wrapper; it must run
	/// before any mount call.
	/// </summary>
	private void InitializeCbfs(CbFsStorageType storageType,
								NotifyFilters cbfsStorageCharacteristics,
								bool supportSecurity)
	{
		_cbfs = new CallbackFS.CallbackFileSystem();
		_cbfs.StorageType = storageType;
		// ORs the requested characteristics into whatever the new instance already holds instead
		// of replacing them.
		_cbfs.StorageCharacteristics |= (int) cbfsStorageCharacteristics;
		_cbfs.ShortFileNameSupport = false;
		_cbfs.CallAllOpenCloseCallbacks = true;
		_cbfs.CaseSensitiveFileNames = true;
		_cbfs.FileCacheEnabled = false;
		_cbfs.MetaDataCacheEnabled = false;
		_cbfs.NonexistentFilesCacheEnabled = false;
		_cbfs.UseFileCreationFlags = true;

		_cbfs.OnCanFileBeDeleted = OnCanFileBeDeleted;
		_cbfs.OnCloseDirectoryEnumeration = OnCloseDirectoryEnumeration;
		_cbfs.OnCloseFile = OnCloseFile;
		_cbfs.OnCreateFile = OnCreateFile;
		_cbfs.OnDeleteFile = OnDeleteFile;
		_cbfs.OnEnumerateDirectory = OnEnumerateDirectory;
		_cbfs.OnFlushFile = OnFlushFile;
		_cbfs.OnGetFileInfo = OnGetFileInfo;
		_cbfs.OnGetFileNameByFileId = OnGetFileNameByFileId;
		// The two security callbacks are hooked only when supportSecurity is true; otherwise CBFS
		// never calls GetFileSecurityData or SetFileSecurityData.
		if (supportSecurity) _cbfs.OnGetFileSecurity = OnGetFileSecurity;
		_cbfs.OnGetVolumeId = OnGetVolumeId;
		_cbfs.OnGetVolumeLabel = OnGetVolumeLabel;
		_cbfs.OnGetVolumeSize = OnGetVolumeSize;
		_cbfs.OnIsDirectoryEmpty = OnIsDirectoryEmpty;
		_cbfs.OnMount = OnMount;
		_cbfs.OnOpenFile = OnOpenFile;
		_cbfs.OnReadFile = OnReadFile;
		_cbfs.OnRenameOrMoveFile = OnRenameOrMoveFile;
		_cbfs.OnSetAllocationSize = OnSetAllocationSize;
		_cbfs.OnSetEndOfFile = OnSetEndOfFile;
		_cbfs.OnSetFileAttributes = OnSetFileAttributes;
		if (supportSecurity) _cbfs.OnSetFileSecurity = OnSetFileSecurity;
		_cbfs.OnSetVolumeLabel = OnSetVolumeLabel;
		_cbfs.OnStorageEjected = OnStorageEjected;
		_cbfs.OnUnmount = OnUnmount;
		_cbfs.OnWriteFile = OnWriteFile;
	}

	/// <summary>
	/// Current stage of the instance. Setting a new value raises <see cref="CurrentEntryChanged"/>.
	/// </summary>
	public ProcessingStage CurrentEntry
	{
		get { return _state; }
		// Private, so the stage moves only through Mount, Unmount and the mount/unmount callbacks.
		// Assigning the same value raises no event.
		private set
		{
			if (_state != value)
			{
				_state = value;
				RaiseCurrentEntryChanged(value);
			}
		}
	}

	/// <summary>
	/// Handlers run at once on the calling thread; for the Middle and None stages that is the
	/// thread running the CBFS callback.
	/// </summary>
	private void RaiseCurrentEntryChanged(ProcessingStage state)
	{
		if (CurrentEntryChanged != null)
		{
			CurrentEntryChanged(this, new EntryChangedArgs(state));
		}
	}

	#region Create/mount

	/// <summary>
	/// Mount order: normalize the drive string, create storage, set an optional icon, add the mount
	/// point, mount the media, then name the file system. A failure after storage creation undoes
	/// the earlier steps before the exception is rethrown.
	/// </summary>
	public void Mount(string driveLetter)
	{
		// Appends the string-table suffix only when it is missing, so calling with or without it
		// gives the same drive string.
		if (!driveLetter.EndsWith(StringTable.GetString0()))
		{
			driveLetter += StringTable.GetString0();
		}
		// Stage becomes Start before anything is created, so handlers see Start even if the mount
		// then fails.
		CurrentEntry = ProcessingStage.Start;

		// The derived hook receives the normalized drive string; the base implementation does
		// nothing.
		OnLogMessage(driveLetter);

		// Sits outside the cleanup try, so if it throws there is nothing to undo and the exception
		// goes straight to the caller.
		_cbfs.CreateStorage();

		// An icon failure is logged through LogException and does not stop the mount.
		if (IconPath != null)
		{
			try
			{
				_cbfs.SetIcon(IconPath);
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
		}

		try
		{
			bool useLocalMachineName = true;
			if (useLocalMachineName)
			{
				// The label from the derived class becomes the last part of the mount-point name;
				// an empty label falls back to the drive string.
				string storageName = GetVolumeLabel();
				if (string.IsNullOrEmpty(storageName)) storageName = driveLetter;
				// The name is the drive string, a separator, Environment.MachineName, the
				// separator again, and the storage name, all joined in that order.
				driveLetter = driveLetter + StringTable.GetString1() + Environment.MachineName +
						StringTable.GetString1() + storageName;

				_cbfs.AddMountingPoint(driveLetter, NetworkMountingPointFlags, null);
			}
			else
			{
				_cbfs.AddMountingPoint(driveLetter);
			}

			try
			{
				// Mounts with the timeout from the overridable MountTimeout property.
				_cbfs.MountMedia(MountTimeout);
				bool success;
				try
				{
					// A false result or an exception here is only logged, so a drive whose
					// file-system name could not be set still counts as mounted.
					success = _cbfs.SetFileSystemName(FileSystemName);

					if (!success)
					{
						LogFileSystemNameFailure();
					}
				}
				catch (Exception)
				{
					LogFileSystemNameFailure();
				}
			}
			catch
			{
				// Removes the mount point at index 0, which is the one added above when it is the
				// only one. The rethrow then reaches the outer catch, which also deletes the
				// storage.
				_cbfs.DeleteMountingPoint(0);
				throw;
			}
		}
		catch
		{
			try
			{
				// A failed cleanup is logged, and the bare throw below rethrows the original mount
				// exception rather than the cleanup error.
				_cbfs.DeleteStorage(true);
			}
			catch (Exception ex)
			{
				LogMountError(ex);
			}
			throw;
		}
	}
	#endregion

	#region Unmount/ DeleteStorage

	/// <summary>
	/// Undoes Mount in reverse order: mount points, media, then storage. Each step is guarded by a
	/// state check, so calling it on a partly mounted host skips the missing parts.
	/// </summary>
	public void Unmount()
	{
		// Stage End is raised before teardown; the OnUnmount callback later moves it to None.
		CurrentEntry = ProcessingStage.End;
		//remove mounting points
		if (_cbfs.Active)
		{
			int mountingCount = _cbfs.MountingPointCount;

			// Deletes from the highest index down to 0, so each index still names an existing
			// point even if a deletion shifts the points after it.
			for (int i = mountingCount - 1; i >= 0; i--)
			{
				_cbfs.DeleteMountingPoint(i);
			}
		}

		// Active is checked again because removing the mount points may change it.
		if (_cbfs.Active)
		{
			_cbfs.UnmountMedia(true);
		}

		if (_cbfs.StoragePresent)
		{
			_cbfs.DeleteStorage(true);
		}
	}

	/// <summary>
	/// Errors go to the OnUnhandledError hook and are not rethrown; the base hook does nothing, so
	/// by default the failure is dropped.
	/// </summary>
	public void DeleteStorage()
	{
		try
		{
			_cbfs.DeleteStorage(true);
		}
		catch (Exception ex)
		{
			OnUnhandledError(ex);
		}
	}
	#endregion

	#region Logging
	/// <summary>
	/// Called only for icon failures, so the message formats IconPath. It reads _options directly,
	/// which ApplySettings keeps non-null.
	/// </summary>
	protected virtual void LogException(Exception ex)
	{
		if (_options.LogErrorMessages)
		{
			Log.Error((object)string.Format(StringTable.GetString2(), IconPath), ex);
		}
	}

	/// <summary>
	/// Hook for DeleteStorage failures; override it to log or rethrow.
	/// </summary>
	protected virtual void OnUnhandledError(Exception ex)
	{
	}

	/// <summary>
	/// Called when SetFileSystemName returns false or throws during Mount.
	/// </summary>
	protected virtual void LogFileSystemNameFailure()
	{
		if (_options.LogErrorMessages)
		{
			Log.Error(StringTable.GetString3(), FileSystemName);
		}
	}

	/// <summary>
	/// Called when deleting storage fails during mount cleanup.
	/// </summary>
	protected virtual void LogMountError(Exception ex)
	{
		if (_options.LogErrorMessages)
		{
			Log.Error((object)StringTable.GetString4(), ex);
		}
	}

	/// <summary>
	/// Receives the normalized drive string at the start of Mount.
	/// </summary>
	protected virtual void OnLogMessage(string message)
	{
	}
	#endregion

	#region Virtual Properties
	/// <summary>
	/// A null value skips SetIcon in Mount.
	/// </summary>
	protected virtual string IconPath { get { return null; } }
	/// <summary>
	/// Passed to SetFileSystemName after the media mounts, and included in the failure log.
	/// </summary>
	protected virtual string FileSystemName { get { return StringTable.GetString5(); } }
	/// <summary>
	/// Override to change the MountMedia timeout; the default is DefaultMountTimeout.
	/// </summary>
	protected virtual int MountTimeout { get { return DefaultMountTimeout; } }
	#endregion

	/// <summary>
	/// Tests only the Directory bit: attributes 0x10 give true, 0x20 (Archive) gives false.
	/// </summary>
	protected bool IsDirectoryAccess(uint attributes)
	{
		return (attributes & (uint)FileAttributes.Directory) != 0;
	}

	#region Callbacks

	/// <summary>
	/// Called when the file system needs to determine whether the file can be deleted.
	/// </summary>
	private void OnCanFileBeDeleted(CallbackFS.CallbackFileSystem sender, CbFsFileInfo file,
							   CbFsHandleInfo handleInfo, ref bool fileCanBeDeleted)
	{
		// All callbacks share this pattern: log before and after the backend call when enabled,
		// map the result back, and on error log and rethrow.
		try
		{
			// Debug logging needs both the callback flag and a file-filter match.
			bool doLog = ActiveFilter(CallbackFilterFlags.CanDeleteFile)
						 && RegExMatch(file.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString6(), file.FileName, (FileAttributes)file.Attributes));
			}

			fileCanBeDeleted = IsFileDeletable(file);

			if (doLog)
			{
				// The second format argument is null when deletion is allowed, so only the denial
				// adds the extra word.
				LogDebug(string.Format(StringTable.GetString7(), fileCanBeDeleted ? null : StringTable.GetString8(), file.FileName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			// CBFS errors are logged only for names that pass the file filter; other exceptions
			// below are logged for every name.
			if (RegExMatch(file.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString9(), file.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString9(), file == null ? null : file.FileName, ex);
			// Non-CBFS exceptions are turned by ExceptionConverter into the form thrown back to
			// CBFS.
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user closes the directory enumeration
	/// </summary>
	private void OnCloseDirectoryEnumeration(CallbackFS.CallbackFileSystem sender,
										 CbFsFileInfo directoryInfo,
										 CbFsDirectoryEnumerationInfo enumerationInfo)
	{
		try
		{
			// Read once, so the logs and the holder lookup use the same pointer even after
			// UserContext is zeroed in the finally block.
			IntPtr userContext = enumerationInfo.UserContext;

			// Enumeration logging ignores the file filter and is on when either the option or the
			// flag is set.
			bool doLog = Options.LogDirectoyEnumerationMessages || ActiveFilter(CallbackFilterFlags.EnumerateDirectory);
			if (doLog)
			{
				LogDebug(
					string.Format(StringTable.GetString10(),
								  directoryInfo.FileName,
								  userContext.ToInt64(),
								  (FileAttributes)directoryInfo.Attributes));
			}
			// Turns the stored pointer back into the holder that OnEnumerateDirectory saved; null
			// means there is no context.
			ContextHolder context = ContextHolder.Restore(userContext);
			Debug.Assert(userContext != IntPtr.Zero);
			try
			{
				try
				{
					// The content is passed unwrapped, or null when no holder exists.
					PopulateDirectory(directoryInfo, context == null ? null : context.GetContent());

					if (doLog)
					{
						LogDebug(
							string.Format(StringTable.GetString11(),
										  directoryInfo.FileName,
										  userContext.ToInt64()));
					}
				}
				finally
				{
					// The inner finally disposes the content object even if the derived call
					// threw, before the holder itself is released.
					if (context != null && (context.GetContent() is IDisposable))
					{
						((IDisposable)context.GetContent()).Dispose();
					}
				}
			}
			finally
			{
				if (context != null)
				{
					// Releases the holder; zeroing UserContext afterwards keeps a later callback
					// from restoring a freed pointer.
					context.Dispose();
					//whatever result was, enumeration is finished
					enumerationInfo.UserContext = IntPtr.Zero;
				}
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString12(), directoryInfo.FileName, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString12(), directoryInfo == null ? null : directoryInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user closes the named streams enumeration
	/// </summary>
	private void OnCloseNamedStreamsEnumeration(CallbackFS.CallbackFileSystem sender,
											CbFsFileInfo fileInfo,
											CbFsNamedStreamsEnumerationInfo enumerationInfo)
	{
		try
		{
			IntPtr userContext = enumerationInfo.UserContext;

			bool doLog = ActiveFilter(CallbackFilterFlags.EnumerateDirectory) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(
					string.Format(StringTable.GetString13(),
								  fileInfo.FileName,
								  userContext.ToInt64(),
								  (FileAttributes)fileInfo.Attributes));
			}
			ContextHolder context = ContextHolder.Restore(userContext);
			Debug.Assert(userContext != IntPtr.Zero);
			try
			{
				try
				{
					EnumerateNamedStreams(fileInfo, context == null ? null : context.GetContent());

					if (doLog)
					{
						LogDebug(
							string.Format(StringTable.GetString14(),
										  fileInfo.FileName,
										  userContext.ToInt64()));
					}
				}
				finally
				{
					if (context != null && (context.GetContent() is IDisposable))
					{
						((IDisposable)context.GetContent()).Dispose();
					}
				}
			}
			finally
			{
				if (context != null)
				{
					context.Dispose();
					enumerationInfo.UserContext = IntPtr.Zero;
				}
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString15(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString15(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	protected virtual void EnumerateNamedStreams(CbFsFileInfo fileInfo, object context)
	{
		throw new NotImplementedException(StringTable.GetString16());
	}

	/// <summary>
	/// Called when a file handle is closed.
	/// </summary>
	private void OnCloseFile(CallbackFS.CallbackFileSystem sender,
							 CbFsFileInfo fileInfo,
							 CbFsHandleInfo handleInfo)
	{
		try
		{
			bool doLog = (Options.LogOpenCloseMessages || ActiveFilter(CallbackFilterFlags.CloseFile))
						 && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(
					string.Format(StringTable.GetString17(),
								  fileInfo.FileName,
								  ((IntPtr)fileInfo.UserContext).ToInt64(),
								  (FileAttributes)fileInfo.Attributes));
			}
			// The file context is always a HandleContext, created in OnCreateFile or OnOpenFile,
			// so a direct cast is used.
			HandleContext fhi = (HandleContext)ContextHolder.Restore(fileInfo.UserContext);
			bool close;
			try
			{
				// With two opens the first close sees count 2, so close is false, and the release
				// leaves 1. The second close sees 1, so close is true, and the release reaches 0
				// and the context is disposed.
				close = fhi == null || fhi.GetOpenCount() == 1;
				HandleOpenedFile(fileInfo, fhi == null ? null : fhi.GetContent(), close);

				if (doLog)
				{
					LogDebug(
						string.Format(StringTable.GetString18(),
									  fileInfo.FileName,
									  ((IntPtr)fileInfo.UserContext).ToInt64(),
									  close ? StringTable.GetString19() : string.Empty));
				}
			}
			finally
			{
				// Runs even when HandleOpenedFile throws, so the count still drops; the context is
				// disposed and unlinked only when no handles remain.
				if (fhi != null && fhi.ReleaseHandle() == 0)
				{
					fhi.Dispose();
					fileInfo.UserContext = IntPtr.Zero;
				}
			}
		}
		catch (Exception ex)
		{
			// Close errors are logged only and not rethrown, so CBFS always sees the close
			// succeed.
			LogCallbackError(StringTable.GetString20(), fileInfo == null ? null : fileInfo.FileName, ex);
		}
	}

	private void OnVolumeMount(CallbackFS.CallbackFileSystem sender)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.VolumeMount))
			{
				LogDebug(StringTable.GetString21());
			}

			PrepareVolume();

			if (ActiveFilter(CallbackFilterFlags.VolumeMount))
			{
				LogDebug(StringTable.GetString22());
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString23(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString23(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user requests to create a file or a directory.
	/// </summary>
	private void OnCreateFile(CallbackFS.CallbackFileSystem sender,
							  string fileName,
							  uint desiredAccess,
							  uint fileAttributes,
							  uint shareMode,
							  CbFsFileInfo fileInfo,
							  CbFsHandleInfo handleInfo)
	{
		try
		{
			// Logs when the open/close option or the flag is on, and only for names that pass the
			// file filter.
			bool showMessage = (Options.LogOpenCloseMessages
							   || ActiveFilter(CallbackFilterFlags.OpenFile))
							   && RegExMatch(fileName);
			string fileTypeName = StringTable.GetString24();

			// Access bits are cast to the file or directory access enum for readable logging only;
			// the raw values reach CreateFileHandle unchanged.
			object access = (TorbeRo.CbfsInterface.Cbfs.Win32.FileAccess)desiredAccess;
			if ((fileAttributes & (uint)FileAttributes.Directory) != 0)
			{
				fileTypeName = StringTable.GetString25();
				access = (TorbeRo.CbfsInterface.Cbfs.Win32.DirectoryAccess)desiredAccess;
			}
			if (showMessage)
			{
				LogDebug(
					string.Format(StringTable.GetString26(),
								  fileName,
								  desiredAccess,
								  shareMode,
								  access,
								  (TorbeRo.CbfsInterface.Cbfs.Win32.FileShare)shareMode,
								  fileTypeName
								  ));
			}
			// The backend's handle object is wrapped with a fresh HandleContext, and its pointer
			// form goes into UserContext for every later call on this file.
			object result = CreateFileHandle(fileName, desiredAccess, fileAttributes, shareMode);
			HandleContext fileHandleContext = new HandleContext(result);
			fileInfo.UserContext = fileHandleContext.Backup();

			if (showMessage)
			{
				LogDebug(
					string.Format(StringTable.GetString27(),
								  fileName, ((IntPtr)fileInfo.UserContext).ToInt64(), (FileAttributes)fileAttributes));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileName))
			{
				LogECBFSCallbackError(StringTable.GetString24(), fileName, ex);
			}

			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString24(), fileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when system needs to delete the file
	/// </summary>
	private void OnDeleteFile(CallbackFS.CallbackFileSystem sender, CbFsFileInfo fileInfo)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.GetFileInfo) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(
					string.Format(StringTable.GetString28(),
								  fileInfo.FileName,
								  (FileAttributes)fileInfo.Attributes,
								  IsDirectoryAccess(fileInfo.Attributes) ? StringTable.GetString30() : StringTable.GetString29()));
			}

			ReadFileInfo(fileInfo, null);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString31(), fileInfo.FileName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString32(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString33(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user requests a new directory enumeration
	/// </summary>
	private void OnEnumerateDirectory(CallbackFS.CallbackFileSystem sender,
									CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, CbFsDirectoryEnumerationInfo enumInfo,
									string searchMask, int searchIndex, bool restartEnumeration, ref bool fileFound,
									ref string foundName, ref string shortFileName,
									ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime,
									ref long endOfFile, ref long allocationSize, ref CBFS_LARGE_INTEGER fileId,
									ref uint attributes)
	{
		try
		{
			// Logged whenever the option or flag is set, with no file-filter check.
			bool doLog = Options.LogDirectoyEnumerationMessages
				 || ActiveFilter(CallbackFilterFlags.ReadDirectoryEntry);

			if (doLog)
			{
				string msg = string.Format(StringTable.GetString34(),
										   fileInfo.FileName,
										   ((IntPtr)enumInfo.UserContext).ToInt64(),
										   (FileAttributes)fileInfo.Attributes,
										   Convert.ToInt16(restartEnumeration),
										   searchMask,
										   ((IntPtr)fileInfo.UserContext).ToInt64());
				LogDebug(msg);
			}

			// The enumeration context is kept in enumInfo.UserContext, separate from the file
			// handle's context.
			ContextHolder handle = ContextHolder.Restore(enumInfo.UserContext);

			object context = handle == null ? null : handle.GetContent();
			// The original reference is saved so the code can tell whether FindFileEntry replaced
			// the context.
			object contextBackup = context;
			// restartEnumeration is passed on so the backend can start over; foundName is written
			// directly into CBFS's ref parameter.
			ItemMetadata fileInfoResult = FindFileEntry(fileInfo, ref context, searchMask, restartEnumeration, out foundName);

			//if not found operation is completed
			fileFound = fileInfoResult != null;

			if (fileInfoResult != null)
			{
				creationTime = fileInfoResult.GetCreationTime();
				lastAccessTime = fileInfoResult.GetLastAccessTime();
				lastWriteTime = fileInfoResult.GetLastWriteTime();
				endOfFile = fileInfoResult.EndOfFile;
				allocationSize = fileInfoResult.AllocationSize;

				attributes = (uint)fileInfoResult.Attributes;
				// The Directory bit is added whenever IsDirectory is true, even if the attributes
				// do not already have it.
				if (fileInfoResult.IsDirectory)
				{
					attributes |= (uint)FileAttributes.Directory;
				}
				// The file id is always reported as 0.
				fileId.QuadPart = 0;
			}

			// A new, non-null context replaces the old holder: the old one is disposed and a new
			// holder is stored. A null or unchanged context leaves the current holder in place.
			if (context != null && context != contextBackup)
			{
				if (handle != null)
				{
					handle.Dispose();
					enumInfo.UserContext = IntPtr.Zero;
				}
				ContextHolder handleNew = new ContextHolder(context);
				enumInfo.UserContext = handleNew.Backup();
			}

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString35(),
									   fileInfo.FileName,
									   ((IntPtr)enumInfo.UserContext).ToInt64(),
									   fileFound ? foundName : StringTable.GetString36()));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString37(), fileInfo.FileName, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString37(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	private void OnEnumerateNamedStreams(CallbackFS.CallbackFileSystem sender,
										 CbFsFileInfo fileInfo,
										 CbFsHandleInfo handleInfo,
										 CbFsNamedStreamsEnumerationInfo enumInfo,
										 ref string streamName,
										 ref long streamSize,
										 ref long allocationSize,
										 ref bool nameFound)
	{
		try
		{
			IntPtr userContext = enumInfo.UserContext;

			bool doLog = ActiveFilter(CallbackFilterFlags.EnumerateNamedStreams)
						 && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString38(),
									   fileInfo.FileName,
									   userContext.ToInt64(),
									   ((IntPtr)fileInfo.UserContext).ToInt64()));
			}

			ContextHolder dirContext = ContextHolder.Restore(userContext);
			object context = dirContext == null ? null : dirContext.GetContent();
			FillDirectoryEntry(fileInfo,
							   ref context,
							   ref streamName,
							   ref streamSize,
							   ref allocationSize,
							   ref nameFound);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString39(),
									   fileInfo.FileName,
									   userContext.ToInt64(),
									   nameFound ? streamName : StringTable.GetString40()));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString41(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString41(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	protected virtual void FillDirectoryEntry(CbFsFileInfo fileInfo, ref object context,
											  ref string streamName, ref long streamSize,
											  ref long allocationSize, ref bool nameFound)
	{
		throw new NotImplementedException(StringTable.GetString42());
	}

	/// <summary>
	/// Called when user requests to flush a file.
	/// </summary>
	private void OnFlushFile(CallbackFS.CallbackFileSystem sender, CbFsFileInfo fileInfo)
	{
		try
		{
			// A null fileInfo is allowed: it skips the name filter and logs a placeholder name.
			bool doLog = ActiveFilter(CallbackFilterFlags.GetFileContext)
				&& (fileInfo == null || RegExMatch(fileInfo.FileName));

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString43(),
									   fileInfo == null ? StringTable.GetString44() : fileInfo.FileName,
									   fileInfo == null ? 0L : ((IntPtr)fileInfo.UserContext).ToInt64()));
			}

			object context = null;
			// The context is read only when fileInfo exists; otherwise the derived call gets null
			// for both.
			if (fileInfo != null)
			{
				ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
				context = fhi == null ? null : fhi.GetContent();
			}
			AssignFileContext(fileInfo, context);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString45(),
									   fileInfo == null ? StringTable.GetString44() : fileInfo.FileName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			string fileName = fileInfo == null ? null : fileInfo.FileName;
			if (RegExMatch(fileName))
			{
				LogECBFSCallbackError(StringTable.GetString46(), fileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString46(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when information about a file is requested.
	/// </summary>
	private void OnGetFileInfo(CallbackFS.CallbackFileSystem sender, string fileName, ref bool fileExists,
							   ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime,
							   ref long endOfFile, ref long allocationSize, ref CBFS_LARGE_INTEGER fileId,
							   ref uint attributes, ref string shortFileName, ref string realFileName)
	{
		try
		{
			bool doLog = (Options.LogObtainingFlieInformation
				|| ActiveFilter(CallbackFilterFlags.GetFileInformation)) && RegExMatch(fileName);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString47(), fileName));
			}

			// A missing entry and an entry with no metadata both give fileExists false, and the
			// ref values are then left untouched.
			IEntry entry = FindEntryByPath(fileName);
			ItemMetadata fileInfoResult = entry == null ? null : entry.GetInfo();
			fileExists = fileInfoResult != null;

			if (fileInfoResult != null)
			{
				creationTime = fileInfoResult.GetCreationTime();
				lastWriteTime = fileInfoResult.GetLastWriteTime();
				lastAccessTime = fileInfoResult.GetLastAccessTime();
				endOfFile = fileInfoResult.EndOfFile;
				allocationSize = fileInfoResult.AllocationSize;
				attributes = (uint)fileInfoResult.Attributes;
				// The display name from the entry is reported as the real file name, and the log
				// prefers it over the requested path.
				realFileName = entry.GetDisplayName();

				//CBFS can use it for caching
				fileId.QuadPart = 0;

				if (doLog)
				{
					LogDebug(string.Format(StringTable.GetString48(), realFileName ?? fileName, endOfFile, attributes));
				}
			}
			else if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString49(), fileName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileName))
			{
				LogECBFSCallbackError(StringTable.GetString50(), fileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString50(), fileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when the file ID should be translated to a file name.
	/// </summary>
	private void OnGetFileNameByFileId(CallbackFS.CallbackFileSystem sender, long fileId, ref string fileName, ref ushort fileNameLength)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.GetFileName))
			{
				LogDebug(string.Format(StringTable.GetString51(), fileId));
			}

			string foundName = GetFileNameById(fileId);
			// Null leaves fileName and fileNameLength unchanged, and only a "not found" message is
			// logged.
			if (foundName != null)
			{
				fileName = foundName;
				// The length is the string's UTF-16 character count narrowed to ushort.
				fileNameLength = (ushort)fileName.Length;

				if (ActiveFilter(CallbackFilterFlags.GetFileName))
				{
					LogDebug(string.Format(StringTable.GetString52(), fileName));
				}
			}
			else
			{
				if (ActiveFilter(CallbackFilterFlags.GetFileName))
				{
					LogDebug(string.Format(StringTable.GetString53()));
				}
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString54(), fileId.ToString(), ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString54(), string.Format(StringTable.GetString55(), fileId), ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Hooked only when supportSecurity is true.
	/// </summary>
	private void OnGetFileSecurity(CallbackFS.CallbackFileSystem sender, CbFsFileInfo fileInfo,
		CbFsHandleInfo handleInfo, uint securityInformation, IntPtr securityDescriptor, uint securityDescriptorBufferLength,
		ref uint lengthNeeded)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.GetFileSecurity) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(
					string.Format(StringTable.GetString56(), fileInfo.FileName,
								  ((IntPtr)fileInfo.UserContext).ToInt64()));
			}
			// Relies on UserContext holding a context stored by OnCreateFile or OnOpenFile, since
			// GetContent is called on the result with no null check.
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			GetFileSecurityData(fileInfo, fhi.GetContent(), securityInformation, securityDescriptor, securityDescriptorBufferLength, ref lengthNeeded);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString57(), fileInfo.FileName, securityDescriptor.ToInt64()));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString58(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString58(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user requests for actual volume information.
	/// </summary>
	private void OnGetVolumeId(CallbackFS.CallbackFileSystem sender, ref uint volumeId)
	{
		// Writes the derived class's id straight to CBFS.
		try
		{
			if (ActiveFilter(CallbackFilterFlags.GetVolumeId))
			{
				LogDebug(StringTable.GetString59());
			}
			volumeId = GetVolumeId();

			if (ActiveFilter(CallbackFilterFlags.GetVolumeId))
			{
				LogDebug(string.Format(StringTable.GetString60(), volumeId));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString61(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString61(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when the CBFS needs a volume label for the volume being created.
	/// </summary>
	private void OnGetVolumeLabel(CallbackFS.CallbackFileSystem sender, ref string volumeLabel)
	{
		// The same GetVolumeLabel also names the mount point in Mount.
		try
		{
			if (ActiveFilter(CallbackFilterFlags.GetVolumeLabel))
			{
				LogDebug(StringTable.GetString62());
			}

			volumeLabel = GetVolumeLabel();

			if (ActiveFilter(CallbackFilterFlags.GetVolumeLabel))
			{
				LogDebug(string.Format(StringTable.GetString63(), volumeLabel));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString64(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString64(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when the CBFS needs information about the storage volume space.
	/// </summary>
	private void OnGetVolumeSize(CallbackFS.CallbackFileSystem sender,
							   ref long totalNumberOfSectors, ref long numberOfFreeSectors)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.GetVolumeSize))
			{
				LogDebug(StringTable.GetString65());
			}

			VolumeInfo volumeSpaceInfo = GetVolumeSizeInfo();
			totalNumberOfSectors = volumeSpaceInfo.TotalSectors;
			numberOfFreeSectors = volumeSpaceInfo.FreeSectors;
			// Total size is kept at 16 sectors or more: a back end reporting 10 total sectors is
			// shown as 16, while the free count is left as reported.
			if (totalNumberOfSectors < 16L)
			{
				totalNumberOfSectors = 16L;
			}

			if (ActiveFilter(CallbackFilterFlags.GetVolumeSize))
			{
				LogDebug(string.Format(StringTable.GetString66(), totalNumberOfSectors, numberOfFreeSectors));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString67(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString67(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user queries directory emptiness.
	/// </summary>
	private void OnIsDirectoryEmpty(CallbackFS.CallbackFileSystem sender,
								  CbFsFileInfo directoryInfo, string fileName, ref bool isEmpty)
	{
		try
		{
			// Logs if either enumeration or file-information logging is on, or the flag is set; no
			// file filter applies.
			bool doLog = Options.LogDirectoyEnumerationMessages || Options.LogObtainingFlieInformation || ActiveFilter(CallbackFilterFlags.IsDirectoryEmpty);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString68(), fileName));
			}
			isEmpty = IsEmptyDirectory(fileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString69(), fileName, isEmpty));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString70(), fileName, ex);
			throw;
		}
		catch (Exception ex)
		{
			// Generic errors here are logged only when one of these two options is on, not under
			// LogErrorMessages alone.
			if (Options.LogDirectoyEnumerationMessages || Options.LogObtainingFlieInformation)
			{
				LogCallbackError(StringTable.GetString70(), fileName, ex);
			}
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user calls mount media or the drive is mounted.
	/// </summary>
	private void OnMount(CallbackFS.CallbackFileSystem sender)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.VolumeOpen))
			{
				LogDebug(StringTable.GetString71());
			}

			// Stage Middle is set before the derived call, so handlers see it even if that call
			// throws.
			CurrentEntry = ProcessingStage.Middle;
			ReleaseVolume();

			if (ActiveFilter(CallbackFilterFlags.VolumeOpen))
			{
				LogDebug(StringTable.GetString72());
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString73(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString73(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user requests to open a file or a directory.
	/// </summary>
	private void OnOpenFile(CallbackFS.CallbackFileSystem sender,
							string fileName,
							uint desiredAccess,
							uint fileAttributes,
							uint shareMode,
							CbFsFileInfo fileInfo,
							CbFsHandleInfo handleInfo)
	{
		try
		{
			// Logs under the open/close option or the flag, limited by the file filter.
			bool showMessage = (Options.LogOpenCloseMessages
							   || ActiveFilter(CallbackFilterFlags.CreateFile))
							   && RegExMatch(fileName);
			if (showMessage)
			{
				LogDebug(
					string.Format(StringTable.GetString74(),
								  fileName,
								  desiredAccess,
								  shareMode,
								  (TorbeRo.CbfsInterface.Cbfs.Win32.FileAccess)desiredAccess,
								  (TorbeRo.CbfsInterface.Cbfs.Win32.FileShare)shareMode,
								  ((IntPtr)fileInfo.UserContext).ToInt64()
								  ));
			}
			// Non-null when the file already has open handles; the backend then receives that
			// content and can reuse it.
			HandleContext fileHandleContext = (HandleContext)ContextHolder.Restore(fileInfo.UserContext);
			object result = ReopenFileHandle(fileName, desiredAccess, shareMode,
											 fileHandleContext == null ? null : fileHandleContext.GetContent());
			// Turned into a CBFS error, so the ECBFSError catch below logs it.
			if (result == null)
			{
				throw CbfsErrors.OpenFailed();
			}
			// The first open of a file creates and stores a context; later opens only raise the
			// open count that OnCloseFile checks.
			if (fileHandleContext == null)
			{
				fileHandleContext = new HandleContext(result);
				fileInfo.UserContext = fileHandleContext.Backup();
			}
			else
			{
				fileHandleContext.AddHandle();
			}

			if (showMessage)
			{
				LogDebug(
					string.Format(StringTable.GetString75(),
								  fileName, ((IntPtr)fileInfo.UserContext).ToInt64()));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileName))
			{
				LogECBFSCallbackError(StringTable.GetString76(), fileName, ex);
			}

			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString76(), fileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	private void OnFlushVolume(CallbackFS.CallbackFileSystem sender)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.FlushVolume))
			{
				LogDebug(StringTable.GetString77());
			}

			CloseVolume();

			if (ActiveFilter(CallbackFilterFlags.FlushVolume))
			{
				LogDebug(StringTable.GetString78());
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString79(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString79(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Formats the digest as uppercase hex with two characters per byte; a 16-byte MD5 gives a
	/// 32-character string.
	/// </summary>
	private string GetMd5HashString(byte[] data)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(data);
		StringBuilder result = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			result.Append(b.ToString("X2"));
		}
		return result.ToString();
	}

	/// <summary>
	/// Called when user reads from file.
	/// </summary>
	private void OnReadFile(CallbackFS.CallbackFileSystem sender,
							CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToRead,
							ref int bytesRead)
	{
		try
		{
			bool doLog = (Options.LogReadDataMessages || ActiveFilter(CallbackFilterFlags.ReadFile))
						 && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString80(),
									   bytesToRead, fileInfo.FileName, ((IntPtr)fileInfo.UserContext).ToInt64(), position));
			}
			// Relies on UserContext holding a context stored by OnCreateFile or OnOpenFile.
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);

			bytesRead = ReadFileData(fileInfo, fhi.GetContent(), position, buffer, bytesToRead);

			if (doLog)
			{
				// The default text from the string table is logged unless LogReadDataHashes asks
				// for the MD5 of the whole buffer array.
				string hash = StringTable.GetString81();
				if (Options.LogReadDataHashes)
				{
					hash = GetMd5HashString(buffer);
				}
				LogDebug(string.Format(StringTable.GetString82(), bytesRead, hash));
			}
			// A short read, such as 100 bytes returned for 4096 asked, is logged as an error with
			// an ApplicationException, but the callback still succeeds with the smaller count.
			if (bytesRead != bytesToRead && RegExMatch(fileInfo.FileName) && Options.LogErrorMessages)
			{
				string warnString = string.Format(StringTable.GetString83(), bytesRead, bytesToRead);
				LogCallbackError(StringTable.GetString84(), fileInfo.FileName, new ApplicationException(warnString));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString85(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString85(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user request to rename a file or a directory.
	/// </summary>
	private void OnRenameOrMoveFile(CallbackFS.CallbackFileSystem sender,
									CbFsFileInfo fileInfo, string newName)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.SetFileTarget) && RegExMatch(fileInfo.FileName);
			// Chooses the file or directory label from the Directory bit of the current
			// attributes, for logging only.
			string fileTypeName = IsDirectoryAccess(fileInfo.Attributes) ? StringTable.GetString87() : StringTable.GetString86();

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString88(),
									   fileInfo.FileName,
									   (FileAttributes)fileInfo.Attributes,
									   newName,
									   fileTypeName));
			}

			// The new name goes to the backend as CBFS gave it.
			SetFileTarget(fileInfo, newName);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString89(), fileInfo.FileName, newName, fileTypeName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				// The error argument joins the old and new names with a separator from the string
				// table.
				LogECBFSCallbackError(StringTable.GetString86(), fileInfo.FileName + StringTable.GetString90() + newName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString86(),
							 (fileInfo == null ? string.Empty : fileInfo.FileName) + StringTable.GetString90() + newName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	private void OnSetAllocationSize(CallbackFS.CallbackFileSystem sender,
									 CbFsFileInfo fileInfo, long allocationSize)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.SetFileSize) && RegExMatch(fileInfo.FileName);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString91(),
									   fileInfo.FileName,
									   ((IntPtr)fileInfo.UserContext).ToInt64(),
									   allocationSize));
			}

			// Relies on a context stored by OnCreateFile or OnOpenFile.
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			SetFileSize(fileInfo, fhi.GetContent(), allocationSize);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString92(),
									   fileInfo.FileName,
									   allocationSize));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString93(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString93(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw;
		}
	}

	/// <summary>
	/// Called when the end of a file is set.
	/// </summary>
	private void OnSetEndOfFile(CallbackFS.CallbackFileSystem sender,
								CbFsFileInfo fileInfo, long endOfFile)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.SetEndOfFile) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString94(), endOfFile, fileInfo.FileName, ((IntPtr)fileInfo.UserContext).ToInt64()));
			}

			// Relies on a context stored by OnCreateFile or OnOpenFile.
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			SetFileLength(fileInfo, fhi.GetContent(), endOfFile);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString95(), fileInfo.FileName, endOfFile));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString96(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString96(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when a file's attributes or times should be modified.
	/// </summary>
	private void OnSetFileAttributes(CallbackFS.CallbackFileSystem sender,
									 CbFsFileInfo fileInfo,
									 CbFsHandleInfo handleInfo,
									 DateTime creationTime, DateTime lastAccessTime,
									 DateTime lastWriteTime, uint attributes)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.SetFileTimes) && RegExMatch(fileInfo.FileName);
			// Builds a summary of only the values being set: nonzero attributes and times other
			// than DateTime.MinValue, which this code treats as "not given".
			StringBuilder info = new StringBuilder();
			if (attributes != 0)
			{
				info.AppendFormat(StringTable.GetString97(), attributes);
			}
			if (creationTime != DateTime.MinValue)
			{
				info.AppendFormat(StringTable.GetString98(), creationTime);
			}
			if (lastWriteTime != DateTime.MinValue)
			{
				info.AppendFormat(StringTable.GetString99(), lastWriteTime);
			}
			if (lastAccessTime != DateTime.MinValue)
			{
				info.AppendFormat(StringTable.GetString100(), lastAccessTime);
			}
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString101(),
									   fileInfo.FileName,
									   ((IntPtr) fileInfo.UserContext).ToInt64(), info));
			}
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			// All four values go to the backend as received, including zero attributes and
			// MinValue times; the summary above is for logging only.
			SetFileTimes(fileInfo, fhi.GetContent(), creationTime, lastAccessTime, lastWriteTime, attributes);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString102(), fileInfo.FileName, info));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString103(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString103(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	private void OnSetFileSecurity(CallbackFS.CallbackFileSystem sender,
		CbFsFileInfo fileInfo,
		CbFsHandleInfo handleInfo,
		uint securityInformation, IntPtr securityDescriptor,
		uint securityDescriptorBufferLength)
	{
		try
		{
			bool doLog = ActiveFilter(CallbackFilterFlags.SetFileSecurity) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString104(), fileInfo.FileName,
									   ((IntPtr)fileInfo.UserContext).ToInt64(), securityDescriptor.ToInt64()));
			}
			// Hooked only when supportSecurity is true, and relies on a context stored by
			// OnCreateFile or OnOpenFile.
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			SetFileSecurityData(fileInfo, fhi.GetContent(), securityInformation, securityDescriptor, securityDescriptorBufferLength);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString105(), fileInfo.FileName));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString106(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString106(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user requests to set new volume label
	/// </summary>
	private void OnSetVolumeLabel(CallbackFS.CallbackFileSystem sender, string volumeLabel)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.DeleteFile))
			{
				LogDebug(string.Format(StringTable.GetString107(), volumeLabel));
			}

			DeleteFileEntry(volumeLabel);

			if (ActiveFilter(CallbackFilterFlags.DeleteFile))
			{
				LogDebug(string.Format(StringTable.GetString108(), volumeLabel));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString109(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString109(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called after the storage has been ejected.
	/// </summary>
	private void OnStorageEjected(CallbackFS.CallbackFileSystem sender)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.StorageEjected))
			{
				LogDebug(StringTable.GetString110());
			}

			// Derived hook; the base only wraps it in logging and error conversion.
			EjectStorage();

			if (ActiveFilter(CallbackFilterFlags.StorageEjected))
			{
				LogDebug(StringTable.GetString111());
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString112(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString112(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	private void OnUnmount(CallbackFS.CallbackFileSystem sender)
	{
		try
		{
			if (ActiveFilter(CallbackFilterFlags.Unmount))
			{
				LogDebug(StringTable.GetString113());
			}

			// Stage None marks the end of the mount cycle that Mount started.
			CurrentEntry = ProcessingStage.None;
			FinishUnmount();

			if (ActiveFilter(CallbackFilterFlags.Unmount))
			{
				LogDebug(StringTable.GetString114());
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			LogECBFSCallbackError(StringTable.GetString115(), null, ex);
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString115(), null, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	/// <summary>
	/// Called when user writes to file.
	/// </summary>
	private void OnWriteFile(CallbackFS.CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToWrite, ref int bytesWritten)
	{
		try
		{
			bool doLog = (Options.LogWriteDataMessages || ActiveFilter(CallbackFilterFlags.WriteFile)) && RegExMatch(fileInfo.FileName);
			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString116(),
									   bytesToWrite, fileInfo.FileName, ((IntPtr)fileInfo.UserContext).ToInt64(), position));
			}
			ContextHolder fhi = ContextHolder.Restore(fileInfo.UserContext);
			// Relies on a context stored by OnCreateFile or OnOpenFile; the backend's count is
			// returned unchanged.
			bytesWritten = WriteFileData(fileInfo, fhi.GetContent(), position, buffer, bytesToWrite);

			if (doLog)
			{
				LogDebug(string.Format(StringTable.GetString117(), fileInfo.FileName, bytesToWrite, bytesWritten));
			}
		}
		catch (CallbackFS.ECBFSError ex)
		{
			if (RegExMatch(fileInfo.FileName))
			{
				LogECBFSCallbackError(StringTable.GetString118(), fileInfo.FileName, ex);
			}
			throw;
		}
		catch (Exception ex)
		{
			LogCallbackError(StringTable.GetString119(), fileInfo == null ? null : fileInfo.FileName, ex);
			throw ExceptionConverter.Convert(ex);
		}
	}

	#endregion

	#region Callback logging
	/// <summary>
	/// Logs a CBFS error with its error code. It never throws, because a logging failure here must
	/// not replace the original exception.
	/// </summary>
	private void LogECBFSCallbackError(string function, string argument, CallbackFS.ECBFSError ecbfsEx)
	{
		try
		{
			if (Options.LogErrorMessages)
			{
				string err = string.Format(StringTable.GetString120(),
										   function, ecbfsEx.ErrorCode, ecbfsEx.Message, argument);
				Log.Error(err);
				// The same text is also copied to the debug output when
				// DoubleAllMessagesToDebugConsole is set.
				if (Options.DoubleAllMessagesToDebugConsole)
				{
					Debug.WriteLine(err);
				}
			}
		}
		catch (Exception ex)
		{
			// Each logging failure is counted, and only the first two across both loggers reach
			// the event log; event ids 59076 and 59077 tell the two loggers apart.
			Interlocked.Increment(ref _logErrorCounter);
			if (_logErrorCounter <= 2)
			{
				//Log should be turned off if it can't log
				EventLog.WriteEntry(StringTable.GetString121(), string.Format(StringTable.GetString122(), ex), EventLogEntryType.Warning, 59076);
			}
		}
	}

	private void LogCallbackError(string function, string argument, Exception ex)
	{
		try
		{
			if (Options.LogErrorMessages)
			{
				string originatorInfo = null;
				// Sentinel meaning "pid not obtained"; if GetOriginatorProcessId fails or throws,
				// the sentinel stays and the message shows the placeholder instead of a number.
				uint originatorPid = 0xbaadf00d;
				try
				{
					// A false result or an exception gives a null name; lookup problems never stop
					// the error from being logged.
					if (!FileSystem.GetOriginatorProcessName(ref originatorInfo))
					{
						originatorInfo = null;
					}
					if (originatorInfo != null)
					{
						// Only the file name, cut to 8 characters, is kept: a path ending in
						// explorer.exe becomes "explorer".
						originatorInfo = Path.GetFileName(originatorInfo);
						if (originatorInfo.Length > 8)
						{
							originatorInfo = originatorInfo.Substring(0, 8);
						}
					}
					FileSystem.GetOriginatorProcessId(ref originatorPid);
				}
				catch
				{
					//no problem
				}

				string messageToLog = string.Format(
					StringTable.GetString123(),
					originatorInfo ?? StringTable.GetString124(),
					originatorPid == 0xbaadf00d ? StringTable.GetString124() : originatorPid.ToString(),
					Thread.CurrentThread.ManagedThreadId,
					function ?? StringTable.GetString125(),
					argument);
				// For NotConvertedException the inner exception is logged instead of the wrapper.
				Log.Error((object)messageToLog, ex is TorbeRo.CbfsInterface.Cbfs.NotConvertedException ? ex.InnerException : ex);
				if (Options.DoubleAllMessagesToDebugConsole)
				{
					Debug.WriteLine(messageToLog);
				}
			}
		}
		catch (Exception internalEx)
		{
			Interlocked.Increment(ref _logErrorCounter);
			if (_logErrorCounter <= 2)
			{
				//Log should be turned off if it can't log
				EventLog.WriteEntry(StringTable.GetString121(), string.Format(StringTable.GetString122(), internalEx), EventLogEntryType.Warning, 59077);
			}
		}
	}

	/// <summary>
	/// Has no try block, so an exception thrown while logging goes to the calling callback's catch
	/// and is treated as a failure of that callback.
	/// </summary>
	private void LogDebug(string message)
	{
		string originatorInfo = null;
		uint originatorPid = 0;
		// If the pid lookup fails, the name stays null and the pid printed is 0.
		if (FileSystem.GetOriginatorProcessId(ref originatorPid))
		{
			// For the matching pid a fixed label is used and the name lookup is skipped.
			if (originatorPid == SystemProcessId)
			{
				originatorInfo = StringTable.GetString126();
			}
			else if (!FileSystem.GetOriginatorProcessName(ref originatorInfo))
			{
				originatorInfo = null;
			}
		}
		// Shortens names the same way as LogCallbackError; the fixed label is not cut.
		if (originatorInfo != null && originatorPid != SystemProcessId)
		{
			originatorInfo = Path.GetFileName(originatorInfo);
			if (originatorInfo.Length > 8)
			{
				originatorInfo = originatorInfo.Substring(0, 8);
			}
		}
		// Each debug line carries the originator name, its pid and the managed thread id, so lines
		// from requests running at the same time can be told apart.
		string str = string.Format(StringTable.GetString127(),
								   originatorInfo ?? StringTable.GetString124(),
								   originatorPid,
								   Thread.CurrentThread.ManagedThreadId,
								   message);
		Log.Debug(str);
	}
	#endregion

	public void Dispose()
	{
		// Disposes the CBFS wrapper. Mount points are not removed first, so call Unmount before
		// this to tear the drive down in order.
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Derived classes override this to release their own resources, and should call the base to
	/// dispose the wrapper.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (disposing && _cbfs != null)
		{
			_cbfs.Dispose();
		}
	}

	/// <summary>
	/// The timeout includes the time required to receive a request,
	/// process the request, and send the response back.
	/// </summary>
	/// <param name="milliseconds">-1 restores the default timeout, zero disables it.
	/// All other values mean specific timeout.</param>
	public void SetTimeout(int milliseconds)
	{
		// Maps the public convention onto the wrapper: -1 is sent as ResetTimeout(0), 0 as
		// ResetTimeout(1), and any other value, such as 5000, unchanged.
		if (milliseconds == -1)
		{
			_cbfs.ResetTimeout(0);
			return;
		}
		if (milliseconds == 0)
		{
			_cbfs.ResetTimeout(1);
			return;
		}
		_cbfs.ResetTimeout(milliseconds);
	}

	/// <summary>
	/// Forwards the FILE_NOTIFY_CHANGE_* bits that select which change notices reach the driver.
	/// </summary>
	public void SetNotifyFilters(int filters)
	{
		FileSystem.SetNotifyFilters(filters);
	}

	/// <summary>
	/// Returns the wrapper's result directly, with no logging or error conversion.
	/// </summary>
	public bool NotifyDirectoryChange(string fileName, CbFsNotifyFileAction action, bool isDirectory)
	{
		return FileSystem.NotifyDirectoryChange(fileName, action, isDirectory);
	}

	/// <summary>
	/// Each member is a single bit, so names can be combined in the filter table. All sets every
	/// bit, so ActiveFilter is true for any flag.
	/// </summary>
	[Flags]
	private enum CallbackFilterFlags : uint
	{
		None = 0x0,
		CanDeleteFile = 0x1,
		EnumerateDirectory = 0x2,
		CloseFile = 0x4,
		VolumeMount = 0x8,
		OpenFile = 0x10,
		GetFileInfo = 0x20,
		ReadDirectoryEntry = 0x40,
		EnumerateNamedStreams = 0x80,
		GetFileContext = 0x100,
		GetFileInformation = 0x200,
		GetFileName = 0x400,
		GetFileSecurity = 0x800,
		GetVolumeId = 0x1000,
		GetVolumeLabel = 0x2000,
		GetVolumeSize = 0x4000,
		IsDirectoryEmpty = 0x8000,
		VolumeOpen = 0x10000,
		CreateFile = 0x20000,
		FlushVolume = 0x40000,
		ReadFile = 0x80000,
		SetFileTarget = 0x100000,
		SetFileSize = 0x200000,
		SetEndOfFile = 0x400000,
		SetFileTimes = 0x800000,
		SetFileSecurity = 0x1000000,
		DeleteFile = 0x2000000,
		StorageEjected = 0x4000000,
		Unmount = 0x8000000,
		WriteFile = 0x10000000,
		All = 0xFFFFFFFF,
	}
}
