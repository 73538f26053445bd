/*
 * Base for chunk uploads. Its parameters are required and hold the destination file, the full
 * destination, and the chunk.
 */
using System;

using TorbeRo.Base;

using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public abstract class UploadChunkCommand : CommandBase
{
    protected UploadChunkCommand(FileSystemItem item, DestinationItem dest, UploadChunkParameters parameters)
        : base(item, dest)
    {
        CommandType = CommandType.UploadChunk;

        if (parameters == null) throw new ArgumentNullException("parameters");
        CommandParameters = parameters;
    }

    public new UploadChunkParameters GetEncryptionSettings() { return (UploadChunkParameters) CommandParameters; }
    /// <summary>
    /// Reports the chunk's size, not the whole file's.
    /// </summary>
    public override long Size { get { return GetEncryptionSettings().Chunk.Size; } }

    public override string DestinationToString() {
        return base.DestinationToString();
    }
    public override void OnProgress(ProgressEventArgs e) {
        base.OnProgress(e);
    }

    public override string ObjectToString() {
        return base.ObjectToString();
    }

    public override string SourceToString() {
        // Appends the chunk's ChunkData to the base description.
        return base.SourceToString() + "SendMem:" + GetEncryptionSettings().Chunk.ChunkData;
    }

    public override string ToString() {
        return base.ToString();
    }

    protected override void Execute() {
        try {
            // The finally block disposes a disposable chunk whether or not the upload throws, so a
            // chunk is good for a single Execute.
            GetEncryptionSettings().DestFile.UploadChunk(GetEncryptionSettings().DestFull, GetEncryptionSettings().Chunk, this);
        }
        finally {
            if (GetEncryptionSettings().Chunk is IDisposable) {
                ((IDisposable)GetEncryptionSettings().Chunk).Dispose();
            }
        }
    }
}
