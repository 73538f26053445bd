/*
 * Restores into a stream taken from the status by merging block sources instead of patching a
 * working file. Execute lines up the base item's stream followed by one BlockCursor per diff file,
 * then walks the output in fixed-size blocks, taking each block from the newest source that has it
 * and zero-filling blocks none has. Output is written strictly in sequence, and progress is scaled
 * onto TotalSize per block. PreparingRequiredException from the base item falls back to the
 * inherited timer wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Command;

public class DiffRestoreStreamCommand : DiffRestoreCommand {
        /// <summary>
        /// No folder is passed; TotalSize is set from the streamed list's size.
        /// </summary>
        public DiffRestoreStreamCommand(CloudNode a, StreamedFileList b) : base(a, null, b) {
            TotalSize = b.GetSize();
        }

        public new StreamedFileList Run() {
            return (StreamedFileList) base.Run();
        }

        public void SetTarget(StreamedFileList fi) {
            base.SetTarget(fi);
        }

        protected override void Execute() {
            if (AttemptCount > 2) {
                throw new System.Exception(string.Format(Resources2.StringTable.GetString88(), AttemptCount));
            }

            StorageProviderBase ex = Settings.GetChildren();
            IOFile fileSystemObject = ex.ResolveItem(Run().path, true);
            try {
                // The output stream comes from the status and is disposed when this block ends,
                // including on the early return below.
                using (Stream outputStream = Run().GetOwner()) {
                RangeTracker bufCopyObserver = new RangeTracker();
                base.AddCancelledHandler((sender, e) => bufCopyObserver.Cancel());
                Stream inputStream;

                try {
                inputStream = fileSystemObject.OpenStreamWithProgress(bufCopyObserver);
                } catch(TorbeRo.Base.Exceptions.PreparingRequiredException) {
                    Logger.a(Resources2.StringTable.GetString91(), fileSystemObject);
                    Reset();
                    this.Worker.Execute();
                    return;
                }

                using (inputStream) {
                    // Index 0 holds the base, later indexes the diff files in list order, so a
                    // higher index is newer.
                    List<BlockLookup> diffContainers = new List<BlockLookup>();

                    var srcFileContainer = new StreamBlockSource(inputStream);
                    diffContainers.Add(srcFileContainer);

                    this.RestoredCount = 1;
                    foreach (string fileName in Run().fileNames) {
                        Logger.a(Resources2.StringTable.GetString92(), fileName);
                        StorageBlockReader headerWriter = new StorageBlockReader(ex, fileName, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword);
                        headerWriter.GetHeader();

                        EventHandler<HeaderEventArgs> eventHandler = new EventHandler<HeaderEventArgs>(this.OnHeaderRead);
                        headerWriter.HeaderRead += eventHandler;

                        BlockCursor diffReader = new BlockCursor(headerWriter);

                        diffContainers.Add(diffReader);
                        this.RestoredCount = checked (this.RestoredCount + 1);
                    }

                    int blockSize;
                    long dataSize;
                    // Block size and length come from the newest diff; with no diffs a 131072-byte
                    // block and the list's own size are used.
                    if (diffContainers.Count > 1) {
                        BlockCursor lastContainer = (BlockCursor) diffContainers[diffContainers.Count - 1];
                        blockSize = checked ((int)lastContainer.BlockSize);
                        dataSize = checked((long) lastContainer.Length);
                    } else {
                        blockSize = 131072;
                        dataSize = Run().GetSize();
                    }

                    srcFileContainer.SetBufferSize(blockSize);

                    // Example: dataSize 300000 and blockSize 131072 give ceil(2.29) = 3 blocks at
                    // 0, 131072 and 262144; with dataSize 0 the loop never runs.
                    for (int i = 0; i < Math.Ceiling(1.0*dataSize / blockSize); i++) {
                        // Progress for this block is TotalSize * currentPosition / dataSize,
                        // truncated, e.g. 1000 * 131072 / 300000 = 436, so it counts up to the
                        // block's start, not its end.
                        long currentPosition = checked ((long)i * (long)blockSize);
                        bool isBlockFound = false;
                        // Searches newest to oldest, so the first hit is the latest version of
                        // that block.
                        for (int j = diffContainers.Count - 1; j >= 0; j--) {
                            DataChunk block = diffContainers[j].FindBlock(currentPosition);
                            if (block != null) {
                                // A position mismatch is only logged; the write still goes to the
                                // current position.
                                if (outputStream.Position != currentPosition) {
                                    Logger.b(Resources2.StringTable.GetString97(), outputStream.Position, currentPosition);
                                }

                                outputStream.Write(block.Data, 0, block.Data.Length);

                                // hash
                                if(Logger.InfoEnabled) {
                                    // Diagnostic only: when info logging is on, the MD5 of each
                                    // written block, split into two Int64 values, is logged with
                                    // its source index and offset.
                                    byte[] hashedBytes = System.Security.Cryptography.MD5.Create().ComputeHash(block.Data, 0, block.Data.Length);
                                    long newHashedValueLeft = System.BitConverter.ToInt64(hashedBytes, 0);
                                    long newHashedValueRight = System.BitConverter.ToInt64(hashedBytes, 8);
                                    Logger.A(Resources2.StringTable.GetString98(), j, currentPosition, newHashedValueLeft, newHashedValueRight);
                                }

                                isBlockFound = true;
                                break;
                            }
                        }

                        // A missing block is logged and filled with zeros, so later writes keep their offsets.
                        if (!isBlockFound) {
                            Logger.b(Resources2.StringTable.GetString99(), currentPosition);
                            // Example: the third block above is 300000 - 262144 = 37856 bytes, not
                            // a full block.
                            int missingLength = (int) Math.Min((long) blockSize, dataSize - currentPosition);
                            outputStream.Write(new byte[missingLength], 0, missingLength);
                        }
                        ((DiffRestoreCommand)(this)).ApplyPosition(checked ((long)(1.0 * TotalSize * currentPosition / dataSize)));
                    }

                    // The final length is compared with dataSize and a mismatch is logged, not
                    // thrown.
                    if (outputStream.Position != dataSize) {
                        Logger.b(Resources2.StringTable.GetString100(), outputStream.Position, dataSize);
                    }

                    outputStream.Flush();
                }
            }
            }
            catch {
                // Failures disarm any entry timers and are rethrown.
                GetUseCompression();
                throw;
            }
        }

        public override CommandType CommandKind() {
            return CommandType.DiffRestoreStream;
        }
}
