/*
 * Edits a GDocsSettings account through a WinForms control. Init copies the stored settings into
 * the text boxes, combo boxes and check boxes, and ApplySettings copies them back. IsValid reports
 * whether the required fields are filled. Both combo boxes map to enum values by item position, so
 * the resource item order must match the index checks in Init and ApplySettings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Client.Options;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{

    /// <summary>
    /// Options Control: Used for setting GoogleDocs credentials
    /// </summary>
	[System.Reflection.Obfuscation]
    public class GDocsOptions : BaseAccountOptions
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public GDocsOptions()
		{
			// This must run first because it creates the controls; subscribing before it would
			// dereference null fields.
			InitializeComponent();
			// Both combo boxes are drop-down lists, so their Text changes only when the selection
			// changes. That routes selection changes through the same handler as typing.
			cmbAuthType.TextChanged += textBox_TextChanged;
            // Text boxes raise TextChanged on every keystroke, so the shared handler runs on each
            // edit.
            txtEmail.TextChanged += textBox_TextChanged;
            txtPassword.TextChanged += textBox_TextChanged;
            cmbAccountType.TextChanged += textBox_TextChanged;
		}
		protected override Settings CreateNewSettings()
		{
			// A new account starts with the GoogleDocs type, so index 0 in the account type list
			// matches it.
			return new GDocsSettings{ AccountType = GDocAccountType.Default};
		}

		protected override void Init(Settings settings)
		{
            // A settings object of any other type makes this cast throw InvalidCastException.
            GDocsSettings opt = (GDocsSettings)settings;
			
			// Name is shown as stored, but ApplySettings trims it, so " Drive " saves back as
			// "Drive".
			txtName.Text = opt.Name;
            // Any auth type other than OAuth is shown at index 0, and ApplySettings writes index 0
            // back as Basic. So a stored value that is neither is saved as Basic. The item order
            // must stay Basic, then OAuth.
            if (opt.AuthType == GoogleAuthType.OAuth20)
            {
                cmbAuthType.SelectedIndex = 1;
            }
            else
            {
                cmbAuthType.SelectedIndex = 0;
            }
			
            // AccessKey carries the email and SecretKey the password, both untrimmed in each
            // direction.
            txtEmail.Text = opt.AccessKey;
            txtPassword.Text = opt.SecretKey;
		    // An account type outside these three cases leaves the selection untouched. On a fresh
		    // control that is -1, which makes cmbAccountType.Text empty and IsValid false.
		    switch (opt.AccountType)
		    {
		        // Each case uses the same index that ApplySettings reads back, so Hosted shows at
		        // index 2 and saves again as Hosted.
		        case GDocAccountType.Default:
                    cmbAccountType.SelectedIndex = 0;
		            break;
                case GDocAccountType.Google:
                    cmbAccountType.SelectedIndex = 1;
		            break;
                case GDocAccountType.Hosted:
                    cmbAccountType.SelectedIndex = 2;
		            break;
		    }
            // This overwrites the checked default that the designer gives chkConvertFiles.
            chkUseSSL.Checked = opt.UseSSL;
            chkConvertFiles.Checked = opt.ConvertGoogleDocs;
        }

		protected override void ApplySettings(Settings settings)
		{
			GDocsSettings opt = (GDocsSettings)settings;
			// Only the name is trimmed on save; the email and password are stored exactly as
			// typed.
			opt.Name = txtName.Text.Trim();
            // With no selection (-1), neither branch runs and AuthType keeps its previous value.
            // The same holds for AccountType below.
            int authIndex = cmbAuthType.SelectedIndex;
		    if (authIndex == 0)
		    {
                // Index 0 always saves as ClientLogin, whatever non-OAuth value was loaded.
                opt.AuthType = GoogleAuthType.ClientLogin;
		    }
            else if (authIndex == 1)
            {
                opt.AuthType = GoogleAuthType.OAuth20;
            }
            // A password such as " x " keeps its spaces; IsValid trims only to test for emptiness.
            opt.AccessKey = txtEmail.Text;
            opt.SecretKey = txtPassword.Text;
            if (cmbAccountType.SelectedIndex == 0)
            {
                opt.AccountType = GDocAccountType.Default;
            }
            else if (cmbAccountType.SelectedIndex == 1)
            {
                opt.AccountType = GDocAccountType.Google;
            }
            else if (cmbAccountType.SelectedIndex == 2)
            {
                opt.AccountType = GDocAccountType.Hosted;
            }
            
            opt.UseSSL = chkUseSSL.Checked;
		    opt.ConvertGoogleDocs = chkConvertFiles.Checked;
		}

		/// <summary>
		/// This releases only the designer container; base.Dispose handles the rest of the control.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GDocsOptions));
            this.lblAuthentification = new System.Windows.Forms.Label();
            this.cmbAuthType = new System.Windows.Forms.ComboBox();
            this.cmbAccountType = new System.Windows.Forms.ComboBox();
            this.lblAccountType = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.chkConvertFiles = new System.Windows.Forms.CheckBox();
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
            this.panel.Controls.Add(this.lblAuthentification);
            this.panel.Controls.Add(this.cmbAuthType);
            this.panel.Controls.Add(this.cmbAccountType);
            this.panel.Controls.Add(this.lblAccountType);
            this.panel.Controls.Add(this.txtPassword);
            this.panel.Controls.Add(this.lblPassword);
            this.panel.Controls.Add(this.txtEmail);
            this.panel.Controls.Add(this.lblEmail);
            this.panel.Controls.Add(this.chkConvertFiles);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
            this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
            this.panel.Controls.SetChildIndex(this.lnkImport, 0);
            this.panel.Controls.SetChildIndex(this.lblName, 0);
            this.panel.Controls.SetChildIndex(this.btnTest, 0);
            this.panel.Controls.SetChildIndex(this.txtName, 0);
            this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
            this.panel.Controls.SetChildIndex(this.chkConvertFiles, 0);
            this.panel.Controls.SetChildIndex(this.lblEmail, 0);
            this.panel.Controls.SetChildIndex(this.txtEmail, 0);
            this.panel.Controls.SetChildIndex(this.lblPassword, 0);
            this.panel.Controls.SetChildIndex(this.txtPassword, 0);
            this.panel.Controls.SetChildIndex(this.lblAccountType, 0);
            this.panel.Controls.SetChildIndex(this.cmbAccountType, 0);
            this.panel.Controls.SetChildIndex(this.cmbAuthType, 0);
            this.panel.Controls.SetChildIndex(this.lblAuthentification, 0);
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // lblAuthentification
            // 
            resources.ApplyResources(this.lblAuthentification, "lblAuthentification");
            this.lblAuthentification.Name = "lblAuthentification";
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
            // 
            // cmbAccountType
            // 
            resources.ApplyResources(this.cmbAccountType, "cmbAccountType");
            this.cmbAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAccountType.FormattingEnabled = true;
            this.cmbAccountType.Items.AddRange(new object[] {
            resources.GetString("cmbAccountType.Items"),
            resources.GetString("cmbAccountType.Items1"),
            resources.GetString("cmbAccountType.Items2")});
            this.cmbAccountType.Name = "cmbAccountType";
            // 
            // lblAccountType
            // 
            resources.ApplyResources(this.lblAccountType, "lblAccountType");
            this.lblAccountType.Name = "lblAccountType";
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
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // chkConvertFiles
            // 
            resources.ApplyResources(this.chkConvertFiles, "chkConvertFiles");
            this.chkConvertFiles.Checked = true;
            this.chkConvertFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkConvertFiles.Name = "chkConvertFiles";
            this.chkConvertFiles.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GDocsOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);

		}

        #endregion
        #region Fields
        /// <summary>
        /// These are created in InitializeComponent and stay null until the constructor has called
        /// it.
        /// </summary>
        private System.Windows.Forms.Label lblAuthentification;
        private System.Windows.Forms.ComboBox cmbAuthType;
        private System.Windows.Forms.ComboBox cmbAccountType;
        private System.Windows.Forms.Label lblAccountType;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.CheckBox chkConvertFiles;
        #endregion
        #region IsValid

        /// <summary>
        /// The checks run in order and stop at the first field that is empty after trimming. A name
        /// of "   " therefore fails, and so does an unselected account type, whose Text is empty.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(txtEmail.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(txtPassword.Text.Trim()))
                {
                    return false;
                }

                // Only the account type must be selected. The auth type is not checked here.
                if (string.IsNullOrEmpty(cmbAccountType.Text.Trim()))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

    }
}
