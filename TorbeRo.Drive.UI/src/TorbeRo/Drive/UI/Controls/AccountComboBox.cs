/*
 * Lets the user pick one account Settings from an owner-drawn ImageComboBox, listing only settings
 * whose CloudType is in a filter array, under a first placeholder row that shows either the
 * "select" or the "all accounts" text. Fill rebuilds the list while a flag makes the inner combo's
 * index handler ignore the changes. The inner SelectedIndexChanged and DropDownClosed handlers
 * pass real choices on to the public SelectedIndexChanged event through OnSelectedIndexChanged.
 * That method fires only when SelectedItem differs from the last value it reported. The "select"
 * placeholder is removed when the list opens or an account is chosen, and is put back if the list
 * closes with nothing selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.Utils;

namespace TorbeRo.Drive.UI.Controls
{

    /// <summary>
    /// Control for selecting from account settings
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class AccountComboBox : UserControl
    {
        /// <summary>
        /// Fired when the selected account changed.
        /// </summary>
        public new event EventHandler SelectedIndexChanged;
        /// <summary>
        /// While true, the inner handler skips the clear, add and reset to index 0 that Fill
        /// performs.
        /// </summary>
        private bool m_skipIndexChanged;
        /// <summary>
        /// The last SelectedItem reported to subscribers, kept so that repeat notifications for the
        /// same selection are dropped.
        /// </summary>
        private object m_lastSelectedItem;

        /// <summary>
        /// These texts are compared against Items[0].ToString() to tell which placeholder row, if
        /// any, is present.
        /// </summary>
        private readonly string m_selectString = Resources.strSelectAccount;
        private readonly string m_allAccounts = Resources.strAllAccounts;
        private readonly string m_createNew = Resources.strCreateNewAccount;
        private object m_skipIndexChangedLock = new object();

        /// <summary>
        /// The default filter; Fill lists only settings whose CloudType appears in this array.
        /// </summary>
        private CloudType[] m_filterCloudType = new[]
        {
            CloudType.S3, CloudType.AmazonCloudDriveCbl, CloudType.Alfresco, 
            CloudType.GoogleDrive, CloudType.OneDrive, CloudType.OneDriveForBusiness,
            CloudType.GoogleStorageRrs, CloudType.SoftLayer, CloudType.WasabiStorage,
            CloudType.YandexDisk, CloudType.DreamObjects,CloudType.BackblazeB2,
        };

        /// <summary>
        /// default constructor
        /// </summary>
        public AccountComboBox()
        {
            InitializeComponent();
            // The images are looked up by CloudType name when Fill adds items.
            imageComboBox.SetImageList(CloudStorageHelper.ImageList16);
        }
        /// <summary>
        /// Specifies the types to be filtered.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetFilterType(CloudType[] type)
        {
            // Affects only later Fill calls; items already listed stay as they are.
            m_filterCloudType = type;
        }

        /// <summary>
        /// Fills control with accounts that conform to the specified types.
        /// </summary>
        /// <param name="settingsCollection">The settings collection.</param>
        /// <param name="type">The type.</param>
        public void Fill(TorbeRo.Client.Options.SettingsCollection settingsCollection, CloudType[] type)
        {
            SetFilterType(type);
            Fill(settingsCollection);
        }

        /// <summary>
        /// Fills control with accounts.
        /// </summary>
        /// <param name="settingsCollection">The settings collection.</param>
        public void Fill(TorbeRo.Client.Options.SettingsCollection settingsCollection)
        {
            lock (m_skipIndexChangedLock)
            {
                m_skipIndexChanged = true;
                imageComboBox.BeginUpdate();
                imageComboBox.ClearItems();
                if (AllowAllAccounts)
                {
                    imageComboBox.AddItem(m_allAccounts, -1);
                }
                else
                {
                    imageComboBox.AddItem(m_selectString, -1);
                }
                foreach (Settings a in settingsCollection)
                {
                    var filterList = new List<CloudType>(m_filterCloudType);
                    // If no image has the CloudType name as its key, IndexOfKey gives -1, the same
                    // image index the placeholders use.
                    if (filterList.Contains(a.CloudType))
                        imageComboBox.AddItem(a, CloudStorageHelper.ImageList16.Images.IndexOfKey(a.CloudType.ToString()));
                }
                // This resets to the placeholder row while events are suppressed, so subscribers
                // hear nothing.
                imageComboBox.SelectedIndex = 0;
                imageComboBox.EndUpdate();
                m_skipIndexChanged = false;
            }
            // This runs after the flag is cleared, so it does raise notifications. For example, a
            // placeholder plus one S3 account gives Count 2, which selects that account, removes a
            // "select" placeholder and reports the new item.
            if(this.imageComboBox.Items.Count == 2) this.imageComboBox.SelectedIndex = 1;
        }

        private void OnSelectedIndexChanged()
        {
            // With no subscribers, m_lastSelectedItem is not updated either.
            if (SelectedIndexChanged == null)
                return;
            // This is a reference comparison, and null equals null, so picking a placeholder again
            // is not reported twice.
            if (m_lastSelectedItem == SelectedItem) 
                return;
            SelectedIndexChanged(this, EventArgs.Empty);
            m_lastSelectedItem = SelectedItem;
        }


        /// <summary>
        /// Current selection settings
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Settings SelectedItem
        {
            get
            {
                // Either placeholder at index 0 maps to null. An account that sits at index 0
                // after the "select" row was removed is returned as it is.
                if (imageComboBox.SelectedIndex == 0 && imageComboBox.Items[0].ToString() == m_selectString)
                {
                    return null;
                }
                if (imageComboBox.SelectedIndex == 0 && imageComboBox.Items[0].ToString() == m_allAccounts)
                {
                    return null;
                }
                return (Settings)imageComboBox.SelectedItem;
            }
            set
            {
                // A null value leaves the current selection unchanged, so this setter cannot move
                // the selection back to a placeholder.
                if (value == null)
                    return;
                imageComboBox.SelectedItem = value;

            }
        }

        /// <summary>
        /// Sets/gets whether to allow all accounts as part of filter
        /// </summary>
        [DefaultValue(false)]
        public bool AllowAllAccounts { get; set; }

        private void imageComboBox_DropDown(object sender, EventArgs e)
        {
            // The "all accounts" row is kept, because it is a real choice.
            if (imageComboBox.Items.Count > 0 && imageComboBox.Items[0].ToString() == m_selectString)
            {
                imageComboBox.RemoveItemAt(0);
            }
        }

        private void imageComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // With all accounts allowed, every close reports the selection, and the "all accounts"
            // row is reported as null.
            if (AllowAllAccounts)
            {
                OnSelectedIndexChanged();
                return;
            }
            // The placeholder was removed on open, so closing without a choice can leave no
            // selection. Reinserting and selecting it fires the inner handler, which reports null.
            if (imageComboBox.SelectedIndex < 0) 
            {
                imageComboBox.BeginUpdate();
                if (imageComboBox.Items.Count > 0)
                {
                    if (imageComboBox.Items[0].ToString() != m_selectString)
                    {
                        imageComboBox.InsertItem(0, m_selectString, -1);
                    }
                    imageComboBox.SelectedIndex = 0;
                }
                imageComboBox.EndUpdate();
            }
            else
            {
                OnSelectedIndexChanged();
            }
        }

        private void imageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (m_skipIndexChangedLock)
            {
                if (m_skipIndexChanged) return;
            }

            // Index changes made while the list is open are ignored here; DropDownClosed reports
            // the final choice instead.
            if (imageComboBox.DroppedDown) return;

            // An account chosen while the list is closed also removes the "select" placeholder.
            if (imageComboBox.SelectedIndex > 0 && imageComboBox.Items.Count > 0 && imageComboBox.Items[0].ToString() == m_selectString)
            {
                imageComboBox.RemoveItemAt(0);
            }

            OnSelectedIndexChanged();
        }
    }
}
