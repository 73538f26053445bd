/*
 * Holds queue items in insertion order and can answer whether any item is paused, running idly, or
 * a copy. Add links items into a chain, but the IEnumerable constructor copies items without
 * linking them.
 */
using System.Collections;
using System.Collections.Generic;

using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Command;

internal class QueueItemGroup
{
    public readonly List<QueueItem> items = new List<QueueItem>();

    public QueueItemGroup()
    {
    }


    public QueueItemGroup(IEnumerable<QueueItem> source)

    {

        items.AddRange(source);

    }


    public void Add(QueueItem item)

    {

        if (items.Count > 0)

        {

            // The previous last item gets the new item as its Parent. Adding A, B and C sets
            // A.Parent to B and B.Parent to C, while C keeps its own Parent.
            items[items.Count - 1].Parent = item;

        }

        items.Add(item);

    }


    public bool HasPausedItem()

    {

        foreach (QueueItem item in items)

        {

            if (item.Status == QueueItemStatus.Paused)

            {

                return true;

            }

        }

        return false;

    }


    public bool HasRunningIdleItem()

    {

        foreach (QueueItem item in items)

        {

            if (item.Status == QueueItemStatus.RunningIdly)

            {

                return true;

            }

        }

        return false;

    }


    public bool HasCopyItem()

    {

        foreach (QueueItem item in items)

        {

            // Every item needs a non-null Command here.
            if ( item.Command.CommandKind() == CommandType.Copy )

            {

                return true;

            }

        }

        return false;

    }

}
