/*
 * Event arguments carrying one boolean flag; the parameterless constructor leaves it false until
 * SetEnabled runs.
 */
using System;

public class FlagEventArgs : EventArgs
{
    bool enabled;

    public FlagEventArgs()
    {
    }

    public FlagEventArgs(bool enabled)
    {
        this.SetEnabled(enabled);
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
    }
}
