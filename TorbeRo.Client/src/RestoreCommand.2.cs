/*
 * Rebuilds one file from a backup: it copies the base item into a hidden temporary file, then
 * overlays each listed part in turn. Each part's header number is checked against a running
 * counter, and each data block is written at its own offset. The temporary file replaces the
 * destination only after every part is written. On any failure the temporary file is deleted and
 * the error is rethrown. A companion file opened with DeleteOnClose exists for the length of the
 * restore.
 */
using System;
using System.IO;

using TorbeRo.Client.IO;

/// <summary>
/// Joins several parts of a file to one file
/// </summary>
public class RestoreCommand : CommandBase
{
	/// <summary>
	/// Used for both the companion file and the output file.
	/// </summary>
	private const int BufferSize = 65536;

	/// <summary>
	/// Initializes a new instance of the <see cref="RestoreCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="parameters">The parameters.</param>
	public RestoreCommand(FileSystemItem source, DestinationItem destination, RestoreParameters parameters)
		: base(source, destination)
	{
		syncRoot = new object();
		// syncRoot is assigned before these checks, so the handlers always have a lock object.
		if (source == null) throw new ArgumentNullException(cz.da.aO());
		if (destination == null) throw new ArgumentNullException(cz.da.ao());
		if (parameters == null) throw new ArgumentNullException(cz.da.aP());

		SetParameters(parameters);
	}

	/// <summary>
	/// Gets the command parameters.
	/// </summary>
	/// <returns></returns>
	public new RestoreParameters GetEncryptionSettings()
	{
		return (RestoreParameters)CommandParameters;
	}

	/// <summary>
	/// Sets the command parameters.
	/// </summary>
	/// <param name="parameters">The parameters.</param>
	private void SetParameters(RestoreParameters parameters)
	{
		CommandParameters = parameters;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		BackupFolder root = Source.GetRoot();
		FileSource baseObject = root.GetItem(GetEncryptionSettings().BaseName, true);
		FileSource destination = Destination.GetFile(ItemPath.Convert(GetEncryptionSettings().BaseName, root.GetFileSystem().DefaultPathDelimiter));
		// Output goes to the destination path plus a suffix, so an existing destination stays
		// intact until the final move.
		LongPathFile destAccessUtil = new LongPathFile(destination.GetLocalPath() + cz.da.ap());
		using (LongPathFileStream lockFileStream = LongPathFileStreams.Create(destAccessUtil.GetPath() + cz.da.aQ(), BufferSize, FileOptions.DeleteOnClose))
		{
			try
			{
				using (outputStream = new LongPathFileStream(destAccessUtil.GetPath(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read, BufferSize, FileOptions.RandomAccess))
				{
					destAccessUtil.SetAttributes(destAccessUtil.GetAttributes() | FileAttributes.Hidden);
					lock (syncRoot)
					{
						isWriting = true;
					}
					using (Stream sourceStream = baseObject.OpenRead(null))
					{
						Utils.CopyStream(sourceStream, outputStream, this);
					}
					// Part numbering starts at 1, and OnPartHeader expects part names in that
					// order.
					partNumber = 1;
					foreach (string name in GetEncryptionSettings().PartNames)
					{
						ClientLog.Info(cz.da.aq(), name);

						PartFileReader srcPart = new PartFileReader(root, name, ClientSettings.GetInstance().GetOptions().AdvancedOptions.DecryptionPassword);
						srcPart.AddDataHandler(new EventHandler<PartDataEventArgs>(this.OnPartData));
						srcPart.AddHeaderHandler(new EventHandler<PartHeaderEventArgs>(this.OnPartHeader));
						srcPart.Read();
						// Sets the output to the length the part reports, which can cut off or
						// extend what the base copy left.
						outputStream.SetLength(srcPart.GetLength());

						ClientLog.Info(cz.da.aR(), partNumber);
						partNumber++;
					}
					lock (syncRoot)
					{
						isWriting = false;
					}
				}
				// Clears the hidden flag only after the output stream is closed.
				destAccessUtil.SetAttributes(destAccessUtil.GetAttributes() & ~FileAttributes.Hidden);

				LongPathFile baseAccessUtil = new LongPathFile(destination.GetLocalPath());
				if (baseAccessUtil.Exists())
				{
					baseAccessUtil.Delete();
				}

				destAccessUtil.MoveTo(destination.GetLocalPath());
			}
			catch
			{
				// Deletes the partial temporary file; the destination is left as it was unless the
				// failure happens after it is deleted.
				destAccessUtil.Delete();
				throw;
			}
		}
	}

	private void OnPartHeader(object sender, PartHeaderEventArgs args)
	{
		ClientLog.Info(cz.da.ar(), args.GetHeader().GetPartNumber());

		// For example, with the second name partNumber is 2, so a header numbered 3 throws.
		if (args.GetHeader().GetPartNumber() != partNumber)
		{
			throw new Exception(string.Format(cz.da.aS(), args.GetHeader().GetPartNumber(), partNumber));
		}
	}

	private void OnPartData(object sender, PartDataEventArgs args)
	{
		lock (syncRoot)
		{
			// Data is rejected outside the writing window, which is set only while outputStream is
			// open.
			if (!isWriting)
			{
				throw new Exception(cz.da.@as());
			}
			if (outputStream == null)
			{
				throw new Exception(cz.da.aT());
			}

			// The offset is absolute in the rebuilt file, so data need not arrive in order.
			outputStream.Seek(args.GetOffset(), SeekOrigin.Begin);
			outputStream.Write(args.GetData(), 0, args.GetData().Length);
		}
	}

	private object syncRoot;

	private bool isWriting;

	private long partNumber;

	private LongPathFileStream outputStream;
}
