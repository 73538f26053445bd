/*
 * Settings for the HostEurope cloud type; all stored fields come from ScalitySettingsBase, and
 * Clone fills a new instance through PopulateFrom.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    using TorbeRo.Base;

    [Serializable]
    [XmlType("HostEuropeSettings")]
    public class HostEuropeSettings : ScalitySettingsBase
    {
        public override CloudType CloudType
        {
            get
            {
                return CloudType.HostEurope;
            }
        }

        public override object Clone()
        {
            HostEuropeSettings inst = new HostEuropeSettings();
            inst.PopulateFrom(this);
            return inst;
        }
    }
}
