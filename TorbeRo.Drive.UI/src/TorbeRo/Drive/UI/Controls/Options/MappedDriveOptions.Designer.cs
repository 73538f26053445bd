namespace TorbeRo.Drive.UI.Controls.Options
{
    partial class MappedDriveOptions
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappedDriveOptions));
            this.cmbAccounts = new SelectAccountComboBox();
            this.lblSelectAccount = new System.Windows.Forms.Label();
            this.accountPanel = new System.Windows.Forms.Panel();
            this.drivePanel = new System.Windows.Forms.Panel();
            this.chkMountAccount = new System.Windows.Forms.CheckBox();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.lblVolumeLabel = new System.Windows.Forms.Label();
            this.txtVolumeLabel = new System.Windows.Forms.TextBox();
            this.lblDriveLetter = new System.Windows.Forms.Label();
            this.lblExample = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.cmbDriveLetter = new System.Windows.Forms.ComboBox();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.accountPanel.SuspendLayout();
            this.drivePanel.SuspendLayout();
            this.optionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.drivePanel);
            this.panel.Controls.Add(this.accountPanel);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // cmbAccounts
            // 
            resources.ApplyResources(this.cmbAccounts, "cmbAccounts");
            this.cmbAccounts.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAccounts.Name = "cmbAccounts";
            this.cmbAccounts.SelectedIndexChanged += new System.EventHandler(this.cmbAccounts_SelectedIndexChanged);
            // 
            // lblSelectAccount
            // 
            resources.ApplyResources(this.lblSelectAccount, "lblSelectAccount");
            this.lblSelectAccount.Name = "lblSelectAccount";
            // 
            // accountPanel
            // 
            this.accountPanel.Controls.Add(this.cmbAccounts);
            this.accountPanel.Controls.Add(this.lblSelectAccount);
            resources.ApplyResources(this.accountPanel, "accountPanel");
            this.accountPanel.Name = "accountPanel";
            // 
            // drivePanel
            // 
            this.drivePanel.Controls.Add(this.chkMountAccount);
            this.drivePanel.Controls.Add(this.optionsPanel);
            resources.ApplyResources(this.drivePanel, "drivePanel");
            this.drivePanel.Name = "drivePanel";
            // 
            // chkMountAccount
            // 
            resources.ApplyResources(this.chkMountAccount, "chkMountAccount");
            this.chkMountAccount.Checked = true;
            this.chkMountAccount.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMountAccount.Name = "chkMountAccount";
            this.chkMountAccount.UseVisualStyleBackColor = true;
            this.chkMountAccount.CheckedChanged += new System.EventHandler(this.chkMountAccount_CheckedChanged);
            // 
            // optionsPanel
            // 
            this.optionsPanel.Controls.Add(this.lblVolumeLabel);
            this.optionsPanel.Controls.Add(this.txtVolumeLabel);
            this.optionsPanel.Controls.Add(this.lblDriveLetter);
            this.optionsPanel.Controls.Add(this.lblExample);
            this.optionsPanel.Controls.Add(this.lblPath);
            this.optionsPanel.Controls.Add(this.btnBrowse);
            this.optionsPanel.Controls.Add(this.cmbDriveLetter);
            this.optionsPanel.Controls.Add(this.txtPath);
            resources.ApplyResources(this.optionsPanel, "optionsPanel");
            this.optionsPanel.Name = "optionsPanel";
            // 
            // lblVolumeLabel
            // 
            resources.ApplyResources(this.lblVolumeLabel, "lblVolumeLabel");
            this.lblVolumeLabel.Name = "lblVolumeLabel";
            // 
            // txtVolumeLabel
            // 
            resources.ApplyResources(this.txtVolumeLabel, "txtVolumeLabel");
            this.txtVolumeLabel.Name = "txtVolumeLabel";
            this.txtVolumeLabel.TextChanged += new System.EventHandler(this.txtVolumeLabel_TextChanged);
            this.txtVolumeLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtVolumeLabel_KeyDown);
            this.txtVolumeLabel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtVolumeLabel_KeyPress);
            // 
            // lblDriveLetter
            // 
            resources.ApplyResources(this.lblDriveLetter, "lblDriveLetter");
            this.lblDriveLetter.Name = "lblDriveLetter";
            // 
            // lblExample
            // 
            resources.ApplyResources(this.lblExample, "lblExample");
            this.lblExample.Name = "lblExample";
            // 
            // lblPath
            // 
            resources.ApplyResources(this.lblPath, "lblPath");
            this.lblPath.Name = "lblPath";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cmbDriveLetter
            // 
            resources.ApplyResources(this.cmbDriveLetter, "cmbDriveLetter");
            this.cmbDriveLetter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDriveLetter.FormattingEnabled = true;
            this.cmbDriveLetter.Name = "cmbDriveLetter";
            // 
            // txtPath
            // 
            resources.ApplyResources(this.txtPath, "txtPath");
            this.txtPath.Name = "txtPath";
            this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            // 
            // MappedDriveOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MappedDriveOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.accountPanel.ResumeLayout(false);
            this.accountPanel.PerformLayout();
            this.drivePanel.ResumeLayout(false);
            this.drivePanel.PerformLayout();
            this.optionsPanel.ResumeLayout(false);
            this.optionsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private SelectAccountComboBox cmbAccounts;
        private System.Windows.Forms.Label lblSelectAccount;
        private System.Windows.Forms.Panel drivePanel;
        private System.Windows.Forms.Panel accountPanel;
        private System.Windows.Forms.CheckBox chkMountAccount;
        private System.Windows.Forms.Label lblExample;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.ComboBox cmbDriveLetter;
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.Label lblDriveLetter;
        private System.Windows.Forms.Panel optionsPanel;
        private System.Windows.Forms.Label lblVolumeLabel;
        private System.Windows.Forms.TextBox txtVolumeLabel;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
