namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
	partial class OpenStackOptions
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenStackOptions));
			this.txtAuthService = new System.Windows.Forms.TextBox();
			this.txtApiKey = new System.Windows.Forms.TextBox();
			this.lblApiKey = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblAuthService = new System.Windows.Forms.Label();
			this.cmbTenantType = new System.Windows.Forms.ComboBox();
			this.txtTenant = new System.Windows.Forms.TextBox();
			this.chkKeystoneAuthorization = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnTest
			// 
			resources.ApplyResources(this.btnTest, "btnTest");
			// 
			// lnkImport
			// 
			resources.ApplyResources(this.lnkImport, "lnkImport");
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			// 
			// lblName
			// 
			resources.ApplyResources(this.lblName, "lblName");
			// 
			// lnkProxySettings
			// 
			resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
			// 
			// lnkTestCertificate
			// 
			resources.ApplyResources(this.lnkTestCertificate, "lnkTestCertificate");
			// 
			// chkUseSSL
			// 
			resources.ApplyResources(this.chkUseSSL, "chkUseSSL");
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			// 
			// panel
			// 
			this.panel.Controls.Add(this.cmbTenantType);
			this.panel.Controls.Add(this.txtTenant);
			this.panel.Controls.Add(this.chkKeystoneAuthorization);
			this.panel.Controls.Add(this.txtAuthService);
			this.panel.Controls.Add(this.txtApiKey);
			this.panel.Controls.Add(this.lblApiKey);
			this.panel.Controls.Add(this.txtUserName);
			this.panel.Controls.Add(this.lblUserName);
			this.panel.Controls.Add(this.lblAuthService);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.SetChildIndex(this.btnTest, 0);
			this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
			this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
			this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
			this.panel.Controls.SetChildIndex(this.lnkImport, 0);
			this.panel.Controls.SetChildIndex(this.lblName, 0);
			this.panel.Controls.SetChildIndex(this.txtName, 0);
			this.panel.Controls.SetChildIndex(this.lblAuthService, 0);
			this.panel.Controls.SetChildIndex(this.lblUserName, 0);
			this.panel.Controls.SetChildIndex(this.txtUserName, 0);
			this.panel.Controls.SetChildIndex(this.lblApiKey, 0);
			this.panel.Controls.SetChildIndex(this.txtApiKey, 0);
			this.panel.Controls.SetChildIndex(this.txtAuthService, 0);
			this.panel.Controls.SetChildIndex(this.chkKeystoneAuthorization, 0);
			this.panel.Controls.SetChildIndex(this.txtTenant, 0);
			this.panel.Controls.SetChildIndex(this.cmbTenantType, 0);
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			// 
			// txtAuthService
			// 
			resources.ApplyResources(this.txtAuthService, "txtAuthService");
			this.txtAuthService.Name = "txtAuthService";
			// 
			// txtApiKey
			// 
			resources.ApplyResources(this.txtApiKey, "txtApiKey");
			this.txtApiKey.Name = "txtApiKey";
			// 
			// lblApiKey
			// 
			resources.ApplyResources(this.lblApiKey, "lblApiKey");
			this.lblApiKey.Name = "lblApiKey";
			// 
			// txtUserName
			// 
			resources.ApplyResources(this.txtUserName, "txtUserName");
			this.txtUserName.Name = "txtUserName";
			// 
			// lblUserName
			// 
			resources.ApplyResources(this.lblUserName, "lblUserName");
			this.lblUserName.Name = "lblUserName";
			// 
			// lblAuthService
			// 
			resources.ApplyResources(this.lblAuthService, "lblAuthService");
			this.lblAuthService.Name = "lblAuthService";
			// 
			// cmbTenantType
			// 
			this.cmbTenantType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTenantType.FormattingEnabled = true;
			this.cmbTenantType.Items.AddRange(new object[] {
            resources.GetString("cmbTenantType.Items"),
            resources.GetString("cmbTenantType.Items1")});
			resources.ApplyResources(this.cmbTenantType, "cmbTenantType");
			this.cmbTenantType.Name = "cmbTenantType";
			// 
			// txtTenant
			// 
			resources.ApplyResources(this.txtTenant, "txtTenant");
			this.txtTenant.Name = "txtTenant";
			// 
			// chkKeystoneAuthorization
			// 
			resources.ApplyResources(this.chkKeystoneAuthorization, "chkKeystoneAuthorization");
			this.chkKeystoneAuthorization.Name = "chkKeystoneAuthorization";
			this.chkKeystoneAuthorization.UseVisualStyleBackColor = true;
			this.chkKeystoneAuthorization.CheckedChanged += new System.EventHandler(this.chkKeystoneAuthorization_CheckedChanged);
			// 
			// OpenStackOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "OpenStackOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		protected System.Windows.Forms.TextBox txtAuthService;
		protected System.Windows.Forms.TextBox txtApiKey;
		protected System.Windows.Forms.Label lblApiKey;
		protected System.Windows.Forms.TextBox txtUserName;
		protected System.Windows.Forms.Label lblUserName;
		protected System.Windows.Forms.Label lblAuthService;
		protected System.Windows.Forms.ComboBox cmbTenantType;
		protected System.Windows.Forms.TextBox txtTenant;
		protected System.Windows.Forms.CheckBox chkKeystoneAuthorization;

	}
}
