/*
 * Abstract base for storage providers. It holds the profile settings, creates the root folder on
 * first request and caches it, and normalizes paths before the root folder resolves them.
 * Subclasses supply root creation and item lookup. GetContainerInfo reads a container header
 * through a block reader, using the global decryption password.
 */
using System;
using TorbeRo.Client.Options;
using TorbeRo.Client.IO;
using TorbeRo.Client.IO.Containers;

public abstract class StorageProviderBase
{
	/// <summary>
	/// Store storage settings
	/// </summary>
	protected Settings settings;

	protected StorageFolder rootFolder;


	protected abstract StorageFolder CreateRootFolder();

	public abstract IOFile ResolveItem(string objectPath, bool isDir);

	public abstract IOFile FindItem(string objectPath);

	public abstract StorageFolder GetFolderByPath(string containerPath);

	/// <summary>
	/// Return current storage settings
	/// </summary>
	public Settings GetSettings()
	{
		return this.settings;
	}

	public void SetSettings(Settings value)
	{
		this.settings = value;
	}

	/// <summary>
	/// Root folder return. 
	/// </summary>
	public virtual StorageFolder GetRootFolder()
	{
		// CreateRootFolder runs only while rootFolder is null, so every later call returns the
		// same instance.
		if (this.rootFolder == null)
		{
			this.rootFolder = this.CreateRootFolder();
		}

		return this.rootFolder;
	}

	public override string ToString()
	{
		return this.settings.Name;
	}

	public virtual StorageFolder OpenPath(string path, bool isDir)
	{
		// Concatenating with string.Empty turns a null path into an empty string, so StartsWith
		// below cannot throw on null.
		string tmpPath = path + string.Empty;
		// Unless the path starts with the prefix from the string table, leading slashes,
		// backslashes and spaces are stripped. The root folder then resolves the path relative to
		// itself.
		if (!tmpPath.StartsWith(Resources2.StringTable.GetString66()))
		{
			tmpPath = tmpPath.TrimStart('/', '\\', ' ');
		}
		return GetRootFolder().ResolvePath(tmpPath, isDir);
	}

	public StorageFolder OpenFolder(string path)
	{
		return OpenPath(path, false);
	}

	public IOFile GetItem(string path)
	{
		return ResolveItem(path, false);
	}

	public UploadStats GetContainerInfo(string remotePath)
	{
		BlockReaderBase reader = new StorageBlockReader(this, remotePath, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword);
		ContainerHeader3 cryptHeader = reader.GetHeader();

		// The checked conversions throw OverflowException when a header value, or the product of
		// length and block size, does not fit in a long.
		var blockMetaInfo = new UploadStats
			{
				IsHidden = (cryptHeader.Flags & ContainerHeaderFlags.DataCompressed) != 0,
				IsFolder = (cryptHeader.Flags & ContainerHeaderFlags.DataEncrypted) != 0,
				FolderCount = checked((long)cryptHeader.fileSize),
				FileCount = checked((long)cryptHeader.TotalLength * (long)cryptHeader.BlockSize),
				TotalSize = cryptHeader.HeaderSize
			};

		return blockMetaInfo;
	}
}
