using System;

/// <summary>
/// One item of a listing that arrives in portions; A() is the item.
/// </summary>
public class PortionEventArgs : EventArgs
{
    private readonly object item;

    public PortionEventArgs(object item)
    {
        this.item = item;
    }

    public object A()
    {
        return item;
    }
}
