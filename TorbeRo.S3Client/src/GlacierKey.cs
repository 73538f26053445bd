/*
 * Keys the Glacier class table by a GlacierKeyKind. Equality, hash, index and text all follow the
 * kind, and because the enum has only Default, any two GlacierKeys are equal.
 */
using System.Collections.Generic;

public class GlacierKey : StorageKey2
{
    public GlacierKey(GlacierKeyKind kind)
    {
        Kind = kind;
    }

    public override int GetIndex()
    {
        return (int)Kind;
    }

    public override string ToString()
    {
        return Kind.ToString();
    }

    public static IEqualityComparer<StorageKey2> GetComparer()
    {
        return new KeyComparer();
    }

    public GlacierKeyKind Kind { get; private set; }

    public override bool Equals(object obj)
    {
        GlacierKey other = obj as GlacierKey;
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        return Kind == other.Kind;
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    private class KeyComparer : IEqualityComparer<StorageKey2>
    {
        public bool Equals(StorageKey2 x, StorageKey2 y)
        {
            // Both arguments are cast, so a table using this comparer must hold only GlacierKey
            // keys.
            return ((GlacierKey)x).Kind == ((GlacierKey)y).Kind;
        }

        public int GetHashCode(StorageKey2 obj)
        {
            return ((GlacierKey)obj).Kind.GetHashCode();
        }
    }

    /// <summary>
    /// Default is the only member and has the value 0, which GetIndex returns.
    /// </summary>
    public enum GlacierKeyKind
    {
        Default
    }
}
