/*
 * Hosts the mapped-drive options control in an OK/Cancel dialog. On OK it saves edited or new
 * drive settings to the application options, then offers to mount or remount the drive through the
 * remote drive client. Assigning DriveSettings before showing switches the dialog from adding a
 * drive to editing one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using TorbeRo.Base;

using TorbeRo.Client.Options;
using TorbeRo.Drive.Remote;

using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Utils;
using TorbeRo.Drive.UI.Controls.Options;

namespace TorbeRo.Drive.UI.Dialogs
{
    using DriveState = DriveStatus;

    [Obfuscation]
    public class MappedDriveDialog 
        :
        BaseDialog
    {
        private System.ComponentModel.IContainer components;
        private TorbeRo.Drive.UI.Controls.Options.MappedDriveOptions mappedDriveOptions;

        /// <summary>
        /// Stays true unless DriveSettings is assigned, and decides whether OK adds the settings to
        /// the collection.
        /// </summary>
        bool m_isNewDrive = true;

        public MappedDriveSettings DriveSettings
        {
            get{ return this.m_driveSettings; }
            set
            { 
                this.m_driveSettings = value;
                this.mappedDriveOptions.DriveSettings = value;
                this.m_isNewDrive = false;
            }
        }
        private MappedDriveSettings m_driveSettings;

        public MappedDriveDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Apply pushes the control's edits into its settings object before that object is read
            // back and saved.
            this.mappedDriveOptions.Apply();

            this.m_driveSettings = this.mappedDriveOptions.DriveSettings;
            if ( m_isNewDrive )
            {
                AppInfo.GetOptions().MappedDriveCollection.Add( this.m_driveSettings );
            }

            // Options are saved before any status query or mount request is made.
            AppInfo.SaveOptions();

            MappedDriveInfo drive = RemoteDriveClient.Instance().GetDriveStatus(m_driveSettings.ID);

            // A mounted drive is only offered a remount; the mount-now question is asked only for
            // drives that are not mounted and are set to mount at startup.
            if (drive.DriveStatus == DriveState.Mounted)
            {
                var helpDialog =
                    MessageBox.Show(this,
                                    "Do you want to remount this drive?",
                                    FindForm().Text,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button1);

                if (helpDialog != DialogResult.Yes)
                    return;

                // The request is started asynchronously, and the handler returns without waiting
                // for it.
                RemoteDriveClient.Instance().RemountDriveAsync(m_driveSettings.ID);

                return;
            }

            if (!m_driveSettings.MountAtStartup) 
                return;

            var mountDialog =
                MessageBox.Show(this,
                                "Do you want to mount this drive now?",
                                FindForm().Text,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button1);

            if (mountDialog != DialogResult.Yes)
                return;

            RemoteDriveClient.Instance().MountDriveAsync(m_driveSettings.ID);
        }

        private void MappedDriveDialog_Load(object sender, EventArgs e)
        {
            // Runs on Load, after any DriveSettings assignment made before showing.
            this.mappedDriveOptions.Init();
        }

        private void mappedDriveOptions_Changed(object sender, EventArgs e)
        {
            // OK follows the control's validity on every change the control reports.
            this.btnOK.Enabled = this.mappedDriveOptions.IsValid;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappedDriveDialog));
            this.mappedDriveOptions = new TorbeRo.Drive.UI.Controls.Options.MappedDriveOptions();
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
            // mappedDriveOptions
            // 
            this.mappedDriveOptions.CustomTabControl = null;
            resources.ApplyResources(this.mappedDriveOptions, "mappedDriveOptions");
            this.mappedDriveOptions.IsTopPanelVisible = true;
            this.mappedDriveOptions.Name = "mappedDriveOptions";
            this.mappedDriveOptions.TabPage = null;
            this.mappedDriveOptions.Changed += new System.EventHandler(this.mappedDriveOptions_Changed);
            // 
            // MappedDriveDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mappedDriveOptions);
            this.Name = "MappedDriveDialog";
            this.Load += new System.EventHandler(this.MappedDriveDialog_Load);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.mappedDriveOptions, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
