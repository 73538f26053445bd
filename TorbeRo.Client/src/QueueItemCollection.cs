/*
 * Keeps a list of queue items with per-status counters and an active count, so queue state can be
 * read without scanning the list. Every add, remove and status change takes syncRoot and adjusts
 * the counters. An item is active when it is not failed, not NA, and its command's IsEnabled() is
 * true. An AutoResetEvent wakes one thread in WaitForChange when the active set changes or an item
 * is removed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using Resources2;

internal class QueueItemCollection : List<QueueItem> {
  private volatile int activeCount;
  private volatile int notAvailableCount;
  private volatile int awaitingCount;
  private volatile int runningCount;
  private volatile int successCount;
  private volatile int failedCount;
  private volatile int runningIdlyCount;
  private volatile int pausedCount;
  private volatile int cancelledCount;
  private volatile int runningWaitCount;

  /// <summary>
  /// Starts signaled, so the first WaitForChange returns at once.
  /// </summary>
  private AutoResetEvent changed = new AutoResetEvent(true);
  private object syncRoot = new object();

  public QueueItemCollection() {
  }

  public int GetCancelledCount() {
    return cancelledCount;
  }

  public int GetPausedCount() {
    return pausedCount;
  }

  public int GetFailedCount() {
    return failedCount;
  }

  public int GetSuccessCount() {
    return successCount;
  }

  public int GetRunningIdlyCount() {
    return runningIdlyCount;
  }

  public int GetRunningCount() {
    return runningCount;
  }

  public int GetAwaitingCount() {
    return awaitingCount;
  }

  public int GetNotAvailableCount() {
    return notAvailableCount;
  }

  public int GetTotalCount() {
    lock (syncRoot) {
      // runningWaitCount is a subset of runningCount, so it is not added separately.
      return GetCancelledCount() + GetPausedCount() + GetFailedCount() + GetSuccessCount() +
             GetRunningCount() + GetAwaitingCount() + GetNotAvailableCount();
    }
  }

  public int GetRunningWaitCount() {
    return runningWaitCount;
  }

  private static bool IsActive(QueueItemStatus status, QueueItem item) {
    // Depends on the command: a CopyCommand whose schedule entry is enabled is never active.
    return status != QueueItemStatus.Fail && status != QueueItemStatus.NA && item.Command.IsEnabled();
  }

  /// <summary>
  /// Logs an out-of-range value, then forces it into the range from 0 to Count.
  /// </summary>
  private void ClampActiveCount() {
    if (activeCount < 0 || activeCount > Count) {
      Logger.Warning(StringTable.GetString70(), activeCount, Count);
    }
    if (activeCount < 0) {
      activeCount = 0;
    }
    if (activeCount > Count) {
      activeCount = Count;
    }
  }

  /// <summary>
  /// isWait adds to runningWaitCount only for Running. An unknown status throws.
  /// </summary>
  private void UpdateCounter(QueueItemStatus status, int delta, bool isWait) {
    switch (status) {
      case QueueItemStatus.NA:
        notAvailableCount += delta;
        return;
      case QueueItemStatus.Awaiting:
        awaitingCount += delta;
        return;
      case QueueItemStatus.Running:
        runningCount += delta;
        if (isWait) {
          runningWaitCount += delta;
        }
        return;
      case QueueItemStatus.RunningIdly:
        runningIdlyCount += delta;
        return;
      case QueueItemStatus.Success:
        successCount += delta;
        return;
      case QueueItemStatus.Fail:
        failedCount += delta;
        return;
      case QueueItemStatus.Paused:
        pausedCount += delta;
        return;
      case QueueItemStatus.Cancelled:
        cancelledCount += delta;
        return;
      default:
        throw new Exception(StringTable.GetString71() + status.ToString());
    }
  }

  public void ChangeStatus(QueueItemStatus oldStatus, QueueItemStatus newStatus, QueueItem item) {
    lock (syncRoot) {
      UpdateCounter(oldStatus, -1, item.Command.CommandKind() == CommandType.Wait);
      UpdateCounter(newStatus, 1, item.Command.CommandKind() == CommandType.Wait);

      bool wasActive = IsActive(oldStatus, item);
      bool isActive = IsActive(newStatus, item);
      // Status counters always move, but the active count and the signal change only on a flip.
      // Awaiting to Running stays active with no signal; Running to Fail decrements and signals.
      if (wasActive == isActive) {
        return;
      }

      if (isActive) {
        activeCount++;
      } else {
        activeCount--;
      }
      ClampActiveCount();
      changed.Set();
    }
  }

  public bool HasRoomForMore {
    // True while the active count is at most the limit. With a limit of 10 and 10 active items it
    // still returns true.
    get { return activeCount <= ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.CommandQueueSizeLimit; }
  }

  public void WaitForChange() {
    changed.WaitOne();
  }

  /// <summary>
  /// Adding does not signal the change event.
  /// </summary>
  public void Enqueue(QueueItem item) {
    lock (syncRoot) {
      Add(item);
      UpdateCounter(item.Status, 1, item.Command.CommandKind() == CommandType.Wait);
      if (IsActive(item.Status, item)) {
        activeCount++;
      }
      ClampActiveCount();
    }
  }

  public bool RemoveItem(QueueItem item) {
    lock (syncRoot) {
      // Counters are adjusted with the item's current status, and the event is signaled for any
      // removal.
      bool removed = Remove(item);
      if (removed) {
        if (IsActive(item.Status, item)) {
          activeCount--;
        }
        UpdateCounter(item.Status, -1, item.Command.CommandKind() == CommandType.Wait);
        ClampActiveCount();
        changed.Set();
      }
      return removed;
    }
  }

  public void RemoveAt2(int index) {
    QueueItem item = this[index];
    lock (syncRoot) {
      bool wasActive = IsActive(item.Status, this[index]);
      if (wasActive) {
        activeCount--;
      }
      UpdateCounter(item.Status, -1, item.Command.CommandKind() == CommandType.Wait);
      RemoveAt(index);
      ClampActiveCount();
      // Unlike RemoveItem, this signals only when the removed item was active.
      if (wasActive) {
        changed.Set();
      }
    }
  }
}
