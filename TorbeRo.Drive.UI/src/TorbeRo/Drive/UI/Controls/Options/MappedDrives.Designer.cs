using System;
using TorbeRo.Base;
using TorbeRo.CbfsInterface.Cbfs;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.Utils;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace TorbeRo.Drive.UI.Controls.Options
{
    partial class MappedDrives
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappedDrives));
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.clmCloudType = new System.Windows.Forms.DataGridViewImageColumn();
            this.clmPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmDriveLetter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmIsMapped = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lnkError = new System.Windows.Forms.LinkLabel();
            this.lblDriverStatus = new System.Windows.Forms.Label();
            this.btnInstallUninstall = new System.Windows.Forms.Button();
            this.lblInstallDriver = new System.Windows.Forms.Label();
            this.pictureDriverStatus = new System.Windows.Forms.PictureBox();
            this.drivesPanel = new System.Windows.Forms.Panel();
            this.btnExplore = new System.Windows.Forms.Button();
            this.btnUnmount = new System.Windows.Forms.Button();
            this.btnMount = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDriverStatus)).BeginInit();
            this.drivesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Drive.UI.Properties.Resources.selectCloud;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.drivesPanel);
            this.panel.Controls.Add(this.pictureDriverStatus);
            this.panel.Controls.Add(this.lnkError);
            this.panel.Controls.Add(this.lblDriverStatus);
            this.panel.Controls.Add(this.btnInstallUninstall);
            this.panel.Controls.Add(this.lblInstallDriver);
            resources.ApplyResources(this.panel, "panel");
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
            this.clmCloudType,
            this.clmPath,
            this.clmDriveLetter,
            this.clmIsMapped});
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // clmCloudType
            // 
            this.clmCloudType.DataPropertyName = "CloudImage";
            this.clmCloudType.FillWeight = 19.00507F;
            resources.ApplyResources(this.clmCloudType, "clmCloudType");
            this.clmCloudType.Name = "clmCloudType";
            this.clmCloudType.ReadOnly = true;
            this.clmCloudType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // clmPath
            // 
            this.clmPath.DataPropertyName = "Path";
            this.clmPath.FillWeight = 142.0552F;
            resources.ApplyResources(this.clmPath, "clmPath");
            this.clmPath.Name = "clmPath";
            this.clmPath.ReadOnly = true;
            // 
            // clmDriveLetter
            // 
            this.clmDriveLetter.DataPropertyName = "DriveLetter";
            this.clmDriveLetter.FillWeight = 24.94954F;
            resources.ApplyResources(this.clmDriveLetter, "clmDriveLetter");
            this.clmDriveLetter.Name = "clmDriveLetter";
            this.clmDriveLetter.ReadOnly = true;
            // 
            // clmIsMapped
            // 
            this.clmIsMapped.DataPropertyName = "Enabled";
            this.clmIsMapped.FillWeight = 21.99019F;
            resources.ApplyResources(this.clmIsMapped, "clmIsMapped");
            this.clmIsMapped.Name = "clmIsMapped";
            this.clmIsMapped.ReadOnly = true;
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lnkError
            // 
            resources.ApplyResources(this.lnkError, "lnkError");
            this.lnkError.Name = "lnkError";
            this.lnkError.TabStop = true;
            this.lnkError.UseCompatibleTextRendering = true;
            // 
            // lblDriverStatus
            // 
            resources.ApplyResources(this.lblDriverStatus, "lblDriverStatus");
            this.lblDriverStatus.Name = "lblDriverStatus";
            // 
            // btnInstallUninstall
            // 
            resources.ApplyResources(this.btnInstallUninstall, "btnInstallUninstall");
            this.btnInstallUninstall.Name = "btnInstallUninstall";
            this.btnInstallUninstall.UseVisualStyleBackColor = true;
            this.btnInstallUninstall.Click += new System.EventHandler(this.btnInstallUninstall_Click);
            // 
            // lblInstallDriver
            // 
            resources.ApplyResources(this.lblInstallDriver, "lblInstallDriver");
            this.lblInstallDriver.Name = "lblInstallDriver";
            // 
            // pictureDriverStatus
            // 
            resources.ApplyResources(this.pictureDriverStatus, "pictureDriverStatus");
            this.pictureDriverStatus.Name = "pictureDriverStatus";
            this.pictureDriverStatus.TabStop = false;
            // 
            // drivesPanel
            // 
            this.drivesPanel.Controls.Add(this.btnExplore);
            this.drivesPanel.Controls.Add(this.btnUnmount);
            this.drivesPanel.Controls.Add(this.btnMount);
            this.drivesPanel.Controls.Add(this.dataGridView);
            this.drivesPanel.Controls.Add(this.btnAdd);
            this.drivesPanel.Controls.Add(this.btnEdit);
            this.drivesPanel.Controls.Add(this.btnRemove);
            resources.ApplyResources(this.drivesPanel, "drivesPanel");
            this.drivesPanel.Name = "drivesPanel";
            // 
            // btnExplore
            // 
            resources.ApplyResources(this.btnExplore, "btnExplore");
            this.btnExplore.Name = "btnExplore";
            this.btnExplore.UseVisualStyleBackColor = true;
            this.btnExplore.Click += new System.EventHandler(this.btnExplore_Click);
            // 
            // btnUnmount
            // 
            resources.ApplyResources(this.btnUnmount, "btnUnmount");
            this.btnUnmount.Name = "btnUnmount";
            this.btnUnmount.UseVisualStyleBackColor = true;
            this.btnUnmount.Click += new System.EventHandler(this.btnUnmount_Click);
            // 
            // btnMount
            // 
            resources.ApplyResources(this.btnMount, "btnMount");
            this.btnMount.Name = "btnMount";
            this.btnMount.UseVisualStyleBackColor = true;
            this.btnMount.Click += new System.EventHandler(this.btnMount_Click);
            // 
            // MappedDrives
            // 
            this.Name = "MappedDrives";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDriverStatus)).EndInit();
            this.drivesPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DataGridView dataGridView;
        private Button btnRemove;
        private Button btnEdit;
        private Button btnAdd;
        private PictureBox pictureDriverStatus;
        private LinkLabel lnkError;
        private Label lblDriverStatus;
        private Button btnInstallUninstall;
        private Label lblInstallDriver;
        private Panel drivesPanel;
        private DataGridViewImageColumn clmCloudType;
        private DataGridViewTextBoxColumn clmPath;
        private DataGridViewTextBoxColumn clmDriveLetter;
        private DataGridViewCheckBoxColumn clmIsMapped;
        private Button btnExplore;
        private Button btnUnmount;
        private Button btnMount;
    }
}
