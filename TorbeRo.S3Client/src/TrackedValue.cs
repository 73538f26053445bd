/// <summary>
/// String value that remembers its original value and whether it was changed.
/// </summary>
public class TrackedValue
{
    private readonly string orig;
    private bool _dirty;
    private string _current;

    public string Value
    {
        get { return _current; }
        // Dirty is recomputed on every set, so writing the original text back clears the modified
        // flag, for example "a" to "b" to "a".
        set { _current = value; _dirty = orig != _current; }
    }

    /// <summary>
    /// The starting value becomes the baseline that later edits are compared against.
    /// </summary>
    public TrackedValue(string value)
    {
        orig = value;
        _current = value;
        _dirty = false;
    }

    public string OriginalValue { get { return orig; } }

    public bool IsModified { get { return _dirty; } }

    public override string ToString()
    {
        return Value;
    }
}
