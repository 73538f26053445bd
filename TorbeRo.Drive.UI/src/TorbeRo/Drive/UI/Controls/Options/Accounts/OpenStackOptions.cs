/*
 * Edits OpenStackSettings for several cloud types. CreateNewSettings picks the settings class and
 * default auth endpoint from AccountCloudType, Init fills the controls, ApplySettings writes them
 * back, and IsValid checks the required fields. The Keystone check box enables the tenant controls
 * and, for CloudType.HPCloud, swaps the endpoint between two constants. Init calls that check box
 * handler directly, so the enabled state and endpoint match the loaded settings.
 */
using System;
using System.Windows.Forms;

using TorbeRo.Base;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    [System.Reflection.Obfuscation]
	public partial class OpenStackOptions : BaseAccountOptions
	{
		/// <summary>
		/// HPEndpointV1 is the HPCloud default set by CreateNewSettings. The check box handler
		/// swaps it with HPEndpointV2 only when the endpoint text equals one of them exactly.
		/// </summary>
		private const string HPEndpointV1 = "https://region-a.geo-1.identity.hpcloudsvc.com:35357/v1.0/";
		private const string HPEndpointV2 = "https://region-a.geo-1.identity.hpcloudsvc.com:35357/v2.0/tokens";

        public OpenStackOptions()
        {
            InitializeComponent();
            m_nameOfExplorerFreeForImport = "TordaFen Explorer for OpenStack Storage";
            m_nameofExplorerProForImport = "TordaFen Explorer for OpenStack Storage Pro";
            txtUserName.TextChanged += textBox_TextChanged;
            txtApiKey.TextChanged += textBox_TextChanged;
            txtAuthService.TextChanged += textBox_TextChanged;
            txtTenant.TextChanged += textBox_TextChanged;
        }

        protected override Settings CreateNewSettings()
        {
            // An unknown cloud type throws NotSupportedException. Plain OpenStack starts with an
            // empty endpoint, which IsValid rejects until the user enters one.
            switch (AccountCloudType)
            {
                case CloudType.HPCloud:
                    var hpcSettings = new HPCloudSettings();
                    hpcSettings.AuthEndpoint = HPEndpointV1;
                    return hpcSettings;
                case CloudType.Haylix:
                    var haylixSettings = new HaylixSettings();
                    haylixSettings.AuthEndpoint = "https://api.s.mel.secureinf.net/auth/v0";
                    return haylixSettings;
                case CloudType.Clodo:
                    var clodoSettings = new ClodoSettings();
                    clodoSettings.AuthEndpoint = "https://api.clodo.ru/";
                    return clodoSettings;
                case CloudType.OpenStack:
                    var openStackSettings = new OpenStackSettings();
                    openStackSettings.AuthEndpoint = String.Empty;
                    return openStackSettings;
                default:
                    throw new NotSupportedException(String.Format("The OpenStack account type '{0}' is not supported.", AccountCloudType));
            }
        }

        protected override void Init(Settings settings)
		{
			// The cast requires every settings object handed in, including those from
			// CreateNewSettings, to be an OpenStackSettings.
			OpenStackSettings openstackSettings = (OpenStackSettings)settings;
            txtName.Text = openstackSettings.Name;

            txtUserName.Text = openstackSettings.UserName;
            txtApiKey.Text = openstackSettings.ApiKey;
            txtAuthService.Text = openstackSettings.AuthEndpoint;

            chkKeystoneAuthorization.Checked = openstackSettings.AuthType == OpenStackSettings.AuthTypes.KeyStone;
            // Index 0 means ID and index 1 means Name. Any TenantType other than ID maps to 1, and
            // ApplySettings reverses the same mapping.
            cmbTenantType.SelectedIndex = openstackSettings.TenantType == OpenStackSettings.TenantTypes.ID
                ? 0
                : 1;
            txtTenant.Text = openstackSettings.Tenant;

            // Called with null arguments after the fields are filled. Example: AuthType KeyStone
            // with an HPCloud endpoint equal to HPEndpointV1 enables the tenant controls and
            // changes the endpoint to HPEndpointV2. The call also raises OnChanged.
            chkKeystoneAuthorization_CheckedChanged(null, null);
		}

		protected override void ApplySettings(Settings settings)
		{
			OpenStackSettings openstackSettings = (OpenStackSettings)settings;
            openstackSettings.Name = txtName.Text.Trim();

			openstackSettings.UserName = txtUserName.Text;
			openstackSettings.ApiKey = txtApiKey.Text;
			openstackSettings.AuthEndpoint = txtAuthService.Text;

            // With standard auth, TenantType keeps its previous value. Tenant is saved from the
            // text box in both cases.
            if (chkKeystoneAuthorization.Checked)
            {
                openstackSettings.AuthType = OpenStackSettings.AuthTypes.KeyStone;
                openstackSettings.TenantType = cmbTenantType.SelectedIndex == 0
                    ? OpenStackSettings.TenantTypes.ID
                    : OpenStackSettings.TenantTypes.Name;
            }
            else
            {
                openstackSettings.AuthType = OpenStackSettings.AuthTypes.Standard;
            }

            openstackSettings.Tenant = txtTenant.Text.Trim();
		}

	    public override bool IsValid
	    {
	        get
	        {
                if (String.IsNullOrEmpty(txtName.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtUserName.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtApiKey.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtAuthService.Text.Trim()))
                    return false;

                // A tenant is required only under Keystone, so the disabled tenant field may be
                // blank otherwise.
                if (chkKeystoneAuthorization.Checked && txtTenant.Text.Trim().Length < 1)
                    return false;

	            return true;
	        }
	    }

        protected void chkKeystoneAuthorization_CheckedChanged(object sender, EventArgs e)
        {
            cmbTenantType.Enabled = chkKeystoneAuthorization.Checked;
            txtTenant.Enabled = chkKeystoneAuthorization.Checked;

            // Only exact matches are swapped, so a custom endpoint is never overwritten. Setting
            // the Text also fires textBox_TextChanged, because txtAuthService is subscribed to it.
            if (AccountCloudType == CloudType.HPCloud) 
            {
                if (chkKeystoneAuthorization.Checked && String.CompareOrdinal(txtAuthService.Text, HPEndpointV1) == 0)
                    txtAuthService.Text = HPEndpointV2;
                else if (!chkKeystoneAuthorization.Checked && String.CompareOrdinal(txtAuthService.Text, HPEndpointV2) == 0)
                    txtAuthService.Text = HPEndpointV1;
            }

            // Raised on every call, including the direct call from Init.
            OnChanged();
        }
	}
}
