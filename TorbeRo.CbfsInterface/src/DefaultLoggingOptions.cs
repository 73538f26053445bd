/// <summary>
/// Logging options used when none are given: error messages on, every other category off, no
/// file or callback filter.
/// </summary>
internal class DefaultLoggingOptions : ILoggingOptions
{
    public static ILoggingOptions Create()
    {
        return new DefaultLoggingOptions();
    }

    public bool LogErrorMessages { get { return true; } }

    public bool LogDirectoyEnumerationMessages { get { return false; } }

    public bool LogWriteDataMessages { get { return false; } }

    public bool LogReadDataMessages { get { return false; } }

    public bool LogReadDataHashes { get { return false; } }

    public bool LogOpenCloseMessages { get { return false; } }

    public bool LogObtainingFlieInformation { get { return false; } }

    public bool DoubleAllMessagesToDebugConsole { get { return false; } }

    public string FileFilter { get { return null; } }

    public string CallbackFilter { get { return null; } }
}
