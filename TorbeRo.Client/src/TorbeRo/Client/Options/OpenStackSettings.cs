/*
 * OpenStack connection settings stored as XML. The API key is cached in three forms: plain,
 * encrypted and master-password protected. Only the protected form is written out, as
 * ApiAccessKey. Each getter derives its own form from another form on demand, and setters clear
 * the dependent forms so they are rebuilt. PopulateFrom copies the settings and CompareInternal
 * tests them for equality.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	[Serializable]
	[XmlType("OpenStackSettings")]
	public class OpenStackSettings : Settings
	{
		[Serializable]
		public enum AuthTypes
		{
			Standard = 0,
			KeyStone = 1
		}

		[Serializable]
		public enum TenantTypes
		{
			ID = 0,
			Name = 1
		}

		public AuthTypes AuthType { get; set; }
		public string AuthEndpoint { get; set; }

		public string UserName { get; set; }
		public string Tenant { get; set; }
		public TenantTypes TenantType { get; set; }

		[XmlElement("UseInternalUrls")]
		public bool UseInternalUrls { get; set; }

		const string s_RegionSeparatorDefault = "//";

		/// <summary>
		/// A null or empty value is ignored on set, and reads fall back to "//", so only
		/// RegionSeparatorString holds a stored value.
		/// </summary>
		[XmlIgnore]
		public string RegionSeparator {
			get {
				if (!string.IsNullOrEmpty(RegionSeparatorString))
				{
					return RegionSeparatorString;
				}
				return s_RegionSeparatorDefault;
			}
			set {
				if (!string.IsNullOrEmpty(value))
				{
					RegionSeparatorString = value;
				}
			}
		}
		[XmlElement("RegionSeparator")]
		public string RegionSeparatorString { get; set; }

		public OpenStackSettings()
		{
			AuthType = AuthTypes.Standard;
		}

		private string m_apiKey;
		/// <summary>
		/// The getter returns null, so the old ApiKey element is not written back. A value loaded
		/// from it becomes the plain key and drops both encrypted forms.
		/// </summary>
		[XmlElement("ApiKey")]
		public string ApiKey_Old
		{
			get { return null; }
			set
			{
				m_apiKey = value;
				m_apiKeyEncrypted = null;
				m_apiKeyProtected = null;
			}
		}

		[XmlIgnore]
		public string ApiKey
		{
			get
			{
				// An empty plain key is rebuilt by decrypting ApiKeyEncrypted, which may in turn
				// unwrap the protected form.
				if (string.IsNullOrEmpty(m_apiKey))
				{
					m_apiKey = Decrypt(ApiKeyEncrypted);
				}
				return m_apiKey;
			}
			set
			{
				m_apiKey = value;
				m_apiKeyEncrypted = null;
				m_apiKeyProtected = null;
			}
		}

		private string m_apiKeyEncrypted;

		[XmlIgnore]
		public string ApiKeyEncrypted
		{
			get
			{
				// If no protected form exists, the plain key is encrypted. If the plain key is
				// empty, the protected form is unwrapped with the master password.
				if (string.IsNullOrEmpty(m_apiKeyEncrypted))
				{
					if (string.IsNullOrEmpty(m_apiKeyProtected))
					{
						m_apiKeyEncrypted = Encrypt(m_apiKey);
					}
					if (string.IsNullOrEmpty(m_apiKey))
					{
						m_apiKeyEncrypted = DecryptMasterPassword(m_apiKeyProtected);
					}
				}
				return m_apiKeyEncrypted;
			}
			set
			{
				m_apiKeyEncrypted = value;
				m_apiKeyProtected = null;
				m_apiKey = null;
			}
		}
		private string m_apiKeyProtected;

		[XmlElement("ApiAccessKey")]
		public string ApiKeyProtected
		{
			get
			{
				if (string.IsNullOrEmpty(m_apiKeyProtected))
				{
					m_apiKeyProtected = EncryptMasterPassword(ApiKeyEncrypted);
				}
				return m_apiKeyProtected;
			}
			set
			{
				m_apiKeyProtected = value;
				m_apiKeyEncrypted = null;
			}
		}

		public override TorbeRo.Base.CloudType CloudType { get { return Base.CloudType.OpenStack; } }

		public override bool IsAclSupported { get { return false; } }

		[XmlIgnore]
		public override bool IsMultipartSupported { get { return true; } }

		public override void ClearMasterPassword()
		{
			// Reading ApiKey first decrypts the key into the plain field while the encrypted forms
			// still exist. Clearing them first would lose the key.
			var _ = this.ApiKey;
			m_apiKeyEncrypted = null;
			m_apiKeyProtected = null; 
		}

		public override void PopulateFrom(ISettings sheep)
		{
			// The cast throws for any other settings type. ApiKey is copied in plain form, so the
			// target derives its encrypted forms again.
			OpenStackSettings clodo = (OpenStackSettings)sheep;
			UserName = clodo.UserName;
			ApiKey = clodo.ApiKey;
			AuthEndpoint = clodo.AuthEndpoint;
			Tenant = clodo.Tenant;
			TenantType = clodo.TenantType;
			AuthType = clodo.AuthType;
			UseInternalUrls = clodo.UseInternalUrls;
			RegionSeparatorString = clodo.RegionSeparatorString;
			base.PopulateFrom(sheep);
		}

		public override object Clone()
		{
			var sheep = new OpenStackSettings();
			sheep.PopulateFrom(this);
			return sheep; 
		}

		protected override bool CompareInternal(Settings settings)
		{
			if (settings is OpenStackSettings)
			{
				OpenStackSettings clodo = (OpenStackSettings)settings;
				if(UserName != clodo.UserName || ApiKey != clodo.ApiKey || AuthEndpoint != clodo.AuthEndpoint)
				{
					return false;
				}
				if (AuthType != clodo.AuthType)
				{
					return false;
				}
				// Tenant and TenantType count only for KeyStone auth. UseInternalUrls and the
				// region separator are never compared.
				if(AuthType == AuthTypes.KeyStone)
				{
					if(Tenant != clodo.Tenant)
					{
						return false;
					}
					if(TenantType != clodo.TenantType)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
	}
}
