/*
 * Event-argument types that carry queue data to handlers: a cloud item together with its queue
 * status, a cloud item alone, or a batch with an index. Each object is filled once through its
 * constructor and then only read through getters. The parameterless constructors leave the item or
 * batch null and the index zero.
 */
using TorbeRo.Client.Command.CommandQueue;

/// <summary>
/// Класс для передачи аргументов
/// </summary>
public class ItemStatusEventArgs: System.EventArgs
{
    private ICloudObject item;
    // Статус элемента очереди
    private QueueItemStatus state;

    public ItemStatusEventArgs(ICloudObject mItem, QueueItemStatus mStatus)
    {
        SetItem(mItem);
        SetStatus(mStatus);
    }

    #region Properties
    public ICloudObject GetItem()
    {
        return item;
    }

    private void SetItem(ICloudObject value)
    {
        item = value;
    }

    public QueueItemStatus GetStatus()
    {
        return state;
    }

    private void SetStatus(QueueItemStatus value)
    {
        state = value;
    }
    #endregion
}

public class ItemEventArgs : System.EventArgs
{
    private ICloudObject item;

    public ItemEventArgs()
    {
    }

    public ItemEventArgs(ICloudObject mItem)
    {
        item = mItem;
    }

    public ICloudObject GetItem()
    {
        return item;
    }
}

public class BatchEventArgs : System.EventArgs
{
    private QueueItem batch;
    private int index;

    public BatchEventArgs()
    {
    }

    /// <summary>
    /// The index is stored exactly as the caller passes it and is never checked against the batch.
    /// </summary>
    public BatchEventArgs(QueueItem mBatch, int mIndex)
    {
        batch = mBatch;
        index = mIndex;
    }

    public QueueItem GetBatch()
    {
        return batch;
    }

    public int GetIndex()
    {
        return index;
    }
}
