/*
 * Asks for a master password and uses it to decrypt a stored value passed in at construction. On
 * OK the value is decrypted with the typed password; on success HashCode holds the decrypted
 * result, and on failure the dialog shows an error and stays open.
 */
using System;
using TorbeRo.Drive.UI.Properties;
using System.Windows.Forms;

namespace TorbeRo.Drive.UI.Dialogs
{
    [System.Reflection.Obfuscation]
    public class MasterPassword : BaseDialog
    {
        private string m_hashCode;

        public string Password { get { return txtMasterPassword.Text; } }
        public string HashCode { get { return m_hashCode; } set { m_hashCode = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public MasterPassword(string hashCode)
        {
            InitializeComponent();
            m_hashCode = hashCode;
        }

        /// <summary>
        /// Any exception from Decrypt counts as a wrong password, and m_hashCode then keeps its
        /// encrypted value because the assignment never ran.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool decrypted = false;            
            try
            {               
                m_hashCode =  TorbeRo.Client.Options.Settings.Decrypt(HashCode, txtMasterPassword.Text);
                decrypted = true;
            }
            catch
            {
            }
            if (!decrypted)
            {
                MessageBox.Show(this, Resources.strPasswordIsIncorrect, AppInfo.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Setting DialogResult to None stops the OK click from closing the dialog, so the
                // user can try again.
                DialogResult = DialogResult.None;
            }            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterPassword));
            this.txtMasterPassword = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // txtMasterPassword
            // 
            resources.ApplyResources(this.txtMasterPassword, "txtMasterPassword");
            this.txtMasterPassword.Name = "txtMasterPassword";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = Resources.shield;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // MasterPassword
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtMasterPassword);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblDescription);
            this.Name = "MasterPassword";
            this.ShowInTaskbar = true;
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.txtMasterPassword, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtMasterPassword;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.PictureBox pictureBox;
    }
}
