/*
 * Event data carrying one boolean, which is false when the parameterless constructor is used.
 */
using System;

public class FlagEventArgs2 : EventArgs
{
    public FlagEventArgs2()
    {
        
    }

    public FlagEventArgs2(bool isReal)
    {
        _isReal = isReal;
    }

    bool _isReal;

    public bool Value
    {
        get { return _isReal; }
    }
}
