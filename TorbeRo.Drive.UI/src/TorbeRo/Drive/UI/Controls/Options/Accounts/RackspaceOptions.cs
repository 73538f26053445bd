/*
 * Reuses the OpenStack account form and adds a US/UK account-type combo. Choosing an entry writes
 * that region's endpoint text from StringTable into the endpoint box. Init copies a
 * RackSpaceSettings into the controls and ApplySettings copies them back, casting the Settings it
 * receives. In Init the account type is selected first, then the saved endpoint is restored, then
 * the Keystone handler runs. That handler sets which tenant controls are enabled and raises
 * OnChanged. The constructor calls InitializeComponent before filling the combo, because that
 * method creates cmbAccountType.
 */
using System;
using App.Text;
using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Controls.Options;
using TorbeRo.Drive.UI.Controls.Options.Accounts;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
    
namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
	/// <summary>
	/// Variant whose endpoint follows the US/UK account type; the endpoint box is read-only here.
	/// </summary>
	public class RackspaceOptions : OpenStackOptions
    {
        private IContainer components;
		private Label lblAccountType;
		private ComboBox cmbAccountType;

        public RackspaceOptions()
		{
			InitializeComponent();
			// List order fixes the combo order: index 0 is US and index 1 is UK. Init casts
			// DataSource back to List<AccountLocationItem>, so DataSource must keep this type.
			List<AccountLocationItem> locationItems = new List<AccountLocationItem>();
			locationItems.Add(new AccountLocationItem(AccountType.US));
            locationItems.Add(new AccountLocationItem(AccountType.UK));
			// Setting DataSource selects the first item (US) before the handler is attached. The
			// handler is then called once by hand to fill in the endpoint.
			this.cmbAccountType.DataSource = locationItems;
			this.cmbAccountType.SelectedIndexChanged += this.cmbAccountType_SelectedIndexChanged;
			cmbAccountType_SelectedIndexChanged(null, EventArgs.Empty);
        }

		/// <summary>
		/// Entry in the account-type combo; ToString supplies the text shown in the list.
		/// </summary>
		[Obfuscation]
		private class AccountLocationItem
		{
			private readonly string m_name;
			public readonly AccountType Location;

			public AccountLocationItem(AccountType location)
			{
			    Location = location;
			    // The display text is looked up once here, and ToString returns it from then on.
			    m_name = UiText.GetAccountTypeText(location);
			}

		    /// <summary>
		    /// Compares by location, because Init searches with a new item that is never the same
		    /// instance as the list entry.
		    /// </summary>
		    public bool Match(AccountLocationItem accountLocationItem)
			{
				return Location == accountLocationItem.Location;
			}

			public override string ToString()
			{
				return this.m_name;
			}
		}
	
        protected override Settings CreateNewSettings()
        {
            // Defaults to US with the same endpoint text that selecting US produces.
            return new RackSpaceSettings
            {
                AccountType = AccountType.US,
                AuthEndpoint = StringTable.GetText64()
            };
        }

        protected override void Init(Settings settings)
        {
			RackSpaceSettings rackSpaceSettings = (RackSpaceSettings)settings;
            this.txtName.Text = rackSpaceSettings.Name;
            this.txtUserName.Text = rackSpaceSettings.UserName;
            this.txtApiKey.Text = rackSpaceSettings.ApiKey;
            // Find uses Match to pick the list entry whose location equals the saved one.
            this.cmbAccountType.SelectedItem = ((List<AccountLocationItem>)this.cmbAccountType.DataSource).Find(new AccountLocationItem(rackSpaceSettings.AccountType).Match);
            // This must come after the account type is set. Selecting it fires the handler, which
            // overwrites the endpoint with the regional default; this line restores the saved
            // value.
            this.txtAuthService.Text = rackSpaceSettings.AuthEndpoint;

			this.chkKeystoneAuthorization.Checked = rackSpaceSettings.AuthType == OpenStackSettings.AuthTypes.KeyStone;
            this.cmbTenantType.SelectedIndex = rackSpaceSettings.TenantType == OpenStackSettings.TenantTypes.ID
                ? 0
                : 1;
            this.txtTenant.Text = rackSpaceSettings.Tenant;

            chkKeystoneAuthorization_CheckedChanged(null, null);
        }
        
        protected override void ApplySettings(Settings settings)
        {
			RackSpaceSettings obj = (RackSpaceSettings)settings;
			obj.Name = this.txtName.Text.Trim();
			obj.UserName = this.txtUserName.Text;
			obj.ApiKey = this.txtApiKey.Text;
			// This requires a selected item, since a null SelectedItem would fail the cast's
			// member access.
			obj.AccountType = ((AccountLocationItem)this.cmbAccountType.SelectedItem).Location;
			obj.AuthEndpoint = this.txtAuthService.Text;
			if (this.chkKeystoneAuthorization.Checked)
			{
				obj.AuthType = OpenStackSettings.AuthTypes.KeyStone;
				// As in the base class, tenant type is only written when Keystone is on.
				obj.TenantType = this.cmbTenantType.SelectedIndex == 0 ? OpenStackSettings.TenantTypes.ID : OpenStackSettings.TenantTypes.Name;
			}
			else
			{
				obj.AuthType = OpenStackSettings.AuthTypes.Standard;
			}
			obj.Tenant = this.txtTenant.Text.Trim();
        }

		/// <summary>
		/// Any location other than US or UK clears the endpoint.
		/// </summary>
		private void cmbAccountType_SelectedIndexChanged(object sender, EventArgs e)
		{
		    // This reads SelectedItem, so a selection must exist when it runs. The constructor
		    // ensures that by binding DataSource before calling it.
		    switch (((AccountLocationItem)this.cmbAccountType.SelectedItem).Location)
		    {
                case AccountType.UK:
		            this.txtAuthService.Text = StringTable.GetText65();
		            break;
                case AccountType.US:
		            this.txtAuthService.Text = StringTable.GetText64();
		            break;
		        default:
		            this.txtAuthService.Text = string.Empty;
		            break;
		    }
		}

		protected override void Dispose(bool disposing)
		{
			// components is only released when it was assigned; disposing of the base controls is
			// left to base.Dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RackspaceOptions));
			this.lblAccountType = new Label();
			this.cmbAccountType = new ComboBox();
			((ISupportInitialize)this.pictureBox).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			base.SuspendLayout();
			this.txtAuthService.ReadOnly = true;
			resources.ApplyResources(this.cmbTenantType, "cmbTenantType");
			resources.ApplyResources(this.txtTenant, "txtTenant");
			resources.ApplyResources(this.chkKeystoneAuthorization, "chkKeystoneAuthorization");
			resources.ApplyResources(this.btnTest, "btnTest");
			resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
			resources.ApplyResources(this.lnkTestCertificate, "lnkTestCertificate");
			resources.ApplyResources(this.chkUseSSL, "chkUseSSL");
			this.panel.Controls.Add(this.lblAccountType);
			this.panel.Controls.Add(this.cmbAccountType);
			this.panel.Controls.SetChildIndex(this.chkKeystoneAuthorization, 0);
			this.panel.Controls.SetChildIndex(this.txtTenant, 0);
			this.panel.Controls.SetChildIndex(this.cmbTenantType, 0);
			this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
			this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
			this.panel.Controls.SetChildIndex(this.btnTest, 0);
			this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
			this.panel.Controls.SetChildIndex(this.lnkImport, 0);
			this.panel.Controls.SetChildIndex(this.lblName, 0);
			this.panel.Controls.SetChildIndex(this.txtName, 0);
			this.panel.Controls.SetChildIndex(this.lblAuthService, 0);
			this.panel.Controls.SetChildIndex(this.lblUserName, 0);
			this.panel.Controls.SetChildIndex(this.txtUserName, 0);
			this.panel.Controls.SetChildIndex(this.lblApiKey, 0);
			this.panel.Controls.SetChildIndex(this.txtApiKey, 0);
			this.panel.Controls.SetChildIndex(this.txtAuthService, 0);
			this.panel.Controls.SetChildIndex(this.cmbAccountType, 0);
			this.panel.Controls.SetChildIndex(this.lblAccountType, 0);
			resources.ApplyResources(this.lblAccountType, "lblAccountType");
			this.lblAccountType.Name = "lblAccountType";
			resources.ApplyResources(this.cmbAccountType, "cmbAccountType");
			this.cmbAccountType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAccountType.FormattingEnabled = true;
			this.cmbAccountType.Name = "cmbAccountType";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "RackspaceOptions";
			((ISupportInitialize)this.pictureBox).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
