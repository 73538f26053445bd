/*
 * Storage-class transition rule for noncurrent object versions, reusing the NoncurrentDays
 * handling of its base.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.S3Client.S3;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleNoncurrentVersionTransition : LifecycleNoncurrentVersionBehaviorBase
  {
    /// <summary>
    /// Indicates the class of storage used to store the object.
    /// </summary>
    public StorageClass StorageClass { get; set; }

    /// <summary>
    /// Both constructors default StorageClass to GLACIER, so an instance serialized without setting
    /// it still names GLACIER.
    /// </summary>
    public LifecycleNoncurrentVersionTransition() {
      StorageClass = StorageClass.GLACIER;
    }

    public LifecycleNoncurrentVersionTransition(int? days) : base(days) {
      StorageClass = StorageClass.GLACIER;
    }

    /// <summary>
    /// Copies Days and StorageClass; the base type offers no clone to call.
    /// </summary>
    public LifecycleNoncurrentVersionTransition DeepClone() {
      return new LifecycleNoncurrentVersionTransition()
      { Days = Days, StorageClass = StorageClass};
    }
  }
}
