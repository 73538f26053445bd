/*
 * Defines a copy command that opens its source node into a destination folder, records the size of
 * the written file as progress, and can write itself into the saved command queue and be rebuilt
 * from it. The status object, read back as CopySettings through Reset(), supplies two things: the
 * path passed to OpenWith, and a provider whose counter is decremented after every Execute,
 * whether it succeeds or fails. A source that is a schedule entry drives three things. It sets the
 * worker's scheduled flag at construction. It also makes IsEnabled and IsSerializable both report
 * false while the entry is enabled.
 */
using System;

using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Command.CommandQueue.SerializationItems;
using Resources2;

public class CopyCommand : CommandBase, IQueueItemSerializer {
  private long? _knownSize;

  public CopyCommand(CloudNode source, StorageFolder destination, OperationParams parameters)
    : base(source, destination) {
    // Null parameters fall back to default arguments from the destination's item state. Reset()
    // later casts this value to CopySettings, so it has to be one.
    SetStatus(parameters ?? destination.GetItemState().CreateDefaultArgs());
    // This worker is what CommandBase.Cancel calls when Execute throws PreparingRequiredException.
    SetExecutionContext(new RetryTimer(this));

    IOFile file = Settings as IOFile;
    if (file != null) {
      IScheduleEntry entry = file as IScheduleEntry;
      if (entry != null) {
        // A schedule entry's enabled flag sets the worker's scheduled state at construction.
        Worker.SetScheduled(entry.IsEnabled);
      }
    }
  }

  protected new string Run() {
    return Reset().Path();
  }

  protected override void Execute() {
    IScheduleEntry entry = Settings as IScheduleEntry;
    // AttemptCount is incremented in CommandBase.Cancel before Execute runs, so this check happens
    // only on the first attempt. The base catches the exception and hands off to Worker.Execute()
    // rather than failing.
    if (entry != null && AttemptCount == 1 && !entry.Matches(this)) {
      throw new PreparingRequiredException();
    }

    try {
      CloudNode result = location.OpenWith(target, Run(), this);
      OnLocationChanged(result);

      try {
        // For a file copied into a local folder, the size of the written file becomes the
        // processed byte count. The name looked up is the settings path, or the source path when
        // that is null.
        if (location is IOFile && target is LocalFolder) {
          if (Run() != null || location.Path != null) {
            SetPosition(target.GetFile(Run() ?? location.Path).GetBaseSize());
          }
        }
      }
      catch (Exception e) {
        // Errors while reading the size are logged and rethrown, so the command fails even though
        // OpenWith already succeeded.
        Logger.Error(StringTable.GetString68(), e);
        throw;
      }
    }
    finally {
      // Runs on success and on failure, so the provider counter drops once per Execute call.
      if (Reset().Provider() != null) {
        Reset().Provider().Decrement();
      }
    }
  }

  public override bool IsReadOnly() { return true; }

  /// <summary>
  /// A size set through SetKnownSize takes precedence. After SetKnownSize(500), Position is 500
  /// even if SetPosition(200) was called.
  /// </summary>
  public override long Position {
    get {
      if (_knownSize.HasValue) {
        return _knownSize.Value;
      }
      return base.Position;
    }
  }

  public new CopySettings Reset() {
    return (CopySettings)Status;
  }

  public override CommandType CommandKind() { return CommandType.Copy; }

  public override bool IsEnabled() {
      IScheduleEntry entry = Settings as IScheduleEntry;
      return entry == null || !entry.IsEnabled;
    }

  public void SetKnownSize(long size) {
    _knownSize = size;
  }

  protected virtual void OnLocationChanged(CloudNode result) {
  }

  public virtual QueueSerializationItemBase Deserialize(InstanceList instances) {
    return new CommandCopyQueueSerializationItem(instances);
  }

  /// <summary>
  /// Counterpart of CommandCopyQueueSerializationItem.CreateQueueSerializable and
  /// FillQueueSerializable, which rebuild the command from Source and Target and restore IdleMode.
  /// The cast throws for any other item type.
  /// </summary>
  public virtual void Serialize(QueueSerializationItemBase serializationItem) {
    CommandCopyQueueSerializationItem item = (CommandCopyQueueSerializationItem)serializationItem;
    item.Source = Settings.CreateSaveObject();
    item.Target = Policy.CreateSaveObject();
    item.IdleMode = Worker.IsScheduled();
  }

  /// <summary>
  /// Follows the same rule as IsEnabled: a command whose schedule entry is enabled is not saved.
  /// </summary>
  public virtual bool IsSerializable {
    get {
      IScheduleEntry entry = Settings as IScheduleEntry;
      if (entry == null) {
        return true;
      }
      return !entry.IsEnabled;
    }
  }
}
