/// <summary>
/// Finds the drive item for a path.
/// </summary>
internal interface IItemFinder
{
    IDriveItem FindItem(string path);
}
