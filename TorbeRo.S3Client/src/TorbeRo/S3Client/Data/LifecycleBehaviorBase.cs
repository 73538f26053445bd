/*
 * Shared Days and Date settings for lifecycle rules. The typed properties are hidden from
 * XmlSerializer, which reads and writes their string twins, so a null value leaves its element out
 * of the XML. Subclasses reuse both settings and override DeepClone.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// Base class for LifecycleExpiration, LifecycleTransition.
  /// </summary>
  [Serializable]
  [System.Reflection.Obfuscation]
  public class LifecycleBehaviorBase
  {
    /// <summary>
    /// Days since object creation which the rule applies.
    /// </summary>
    [XmlIgnore]
    public int? Days { get; set; }

    /// <summary>
    /// Int32.Parse throws FormatException on text that is not an integer.
    /// </summary>
    [XmlElement("Days")]
    public string DaysForXml {
      get { return Days == null ? null : Convert.ToString(Days); }
      set {
        if(value == null) {
          Days = null;
        } else {
          Days = Int32.Parse(value);
        }
      }
    }

    /// <summary>
    /// Date to which the rule applies.
    /// </summary>
    [XmlIgnore]
    public DateTime? Date { get; set; }

    [XmlElement("Date")]
    public string DateForXml {
      // ISO 8601 formatting and parsing both go through ByteFormatter.
      get { return Date == null ? null : ByteFormatter.FormatToISO8601(Date.Value); }
      set { 
        if(value == null) {
          Date = null;
        } else {
          Date = ByteFormatter.ParseFromISO8601(value);
        }
      }
    }

    public LifecycleBehaviorBase() { }

    /// <summary>
    /// Rejects negative days: -1 throws ArgumentOutOfRangeException, while 0 and null are kept.
    /// </summary>
    public LifecycleBehaviorBase(int? days) {
      if (days < 0 && days != null) {
        throw new ArgumentOutOfRangeException("days");
      }
      Days = days;
    }

    /// <summary>
    /// Subclasses override this so that the copy keeps their own type.
    /// </summary>
    public virtual LifecycleBehaviorBase DeepClone()
    {
      return new LifecycleBehaviorBase()
               { Days = Days, Date = Date };
    }
  }
}
