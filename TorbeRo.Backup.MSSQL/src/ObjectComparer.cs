/// <summary>
/// Tells whether a value equals one of a list of values.
/// </summary>
public static class ObjectComparer
{
    public static bool IsOneOf(object value, object[] values)
    {
        foreach (var candidate in values)
        {
            if (Equals(value, candidate))
                return true;
        }
        return false;
    }
}
