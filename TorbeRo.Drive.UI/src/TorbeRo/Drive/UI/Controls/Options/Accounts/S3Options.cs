/*
 * Account-settings panel for Amazon S3 credentials. It adds access key, secret key and GovCloud
 * controls to the inherited layout and copies their values to and from an S3Settings object. The
 * controls are protected so GoogleOptions can reuse them with its own Init and ApplySettings.
 * IsValid requires a name and both keys before the form counts as complete.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{

    /// <summary>
    /// Options Control: Used for setting AWS/Amazon credentials 
    /// </summary>
	[System.Reflection.Obfuscation]
	public class S3Options : BaseAccountOptions
	{
		protected System.Windows.Forms.CheckBox chkGovCloud;
		protected System.Windows.Forms.TextBox txtSecurityKey;
		protected System.Windows.Forms.TextBox txtAccessKey;
		protected System.Windows.Forms.Label lblSecurityKey;
		protected System.Windows.Forms.Label lblAccessKey;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public S3Options()
		{
			// This creates the controls, and the TextChanged subscriptions below need them to be
			// non-null.
			InitializeComponent();
			txtAccessKey.TextChanged += textBox_TextChanged;
			txtSecurityKey.TextChanged += textBox_TextChanged;
		}

		protected override Settings CreateNewSettings()
		{
			return new S3Settings();
		}

		protected override void Init(Settings settings)
		{
		    // This is an explicit cast, so a non-S3Settings argument throws InvalidCastException.
		    S3Settings awsSettings = (S3Settings)settings;
			txtName.Text = awsSettings.Name;
			txtAccessKey.Text = awsSettings.AWSKey;
			txtSecurityKey.Text = awsSettings.AWSSecret;
			chkUseSSL.Checked = awsSettings.UseSSL;
			chkGovCloud.Checked = awsSettings.IsGovCloudAccount;
		}

		protected override void ApplySettings(Settings settings)
		{
			S3Settings awsSettings = (S3Settings)settings;
			awsSettings.Name = txtName.Text.Trim();
			// The keys are stored untrimmed, unlike the name.
			awsSettings.AWSKey = txtAccessKey.Text;
			awsSettings.AWSSecret = txtSecurityKey.Text;
			awsSettings.UseSSL = chkUseSSL.Checked;
			awsSettings.IsGovCloudAccount = chkGovCloud.Checked;
		}

		/// <summary>
		/// The designer container is disposed only when disposing is true, but the base call runs
		/// in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S3Options));
			this.chkGovCloud = new System.Windows.Forms.CheckBox();
			this.txtSecurityKey = new System.Windows.Forms.TextBox();
			this.lblSecurityKey = new System.Windows.Forms.Label();
			this.txtAccessKey = new System.Windows.Forms.TextBox();
			this.lblAccessKey = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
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
			this.panel.Controls.Add(this.chkGovCloud);
			this.panel.Controls.Add(this.txtSecurityKey);
			this.panel.Controls.Add(this.lblSecurityKey);
			this.panel.Controls.Add(this.txtAccessKey);
			this.panel.Controls.Add(this.lblAccessKey);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
			this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
			this.panel.Controls.SetChildIndex(this.btnTest, 0);
			this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
			this.panel.Controls.SetChildIndex(this.lblName, 0);
			this.panel.Controls.SetChildIndex(this.txtName, 0);
			this.panel.Controls.SetChildIndex(this.lblAccessKey, 0);
			this.panel.Controls.SetChildIndex(this.txtAccessKey, 0);
			this.panel.Controls.SetChildIndex(this.lblSecurityKey, 0);
			this.panel.Controls.SetChildIndex(this.txtSecurityKey, 0);
			this.panel.Controls.SetChildIndex(this.chkGovCloud, 0);
			this.panel.Controls.SetChildIndex(this.lnkImport, 0);
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			// 
			// chkGovCloud
			// 
			resources.ApplyResources(this.chkGovCloud, "chkGovCloud");
			this.chkGovCloud.Name = "chkGovCloud";
			this.chkGovCloud.UseVisualStyleBackColor = true;
			// 
			// txtSecurityKey
			// 
			resources.ApplyResources(this.txtSecurityKey, "txtSecurityKey");
			this.txtSecurityKey.Name = "txtSecurityKey";
			// 
			// lblSecurityKey
			// 
			resources.ApplyResources(this.lblSecurityKey, "lblSecurityKey");
			this.lblSecurityKey.Name = "lblSecurityKey";
			// 
			// txtAccessKey
			// 
			resources.ApplyResources(this.txtAccessKey, "txtAccessKey");
			this.txtAccessKey.Name = "txtAccessKey";
			// 
			// lblAccessKey
			// 
			resources.ApplyResources(this.lblAccessKey, "lblAccessKey");
			this.lblAccessKey.Name = "lblAccessKey";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "S3Options";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
        #region IsValid

        /// <summary>
        /// Whitespace-only input fails because the trimmed text is tested, but that trimmed text is
        /// not what gets stored. GoogleOptions uses this check too, since it does not override it.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(txtAccessKey.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(txtSecurityKey.Text.Trim()))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion
    }
}
