/*
 * Binds one mapped-drive record (account, remote path, drive letter, volume label, startup flag)
 * to the page's controls. DriveSettings must be set before Init, which fills the account list,
 * copies the record into the controls and then builds the drive-letter list. Apply writes the
 * controls back into the same object, creating it if none was given. The volume-label handlers
 * work together to keep the characters in m_invalidCharacters out of the label, and the browse
 * button temporarily subscribes to certificate-validation failures so they can be answered while
 * the folder dialog is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Drive.Options;
using TorbeRo.Client.Options;
using TorbeRo.Drive;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Controls.Options
{
    using CertificateErrorEventArgs = CertificateValidationEventArgs;
    using CloudInstance = StorageProviderBase;

    [System.Reflection.Obfuscation]
    public partial class MappedDriveOptions : BaseOptions
    {
        /// <summary>
        /// Characters the volume-label box refuses; they are checked on typing, on paste shortcuts
        /// and on every text change.
        /// </summary>
        private static readonly char[] m_invalidCharacters = 
        {
            '/', '\\', '*', '?', '\"', '>', '<', '|'
        };

        /// <summary>
        /// Set in KeyDown when a paste shortcut would bring in a forbidden character, read by
        /// KeyPress, and cleared on every KeyDown.
        /// </summary>
        private bool m_invalidSymbol;
        /// <summary>
        /// Last accepted label text, restored by txtVolumeLabel_TextChanged when a forbidden
        /// character slips in.
        /// </summary>
        private string m_prevVolumeLabel = string.Empty;
        /// <summary>
        /// Letter kept available in the drive list even though a drive with it already exists, so
        /// the record's own letter stays selectable.
        /// </summary>
        private string m_driveLetter = string.Empty;
        private MappedDriveSettings m_driveSettings;
        private BrowseFolder m_browseFolder;

        /// <summary>
        /// Drive settings
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MappedDriveSettings DriveSettings
        {
            get { return m_driveSettings; }
            set
            {
                // The value must not be null, because its DriveLetter is read at once for
                // FillDrivesCombobox.
                m_driveSettings = value;
                m_driveLetter = m_driveSettings.DriveLetter;
            }
        }

        /// <summary>
        /// Gets a value indicating whether options are valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Whitespace-only input trims to empty and counts as no path.
                if (string.IsNullOrEmpty(txtPath.Text.Trim()))
                {
                    return false;
                }
                else if (txtPath.Text.Trim() == "/")
                {
                    return false;
                }
                else
                {
                    // With a usable path, validity depends only on whether an account is chosen.
                    return cmbAccounts.AccountIsSelected;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MappedDriveOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Common initialization
        /// </summary>
        public override void Init()
        {
            // Clears txtPath through the selection handler, so the stored path has to be assigned
            // after this call.
            FillAccounts();

            if (m_driveSettings != null)
            {
                foreach (Settings account in AppInfo.GetInstance().SettingsCollection)
                {
                    if (account.ID == m_driveSettings.AccountID)
                    {
                        // The account is selected before txtPath is filled, so if this raises
                        // SelectedIndexChanged, its clearing of the path happens first.
                        cmbAccounts.SelectedConnection = account;
                        break;
                    }
                }
                chkMountAccount.Checked = m_driveSettings.MountAtStartup;
                txtVolumeLabel.Text = m_driveSettings.VolumeLabel;
                txtPath.Text = m_driveSettings.Path;
            }

            // Runs last, so m_driveLetter (set earlier by the DriveSettings setter) is already
            // known when the list is built.
            FillDrivesCombobox();
        }

        /// <summary>
        /// Apply
        /// </summary>
        /// <returns></returns>
        public override bool Apply()
        {
            string accountId = cmbAccounts.SelectedConnection.ID;
            string path = txtPath.Text.Trim();
            bool useNewSerial = false;
            if (m_driveSettings == null)
            {
                m_driveSettings = new MappedDriveSettings();
            }
            else
            {
                // A new serial is issued only when an existing record moves to another account or
                // path. A record created here keeps whatever serial MappedDriveSettings starts
                // with.
                if (accountId != m_driveSettings.AccountID || path != m_driveSettings.Path)
                {
                    useNewSerial = true;
                }
            }

            m_driveSettings.AccountID = accountId;
            m_driveSettings.DriveLetter = cmbDriveLetter.Text;
            m_driveSettings.MountAtStartup = chkMountAccount.Checked;
            m_driveSettings.VolumeLabel = txtVolumeLabel.Text.Trim();
            m_driveSettings.Path = path;

            if (useNewSerial)
            {
                // The "N" format is 32 hex digits with no dashes; the first 8, upper-cased, become
                // the serial.
                m_driveSettings.SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            }

            return true;
        }

        /// <summary>
        /// Fill accounts list
        /// </summary>
        private void FillAccounts()
        {
            cmbAccounts.AccountType = CloudType.Unknown;
            cmbAccounts.Init();

            // Runs the handler once so drivePanel's enabled state and the path match the initial
            // selection.
            cmbAccounts_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Filling drivers letters combobox
        /// </summary>
        private void FillDrivesCombobox()
        {
            var list = new List<char>();
            // Candidates are C through Z, 24 letters; A and B are never offered.
            for (int i = 'C'; i < ('Z' + 1); i++)
            {
                list.Add((char) i);
            }

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

            foreach (System.IO.DriveInfo drive in drives)
            {
                // Every letter already in use is removed except the one matching m_driveLetter.
                // With drives C:\ and D:\ and m_driveLetter "D", the list is D..Z; with an empty
                // m_driveLetter it is E..Z.
                if (string.IsNullOrEmpty(m_driveLetter) || !drive.Name.StartsWith(m_driveLetter, StringComparison.InvariantCultureIgnoreCase))
                {
                    list.Remove(drive.Name[0]);
                }
            }
            cmbDriveLetter.DataSource = list;

            if (!string.IsNullOrEmpty(m_driveLetter))
            {
                // Selects the record's letter; without a stored letter the combo keeps its default
                // first entry.
                cmbDriveLetter.Text = m_driveLetter;
            }
        }

        private void ShowToolTip()
        {
            if (ParentForm == null)
            {
                return;
            }
            Point screenPoint;
            Point volumeNamePoint = txtVolumeLabel.Location;
            // Starts at the box's top and goes down two box heights, which puts the tip one height
            // below the box's bottom edge, in optionsPanel coordinates.
            screenPoint = new Point(volumeNamePoint.X, txtVolumeLabel.Location.Y + 2 * txtVolumeLabel.Height);
            // Converts from optionsPanel client coordinates to screen coordinates, then to
            // ParentForm's, because the tooltip is shown on the form.
            screenPoint = ParentForm.PointToClient(optionsPanel.PointToScreen(screenPoint));

            // Shown for 5000 ms.
            toolTip.Show(Resources.strVolumeLabelInvalidCharacters, ParentForm, screenPoint, 5000);
        }

        #region Events

        private void cmbAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The drive options can be edited only while an account is selected.
            drivePanel.Enabled = cmbAccounts.SelectedConnection != null;
            // A path chosen for one account is not kept for another.
            txtPath.Text = string.Empty;
            OnChanged();
        }

        private void chkMountAccount_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The folder browser works against a provider built for the account currently
            // selected.
            CloudInstance cloudInstance = StorageProviderFactory.CreateProvider(cmbAccounts.SelectedConnection);

            // Certificate failures raised while the dialog is open are routed to
            // Instance_CertificateError, and the handler is removed again once the dialog closes.
            CertificateValidator.GetInstance().AddValidationFailedHandler(Instance_CertificateError);
            // Kept in a field so Instance_CertificateError can use it as owner and take its
            // caption.
            m_browseFolder = new BrowseFolder();

            // Browsing starts from the current path text.
            m_browseFolder.SetCloudInstance(cloudInstance, txtPath.Text.Trim());
            if (m_browseFolder.ShowDialog(this) == DialogResult.OK)
            {
                txtPath.Text = m_browseFolder.SelectedPath;
            }

            CertificateValidator.GetInstance().RemoveValidationFailedHandler(Instance_CertificateError);
        }

        private void txtVolumeLabel_TextChanged(object sender, EventArgs e)
        {
            foreach (var ch in m_invalidCharacters)
            {
                // Catches forbidden characters that reach the text by routes the key handlers do
                // not see. Resetting Text raises this handler again with the old text, which
                // passes the check.
                if (txtVolumeLabel.Text.Contains(ch.ToString()))
                {
                    ShowToolTip();
                    txtVolumeLabel.Text = m_prevVolumeLabel;
                    return;
                }
            }
            // Only text without forbidden characters is remembered as the fallback.
            m_prevVolumeLabel = txtVolumeLabel.Text;
        }

        private void txtVolumeLabel_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (ParentForm == null)
            {
                return;
            }

            // The preceding KeyDown found a forbidden character on the clipboard, so this
            // character is suppressed as well.
            if (m_invalidSymbol)
            {
                e.Handled = true;

                ShowToolTip();
                return;
            }

            foreach (var ch in m_invalidCharacters)
            {
                // A single typed forbidden character is dropped and the tip is shown. Any other
                // key passes through.
                if (e.KeyChar == ch)
                {
                    e.Handled = true;
                    ShowToolTip();
                    break;
                }
            }
        }

        private void txtVolumeLabel_KeyDown(object sender, KeyEventArgs e)
        {
            m_invalidSymbol = false;
            if (ParentForm == null)
            {
                return;
            }

            // Both paste shortcuts are covered: Ctrl+V and Shift+Insert.
            if ((e.KeyCode == Keys.V && e.Control) || (e.KeyCode == Keys.Insert && e.Shift))
            {
                foreach (var ch in m_invalidCharacters)
                {
                    // The whole clipboard text is scanned, and any one forbidden character rejects
                    // the paste.
                    if (Clipboard.GetText().Contains(ch.ToString()))
                    {
                        m_invalidSymbol = true;
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void Instance_CertificateError(object sender, CertificateErrorEventArgs e)
        {
            // Validation failures may be raised off the UI thread. Invoke blocks until the dialog
            // returns, so whatever it records in e is in place when this handler returns.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                {
                    SSLCertificateActionDialog.ShowCertificateDialog(m_browseFolder.Text, m_browseFolder, e);
                });
                return;
            }

            SSLCertificateActionDialog.ShowCertificateDialog(m_browseFolder.Text, m_browseFolder, e);
        }
        #endregion
    }
}
