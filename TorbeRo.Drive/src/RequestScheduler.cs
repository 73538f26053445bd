using System;
using System.Threading;

/// <summary>
/// Runs the drive's operations. Each is registered with a DependencyTracker first, so it waits for
/// earlier operations on related paths, and unregistered when it ends.
/// </summary>
internal class RequestScheduler : IItemProcessor
{
    private static readonly RequestScheduler instance = new RequestScheduler();

    private readonly DependencyTracker tracker;

    private RequestScheduler()
    {
        tracker = new DependencyTracker(this);
    }

    public static RequestScheduler GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Runs the operation and waits for its end, at most timeout milliseconds (-1: no limit).
    /// Returns true when it completed and false when the time ran out; a failure is thrown as the
    /// file-system error it maps to.
    /// </summary>
    public bool Execute(IDriveItem item, int timeout, IDriveContext context)
    {
        CompletionEventArgs result = null;
        using (var done = new ManualResetEvent(false))
        {
            EventHandler<CompletionEventArgs> handler = (sender, args) =>
            {
                result = args;
                done.Set();
            };
            item.AddRefreshed(handler);
            try
            {
                ProcessItem(item);
                if (!done.WaitOne(timeout))
                {
                    item.Stop();
                    return false;
                }
            }
            finally
            {
                item.RemoveRefreshed(handler);
            }
        }
        if (result.GetError() != null)
        {
            throw ExceptionMapper.Map(result.GetError());
        }
        return result.GetSuccess();
    }

    /// <summary>
    /// Starts the operation without waiting for it.
    /// </summary>
    public void Enqueue(IDriveItem item)
    {
        ProcessItem(item);
    }

    /// <summary>
    /// Registers the operation, starts it on its own and unregisters it once its work has ended.
    /// </summary>
    public void ProcessItem(IDriveItem item)
    {
        tracker.Register(item);
        var operation = item as ClientOperation;
        if (operation != null)
        {
            EventHandler ended = null;
            ended = (sender, args) =>
            {
                operation.RemoveEnded(ended);
                tracker.Unregister(item);
            };
            operation.AddEnded(ended);
        }
        else
        {
            EventHandler<CompletionEventArgs> finished = null;
            finished = (sender, args) =>
            {
                item.RemoveRefreshed(finished);
                tracker.Unregister(item);
            };
            item.AddRefreshed(finished);
        }
        item.Close();
    }
}
