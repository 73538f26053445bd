namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
	partial class NirvanixOptions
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NirvanixOptions));
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtApplicationKey = new System.Windows.Forms.TextBox();
			this.lblApplicationKey = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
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
			this.panel.Controls.Add(this.txtUserName);
			this.panel.Controls.Add(this.lblUserName);
			this.panel.Controls.Add(this.lblPassword);
			this.panel.Controls.Add(this.txtApplicationKey);
			this.panel.Controls.Add(this.txtPassword);
			this.panel.Controls.Add(this.lblApplicationKey);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
			this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
			this.panel.Controls.SetChildIndex(this.lblApplicationKey, 0);
			this.panel.Controls.SetChildIndex(this.txtPassword, 0);
			this.panel.Controls.SetChildIndex(this.txtApplicationKey, 0);
			this.panel.Controls.SetChildIndex(this.lblPassword, 0);
			this.panel.Controls.SetChildIndex(this.lnkImport, 0);
			this.panel.Controls.SetChildIndex(this.lblUserName, 0);
			this.panel.Controls.SetChildIndex(this.txtUserName, 0);
			this.panel.Controls.SetChildIndex(this.lblName, 0);
			this.panel.Controls.SetChildIndex(this.btnTest, 0);
			this.panel.Controls.SetChildIndex(this.txtName, 0);
			this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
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
			// txtApplicationKey
			// 
			resources.ApplyResources(this.txtApplicationKey, "txtApplicationKey");
			this.txtApplicationKey.Name = "txtApplicationKey";
			// 
			// lblApplicationKey
			// 
			resources.ApplyResources(this.lblApplicationKey, "lblApplicationKey");
			this.lblApplicationKey.Name = "lblApplicationKey";
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			this.lblPassword.Name = "lblPassword";
			// 
			// NirvanixOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "NirvanixOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtApplicationKey;
		private System.Windows.Forms.Label lblApplicationKey;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblPassword;
	}
}
