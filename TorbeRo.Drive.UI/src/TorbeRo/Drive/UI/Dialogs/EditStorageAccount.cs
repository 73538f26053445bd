/*
 * A dialog for editing a storage account, hosting a settings control chosen by the account's cloud
 * type. Setting AccountSettings builds that control through SetCloudType and then passes it the
 * settings. The OK button stays enabled only while the hosted control reports itself valid. On OK
 * the changes are applied and saved. Connected mapped drives that use this account can then be
 * remounted after a yes/no prompt.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;

using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Controls.Options.Accounts;
using TorbeRo.Base;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.UI.Utils;

namespace TorbeRo.Drive.UI.Dialogs
{
    using DriveState = DriveStatus;

    [Obfuscation]
    public class EditStorageAccount : BaseDialog
    {
        #region Members

        protected BaseAccountOptions m_accountOptionsControl;
        protected Settings m_accountSettings;
        #endregion //Members

        #region Properties
        /// <summary>
        /// The value must not be null, since its CloudType is read at once. The control is replaced
        /// before it receives the settings, so it always matches the account's type.
        /// </summary>
        public Settings AccountSettings
        {
            get
            {
                return m_accountSettings;
            }
            set
            {
                m_accountSettings = value;
                SetCloudType(value.CloudType);
                m_accountOptionsControl.AccountSettings = m_accountSettings;
            }
        }
        #endregion //Properties

        #region Constructor

        public EditStorageAccount()
        {
            InitializeComponent();
        }

        #endregion //Constructor

        #region Methods

        #region Public

        /// <summary>
        /// The control type registered for the cloud type is created by reflection and must derive
        /// from BaseAccountOptions, or the cast throws. The old control's Changed handler is
        /// detached so it no longer drives the OK button.
        /// </summary>
        public void SetCloudType(CloudType cloudType, bool showTopPanel = true)
        {
            Type controlType = CloudStorageHelper.StoragesResources[cloudType].SettingsControlType;
            SuspendLayout();
            if (m_accountOptionsControl != null)
            {
                m_accountOptionsControl.Changed -= m_accountOptionsControl_Changed;
            }
            m_accountOptionsControl = (BaseAccountOptions)Activator.CreateInstance(controlType);
            m_accountOptionsControl.AccountCloudType = cloudType;
            m_accountOptionsControl.IsTopPanelVisible = showTopPanel;
            m_accountOptionsControl.Changed += m_accountOptionsControl_Changed;
            // Leaves only the new control in the panel.
            optionsPanel.Controls.Clear();
            optionsPanel.Controls.Add(m_accountOptionsControl);
            m_accountOptionsControl.Dock = DockStyle.Fill;
            ResumeLayout();
            // Sets the OK button's state from the new control's validity right away, before any
            // edit fires Changed.
            m_accountOptionsControl_Changed(this, EventArgs.Empty);
        }

        #region This

        protected void m_accountOptionsControl_Changed(object sender, EventArgs e)
        {
            btnOK.Enabled = m_accountOptionsControl.IsValid;
        }

        /// <summary>
        /// Virtual so derived dialogs can change what OK does.
        /// </summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            m_accountOptionsControl.Apply();
            AppInfo.SaveSettings();

            var changedMounts = new List<string>();
            foreach (var mappedDrive in AppInfo.GetDriveSettings().MappedDriveCollection)
            {
                // Drives are matched against the ID held by the hosted control's settings.
                if (!mappedDrive.AccountID.Equals(m_accountOptionsControl.AccountSettings.ID))
                {
                    continue;
                }

                var mountInfo = RemoteDriveClient.Instance().GetDriveStatus(mappedDrive.ID);
                // Only drives whose status is connected are offered for remounting.
                if (mountInfo.DriveStatus == DriveState.DriveConnected)
                {
                    changedMounts.Add(mappedDrive.ID);
                }
            }

            // With no such drive, no question is asked.
            if (changedMounts.Count < 1)
            {
                return;
            }

            var answer = MessageBox.Show(this, "Do you want to remount drives using this account?", FindForm().Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (answer != DialogResult.Yes)
            {
                return;
            }

            foreach (var mountID in changedMounts)
            {
                // Each remount is started without waiting for it to finish.
                RemoteDriveClient.Instance().RemountDriveAsync(mountID);
            }

        }

        #endregion //This

        #endregion //Public

        #endregion //Methods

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditStorageAccount));
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // optionsPanel
            // 
            resources.ApplyResources(this.optionsPanel, "optionsPanel");
            this.optionsPanel.Name = "optionsPanel";
            // 
            // EditStorageAccount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.optionsPanel);
            this.Name = "EditStorageAccount";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.optionsPanel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        } 

        /// <summary>
        /// Holds the hosted settings control, which is docked to fill it.
        /// </summary>
        protected System.Windows.Forms.Panel optionsPanel;

        #endregion //Component Designer generated code

        #endregion //IDispose

    }
}
