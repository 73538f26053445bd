/*
 * Days setting for rules on noncurrent versions, written as a NoncurrentDays element through the
 * DaysForXml string twin; a null Days leaves the element out.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{  
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleNoncurrentVersionBehaviorBase
  {
    /// <summary>
    /// Days since object creation which the rule applies.
    /// </summary>
    [XmlIgnore]
    public int? Days { get; set; }

    [XmlElement("NoncurrentDays")]
    public string DaysForXml
    {
      get { return Days == null ? null : Convert.ToString(Days); }
      set
      {
        if (value == null) {
          Days = null;
        }
        else {
          // Int32.Parse throws FormatException on text that is not an integer.
          Days = Int32.Parse(value);
        }
      }
    }

    public LifecycleNoncurrentVersionBehaviorBase() { }

    /// <summary>
    /// Negative days throw ArgumentOutOfRangeException; null and zero are accepted.
    /// </summary>
    public LifecycleNoncurrentVersionBehaviorBase(int? days) {
      if (days < 0 && days != null) {
        throw new ArgumentOutOfRangeException("days");
      }
      Days = days;
    }
  }
}
