namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    partial class BaseAccountOptions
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseAccountOptions));
            this.btnTest = new System.Windows.Forms.Button();
            this.lnkImport = new System.Windows.Forms.LinkLabel();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lnkProxySettings = new System.Windows.Forms.LinkLabel();
            this.lnkTestCertificate = new System.Windows.Forms.LinkLabel();
            this.chkUseSSL = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Controls.Add(this.chkUseSSL);
            this.panel.Controls.Add(this.lnkTestCertificate);
            this.panel.Controls.Add(this.lnkProxySettings);
            this.panel.Controls.Add(this.txtName);
            this.panel.Controls.Add(this.btnTest);
            this.panel.Controls.Add(this.lblName);
            this.panel.Controls.Add(this.lnkImport);
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // lnkImport
            // 
            resources.ApplyResources(this.lnkImport, "lnkImport");
            this.lnkImport.AutoEllipsis = true;
            this.lnkImport.Name = "lnkImport";
            this.lnkImport.TabStop = true;
            this.lnkImport.UseCompatibleTextRendering = true;
            this.lnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // lnkProxySettings
            // 
            resources.ApplyResources(this.lnkProxySettings, "lnkProxySettings");
            this.lnkProxySettings.Name = "lnkProxySettings";
            this.lnkProxySettings.TabStop = true;
            this.lnkProxySettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySettings_LinkClicked);
            // 
            // lnkTestCertificate
            // 
            resources.ApplyResources(this.lnkTestCertificate, "lnkTestCertificate");
            this.lnkTestCertificate.Name = "lnkTestCertificate";
            this.lnkTestCertificate.TabStop = true;
            this.lnkTestCertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTestCertificate_LinkClicked);
            // 
            // chkUseSSL
            // 
            resources.ApplyResources(this.chkUseSSL, "chkUseSSL");
            this.chkUseSSL.Name = "chkUseSSL";
            this.chkUseSSL.UseVisualStyleBackColor = true;
            this.chkUseSSL.CheckedChanged += new System.EventHandler(this.chkUseSSL_CheckedChanged);
            // 
            // BaseAccountOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseAccountOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        protected System.Windows.Forms.Button btnTest;
        protected System.Windows.Forms.LinkLabel lnkImport;
        protected System.Windows.Forms.TextBox txtName;
        protected System.Windows.Forms.Label lblName;
        protected System.Windows.Forms.LinkLabel lnkProxySettings;
        protected System.Windows.Forms.LinkLabel lnkTestCertificate;
        protected System.Windows.Forms.CheckBox chkUseSSL;
    }
}
