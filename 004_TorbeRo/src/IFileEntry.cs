/// <summary>
/// EntryHandle identifies the entry apart from its name.
/// </summary>
public interface IFileEntry
{
    EntryHandle GetHandle();

    string GetName();
}
