/// <summary>
/// Gets the status-event source for a path.
/// </summary>
internal interface IStatusSourceFactory
{
    IStatusEvents GetResource(string path);
}
