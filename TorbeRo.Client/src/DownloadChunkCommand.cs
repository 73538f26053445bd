/*
 * Copies one indexed range of a source item into a file in the target folder, named from the
 * location path and the chunk owner. Progress reaches the parent ParallelCopyCommand as per-event
 * byte deltas, and a failed write removes the partial file before rethrowing.
 */
using System;
using System.IO;
using TorbeRo.Client.Command;

public class DownloadChunkCommand : CommandBase {
    private ParallelCopyCommand parallelCommand;
    private long processedBytes;

    public DownloadChunkCommand(IOFile gn, LocalFolder gh, IndexedItem fe, ParallelCopyCommand er) : base(gn, gh) {
        if (fe == null) {
            throw new ArgumentNullException(Resources2.StringTable.GetString72());
        }
        SetStatus(fe);
        base.AddProgressListener(new EventHandler<ProgressEventArgs>(this.OnChunkProgress));
        this.parallelCommand = er;
    }

    /// <summary>
    /// Turns cumulative positions into deltas. Example: positions 100 then 250 pass 100 and then
    /// 150. The delta is passed on even when it is zero or negative, while processedBytes only
    /// grows.
    /// </summary>
    private void OnChunkProgress(object obj, ProgressEventArgs cy2) {
        long num = checked(cy2.GetPosition() - this.processedBytes);
        if (num > 0L) {
            this.processedBytes = checked(this.processedBytes + num);
        }
        this.parallelCommand.SetKnownSize(num);
    }

    private IndexedItem ChunkInfo() {
        return (IndexedItem) Status;
    }

    public override string Description() {
        return string.Format(Resources2.StringTable.GetString73(), base.Description(), ChunkInfo().GetOwner(), ChunkInfo().GetItem());
    }

    protected virtual Stream OpenChunkStream(ChunkRange range) {
        return ((IRangeStreamSource) location).OpenRange(ChunkInfo().GetItem().A(), ChunkInfo().GetItem().b(), this);
    }

    protected override void Execute() {
        Logger.a(Resources2.StringTable.GetString74(), Description());
        string targetName = Reset();
        IOFile cI = target.GetFile(targetName);

        try {
            // Reset per attempt so a retry's deltas start from its own first position.
            this.processedBytes = 0L;
            using (Stream stream = OpenChunkStream(ChunkInfo().GetItem())) {
                cI.WriteSmartStream(stream, stream.Length, ((IOFile) location).GetLastWriteTime(), this);
            }
        } catch {
            // The partial target file is removed with this command before the error is rethrown.
            cI.RemoveWith(this);
            throw;
        }
    }

    public override long TotalBytes() {
        return ((IndexedItem) Status).GetItem().b();
    }

    public override CommandType CommandKind() {
        return CommandType.DownloadChunk;
    }

    public override bool IsEnabled() {
        return false;
    }

    /// <summary>
    /// Builds the target file name from the location path and the chunk owner; Execute uses it for
    /// the destination.
    /// </summary>
    public string Reset() {
        return string.Format(Resources2.StringTable.GetString46(), location.Path, ChunkInfo().GetOwner());
    }
}
