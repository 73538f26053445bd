/// <summary>
/// Ordered stages numbered zero to four, from Initial through Done.
/// </summary>
public enum ActivationResult
{
    Initial = 0,
    Preparing = 1,
    Running = 2,
    Finishing = 3,
    Done = 4
}
