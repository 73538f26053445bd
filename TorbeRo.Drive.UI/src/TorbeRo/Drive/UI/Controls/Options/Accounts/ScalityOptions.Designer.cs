namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    using System.Windows.Forms;
    
    partial class ScalityOptions
    {
        /// <summary> 
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtServicePoint = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSecurityKey = new System.Windows.Forms.TextBox();
            this.lblSecurityKey = new System.Windows.Forms.Label();
            this.txtAccessKey = new System.Windows.Forms.TextBox();
            this.lblAccessKey = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(237, 168);
            // 
            // lnkImport
            // 
            this.lnkImport.TabIndex = 0;
            // 
            // txtName
            // 
            this.txtName.TabIndex = 2;
            // 
            // lblName
            // 
            this.lblName.TabIndex = 1;
            // 
            // lnkProxySettings
            // 
            this.lnkProxySettings.Location = new System.Drawing.Point(210, 204);
            // 
            // lnkTestCertificate
            // 
            this.lnkTestCertificate.Location = new System.Drawing.Point(210, 141);
            this.lnkTestCertificate.TabIndex = 10;
            // 
            // chkUseSSL
            // 
            this.chkUseSSL.Location = new System.Drawing.Point(107, 141);
            this.chkUseSSL.TabIndex = 9;
            // 
            // lblDescription
            // 
            this.lblDescription.TabIndex = 0;
            // 
            // panel
            // 
            this.panel.Controls.Add(this.txtServicePoint);
            this.panel.Controls.Add(this.label1);
            this.panel.Controls.Add(this.txtSecurityKey);
            this.panel.Controls.Add(this.lblSecurityKey);
            this.panel.Controls.Add(this.txtAccessKey);
            this.panel.Controls.Add(this.lblAccessKey);
            this.panel.TabIndex = 1;
            this.panel.Controls.SetChildIndex(this.lnkTestCertificate, 0);
            this.panel.Controls.SetChildIndex(this.chkUseSSL, 0);
            this.panel.Controls.SetChildIndex(this.lnkImport, 0);
            this.panel.Controls.SetChildIndex(this.lblName, 0);
            this.panel.Controls.SetChildIndex(this.btnTest, 0);
            this.panel.Controls.SetChildIndex(this.txtName, 0);
            this.panel.Controls.SetChildIndex(this.lnkProxySettings, 0);
            this.panel.Controls.SetChildIndex(this.lblAccessKey, 0);
            this.panel.Controls.SetChildIndex(this.txtAccessKey, 0);
            this.panel.Controls.SetChildIndex(this.lblSecurityKey, 0);
            this.panel.Controls.SetChildIndex(this.txtSecurityKey, 0);
            this.panel.Controls.SetChildIndex(this.label1, 0);
            this.panel.Controls.SetChildIndex(this.txtServicePoint, 0);
            // 
            // topPanel
            // 
            this.topPanel.TabIndex = 0;
            // 
            // txtServicePoint
            // 
            this.txtServicePoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServicePoint.Location = new System.Drawing.Point(107, 60);
            this.txtServicePoint.Name = "txtServicePoint";
            this.txtServicePoint.Size = new System.Drawing.Size(242, 20);
            this.txtServicePoint.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(0, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "S&ervice point:";
            // 
            // txtSecurityKey
            // 
            this.txtSecurityKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSecurityKey.Location = new System.Drawing.Point(107, 114);
            this.txtSecurityKey.Name = "txtSecurityKey";
            this.txtSecurityKey.PasswordChar = '*';
            this.txtSecurityKey.Size = new System.Drawing.Size(242, 20);
            this.txtSecurityKey.TabIndex = 8;
            // 
            // lblSecurityKey
            // 
            this.lblSecurityKey.AutoSize = true;
            this.lblSecurityKey.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSecurityKey.Location = new System.Drawing.Point(0, 117);
            this.lblSecurityKey.Name = "lblSecurityKey";
            this.lblSecurityKey.Size = new System.Drawing.Size(61, 13);
            this.lblSecurityKey.TabIndex = 7;
            this.lblSecurityKey.Text = "&Secret key:";
            // 
            // txtAccessKey
            // 
            this.txtAccessKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccessKey.Location = new System.Drawing.Point(107, 87);
            this.txtAccessKey.Name = "txtAccessKey";
            this.txtAccessKey.Size = new System.Drawing.Size(242, 20);
            this.txtAccessKey.TabIndex = 6;
            // 
            // lblAccessKey
            // 
            this.lblAccessKey.AutoSize = true;
            this.lblAccessKey.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAccessKey.Location = new System.Drawing.Point(0, 90);
            this.lblAccessKey.Name = "lblAccessKey";
            this.lblAccessKey.Size = new System.Drawing.Size(65, 13);
            this.lblAccessKey.TabIndex = 5;
            this.lblAccessKey.Text = "&Access key:";
            // 
            // ScalityOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ScalityOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtServicePoint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSecurityKey;
        private System.Windows.Forms.Label lblSecurityKey;
        private System.Windows.Forms.TextBox txtAccessKey;
        private System.Windows.Forms.Label lblAccessKey;
    }
}
