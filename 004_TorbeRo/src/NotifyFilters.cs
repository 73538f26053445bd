using System;

/// <summary>
/// Values match the Win32 FILE_NOTIFY_CHANGE_* bits, so they can be ORed and passed straight to
/// SetNotifyFilters.
/// </summary>
[Flags]
public enum NotifyFilters
{
    FileName = 1,
    DirectoryName = 2,
    Attributes = 8,
    Size = 16,
    LastWrite = 16384,
    Security = 32768
}
