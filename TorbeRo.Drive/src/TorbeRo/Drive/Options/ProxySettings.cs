/*
 * Proxy options stored as XML and pushed into the client's global proxy configuration. The
 * password is cached in two forms: Password holds plain text and is not serialized, while
 * PasswordEncrypted is written as the Password element. Setting one form clears the other, and the
 * cleared form is rebuilt on its next read through Settings.Decrypt or Settings.Encrypt. Clone
 * copies another object's values into this one, and Apply passes them on. The defaults are a proxy
 * in use, the default proxy, port 80 and no authentication.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.Options
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ProxySettings
    {
        private bool m_useProxy = true;
        public bool UseProxy
        {
            get { return m_useProxy; }
            set { m_useProxy = value; }
        }

        private bool m_useDefault = true;
        public bool UseDefault
        {
            get { return m_useDefault; }
            set { m_useDefault = value; }
        }

        private string m_address = String.Empty;
        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        private int m_port = 80;
        public int Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        private bool m_useAuthentication = false;
        public bool UseAuthentication
        {
            get { return m_useAuthentication; }
            set { m_useAuthentication = value; }
        }

        private string m_user = String.Empty;
        public string User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        private string m_password;
        [XmlIgnore]
        public string Password
        {
            get
            {
                // After deserialization only the encrypted form is set, so the first read decrypts
                // it and caches the plain text.
                if (m_password == null)
                {
                    try
                    {
                        m_password = Settings.Decrypt(m_passwordEncrypted);
                    }
                    catch
                    {
                        // A value that cannot be decrypted becomes an empty password instead of an
                        // exception.
                        m_password = String.Empty;
                    }
                }
                return m_password;
            }
            set
            {
                m_password = value;
                // Clearing the encrypted form makes the next PasswordEncrypted read encrypt this
                // new value.
                m_passwordEncrypted = null;
            }
        }

        private string m_passwordEncrypted;
        [XmlElement("Password")]
        public string PasswordEncrypted
        {
            get
            {
                // Before serialization, a password that was set as plain text is encrypted here on
                // demand and cached.
                if (m_passwordEncrypted == null)
                {
                    m_passwordEncrypted = Settings.Encrypt(m_password);
                }
                return m_passwordEncrypted;
            }
            set
            {
                m_passwordEncrypted = value;
                // Clearing the plain text makes the next Password read decrypt this value.
                m_password = null;
            }
        }

        private string m_domen = String.Empty;
        public string Domain
        {
            get { return m_domen; }
            set { m_domen = value; }
        }

        /// <summary>
        /// Copies into this object rather than returning a new one; the password passes through its
        /// plain-text form, so this object encrypts it again when PasswordEncrypted is next read.
        /// </summary>
        public void Clone(ProxySettings sheep)
        {
            UseProxy = sheep.UseProxy;
            UseDefault = sheep.UseDefault;
            Address = sheep.Address;
            Port = sheep.Port;
            UseAuthentication = sheep.UseAuthentication;
            Domain = sheep.Domain;
            User = sheep.User;
            Password = sheep.Password;
        }

        /// <summary>
        /// Pushes these values into the shared proxy configuration, then calls Apply() after logging
        /// the applied state.
        /// </summary>
        public void Apply()
        {
            ProxyConfig proxy = ClientEnvironment.Instance().GetGlobalOptions().Proxy;
            proxy.SetUseProxy(UseProxy);
            proxy.SetUseDefault(UseDefault);
            proxy.SetAddress(Address);
            proxy.SetPort(Port);
            proxy.SetUseAuthentication(UseAuthentication);
            proxy.SetUser(User);
            proxy.SetDomain(Domain);
            proxy.SetPassword(Password);

            // The log line records only the three flags, not the address, user or password.
            Logger.A(string.Format("Apply proxy. Use specified proxy settings: {0}, use default proxy: {1}, use specified user credentials: {2}",
                proxy.GetUseProxy(), proxy.GetUseDefault(), proxy.GetUseAuthentication()));

            proxy.Apply();
        }
    }
}
