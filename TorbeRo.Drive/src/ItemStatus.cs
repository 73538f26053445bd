/// <summary>
/// Item states with fixed values, from Idle 0 to Failed 6.
/// </summary>
public enum ItemStatus
{
    Idle = 0,
    Queued = 1,
    Active = 2,
    Paused = 3,
    Completing = 4,
    Completed = 5,
    Failed = 6
}
