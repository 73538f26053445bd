/*
 * Lists one remote folder lazily: the first MoveNext or Current runs Start, which queues a
 * ListFolderCommand and takes an enumerator over a result list that the command fills. Each found
 * item is turned into a ListedItem through the path translator, raised through the ItemFound event
 * and appended to that list. When the queued command completes, a failure is raised as Error, the
 * list is cleared and the completion handler detaches. Dispose raises Completed, and Reset raises
 * Closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorbeRo.Base.Arguments;
using TorbeRo.Base.RemotingProgress;
using TorbeRo.Client.Command;

internal class DirectoryEnumerator : IEventfulEnumerator<IEntry>, IEnumerator<IEntry>
{
    /// <summary>
    /// This list is filled by OnCommandItemFound, read through enumerator, cleared on queue
    /// completion and disposed by Dispose.
    /// </summary>
    private Sequence<IEntry> items;
    private IEnumerator<IEntry> enumerator;
    private IDataSource source;
    private string encodedPath;
    private string path;
    private string mask;
    private ListFolderCommand command;
    private bool started;
    private bool disposed;
    private IPathTranslator translator;
    private TaskQueue queue;
    private EventHandler<EnumerationArgs<IEntry>> itemFound;
    private EventHandler<ErrorArgs> error;
    private EventHandler completed;
    private EventHandler closed;
    /// <summary>
    /// The translator's EncodePath runs here, so its argument checks apply at construction; the
    /// encoded path is used only in the disposed-object message.
    /// </summary>
    public DirectoryEnumerator(IDataSource dataSource, string folderPath, string folderMask, IPathTranslator pathTranslator)
    {
        items = new ResultList<IEntry>();
        source = dataSource;
        path = folderPath;
        translator = pathTranslator;
        encodedPath = pathTranslator.EncodePath(folderPath);
        mask = folderMask;
    }
    public IEntry Current
    {
        get
        {
            EnsureNotDisposed();
            // Current and MoveNext both start the listing on first use, so whichever is called
            // first launches the command.
            if (!started)
            {
                Start();
            }
            return enumerator.Current;
        }
    }

    private void OnQueueItemCompleted(object sender, QueueItemEvent e)
    {
        // The nested finally blocks make sure the list is cleared and the handler detached even if
        // an Error subscriber throws.
        try
        {
            try
            {
                if (e.GetStatus() == CommandQueue.QueueItemStatus.Failed)
                {
                    RaiseError(e.GetEntry().GetError());
                }
            }
            finally
            {
                items.Clear();
            }
        }
        finally
        {
            queue.RemoveItemCompleted(OnQueueItemCompleted);
        }
    }

    private void OnCommandItemFound(object sender, ItemEventArgs e)
    {
        // The same converted ListedItem goes to subscribers and to the list, with its name already
        // run through the translator's DecodePath.
        var entry = ListedItem.Create(e.GetItem(), translator);
        RaiseItemFound(entry);
        items.Append(entry);
    }

    public void Dispose()
    {
        // The disposed guard makes a second Dispose do nothing, so Completed is raised at most
        // once.
        if (!disposed)
        {
            if (queue != null)
            {
                queue.RemoveItemCompleted(OnQueueItemCompleted);
            }
            items.Dispose();
            disposed = true;
            RaiseCompleted();
        }
    }

    object IEnumerator.Current
    {
        get { return Current; }
    }

    public bool MoveNext()
    {
        EnsureNotDisposed();
        if (!started)
        {
            Start();
        }
        return enumerator.MoveNext();
    }

    public void Reset()
    {
        // Closed is raised on every call. Once the listing has started, command is set, so Reset
        // then throws NotSupportedException.
        RaiseClosed();
        if (!started)
        {
            return;
        }
        if (command != null)
        {
            throw new NotSupportedException();
        }
        started = false;
    }

    private void EnsureNotDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(string.Format("Getting file list from remote folder {0}", encodedPath));
        }
    }

    private void Start()
    {
        var context = new WaitableContext();
        context.SetConnection(source);
        context.SetPath(mask);
        ((CommandContext)context).SetPath(path);
        command = new ListFolderCommand(context);
        command.AddItemFound(OnCommandItemFound);
        var tasks = new List<QueueEntry>();
        tasks.Add(new QueueEntry(command, false));
        // The new queue is suspended while the enumerator over the list is taken, then resumed
        // before the command is enqueued, so the enumerator exists before any item is appended.
        queue = TaskScheduler.GetInstance().CreateQueue(true, false);
        queue.AddItemCompleted(OnQueueItemCompleted);
        queue.Suspend();
        enumerator = items.GetEnumerator();
        queue.Resume();
        queue.Enqueue(tasks);
        started = true;
    }

    /// <summary>
    /// Subscriptions are kept as combined delegates; each Raise method does nothing when no handler
    /// is attached.
    /// </summary>
    public void AddItemFound(EventHandler<EnumerationArgs<IEntry>> value)
    {
        itemFound = (EventHandler<EnumerationArgs<IEntry>>)Delegate.Combine(itemFound, value);
    }

    public void RemoveItemFound(EventHandler<EnumerationArgs<IEntry>> value)
    {
        itemFound = (EventHandler<EnumerationArgs<IEntry>>)Delegate.Remove(itemFound, value);
    }

    public void AddError(EventHandler<ErrorArgs> value)
    {
        error = (EventHandler<ErrorArgs>)Delegate.Combine(error, value);
    }

    public void RemoveError(EventHandler<ErrorArgs> value)
    {
        error = (EventHandler<ErrorArgs>)Delegate.Remove(error, value);
    }

    public void AddCompleted(EventHandler value)
    {
        completed = (EventHandler)Delegate.Combine(completed, value);
    }
    public void RemoveCompleted(EventHandler value)
    {
        completed = (EventHandler)Delegate.Remove(completed, value);
    }
    public void AddClosed(EventHandler value)
    {
        closed = (EventHandler)Delegate.Combine(closed, value);
    }
    public void RemoveClosed(EventHandler value)
    {
        closed = (EventHandler)Delegate.Remove(closed, value);
    }
    private void RaiseItemFound(IEntry entry)
    {
        if (itemFound != null)
        {
            itemFound(this, new EnumerationArgs<IEntry>(entry));
        }
    }
    private void RaiseError(Exception exception)
    {
        if (error != null)
        {
            error(this, new ErrorArgs(exception));
        }
    }

    private void RaiseCompleted()
    {
        if (completed != null)
        {
            completed(this, new EventArgs());
        }
    }

    private void RaiseClosed()
    {
        if (closed != null)
        {
            closed(this, new EventArgs());
        }
    }
}
