using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Base of every storage account's settings. The accounts file holds a SettingsCollection of
	/// these, each element typed by xsi:type; the derived classes keep their secrets in a plain, an
	/// encrypted and a master-password protected form and only write the protected one.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(AzureSettings)), XmlInclude(typeof(FtpSettings))]
	[XmlInclude(typeof(GoogleSettings)), XmlInclude(typeof(GDocsSettings)), XmlInclude(typeof(NirvanixSettings)), XmlInclude(typeof(OpenStackSettings))]
	[XmlInclude(typeof(ClodoSettings)), XmlInclude(typeof(HPCloudSettings)), XmlInclude(typeof(HaylixSettings))]
	[XmlInclude(typeof(RackSpaceSettings)), XmlInclude(typeof(PhysicalFileSettings)), XmlInclude(typeof(SunSettings))]
	[XmlInclude(typeof(S3Settings)), XmlInclude(typeof(S3ChineseSettings)), XmlInclude(typeof(S3CompatibleSettings)), XmlInclude(typeof(WalrusSettings)), XmlInclude(typeof(ScalitySettings))]
	[XmlInclude(typeof(CloudItSettings)), XmlInclude(typeof(ConnectriaSettings)), XmlInclude(typeof(HostEuropeSettings))]
	[XmlInclude(typeof(SeewebSettings)), XmlInclude(typeof(TiscaliSettings)), XmlInclude(typeof(DunkelSettings))]
	[XmlInclude(typeof(MezeoSettings)), XmlInclude(typeof(GreenQloudSettings)), XmlInclude(typeof(CloudianSettings))]
	[XmlInclude(typeof(ConstantSettings)), XmlInclude(typeof(EasyStorageSettings)), XmlInclude(typeof(DreamObjectsSettings))]
	[XmlInclude(typeof(ArubaSettings))]
	[XmlInclude(typeof(QNAPSettings))]
	[XmlInclude(typeof(AmazonGlacierSettings)), XmlInclude(typeof(AmazonGlacierChineseSettings)), XmlInclude(typeof(LeoNovusSettings))]
	public abstract class Settings : ISettings, ICloneable
	{
		private const int KeyBits = 256;
		private const int Iterations = 1000;
		private static readonly byte[] Salt = Encoding.UTF8.GetBytes("TorbeRo.Client.Options.Settings");

		private string m_id = Guid.NewGuid().ToString();

		/// <summary>
		/// Identifies the account; mapped drives refer to it by AccountID.
		/// </summary>
		public string ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public virtual string Name { get; set; }

		/// <summary>
		/// Security gateway credentials; null when the account talks to the storage directly.
		/// </summary>
		public SGSettings SGSettings { get; set; }

		/// <summary>
		/// Set at run time when the storage answered that the account is not signed up for the
		/// service, so the other nodes skip listing its containers. Not saved.
		/// </summary>
		[XmlIgnore]
		public bool NotSignedUp { get; set; }

		/// <summary>
		/// Settings of the account's containers (buckets), by container name.
		/// </summary>
		public ContainerSettingsCollection ContainerSettings { get; set; }

		/// <summary>
		/// The settings kept for the named container; null when it has none.
		/// </summary>
		public ContainerSettings GetContainerSettings(string name)
		{
			if (ContainerSettings == null)
			{
				return null;
			}
			foreach (ContainerSettings container in ContainerSettings)
			{
				if (container != null && container.Name == name)
				{
					return container;
				}
			}
			return null;
		}

		/// <summary>
		/// Set at run time when listing the containers was refused (403). Not saved.
		/// </summary>
		[XmlIgnore]
		public bool ListBucketsAccessDenied { get; set; }

		[XmlIgnore]
		public abstract CloudType CloudType { get; }

		/// <summary>
		/// The account's identity at its provider (key, user, server ...).
		/// </summary>
		protected virtual string UniqueNameProtected
		{
			get { return ID; }
		}

		[XmlIgnore]
		public string UniqueName
		{
			get { return UniqueNameProtected; }
		}

		[XmlIgnore]
		public virtual char DefaultPathDelimiter
		{
			get { return '/'; }
		}

		[XmlIgnore]
		public virtual char[] PathDelimiters
		{
			get { return new char[] { DefaultPathDelimiter }; }
		}

		[XmlIgnore]
		public virtual bool IsAclSupported
		{
			get { return false; }
		}

		[XmlIgnore]
		public virtual bool IsMultipartSupported
		{
			get { return false; }
		}

		[XmlIgnore]
		public virtual bool IsEmptyFolderCreationSupported
		{
			get { return true; }
		}

		[XmlIgnore]
		public virtual bool IsVersioningSupported
		{
			get { return false; }
		}

		[XmlIgnore]
		public virtual bool SupportsParallelDownload
		{
			get { return false; }
		}

		[XmlIgnore]
		public virtual long MaxUploadPartSize
		{
			get { return long.MaxValue; }
		}

		[XmlIgnore]
		public virtual long MinUploadPartSize
		{
			get { return 0L; }
		}

		public abstract object Clone();

		public virtual void PopulateFrom(ISettings sheep)
		{
			Settings source = (Settings)sheep;
			this.ID = source.ID;
			this.Name = source.Name;
			this.SGSettings = source.SGSettings == null ? null : (SGSettings)source.SGSettings.Clone();
			this.ContainerSettings = null;
			if (source.ContainerSettings != null)
			{
				this.ContainerSettings = new ContainerSettingsCollection();
				this.ContainerSettings.AddRange(source.ContainerSettings);
			}
		}

		/// <summary>
		/// Drops the master-password protected forms of the secrets, keeping the plain values.
		/// </summary>
		public virtual void ClearMasterPassword()
		{
			if (SGSettings != null)
			{
				SGSettings.ClearMasterPassword();
			}
		}

		/// <summary>
		/// True when both settings reach the same storage with the same credentials.
		/// </summary>
		public bool Compare(Settings settings)
		{
			return settings != null && CompareSG(settings.SGSettings) && CompareInternal(settings);
		}

		private bool CompareSG(SGSettings other)
		{
			if (SGSettings == null || other == null)
			{
				return SGSettings == other;
			}
			return SGSettings.Compare(other);
		}

		protected virtual bool CompareInternal(Settings settings)
		{
			return settings.GetType() == GetType() && settings.UniqueName == UniqueName;
		}

		public virtual SGSettings CreateSGSettingsObject(string serviceUrl)
		{
			SGSettings settings = new SGSettings();
			settings.ServiceUrl = serviceUrl;
			settings.UseWindowsAuthentication = true;
			return settings;
		}

		public virtual SGSettings CreateSGSettingsObject(string accountID, string login, string password, string serviceUrl)
		{
			return new SGSettings(accountID, login, password, serviceUrl);
		}

		public override string ToString()
		{
			return Name;
		}

		#region Secrets

		/// <summary>
		/// Master password the protected forms are encrypted with; empty when none is used.
		/// </summary>
		[XmlIgnore]
		public static string MasterPassword { get; set; }

		protected internal static string EncryptMasterPassword(string value)
		{
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(MasterPassword))
			{
				return value;
			}
			return Encrypt(value, MasterPassword);
		}

		protected internal static string DecryptMasterPassword(string value)
		{
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(MasterPassword))
			{
				return value;
			}
			return Decrypt(value, MasterPassword);
		}

		/// <summary>
		/// Encrypts a secret for storage in the settings files.
		/// </summary>
		public static string Encrypt(string value)
		{
			return Encrypt(value, typeof(Settings).FullName);
		}

		public static string Decrypt(string value)
		{
			return Decrypt(value, typeof(Settings).FullName);
		}

		/// <summary>
		/// AES with a key derived from the password; the result is Base64 of IV and cipher text.
		/// </summary>
		public static string Encrypt(string value, string password)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			using (Aes aes = CreateAes(password))
			{
				aes.GenerateIV();
				using (MemoryStream output = new MemoryStream())
				{
					output.Write(aes.IV, 0, aes.IV.Length);
					using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] data = Encoding.UTF8.GetBytes(value);
						crypto.Write(data, 0, data.Length);
					}
					return Convert.ToBase64String(output.ToArray());
				}
			}
		}

		/// <summary>
		/// Throws CryptographicException or FormatException when the password does not match (or, when
		/// the wrong key's output happens to end in valid padding, gives other text than was stored).
		/// </summary>
		public static string Decrypt(string value, string password)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			byte[] data = Convert.FromBase64String(value);
			using (Aes aes = CreateAes(password))
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				if (data.Length < iv.Length)
				{
					throw new CryptographicException();
				}
				Array.Copy(data, iv, iv.Length);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		private static Aes CreateAes(string password)
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password ?? string.Empty, Salt, Iterations))
			{
				aes.Key = derive.GetBytes(KeyBits / 8);
			}
			return aes;
		}

		#endregion
	}
}
