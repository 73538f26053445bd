/// <summary>
/// Option visibility
/// </summary>
public enum OptionVisibility
{
    /// <remarks/>
    Hidden = 0,
    /// <remarks/>
    Visible = 1,
}

/// <summary>
/// Connection mode
/// </summary>
public enum ConnectionMode
{
    /// <remarks/>
    Default = 0,
}

/// <summary>
/// Sort order
/// </summary>
public enum LogSortOrder
{
    /// <remarks/>
    Ascending = 0,
    /// <remarks/>
    Descending = 1,
    /// <remarks/>
    Unsorted = 2,
}

/// <summary>
/// Transfer mode
/// </summary>
internal enum RequestPayerMode
{
    /// <remarks/>
    None = 0,
    /// <remarks/>
    Download = 1,
    /// <remarks/>
    Upload = 2,
}

/// <summary>
/// Toggle state
/// </summary>
public enum ToggleState
{
    /// <remarks/>
    Off = 0,
    /// <remarks/>
    On = 1,
}

/// <summary>
/// Log level
/// </summary>
public enum DateHeaderMode
{
    /// <remarks/>
    Debug = 0,
    /// <remarks/>
    Info = 1,
    /// <remarks/>
    Warning = 2,
    /// <remarks/>
    Error = 3,
    /// <remarks/>
    Fatal = 4,
}

/// <summary>
/// Retry policy
/// </summary>
public enum ArchiveRetryMode
{
    /// <remarks/>
    None = 0,
    /// <remarks/>
    Fixed = 1,
    /// <remarks/>
    Exponential = 2,
}

/// <summary>
/// Feature state
/// </summary>
public enum FeatureState
{
    /// <remarks/>
    Disabled = 0,
    /// <remarks/>
    Enabled = 1,
}

/// <summary>
/// Output format
/// </summary>
internal enum OutputFormat
{
    /// <remarks/>
    Xml = 0,
    /// <remarks/>
    Json = 1,
    /// <remarks/>
    Csv = 2,
    /// <summary>A planned restore segment that is not restored yet (the planner's state).</summary>
    NotRestored = 0,
    /// <summary>A planned restore segment that is restored already.</summary>
    Restored = 1,
}

/// <summary>
/// Processing state
/// </summary>
internal enum ProcessingState
{
    /// <remarks/>
    Pending = 0,
    /// <remarks/>
    Running = 1,
    /// <remarks/>
    Completed = 2,
    /// <remarks/>
    Failed = 3,
}

/// <summary>
/// Access control permission
/// </summary>
public enum AclPermission
{
    /// <remarks/>
    Private = 0,
    /// <remarks/>
    PublicRead = 1,
    /// <remarks/>
    PublicReadWrite = 2,
    /// <remarks/>
    AuthenticatedRead = 3,
    /// <remarks/>
    BucketOwnerRead = 4,
    /// <remarks/>
    BucketOwnerFullControl = 5,
    /// <remarks/>
    LogDeliveryWrite = 6,
    /// <remarks/>
    Default = 7,
}
