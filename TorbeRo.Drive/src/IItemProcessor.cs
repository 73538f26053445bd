/// <summary>
/// Processes one drive item.
/// </summary>
internal interface IItemProcessor
{
    void ProcessItem(IDriveItem item);
}
