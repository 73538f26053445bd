/// <summary>
/// Base key for settings tables: == and != defer to the subclass's Equals, and a null left side
/// equals only null.
/// </summary>
public abstract class StorageKey2
{
    public abstract int GetIndex();

    public static bool operator ==(StorageKey2 a, StorageKey2 b)
    {
        if (ReferenceEquals(a, null))
        {
            return ReferenceEquals(b, null);
        }
        return a.Equals(b);
    }

    public static bool operator !=(StorageKey2 a, StorageKey2 b)
    {
        return !(a == b);
    }
}
