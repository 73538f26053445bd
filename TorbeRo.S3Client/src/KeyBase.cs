/// <summary>
/// Key base whose == and != call the left operand's Equals; two nulls compare equal, and null never
/// equals a non-null key.
/// </summary>
public abstract class KeyBase
{
	public abstract int Value();

	public static bool operator ==(KeyBase a, KeyBase b)
	{
		if (ReferenceEquals(a, null))
		{
			return ReferenceEquals(b, null);
		}

		return a.Equals(b);
	}

	public static bool operator !=(KeyBase a, KeyBase b)
	{
		if (ReferenceEquals(a, null))
		{
			return !ReferenceEquals(b, null);
		}

		return !a.Equals(b);
	}

	protected KeyBase()
	{
	}
}
