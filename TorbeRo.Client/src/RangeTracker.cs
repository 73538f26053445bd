/*
 * A CancelToken that stores the position and total of each progress report before passing it on;
 * Run() returns the position and Reset() the total.
 */
using TorbeRo.Base;

public class RangeTracker : CancelToken
{
    private long _current;
    private long _total;

    public RangeTracker()
    {
    }

    public long Run() => 
        this._current;

    public long Reset() => 
        this._total;

    public override void ApplyRange(ProgressEventArgs args)
    {
        this._current = args.GetPosition();
        this._total = args.GetTotal();
        base.ApplyRange(args);
    }

    public override void ApplyPosition(long position)
    {
        this.ApplyRange(new ProgressEventArgs(position, position));
    }
}
