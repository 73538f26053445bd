namespace TorbeRo.Drive.UI.Dialogs
{
    partial class SSLCertificateActionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SSLCertificateActionDialog));
            this.llViewCerificate = new System.Windows.Forms.LinkLabel();
            this.btnAddToTrusted = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblProblem = new System.Windows.Forms.Label();
            this.txtProblems = new System.Windows.Forms.TextBox();
            this.pic = new System.Windows.Forms.PictureBox();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.btnIgnoreAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
            this.SuspendLayout();
            // 
            // llViewCerificate
            // 
            resources.ApplyResources(this.llViewCerificate, "llViewCerificate");
            this.llViewCerificate.Name = "llViewCerificate";
            this.llViewCerificate.TabStop = true;
            this.llViewCerificate.UseCompatibleTextRendering = true;
            this.llViewCerificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llViewCerificate_LinkClicked);
            // 
            // btnAddToTrusted
            // 
            resources.ApplyResources(this.btnAddToTrusted, "btnAddToTrusted");
            this.btnAddToTrusted.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAddToTrusted.Name = "btnAddToTrusted";
            this.btnAddToTrusted.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblProblem
            // 
            resources.ApplyResources(this.lblProblem, "lblProblem");
            this.lblProblem.Name = "lblProblem";
            // 
            // txtProblems
            // 
            resources.ApplyResources(this.txtProblems, "txtProblems");
            this.txtProblems.Name = "txtProblems";
            this.txtProblems.ReadOnly = true;
            // 
            // pic
            // 
            resources.ApplyResources(this.pic, "pic");
            this.pic.Name = "pic";
            this.pic.TabStop = false;
            // 
            // lblSeparator
            // 
            resources.ApplyResources(this.lblSeparator, "lblSeparator");
            this.lblSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSeparator.Name = "lblSeparator";
            // 
            // btnIgnoreAll
            // 
            resources.ApplyResources(this.btnIgnoreAll, "btnIgnoreAll");
            this.btnIgnoreAll.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnIgnoreAll.Name = "btnIgnoreAll";
            this.btnIgnoreAll.UseVisualStyleBackColor = true;
            // 
            // SSLCertificateActionDialog
            // 
            this.AcceptButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnIgnoreAll);
            this.Controls.Add(this.lblSeparator);
            this.Controls.Add(this.pic);
            this.Controls.Add(this.txtProblems);
            this.Controls.Add(this.lblProblem);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAddToTrusted);
            this.Controls.Add(this.llViewCerificate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SSLCertificateActionDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel llViewCerificate;
        private System.Windows.Forms.Button btnAddToTrusted;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblProblem;
        private System.Windows.Forms.TextBox txtProblems;
        private System.Windows.Forms.PictureBox pic;
        private System.Windows.Forms.Label lblSeparator;
        private System.Windows.Forms.Button btnIgnoreAll;
    }
}
