/*
 * Expiration rule for noncurrent object versions. Its DeepClone copies Days into a new instance,
 * because the base type has no clone method to override.
 */
namespace TorbeRo.S3Client.Data
{
  [System.Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleNoncurrentVersionExpiration : LifecycleNoncurrentVersionBehaviorBase
  {
    public LifecycleNoncurrentVersionExpiration() {}

    public LifecycleNoncurrentVersionExpiration(int? days) : base(days) {}

    public LifecycleNoncurrentVersionExpiration DeepClone()
    {
      return new LifecycleNoncurrentVersionExpiration()
               { Days = Days};
    }
  }
}
