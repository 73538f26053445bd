/*
 * Account-settings panel for Azure storage. It adds account, shared-key and development-storage
 * controls to the inherited layout and moves their values to and from an AzureSettings object.
 * Init fills the controls from stored settings, ApplySettings writes them back, and IsValid
 * requires a name, an account and a key.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{

    /// <summary>
    /// Options Control: Used for setting Azure credentials
    /// </summary>
	[System.Reflection.Obfuscation]
	public class AzureOptions : BaseAccountOptions
	{
		private IContainer components = null;
		protected System.Windows.Forms.CheckBox chkDevelopmentStorage;
		protected System.Windows.Forms.TextBox txtSharedKey;
		private System.Windows.Forms.Label lblSharedKey;
		protected System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.Label lblAccount;

	
        public AzureOptions()
		{
			// This must run first because it creates the controls, and subscribing to their
			// TextChanged events before that would hit null fields.
			InitializeComponent();
            m_nameOfExplorerFreeForImport = "TordaFen Explorer for Azure Blob Storage";
            m_nameofExplorerProForImport = "TordaFen Explorer for Azure Blob Storage PRO";

			txtAccount.TextChanged += textBox_TextChanged;
			txtSharedKey.TextChanged += textBox_TextChanged;
		}

		protected override Settings CreateNewSettings()
		{
			return new AzureSettings();
		}

		protected override void Init(Settings settings)
		{
			// This is an explicit cast, so any other Settings subtype throws InvalidCastException.
			AzureSettings azureSettings = (AzureSettings)settings;
			txtName.Text = azureSettings.Name;
			txtAccount.Text = azureSettings.Account;
			txtSharedKey.Text = azureSettings.SharedKey;
			chkUseSSL.Checked = azureSettings.UseSSL;
			chkDevelopmentStorage.Checked = azureSettings.IsDevStoreAccount;
		}

		protected override void ApplySettings(Settings settings)
		{
			AzureSettings azureSettings = (AzureSettings)settings;
			// Only the name is trimmed; the account and key are stored exactly as typed, spaces
			// included.
			azureSettings.Name = txtName.Text.Trim();
			azureSettings.Account = txtAccount.Text;
			azureSettings.SharedKey = txtSharedKey.Text;
			azureSettings.UseSSL = chkUseSSL.Checked;
			azureSettings.IsDevStoreAccount = chkDevelopmentStorage.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			// The designer container is released only on an explicit dispose, but the base call
			// runs in every case so the inherited controls are released too.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AzureOptions));
			this.chkDevelopmentStorage = new System.Windows.Forms.CheckBox();
			this.txtSharedKey = new System.Windows.Forms.TextBox();
			this.lblSharedKey = new System.Windows.Forms.Label();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.lblAccount = new System.Windows.Forms.Label();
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
			this.panel.Controls.Add(this.txtAccount);
			this.panel.Controls.Add(this.lblSharedKey);
			this.panel.Controls.Add(this.txtSharedKey);
			this.panel.Controls.Add(this.chkDevelopmentStorage);
			this.panel.Controls.Add(this.lblAccount);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
			this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
			this.panel.Controls.SetChildIndex(this.lblAccount, 0);
			this.panel.Controls.SetChildIndex(this.chkDevelopmentStorage, 0);
			this.panel.Controls.SetChildIndex(this.txtSharedKey, 0);
			this.panel.Controls.SetChildIndex(this.lblSharedKey, 0);
			this.panel.Controls.SetChildIndex(this.txtAccount, 0);
			this.panel.Controls.SetChildIndex(this.lnkImport, 0);
			this.panel.Controls.SetChildIndex(this.lblName, 0);
			this.panel.Controls.SetChildIndex(this.btnTest, 0);
			this.panel.Controls.SetChildIndex(this.txtName, 0);
			this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			// 
			// chkDevelopmentStorage
			// 
			resources.ApplyResources(this.chkDevelopmentStorage, "chkDevelopmentStorage");
			this.chkDevelopmentStorage.Name = "chkDevelopmentStorage";
			this.chkDevelopmentStorage.UseVisualStyleBackColor = true;
			// 
			// txtSharedKey
			// 
			resources.ApplyResources(this.txtSharedKey, "txtSharedKey");
			this.txtSharedKey.Name = "txtSharedKey";
			// 
			// lblSharedKey
			// 
			resources.ApplyResources(this.lblSharedKey, "lblSharedKey");
			this.lblSharedKey.Name = "lblSharedKey";
			// 
			// txtAccount
			// 
			resources.ApplyResources(this.txtAccount, "txtAccount");
			this.txtAccount.Name = "txtAccount";
			// 
			// lblAccount
			// 
			resources.ApplyResources(this.lblAccount, "lblAccount");
			this.lblAccount.Name = "lblAccount";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AzureOptions";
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
        /// True only when the name, account and shared key each contain a non-space character. For
        /// example, " " fails, while " abc " passes and is later stored with its spaces by
        /// ApplySettings.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(txtAccount.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(txtSharedKey.Text.Trim()))
                {
                    return false;
                }
              
                return true;
            }
        }

        #endregion
    }
}
