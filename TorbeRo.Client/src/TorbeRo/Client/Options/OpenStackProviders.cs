using System;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Rackspace Cloud Files account; the account type picks the US or UK authentication endpoint.
	/// </summary>
	[Serializable]
	[XmlType("RackSpaceSettings")]
	public class RackSpaceSettings : OpenStackSettings
	{
		public AccountType AccountType { get; set; }

		public override CloudType CloudType { get { return CloudType.RackSpace; } }

		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);
			AccountType = ((RackSpaceSettings)sheep).AccountType;
		}

		protected override bool CompareInternal(Settings settings)
		{
			return settings is RackSpaceSettings && base.CompareInternal(settings) &&
				AccountType == ((RackSpaceSettings)settings).AccountType;
		}

		public override object Clone()
		{
			RackSpaceSettings sheep = new RackSpaceSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	/// <summary>
	/// OpenStack providers that differ only in their cloud type and default endpoint; Clone keeps
	/// the provider type.
	/// </summary>
	[Serializable]
	[XmlType("HPCloudSettings")]
	public class HPCloudSettings : OpenStackSettings
	{
		public override CloudType CloudType { get { return CloudType.HPCloud; } }

		public override object Clone()
		{
			HPCloudSettings sheep = new HPCloudSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("HaylixSettings")]
	public class HaylixSettings : OpenStackSettings
	{
		public override CloudType CloudType { get { return CloudType.Haylix; } }

		public override object Clone()
		{
			HaylixSettings sheep = new HaylixSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}
}
