/*
 * Event-argument types for queue events: one names a newly added queue with a handled flag, the
 * other carries cloud items together with the command they belong to and a running flag. The
 * handled flag starts false and the running flag starts false; both can be changed after
 * construction.
 */
using System.Collections.Generic;

/// <summary>
/// Класс для передачи аргументов
/// </summary>
public class QueueEntryEventArgs: System.EventArgs
{
    private CommandQueueManager m_queue;
    /// <summary>
    /// ExecuteBatch sets this to true before raising EntryAdded; CreateItem leaves it false.
    /// </summary>
    private bool m_bIsHandled;

    public bool GetIsHandled()
    {
        return m_bIsHandled;
    }

    public void SetIsHandled(bool value)
    {
        m_bIsHandled = value;
    }

    public QueueEntryEventArgs(CommandQueueManager mQueue)
    {
        m_queue = mQueue;
        SetIsHandled(false);
    }

    public CommandQueueManager GetEntry()
    {
        return m_queue;
    }
}

public class ExecutionEventArgs : System.EventArgs
{
    private List<ICloudObject> items;
    private bool isRunning;
    private IQueueCommand command;

    /// <summary>
    /// The running flag starts false; callers set it before the items are enqueued so that it is
    /// copied into every QueueItem built from them.
    /// </summary>
    public ExecutionEventArgs(List<ICloudObject> mItems, IQueueCommand mCommand)
    {
        items = mItems;
        SetCommand(mCommand);
        SetIsRunning(false);
    }

    public List<ICloudObject> GetItems()
    {
        return items;
    }

    public void SetItems(List<ICloudObject> value)
    {
        items = value;
    }

    public bool GetIsRunning()
    {
        return isRunning;
    }

    public void SetIsRunning(bool value)
    {
        isRunning = value;
    }

    public IQueueCommand GetCommand()
    {
        return command;
    }

    private void SetCommand(IQueueCommand value)
    {
        command = value;
    }
}
