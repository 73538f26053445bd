using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Settings of an archive (Glacier protocol) account: access key and secret key, the secret
	/// stored like an S3 account's.
	/// </summary>
	[Serializable]
	public abstract class GlacierSettings : Settings
	{
		private string m_secret;
		private string m_secretEncrypted;
		private string m_secretProtected;

		public string AWSKey { get; set; }

		public bool UseSSL { get; set; }

		[XmlIgnore]
		public string AWSSecret
		{
			get
			{
				if (string.IsNullOrEmpty(m_secret))
				{
					m_secret = Decrypt(AWSSecretEncrypted);
				}
				return m_secret;
			}
			set
			{
				m_secret = value;
				m_secretEncrypted = null;
				m_secretProtected = null;
			}
		}

		[XmlIgnore]
		public string AWSSecretEncrypted
		{
			get
			{
				if (string.IsNullOrEmpty(m_secretEncrypted))
				{
					if (string.IsNullOrEmpty(m_secretProtected))
					{
						m_secretEncrypted = Encrypt(m_secret);
					}
					if (string.IsNullOrEmpty(m_secret))
					{
						m_secretEncrypted = DecryptMasterPassword(m_secretProtected);
					}
				}
				return m_secretEncrypted;
			}
			set { m_secretEncrypted = value; }
		}

		/// <summary>
		/// Only the protected form is written, under the element name "AWSSecret".
		/// </summary>
		[XmlElement("AWSSecret")]
		public string AWSSecretProtected
		{
			get
			{
				if (string.IsNullOrEmpty(m_secretProtected))
				{
					m_secretProtected = EncryptMasterPassword(AWSSecretEncrypted);
				}
				return m_secretProtected;
			}
			set
			{
				m_secretProtected = value;
				m_secretEncrypted = null;
				m_secret = null;
			}
		}

		protected override string UniqueNameProtected
		{
			get { return AWSKey; }
		}

		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);
			GlacierSettings s = (GlacierSettings)sheep;
			AWSKey = s.AWSKey;
			AWSSecret = s.AWSSecret;
			UseSSL = s.UseSSL;
		}

		public override void ClearMasterPassword()
		{
			base.ClearMasterPassword();
			object p = AWSSecret;
			m_secretEncrypted = null;
			m_secretProtected = null;
		}

		protected override bool CompareInternal(Settings settings)
		{
			GlacierSettings s = settings as GlacierSettings;
			return s != null && s.GetType() == GetType() && AWSKey == s.AWSKey && AWSSecret == s.AWSSecret && UseSSL == s.UseSSL;
		}
	}

	/// <summary>
	/// Amazon Glacier account.
	/// </summary>
	[Serializable]
	[XmlType("AmazonGlacierSettings")]
	public class AmazonGlacierSettings : GlacierSettings
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.Glacier; }
		}

		public override object Clone()
		{
			AmazonGlacierSettings inst = new AmazonGlacierSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}

	/// <summary>
	/// Amazon Glacier account in the China regions.
	/// </summary>
	[Serializable]
	[XmlType("AmazonGlacierChineseSettings")]
	public class AmazonGlacierChineseSettings : GlacierSettings
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.GlacierChinese; }
		}

		public override object Clone()
		{
			AmazonGlacierChineseSettings inst = new AmazonGlacierChineseSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}

	/// <summary>
	/// LeoNovus archive account.
	/// </summary>
	[Serializable]
	[XmlType("LeoNovusSettings")]
	public class LeoNovusSettings : GlacierSettings
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.LeoNovus; }
		}

		public override object Clone()
		{
			LeoNovusSettings inst = new LeoNovusSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}
}
