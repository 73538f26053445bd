/*
 * Wraps a ConnectionMode as a KeyBase so it can act as a dictionary key. Equality and hashing use
 * only Kind, and Value exposes Kind as an int. CreateComparer supplies the same rule as an
 * IEqualityComparer<KeyBase>.
 */
using System.Collections.Generic;

public class CodedKey : KeyBase
{
	public CodedKey(ConnectionMode kind)
	{
		Kind = kind;
	}

	public override int Value()
	{
		return (int)Kind;
	}

	public override string ToString()
	{
		return Kind.ToString();
	}

	public static IEqualityComparer<KeyBase> CreateComparer()
	{
		return new CodedKeyComparer();
	}

	public ConnectionMode Kind { get; private set; }

	public override bool Equals(object obj)
	{
		CodedKey other = obj as CodedKey;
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

	private class CodedKeyComparer : IEqualityComparer<KeyBase>
	{
		public bool Equals(KeyBase x, KeyBase y)
		{
			// Casts both sides directly, so a null or a KeyBase of another subclass throws here
			// instead of returning false as Equals(object) does.
			return ((CodedKey)x).Kind == ((CodedKey)y).Kind;
		}

		public int GetHashCode(KeyBase obj)
		{
			return ((CodedKey)obj).Kind.GetHashCode();
		}
	}
}
