using System;

/// <summary>
/// End of a drive operation: completed is true only when it ran to its end, and the error is the
/// exception it failed with, or null.
/// </summary>
public class CompletionEventArgs : EventArgs
{
    private readonly bool completed;
    private readonly Exception error;

    public CompletionEventArgs(bool completed, Exception error)
    {
        this.completed = completed;
        this.error = error;
    }

    public bool GetSuccess()
    {
        return completed;
    }

    public Exception GetError()
    {
        return error;
    }
}

/// <summary>
/// One item a drive operation found: its name and metadata.
/// </summary>
public class ItemInfoEventArgs : EventArgs
{
    private readonly IEntry info;

    public ItemInfoEventArgs(IEntry info)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }
        this.info = info;
    }

    public IEntry GetInfo()
    {
        return info;
    }
}

public class ErrorArgs : EventArgs
{
    private readonly Exception error;

    public ErrorArgs(Exception error)
    {
        this.error = error;
    }

    public Exception GetError()
    {
        return error;
    }
}

public class EnumerationArgs<T> : EventArgs
{
    private readonly T item;

    public EnumerationArgs(T item)
    {
        this.item = item;
    }

    public T GetItem()
    {
        return item;
    }
}
