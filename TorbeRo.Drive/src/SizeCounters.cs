/// <summary>
/// Plain holder for total and used byte counts, with no logic.
/// </summary>
internal class SizeCounters
{
    public long TotalBytes;
    public long UsedBytes;
}
