/*
 * Notification setting for reduced-redundancy storage, with value copying and field-by-field
 * comparison.
 */
namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// S3's RRSNotification.
  /// </summary>
  [System.Serializable]
  public class RRSNotification
  {
    public bool Enabled { get; set; }

    public string Topic { get; set; }

    public string Event { get; set; }

    /// <summary>
    /// Event is left out of this text.
    /// </summary>
    public override string ToString()
    {
      return string.Format("RRSNotification: Topic: {0}, Enabled: {1}",
                           Topic, Enabled);
    }

    ///<returns>Copy of the RRSNotification</returns>
    public RRSNotification Clone()
    {
      return new RRSNotification
               {
                 Enabled = this.Enabled,
                 Topic = this.Topic,
                 Event = this.Event,
               };
    }

    /// <summary>
    /// Compares all three properties, the strings ordinally and case-sensitively; the argument must
    /// not be null, or the first access throws NullReferenceException.
    /// </summary>
    public bool IsEqual(RRSNotification rrsNotification)
    {
      if(rrsNotification.Enabled != Enabled) return false;
      if(rrsNotification.Topic != Topic) return false;
      if (rrsNotification.Event != Event) return false;
      return true; 
    }
  }
}
