/*
 * Binds a NirvanixSettings object to the account editor's name, user name, password and key text
 * boxes and its SSL check box. Init copies stored values into the controls, ApplySettings copies
 * them back, and IsValid requires all four text fields to be non-blank.
 */
using System;
using System.Windows.Forms;

using TorbeRo.Client.Options;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    [System.Reflection.Obfuscation]
	public partial class NirvanixOptions : BaseAccountOptions
	{
        public NirvanixOptions()
		{
			InitializeComponent();
            // Edits to these three fields go to the shared textBox_TextChanged handler. txtName is
            // not subscribed in this constructor.
            txtUserName.TextChanged += textBox_TextChanged;
            txtPassword.TextChanged += textBox_TextChanged;
            txtApplicationKey.TextChanged += textBox_TextChanged;
        }

	    protected override Settings CreateNewSettings()
	    {
	        return new NirvanixSettings();
	    }

        protected override void Init(Settings settings)
		{
			// The direct cast throws InvalidCastException if the settings passed in are not a
			// NirvanixSettings.
			NirvanixSettings nirvanixSettings = (NirvanixSettings)settings;
			txtName.Text = nirvanixSettings.Name;
			txtUserName.Text = nirvanixSettings.UserName;
			txtPassword.Text = nirvanixSettings.Password;
			txtApplicationKey.Text = nirvanixSettings.ApplicationKey;	
			chkUseSSL.Checked = nirvanixSettings.UseSSL;
		}

		protected override void ApplySettings(Settings settings)
		{
			NirvanixSettings nirvanixSettings = (NirvanixSettings)settings;
			// Only the name is trimmed on save. User name, password and key are stored exactly as
			// typed, even though IsValid trims them before checking.
			nirvanixSettings.Name = txtName.Text.Trim();
			nirvanixSettings.UserName = txtUserName.Text;
			nirvanixSettings.Password = txtPassword.Text;
			nirvanixSettings.ApplicationKey = txtApplicationKey.Text;			
			nirvanixSettings.UseSSL = chkUseSSL.Checked;
		}

        public override bool IsValid
        {
            get
            {
                // Each field is trimmed before the check, so a field holding only spaces counts as
                // missing.
                if (String.IsNullOrEmpty(txtName.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtUserName.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtPassword.Text.Trim()))
                    return false;

                if (String.IsNullOrEmpty(txtApplicationKey.Text.Trim()))
                    return false;

                return true;
            }
        }
	}
}
