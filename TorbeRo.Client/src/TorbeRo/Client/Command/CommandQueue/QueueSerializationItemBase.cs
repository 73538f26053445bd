/*
 * Abstract base for saved queue entries that rebuild a queue command from stored data using a list
 * of cloud instances. ToQueueSerializable stores the list, asks the subclass to create the object,
 * and lets the subclass fill in extra state only when an object comes back.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.Command.CommandQueue {
  [Obfuscation]
  public abstract class QueueSerializationItemBase {
    public abstract IQueueItemSerializer CreateQueueSerializable(CancelToken cancelable);

    protected InstanceList CloudInstances {
      get;
      private set;
    }

    protected QueueSerializationItemBase() {
    }

    protected QueueSerializationItemBase(InstanceList ci) {
      CloudInstances = ci;
    }

    protected StorageProviderBase FindInstance(InstanceList cloudInstances, string name) {
      // Also replaces the stored instance list as a side effect.
      CloudInstances = cloudInstances;
      StorageProviderBase instance = cloudInstances.Find(item => item.GetSettings().Name == name);
      // A name with no matching instance throws InvalidOperationException instead of returning
      // null.
      if (instance == null) {
        throw new InvalidOperationException(string.Format("Unknown cloud instance: {0}", name));
      }
      return instance;
    }

    public virtual void FillQueueSerializable(IQueueItemSerializer qs) {
    }

    public IQueueItemSerializer ToQueueSerializable(InstanceList ci, CancelToken cancelable) {
      // Set before creation because subclasses read CloudInstances inside CreateQueueSerializable.
      CloudInstances = ci;
      IQueueItemSerializer serializable = CreateQueueSerializable(cancelable);
      if (serializable != null) {
        FillQueueSerializable(serializable);
      }
      return serializable;
    }
  }
}
