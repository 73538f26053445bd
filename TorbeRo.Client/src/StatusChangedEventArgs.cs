/*
 * Argument type that reports a queue item's change from one status to another. Both statuses are
 * set by the constructor and can be overwritten later through public setters.
 */
using TorbeRo.Client.Command.CommandQueue;

/// <summary>
/// Класс для передачи аргументов
/// </summary>
public class StatusChangedEventArgs: System.EventArgs
{
    private QueueItemStatus oldState;
    private QueueItemStatus newState;

    public StatusChangedEventArgs(QueueItemStatus mOldState, QueueItemStatus mNewState)
    {
        SetOldStatus(mOldState);
        SetNewStatus(mNewState);
    }

    #region Properties
    public QueueItemStatus GetOldStatus()
    {
        return oldState;
    }

    public void SetOldStatus(QueueItemStatus value)
    {
        oldState = value;
    }

    public QueueItemStatus GetNewStatus()
    {
        return newState;
    }

    public void SetNewStatus(QueueItemStatus value)
    {
        newState = value;
    }
    #endregion
}
