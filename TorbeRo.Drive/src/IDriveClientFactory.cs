/// <summary>
/// Looks up an item or a notifier, each from two strings.
/// </summary>
internal interface IDriveClientFactory
{
    INamedItem GetItemInfo(string first, string second);
    IDriveNotifier GetNotifier(string first, string second);
}
