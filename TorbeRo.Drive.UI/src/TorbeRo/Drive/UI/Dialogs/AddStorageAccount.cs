/*
 * A dialog for creating an account that adds a cloud type picker to the edit dialog. Choosing a
 * type sets the base dialog's cloud type and reinitialises its options control. OK applies that
 * control, adds the resulting settings to the client options and saves them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Utils;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    [System.Reflection.Obfuscation]
    public partial class AddStorageAccount : EditStorageAccount
    {
        /// <summary>
        /// Set while the picker's data source is bound, so the selection events raised by binding
        /// are ignored.
        /// </summary>
        private bool m_isSkipCloudTypeChanged;

        public AddStorageAccount()
        {
            InitializeComponent();
            // The picker is filled only at run time, not in the designer.
            if (DesignTimeHelper.IsInDesignMode(this))
                return;

            FillCloudTypes();
        }

        private void FillCloudTypes()
        {
            var supported = new List<StorageResources>();
            m_isSkipCloudTypeChanged = true;
            foreach (KeyValuePair<TorbeRo.Base.CloudType, StorageResources> pair in  CloudStorageHelper.StoragesResources)
            {
                supported.Add(pair.Value);              
            }
            cmbCloudTypes.DataSource = supported;
            cmbCloudTypes.DisplayMember = "DisplayName";
            m_isSkipCloudTypeChanged = false;

            // Called directly once binding ends, so the first type's picture and options appear
            // even though the binding events were skipped.
            cmbCloudTypes_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void cmbCloudTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_isSkipCloudTypeChanged)
                return;

            pictureCloudType.Image = ((StorageResources)cmbCloudTypes.SelectedItem).Image32;
            SetCloudType(((StorageResources)cmbCloudTypes.SelectedItem).CloudType, false);
            m_accountOptionsControl.Init();
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            m_accountOptionsControl.Apply();
            m_accountSettings = m_accountOptionsControl.AccountSettings;
            // The settings are stored and saved here, so the account list that opens this dialog
            // only adds a grid row.
            AppInfo.GetClientOptions().SettingsCollection.Add(m_accountSettings);
            AppInfo.SaveOptions();
        }
    }
}
