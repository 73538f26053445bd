/// <summary>
/// A database's recovery model, as the server's statistics query returns it (a tinyint). High is the
/// model that keeps no log for log backups (the server's code 3), so a log backup is refused under it.
/// </summary>
public enum RecoveryModel
{
    High = 3
}

/// <summary>
/// A database's state, as the server's statistics query returns it (a tinyint). Only the default,
/// Online, allows a backup.
/// </summary>
public enum DatabaseStatus
{
    Online = 0
}

/// <summary>
/// The server's edition, as its information query returns it (an int); a null column counts as Key8.
/// </summary>
public enum SqlEdition
{
    Key1 = 1,
    Key2 = 2,
    Key3 = 3,
    Key4 = 4,
    Key8 = 8
}

/// <summary>
/// The kind of backup. SqlBackupTask names the differential and log kinds Differential and Log,
/// Database names them DIFFERENTIAL and TRANSACTION_LOG: both names stand for the same value.
/// </summary>
public enum BackupType
{
    FULL,
    DIFFERENTIAL,
    TRANSACTION_LOG,
    Differential = DIFFERENTIAL,
    Log = TRANSACTION_LOG
}
