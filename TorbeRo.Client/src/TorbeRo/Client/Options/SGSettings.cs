using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Security gateway credentials of an account: the gateway's URL and the account, login and
	/// password it is asked with (or Windows authentication).
	/// </summary>
	[Serializable]
	[XmlType("SGSettings")]
	[XmlInclude(typeof(FTPSGSettings))]
	public class SGSettings : ICloneable
	{
		private string m_password;
		private string m_passwordProtected;

		public SGSettings()
		{
		}

		public SGSettings(string accountID, string login, string password, string serviceUrl)
		{
			AccountID = accountID;
			Login = login;
			Password = password;
			ServiceUrl = serviceUrl;
		}

		public string ServiceUrl { get; set; }

		public string AccountID { get; set; }

		public string Login { get; set; }

		public string BucketName { get; set; }

		public string OwnerID { get; set; }

		public bool UseWindowsAuthentication { get; set; }

		[XmlIgnore]
		public string Password
		{
			get
			{
				if (string.IsNullOrEmpty(m_password) && !string.IsNullOrEmpty(m_passwordProtected))
				{
					m_password = Settings.Decrypt(Settings.DecryptMasterPassword(m_passwordProtected));
				}
				return m_password;
			}
			set
			{
				m_password = value;
				m_passwordProtected = null;
			}
		}

		/// <summary>
		/// Only this form reaches the XML, under the element name "Password".
		/// </summary>
		[XmlElement("Password")]
		public string PasswordProtected
		{
			get
			{
				if (string.IsNullOrEmpty(m_passwordProtected) && !string.IsNullOrEmpty(m_password))
				{
					m_passwordProtected = Settings.EncryptMasterPassword(Settings.Encrypt(m_password));
				}
				return m_passwordProtected;
			}
			set
			{
				m_passwordProtected = value;
				m_password = null;
			}
		}

		public void ClearMasterPassword()
		{
			object p = this.Password;
			m_passwordProtected = null;
		}

		public bool Compare(SGSettings other)
		{
			return other != null && GetType() == other.GetType() &&
				ServiceUrl == other.ServiceUrl && AccountID == other.AccountID &&
				Login == other.Login && Password == other.Password &&
				UseWindowsAuthentication == other.UseWindowsAuthentication;
		}

		public virtual object Clone()
		{
			SGSettings copy = (SGSettings)MemberwiseClone();
			return copy;
		}
	}

	[Serializable]
	[XmlType("FTPSGSettings")]
	public class FTPSGSettings : SGSettings
	{
		public FTPSGSettings()
		{
		}

		public FTPSGSettings(string accountID, string login, string password, string serviceUrl)
			: base(accountID, login, password, serviceUrl)
		{
		}
	}
}
