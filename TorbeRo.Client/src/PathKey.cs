/*
 * Wraps a path string with value equality. Equals accepts another PathKey or a plain string and
 * compares ordinally. GetHashCode maps null to zero, and IsEmpty treats null and empty alike,
 * which CompareHelper uses to skip folder filtering.
 */
using System;

public class PathKey : ObjectBase
{
    public PathKey(string b)
    {
        Value(b);
    }

    public string Value()
    {
        return value;
    }

    public void Value(string b)
    {
        value = b;
    }

    public override bool Equals(object b)
    {
        if (b is PathKey)
        {
            return IsSameAs((PathKey)b);
        }
        if (b is string)
        {
            return string.Equals(Value(), (string)b);
        }
        return base.Equals(b);
    }

    public bool IsSameAs(PathKey b)
    {
        // A null argument gives false, and two keys that both hold null compare equal.
        return !object.ReferenceEquals(null, b) && (object.ReferenceEquals(this, b) || object.Equals(b.Value(), Value()));
    }

    public override int GetHashCode()
    {
        if (Value() == null)
        {
            return 0;
        }
        return Value().GetHashCode();
    }

    public override string ToString()
    {
        return Value();
    }

    public bool IsEmpty()
    {
        return string.IsNullOrEmpty(Value());
    }

    private string value;
}
