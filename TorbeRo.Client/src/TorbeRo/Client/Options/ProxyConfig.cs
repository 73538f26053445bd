using System.Net;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// The proxy the clients' HTTP requests go through: none, the system's default proxy, or a given
	/// address and port, with or without credentials. Apply() applies it to the requests made from then
	/// on.
	/// </summary>
	public class ProxyConfig
	{
		private bool useProxy;
		private bool useDefault;
		private string address;
		private int port;
		private bool useAuthentication;
		private string user;
		private string domain;
		private string password;

		/// <summary>Use a proxy.</summary>
		public void SetUseProxy(bool value) { useProxy = value; }

		/// <summary>Use the system's default proxy.</summary>
		public void SetUseDefault(bool value) { useDefault = value; }

		public void SetAddress(string value) { address = value; }

		public void SetPort(int value) { port = value; }

		/// <summary>Use the credentials below with the proxy.</summary>
		public void SetUseAuthentication(bool value) { useAuthentication = value; }

		public void SetUser(string value) { user = value; }

		public void SetDomain(string value) { domain = value; }

		public void SetPassword(string value) { password = value; }

		public bool GetUseProxy() { return useProxy; }

		public bool GetUseDefault() { return useDefault; }

		public bool GetUseAuthentication() { return useAuthentication; }

		/// <summary>
		/// Sets the default proxy of the process's web requests from these values.
		/// </summary>
		public void Apply()
		{
			IWebProxy proxy;
			if (!useProxy)
			{
				proxy = new WebProxy();
			}
			else if (useDefault)
			{
				proxy = WebRequest.GetSystemWebProxy();
			}
			else
			{
				proxy = new WebProxy(address, port);
			}
			if (useProxy)
			{
				proxy.Credentials = useAuthentication
					? new NetworkCredential(user, password, domain)
					: CredentialCache.DefaultCredentials;
			}
			WebRequest.DefaultWebProxy = proxy;
		}
	}
}
