using System;
using System.IO;
using TorbeRo.Base.Encryption;
using Resources2;

/// <summary>
/// Provides access to archive file stored remotely
/// </summary>
public class StorageBlockReader : BlockReaderBase {
	private StorageProviderBase storage;
	private string zipPath;

	// Create reader for a remotely stored file
	public StorageBlockReader(StorageProviderBase sftpSource, string path, string password) : base(password) {
		// Both the provider and the path are required; the password may be null for unencrypted
		// containers.
		if (sftpSource == null)
			throw new ArgumentNullException(StringTable.GetString208());

		if (path == null)
			throw new ArgumentNullException(StringTable.GetString209());

		storage = sftpSource;
		zipPath = path;
	}

	/// <summary>
	/// Open existing remote compressed stream
	/// </summary>
	protected override Stream OpenStream() {
		// Each call resolves the item again and opens a new stream; the caller owns and disposes
		// it.
		IOFile pFileInfo = storage.ResolveItem(zipPath, true);
		return pFileInfo.OpenReadStream();
	}

	/// <summary>
	/// Read table of contents
	/// </summary>
	protected override ContainerHeader3 CreateHeader() {
		// The table of contents is a fixed-named file in the same folder as the container, joined
		// with the provider's path delimiter.
		string tocPath = PathHelper.GetParentPath(zipPath, storage.GetSettings().DefaultPathDelimiter) + storage.GetSettings().DefaultPathDelimiter + StringTable.GetString169();

		IOFile pFileInfo = storage.ResolveItem(tocPath, true);

		using (Stream readStream = pFileInfo.OpenReadStream()) {
			return ContainerHeader3.Read(readStream);
		}
	}

	/// <summary>
	/// Constant value representing this location
	/// </summary>
	protected override string SourcePath {
		get { return zipPath; }
	}

	/// <summary>
	/// Resolves the stored file and its table of contents
	/// </summary>
	/// <param name="src">storage provider</param>
	/// <param name="zip">path to stored file</param>
	/// <param name="pZipInfoObj">stored file object</param>
	/// <param name="pZipTOCInfo">table of contents file object</param>
	public static void ResolveItems(StorageProviderBase src, string zip, out IOFile pZipInfoObj, out IOFile pZipTOCInfo) {
		// Both items are resolved with the same path rules the reader uses, so the pair matches
		// what reading will open.
		pZipInfoObj = src.ResolveItem(zip, true);

		// Obtain TOC info
		string fileName = PathHelper.GetParentPath(zip, src.GetSettings().DefaultPathDelimiter) + src.GetSettings().DefaultPathDelimiter + StringTable.GetString169();
		pZipTOCInfo = src.ResolveItem(fileName, true);
	} // end of ResolveItems
} // end of StorageBlockReader
