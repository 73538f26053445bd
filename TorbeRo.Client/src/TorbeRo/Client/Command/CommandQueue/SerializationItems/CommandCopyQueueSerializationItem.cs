/*
 * Saved form of a copy command: source and target save objects plus the worker's scheduled flag
 * written by CopyCommand.Serialize. CreateQueueSerializable turns both save objects back into
 * nodes through the stored cloud instances and builds a CopyCommand. If either node is missing or
 * any exception occurs, it logs and returns null, so the saved command is dropped.
 */
using System;
using System.Reflection;

using TorbeRo.Client.Command.CommandQueue.SaveObjects;

namespace TorbeRo.Client.Command.CommandQueue.SerializationItems {
  [Obfuscation]
  public class CommandCopyQueueSerializationItem : QueueSerializationItemBase {
    public IOBaseSaveObject Source {
      get;
      set;
    }

    public IOBaseSaveObject Target {
      get;
      set;
    }

    public bool IdleMode {
      get;
      set;
    }

    public CommandCopyQueueSerializationItem() {
    }

    public CommandCopyQueueSerializationItem(InstanceList ci)
      : base(ci) {
    }

    public override IQueueItemSerializer CreateQueueSerializable(CancelToken cancelable) {
      try {
        CloudNode source = Source.CreateIOBaseObject(CloudInstances);
        // A target that does not resolve to a StorageFolder fails the cast and lands in the catch
        // below.
        StorageFolder target = (StorageFolder)Target.CreateIOBaseObject(CloudInstances);

        if (source == null) {
          Logger.Error("Source path is not found: {0}. Saved command will be ignored", Source.AbsolutePath);
        } else if (target == null) {
          Logger.Error("Destination path is not found: {0}. Saved command will be ignored", Target.AbsolutePath);
        }

        if (source == null || target == null) {
          return null;
        }

        // Null parameters make the constructor use the destination's default arguments. The
        // scheduled flag it may set is then overwritten with the saved IdleMode by
        // FillQueueSerializable.
        CopyCommand command = new CopyCommand(source, target, null);
        return command;
      } catch (Exception ex) {
        Logger.Warning(ex);
        return null;
      }
    }

    /// <summary>
    /// Restores the scheduled state saved by CopyCommand.Serialize.
    /// </summary>
    public override void FillQueueSerializable(IQueueItemSerializer qs) {
      ((CopyCommand)qs).Worker.SetScheduled(IdleMode);
    }
  }
}
