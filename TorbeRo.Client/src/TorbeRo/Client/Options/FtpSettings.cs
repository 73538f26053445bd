/*
 * Connection profile for an FTP server, serialized to XML as FtpSettings. The password is kept as
 * a plain value, an Encrypted form and a Protected form. Each is cached and derived from another
 * on demand, and setting the plain or Protected form clears the rest. Only the Protected form is
 * written to XML, under the element name Password. Copying, comparing and clearing the
 * master-password forms all work through the plain password.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Base;
using Ftp = TorbeRo.Base.Transfer.FTPSG;

namespace TorbeRo.Client.Options
{	
	[Serializable, XmlType("FtpSettings")]
	public class FtpSettings : Settings
	{
		private string m_FtpServer = null;

		public FtpSettings()
		{
			// Defaults are keep-alive off, passive mode on and SSL off.
			this.m_KeepAlive=false;
			this.m_UsePassive=true;
			m_useSSL = false;
		}

		public string FtpServer
		{
			get
			{
				return this.m_FtpServer;
			}
			set
			{
				this.m_FtpServer = value;
			}
		}


		/// <summary>
		/// The user name.
		/// </summary>
		public string UserName
		{
			get;
			set;
		}
		
		// this unique name HAS to be non-changeable
		protected override string UniqueNameProtected
		{
			// The server and user name are joined with no separator; for example, "srv" and "u1"
			// give "srvu1".
			get { return FtpServer + UserName; }
		}

		private string m_Password;
		private string m_PasswordEncrypted;

		/// <summary>
		/// Password corresponding to the user name
		/// </summary>
		[XmlIgnore]
		public string Password
		{
			get
			{
				if (string.IsNullOrEmpty(m_Password))
				{
					// An empty plain password is filled by decrypting the Encrypted form, which
					// may itself come from the Protected form.
					m_Password = Decrypt(PasswordEncrypted);
				}
				return m_Password;
			}
			set
			{
				m_Password = value;
				m_PasswordEncrypted = null;
				m_PasswordProtected = null;
			}
		}

		[XmlIgnore]
		public string PasswordEncrypted
		{
			get
			{
				// An empty Encrypted form is built from the plain password when there is no
				// Protected form. It comes from the Protected form through DecryptMasterPassword
				// when the plain one is empty. If both checks hold, the second assignment wins.
				if (string.IsNullOrEmpty(m_PasswordEncrypted))
				{
					if (string.IsNullOrEmpty(m_PasswordProtected))
					{
						m_PasswordEncrypted = Encrypt(m_Password);
					}

					if (string.IsNullOrEmpty(m_Password))
					{
						m_PasswordEncrypted = DecryptMasterPassword(m_PasswordProtected);
					}

				}
				return m_PasswordEncrypted;
			}
			set
			{
				m_PasswordEncrypted = value;
			}
		}

		private string m_PasswordProtected;

		[XmlElement("Password")]
		public string PasswordProtected
		{
			get
			{
				if (string.IsNullOrEmpty(m_PasswordProtected))
				{
					// The Protected form is derived from the Encrypted form, so reading it can
					// cascade down to the plain password.
					m_PasswordProtected = EncryptMasterPassword(PasswordEncrypted);
				}
				return m_PasswordProtected;
			}
			set
			{
				m_PasswordProtected = value;
				m_PasswordEncrypted = null;
				m_Password = null;
			}
		}

		private bool m_useSSL;

		/// <summary>
		/// Use secure sockets layer (SSL)
		/// </summary>
		public bool UseSSL{
			get{return m_useSSL;}
			set{m_useSSL=value;}
		}

		private bool m_UsePassive;

		/// <summary>
		/// Use passive mode 
		/// </summary>
		public bool UsePassive
		{
			get { return m_UsePassive; }
			set { m_UsePassive = value; }
		}

		public override CloudType CloudType
		{
			get { return CloudType.Ftp; }
		}

		private bool m_KeepAlive;

		public bool KeepAlive
		{
			get { return m_KeepAlive; }
			set { m_KeepAlive = value; }
		}

		[Obsolete("Use the Clone() method instead.")]
		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);
			FtpSettings supplier = (FtpSettings)sheep;
			this.FtpServer = supplier.FtpServer;
			this.UserName = supplier.UserName;
			// Assigning through Password copies the source's plain value and clears this profile's
			// Encrypted and Protected caches, so they are rebuilt from it.
			this.Password = supplier.Password;
			this.UseSSL = supplier.UseSSL;
			this.KeepAlive = supplier.KeepAlive;
			this.UsePassive=supplier.UsePassive;
		}

		public override object Clone()
		{
			FtpSettings settings = new FtpSettings();

			settings.PopulateFrom(this);

			return settings;
		}


		protected override bool CompareInternal(Settings settings)
		{
			if(settings is FtpSettings)
				{
				FtpSettings sheep = (FtpSettings)settings;
				// The password is compared in plain form, decrypting either side if needed.
				// UsePassive is not part of the comparison.
				return sheep.FtpServer == this.FtpServer && sheep.UserName == this.UserName &&
						sheep.Password == this.Password && sheep.UseSSL == this.UseSSL && sheep.KeepAlive == this.KeepAlive;
			}
			return false;
		}

		public override void ClearMasterPassword()
		{
			// Reading Password first caches the plain value, so dropping the other two forms loses
			// nothing.
			object p = this.Password;
			m_PasswordEncrypted = null;
			m_PasswordProtected = null;
		}

		public override bool IsAclSupported { get { return false; } }

		public override SGSettings CreateSGSettingsObject(string serviceUrl)
		{
			FTPSGSettings settings = new FTPSGSettings();
			settings.ServiceUrl = serviceUrl;
			// The URL-only overload turns on Windows authentication. The four-argument overload
			// passes account, login and password through instead.
			settings.UseWindowsAuthentication = true;

			return settings;
		}

		public override SGSettings CreateSGSettingsObject(string accountID, string login, string password, string serviceUrl)
		{
			return new FTPSGSettings(accountID, login, password, serviceUrl);
		}

		public string GetConnectionHost()
		{
			return FtpServer;
		}
	}

}
