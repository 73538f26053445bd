/// <summary>
/// Sync modes with explicit values; the default, zero, is Off.
/// </summary>
internal enum SyncMode
{
    Off = 0,
    Manual = 1,
    Scheduled = 2,
    Continuous = 3,
    OnDemand = 4,
    Mirrored = 5
}
