/*
 * Rebuilds a file from a base item plus an ordered list of diff files. Execute writes into a
 * working file named after the target key: the base item's stream goes through Base64Helper.A
 * first, then each diff file's blocks are written at their own offsets and the file length is set
 * from that diff. If opening the base item throws PreparingRequiredException, Reset instead arms
 * one System.Threading.Timer per involved item and starts the TimerTask. Each entry's timer
 * re-checks it until it matches this command and is removed; when none remain, all timers are
 * disarmed and the worker stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Client.Command;

public class DiffRestoreCommand : CommandBase {
        /// <summary>
        /// Key for the timers list: pairs a schedule entry with a snapshot of its due time and a
        /// sequence number that breaks ties.
        /// </summary>
        private class TimerEntry {
            /// <summary>
            /// Shared by every TimerEntry; Interlocked.Increment gives each new entry a distinct,
            /// increasing value even when entries are created on several threads.
            /// </summary>
            private static int sequenceCounter;

            private IScheduleEntry entry;

            private int sequence;

            /// <summary>
            /// Snapshot of NextRun used for ordering; it may only change while the entry is out of
            /// the sorted list, because SortedList keeps the position it computed at insertion.
            /// </summary>
            private System.DateTime dueTime;

            public TimerEntry(IScheduleEntry fp)
            {
                SetSequence(Interlocked.Increment(ref sequenceCounter));
                SetEntry(fp);
                SetDueTime(fp.NextRun);
            }

            public IScheduleEntry GetEntry()
            {
                return this.entry;
            }

            private void SetEntry(IScheduleEntry fp)
            {
                this.entry = fp;
            }

            public int GetSequence()
            {
                return this.sequence;
            }

            private void SetSequence(int num)
            {
                this.sequence = num;
            }

            public System.DateTime GetDueTime()
            {
                return this.dueTime;
            }

            public void SetDueTime(System.DateTime dateTime)
            {
                this.dueTime = dateTime;
            }
        }

        private class TimerEntryComparer : IComparer<TimerEntry> {

            /// <summary>
            /// Orders by due time, then by sequence. Example: two entries due at the same instant
            /// with sequences 4 and 7 compare as -3, so the earlier-created one sorts first and Add
            /// never meets an equal key, which SortedList rejects.
            /// </summary>
            public int Compare(TimerEntry x, TimerEntry y) {
                int result = x.GetDueTime().CompareTo(y.GetDueTime());
                if (result != 0) {
                    return result;
                }
                return checked (x.GetSequence() - y.GetSequence());
            }
        }

        private LocalFileStream outputStream;

        /// <summary>
        /// Pending entries ordered by due time, so the last key is the latest due. Every access is
        /// under lock(timers) because timer callbacks run on thread-pool threads.
        /// </summary>
        private SortedList<TimerEntry, Timer> timers;

        /// <summary>
        /// One-based number of the diff file being applied; OnHeaderRead requires each header's
        /// Trailer to equal it.
        /// </summary>
        protected int RestoredCount;

        protected long TotalSize;

        public DiffRestoreCommand(CloudNode a, StorageFolder b, FileListInfo c) : base(a, b) {
            this.timers = new SortedList<TimerEntry, Timer>(new TimerEntryComparer());

            if (a == null) {
                throw new System.ArgumentNullException(Resources2.StringTable.GetString83());
            }
            if (c == null) {
                throw new System.ArgumentNullException(Resources2.StringTable.GetString84());
            }
            SetTarget(c);

            // A TimerTask wrapping this command becomes the execution context; the following lines
            // treat Worker as that timed task and hook OnIntervalRequested to it.
            base.SetExecutionContext(new TimerTask(this));
            // The scheduled flag is cleared after the task is attached.
            this.Worker.SetScheduled(false);
            ((ITimedWorkItem)this.Worker).AddTimestampListener(new System.EventHandler<CountChangedEventArgs>(this.OnIntervalRequested));

            // On cancellation every per-entry timer is disarmed.
            this.AddCancelledHandler(new System.EventHandler(this.OnStopped));

            TotalSize = c.GetSize();
        }

        /// <summary>
        /// Tells the TimerTask how long to wait: null, which stops it, once no entries remain,
        /// otherwise the time until the latest entry's NextRun capped at 1000 ms. Example: a latest
        /// NextRun 3.5 s away gives 1000; 400 ms away gives 400.
        /// </summary>
        private void OnIntervalRequested(object obj, CountChangedEventArgs fn) {
            System.Nullable<System.DateTime> num = IsSuspended();
            if (num == null) {
                fn.Count(null);
                return;
            }
            System.TimeSpan timeSpan = num.Value - System.DateTime.UtcNow;
            double value = timeSpan.TotalMilliseconds;
            if (value > 1000.0) {
                value = 1000.0;
            }
            fn.Count(new int?(checked ((int) value)));
        }

        public FileListInfo Run() {
            return (FileListInfo) Status;
        }

        protected void SetTarget(FileListInfo fi) {
            base.SetStatus(fi);
        }

        /// <summary>
        /// Calls Trigger on the entry first, then records it with a timer due at 0 ms and no
        /// period, so OnTimer runs once promptly and re-arms itself. Timer creation and Add share
        /// one lock, so a callback that fires at once blocks until its entry is in the list and can
        /// find it.
        /// </summary>
        private void Schedule(IScheduleEntry fp) {
            fp.Trigger();
            lock (timers)
            {
                TimerEntry entry = new TimerEntry(fp);
                System.Threading.Timer value = new Timer(this.OnTimer, entry, 0, -1);
                timers.Add(entry, value);
            }
        }

        /// <summary>
        /// Schedules the base item and, for each diff file name, both items ResolveItems returns;
        /// with two diff files that makes five entries.
        /// </summary>
        protected void Reset() {
            StorageProviderBase ex = Settings.GetChildren();
            IOFile fileSystemObject = ex.ResolveItem(Run().path, true);

            // add self
            Schedule((IScheduleEntry) fileSystemObject);
            // add all children
            foreach (string text in Run().fileNames) {
                StorageBlockReader.ResolveItems(ex, text, out IOFile gn, out IOFile gn2);
                Schedule((IScheduleEntry) gn);
                Schedule((IScheduleEntry) gn2);
            }
        }

        /// <summary>
        /// Disarms every per-entry timer with Change(-1, -1) but leaves the entries in the list;
        /// used on completion, failure and cancellation.
        /// </summary>
        protected void GetUseCompression() {
            Logger.a(Resources2.StringTable.GetString85());
            lock (timers)
            {
                foreach (Timer current in timers.Values)
                {
                    current.Change(-1, -1);
                }
            }
        }

        /// <summary>
        /// Runs once per entry firing. A matching entry is dropped; otherwise it is taken out,
        /// given its current NextRun as due time and put back so the order stays right, and its
        /// timer is re-armed after Priority milliseconds. Example: Priority 2000 means the next
        /// check comes 2 s later.
        /// </summary>
        private void OnTimer(object obj) {
            try {
                TimerEntry eBVar = (TimerEntry) obj;
                if (eBVar.GetEntry().Matches(this)) {
                    Logger.a(Resources2.StringTable.GetString86(), eBVar.GetEntry());
                    lock (timers)
                    {
                        timers.Remove(eBVar);
                    }
                } else {
                    lock (timers)
                    {
                        Timer value = timers[eBVar];
                        timers.Remove(eBVar);
                        IScheduleEntry fileProcessing = eBVar.GetEntry();
                        eBVar.SetDueTime(fileProcessing.NextRun);
                        timers.Add(eBVar, value);
                        value.Change(eBVar.GetEntry().Priority, -1);
                        System.TimeSpan timeSpan = TimeSpan.FromMilliseconds((double)eBVar.GetEntry().Priority);

                        Logger.a(Resources2.StringTable.GetString87(), eBVar.GetEntry().NextRun
                            .ToLocalTime(), timeSpan, eBVar.GetEntry());
                    }
                }

                // Checked after every tick, so the tick that removes the last entry disarms all
                // timers and stops the worker.
                bool canDispose = true;
                lock(timers) {
                    if(timers.Count != 0) {
                        canDispose = false;
                    }
                }
                if(canDispose) {
                    // time to stop
                    GetUseCompression();
                    ((TaskBase)this.Worker).Stop();
                    Logger.a(Resources2.StringTable.GetString80(), this);
                }
            } catch(System.Exception e) {
                SetLastError(e);
                GetUseCompression();
                ((TaskBase)this.Worker).Stop();
                string message = string.Format(Resources2.StringTable.GetString82(), this);
                Logger.b(message, e);
            }
        }

        protected override void Execute() {
            // Any AttemptCount above 2 throws before a file is touched.
            if (AttemptCount > 2) {
                throw new System.Exception(string.Format(Resources2.StringTable.GetString88(), AttemptCount));
            }

            StorageProviderBase ex = Settings.GetChildren();
            IOFile fileSystemObject = ex.ResolveItem(Run().path, true);

            string text;
            // The target comes from the status owner string when it is set, otherwise from
            // PathHelper.B applied to the source path and the provider's delimiter.
            if (string.IsNullOrEmpty(Run().GetOwner())) {
                text = PathHelper.B(Run().path, ex.GetSettings().DefaultPathDelimiter);
            } else {
                text = Run().GetOwner();
            }

            IOFile fileSystemObject2 = Policy.GetFile(text);
            // The restore goes into a separate working file named after the target key plus a
            // suffix, not into the target itself.
            NativeFile alphaFileInfo = new NativeFile(fileSystemObject2.Key + Resources2.StringTable.GetString89());
            IFileSystemEntry alphaFileEntry = alphaFileInfo;
            using (LocalFileStream fileStream = FileOperations.A(alphaFileEntry.c() + Resources2.StringTable.GetString90(), 65536, System.IO.FileOptions.DeleteOnClose)) {
                try {
                    RangeTracker bufCopyObserver = new RangeTracker();
                    long offset = 0L;
                    // RandomAccess matches the seeks WriteBlock makes; the working file gets
                    // FileAttributes.Hidden ORed into its attributes while it is written.
                    using (outputStream = new LocalFileStream(alphaFileEntry.c(), System.IO.FileMode.OpenOrCreate,
                        System.IO.FileAccess.Write, System.IO.FileShare.Read, 65536,
                        System.IO.FileOptions.RandomAccess)) {

                        alphaFileEntry.A(alphaFileEntry.a() | System.IO.FileAttributes.Hidden);
                        EventHandler<ProgressEventArgs> handler = null;
                        // Cancelling the command cancels the tracker that OpenStreamWithProgress
                        // receives.
                        base.AddCancelledHandler((sender, e) => bufCopyObserver.Cancel());

                        System.IO.Stream inputStream;
                        try {
                            inputStream = fileSystemObject.OpenStreamWithProgress(bufCopyObserver);
                        } catch (TorbeRo.Base.Exceptions.PreparingRequiredException) {
                            Logger.a(Resources2.StringTable.GetString91(), fileSystemObject);
                            Reset();
                            this.Worker.Execute();
                            return;
                        }
                        using (inputStream) {
                            Base64Helper.A(inputStream, outputStream, this);
                        }

                        // Progress for the diff files is reported past this starting offset.
                        offset = ((RangeTracker)this).Run();
                        this.RestoredCount = 1;
                        foreach (string text2 in this.Run().fileNames) {
                            Logger.a(Resources2.StringTable.GetString92(), text2);
                            StorageBlockReader headerWriter = new StorageBlockReader(ex, text2, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.DecryptionPassword);

                            // The handler is built once and reused for every reader; it captures
                            // the variable offset, not its value, so after offset grows by a
                            // reader's Position the next reader continues from there. Example:
                            // start offset 1000 and a first reader ending at Position 300 make the
                            // second reader's position 50 report 1350.
                            EventHandler<ProgressEventArgs> handlerFileProcessedBytes = handler ?? (handler = (sender, e) => ApplyPosition(checked(offset + e.GetPosition())));

                            headerWriter.ProgressChanged += handlerFileProcessedBytes;
                            headerWriter.HeaderRead += new EventHandler<HeaderEventArgs>(this.OnHeaderRead);
                            // Blocks land where their Offset says, so a later diff overwrites
                            // bytes an earlier one wrote in the same range.
                            foreach (DataChunk current in headerWriter.EnumerateBlocks()) {
                                this.WriteBlock(current);
                            }

                            ((System.IO.Stream)outputStream).SetLength(headerWriter.Length);
                            Logger.a(Resources2.StringTable.GetString93(), RestoredCount);
                            RestoredCount = checked (RestoredCount + 1);
                            offset = checked (offset + headerWriter.Position);
                        }
                    }

                    // Hidden is cleared only after every diff file has been applied.
                    alphaFileEntry.A(alphaFileEntry.a() & ~System.IO.FileAttributes.Hidden);
                    IFileSystemEntry fpCopyFilePathInfo = new NativeFile(fileSystemObject2.Key);
                    if (fpCopyFilePathInfo.ak()) {
                        fpCopyFilePathInfo.aK();
                    }
                    alphaFileInfo.a(fileSystemObject2.Key);
                } catch {
                    // On any failure the entry timers are disarmed, aK is called on the working
                    // file and the exception is rethrown unchanged.
                    GetUseCompression();
                    alphaFileEntry.aK();
                    throw;
                }
            }
        }

        public override bool IsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Enforces the order of diff files: the first applied must carry Trailer 1, the second 2,
        /// and so on; a header with Trailer 3 while RestoredCount is 2 throws.
        /// </summary>
        protected void OnHeaderRead(object obj, HeaderEventArgs fileSuccessArguments) {
            Logger.a(Resources2.StringTable.GetString94(), fileSuccessArguments.Header.Trailer);
            if (fileSuccessArguments.Header.Trailer != this.RestoredCount) {
                throw new System.Exception(string.Format(Resources2.StringTable.GetString95(), fileSuccessArguments.Header.Trailer, this.RestoredCount));
            }
        }

        /// <summary>
        /// Usable only inside Execute, where outputStream is the open working file; writes the
        /// whole block at its absolute offset.
        /// </summary>
        private void WriteBlock(DataChunk fb) {
            if (this.outputStream == null) {
                throw new System.Exception(Resources2.StringTable.GetString96());
            }
            outputStream.Seek(fb.Offset, System.IO.SeekOrigin.Begin);
            outputStream.Write(fb.Data, 0, fb.Data.Length);
        }

        public override CommandType CommandKind() {
            return CommandType.DiffRestore;
        }

        /// <summary>
        /// Returns NextRun of the entry with the latest due-time snapshot, or null when none
        /// remain; the value is read live from the entry, so it can differ from the snapshot used
        /// for sorting.
        /// </summary>
        internal System.Nullable<System.DateTime> IsSuspended() {
            lock (timers)
            {
                if (timers.Count == 0) {
                    return null;
                }

                return timers.Keys[timers.Count - 1].GetEntry().NextRun;
            }
        }

        public override long TotalBytes()
        {
            return TotalSize;
        }

        private void OnStopped(object sender, System.EventArgs e) {
            GetUseCompression();
        }
}
