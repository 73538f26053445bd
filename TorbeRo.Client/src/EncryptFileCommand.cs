using System.IO;

using TorbeRo.Base.Encryption;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using ChunkCipherStream = DecryptingStream;
using GZipDecodeStream = ICSharpCode.SharpZipLib.GZip.GZipInputStream;
using LongPathFileStream = System.IO.FileStream;
using Utils = CollectionHelper;

/// <summary>
/// Decrypt and decompress a file
/// </summary>
internal class EncryptFileCommand : CommandBase
{
	/// <summary>
	/// Gets a value indicating if encryption is with usage of chunk encryption.
	/// </summary>
	/// <returns></returns>
	public bool HasEncryptionInfo()
	{
		// True when chunk encryption info has been set.
		return (GetEncryptionInfo() != null);
	}

	/// <summary>
	/// Gets a value indicating whether [comp using GZip].
	/// </summary>
	/// <returns>
	///   <c>true</c> if [comp using GZip]; otherwise, <c>false</c>.
	/// </returns>
	public new bool GetUseCompression()
	{
		return useGZip;
	}

	/// <summary>
	/// Sets a value indicating whether [comp using GZip].
	/// </summary>
	/// <param name="value">if set to <c>true</c> [value].</param>
	public new void SetUseCompression(bool value)
	{
		useGZip = value;
	}

	/// <summary>
	/// Gets chunk encryption info.
	/// </summary>
	/// <returns></returns>
	public ChunkEncryptionInfo GetEncryptionInfo()
	{
		return encryptionInfo;
	}

	/// <summary>
	/// Sets chunk encryption info.
	/// </summary>
	/// <param name="chunkEncryptionInfo">The chunk encryption info.</param>
	public void SetEncryptionInfo(ChunkEncryptionInfo chunkEncryptionInfo)
	{
		encryptionInfo = chunkEncryptionInfo;
	}

	/// <summary>
	/// Gets for chunk encryption key.
	/// </summary>
	/// <returns></returns>
	public string GetPassword()
	{
		return password;
	}

	/// <summary>
	/// Sets for chunk encryption key.
	/// </summary>
	public void SetPassword(string value)
	{
		password = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="EncryptFileCommand"/> class.
	/// </summary>
	public EncryptFileCommand()
		: base(null)
	{
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		string dataPath = Settings.FullPath;
		// The encoded file is moved aside to a suffixed name, and the decoded output is written
		// back at the original path. The moved file is deleted in the finally block when decoding
		// succeeds, and is moved back to the original path when it does not.
		string target = dataPath + cz.da.an();

		FileInfo fileInfo = new FileInfo(dataPath);
		// This throws if the suffixed name already exists.
		fileInfo.MoveTo(target);
		bool decoded = false;
		try
		{
			using (LongPathFileStream sourceFileStream = new LongPathFileStream(target, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (LongPathFileStream dataFileStream = new LongPathFileStream(dataPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
			{
				Stream destStream = null;
				try
				{
					EncryptionAlgorithm algorithm = default(EncryptionAlgorithm);
					byte[] key = null;
					byte[] iv = null;
					// The key is derived only when chunk encryption info is present. The key size
					// comes from that info.
					if (HasEncryptionInfo())
					{
						algorithm = GetEncryptionInfo().Algo;
						key = CryptoHelper.DeriveKey(GetPassword(), GetEncryptionInfo().KeySize);
						iv = GetEncryptionInfo().IV;
					}

					if (HasEncryptionInfo() && GetUseCompression())
					{
						// Decryption wraps the file and decompression wraps the decrypted stream.
						// This is the reverse of compress-then-encrypt.
						destStream = new ChunkCipherStream(sourceFileStream, algorithm, key, iv);
						destStream = new GZipDecodeStream(destStream);
					}
					else if (HasEncryptionInfo())
					{
						destStream = new ChunkCipherStream(sourceFileStream, algorithm, key, iv);
					}
					else if (GetUseCompression())
					{
						destStream = new GZipDecodeStream(sourceFileStream);
					}

					Utils.CopyStream(destStream, dataFileStream, this);
				}
				finally
				{
					if (destStream != null)
					{
						destStream.Dispose();
					}
				}
			}
			decoded = true;
		}
		finally
		{
			if (decoded)
			{
				FileInfo renamedTargetFileInfo = new FileInfo(target);
				renamedTargetFileInfo.Delete();
			}
			else
			{
				new FileInfo(dataPath).Delete();
				new FileInfo(target).MoveTo(dataPath);
			}
		}
	}

	private bool useGZip;

	private ChunkEncryptionInfo encryptionInfo;

	private string password;

	/// <summary>
	/// No kind is named: its version's base gave such a command the first kind, Wait.
	/// </summary>
	public override CommandType CommandKind()
	{
		return CommandType.Wait;
	}
}
