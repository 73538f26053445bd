/*
 * Settings for the Tiscali cloud type; every stored field comes from ScalitySettingsBase, and
 * Clone fills a new instance through PopulateFrom.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    using TorbeRo.Base;

    [Serializable]
    [XmlType("TiscaliSettings")]
    public class TiscaliSettings : ScalitySettingsBase
    {
        public override CloudType CloudType
        {
            get
            {
                return CloudType.Tiscali;
            }
        }

        public override object Clone()
        {
            TiscaliSettings inst = new TiscaliSettings();
            inst.PopulateFrom(this);
            return inst;
        }
    }
}
