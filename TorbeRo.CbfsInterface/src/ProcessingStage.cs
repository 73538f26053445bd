/// <summary>
/// Four stages, None through End, numbered zero to three.
/// </summary>
public enum ProcessingStage
{
    None = 0,
    Start = 1,
    Middle = 2,
    End = 3
}
