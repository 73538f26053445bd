/*
 * Declares interfaces for queued cloud commands. ICloudObject is the command item: it links to an
 * IQueueCommand through Queue and to an IWorkItem through Worker. IQueueCommand carries queue-wide
 * state such as items, target, filter, access rules and an ICommandVisitor. Progress, completion
 * and failure reach callers through paired Add/Remove listener methods, while IWorkItem keeps a
 * single ActionHandler as its completion callback. Much of the state is read through getters and
 * replaced through separate SetX methods rather than property setters.
 */
using System;
using System.Collections;

using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;

/// <summary>
/// Completed and failed listeners take a plain EventHandler, so they carry no result data. An error
/// is held separately through LastError and SetLastError.
/// </summary>
public interface ICloudObject {
	void AddProgressListener(EventHandler<ProgressEventArgs> handler);
	void RemoveProgressListener(EventHandler<ProgressEventArgs> handler);
	void AddCompletedListener(EventHandler handler);
	void RemoveCompletedListener(EventHandler handler);
	void AddFailedListener(EventHandler handler);
	void RemoveFailedListener(EventHandler handler);
	CommandType CommandKind();
	IQueueCommand Queue { get; }
	void SetQueue(IQueueCommand queue);
	CloudNode Settings { get; }
	void SetSettings(CloudNode settings);
	StorageFolder Policy { get; }
	void SetPolicy(StorageFolder policy);
	Exception LastError { get; }
	void SetLastError(Exception error);
	object Tag { get; }
	void SetTag(object tag);
	OperationParams Status { get; }
	void SetStatus(OperationParams status);
	HeaderSet Headers { get; }
	void SetHeaders(HeaderSet headers);
	IWorkItem Worker { get; }
	string Path { get; }
	void SetPath(string path);
	void Cancel();
	void Pause();
	void Run();
	void Reset();
	ICloudObject Clone();
	string ToString();
	void Attach(object item);
	bool IsRunning { get; }
	/// <summary>
	/// Of the byte counters, only Position has a setter. Offset, TotalBytes and ProcessedBytes are
	/// read-only, as are Worker and IsRunning, so their values come from the implementation.
	/// </summary>
	long Offset();
	bool IsReadOnly();
	long TotalBytes();
	long ProcessedBytes { get; }
	long Position { get; }
	void SetPosition(long position);
	string Description();
	string Etag();
	string ContentType();
	bool IsLocked { get; }
	int Priority { get; }
	object Payload { get; }
	bool IsEnabled();
}

/// <summary>
/// Serialize returns nothing, so where the serialized item ends up is decided by the
/// implementation. Deserialize rebuilds an item from an InstanceList.
/// </summary>
public interface IQueueItemSerializer {
	QueueSerializationItemBase Deserialize(InstanceList instances);
	void Serialize(QueueSerializationItemBase item);
	bool IsSerializable { get; }
}

/// <summary>
/// Completion has a single ActionHandler that SetCompleted replaces, unlike state-changed handlers,
/// which are added and removed as a list.
/// </summary>
public interface IWorkItem {
	bool IsActive();
	void Execute();
	ActionHandler Completed();
	void SetCompleted(ActionHandler handler);
	void AddStateChangedListener(EventHandler handler);
	void RemoveStateChangedListener(EventHandler handler);
	bool IsScheduled();
	void SetScheduled(bool scheduled);
}

public interface ITimedWorkItem : IWorkItem {
	DateTime Timestamp();
	void AddTimestampListener(EventHandler<CountChangedEventArgs> handler);
	void RemoveTimestampListener(EventHandler<CountChangedEventArgs> handler);
}

internal interface IHeaderProvider {
	PendingCounter Header();
	void SetHeader(PendingCounter header);
}

public interface IAccessRule {
	bool Matches(CloudNode node);
	MessageBase Rule { get; }
}

public interface IScheduleEntry {
	bool Matches(CancelToken flag);
	int Priority { get; }
	DateTime NextRun { get; }
	bool IsEnabled { get; }
	void Trigger();
}

public interface IConfigHolder {
	TorbeRo.Client.Security.FakeCloudClientACL Config { get; }
	void SetConfig(TorbeRo.Client.Security.FakeCloudClientACL config);
}

public interface INamed {
	string Name { get; }
}

/// <summary>
/// Every member is a method, getters included. Timestamp() is the only getter without a matching
/// setter, and it returns a CancelToken. Items() is a non-generic IList, so its elements come back
/// as object.
/// </summary>
public interface IQueueCommand {
	IList Items();
	void SetItems(IList items);
	CommandType CommandKind();
	void SetCommandKind(CommandType kind);
	StorageFolder Policy();
	void SetPolicy(StorageFolder policy);
	StorageFolder Target();
	void SetTarget(StorageFolder target);
	object Tag();
	void SetTag(object tag);
	CommandQueueManager Condition();
	void SetCondition(CommandQueueManager condition);
	bool IsEnabled();
	void SetEnabled(bool enabled);
	CancelToken Timestamp();
	string Path();
	void SetPath(string path);
	UploadRuleCollection Filter();
	void SetFilter(UploadRuleCollection filter);
	ICommandVisitor Mode();
	void SetMode(ICommandVisitor mode);
	IAccessRule[] Rules();
	void SetRules(IAccessRule[] rules);
	string Name();
	void SetName(string name);
}

public interface ICommandVisitor {
	void Visit(ContextEventArgs context);
}

public interface IItemResolver {
	AuthToken Resolve(CancelToken flag);
	AuthToken ResolveOrDefault(CancelToken flag);
}

internal interface IRetryable {
	bool CanRetry { get; }
}

/// <summary>
/// The tag of an ACL request that builds the access lists before the items' ACLs are saved
/// (GenerateAclCommand runs it first).
/// </summary>
public interface CommandRunner {
	void GenerateACL();
}
