using System;

/// <summary>
/// Storage characteristics that CallbackFileSystemHost's constructor takes; InitializeCbfs ORs them,
/// as int, into the driver's StorageCharacteristics.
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
