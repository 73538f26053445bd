/// <summary>
/// Declares callback types for events. Most take a sender plus an EventArgs subtype;
/// FileItemHandler and FileItemCallback take one argument and ActionHandler takes none.
/// </summary>
public delegate void SessionEventHandler(object sender, QueueEventArgs e);

public delegate void FileItemHandler(IndexRange range);

public delegate void FileItemCallback(ComparisonSession session);

public delegate void ResultHandler(object sender, NodeChangedEventArgs e);

public delegate void ItemHandler(object sender, PortionEventArgs e);

public delegate void ItemEventHandler(object sender, QueueEntryEventArgs e);

public delegate void ProgressHandler(object sender, TaskChangedEventArgs e);

public delegate void CompletionHandler(object sender, FlagEventArgs2 e);

/// <summary>
/// IWorkItem.Completed returns this type and SetCompleted accepts it, so the completion callback is
/// invoked with no arguments.
/// </summary>
public delegate void ActionHandler();

public delegate void StateHandler(object sender, ItemEventArgs e);

public delegate void ErrorHandler(object sender, BatchEventArgs e);

public delegate void DataHandler(object sender, StatusChangedEventArgs e);

public delegate void ChangeHandler(object sender, ExecutionEventArgs e);

public delegate void ResultEventHandler(object sender, BaseEventArgs e);
