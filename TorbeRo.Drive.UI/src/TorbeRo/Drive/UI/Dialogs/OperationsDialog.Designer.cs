using System;
using System.Windows.Forms;

namespace TorbeRo.Drive.UI.Dialogs
{
    partial class OperationsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationsDialog));
            this.tsTop = new System.Windows.Forms.ToolStrip();
            this.btnPin = new System.Windows.Forms.ToolStripButton();
            this.unfinishedOps = new BufferedListView();
            this.vItemStatus = new System.Windows.Forms.ColumnHeader();
            this.vItemType = new System.Windows.Forms.ColumnHeader();
            this.vItemSource = new System.Windows.Forms.ColumnHeader();
            this.vItemDestination = new System.Windows.Forms.ColumnHeader();
            this.vItemSize = new System.Windows.Forms.ColumnHeader();
            this.vItemPercent = new System.Windows.Forms.ColumnHeader();
            this.reloadTimer = new System.Windows.Forms.Timer(this.components);
            this.bwReadStatus = new System.ComponentModel.BackgroundWorker();
            this.ButtonsPanel.SuspendLayout();
            this.tsTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // tsTop
            // 
            this.tsTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPin});
            resources.ApplyResources(this.tsTop, "tsTop");
            this.tsTop.Name = "tsTop";
            this.tsTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // btnPin
            // 
            this.btnPin.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnPin.Checked = true;
            this.btnPin.CheckOnClick = true;
            this.btnPin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnPin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPin.Image = global::TorbeRo.Drive.UI.Properties.Resources.pin;
            resources.ApplyResources(this.btnPin, "btnPin");
            this.btnPin.Name = "btnPin";
            this.btnPin.CheckedChanged += new System.EventHandler(this.btnPin_CheckedChanged);
            // 
            // unfinishedOps
            // 
            this.unfinishedOps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.vItemStatus,
            this.vItemType,
            this.vItemSource,
            this.vItemDestination,
            this.vItemSize,
            this.vItemPercent});
            resources.ApplyResources(this.unfinishedOps, "unfinishedOps");
            this.unfinishedOps.FullRowSelect = true;
            this.unfinishedOps.HideSelection = false;
            this.unfinishedOps.Name = "unfinishedOps";
            this.unfinishedOps.UseCompatibleStateImageBehavior = false;
            this.unfinishedOps.View = System.Windows.Forms.View.Details;
            this.unfinishedOps.VirtualMode = true;
            this.unfinishedOps.CacheVirtualItems += new System.Windows.Forms.CacheVirtualItemsEventHandler(this.unfinishedOps_CacheVirtualItems);
            this.unfinishedOps.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.unfinishedOps_RetrieveVirtualItem);
            // 
            // vItemStatus
            // 
            resources.ApplyResources(this.vItemStatus, "vItemStatus");
            // 
            // vItemType
            // 
            resources.ApplyResources(this.vItemType, "vItemType");
            // 
            // vItemSource
            // 
            resources.ApplyResources(this.vItemSource, "vItemSource");
            // 
            // vItemDestination
            // 
            resources.ApplyResources(this.vItemDestination, "vItemDestination");
            // 
            // vItemSize
            // 
            resources.ApplyResources(this.vItemSize, "vItemSize");
            // 
            // vItemPercent
            // 
            resources.ApplyResources(this.vItemPercent, "vItemPercent");
            // 
            // reloadTimer
            // 
            this.reloadTimer.Interval = 1000;
            this.reloadTimer.Tick += new System.EventHandler(this.reloadTimer_Tick);
            // 
            // bwReadStatus
            // 
            this.bwReadStatus.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwReadStatus_DoWork);
            this.bwReadStatus.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwReadStatus_RunWorkerCompleted);
            // 
            // OperationsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.unfinishedOps);
            this.Controls.Add(this.tsTop);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "OperationsDialog";
            this.ShowInTaskbar = true;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OperationsDialog_FormClosing);
            this.Load += new System.EventHandler(this.OperationsDialog_Load);
            this.Controls.SetChildIndex(this.tsTop, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.unfinishedOps, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.tsTop.ResumeLayout(false);
            this.tsTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ToolStrip tsTop;
        private ToolStripButton btnPin;
        private BufferedListView unfinishedOps;
        private System.Windows.Forms.ColumnHeader vItemStatus;
        private System.Windows.Forms.ColumnHeader vItemType;
        private System.Windows.Forms.ColumnHeader vItemSource;
        private System.Windows.Forms.ColumnHeader vItemDestination;
        private System.Windows.Forms.ColumnHeader vItemSize;
        private System.Windows.Forms.ColumnHeader vItemPercent;
        private System.Windows.Forms.Timer reloadTimer;
        private System.ComponentModel.BackgroundWorker bwReadStatus;
    }
}
