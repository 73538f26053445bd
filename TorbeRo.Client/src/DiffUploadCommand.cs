/*
 * Uploads the settings file as an encrypted, chunked block stream and then uploads the block
 * stream's inner stream as a second file. The encryption context held in Status supplies the
 * rounds, key words, block size and encryption flag. Execute opens the file and wraps it in an
 * EncryptedBlockStream and then a ChunkWriter. It writes the chunks to one policy file, and each
 * write the writer reports sets that segment's length on the block stream. Reset then writes the
 * inner stream to a second file while the block stream is still open. UploadedBytes keeps the base
 * position reached, and Position adds it on top.
 */
using System;
using TorbeRo.Client.Chunks;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Command;
using System.IO;
using Resources2;

public class DiffUploadCommand : CommandBase {

    private const int upsize = 4;
    private const int SIZEPERFILE = 50000;

    /// <summary>
    /// Stores the encryption context as Status, starts with default encryption settings and
    /// compression off, and marks the command suspended.
    /// </summary>
    public DiffUploadCommand(CloudNode remoteStorage, StorageFolder dataSource, EncryptionContext context)
        :base(remoteStorage, dataSource) {
        SetStatus(context);
        SetEncryptionSettings(new EncryptionSettings());
        SetUseCompression(false);
        SetSuspended(true);
    }

    #region data

    public long UploadedBytes;

    /// <summary>
    /// Status cast to EncryptionContext; the explicit cast throws InvalidCastException if Status
    /// holds any other type.
    /// </summary>
    public new EncryptionContext Run { get { return (EncryptionContext)Status; } }

    public const string DataPrefix = "cbdata", DiffExtension = ".cbdiff";

    #endregion

    #region fields

    /// <summary>
    /// Assigned in Execute and read by Reset, which Execute calls before the block stream is
    /// disposed.
    /// </summary>
    private EncryptedBlockStream bfile;

    #endregion

    public override bool IsReadOnly()
    {
            return true;
        }

    public override long Position
    {
        get
        {
            // The checked sum throws OverflowException instead of wrapping past long.MaxValue.
            return checked(base.Position + UploadedBytes);
        }
    }

    protected override void Execute()
    {

        if (Run.GetTransform() != null)
        {
            // The item cache is resolved only when the context has a transform.
            ItemCache.ResolveFrom(Settings, Policy, Run.GetTransform());
        }

        bool searchResult = true;
        EncryptionContext dfile = Run;

        // Per-upload settings take encryption flag, password, algorithm and key size from the
        // context's owner, with SIZEPERFILE as the last argument.
        EncryptionSettings encryptionSettingsIter = new EncryptionSettings(dfile.GetOwner().UseEncryption,
                                                                             dfile.GetOwner().Password,
                                                                             dfile.GetOwner().Algorithm,
                                                                             dfile.GetOwner().KeySize,
                                                                             SIZEPERFILE);

        Logger.Write("Starting backup of file {0} to {1}", new object[] { Policy.Key, dfile.GetBlockSize(), dfile.IsEncrypted() ? StringTable.GetString166() : StringTable.GetString165(), EncryptionSettings.IsEncryptionUsed(dfile.GetOwner()) ? StringTable.GetString166() : StringTable.GetString165() });

        using (Stream stream = ((IOFile)Settings).OpenReadStream())
        {
            long streamLength = ((IOFile)Settings).GetBaseSize();

            using (bfile = new EncryptedBlockStream(stream, dfile.GetRounds(), upsize, dfile.GetKeyWords(), encryptionSettingsIter, dfile.IsEncrypted(), searchResult, dfile.GetBlockSize()))
            {
                // The writer's unit count is rounds times upsize, e.g. 3 rounds give 3 × 4 = 12.
                using (ChunkWriter chunkstream = new ChunkWriter(bfile, encryptionSettingsIter, dfile.IsEncrypted(), checked(dfile.GetRounds() * upsize)))
                {

                    chunkstream.BytesWrote += (sender, e) =>
                    {
                        // The checked cast throws OverflowException when a reported length does
                        // not fit in uint.
                        bfile.SetSegmentLength(e.Index, checked((uint)e.Length));
                    };
                    IOFile rdd = Policy.GetFile(StringTable.GetString167());
                    rdd.WriteSmartStream(chunkstream, streamLength, DateTime.UtcNow, this);

                    // The block stream must agree with the bytes processed, otherwise the upload
                    // fails with an exception naming the target file.
                    if (!bfile.ValidateTotalLength(ProcessedBytes))
                        throw new System.Exception(String.Format("Failed to create file {0}", StringTable.GetString167()));

                    // Records the base position reached by the data upload.
                    this.UploadedBytes = base.Position;

                    // Resolves to the Reset declared below, which runs while bfile is still open
                    // inside these using blocks.
                    Reset();

                }
            }
        }
    }

    public new virtual void Reset()
    {
        // Writes the block stream's inner stream, using its full Length, to a second policy file;
        // the using block then disposes that inner stream.
        using (Stream memstream = bfile.GetInnerStream())
        {
            IOFile rddc = Policy.GetFile(StringTable.GetString169());
            rddc.WriteSmartStream(memstream, memstream.Length, DateTime.UtcNow, this);
        }
    }

    protected virtual IChunkUpload CreateChunkUploader()
    {
        throw new NotImplementedException("Chunk upload is not implemented");
    }

    public override CommandType CommandKind()
    {
            return CommandType.DiffUpload;
        }

    /// <summary>
    /// The same base size that Execute passes as the stream length for the data upload.
    /// </summary>
    public override long TotalBytes()
    {
            return ((IOFile)Settings).GetBaseSize();
        }
}
