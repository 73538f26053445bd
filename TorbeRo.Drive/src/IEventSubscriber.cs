/// <summary>
/// Enumerates items under a path by a filter, returning transfer events.
/// </summary>
internal interface IEventSubscriber
{
    ITransferEvents EnumerateItems(string path, string filter);
}
