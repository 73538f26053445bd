using App.Text;

namespace TorbeRo.Drive.UI.Dialogs
{
    partial class NewVersionDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewVersionDialog));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblVersionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnYes
            // 
            resources.ApplyResources(this.btnYes, StringTable.GetText47());
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, StringTable.GetText48());
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, StringTable.GetText49());
            // 
            // cbxDontAskAgain
            // 
            resources.ApplyResources(this.cbxDontAskAgain, StringTable.GetText50());

            resources.ApplyResources(this.lblVersion, StringTable.GetText51());
            this.lblVersion.Name = StringTable.GetText51();
            resources.ApplyResources(this.lblVersionLabel, StringTable.GetText52());
            this.lblVersionLabel.Name = StringTable.GetText52();
            // 
            // NewVersionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblVersionLabel);
            this.Controls.Add(this.lblVersion);
            this.Name = StringTable.GetText53();
            this.ShowCheckBox = true;
            this.Controls.SetChildIndex(this.lblVersion, 0);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.btnNo, 0);
            this.Controls.SetChildIndex(this.btnYes, 0);
            this.Controls.SetChildIndex(this.cbxDontAskAgain, 0);
            this.Controls.SetChildIndex(this.lblVersionLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblVersionLabel;
    }
}
