using System;
using System.Collections.Generic;

namespace TorbeRo.Client.Log
{
    /// <summary>
    /// States of a log loader: Ready after a recount, Loading while files are read, Stopped after a
    /// stop, Completed once every counted file was read.
    /// </summary>
    public enum LoaderState
    {
        Ready,
        Loading,
        Stopped,
        Completed
    }

    /// <summary>
    /// One log file known to a loader: its key, the date it covers (null when unknown), and whether
    /// it was read or left out of the current range.
    /// </summary>
    public class CacheEntry
    {
        private readonly string key;
        private readonly DateTime? date;
        private bool loaded;
        private bool excluded;

        public CacheEntry(string key, DateTime? date)
        {
            this.key = key;
            this.date = date;
        }

        public string GetKey() { return key; }

        public DateTime? GetDate() { return date; }

        public bool IsLoaded() { return loaded; }

        public void SetLoaded(bool value) { loaded = value; }

        public bool IsExcluded() { return excluded; }

        public void SetExcluded(bool value) { excluded = value; }
    }

    /// <summary>
    /// The records read from one log file.
    /// </summary>
    public class RecordsEventArgs : EventArgs
    {
        public RecordsEventArgs(List<BaseLogRecord> records)
        {
            Records = records;
        }

        public List<BaseLogRecord> Records { get; private set; }
    }
}
