using System;
using System.Threading;

/// <summary>
/// Base of the drive's operations on the storage. An operation is made for one drive letter and one
/// path, runs once on the storage (Execute) and tells its subscribers when its work starts and when
/// it ends. It is also the cancel token handed to the storage calls it makes; Stop (the token's)
/// cancels it.
/// </summary>
internal abstract class ClientOperation : CancelToken, IDriveItem
{
    private readonly char letter;
    private readonly CommandContext context;
    private readonly ItemProperties cookie;
    private string remotePath;
    private object result;
    private int position;
    private volatile ItemStatus status;
    private EventHandler<CompletionEventArgs> completed;
    private EventHandler<EventArgs> starting;
    private EventHandler ended;

    protected ClientOperation(char c, CommandContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }
        letter = c;
        this.context = context;
        cookie = ItemSequence.Next();
    }

    protected abstract void Execute();

    protected abstract string GetTitle();

    public abstract TorbeRo.Client.Command.CommandType GetCommandType();

    /// <summary>
    /// Works out the remote path of the context's path once, so the operation fails early on a
    /// path the drive cannot map.
    /// </summary>
    protected void ResolveRemotePath()
    {
        remotePath = context.GetPathResolver().EncodePath(context.GetPath());
    }

    /// <summary>
    /// The remote path the operation works on.
    /// </summary>
    protected string GetRemotePath()
    {
        return remotePath;
    }

    protected CommandContext GetContext()
    {
        return context;
    }

    /// <summary>
    /// Keeps the operation's result.
    /// </summary>
    protected void SetResult(object value)
    {
        result = value;
    }

    public object GetResult()
    {
        return result;
    }

    public char Letter()
    {
        return letter;
    }

    public string ItemPath()
    {
        return context.GetPath();
    }

    public ItemProperties Properties()
    {
        return cookie;
    }

    public int Position()
    {
        return position;
    }

    public void Position(int value)
    {
        position = value;
    }

    public ItemStatus Status()
    {
        return status;
    }

    public string Title()
    {
        return GetTitle();
    }

    /// <summary>
    /// Makes a finished operation ready to run again.
    /// </summary>
    public void Refresh()
    {
        ResetState();
        position = 0;
        status = ItemStatus.Idle;
    }

    public void Open()
    {
        status = ItemStatus.Queued;
    }

    /// <summary>
    /// Runs the operation on a pool thread; the end is told through the completion subscribers.
    /// </summary>
    public void Close()
    {
        status = ItemStatus.Queued;
        ThreadPool.QueueUserWorkItem(delegate { Start(); });
    }

    /// <summary>
    /// Runs the operation on the calling thread. The start subscribers are told first; they may hold
    /// the thread until earlier operations on related paths have ended.
    /// </summary>
    public void Start()
    {
        Exception error = null;
        try
        {
            Raise(starting, EventArgs.Empty);
            status = ItemStatus.Active;
            if (IsCancelled())
            {
                throw new OperationCanceledException();
            }
            Execute();
            position = 100;
            status = ItemStatus.Completed;
        }
        catch (Exception ex)
        {
            error = ex;
            status = ItemStatus.Failed;
        }
        EventHandler handler = ended;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
        Raise(completed, new CompletionEventArgs(error == null, error));
    }

    public void AddRefreshed(EventHandler<CompletionEventArgs> value)
    {
        lock (this)
        {
            completed += value;
        }
    }

    public void RemoveRefreshed(EventHandler<CompletionEventArgs> value)
    {
        lock (this)
        {
            completed -= value;
        }
    }

    public void AddRefreshed(EventHandler<EventArgs> value)
    {
        lock (this)
        {
            starting += value;
        }
    }

    public void RemoveRefreshed(EventHandler<EventArgs> value)
    {
        lock (this)
        {
            starting -= value;
        }
    }

    /// <summary>
    /// Told as soon as the work has ended, before the completion subscribers, which may wait for
    /// locks that operations waiting on this one hold.
    /// </summary>
    internal void AddEnded(EventHandler value)
    {
        lock (this)
        {
            ended += value;
        }
    }

    internal void RemoveEnded(EventHandler value)
    {
        lock (this)
        {
            ended -= value;
        }
    }

    private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
    {
        if (handler != null)
        {
            handler(this, args);
        }
    }

    public override string ToString()
    {
        return string.Format("{0} {1}", GetType().Name, ItemPath());
    }
}

/// <summary>
/// What a drive operation works with: the storage, the drive path and the translator from drive
/// paths to remote paths.
/// </summary>
internal class CommandContext
{
    private IDataSource connection;
    private string path;
    private IPathTranslator pathResolver;

    public IDataSource GetConnection()
    {
        return connection;
    }

    public void SetConnection(IDataSource value)
    {
        connection = value;
    }

    public string GetPath()
    {
        return path;
    }

    public void SetPath(string value)
    {
        path = value;
    }

    public IPathTranslator GetPathResolver()
    {
        return pathResolver;
    }

    public void SetPathResolver(IPathTranslator value)
    {
        pathResolver = value;
    }
}

/// <summary>
/// Context of an operation that looks a path up.
/// </summary>
internal class PathContext : CommandContext
{
}

/// <summary>
/// Context of an operation on an item that must exist.
/// </summary>
internal class ExistingItemContext : CommandContext
{
}

/// <summary>
/// Context of a listing: its own SetPath sets the mask the items must match.
/// </summary>
internal class WaitableContext : CommandContext
{
    private string mask;

    public string GetMask()
    {
        return mask;
    }

    public new void SetPath(string value)
    {
        mask = value;
    }
}

/// <summary>
/// Context of a rename or move: its own SetPath sets the target path.
/// </summary>
internal class RemoteItemContext : CommandContext
{
    private string target;

    public string GetTarget()
    {
        return target;
    }

    public new void SetPath(string value)
    {
        target = value;
    }
}

/// <summary>
/// Context of an upload: the cached content to store.
/// </summary>
internal class UploadContext : CommandContext
{
    private IFileEntry source;

    public IFileEntry GetSource()
    {
        return source;
    }

    public void SetSource(IFileEntry value)
    {
        source = value;
    }
}

/// <summary>
/// Context of a download: where the content goes.
/// </summary>
internal class LocalFileContext : CommandContext
{
    private IDocumentSource destination;

    public IDocumentSource GetDestination()
    {
        return destination;
    }

    public void SetDestination(IDocumentSource value)
    {
        destination = value;
    }
}
