/*
 * Dialog that shows live traffic counters in a PropertyGrid. While the form is open, a one-second
 * timer starts a BackgroundWorker that fetches details from RemoteDriveClient off the UI thread
 * and stores them in m_counterStat. The completed handler then copies them into the descriptor the
 * grid shows and refreshes the grid. A pin button added to the grid's toolbar toggles and saves
 * the stay-on-top setting, and OK resets the remote traffic counters without closing the dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using App.Text;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    public class Counters : BaseDialog
    {
        /// <summary>
        /// Passes data from the worker's DoWork, which writes it, to RunWorkerCompleted, which
        /// reads it on the UI thread.
        /// </summary>
        private TrafficDetails m_counterStat;
        private IContainer components;
        private PropertyGrid m_propertyGrid;
        private System.Windows.Forms.Timer m_refreshTimer;
        private BackgroundWorker asyncWorker;
        /// <summary>
        /// The grid keeps showing this same instance, and SetDetails updates it in place.
        /// </summary>
        private readonly TrafficDetailsDescriptor m_counters = new TrafficDetailsDescriptor();

        public Counters()
        {
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            m_propertyGrid.SelectedObject = m_counters;

            // The pin button goes on the grid's own toolbar, which is the first ToolStrip among
            // its child controls. If there is none, Init returns and TopMost keeps the designer's
            // value of true.
            ToolStrip targetToolStrip = null;

            foreach (Control control in m_propertyGrid.Controls)
            {
                var ctrlToolStrip = control as ToolStrip;
                if (ctrlToolStrip == null) continue;
                targetToolStrip = ctrlToolStrip;
                break;
            }

            if (targetToolStrip == null) return;

            // New toolstrip button on PropertyGrid
            var topmostButton = new ToolStripButton(Resources.strStayOnTop);
            topmostButton.Alignment = ToolStripItemAlignment.Right;
            topmostButton.CheckOnClick = true;
            topmostButton.Checked = AppPaths.Settings.CountersAlwaysOnTop;
            topmostButton.Image = Resources.pin;
            // Checked and TopMost are set before CheckedChanged is attached, so loading the saved
            // value does not trigger another save.
            TopMost = AppPaths.Settings.CountersAlwaysOnTop;
            topmostButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            topmostButton.ToolTipText = Resources.strStayOnTop;
            topmostButton.CheckedChanged += (sender, e) =>
            {
                var btn = (ToolStripButton)sender;
                TopMost = btn.Checked;
                AppPaths.Settings.CountersAlwaysOnTop = btn.Checked;
                AppPaths.SaveSettings();
            };

            // Add button to toolstrip
            targetToolStrip.Items.Add(topmostButton);
        }

        private void m_propertyGrid_PropertySortChanged(object sender, EventArgs e)
        {
            // Keeps the grid categorized. Resetting PropertySort raises this event again, but that
            // time the sort is Categorized, so it stops there.
            if (m_propertyGrid.PropertySort == PropertySort.CategorizedAlphabetical) 
                m_propertyGrid.PropertySort = PropertySort.Categorized;
        }

        private void Counters_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_refreshTimer.Stop();
        }

        private void Counters_Load(object sender, EventArgs e)
        {
            m_refreshTimer.Start();
        }

        void RefreshTimerTick(object sender, EventArgs e)
        {
            // Skips a tick while the previous fetch is still running, because RunWorkerAsync
            // throws on a busy worker.
            if (asyncWorker.IsBusy) return;
            asyncWorker.RunWorkerAsync();
        }

        private void asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            m_counterStat = RemoteDriveClient.Instance().GetTrafficDetails();
        }

        private void asyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_counters.SetDetails(m_counterStat);
            m_propertyGrid.Refresh();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK has DialogResult None, so resetting the counters leaves the dialog open.
            RemoteDriveClient.Instance().ResetTraffic();
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer
        /// <summary>
        /// Also sets AcceptButton to btnCancel, so pressing Enter closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Counters));
            m_propertyGrid = new System.Windows.Forms.PropertyGrid();
            m_refreshTimer = new System.Windows.Forms.Timer(components);
            asyncWorker = new System.ComponentModel.BackgroundWorker();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, StringTable.GetText41());
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.btnOK, StringTable.GetText42());
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, StringTable.GetText43());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, StringTable.GetText44());
            // 
            // m_propertyGrid
            // 
            resources.ApplyResources(this.m_propertyGrid, StringTable.GetText45());
            this.m_propertyGrid.Name = StringTable.GetText45();
            this.m_propertyGrid.PropertySort = PropertySort.Categorized;
            this.m_propertyGrid.PropertySortChanged += new System.EventHandler(this.m_propertyGrid_PropertySortChanged);
            // 
            // m_refreshTimer
            // 
            this.m_refreshTimer.Interval = 1000;
            this.m_refreshTimer.Tick += new System.EventHandler(this.RefreshTimerTick);
            // 
            // asyncWorker
            // 
            this.asyncWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.asyncWorker_DoWork);
            this.asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.asyncWorker_RunWorkerCompleted);
            // 
            // Counters
            // 
            this.AcceptButton = this.btnCancel;
            resources.ApplyResources(this, StringTable.GetText40());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_propertyGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = StringTable.GetText46();
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.Counters_FormClosing);
            this.Load += new System.EventHandler(this.Counters_Load);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.m_propertyGrid, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
