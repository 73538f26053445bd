using log4net.Core;

namespace log4net.Appender
{
    /// <summary>
    /// A memory appender that keeps only the last EventListSize events: each event past that pushes
    /// out the oldest one. Zero or less keeps every event.
    /// </summary>
    public class RollingMemoryAppender : MemoryAppender
    {
        public int EventListSize { get; set; }

        protected override void Append(LoggingEvent loggingEvent)
        {
            lock (this.m_eventsList.SyncRoot)
            {
                base.Append(loggingEvent);
                if (this.EventListSize > 0 && this.m_eventsList.Count > this.EventListSize)
                {
                    this.m_eventsList.RemoveRange(0, this.m_eventsList.Count - this.EventListSize);
                }
            }
        }
    }
}
