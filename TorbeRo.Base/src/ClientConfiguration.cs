/// <summary>
/// Transport settings of one direction of HTTP traffic: its speed limit in bytes per second, zero
/// for none. HasLimit() tells whether a limit is set, GetBytesPerSecond() gives it. Create (A) is the upload side, and
/// CreateLegacy (a) the download side; their limits are the static UploadLimit and DownloadLimit.
/// </summary>
public class ClientConfiguration
{
    private readonly long bytesPerSecond;

    public ClientConfiguration(long bytesPerSecond)
    {
        this.bytesPerSecond = bytesPerSecond;
    }

    public static long UploadLimit { get; set; }

    public static long DownloadLimit { get; set; }

    public static ClientConfiguration Create()
    {
        return new ClientConfiguration(UploadLimit);
    }

    public static ClientConfiguration CreateLegacy()
    {
        return new ClientConfiguration(DownloadLimit);
    }

    public static ClientConfiguration A()
    {
        return Create();
    }

    public static ClientConfiguration a()
    {
        return CreateLegacy();
    }

    public bool HasLimit()
    {
        return this.bytesPerSecond > 0;
    }

    public long GetBytesPerSecond()
    {
        return this.bytesPerSecond;
    }
}
