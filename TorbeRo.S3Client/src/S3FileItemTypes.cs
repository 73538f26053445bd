using System;
using TorbeRo.Base.Data;
using TorbeRo.Client.Command;

/// <summary>
/// What a retrieval reservation gives: whether the retrieval may start now, and otherwise the wait
/// in milliseconds until it may. A result with nothing reserved allows it.
/// </summary>
public class RangeResult
{
    private bool allowed = true;
    private int delay;

    /// <summary>Whether the retrieval may start now.</summary>
    public bool A()
    {
        return allowed;
    }

    public void A(bool value)
    {
        allowed = value;
    }

    /// <summary>Sets the wait in milliseconds.</summary>
    public void A(int value)
    {
        delay = value;
    }

    public bool IsAllowed()
    {
        return allowed;
    }

    public int GetDelay()
    {
        return delay;
    }
}

/// <summary>
/// Asks the user for an MFA code (through CloudNode.ResolveOverwrite, which hands the handler to
/// the user interface); the code is empty until the user gives one.
/// </summary>
public class MfaPrompt : UserResponseHandler
{
    private string code;

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    /// <summary>The code (GetCode).</summary>
    public string GetToken()
    {
        return code;
    }
}

/// <summary>How an object is read through a CloudFront download distribution of its bucket.</summary>
public class DistributionCopySettings
{
    public string DistributionDnsName { get; set; }
    public bool UseHttps { get; set; }
    public bool UsePrivateContent { get; set; }
    public string PrivateKeyFile { get; set; }
    public string PrivateKeyId { get; set; }

    /// <summary>The distribution's root address ("https://name/" or "http://name/").</summary>
    public string ToRootUri()
    {
        return (UseHttps ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + Uri.SchemeDelimiter + DistributionDnsName + "/";
    }
}

/// <summary>
/// Restore times of archived objects: a restore is expected to take four hours (the standard
/// retrieval time of archive storage). The returned delays are in milliseconds.
/// </summary>
public static class RetrievalTimes
{
    private static readonly TimeSpan RestoreTime = TimeSpan.FromHours(4);
    private static readonly Random Spread = new Random();

    /// <summary>The time a restore started now is expected to be done, and the wait until then.</summary>
    public static int GetExpectedTime(DateTime now, out DateTime expected)
    {
        expected = now + RestoreTime;
        return (int)RestoreTime.TotalMilliseconds;
    }

    /// <summary>A restored copy is there already: no wait, restored now.</summary>
    public static int GetRemainingTime(DateTime now, out DateTime restored)
    {
        restored = now;
        return 0;
    }

    /// <summary>
    /// The wait in milliseconds until a vault job created at the given time (UTC) is looked at
    /// again, and when that is. A job is not expected done before the estimated job duration of
    /// the archive options has passed since it was made; after that it is polled at the poll
    /// interval, spread by the dispersion factor (a percentage of the interval, at most the
    /// maximum dispersion) so that many jobs do not poll at once.
    /// </summary>
    public static int A(DateTime created, out DateTime expected)
    {
        TorbeRo.S3Client.Options.GlacierOptions options = Settings2.GetGlacierOptions();
        DateTime now = DateTime.UtcNow;
        DateTime done = created.ToUniversalTime().AddSeconds(options.EstimatedJobDuration);
        double delay;
        if (done > now)
        {
            delay = (done - now).TotalSeconds;
        }
        else
        {
            double dispersion = Math.Min(options.JobPollInterval * options.JobPollIntervalDispersionFactor / 100.0, options.MaxAbsoluteJobPollIntervalDispersion);
            lock (Spread)
            {
                delay = options.JobPollInterval + (Spread.NextDouble() * 2.0 - 1.0) * dispersion;
            }
        }
        delay = Math.Max(0.0, Math.Min(delay * 1000.0, int.MaxValue));
        expected = now.AddMilliseconds(delay);
        return (int)delay;
    }
}

/// <summary>A cancel token that also counts the bytes of the items transferred under it.</summary>
public class TransferCounter : CancelToken
{
    private long transferred;

    public void AddTransferred(long bytes)
    {
        System.Threading.Interlocked.Add(ref transferred, bytes);
    }

    public long GetTransferred()
    {
        return System.Threading.Interlocked.Read(ref transferred);
    }
}

/// <summary>What a resumed transfer needs to know of an object: its ETag, storage class and key.</summary>
public class ObjectInfoReader
{
    private readonly S3FileItem file;

    public ObjectInfoReader(S3FileItem file)
    {
        this.file = file;
    }

    public ObjectInfo GetObjectInfo()
    {
        ObjectInfo info = new ObjectInfo();
        info.SetETag(file.GetETag());
        info.storageClass = file.GetStorageClass();
        return info;
    }
}
