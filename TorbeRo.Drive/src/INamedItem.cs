/// <summary>
/// Drive item whose string Letter hides IDriveItem's char Letter.
/// </summary>
public interface INamedItem : IDriveItem
{
    new string Letter();
}
