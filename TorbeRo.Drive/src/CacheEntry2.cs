/*
 * Abstract base for a cached node that holds the child entries of one location. Subclasses
 * implement the child operations: lookup, add, rename, size and time updates, reset and replace.
 * This class keeps the creation and last-use times, a connection kind, an access lease and a lock
 * object. Expiry comes from one static timeout shared by all entries and the time since last use.
 */
using System;
using System.Collections.Generic;

internal abstract class CacheEntry2
{
  /// <summary>
  /// Shared by every entry, so setting DefaultTimeout changes expiry for all entries at once; a
  /// negative value turns expiry off.
  /// </summary>
  private static TimeSpan _defaultTimeout = TimeSpan.FromMinutes(10d);
  private DateTime _created;
  private DateTime _lastUsed;
  private ConnectionState _kind;
  private AccessFlags _lease;
  private readonly object _syncRoot = new object();

  public abstract IEnumerator<IEntry> Enumerate(string name, IEventSubscriber subscriber);
  public abstract IEntry FindChild(string name);
  public abstract void AddChild(IEntry item);
  public abstract void SetChildSize(string name, long size);
  public abstract void SetChildTimes(string name, uint attributes, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime);
  public abstract void RemoveChild(string name);
  public abstract void SetResult(bool succeeded, string name, DateTime time);

  [Obsolete("Use CreateNewFile(INamedFsItemInformation item) instead")]
  public abstract void WriteValue(string name, uint attributes);

  public abstract void Attach(IEntry item);
  public abstract void WriteLength(string name, uint attributes);
  public abstract IEntry GetChildOrNull(string name);
  public abstract void SetChild(string name, IEntry item);
  public abstract void RenameChild(string oldName, string newName);
  public abstract void Reset();
  public abstract void Replace(string name, IEntry item, bool succeeded);

  public abstract bool IsLocked { get; }

  public static TimeSpan DefaultTimeout
  {
    get { return _defaultTimeout; }
    set { _defaultTimeout = value; }
  }

  public DateTime Created
  {
    get { return _created; }
    set { _created = value; }
  }

  public DateTime LastUsed
  {
    get { return _lastUsed; }
    protected set { _lastUsed = value; }
  }

  public TimeSpan IdleTime
  {
    // Measured against DateTime.UtcNow, so LastUsed has to be a UTC time for the span to mean
    // anything.
    get { return DateTime.UtcNow - LastUsed; }
  }

  public bool IsExpired
  {
    get
    {
      // With a negative timeout entries never expire. Example with the ten-minute default: an
      // entry idle for eleven minutes is expired, one idle for nine is not, and one idle for
      // exactly ten is not, because the test below is strictly greater.
      if (DefaultTimeout < TimeSpan.Zero)
        return false;

      return IdleTime > DefaultTimeout;
    }
  }

  internal object SyncRoot
  {
    get { return _syncRoot; }
  }

  public ConnectionState Kind
  {
    get { return _kind; }
    set { _kind = value; }
  }

  public AccessFlags Lease
  {
    get { return _lease; }
    private set { _lease = value; }
  }

  protected CacheEntry2()
  {
  }
}
