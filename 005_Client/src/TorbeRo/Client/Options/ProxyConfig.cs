using System.Net;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// The proxy the clients' HTTP requests go through: none, the system's default proxy, or a given
	/// address and port, with or without credentials. E() applies it to the requests made from then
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
		public void A(bool value) { useProxy = value; }

		/// <summary>Use the system's default proxy.</summary>
		public void a(bool value) { useDefault = value; }

		public void A(string value) { address = value; }

		public void A(int value) { port = value; }

		/// <summary>Use the credentials below with the proxy.</summary>
		public void B(bool value) { useAuthentication = value; }

		public void a(string value) { user = value; }

		public void b(string value) { domain = value; }

		public void B(string value) { password = value; }

		public bool A() { return useProxy; }

		public bool a() { return useDefault; }

		public bool C() { return useAuthentication; }

		/// <summary>
		/// Sets the default proxy of the process's web requests from these values.
		/// </summary>
		public void E()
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
