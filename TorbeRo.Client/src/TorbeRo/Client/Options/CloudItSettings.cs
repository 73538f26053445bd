/*
 * Reuses the inherited Scality settings and differs from them only by reporting CloudIt as its
 * cloud type.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
  [Serializable]
  [XmlType("CloudItSettings")]
  public class CloudItSettings : ScalitySettings
  {
    /// <summary>
    /// The cloud type is fixed, so it cannot be set or serialized.
    /// </summary>
    public override CloudType CloudType
    {
      get { return CloudType.CloudIt; }
    }
  }
}
