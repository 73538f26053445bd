/*
 * Event data carrying the CommandQueueManager that a queue event refers to.
 */
using System;

public class QueueEventArgs : EventArgs {
  private CommandQueueManager manager;

  public QueueEventArgs(CommandQueueManager manager) {
    this.manager = manager;
  }

  public CommandQueueManager GetQueueItem() {
    return manager;
  }
}
