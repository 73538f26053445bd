/*
 * Google Storage variant of the S3 panel. It reuses the inherited access and secret key boxes,
 * adds a project ID box and an auth-type list, and saves to GoogleSettings. The auth-type list
 * only relabels the two key fields, switching between the labels loaded from resources and client
 * ID/secret strings; the stored AuthType follows the selected index. Validation is inherited from
 * S3Options, which checks the name and the two key boxes but not the project ID.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    /// <summary>
    /// Handle Google Storage options provider
    /// </summary>
	[System.Reflection.Obfuscation]
	public class GoogleOptions : S3Options
	{
        /// <summary>
        /// Holds the label text as loaded from resources, so index 0 can restore it after index 1
        /// has overwritten the label.
        /// </summary>
        private readonly string m_accessKeyText;
        private readonly string m_secretKeyText;

        public GoogleOptions()
		{
            // This runs after the S3Options constructor, so the inherited key boxes and labels
            // already exist when their resources are applied here.
            InitializeComponent();
            m_nameOfExplorerFreeForImport = "TordaFen Explorer for Google Storage";
            m_nameofExplorerProForImport = "TordaFen Explorer for Google Storage PRO";
            // These are captured before the index is set below. The handler fired by that
            // assignment reads these fields, and while they were still null the labels would be
            // blanked.
            m_accessKeyText = lblAccessKey.Text;
            m_secretKeyText = lblSecurityKey.Text;
			txtProjectId.TextChanged += textBox_TextChanged;
            // Moving from -1 to 0 raises SelectedIndexChanged, so the labels are set once through
            // the handler at startup.
            cmbAuthType.SelectedIndex = 0;
		}

        private void cmbAuthType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Any index other than 0 or 1, such as -1, leaves the labels as they are.
            if (cmbAuthType.SelectedIndex == 0)
            {
                lblAccessKey.Text = m_accessKeyText;
                lblSecurityKey.Text = m_secretKeyText;
            }
            else if (cmbAuthType.SelectedIndex == 1)
            {
                lblAccessKey.Text = Resources.strClientId;
                lblSecurityKey.Text = Resources.strClientSecret;
            }
        }

		protected override Settings CreateNewSettings()
		{
			return new GoogleSettings();
		}

		protected override void Init(Settings settings)
		{
		    GoogleSettings opts = (GoogleSettings)settings;
			txtName.Text = opts.Name;
			txtProjectId.Text = opts.ProjectID;
			txtAccessKey.Text = opts.AccessKey;
			txtSecurityKey.Text = opts.SecretKey;
			chkUseSSL.Checked = opts.UseSSL;
            // Any auth type other than OAuth shows as index 0. ApplySettings saves index 0 as
            // AccessAndSecretKey, so a stored ClientLogin comes back as AccessAndSecretKey.
            if (opts.AuthType == GoogleAuthType.OAuth20)
            {
                cmbAuthType.SelectedIndex = 1;
            }
            else
            {
                cmbAuthType.SelectedIndex = 0;
            }
		}

		protected override void ApplySettings(Settings settings)
		{
			GoogleSettings opts = (GoogleSettings)settings;
			opts.Name = txtName.Text.Trim();
			// The project ID is trimmed like the name, while the key fields are stored as typed.
			opts.ProjectID = txtProjectId.Text.Trim();
			opts.AccessKey = txtAccessKey.Text;
			opts.SecretKey = txtSecurityKey.Text;
			opts.UseSSL = chkUseSSL.Checked;
            // Index -1 (no selection) falls to the default and saves as AccessAndSecretKey.
            switch (cmbAuthType.SelectedIndex)
            {
                case 0:
                    opts.AuthType = GoogleAuthType.AccessAndSecretKey;
                    break;
                case 1:
                    opts.AuthType = GoogleAuthType.OAuth20;
                    break;
                default:
                    opts.AuthType = GoogleAuthType.AccessAndSecretKey;
                    break;
            }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		private System.Windows.Forms.TextBox txtProjectId;
		private System.Windows.Forms.Label lblProjectId;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbAuthType;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoogleOptions));
            this.txtProjectId = new System.Windows.Forms.TextBox();
            this.lblProjectId = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbAuthType = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkGovCloud
            // 
            resources.ApplyResources(this.chkGovCloud, "chkGovCloud");
            // 
            // txtSecurityKey
            // 
            resources.ApplyResources(this.txtSecurityKey, "txtSecurityKey");
            // 
            // txtAccessKey
            // 
            resources.ApplyResources(this.txtAccessKey, "txtAccessKey");
            // 
            // lblSecurityKey
            // 
            resources.ApplyResources(this.lblSecurityKey, "lblSecurityKey");
            // 
            // lblAccessKey
            // 
            resources.ApplyResources(this.lblAccessKey, "lblAccessKey");
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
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
            // panel
            // 
            this.panel.Controls.Add(this.txtProjectId);
            this.panel.Controls.Add(this.lblProjectId);
            this.panel.Controls.Add(this.label2);
            this.panel.Controls.Add(this.cmbAuthType);
            this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
            this.panel.Controls.SetChildIndex(this.btnTest, 0);
            this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
            this.panel.Controls.SetChildIndex(this.lblName, 0);
            this.panel.Controls.SetChildIndex(this.txtName, 0);
            this.panel.Controls.SetChildIndex(this.lblAccessKey, 0);
            this.panel.Controls.SetChildIndex(this.txtAccessKey, 0);
            this.panel.Controls.SetChildIndex(this.lblSecurityKey, 0);
            this.panel.Controls.SetChildIndex(this.txtSecurityKey, 0);
            this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
            this.panel.Controls.SetChildIndex(this.chkGovCloud, 0);
            this.panel.Controls.SetChildIndex(this.lnkImport, 0);
            this.panel.Controls.SetChildIndex(this.cmbAuthType, 0);
            this.panel.Controls.SetChildIndex(this.label2, 0);
            this.panel.Controls.SetChildIndex(this.lblProjectId, 0);
            this.panel.Controls.SetChildIndex(this.txtProjectId, 0);
            // 
            // txtProjectId
            // 
            resources.ApplyResources(this.txtProjectId, "txtProjectId");
            this.txtProjectId.Name = "txtProjectId";
            // 
            // lblProjectId
            // 
            resources.ApplyResources(this.lblProjectId, "lblProjectId");
            this.lblProjectId.Name = "lblProjectId";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbAuthType
            // 
            resources.ApplyResources(this.cmbAuthType, "cmbAuthType");
            this.cmbAuthType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAuthType.FormattingEnabled = true;
            this.cmbAuthType.Items.AddRange(new object[] {
            resources.GetString("cmbAuthType.Items"),
            resources.GetString("cmbAuthType.Items1")});
            this.cmbAuthType.Name = "cmbAuthType";
            this.cmbAuthType.SelectedIndexChanged += new System.EventHandler(this.cmbAuthType_SelectedIndexChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GoogleOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);

		}
        #endregion

    }
}
