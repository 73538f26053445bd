using System.Collections.Generic;

namespace TorbeRo.Client.Log
{
    /// <summary>
    /// The records of one log file, as a log source returns them grouped by the file they came from.
    /// </summary>
    public class LogSegment
    {
        public LogSegment(string fileName, List<BaseLogRecord> logs)
        {
            FileName = fileName;
            Logs = logs;
        }

        public string FileName { get; private set; }

        public List<BaseLogRecord> Logs { get; private set; }
    }
}
