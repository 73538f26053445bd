/// <summary>
/// Locates a change-notifying item for a path.
/// </summary>
internal interface IItemLocator
{
    IItemChangeNotifier LocateItem(string path);
}
