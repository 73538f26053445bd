/*
 * Base for copy commands that split their work into items run on a hidden queue and wait for them
 * on a monitor. Run() creates that queue item; its completion events decrement pendingCount,
 * collect errors and pulse the monitor on waiter, and cancellation pulses the same monitor so a
 * waiting thread wakes. Run() must come before either handler fires, since both lock on waiter.
 * Byte counts from items add up in bytesDone with Interlocked operations and are reported through
 * ApplyPosition.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public abstract class ParallelCopyCommand : CopyCommand {
  protected CommandQueueManager waiter;
  protected int pendingCount;
  protected long bytesDone;
  protected ChunkAssembler progress;
  protected List<Exception> errors = new List<Exception>();

  protected ParallelCopyCommand(IOFile source, LocalFolder destination, OperationParams parameters)
    : base(source, destination, parameters) {
    AddCancelledHandler(new EventHandler(PulseWaiter));
  }

  /// <summary>
  /// Creates a hidden queue item that accepts no work; its item-completed event serves as the
  /// per-item completion signal.
  /// </summary>
  protected new void Run() {
    waiter = JobQueue.GetInstance().CreateEmptyItem(true, ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ShowParallelUploadQueue);
    waiter.AcceptsWork = false;
    waiter.AddItemCompletedHandler(new EventHandler<ItemStatusEventArgs>(HandleItemCompleted));
  }

  /// <summary>
  /// Removes the hidden queue item only if Run() created one.
  /// </summary>
  protected new void Reset() {
    if (waiter != null) {
      JobQueue.GetInstance().RemoveItem(waiter);
    }
  }

  private void PulseWaiter(object sender, EventArgs e) {
    lock (waiter) {
      Monitor.Pulse(waiter);
    }
  }

  protected virtual void OnItemCompleted(ItemStatusEventArgs e) {
    lock (waiter) {
      // Errors are collected under the lock, so concurrent completions do not race on the list.
      if (e.GetItem().LastError != null) {
        errors.Add(e.GetItem().LastError);
      }
      pendingCount--;
      Monitor.Pulse(waiter);
    }
  }

  /// <summary>
  /// Reports the bytes done so far and tells whether the copy was cancelled.
  /// </summary>
  protected bool CheckUserRequestAndRaiseProgress() {
    ApplyPosition(Interlocked.Read(ref bytesDone));
    return IsCancelled();
  }

  private void HandleItemCompleted(object sender, ItemStatusEventArgs e) {
    OnItemCompleted(e);
  }

  internal new void SetKnownSize(long bytes) {
    // Interlocked.Add returns the new running sum, so each concurrent caller reports a consistent
    // total.
    long total = Interlocked.Add(ref bytesDone, bytes);
    ApplyPosition(total);
  }

  protected new IOFile GetUseCompression() {
    return (IOFile)location;
  }

  protected new bool IsSuspended() {
    // Returns true when ShouldSkipExisting says to keep the existing destination file and skip the
    // copy; otherwise RemoveWith is called on that file.
    IOFile existing = Policy.GetFile(Settings.Path);
    bool skip;
    CloudNode.ShouldSkipExisting(this, Policy, existing, this, out skip);
    if (skip) {
      return true;
    }
    existing.RemoveWith(this);
    return false;
  }
}
