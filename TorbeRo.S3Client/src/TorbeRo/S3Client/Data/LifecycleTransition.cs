/*
 * Transition rule for current objects, adding a target StorageClass to the Days and Date of its
 * base.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.S3Client.S3;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleTransition : LifecycleBehaviorBase
  {
    /// <summary>
    /// Indicates the class of storage used to store the object.
    /// </summary>
    public StorageClass StorageClass { get; set; }

    public LifecycleTransition()
    {
      StorageClass = StorageClass.GLACIER;
    }

    /// <summary>
    /// The base constructor checks days before Date and the GLACIER default are set.
    /// </summary>
    public LifecycleTransition(int? days, DateTime? date)
      : base(days) {
      Date = date;
      StorageClass = StorageClass.GLACIER;
    }

    /// <summary>
    /// Returns a LifecycleTransition, which LifecycleRule.DeepClone needs when it casts the result
    /// back.
    /// </summary>
    public override LifecycleBehaviorBase DeepClone() {
      return new LifecycleTransition()
      { Days = Days, Date = Date, StorageClass = StorageClass};
    }
  }
}
