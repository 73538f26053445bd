namespace TorbeRo.Drive.UI.Controls.Options
{
    partial class RegisteredAccounts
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

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewImageColumn clmCloudTypeImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmCloudTypeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmDisplayName;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisteredAccounts));
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.clmCloudTypeImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.clmCloudTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmDisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Drive.UI.Properties.Resources.accounts;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.btnRemove);
            this.panel.Controls.Add(this.btnEdit);
            this.panel.Controls.Add(this.btnAdd);
            this.panel.Controls.Add(this.dataGridView);
            resources.ApplyResources(this.panel, "panel");
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.ColumnHeadersVisible = false;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmCloudTypeImage,
            this.clmCloudTypeName,
            this.clmDisplayName});
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // clmCloudTypeImage
            // 
            this.clmCloudTypeImage.DataPropertyName = "CloudImage";
            this.clmCloudTypeImage.FillWeight = 19F;
            resources.ApplyResources(this.clmCloudTypeImage, "clmCloudTypeImage");
            this.clmCloudTypeImage.Name = "clmCloudTypeImage";
            this.clmCloudTypeImage.ReadOnly = true;
            this.clmCloudTypeImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // clmCloudTypeName
            // 
            this.clmCloudTypeName.DataPropertyName = "CloudName";
            this.clmCloudTypeName.FillWeight = 63.81449F;
            resources.ApplyResources(this.clmCloudTypeName, "clmCloudTypeName");
            this.clmCloudTypeName.Name = "clmCloudTypeName";
            this.clmCloudTypeName.ReadOnly = true;
            // 
            // clmDisplayName
            // 
            this.clmDisplayName.DataPropertyName = "AccountName";
            this.clmDisplayName.FillWeight = 96.93788F;
            resources.ApplyResources(this.clmDisplayName, "clmDisplayName");
            this.clmDisplayName.Name = "clmDisplayName";
            this.clmDisplayName.ReadOnly = true;
            // 
            // RegisteredAccounts
            // 
            this.Name = "RegisteredAccounts";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
