/*
 * Serializable snapshot of request and traffic figures: two costs as doubles, a success count and
 * a failure count for each of eight request kinds, inbound and outbound totals, and a running
 * time. It holds data only; nothing here derives the costs from the counts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TorbeRo.Drive.Remote
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class TrafficDetails
    {
        public double RequestsCost { get; set; }
        public double TrafficCost { get; set; }

        /// <summary>
        /// Every long counter, including Inbound and Outbound, starts at zero, and RunningTime
        /// starts at TimeSpan.Zero until set.
        /// </summary>
        public long GetRequestsSuccess { get; set; }
        public long GetRequestsFailed { get; set; }
        public long PutRequestsSuccess { get; set; }
        public long PutRequestsFailed { get; set; }
        public long ListRequestsSuccess { get; set; }
        public long ListRequestsFailed { get; set; }
        public long HeadRequestsSuccess { get; set; }
        public long HeadRequestsFailed { get; set; }
        public long PostRequestsSuccess { get; set; }
        public long PostRequestsFailed { get; set; }
        public long DeleteRequestsSuccess { get; set; }
        public long DeleteRequestsFailed { get; set; }
        public long CopyRequestsSuccess { get; set; }
        public long CopyRequestsFailed { get; set; }
        public long OtherRequestsSuccess { get; set; }
        public long OtherRequestsFailed { get; set; }

        public long Inbound { get; set; }
        public long Outbound { get; set; }

        public TimeSpan RunningTime { get; set; }
    }
}
