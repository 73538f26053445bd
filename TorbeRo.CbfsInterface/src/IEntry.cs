/// <summary>
/// ItemMetadata describes the entry apart from its name.
/// </summary>
public interface IEntry
{
    ItemMetadata GetInfo();

    string GetDisplayName();
}
