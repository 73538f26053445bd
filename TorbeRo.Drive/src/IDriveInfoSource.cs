/// <summary>
/// Drive item that can also return its drive details as CommandBase.
/// </summary>
internal interface IDriveInfoSource : IDriveItem
{
    CommandBase GetDriveDetails();
}
