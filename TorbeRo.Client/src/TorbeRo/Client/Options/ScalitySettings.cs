/*
 * S3-based settings for the Scality family. The base reports no versioning support, and
 * ConnectriaSettings sets its cloud type and clones into a new ConnectriaSettings.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	public abstract class ScalitySettingsBase : S3SettingsBase
	{
		public override bool IsVersioningSupported { get { return false; } }

		protected ScalitySettingsBase()
		{

		}
	}

	[Serializable]
	[XmlType("ConnectriaSettings")]
	public class ConnectriaSettings: ScalitySettingsBase
	{
		public override TorbeRo.Base.CloudType CloudType { get { return Base.CloudType.Connectria; } }

		public override object Clone()
		{
			var sheep = new ConnectriaSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}
}
