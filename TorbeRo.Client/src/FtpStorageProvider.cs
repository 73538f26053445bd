/*
 * FTP storage provider: the constructor requires FtpSettings and creates one FtpFileClient bound
 * to this provider. Files are resolved by opening the parent folder through the base class, then
 * looking the file up in that folder.
 */
using System;
using TorbeRo.Client.Options;

public class FtpStorageProvider : StorageProviderBase
{
	private FtpFileClient ftpClient;

	/// <summary>
	/// The new modifier hides the base GetSettings. Only a caller holding an FtpStorageProvider
	/// reference gets the client; a StorageProviderBase reference still returns the settings.
	/// </summary>
	internal new FtpFileClient GetSettings()
	{
		return ftpClient;
	}

	private void SetClient(FtpFileClient client)
	{
		ftpClient = client;
	}

	public FtpStorageProvider(Settings settings)
	{
		this.settings = (FtpSettings)settings;
		SetClient(new FtpFileClient(this));
	}

	protected override StorageFolder CreateRootFolder()
	{
		return new RootFolder(this);
	}

	public override IOFile ResolveItem(string objectPath, bool isDir)
	{
		// The path is split at its last delimiter. For example, with '/' the path "docs/a.txt"
		// gives folder "docs" and file "a.txt". An index of 0 or -1 throws.
		int index = objectPath.LastIndexOf(base.GetSettings().DefaultPathDelimiter);
		if (index <= 0)
		{
			throw new ArgumentException(string.Format(Resources2.StringTable.GetString432(), objectPath));
		}
		string folderPath = objectPath.Substring(0, index);
		CachedFolder folder = (CachedFolder)OpenPath(folderPath, isDir);
		OpenPath(folderPath, isDir);
		string fileName = objectPath.Substring(index + 1);
		CachedFile file = (CachedFile)folder.GetFile(fileName);
		return file;
	}

	public override IOFile FindItem(string objectPath)
	{
		throw new NotSupportedException();
	}

	public override StorageFolder GetFolderByPath(string containerPath)
	{
		throw new NotSupportedException();
	}
}
