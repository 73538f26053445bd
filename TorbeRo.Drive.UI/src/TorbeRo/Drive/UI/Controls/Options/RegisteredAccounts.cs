/*
 * An options page that lists storage accounts in a grid and lets the user add, edit and remove
 * them. Rows live in a DataTable whose column names match the grid columns' DataPropertyName
 * values. A fourth column holds each account's Settings object so the button handlers can get back
 * to it. Init rebuilds the table from the client options. Remove also unmounts and deletes every
 * mapped drive tied to the account, then saves the options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.Utils;

namespace TorbeRo.Drive.UI.Controls.Options
{
    [System.Reflection.Obfuscation]
    public partial class RegisteredAccounts : BaseOptions
    {
        /// <summary>
        /// The columns are added in table order, so Settings is fourth, and AddAccountToGrid
        /// supplies its values in that same order.
        /// </summary>
        private readonly DataTable m_accounts;
        public RegisteredAccounts()
        {
            InitializeComponent();
            m_accounts = new DataTable();
            m_accounts.Columns.Add("CloudImage", typeof(System.Drawing.Image));
            m_accounts.Columns.Add("CloudName", typeof(string));
            m_accounts.Columns.Add("AccountName", typeof(string));
            m_accounts.Columns.Add("Settings", typeof(Settings));
        }

        public override void Init()
        {
            // Clearing first lets Init run again without doubling the rows.
            m_accounts.Clear();
            foreach (Settings settings in AppInfo.GetClientOptions().SettingsCollection)
            {
                AddAccountToGrid(settings);
            }

            dataGridView.DataSource = m_accounts;
            // No designer column binds Settings, so binding adds one at index 3. Hiding it keeps
            // the object out of view while cells can still reach it by the name "Settings".
            dataGridView.Columns[3].Visible = false;
        }

        private void AddAccountToGrid(Settings settings)
        {
            try
            {
                // The cloud type indexes the storage resource lookup. Any failure is logged and
                // that account is left out, so one bad entry does not stop the rest from loading.
                m_accounts.Rows.Add(
                    CloudStorageHelper.StoragesResources[settings.CloudType].Image16,
                    CloudStorageHelper.StoragesResources[settings.CloudType].DisplayName, 
                    settings.Name,
                    settings);
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"RegisteredAccounts.AddToGrid error.", ex);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var addAccountForm = new AddStorageAccount();
            if (addAccountForm.ShowDialog(this) != DialogResult.OK) return;

            // The add dialog has already stored and saved the account, so here it only needs to be
            // shown.
            AddAccountToGrid(addAccountForm.AccountSettings);
            dataGridView.Update();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            var editAccountForm = new EditStorageAccount();

            // Takes the first selected row. Edit is enabled only while a row is selected, and
            // MultiSelect is off.
            DataGridViewRow row = dataGridView.SelectedRows[0];
            editAccountForm.AccountSettings = (Settings)row.Cells["Settings"].Value;

            if (editAccountForm.ShowDialog(this) != DialogResult.OK) return;
            // Only the name and settings cells are refreshed; the cloud type cells keep their
            // values.
            row.Cells["clmDisplayName"].Value = editAccountForm.AccountSettings.Name;
            row.Cells["Settings"].Value = editAccountForm.AccountSettings;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            DataGridViewRow accountRow = dataGridView.SelectedRows[0];
            var accountSettings = (Settings) accountRow.Cells["Settings"].Value;

            var mappedDrivesForRemoving = new List<MappedDriveSettings>();
            foreach (MappedDriveSettings mappedDriveSettings in AppInfo.GetDriveOptions().MappedDriveCollection)
            {
                // Mapped drives are matched to the account by its ID.
                if (mappedDriveSettings.AccountID.Equals(accountSettings.ID))
                {
                    mappedDrivesForRemoving.Add(mappedDriveSettings);
                }
            }

            if (mappedDrivesForRemoving.Count> 0)
            {
                // If any drives use the account, the user must confirm, with No as the default
                // button. Answering No leaves the options and the grid unchanged.
                if (MessageBox.Show(this, Resources.strRemoveStorageAccountWarning, 
                        Resources.strRemoveStorageAccount, MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return;
                }

                //Remove all assigned drives with this storage account
                foreach (MappedDriveSettings mappedDriveSettings in mappedDrivesForRemoving)
                {
                    // Each drive is asked to unmount by its ID and is then dropped from the drive
                    // options.
                    RemoteDriveClient.Instance().UnmountDriveAsync(mappedDriveSettings.ID);
                    AppInfo.GetDriveOptions().MappedDriveCollection.Remove(mappedDriveSettings);
                }
            }

            // The options are saved once, after both the drives and the account are gone.
            AppInfo.GetClientOptions().SettingsCollection.Remove(accountSettings);
            AppInfo.SaveOptions();

            dataGridView.Rows.Remove(accountRow);
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Edit and Remove are enabled only while a row is selected, which both handlers need
            // because they read SelectedRows[0].
            btnEdit.Enabled = btnRemove.Enabled = dataGridView.SelectedRows.Count > 0;
        }
    }
}
