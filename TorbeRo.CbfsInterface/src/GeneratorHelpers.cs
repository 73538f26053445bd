/// <summary>
/// Declares two contracts: a sink that takes notify filters and directory-change notices with a
/// wait flag, and read-only logging options made of boolean switches and two filter strings.
/// </summary>
public interface IFileNotificationSink
{
    void SetNotifyFilters(int filters);

    bool NotifyDirectoryChange(string fileName, CallbackFS.CbFsNotifyFileAction action, bool wait);
}

public interface ILoggingOptions
{
    bool LogErrorMessages { get; }

    bool LogDirectoyEnumerationMessages { get; }

    bool LogWriteDataMessages { get; }

    bool LogReadDataMessages { get; }

    bool LogReadDataHashes { get; }

    bool LogOpenCloseMessages { get; }

    bool LogObtainingFlieInformation { get; }

    bool DoubleAllMessagesToDebugConsole { get; }

    string FileFilter { get; }

    string CallbackFilter { get; }
}
