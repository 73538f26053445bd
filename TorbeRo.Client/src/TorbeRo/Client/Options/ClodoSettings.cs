/*
 * Marks OpenStack settings as the Clodo cloud type. Clone fills a new ClodoSettings, so copies
 * keep that type.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	[Serializable]
	[XmlType("ClodoSettings")]
	public class ClodoSettings : OpenStackSettings
	{
		public override TorbeRo.Base.CloudType CloudType { get { return Base.CloudType.Clodo; } }

		public override object Clone()
		{
			var sheep = new ClodoSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}
}
