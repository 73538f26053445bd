/// <summary>
/// The scheduler's log lines: verbose ones at Debug, warnings at Warn, through Logger2.
/// </summary>
internal static class FO
{
    public static void WriteVerbose(string format, params object[] args)
    {
        Logger2.Debug(format, args);
    }

    public static void WriteWarning(string format, params object[] args)
    {
        Logger2.Warn(format, args);
    }
}
