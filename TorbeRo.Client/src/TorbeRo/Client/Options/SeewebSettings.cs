/*
 * Settings for the Seeweb cloud type; every stored field comes from ScalitySettingsBase, and Clone
 * fills a new instance through PopulateFrom.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    using TorbeRo.Base;

    [Serializable]
    [XmlType("SeewebSettings")]
    public class SeewebSettings : ScalitySettingsBase
    {
        public override CloudType CloudType
        {
            get
            {
                return CloudType.Seeweb;
            }
        }

        public override object Clone()
        {
            SeewebSettings inst = new SeewebSettings();
            inst.PopulateFrom(this);
            return inst;
        }
    }
}
