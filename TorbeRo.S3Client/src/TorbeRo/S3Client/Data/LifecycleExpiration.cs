using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// When an object will expire. You must specify one expiration setting: Date or Days. You can't use both.
  /// </summary>
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleExpiration : LifecycleBehaviorBase
  {
    /// <summary>
    /// Used by XML deserialization, which sets Days or Date through the string properties.
    /// </summary>
    public LifecycleExpiration() {}
    public LifecycleExpiration(int? days) : base(days) {}
    /// <summary>
    /// Returns a LifecycleExpiration, so callers may cast the result of the base method.
    /// </summary>
    public override LifecycleBehaviorBase DeepClone() {
      return new LifecycleExpiration()
               {Days = Days, Date = Date};
    }
  }
}
