/*
 * Event data that pairs a queue command with a cloud task. Both are set once in the constructor
 * and can only be read afterwards.
 */
using System;

public class TaskChangedEventArgs : System.EventArgs
{
    private ICloudObject task;

    private IQueueCommand item;
    public ICloudObject GetTask()
    {
        return task;
    }

    private void SetTask(ICloudObject value)
    {
        task = value;
    }


    public IQueueCommand GetItem()

    {

        return item;

    }


    private void SetItem(IQueueCommand value)

    {

        item = value;

    }


    public TaskChangedEventArgs(IQueueCommand item, ICloudObject task)

    {

        SetItem(item);

        SetTask(task);

    }

}
