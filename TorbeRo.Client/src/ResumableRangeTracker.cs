/*
 * Adds two flags to RangeTracker. Its Run() and Reset() hide the base members, so the value
 * returned depends on the reference type used.
 */
using TorbeRo.Base;

public abstract class ResumableRangeTracker : RangeTracker
{
    private bool _useCompression;
    private bool _suspended;

    protected ResumableRangeTracker()
    {
    }

    public bool Run() => 
        this._useCompression;

    public void SetUseCompression(bool nullify)
    {
        this._useCompression = nullify;
    }

    public bool Reset() => 
        this._suspended;

    protected void SetSuspended(bool nullify)
    {
        this._suspended = nullify;
    }
}
