/*
 * Wraps a TierKind as a StorageKey2 so tiers can key a storage-class dictionary. Equals and
 * GetHashCode use only Kind, and GetIndex gives Kind's int value. CreateComparer supplies the same
 * equality rule.
 */
using System.Collections.Generic;

public class TierKey : StorageKey2
{
	public TierKey(TierKind kind)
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

	public static IEqualityComparer<StorageKey2> CreateComparer()
	{
		return new TierKeyComparer();
	}

	public TierKind Kind { get; private set; }

	public override bool Equals(object obj)
	{
		TierKey other = obj as TierKey;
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

	private class TierKeyComparer : IEqualityComparer<StorageKey2>
	{
		public bool Equals(StorageKey2 x, StorageKey2 y)
		{
			// Casts without checks, so a null or another StorageKey2 subclass throws.
			return ((TierKey)x).Kind == ((TierKey)y).Kind;
		}

		public int GetHashCode(StorageKey2 obj)
		{
			return ((TierKey)obj).Kind.GetHashCode();
		}
	}

	public enum TierKind
	{
		/// <summary>
		/// The only tier defined; GetIndex returns 0 for it.
		/// </summary>
		Standard = 0,
	}
}
