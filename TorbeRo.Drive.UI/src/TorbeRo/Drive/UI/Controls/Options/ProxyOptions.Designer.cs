namespace TorbeRo.Drive.UI.Controls.Options
{
    partial class ProxyOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyOptions));
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.cmbAuth = new System.Windows.Forms.CheckBox();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtDomen = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.rdbDirectConnection = new System.Windows.Forms.RadioButton();
            this.rdbAutoDetect = new System.Windows.Forms.RadioButton();
            this.rdbManual = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.rdbManual);
            this.panel.Controls.Add(this.rdbAutoDetect);
            this.panel.Controls.Add(this.cmbAuth);
            this.panel.Controls.Add(this.txtAddress);
            this.panel.Controls.Add(this.txtDomen);
            this.panel.Controls.Add(this.rdbDirectConnection);
            this.panel.Controls.Add(this.txtPort);
            this.panel.Controls.Add(this.txtUser);
            this.panel.Controls.Add(this.lblAddress);
            this.panel.Controls.Add(this.lblUser);
            this.panel.Controls.Add(this.lblPort);
            this.panel.Controls.Add(this.lblDomain);
            this.panel.Controls.Add(this.lblPassword);
            this.panel.Controls.Add(this.txtPassword);
            resources.ApplyResources(this.panel, "panel");
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // txtPort
            // 
            resources.ApplyResources(this.txtPort, "txtPort");
            this.txtPort.Name = "txtPort";
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            // 
            // txtAddress
            // 
            resources.ApplyResources(this.txtAddress, "txtAddress");
            this.txtAddress.Name = "txtAddress";
            // 
            // lblAddress
            // 
            resources.ApplyResources(this.lblAddress, "lblAddress");
            this.lblAddress.Name = "lblAddress";
            // 
            // cmbAuth
            // 
            resources.ApplyResources(this.cmbAuth, "cmbAuth");
            this.cmbAuth.Name = "cmbAuth";
            this.cmbAuth.UseVisualStyleBackColor = true;
            this.cmbAuth.CheckedChanged += new System.EventHandler(this.cmbAuth_CheckedChanged);
            this.cmbAuth.EnabledChanged += new System.EventHandler(this.cmbAuth_CheckedChanged);
            // 
            // txtUser
            // 
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // txtDomen
            // 
            resources.ApplyResources(this.txtDomen, "txtDomen");
            this.txtDomen.Name = "txtDomen";
            // 
            // lblDomain
            // 
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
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
            // rdbDirectConnection
            // 
            resources.ApplyResources(this.rdbDirectConnection, "rdbDirectConnection");
            this.rdbDirectConnection.Name = "rdbDirectConnection";
            this.rdbDirectConnection.UseVisualStyleBackColor = true;
            // 
            // rdbAutoDetect
            // 
            resources.ApplyResources(this.rdbAutoDetect, "rdbAutoDetect");
            this.rdbAutoDetect.Checked = true;
            this.rdbAutoDetect.Name = "rdbAutoDetect";
            this.rdbAutoDetect.TabStop = true;
            this.rdbAutoDetect.UseVisualStyleBackColor = true;
            // 
            // rdbManual
            // 
            resources.ApplyResources(this.rdbManual, "rdbManual");
            this.rdbManual.Name = "rdbManual";
            this.rdbManual.UseVisualStyleBackColor = true;
            this.rdbManual.CheckedChanged += new System.EventHandler(this.rdbManual_CheckedChanged);
            // 
            // ProxyOptions
            // 
            this.Name = "ProxyOptions";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.CheckBox cmbAuth;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.TextBox txtDomen;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.RadioButton rdbDirectConnection;
        private System.Windows.Forms.RadioButton rdbAutoDetect;
        private System.Windows.Forms.RadioButton rdbManual;
    }
}
