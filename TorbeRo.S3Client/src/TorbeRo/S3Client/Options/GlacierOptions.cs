/*
 * Holds Glacier transfer and job settings, with defaults set in the constructor; every duration is
 * stored as whole seconds.
 */
using System;
using System.Reflection;

using TorbeRo.S3Client.ImportExport;

namespace TorbeRo.S3Client.Options
{
    [Serializable]
    [Obfuscation]
    public class GlacierOptions
    {

        public long ChunkSize { get; set; }

        public bool UseParallelUpload { get; set; }

        public GlacierRetrievalRateLimits RetrievalRateLimitType { get; set; }

        public double PeakRetrievalRateLimit { get; set; }

        public bool FlatMode { get; set; }

        public int EstimatedJobDuration { get; set; }

        public int JobPollInterval { get; set; }

        public int S3ArchivedToGlacierPollInterval { get; set; }

        public int JobPollIntervalDispersionFactor { get; set; }

        public int MaxAbsoluteJobPollIntervalDispersion { get; set; }
        public int InventoryRetrievalItemsLimit { get; set; }

        public GlacierOptions()
        {
            // The 8 MiB chunk default is 8388608 bytes; parallel upload is on, there is no
            // retrieval rate limit and flat mode is off.
            ChunkSize = 8L * 1024 * 1024;
            UseParallelUpload = true;
            RetrievalRateLimitType = GlacierRetrievalRateLimits.No;
            FlatMode = false;
            // 4 hours is 14400 seconds, 20 minutes is 1200 and 30 minutes is 1800; the int casts
            // are exact because each span is a whole number of seconds.
            EstimatedJobDuration = (int)TimeSpan.FromHours(4).TotalSeconds;
            JobPollInterval = (int)TimeSpan.FromMinutes(20).TotalSeconds;
            S3ArchivedToGlacierPollInterval = (int)TimeSpan.FromMinutes(30).TotalSeconds;
            JobPollIntervalDispersionFactor = 20;
            MaxAbsoluteJobPollIntervalDispersion = (int)TimeSpan.FromMinutes(20).TotalSeconds;
            InventoryRetrievalItemsLimit = 10000000;
        }
    }
}
