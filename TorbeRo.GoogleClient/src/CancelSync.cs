/// <summary>
/// A cancel token that keeps the last progress reported to it (position and total), so a progress
/// listener can read the ratio (GoogleConnection.PutObject's compression and chunk copies).
/// </summary>
internal class CancelSync : CancelToken
{
    private long position;
    private long total;

    public override void ApplyRange(ProgressEventArgs args)
    {
        position = args.GetPosition();
        total = args.GetTotal();
        base.ApplyRange(args);
    }

    /// <summary>
    /// The position of the last progress report.
    /// </summary>
    public long GetPosition()
    {
        return position;
    }

    /// <summary>
    /// The total of the last progress report.
    /// </summary>
    public long GetTotal()
    {
        return total;
    }
}
