/*
 * Shows remote drive operations in a virtual-mode list view whose rows are built on demand from
 * the opsStatus list. That list is replaced from two sources. One is a background worker that
 * queries RemoteDriveClient on each timer tick. The other is the OperationsUpdated event of the
 * OperationMonitor singleton, which the form subscribes to on Load and drops on FormClosing.
 * Either path sets VirtualListSize to the new count and refreshes. The pin button toggles TopMost
 * and saves it as QueueAlwaysOnTop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Drive.Remote;

namespace TorbeRo.Drive.UI.Dialogs
{
    public partial class OperationsDialog : BaseDialog
    {
        private ListViewItem[] items = null;
        int firstItem = 0;

        List<OperationInfo> opsStatus = null;

        public OperationsDialog()
        {
            InitializeComponent();

            // The designer leaves the button checked. When the stored value is false, this
            // assignment raises CheckedChanged, which writes the same value back and saves the
            // settings.
            btnPin.Checked = AppPaths.Settings.QueueAlwaysOnTop;
            this.TopMost = AppPaths.Settings.QueueAlwaysOnTop;
        }

        private void unfinishedOps_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // VirtualListSize stays 0 until a list has arrived, so opsStatus is not read while it
            // is null; an index past the current list returns without an item.
            if (e.ItemIndex >= opsStatus.Count)
            {                
                return;
            }

            OperationInfo opStatus = opsStatus[e.ItemIndex];

            ListViewItem lvi;
            lvi = new ListViewItem(UiText.GetOperationTypeText((opStatus.CommandType)));
            
            // Sub-items are matched to columns by position, with the first column holding the
            // operation type text.
            lvi.SubItems.Add(opStatus.Source);
            lvi.SubItems.Add(opStatus.Destination);
            lvi.SubItems.Add(opStatus.Error);
            lvi.SubItems.Add(opStatus.Size.ToString());
            lvi.SubItems.Add(opStatus.Percent.ToString());

            e.Item = lvi;
        }

        private void reloadTimer_Tick(object sender, EventArgs e)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so a tick
            // that arrives during a slow query is skipped.
            if (this.bwReadStatus.IsBusy)
                return;

            this.bwReadStatus.RunWorkerAsync();
        }

        private void bwReadStatus_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs off the UI thread, so it only returns the result. The field and the list
            // control are touched in RunWorkerCompleted.
            e.Result = RemoteDriveClient.Instance().GetOperations();
        }

        private void bwReadStatus_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A failed query or a null result keeps the previous list on screen.
            if (e.Error != null || e.Result == null)
                return;
            this.opsStatus = (List<OperationInfo>)e.Result;
            unfinishedOps.VirtualListSize = opsStatus.Count;            
            unfinishedOps.Refresh();
        }

        private void OperationsDialog_Load(object sender, EventArgs e)
        {
            OperationMonitor.GetInstance().OperationsUpdated += this.OpsStatusChanged_Handler;
        }

        private void OperationsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribing stops the singleton from holding a reference to the closed form and
            // calling into it.
            OperationMonitor.GetInstance().OperationsUpdated -= this.OpsStatusChanged_Handler;
        }

        private void OpsStatusChanged_Handler(object sender, EventArgs e)
        {
            this.opsStatus = OperationMonitor.GetInstance().Operations;
            unfinishedOps.VirtualListSize = opsStatus.Count;
            unfinishedOps.Refresh();
        }
        
        private void unfinishedOps_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {           
        }

        private void btnPin_CheckedChanged(object sender, EventArgs e)
        {
            this.TopMost = btnPin.Checked;
            AppPaths.Settings.QueueAlwaysOnTop = btnPin.Checked;
            AppPaths.SaveSettings();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
