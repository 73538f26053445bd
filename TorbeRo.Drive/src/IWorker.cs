/*
 * Abstract base for drive workers that pairs a drive letter, two paths and a data source with a
 * fresh sequence id, and runs its command through a job queue. Close asks the subclass for a
 * command through CreateJob and enqueues it on a new queue manager. When the queue reports that
 * item complete, RaiseStatusChanged passes the outcome to the completion event's handlers, and
 * then the queue handler is detached. Handlers for the completion event and for a second EventArgs
 * event are added and removed with lock-free compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using App.Text;
using TorbeRo.Client.Command.CommandQueue;

abstract class IWorker : IDriveInfoSource, IDriveItem {

    /// <summary>
    /// Reported by Status(); Close sets it to Active.
    /// </summary>
    ItemStatus _status;

    IDataSource _debugClient;

    char _driveLetter;
    ItemProperties _cookie;
    /// <summary>
    /// A new queue manager is created by each Close call; the completion handler uses it to detach
    /// itself.
    /// </summary>
    CommandQueueManager _queueCommand;
    /// <summary>
    /// _correctPath holds the drivepath argument and is what Path() returns; _path holds the path
    /// argument and is returned by ItemPath().
    /// </summary>
    string _correctPath;
    string _path;

    #region Item info

    protected abstract CommandBase CreateJob();

    public IDataSource Provider() {
        return _debugClient;
    }
    protected void SetProvider(IDataSource v) {
        _debugClient = v;
    }

    public string Path() {
        return _correctPath;
    }

    protected void SetPath(string v) {
        _correctPath = v;
    }

    /// <summary>
    /// Validates the arguments and requires an uppercase letter from 'A' to 'Z', so a lowercase
    /// letter is rejected. The id from ItemSequence.Next() is taken during construction, so a
    /// worker constructed later gets a larger id.
    /// </summary>
    public IWorker(char driverLetter, string path, IDataSource s3, string drivepath) {
        if (s3 == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString89());
        }

        if (drivepath == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString90());
        }

        if (path == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString7());
        }

        if (driverLetter < 'A' || driverLetter > 'Z') {
            throw new ArgumentOutOfRangeException(Resources.StringTable.GetString111(), Resources.StringTable.GetString112());
        }

        SetProvider(s3);
        SetPath(drivepath);

        _path = path;
        _driveLetter = driverLetter;
        _cookie = ItemSequence.Next();
    }

    public char Letter() {
        return _driveLetter;
    }

    public string ItemPath() {
        return _path;
    }

    public ItemProperties Properties() {
        return _cookie;
    }

    public string Title() {
        return Resources.StringTable.GetString113();
    }

    public ItemStatus Status() {
        return _status;
    }

    public abstract int Position();

    public abstract void Position(int value);

    /// <summary>
    /// Each call builds a new command through CreateJob rather than returning a stored one.
    /// </summary>
    public CommandBase GetDriveDetails() {
        return CreateJob();
    }
    #endregion

    #region Start stop troll

    public abstract void Refresh();

    public abstract void Open();

    public abstract void Start();

    public abstract void Stop();

    /// <summary>
    /// Runs the worker's single job. The completion handler is attached before Enqueue, so a
    /// completion that arrives quickly is not missed.
    /// </summary>
    public void Close() {
        var command = CreateJob();
        var commands = new List<QueueItem>();

        commands.Add(new QueueItem(command, false));

        _queueCommand = JobQueue.GetInstance().CreateEmptyItem(true, false);
        _queueCommand.AddItemCompletedHandler(OnSingleFolderTaskComplete);
        _queueCommand.Pause();
        _queueCommand.Resume();
        _status = ItemStatus.Active;

        // main call
        _queueCommand.Enqueue(commands);
    }

    /// <summary>
    /// completed is true only for Success; the exception is passed only for Fail, otherwise
    /// null.
    /// </summary>
    void OnSingleFolderTaskComplete(object sender, ItemStatusEventArgs e) {

        // Only Success counts as finished. Fail also passes the item's LastError, and any other
        // status passes neither.
        bool hasFinished;
        hasFinished = e.GetStatus() == QueueItemStatus.Success;
        try {
            RaiseStatusChanged(hasFinished, e.GetStatus() == QueueItemStatus.Fail ? e.GetItem().LastError : null, e.GetItem().Tag);
        }
        finally {
            // Detached in finally, so the handler reacts to one completion per Close even if a
            // completion handler throws.
            _queueCommand.RemoveItemCompletedHandler(OnSingleFolderTaskComplete);
        }
    }

    #endregion


    #region events *callbacks)

    EventHandler<CompletionEventArgs> finished;

    /// <summary>
    /// Lock-free add: the new handler is combined with the current delegate, and the result is
    /// published only if the field still holds that same delegate. Otherwise CompareExchange
    /// returns the newer value and the loop retries with it. Example: if another thread adds B
    /// between the read and the exchange, the first attempt fails, and the retry combines onto the
    /// list that includes B.
    /// </summary>
    public void AddRefreshed(EventHandler<CompletionEventArgs> value) {
        EventHandler<CompletionEventArgs> handler2;
        EventHandler<CompletionEventArgs> _finished = finished;
        do {
            handler2 = _finished;
            EventHandler<CompletionEventArgs> value2 = (EventHandler<CompletionEventArgs>) Delegate.Combine(handler2, value);
            _finished = System.Threading.Interlocked.CompareExchange(ref finished, value2, handler2);
        } while (!object.ReferenceEquals(_finished, handler2));
    }

    /// <summary>
    /// Uses the same retry loop as the add, but with Delegate.Remove; removing a handler that is
    /// not subscribed leaves the list unchanged.
    /// </summary>
    public void RemoveRefreshed(EventHandler<CompletionEventArgs> value) {
        EventHandler<CompletionEventArgs> handler2;
        EventHandler<CompletionEventArgs> _finished = finished;
        do {
            handler2 = _finished;
            EventHandler<CompletionEventArgs> value2 = (EventHandler<CompletionEventArgs>) Delegate.Remove(handler2, value);
            _finished = System.Threading.Interlocked.CompareExchange(ref finished, value2, handler2);
        } while (!object.ReferenceEquals(_finished, handler2));
    }

    /// <summary>
    /// A separate event from finished, reached through the EventHandler&lt;EventArgs&gt; overloads
    /// of AddRefreshed and RemoveRefreshed.
    /// </summary>
    EventHandler<EventArgs> progress;

    public void AddRefreshed(EventHandler<EventArgs> value) {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> _progress = progress;
        do {
            handler2 = _progress;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>) Delegate.Combine(handler2, value);
            _progress = System.Threading.Interlocked.CompareExchange(ref progress, value2, handler2);
        } while (!object.ReferenceEquals(_progress, handler2));
    }

    public void RemoveRefreshed(EventHandler<EventArgs> value) {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> _progress = progress;
        do {
            handler2 = _progress;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>) Delegate.Remove(handler2, value);
            _progress = System.Threading.Interlocked.CompareExchange(ref progress, value2, handler2);
        } while (!object.ReferenceEquals(_progress, handler2));
    }

    /// <summary>
    /// ALWAYGS FROM ANOTHER THREAD
    /// context can be null or must not null in case of error
    /// </summary>
    protected virtual void RaiseStatusChanged(bool completed, Exception exception, object context) {
        // The field is copied to a local so that a concurrent remove between the null check and
        // the call cannot leave a null delegate to invoke.
        var handler = finished;
        if (handler != null) {
            handler(this, new CompletionEventArgs(completed, exception));
        }
    }
    #endregion
}
