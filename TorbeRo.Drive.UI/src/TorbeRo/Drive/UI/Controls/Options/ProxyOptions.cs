/*
 * Edits the application-wide proxy settings held by AppInfo. Init copies the stored settings into
 * the controls. Three radio buttons pick direct, auto-detect or manual mode, and the
 * CheckedChanged handlers enable only the fields that mode uses. IsValid checks the manual fields
 * in order, records an error message and a focus key, and SetFocusToInvalidControl uses that key
 * to focus the control at fault. Apply first compares the controls with the stored values, then
 * writes them and calls ProxySettings.Apply.
 */
using System;
using System.Windows.Forms;
using System.Net;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Controls.Options
{
    [System.Reflection.Obfuscation]
    public partial class ProxyOptions : BaseOptions
    {
        /// <summary>
        /// Result of IsSettingsChanged, captured in Apply before the stored values are overwritten.
        /// </summary>
        private bool m_settingsChanged;

        #region Properties

        /// <summary>
        /// Is options control inited
        /// </summary>
        public override bool IsInit
        {
            get
            {
                // Reports the page as initialized whatever its state.
                return true;
            }
        }

        /// <summary>
        /// Checks if is there any changes by user
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                // Reports changes regardless of edits; actual differences are measured in Apply by
                // IsSettingsChanged.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether options are valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                m_isValid = true;

                // Direct and auto-detect modes need no input, so they are always valid.
                if (!rdbManual.Checked)
                    return m_isValid;

                if (string.IsNullOrEmpty(txtAddress.Text.Trim()))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyAddressIsNotSpecified;
                    m_actionIfInvalid = "SetAddressFocus";
                    return m_isValid;
                }

                // The port is not trimmed here: a port of only spaces passes this check but fails
                // the parse below.
                if (string.IsNullOrEmpty(txtPort.Text))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyPortIsNotSpecified;
                    m_actionIfInvalid = "SetPortFocus";
                    return m_isValid;
                }

                int port;
                if (!int.TryParse(txtPort.Text, out port))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strProxyPortHasInvalidFormat;
                    m_actionIfInvalid ="SetPortFocus";
                    return m_isValid;
                }
                try
                {
                    // WebProxy parses the address as a URI; if parsing throws, the exception's
                    // message becomes the error shown.
                    new WebProxy(txtAddress.Text.Trim());
                }
                catch (Exception ex)
                {
                    m_isValid = false;
                    m_errorMessage = ex.Message;
                    m_actionIfInvalid = "SetAddressFocus";
                    return m_isValid;
                }

                if (!cmbAuth.Checked)
                    return m_isValid;

                // With authentication on, only the user name is required; domain and password may
                // be empty.
                if (string.IsNullOrEmpty(txtUser.Text))
                {
                    m_isValid = false;
                    m_errorMessage = Resources.strUserIsNotSpecified;
                    m_actionIfInvalid = "SetUserFocus";
                }
                return m_isValid;
            }
        }
        #endregion

        #region Constructor
        public ProxyOptions()
        {
            InitializeComponent();
            // Syncs the enabled states with the designer default, where auto-detect is checked.
            // Disabling cmbAuth raises EnabledChanged, which runs cmbAuth_CheckedChanged and
            // disables the credential fields too.
            rdbManual_CheckedChanged(null, null);
        }
        #endregion

        #region Options controll Events
        public override void Init()
        {
            SetProxySettings(AppInfo.GetInstance().ProxySettings);            
        }

        public override bool Apply()
        {
            // The default 80 matters only outside manual mode, where IsSettingsChanged does not
            // compare the port. In manual mode, text that fails to parse sets port to 0.
            int port = 80;
            if (rdbManual.Checked)
            {
                int.TryParse(txtPort.Text, out port);
            }

            // Must run before the writes below, since it compares the controls against the
            // still-stored values.
            m_settingsChanged = IsSettingsChanged(port);

            AppInfo.GetInstance().ProxySettings.UseProxy = (rdbManual.Checked || rdbAutoDetect.Checked);
            AppInfo.GetInstance().ProxySettings.UseDefault = rdbAutoDetect.Checked;
            // Outside manual mode the stored address, port and credentials are left as they were.
            if (rdbManual.Checked)
            {
                AppInfo.GetInstance().ProxySettings.Address = txtAddress.Text.Trim();
                AppInfo.GetInstance().ProxySettings.Port = port;
                AppInfo.GetInstance().ProxySettings.UseAuthentication = cmbAuth.Checked;
                if (cmbAuth.Checked)
                {
                    // Credentials are written only with authentication on; otherwise the old ones
                    // stay stored.
                    AppInfo.GetInstance().ProxySettings.Domain = txtDomen.Text;
                    AppInfo.GetInstance().ProxySettings.User = txtUser.Text;
                    AppInfo.GetInstance().ProxySettings.Password = txtPassword.Text;
                }
            }
            AppInfo.GetInstance().ProxySettings.Apply();
            return true;
        }

        public override void SetFocusToInvalidControl()
        {
            // Keys come from m_actionIfInvalid as set by IsValid; an unknown or empty key focuses
            // nothing.
            switch (m_actionIfInvalid)
            {
                case "SetAddressFocus": txtAddress.Focus(); txtAddress.SelectAll(); return;
                case "SetPortFocus": txtPort.Focus(); txtPort.SelectAll(); return;
                case "SetDomenFocus": txtDomen.Focus(); return;
                case "SetUserFocus": txtUser.Focus(); return;
            }
            return;
        }
        #endregion

        #region Private Functions
        private bool IsSettingsChanged(int port)
        {
            // Mode changes are checked first. Switching from auto-detect to direct turns UseProxy
            // from true to false and reports a change.
            if (AppInfo.GetInstance().ProxySettings.UseProxy != (rdbManual.Checked || rdbAutoDetect.Checked))
                return true;

            if (AppInfo.GetInstance().ProxySettings.UseDefault != rdbAutoDetect.Checked)
                return true;

            // Address, port and credentials count only in manual mode, mirroring what Apply
            // writes.
            if (rdbManual.Checked)
            {
                if (AppInfo.GetInstance().ProxySettings.Address != txtAddress.Text.Trim())
                    return true;

                if (AppInfo.GetInstance().ProxySettings.Port != port)
                    return true;

                if (AppInfo.GetInstance().ProxySettings.UseAuthentication != cmbAuth.Checked)
                    return true;

                if (cmbAuth.Checked)
                {
                    if (AppInfo.GetInstance().ProxySettings.Domain != txtDomen.Text)
                        return true;
                    if (AppInfo.GetInstance().ProxySettings.User != txtUser.Text)
                        return true;
                    if (AppInfo.GetInstance().ProxySettings.Password != txtPassword.Text)
                        return true;
                }
            }
            return false;
        }

        private void SetProxySettings(TorbeRo.Drive.Options.ProxySettings proxySettings)
        {
            // Exactly one radio is checked for any stored combination. Checking or unchecking
            // rdbManual runs its handler, which updates the enabled states.
            if (proxySettings.UseProxy)
            {
                if (proxySettings.UseDefault)
                    rdbAutoDetect.Checked = true;
                else
                    rdbManual.Checked = true;
            }
            else
            {
                rdbDirectConnection.Checked = true;
            }
            // Fields are filled in every mode, so switching to manual later shows the stored
            // values.
            txtAddress.Text = proxySettings.Address;
            txtPort.Text = proxySettings.Port.ToString();
            cmbAuth.Checked = proxySettings.UseAuthentication;
            txtDomen.Text = proxySettings.Domain;
            txtUser.Text = proxySettings.User;
            txtPassword.Text = proxySettings.Password;
        }
        #endregion

        #region Handle Events

        private void rdbManual_CheckedChanged(object sender, EventArgs e)
        {
            lblAddress.Enabled = txtAddress.Enabled = rdbManual.Checked;
            lblPort.Enabled = txtPort.Enabled = rdbManual.Checked;
            cmbAuth.Enabled = rdbManual.Checked;
        }

        private void cmbAuth_CheckedChanged(object sender, EventArgs e)
        {
            // Credential fields need both a checked and an enabled cmbAuth, so leaving manual mode
            // disables them while keeping the box checked.
            lblDomain.Enabled = txtDomen.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
            lblUser.Enabled = txtUser.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
            lblPassword.Enabled = txtPassword.Enabled = cmbAuth.Checked && cmbAuth.Enabled;
        }
        #endregion
    }
}
