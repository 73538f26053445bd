/// <summary>
/// Base for an entry in a settings table. It holds a key, a display name and the raw description,
/// returns the name from ToString, and leaves the formatted description to subclasses.
/// </summary>
public abstract class StorageClassInfo
{
    public abstract string GetDescription { get; }

    protected StorageClassInfo(StorageKey2 key, string name, string description)
    {
        Key = key;
        Name = name;
        Description = description;
    }

    public StorageKey2 Key { get; private set; }

    public string Name { get; private set; }

    public string Description { get; private set; }

    public override string ToString()
    {
        return Name;
    }
}
