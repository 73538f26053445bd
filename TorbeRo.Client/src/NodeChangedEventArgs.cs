/*
 * Carries the changed nodes to handlers of a StorageNode change event. The bulk and priority
 * values are fixed at construction, and the Handled flag is the only value handlers can set.
 */
using System;

public class NodeChangedEventArgs : EventArgs
{
    private int count;
    private StorageNode[] nodes;
    private bool bulk;
    private bool handled;
    private int priority;

    /// <summary>
    /// Count is taken from the array's length, so a null array throws when Length is read. The
    /// array itself is stored by reference.
    /// </summary>
    public NodeChangedEventArgs(StorageNode[] changedNodes)
    {
        this.SetCount(changedNodes.Length);
        this.SetNodes(changedNodes);
    }

    /// <summary>
    /// The shorter constructors leave bulk false and priority 0.
    /// </summary>
    public NodeChangedEventArgs(StorageNode[] changedNodes, bool isBulk)
        : this(changedNodes)
    {
        this.SetBulk(isBulk);
    }

    public NodeChangedEventArgs(StorageNode[] changedNodes, bool isBulk, int priorityValue)
        : this(changedNodes, isBulk)
    {
        this.SetPriority(priorityValue);
    }

    public int GetCount()
    {
        return this.count;
    }

    private void SetCount(int value)
    {
        this.count = value;
    }

    public StorageNode[] GetNodes()
    {
        return this.nodes;
    }

    private void SetNodes(StorageNode[] value)
    {
        this.nodes = value;
    }

    public bool GetBulk()
    {
        return this.bulk;
    }

    private void SetBulk(bool value)
    {
        this.bulk = value;
    }

    public bool IsHandled()
    {
        return this.handled;
    }

    public void SetHandled(bool value)
    {
        this.handled = value;
    }

    public int GetPriority()
    {
        return this.priority;
    }

    private void SetPriority(int value)
    {
        this.priority = value;
    }
}
