/*
 * Checks Glacier retrieval requests against a configured peak rate and records them, with one
 * tracker per account. ForGlacierSettings and ForS3Settings build the account key from AWSKey, or
 * from the SGSettings account id and login formatted with StringTable.mf() when SGSettings is
 * present. Both pass it to ForAccount, which hands out one shared instance per key from a static
 * dictionary. Each tracker owns a DayLedger that is advanced once at construction.
 * RecordRetrieval, under a per-instance lock, scales the request, rejects it if it is above the
 * current limit, and otherwise advances the ledger to now and reserves the raw amount.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Exceptions;
using TorbeRo.S3Client.Options;

public class RetrievalTracker
{
    public const int MaxRetrievalsPerWindow = 4;

    /// <summary>
    /// Valid only when the limit type is Specified; any other type throws, so RecordRetrieval also
    /// throws for every type other than No and Specified.
    /// </summary>
    public double CurrentRetrievalLimit
    {
        get
        {
            GlacierRetrievalRateLimits limit = Settings2.GetGlacierOptions().RetrievalRateLimitType;
            if (limit == GlacierRetrievalRateLimits.Specified)
            {
                return Settings2.GetGlacierOptions().PeakRetrievalRateLimit;
            }
            else
            {
                throw new InvalidOperationException(StringTable.mg());
            }
        }
    }

    /// <summary>
    /// Divides by MaxRetrievalsPerWindow and then by 1024 twice, e.g. 8,388,608 becomes 2,097,152,
    /// then 2,048, then 2.0.
    /// </summary>
    public static double ScaleRetrievalUnits(double num)
    {
        return (num/MaxRetrievalsPerWindow)/1024/1024;
    }

    private static Dictionary<string, RetrievalTracker> instances = new Dictionary<string, RetrievalTracker>();

    public static RetrievalTracker ForGlacierSettings(GlacierSettings settings)
    {
        if(settings.SGSettings ==  null)
        {
            return ForAccount(settings.AWSKey);
        }
        string key = string.Format(StringTable.mf(), settings.SGSettings.AccountID, settings.SGSettings.Login);
        return ForAccount(key);
    }

    public static RetrievalTracker ForS3Settings(S3Settings settings)
    {
        if(settings.SGSettings == null)
        {
            return ForAccount(settings.AWSKey);
        }
        string key = string.Format(StringTable.mf(), settings.SGSettings.AccountID, settings.SGSettings.Login);
        return ForAccount(key);
    }

    /// <summary>
    /// Gets the single instance kept for the given account key.
    /// </summary>
    public static RetrievalTracker ForAccount(string awsKey)
    {
        // A null or empty key is rejected before the dictionary lock is taken.
        if (string.IsNullOrEmpty(awsKey)) throw new ArgumentNullException(StringTable.mG());
        // Locking the dictionary makes the check and the add a single step, so two threads asking
        // for a new key get the same tracker.
        lock (instances)
        {
            if (!instances.ContainsKey(awsKey))
            {
                instances.Add(awsKey, new RetrievalTracker());
            }
            return instances[awsKey];
        }
    }

    readonly DayLedger ledger;

    object retrievalLock = new object();

    private RetrievalTracker()
    {
        ledger = new DayLedger();
        DateTime utcnow = DateTime.UtcNow;
        // Brings the new ledger up to the creation time before any retrieval is recorded.
        ledger.Advance(utcnow, utcnow);
    }

    public RangeResult RecordRetrieval(long up)
    {
        lock (retrievalLock)
        {
            RangeResult result = new RangeResult();
            // With the limit type No, nothing is checked or reserved and an empty RangeResult is
            // returned.
            if (Settings2.GetGlacierOptions().RetrievalRateLimitType != GlacierRetrievalRateLimits.No)
            {
                double bytesRequested = RetrievalTracker.ScaleRetrievalUnits(up);
                // The limit is compared with the scaled value, but Reserve below receives the
                // unscaled request size.
                if (bytesRequested > CurrentRetrievalLimit)
                {
                    throw new RetrievalRateLimitExceededException();
                }
                else
                {
                    DateTime now = DateTime.UtcNow;
                    ledger.Advance(now);
                    result = ledger.Reserve(now, up, RetrievalTracker.MaxRetrievalsPerWindow, CurrentRetrievalLimit);
                }
            }
            return result;
        }
    }

    public static double ToPeakRate(double exabytes)
    {
        // Multiplies by 7.2 and divides by 1024, e.g. 1024 gives 7.2.
        return ((7.2 * exabytes)/1024);
    }

}
