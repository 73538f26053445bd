/*
 * A drop-down list for picking a storage account. Two placeholder entries, a "select" prompt and a
 * "create new" entry, sit ahead of accounts copied from the application's cloned settings. Setting
 * AccountType filters those accounts, and it takes effect only when Init is called, which fills
 * the list and must run before use. The prompt is removed while the list is open and put back if
 * it closes with nothing chosen. Choosing "create new" opens AddStorageAccount, and the new
 * account is appended and selected. m_prevSelectedIndex keeps the selection event from firing
 * again for an index that was already reported.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using TorbeRo.Drive.UI.Utils;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Client.Options;
using TorbeRo.Base;


namespace TorbeRo.Drive.UI.Controls
{
    [Obfuscation]
    public class SelectAccountComboBox : ImageComboBox
    {
        #region Members

        /// <summary>
        /// Built once and then reused, so reference comparisons against Items and SelectedItem find
        /// the same instance.
        /// </summary>
        private AccountComboBoxItem m_selectStringItem = null;
        private AccountComboBoxItem m_createNewStringItem = null;

        /// <summary>
        /// CloudType.Unknown means no filter: every account is listed.
        /// </summary>
        private CloudType m_accountType;
        /// <summary>
        /// Index last reported through base.OnSelectedIndexChanged. OnDropDown lowers it when the
        /// prompt at index 0 is removed, so it still refers to the same entry.
        /// </summary>
        private int m_prevSelectedIndex = 0;

        #endregion //Members

        #region Properties

        #region Protected

        /// <summary>
        /// Built from SelectString on first access, so later changes to SelectString do not affect
        /// the cached item.
        /// </summary>
        protected AccountComboBoxItem SelectStringItem
        {
            get
            {
                if (m_selectStringItem == null)
                {
                    m_selectStringItem = new AccountComboBoxItem(SelectString);
                }
                return m_selectStringItem;
            }
        }

        protected AccountComboBoxItem CreateNewStringItem
        {
            get
            {
                if (m_createNewStringItem == null)
                {
                    m_createNewStringItem = new AccountComboBoxItem(CreateNewString);
                }
                return m_createNewStringItem;
            }
        }

        #endregion //Protected

        #region Public

        /// <summary>
        /// Read only by Init, so a new value applies at the next Init call.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CloudType AccountType
        {
            set
            {
                m_accountType = value;
            }
        }

        [Localizable(true)]
        public string SelectString
        {
            get;
            set;
        }

        [Localizable(true)]
        public string CreateNewString
        {
            get;
            set;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public TorbeRo.Client.Options.Settings SelectedConnection
        {
            get
            {
                if (!DesignTimeHelper.IsInDesignMode(this))
                {
                    return ((AccountComboBoxItem)SelectedItem).AccountSettings;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                // Checks every item, including the placeholders. If several share the ID, the last
                // match stays selected. A value with no match leaves the selection unchanged.
                foreach (AccountComboBoxItem item in Items)
                {
                    if (value.ID == item.AccountID)
                    {
                        SelectedItem = item;
                    }

                }
            }
        }

        /// <summary>
        /// False when nothing is selected or either placeholder is selected.
        /// </summary>
        public bool AccountIsSelected
        {
            get
            {
                if (SelectedItem == null)
                {
                    return false;
                }

                //SelectAccount or CreateNew
                if (SelectedItem == SelectStringItem)
                {
                    return false;
                }
                if (SelectedItem == CreateNewStringItem)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion //Public

        #endregion //Properties

        public SelectAccountComboBox()
        {
            InitializeComponent();

        }

        public void Init()
        {
            BeginUpdate();
            SetImageList(CloudStorageHelper.ImageList16);
        
            // The placeholders take indices 0 and 1, so the first account lands at index 2.
            ClearItems();
            AddItem(SelectStringItem, -1);
            AddItem(CreateNewStringItem, -1);

            int itemCount = 0;
            foreach (TorbeRo.Client.Options.Settings accountSetting in AppInfo.GetClonedSettings().SettingsCollection)
            {
                // Skips accounts of another type unless the filter is CloudType.Unknown.
                if (accountSetting.CloudType != m_accountType && m_accountType != CloudType.Unknown)
                {
                    continue;
                }
                // The icon is found by using the cloud type's name as the image key.
                AddItem(new AccountComboBoxItem(accountSetting), CloudStorageHelper.ImageList16.Images.IndexOfKey(accountSetting.CloudType.ToString()));
                itemCount++;
            }
            // With three matching accounts, index 2 (the first account) is chosen; with none,
            // index 0 (the prompt). Setting m_prevSelectedIndex first makes OnSelectedIndexChanged
            // see an unchanged index, so filling the list raises no selection event.
            m_prevSelectedIndex = itemCount > 0 ? 2 : 0;
            SelectedIndex = itemCount > 0 ? 2 : 0;
            EndUpdate();

        }

        public void SelectAccountByID(string id)
        {
            foreach(char ch in id)
            {
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Hides the prompt while the list is open so it cannot be picked. Removing it shifts
            // every entry down by one.
            if (Items.Count > 0 && Items[0] == SelectStringItem)
            {
                if (m_prevSelectedIndex > 0)
                {
                    // For example, a remembered index of 2 becomes 1 and still points to the first
                    // account.
                    m_prevSelectedIndex--;
                }
                RemoveItemAt(0);
            }
            base.OnDropDown(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            // A negative index means nothing is selected, for example after the selected prompt
            // was removed. The prompt is reinserted if needed and selected again.
            if (SelectedIndex < 0)
            {
                BeginUpdate();
                if (Items[0] != SelectStringItem)
                {
                    InsertItem(0, SelectStringItem, -1);
                }
                SelectedIndex = 0;
                EndUpdate();
            }
            else
            {
                // Changes made while the list was open were ignored, so they are replayed here
                // once it closes.
                OnSelectedIndexChanged(EventArgs.Empty);
            }
            base.OnDropDownClosed(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Ignores index changes while the list is open, such as moving through it with arrow
            // keys. The final choice is handled when the list closes.
            if (DroppedDown)
            {
                return;
            }
            if (SelectedItem == CreateNewStringItem)
            {
                // Shown modally, owned by the form that contains this control.
                var dlg = new AddStorageAccount();
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    var accountSettings = dlg.AccountSettings;
                    BeginUpdate();
                    AddItem(new AccountComboBoxItem(accountSettings), CloudStorageHelper.ImageList16.Images.IndexOfKey(accountSettings.CloudType.ToString()));
                    // The new account is appended at the end and selected.
                    SelectedIndex = Items.Count - 1;
                    EndUpdate();
                }
                else
                {
                    BeginUpdate();
                    if (Items[0] != SelectStringItem)
                    {
                        InsertItem(0, SelectStringItem, -1);
                    }
                    // On cancel the selection returns to the prompt, which is reinserted if
                    // OnDropDown removed it.
                    SelectedIndex = 0;
                    EndUpdate();
                }

                // The "create new" path always raises the base event, even if the final index
                // matches the one remembered before.
                m_prevSelectedIndex = SelectedIndex;
                base.OnSelectedIndexChanged(e);
                return;
            }

            // Drops repeat notifications, such as the replay from OnDropDownClosed when the same
            // entry was picked again.
            if (m_prevSelectedIndex == SelectedIndex)
            {
                return;
            }

            m_prevSelectedIndex = SelectedIndex;

            base.OnSelectedIndexChanged(e);
        }

        #region IDispose

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        } 

        #endregion //Component Designer generated code

        #endregion //IDispose
    }
}
