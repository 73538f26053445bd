/*
 * Connection profile for Azure blob storage, serialized to XML under the type name AzureSettings.
 * The shared key is kept in three forms: plain, Encrypted and Protected. Each form is cached in
 * its own field and computed on demand from another. The plain key comes from Decrypt of the
 * Encrypted form, and the Protected form from EncryptMasterPassword of the Encrypted form. Setting
 * the plain or the Protected form clears the others so they are recomputed from it. Only the
 * Protected form is written to XML, under the element name SharedKey.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Specialized;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Encapsulate connection params for accessing to the Azure blob storage
	/// </summary>
	[Serializable, XmlType("AzureSettings")]
	public class AzureSettings : Settings
	{
		public AzureSettings()
		{
			// A freshly constructed profile starts with an empty bucket list rather than null.
			SharedToMe = new StringCollection();
		}

		//required params
		public string ServicePoint { get; set; }

		public bool IsDevStoreAccount { get; set; }
		/// <summary>
		/// The Azure account name.
		/// </summary>
		public string Account { get; set; }

		// this unique name HAS to be non-changeable
		protected override string UniqueNameProtected
		{
			get { return Account; }
		}

		private string m_sharedKey;
		private string m_sharedKeyEncrypted;
		private string m_sharedKeyProtected;

		/// <summary>
		/// Authenticate requests to Microsoft Azure
		/// </summary>
		[XmlIgnore]
		public string SharedKey
        {
			get
			{
				if (string.IsNullOrEmpty(m_sharedKey))
				{
					// An empty plain key is filled from the Encrypted form, which may itself be
					// derived from the Protected form.
					m_sharedKey = Decrypt(SharedKeyEncrypted);
				}
				return m_sharedKey;
			}
			set
			{
				// Setting the plain key drops both derived forms, so they are rebuilt from this
				// value on their next read.
				m_sharedKey = value;
				m_sharedKeyEncrypted = null;
				m_sharedKeyProtected = null;
			}
		}

		[XmlIgnore]
		public string SharedKeyEncrypted
        {
			get
			{
				// An empty Encrypted form is built from the plain key when there is no Protected
				// form. It is rebuilt from the Protected form through DecryptMasterPassword when
				// the plain key is empty. When both checks hold, the second assignment wins.
				if (string.IsNullOrEmpty(m_sharedKeyEncrypted))
				{
					if (string.IsNullOrEmpty(m_sharedKeyProtected))
					{
						m_sharedKeyEncrypted = Encrypt(m_sharedKey);
					}

					if (string.IsNullOrEmpty(m_sharedKey))
					{
						m_sharedKeyEncrypted = DecryptMasterPassword(m_sharedKeyProtected);
					}
				}
				return m_sharedKeyEncrypted;
			}
			set
			{
				m_sharedKeyEncrypted = value;
			}
		}

		[XmlElement("SharedKey")]
		public string SharedKeyProtected
        {
			get
			{
				if (string.IsNullOrEmpty(m_sharedKeyProtected))
				{
					m_sharedKeyProtected = EncryptMasterPassword(SharedKeyEncrypted);
				}
				return m_sharedKeyProtected;
			}
			set
			{
				m_sharedKeyProtected = value;
				m_sharedKeyEncrypted = null;
				m_sharedKey = null;
			}
		}


		private bool m_useSSL = true;

		/// <summary>
		/// Use secure sockets layer (SSL) to access to Microsoft Azure
		/// </summary>
		public bool UseSSL{
			get{return m_useSSL;}
			set{m_useSSL=value;}
		}

		//optional params
		public TorbeRo.Base.HttpUtil.RequestStyle RequestStyle { get; set; }

		public override CloudType CloudType
        {
			get { return CloudType.Azure; }
		}

		[XmlElement("ExternalBuckets")]
		public StringCollection SharedToMe { get; set; }

		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);

			AzureSettings s = (AzureSettings)sheep;
			this.Account = s.Account;
			this.SharedKey = s.SharedKey;

			this.UseSSL = s.UseSSL;
			this.RequestStyle = s.RequestStyle;

			this.SharedToMe = s.SharedToMe;
			if (s.SharedToMe == null)
			{
				this.SharedToMe = null;
			}
			else
			{
				// The bucket names are copied into a new collection, so after this method the two
				// profiles don't share one list.
				this.SharedToMe = new StringCollection();
				foreach (string bucketName in s.SharedToMe)
				{
					this.SharedToMe.Add(bucketName);
				}
			}
			this.ServicePoint = s.ServicePoint;
			this.IsDevStoreAccount = s.IsDevStoreAccount;
		}

		public override object Clone()
		{
			AzureSettings settings = new AzureSettings();

			settings.PopulateFrom(this);

			return settings;
		}

		public override void ClearMasterPassword()
		{
			// Reading SharedKey forces the plain key into its cache before the other two forms are
			// dropped. Nothing is lost, and the dropped forms are derived again on their next
			// read.
			object p = this.SharedKey;
			m_sharedKeyEncrypted = null;
			m_sharedKeyProtected = null;
		}

		/// <summary>
		/// Compares the account and SSL usage with another Azure profile
		/// </summary>
		public bool CompareAzureCredential(AzureSettings compare)
		{
			return this.Account == compare.Account && this.UseSSL == compare.UseSSL;
		}

		protected override bool CompareInternal(Settings settings)
		{
			// Matches only another Azure profile with the same account, SSL flag, plain shared
			// key, dev-store flag and request style. ServicePoint and the bucket list are not
			// compared.
			return settings is AzureSettings &&
					this.CompareAzureCredential((AzureSettings)settings) &&
					this.SharedKey == ((AzureSettings)settings).SharedKey &&
					this.IsDevStoreAccount == ((AzureSettings)settings).IsDevStoreAccount &&
					this.RequestStyle == ((AzureSettings)settings).RequestStyle
					;
		}

		[XmlIgnore]
		public override long MaxUploadPartSize
		{
			// 4194304 bytes is 4 MiB; the minimum below, 1048576, is 1 MiB.
			get { return 4194304L; }
		}

		[XmlIgnore]
		public override long MinUploadPartSize
		{
			get { return 1048576L; }
		}

		public override bool IsAclSupported
		{
			get { return true; }
		}

		[XmlIgnore]
		public override bool IsMultipartSupported
		{
			get { return true; }
		}

		[XmlIgnore]
		public override bool IsEmptyFolderCreationSupported
		{
			get { return false; }
		}

		public override bool SupportsParallelDownload
		{
			get { return true; }
		}
	}
}
