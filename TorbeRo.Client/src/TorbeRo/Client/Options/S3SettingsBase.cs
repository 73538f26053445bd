using System;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Settings of an account reached through the S3 protocol: access key, secret key and, for
	/// S3-compatible servers, the service point.
	/// </summary>
	[Serializable]
	public abstract class S3SettingsBase : BaseS3Settings
	{
		private string m_secret;
		private string m_secretEncrypted;
		private string m_secretProtected;

		protected S3SettingsBase()
		{
			SharedToMe = new StringCollection();
		}

		public string AWSKey { get; set; }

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

		/// <summary>
		/// Host (and port or path) of an S3-compatible server; empty for Amazon.
		/// </summary>
		public string ServicePoint { get; set; }

		/// <summary>
		/// Canonical user ID of the account, filled from the first ACL read.
		/// </summary>
		public string UserID { get; set; }

		public int SignatureVersion { get; set; }

		[XmlElement("ExternalBuckets")]
		public StringCollection SharedToMe { get; set; }

		protected override string UniqueNameProtected
		{
			get { return AWSKey; }
		}

		[XmlIgnore]
		public override bool IsVersioningSupported
		{
			get { return true; }
		}

		[XmlIgnore]
		public override bool IsMultipartSupported
		{
			get { return true; }
		}

		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);
			S3SettingsBase s = (S3SettingsBase)sheep;
			AWSKey = s.AWSKey;
			AWSSecret = s.AWSSecret;
			ServicePoint = s.ServicePoint;
			UseSSL = s.UseSSL;
			RequestStyle = s.RequestStyle;
			UserID = s.UserID;
			SignatureVersion = s.SignatureVersion;
			if (s.SharedToMe == null)
			{
				SharedToMe = null;
			}
			else
			{
				SharedToMe = new StringCollection();
				foreach (string bucketName in s.SharedToMe)
				{
					SharedToMe.Add(bucketName);
				}
			}
		}

		public override void ClearMasterPassword()
		{
			base.ClearMasterPassword();
			object p = AWSSecret;
			m_secretEncrypted = null;
			m_secretProtected = null;
		}

		public bool CompareS3Credential(S3SettingsBase compare)
		{
			return compare != null && AWSKey == compare.AWSKey && ServicePoint == compare.ServicePoint && UseSSL == compare.UseSSL;
		}

		protected override bool CompareInternal(Settings settings)
		{
			S3SettingsBase s = settings as S3SettingsBase;
			return s != null && s.GetType() == GetType() && CompareS3Credential(s) &&
				AWSSecret == s.AWSSecret && RequestStyle == s.RequestStyle;
		}
	}

	/// <summary>
	/// Amazon S3 account.
	/// </summary>
	[Serializable]
	[XmlType("S3Settings")]
	public class S3Settings : S3SettingsBase
	{
		public bool IsGovCloudAccount { get; set; }

		/// <summary>
		/// Serial number of the MFA device used for MFA delete; empty when none.
		/// </summary>
		public string MFASerialNumber { get; set; }

		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.S3; }
		}

		public override void PopulateFrom(ISettings sheep)
		{
			base.PopulateFrom(sheep);
			S3Settings s = (S3Settings)sheep;
			IsGovCloudAccount = s.IsGovCloudAccount;
			MFASerialNumber = s.MFASerialNumber;
		}

		protected override bool CompareInternal(Settings settings)
		{
			return base.CompareInternal(settings) && IsGovCloudAccount == ((S3Settings)settings).IsGovCloudAccount;
		}

		public override object Clone()
		{
			S3Settings inst = new S3Settings();
			inst.PopulateFrom(this);
			return inst;
		}
	}

	/// <summary>
	/// Amazon S3 account in the China regions.
	/// </summary>
	[Serializable]
	[XmlType("S3ChineseSettings")]
	public class S3ChineseSettings : S3Settings
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.S3Chinese; }
		}

		public override object Clone()
		{
			S3ChineseSettings inst = new S3ChineseSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}

	/// <summary>
	/// Any server speaking the S3 protocol at a given service point.
	/// </summary>
	[Serializable]
	[XmlType("S3CompatibleSettings")]
	public class S3CompatibleSettings : S3SettingsBase
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.S3Compatible; }
		}

		public override object Clone()
		{
			S3CompatibleSettings inst = new S3CompatibleSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}

	/// <summary>
	/// QNAP storage reached through the S3 protocol.
	/// </summary>
	[Serializable]
	[XmlType("QNAPSettings")]
	public class QNAPSettings : S3SettingsBase
	{
		public override TorbeRo.Base.CloudType CloudType
		{
			get { return TorbeRo.Base.CloudType.QNAP; }
		}

		public override object Clone()
		{
			QNAPSettings inst = new QNAPSettings();
			inst.PopulateFrom(this);
			return inst;
		}
	}
}
