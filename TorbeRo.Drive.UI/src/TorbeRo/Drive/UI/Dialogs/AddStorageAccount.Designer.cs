namespace TorbeRo.Drive.UI.Dialogs
{
    partial class AddStorageAccount
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel cloudTypePanel;
        private System.Windows.Forms.PictureBox pictureCloudType;
        private System.Windows.Forms.Label lblCloudType;
        private System.Windows.Forms.ComboBox cmbCloudTypes;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddStorageAccount));
            this.cloudTypePanel = new System.Windows.Forms.Panel();
            this.pictureCloudType = new System.Windows.Forms.PictureBox();
            this.lblCloudType = new System.Windows.Forms.Label();
            this.cmbCloudTypes = new System.Windows.Forms.ComboBox();
            this.ButtonsPanel.SuspendLayout();
            this.cloudTypePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloudType)).BeginInit();
            this.SuspendLayout();
            // 
            // optionsPanel
            // 
            resources.ApplyResources(this.optionsPanel, "optionsPanel");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // cloudTypePanel
            // 
            this.cloudTypePanel.Controls.Add(this.pictureCloudType);
            this.cloudTypePanel.Controls.Add(this.lblCloudType);
            this.cloudTypePanel.Controls.Add(this.cmbCloudTypes);
            resources.ApplyResources(this.cloudTypePanel, "cloudTypePanel");
            this.cloudTypePanel.Name = "cloudTypePanel";
            // 
            // pictureCloudType
            // 
            this.pictureCloudType.Image = global::TorbeRo.Drive.UI.Properties.Resources.amazon32;
            resources.ApplyResources(this.pictureCloudType, "pictureCloudType");
            this.pictureCloudType.Name = "pictureCloudType";
            this.pictureCloudType.TabStop = false;
            // 
            // lblCloudType
            // 
            resources.ApplyResources(this.lblCloudType, "lblCloudType");
            this.lblCloudType.Name = "lblCloudType";
            // 
            // cmbCloudTypes
            // 
            resources.ApplyResources(this.cmbCloudTypes, "cmbCloudTypes");
            this.cmbCloudTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCloudTypes.FormattingEnabled = true;
            this.cmbCloudTypes.Name = "cmbCloudTypes";
            this.cmbCloudTypes.SelectedIndexChanged += new System.EventHandler(this.cmbCloudTypes_SelectedIndexChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cloudTypePanel);
            this.Name = "AddStorageAccount";
            this.Controls.SetChildIndex(this.cloudTypePanel, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.optionsPanel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.cloudTypePanel.ResumeLayout(false);
            this.cloudTypePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloudType)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
