using System;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

/// <summary>
/// Diff upload with hash computation and save of uploaded parts.
/// </summary>
public class DiffUploadCommand : CommandBase
{
	/// <summary>
	/// Multiplies the block size into the transform block size and is also passed to
	/// DiffHashStream.
	/// </summary>
	private static readonly int BlockHashSize = 4;

	/// <summary>
	/// Iteration count used for key derivation by the upload encryption settings.
	/// </summary>
	private static readonly int EncryptionIterations = 50000;

	/// <summary>
	/// Gets the diff upload parameters.
	/// </summary>
	/// <value>The diff upload parameters.</value>
	public new DiffUploadParameters GetUseCompression()
	{
		return (DiffUploadParameters)CommandParameters;
	}

	/// <summary>
	/// Gets a value indicating whether this instance supports progress.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance supports progress; otherwise, <c>false</c>.
	/// </value>
	public override bool SupportInProgress
	{
		get { return true; }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DiffUploadCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="parameters">The parameters.</param>
	public DiffUploadCommand(FileSystemItem source, DestinationItem destination, DiffUploadParameters parameters)
		: base(source, destination)
	{
		CommandType = CommandType.DiffUpload;
		CommandParameters = parameters;

		// These base-level settings turn off the shared encryption and compression. The diff path
		// builds its own from the parameters, and the pending flag is set for this command.
		SetEncryptionSettings(new TorbeRo.Base.Encryption.EncryptionSettings());
		SetUseCompression(false);
		SetPending(true);
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		long chunkSize = ClientSettings.GetInstance().GetOptions().AdvancedOptions.ChunkSize;
		bool useParallel = ClientSettings.GetInstance().GetOptions().AdvancedOptions.UseParallelUpload;
		bool saveChunkState = true;

		DiffUploadParameters parameters = GetUseCompression();

		EncryptionSettings encryptionSettings = new TorbeRo.Base.Encryption.EncryptionSettings(
			parameters.GetEncryption().UseEncryption, parameters.GetEncryption().Password,
			parameters.GetEncryption().Algorithm, parameters.GetEncryption().KeySize, EncryptionIterations);

		ClientLog.Info(cz.da.at(), Destination.GetLocalPath(), parameters.GetVersion(), parameters.IsCompressed() ? cz.da.au() : cz.da.aU(),
			EncryptionSettings.IsEncryptionUsed(parameters.GetEncryption()) ? cz.da.au() : cz.da.aU());

		// Stream chain: the source feeds the hashing stream, which feeds the encrypting and
		// compressing stream. Each chunk read marks its range uploaded in the hashes.
		using (Stream sourceStream = ((FileSource)Source).OpenStream())
		using (hashStream = new DiffHashStream(sourceStream, parameters.GetBlockSize(), BlockHashSize, parameters.GetBlockHashes(), encryptionSettings, parameters.IsCompressed(), saveChunkState, parameters.GetVersion()))
		using (TransformStream stream = new TransformStream(hashStream, encryptionSettings, parameters.IsCompressed(), parameters.GetBlockSize() * BlockHashSize))
		{
			stream.AddChunkHandler(new EventHandler<ChunkReadEventArgs>(this.OnChunkRead));

			if (Destination is ServerItem)
			{
				// For a server, the data file is written first, then the hashes. Bytes sent are
				// the sum of both file sizes.
				FileSource dataFile = Destination.GetFile(cz.da.aV());
				dataFile.Write(stream, ((FileSource)Source).GetLength(), DateTime.UtcNow, this);

				IsPending();

				try
				{
					ReportDataBytesSent(Destination.GetFile(cz.da.aV()).GetLength() + Destination.GetFile(cz.da.av()).GetLength());
				}
				catch (Exception ex)
				{
					ClientLog.Error(cz.da.R(), ex);
					throw;
				}
			}
			else
			{
				// A derived class must override this. The base version throws.
				IChunkUpload chunksUploader = GetEncryptionSettings();
				// Int64.MaxValue is passed as the length, so the end is set by the inner stream.
				using (VirtualChunkStream virtualStream = new VirtualChunkStream(stream, Int64.MaxValue, chunkSize, null, false))
				{
					ChunkUploadProcessor processor = new ChunkUploadProcessor(virtualStream, useParallel, true, chunksUploader);
					// Hashes are saved only when the processor reports completion.
					processor.AddCompletedHandler(new EventHandler(this.OnChunksCompleted));
					// Byte count is the block size times the number of known block hashes. For
					// example, 4096 × 100 = 409600; the long cast keeps the product from
					// overflowing int.
					processor.Process((((Int64)parameters.GetBlockSize()) * parameters.GetBlockHashes().Length), this);
				}
			}
		}
	}

	/// <summary>
	/// Commits uploaded changes by saving the block hash data.
	/// </summary>
	public new virtual void IsPending()
	{
		// The hash snapshot is written to its own file on the destination.
		using (Stream bytesStream = hashStream.GetHashes())
		{
			FileSource dataFile = Destination.GetFile(cz.da.av());
			dataFile.Write(bytesStream, bytesStream.Length, DateTime.UtcNow, this);
		}
	}

	/// <summary>
	/// Handles the completion of the chunk upload.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	private void OnChunksCompleted(object sender, EventArgs e)
	{
		this.IsPending();
	}

	/// <summary>
	/// Gets the chunks uploader.
	/// </summary>
	/// <returns></returns>
	protected new virtual IChunkUpload GetEncryptionSettings()
	{
		throw new NotImplementedException(cz.da.aW());
	}

	/// <summary>
	/// Gets the size.
	/// </summary>
	/// <value>The size.</value>
	public override long Size
	{
		get { return ((FileSource)Source).GetLength(); }
	}

	/// <summary>
	/// Handles a chunk read from the upload stream.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="ChunkReadEventArgs"/> instance containing the event data.</param>
	private void OnChunkRead(object sender, ChunkReadEventArgs e)
	{
		// The chunk length is cast to UInt32 for the hash stream.
		this.hashStream.MarkUploaded(e.GetOffset(), (UInt32)e.GetLength());
	}

	private DiffHashStream hashStream;
}
