using System;
using System.Xml.Serialization;
using TorbeRo.S3Client.S3;

namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// S3's object lifecycle rules.
  /// </summary>
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleRule {
    /// <summary>
    /// A unique identifier for the rule. The value cannot be longer than 255 characters. 
    /// </summary>
    public string ID;

    /// <summary>
    /// AWS will match objects by prefix. 
    /// </summary>
    public string Prefix;

    /// <summary>
    /// If 'Enabled', the rule is currently being applied. If 'Disabled`, not. 
    /// </summary>
    public LifecycleRuleStatus Status;
 
    /// <summary>
    /// When an object will expire. You must specify one expiration setting: Date or Days. You can't use both.
    /// </summary>
    public LifecycleExpiration Expiration;

    /// <summary>
    /// When an objec will transition to another storage class.
    /// </summary>
    public LifecycleTransition Transition;

    /// <summary>
    /// When noncurrent versions of objects will expire. The value in 'NoncurrentDays'.
    /// </summary>
    public LifecycleNoncurrentVersionExpiration NoncurrentVersionExpiration;

    /// <summary>
    /// When noncurrent versions of objects will transition to another storage class.
    /// </summary>
    public LifecycleNoncurrentVersionTransition NoncurrentVersionTransition;

    /// <summary>
    /// Not serialized; it only reads and writes Status as a bool.
    /// </summary>
    [XmlIgnore]
    public bool Enabled {
      get { return Status == LifecycleRuleStatus.Enabled; }
      set { 
        if(value) {
          Status = LifecycleRuleStatus.Enabled;
        } else {
          Status = LifecycleRuleStatus.Disabled;
        }
      }
    }

    public LifecycleRule() {
    }

    /// <summary>
    /// A null prefix is rejected, while an empty one is accepted. A negative expirationDays throws
    /// in LifecycleBehaviorBase.
    /// </summary>
    public LifecycleRule(string id, string prefix, bool enabled, int expirationDays)
    {
      if (prefix == null) {
        throw new ArgumentNullException("prefix");
      }
      ID = id;
      Prefix = prefix;
      // Sets Status through the Enabled property.
      Enabled = enabled;
      Expiration = new LifecycleExpiration(expirationDays);
    }

    /// <summary>
    /// Deep copy
    /// </summary>
    /// <returns></returns>
    public LifecycleRule DeepClone()
    {
      return new LifecycleRule()
               {
                 Prefix = Prefix,
                 ID = ID,
                 Status = Status,
                 Expiration = (Expiration == null) ? null : (LifecycleExpiration)Expiration.DeepClone(),
                 Transition = (Transition == null) ? null : (LifecycleTransition)Transition.DeepClone(),
                 NoncurrentVersionExpiration = (NoncurrentVersionExpiration == null) ? null : NoncurrentVersionExpiration.DeepClone(),
                 NoncurrentVersionTransition = (NoncurrentVersionTransition == null) ? null : NoncurrentVersionTransition.DeepClone(),
               };
    }
  }
}
