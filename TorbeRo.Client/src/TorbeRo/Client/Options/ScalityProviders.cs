using System;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// S3-compatible providers reached at their own service point; each differs only in its cloud
	/// type, and Clone keeps the provider type.
	/// </summary>
	[Serializable]
	[XmlType("ScalitySettings")]
	public class ScalitySettings : ScalitySettingsBase
	{
		/// <summary>
		/// The provider is identified only by this override; every other setting lives in
		/// ScalitySettingsBase.
		/// </summary>
		public override CloudType CloudType { get { return CloudType.Scality; } }

		/// <summary>
		/// Clone builds the concrete subclass, so the copy keeps the same CloudType instead of
		/// losing the provider.
		/// </summary>
		public override object Clone()
		{
			ScalitySettings sheep = new ScalitySettings();
			// PopulateFrom fills the new instance from this one, so the copy carries the same
			// settings values.
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	/// <summary>
	/// Each provider has its own XmlType name, so serialized settings read back as the matching
	/// subclass.
	/// </summary>
	[Serializable]
	[XmlType("DunkelSettings")]
	public class DunkelSettings : ScalitySettingsBase
	{
		/// <summary>
		/// Same pattern as ScalitySettings: only the CloudType value differs, and Clone creates a
		/// DunkelSettings.
		/// </summary>
		public override CloudType CloudType { get { return CloudType.Dunkel; } }

		public override object Clone()
		{
			DunkelSettings sheep = new DunkelSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("MezeoSettings")]
	public class MezeoSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.Mezeo; } }

		public override object Clone()
		{
			MezeoSettings sheep = new MezeoSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("GreenQloudSettings")]
	public class GreenQloudSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.GreenQloud; } }

		public override object Clone()
		{
			GreenQloudSettings sheep = new GreenQloudSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("CloudianSettings")]
	public class CloudianSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.Cloudian; } }

		public override object Clone()
		{
			CloudianSettings sheep = new CloudianSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("ConstantSettings")]
	public class ConstantSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.Constant; } }

		public override object Clone()
		{
			ConstantSettings sheep = new ConstantSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("EasyStorageSettings")]
	public class EasyStorageSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.EasyStorage; } }

		public override object Clone()
		{
			EasyStorageSettings sheep = new EasyStorageSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("DreamObjectsSettings")]
	public class DreamObjectsSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.DreamObjects; } }

		public override object Clone()
		{
			DreamObjectsSettings sheep = new DreamObjectsSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}

	[Serializable]
	[XmlType("ArubaSettings")]
	public class ArubaSettings : ScalitySettingsBase
	{
		public override CloudType CloudType { get { return CloudType.Aruba; } }

		public override object Clone()
		{
			ArubaSettings sheep = new ArubaSettings();
			sheep.PopulateFrom(this);
			return sheep;
		}
	}
}
