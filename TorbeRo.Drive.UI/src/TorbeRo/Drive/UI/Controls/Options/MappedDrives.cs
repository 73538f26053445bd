/*
 * Lets the user manage mapped cloud drives and the virtual disk driver they depend on from an
 * options page. Init checks the driver's expiry and status, enables or disables the drive panel,
 * and fills a DataTable from the saved mapped-drive settings; the grid binds to that table. Button
 * handlers open MappedDriveDialog, remove saved settings, install or uninstall the driver (in
 * process or through an elevated runner), and ask the shared RemoteDriveClient to mount or unmount
 * drives. Mount state comes back through a status-changed callback registered in the constructor,
 * which updates the row's check box and icon and, on the UI thread, the selected row's buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.CbfsInterface.Cbfs;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.Utils;
using System.Diagnostics;

namespace TorbeRo.Drive.UI.Controls.Options
{
    using DriveState = DriveStatus;

    [System.Reflection.Obfuscation]
    public partial class MappedDrives : BaseOptions
    {
        /// <summary>
        /// Set only when the expiration date has passed; it blocks both the driver UI and the
        /// restart-service prompt in Apply.
        /// </summary>
        private bool m_isDriverExpired;
        private DriverStatus m_driverStatus;
        private Version m_driverVersion;
        /// <summary>
        /// Chooses which branch the install/uninstall button runs and whether Apply offers a
        /// service restart.
        /// </summary>
        private bool m_isDriverInstalled;
        /// <summary>
        /// Set only by Apply, after the user agrees to restart; RestartService exposes it to the
        /// caller.
        /// </summary>
        private bool m_isRestartService;
        /// <summary>
        /// Backing table for the grid; four columns match the designer columns by DataPropertyName,
        /// while Settings and CloudType carry per-row data that the handlers read back by name.
        /// </summary>
        private DataTable m_dataSource;

        public bool RestartService
        {
            get
            {
                return m_isRestartService;
            }
        }

        public MappedDrives()
        {
            InitializeComponent();

            // The table is built before Init so that Init can clear and refill it every time it
            // runs.
            m_dataSource = new System.Data.DataTable();
            m_dataSource.Columns.Add("CloudImage", typeof(System.Drawing.Image));
            m_dataSource.Columns.Add("DriveLetter", typeof(String));
            m_dataSource.Columns.Add("Path", typeof(String));
            m_dataSource.Columns.Add("Enabled", typeof(Boolean));
            m_dataSource.Columns.Add("Settings", typeof(MappedDriveSettings));
            m_dataSource.Columns.Add("CloudType", typeof(CloudType));

            // The client may raise status changes off the UI thread; Instance_DriveStatusChanged
            // marshals them before touching controls.
            RemoteDriveClient.Instance().AddDriveStatusChanged(new DriveStatusChangedEvent(Instance_DriveStatusChanged));
        }

        public override void Init()
        {
            // Puts the elevation shield on the install/uninstall button, because that action needs
            // administrator rights.
            NeedsAdministrativeAccess(true);
            
            if (DateTime.Now > DriverManager.GetExpirationDate())
            {
                // An expired driver disables the drive panel and hides the install controls, and
                // the early return leaves the grid unloaded and unbound.
                m_isDriverExpired = true;
                this.drivesPanel.Enabled = false;
                this.lblInstallDriver.Visible = false;
                this.btnInstallUninstall.Visible = false;
                return;
            }
            else
            {
                try
                {
                    m_driverStatus = DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out m_driverVersion);
                    // Any status other than NotInstalled counts as installed, including states
                    // that ShowDriverStatus reports as problems.
                    m_isDriverInstalled = (m_driverStatus != DriverStatus.NotInstalled);
                    if (m_isDriverInstalled)
                    {
                        this.lblInstallDriver.Text = string.Format(Resources.strDriverVersion, m_driverVersion);
                        this.btnInstallUninstall.Text = Resources.strUninstallDriverButton;
                        ShowDriverStatus(m_driverStatus);
                    }
                    else
                    {
                        this.drivesPanel.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLog.LogError(ex);
                    
                    // For a FileLoadException the link label keeps its designer text; for any
                    // other error it shows the message, and LinkArea(0, 0) removes the clickable
                    // part.
                    if (!(ex is System.IO.FileLoadException))
                    {
                        this.lnkError.Text = ex.Message;
                        this.lnkError.LinkArea = new LinkArea(0, 0);
                    }

                    this.lblInstallDriver.Visible = false;
                    this.btnInstallUninstall.Visible = false;
                    this.lnkError.Visible = true;
                    this.drivesPanel.Enabled = false;
                }
            }

            // Clearing first keeps a repeated Init from adding duplicate rows. Rows still load
            // after a status failure; only the panel stays disabled.
            m_dataSource.Clear();
            foreach (MappedDriveSettings mappedDriveSettings in AppInfo.GetDriveSettings().MappedDriveCollection)
            {
                AddToGrid(mappedDriveSettings);
            }

            dataGridView.DataSource = m_dataSource;

            // Binding makes the grid add its own columns for the two table fields that no designer
            // column binds (Settings and CloudType); those come after the four designer columns,
            // at indexes 4 and 5, and are hidden.
            dataGridView.Columns[4].Visible = false;
            dataGridView.Columns[5].Visible = false;
        }

        /// <summary>
        /// Returns true when the driver install call succeeds, even if the icon step fails
        /// afterwards; every driver failure is logged and returns false.
        /// </summary>
        public bool InstallDiskDriver(IWin32Window owner)
        {
            bool needRebootOnInstall;

            try
            {
                DriverManager.InstallVirtualDiskDriver(AppInfo.GetProductId(), out needRebootOnInstall);
                // Refreshes the cached status and version so that the caller's label can show the
                // new version.
                m_driverStatus = DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out m_driverVersion);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                DiagnosticLog.LogWarn((object)"Failed to install virtual disk driver", ex);

                // These two error codes are logged and return false without a message box; any
                // other Win32Exception is shown to the user.
                if (ex.ErrorCode == -536870333 || ex.ErrorCode == -536870329)
                {
                    DiagnosticLog.LogWarn((object)"User doesn't trust to unsigned driver or add to store failed", ex);
                    return false;
                }

                MessageBox.Show(owner, ex.Message, Resources.strInstallVirtualDiskDriver, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogWarn((object)"Failed to install virtual disk driver", ex);

                MessageBox.Show(owner, ex.Message, Resources.strInstallVirtualDiskDriver, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                // The icon resource is written to a temporary file because InstallDriveIcon takes
                // a file path.
                string iconTempFile = Path.GetTempFileName();
                using (FileStream fs = File.OpenWrite(iconTempFile))
                {
                    Resources.TordaFenDrive.Save(fs);
                }
                
                bool iconNeedRebootOnInstall = false;
                // Any icon already registered under this key is removed before the new one is
                // installed; each call gets a fresh reboot flag, and only the second one is
                // logged.
                DriverManager.RemoveDriveIconFromRegistry("CBLMainDriveIcon", ref iconNeedRebootOnInstall);

                iconNeedRebootOnInstall = false;
                DriverManager.InstallDriveIcon(iconTempFile, "CBLMainDriveIcon", ref iconNeedRebootOnInstall);

                DiagnosticLog.LogInfo("The icon for virtual disk installed successfully. Need reboot: {0}", iconNeedRebootOnInstall);

                File.Delete(iconTempFile);
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogWarn((object)"Failed to install icon for virtual disk", ex);
            }
            
            // Only the driver's reboot flag leads to the restart prompt; the icon's flag is just
            // logged.
            if (needRebootOnInstall)
            {
                MessageBox.Show(owner, Resources.strYouHaveToRestartComputer, Resources.strInstallVirtualDiskDriver, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return true;
        }

        private void NeedsAdministrativeAccess(bool administrativeAccess)
        {
            btnInstallUninstall.FlatStyle = FlatStyle.System;
            ElevationHelper.AddShieldToButton(btnInstallUninstall, administrativeAccess);
        }

        private void ShowDriverStatus(DriverStatus driverStatus)
        {
            // The label and picture appear only for unusual states, so both NotInstalled and
            // CurrentVersionInstalled hide them.
            if (driverStatus != DriverStatus.NotInstalled && driverStatus != DriverStatus.CurrentVersionInstalled)
            {
                this.pictureDriverStatus.Visible = true;
                this.lblDriverStatus.Text = string.Format(Resources.strDriverStatus, UiText.GetDriverStatusText(driverStatus));
                this.lblDriverStatus.Visible = true;
            }
            else
            {
                this.pictureDriverStatus.Visible = false;
                this.lblDriverStatus.Visible = false;
            }
        }

        /// <summary>
        /// Always returns true, so it never blocks saving; it only records whether the user
        /// accepted a service restart.
        /// </summary>
        public override bool Apply()
        {
            if (IsChanged)
            {
                if (!m_isDriverExpired && m_isDriverInstalled)
                {
                    if (MessageBox.Show(FindForm(),
                        Resources.strYouNeedRestartService,
                        Resources.strInstallVirtualDiskDriver, 
                        MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Information, 
                        MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        m_isRestartService = true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Static so that it can also run outside this control; it removes the drive icon and then
        /// the driver, and rethrows any error after logging it.
        /// </summary>
        public static void UninstallDiskDriver()
        {
            try
            {
                Version version;
                DriverStatus driverStatus = DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out version);
                DiagnosticLog.LogInfo("Uninstall dirver. Driver status: {0}, Version: {1}", driverStatus, version);
                // When nothing is installed, the method neither removes anything nor shows
                // anything.
                if (driverStatus != DriverStatus.NotInstalled)
                {
                    bool needRebootOnUninstall;
                    bool iconNeedRebootOnInstall = false;
                    DriverManager.RemoveDriveIconFromRegistry("CBLMainDriveIcon", ref iconNeedRebootOnInstall);
                    DriverManager.UninstallVirtualDiskDriver(AppInfo.GetProductId(), out needRebootOnUninstall);
                    if (needRebootOnUninstall)
                    {
                        MessageBox.Show(Resources.strYouHaveToRestartComputerToUninstallDriver,
                            Resources.strUninstallDiskDriver,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        DiagnosticLog.LogInfo("Disk driver was succesfully uninstalled.", new object[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"Error on disk driver uninstall.", ex);
                throw;
            }
        }

        private void AddToGrid(MappedDriveSettings cloudDriveSettings)
        {
            try
            {
                // An account that cannot be found leaves CloudType.Unknown and a blank 16x16 image,
                // because the storage resource table is looked up only for a known type.
                CloudType cloudType = CloudType.Unknown;
                foreach (Settings settings in AppInfo.GetAccountSettings().SettingsCollection)
                {
                    if (settings.ID == cloudDriveSettings.AccountID)
                    {
                        cloudType = settings.CloudType;
                        break;
                    }
                }

                MappedDriveInfo mappedDriveInfo = RemoteDriveClient.Instance().GetDriveStatus(cloudDriveSettings.ID);
                bool isMounted = mappedDriveInfo.DriveStatus == DriveState.Mounted;
                // A blank 16x16 bitmap is the default icon, replaced only when the account's cloud
                // type is known.
                Bitmap image = new System.Drawing.Bitmap(16, 16);
                if (cloudType != CloudType.Unknown)
                {
                    // A mounted drive shows the storage's colored icon and an unmounted one a
                    // grayscale copy, so the icon mirrors the check box.
                    image = isMounted ? CloudStorageHelper.StoragesResources[cloudType].Image16 : ImageUtils.ToGrayscale(CloudStorageHelper.StoragesResources[cloudType].Image16);
                }

                // Values are passed in table-column order; for example, drive letter "Z" with an
                // empty path gives the row "Z:" and "<root>". The settings object is kept in the
                // row so that the handlers can recover it.
                m_dataSource.Rows.Add(image,
                                        cloudDriveSettings.DriveLetter + ":",
                                        string.IsNullOrEmpty(cloudDriveSettings.Path) ? "<root>" : cloudDriveSettings.Path,
                                        isMounted,
                                        cloudDriveSettings,
                                        cloudType
                                 );
            }
            catch (Exception ex)
            {
                // A failure here only logs, and the drive gets no row.
                DiagnosticLog.LogError((object)"MappedDrives.AddToGrid error.", ex);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            MappedDriveDialog dialog = new MappedDriveDialog();
            // A cancelled dialog leaves the grid as it was; on OK only a row is added here.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;

            AddToGrid(dialog.DriveSettings);
            dataGridView.Update();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            MappedDriveDialog dialog = new MappedDriveDialog();
            // Reads the first selected row; the SelectionChanged handler enables Edit only while a
            // row is selected.
            DataGridViewRow row = dataGridView.SelectedRows[0];
            dialog.DriveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;
            if (dialog.ShowDialog(this) != DialogResult.OK) return;

            MappedDriveSettings driveSettings = dialog.DriveSettings;
            Settings accountSettings = AppInfo.GetAccountSettings().GetById(driveSettings.AccountID);
            // If the edited drive's account no longer exists, the row keeps its old values.
            if (accountSettings == null) return;

            MappedDriveInfo mappedDriveInfo = RemoteDriveClient.Instance().GetDriveStatus(driveSettings.ID);
            bool isMounted = mappedDriveInfo.DriveStatus == DriveState.Mounted;

            row.Cells["clmCloudType"].Value = isMounted ?
                CloudStorageHelper.StoragesResources[accountSettings.CloudType].Image16 :
                ImageUtils.ToGrayscale(CloudStorageHelper.StoragesResources[accountSettings.CloudType].Image16);
            row.Cells["clmDriveLetter"].Value = driveSettings.DriveLetter + ":";
            row.Cells["clmPath"].Value = string.IsNullOrEmpty(driveSettings.Path) ? "<root>" : driveSettings.Path;
            row.Cells["clmIsMapped"].Value = isMounted;
            row.Cells["CloudType"].Value = accountSettings.CloudType;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dataGridView.SelectedRows[0];
            bool isMapped = (bool)row.Cells["clmIsMapped"].Value;
            MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;

            // A confirmation is asked only for a mounted drive, with No as the default button; an
            // unmounted drive is removed without a prompt.
            if (isMapped && MessageBox.Show(this, Resources.strUnmountAndRemoveDrive, Resources.strRemoveMappedDrive,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            // The unmount request is sent whether or not the drive is mapped; the settings are
            // then removed and saved before the row is dropped from the grid.
            RemoteDriveClient.Instance().UnmountDriveAsync(driveSettings.ID);
            AppInfo.GetDriveSettings().MappedDriveCollection.Remove(driveSettings);

            AppInfo.SaveDriveSettings();

            dataGridView.Rows.Remove(row);
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Mount, Unmount and Explore keep their previous state when the selection becomes
            // empty; only Edit and Remove follow the selection count.
            btnEdit.Enabled = btnRemove.Enabled = dataGridView.SelectedRows.Count > 0;

            if (dataGridView.SelectedRows.Count <= 0) return;
            DataGridViewRow row = dataGridView.SelectedRows[0];
            MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;
            MappedDriveInfo mappedDriveInfo = RemoteDriveClient.Instance().GetDriveStatus(driveSettings.ID);
            // The live status is queried instead of the row's check box, so any state other than
            // Mounted or Unmounted disables all three buttons.
            btnMount.Enabled = mappedDriveInfo.DriveStatus == DriveState.Unmounted;
            btnUnmount.Enabled = mappedDriveInfo.DriveStatus == DriveState.Mounted;
            btnExplore.Enabled = mappedDriveInfo.DriveStatus == DriveState.Mounted;
        }

        private void btnInstallUninstall_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_isDriverInstalled)
                {
                    if (MessageBox.Show(this, Resources.strUninstallDriverWarning,
                            Resources.strUninstallDiskDriver,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        return;
                    }

                    // On Vista or later the uninstall runs in an elevated process, and a false
                    // result stops here with the UI left as it was; on older systems it runs in
                    // this process.
                    if (ElevationHelper.IsVistaOrLater())
                    {
                        if (!ElevatedRunner.LaunchElevatedThird(this))
                        {
                            return;
                        }
                    }
                    else
                    {
                        UninstallDiskDriver();
                    }

                    m_isDriverInstalled = false;

                    this.drivesPanel.Enabled = false;
                    this.lblInstallDriver.Text = Resources.strYouHaveToInstallDriver;
                    this.btnInstallUninstall.Text = Resources.strInstallDriverButton;
                }
                else
                {
                    if (ElevationHelper.IsVistaOrLater())
                    {
                        // The elevated runner's result becomes the installed flag directly, so a
                        // cancelled elevation leaves the control in its not-installed state.
                        m_isDriverInstalled = ElevatedRunner.LaunchElevatedSecond(this);
                    }
                    else
                    {
                        m_isDriverInstalled = InstallDiskDriver(FindForm());
                    }

                    if (m_isDriverInstalled)
                    {
                        this.drivesPanel.Enabled = true;
                        this.lblInstallDriver.Text = string.Format(Resources.strDriverVersion, m_driverVersion);
                        this.btnInstallUninstall.Text = Resources.strUninstallDriverButton;
                    }
                }

                // Status is re-read after either branch so that the status label shows the
                // driver's actual state.
                m_driverStatus = DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out m_driverVersion);
                ShowDriverStatus(m_driverStatus);
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"Error on driver install/uninstall", ex);
                // Any exception from either path is logged and shown in a message box, and the
                // labels keep whatever state they reached.
                MessageBox.Show(this, ex.Message, AppInfo.GetApplicationName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnMount_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dataGridView.SelectedRows[0];
            MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;

            // All three buttons stay disabled until OnDriveStatusChanged reports Mounted or
            // Unmounted for this drive and re-enables the matching ones.
            btnMount.Enabled = false;
            btnUnmount.Enabled = false;
            btnExplore.Enabled = false;

            RemoteDriveClient.Instance().MountDriveAsync(driveSettings.ID);
        }

        private void btnUnmount_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dataGridView.SelectedRows[0];
            MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;

            btnMount.Enabled = false;
            btnUnmount.Enabled = false;
            btnExplore.Enabled = false;

            RemoteDriveClient.Instance().UnmountDriveAsync(driveSettings.ID);
        }

        private void btnExplore_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dataGridView.SelectedRows[0];
            MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;

            // Builds a root path from the drive letter, e.g. "Z" becomes "Z:\", and opens it
            // through the shell.
            string drive = string.Format(@"{0}:\", driveSettings.DriveLetter);
            try
            {
                Process.Start(drive);
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)string.Format("Explorer drive. Path='{0}'", drive), ex);
                ErrorForm.ShowErrorDialog(null, "Error exploring drive.", ex);
            }
        }

        void Instance_DriveStatusChanged(string driveSettingsID, DriveState driveStatus)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the grid update has finished on the UI
                // thread.
                this.Invoke(new MethodInvoker(delegate
                {
                    OnDriveStatusChanged(driveSettingsID, driveStatus);
                }));
            }
            else
            {
                OnDriveStatusChanged(driveSettingsID, driveStatus);
            }
        }

        private void OnDriveStatusChanged(string driveSettingsID, DriveState driveStatus)
        {
            // Only Mounted and Unmounted change a row's check box and icon; other states just fall
            // through to the button update below.
            if (driveStatus == DriveState.Unmounted || driveStatus == DriveState.Mounted)
            {
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // Rows are matched on the settings ID, and the loop stops at the first match.
                    if (((MappedDriveSettings)row.Cells["Settings"].Value).ID == driveSettingsID)
                    {
                        CloudType cloudType = (CloudType) row.Cells["CloudType"].Value;

                        if (driveStatus == DriveState.Unmounted)
                        {
                            row.Cells["clmIsMapped"].Value = false;
                            // Rows with an Unknown cloud type keep their blank image; only the
                            // check box changes.
                            if (cloudType != CloudType.Unknown)
                                row.Cells["clmCloudType"].Value = ImageUtils.ToGrayscale(CloudStorageHelper.StoragesResources[cloudType].Image16);
                        }
                        if (driveStatus == DriveState.Mounted)
                        {
                            row.Cells["clmIsMapped"].Value = true;
                            if (cloudType != CloudType.Unknown)
                                row.Cells["clmCloudType"].Value = CloudStorageHelper.StoragesResources[cloudType].Image16;
                        }
                        break;
                    }
                }
            }

            if (dataGridView.SelectedRows.Count > 0)
            {
                DataGridViewRow row = dataGridView.SelectedRows[0];
                MappedDriveSettings driveSettings = (MappedDriveSettings)row.Cells["Settings"].Value;
                // Buttons change only when the event concerns the selected drive; for any state
                // other than Mounted or Unmounted, all three become disabled.
                if (driveSettings.ID != driveSettingsID) return;

                btnMount.Enabled = (driveStatus == DriveState.Unmounted);
                btnUnmount.Enabled = (driveStatus == DriveState.Mounted);
                btnExplore.Enabled = (driveStatus == DriveState.Mounted);
            }
        }
    }
}
