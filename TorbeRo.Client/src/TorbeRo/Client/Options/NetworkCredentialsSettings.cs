using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Credentials for a network share; commands whose source or destination lies under the share
	/// connect to it with them before they run.
	/// </summary>
	[Serializable]
	public class NetworkCredentialsSettings
	{
		private const int RESOURCETYPE_DISK = 1;
		private const int ERROR_ALREADY_ASSIGNED = 85;
		private const int ERROR_SESSION_CREDENTIAL_CONFLICT = 1219;

		public string Share { get; set; }

		public string UserName { get; set; }

		[XmlIgnore]
		public string Password { get; set; }

		[XmlElement("Password")]
		public string PasswordEncrypted
		{
			get { return Settings.Encrypt(Password); }
			set { Password = Settings.Decrypt(value); }
		}

		/// <summary>
		/// The share with exactly one trailing backslash, so a prefix match stops at the share's end.
		/// </summary>
		[XmlIgnore]
		public string ComparableShare
		{
			get { return (Share ?? string.Empty).TrimEnd('\\') + '\\'; }
		}

		/// <summary>
		/// Connects the share with these credentials; a share already connected is left as it is.
		/// </summary>
		public void Connect()
		{
			NetResource resource = new NetResource();
			resource.dwType = RESOURCETYPE_DISK;
			resource.lpRemoteName = (Share ?? string.Empty).TrimEnd('\\');
			int result = WNetAddConnection2(resource, Password, UserName, 0);
			if (result != 0 && result != ERROR_ALREADY_ASSIGNED && result != ERROR_SESSION_CREDENTIAL_CONFLICT)
			{
				throw new System.ComponentModel.Win32Exception(result);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private class NetResource
		{
			public int dwScope;
			public int dwType;
			public int dwDisplayType;
			public int dwUsage;
			public string lpLocalName;
			public string lpRemoteName;
			public string lpComment;
			public string lpProvider;
		}

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);
	}
}
