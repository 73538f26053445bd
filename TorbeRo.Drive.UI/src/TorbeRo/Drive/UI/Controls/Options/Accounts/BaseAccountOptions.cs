/*
 * Settings page for one cloud account type. Setting AccountCloudType loads that type's icon and
 * description and replaces the settings with a fresh object. Subclasses fill their controls in
 * Init, copy the control values back in ApplySettings and supply defaults in CreateNewSettings.
 * The test button clones the current settings and lists the root folder on a BackgroundWorker
 * while a modal progress form is shown, and certificate validation failures raised meanwhile open
 * a dialog over that form. Import replaces the settings with a clone of those chosen in the import
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.Utils;
using System.Drawing;

namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    using CertificateErrorEventArgs = CertificateValidationEventArgs;
    using CloudInstance = StorageProviderBase;
    using DefaultSyncLock = CancelToken;
    using ISyncLock = CancelToken;

    [System.Reflection.Obfuscation]
    public partial class BaseAccountOptions : BaseOptions
    {
        private Settings m_accountSettings;
        protected CloudType m_cloudType = CloudType.S3;
        protected StorageResources m_storageResources;
        /// <summary>
        /// The same token is handed to every connection test and passed on to the GetItems call.
        /// </summary>
        private readonly ISyncLock m_sync = new DefaultSyncLock();
        protected string m_nameOfExplorerFreeForImport;
        protected string m_nameofExplorerProForImport;
        private BackgroundWorker m_worker;
        private ErrorForm m_progressForm;


        [Localizable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public CloudType AccountCloudType
        {
            get { return m_cloudType; }
            set
            {
                m_cloudType = value;
                m_storageResources = CloudStorageHelper.StoragesResources[m_cloudType];
                pictureBox.Image = m_storageResources.Image32;
                lblDescription.Text = string.Format(Resources.strSpecifyAccountSettings, m_storageResources.DisplayName);
                // Any settings shown before are discarded. The AccountSettings setter runs Init
                // with the new object, so the controls are refilled for the new type.
                AccountSettings = CreateNewSettings();
            }
        }

        [Localizable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Settings AccountSettings
        {
            get { return m_accountSettings; }
            set
            {
                // Null is replaced with fresh settings, so Init and Apply never get null. The
                // getter can only return null before the first assignment.
                m_accountSettings = value ?? CreateNewSettings();
                Init(m_accountSettings);
            }
        }

        public BaseAccountOptions()
        {
            InitializeComponent();

            m_nameOfExplorerFreeForImport = "TordaFen Explorer for Amazon S3";
            m_nameofExplorerProForImport = "TordaFen S3 Explorer PRO";
        }


        public override bool Apply()
        {
            // With no settings yet, GetSettings builds new ones from the controls, and assigning
            // them runs Init. Otherwise the control values are copied into the existing object in
            // place. Apply always reports success.
            if (AccountSettings == null)
                AccountSettings = GetSettings();
            else
                ApplySettings(AccountSettings);
            return true;
        }

        protected override void OnChanged()
        {
            base.OnChanged();

            // Testing is possible only while the base class reports the entered values as valid.
            lnkTestCertificate.Enabled = IsValid;
            btnTest.Enabled = IsValid;
        }

        private Settings GetSettings()
        {
            // Works on a clone, so a connection test or a failed edit never changes
            // AccountSettings; the controls reach it only through Apply.
            Settings settings = AccountSettings == null ? CreateNewSettings() : (Settings)AccountSettings.Clone();
            ApplySettings(settings);
            return settings;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            m_progressForm = new ErrorForm();
            m_progressForm.SetIcon(Resources.TordaFenDrive_png);
            m_progressForm.SetMessage(Resources.strAttemptingToConnect);
            m_progressForm.SetProgressVisible(true);
            m_progressForm.DetailsButtonVisible = false;
            m_progressForm.SetAbortButtonVisible(false);
            m_progressForm.SetActionButtonText(Resources.strCancel);
            m_progressForm.CenterAbortButton();

            // The handler is attached to the shared validator only for the length of this test and
            // removed once the progress form closes.
            CertificateValidator.GetInstance().AddValidationFailedHandler(Instance_CertificateError);

            m_worker = new BackgroundWorker();

            m_worker.DoWork += m_worker_checkConnection;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerCompleted += m_worker_RunWorkerCompleted;
            // The settings snapshot is taken here on the UI thread, so the worker never reads
            // controls.
            m_worker.RunWorkerAsync(new object[] { GetSettings(), m_sync });

            // ShowDialog blocks until the progress form is closed. CancelAsync then marks a
            // still-running check as cancelled, so its late result is dropped in
            // RunWorkerCompleted.
            m_progressForm.ShowDialog(this);
            m_worker.CancelAsync();

            CertificateValidator.GetInstance().RemoveValidationFailedHandler(Instance_CertificateError);
        }

        void Instance_CertificateError(object sender, CertificateErrorEventArgs e)
        {
            // Certificate failures can arrive on the worker thread. Invoke is synchronous, so that
            // thread waits until the user closes the certificate dialog.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                                        {
                                            SSLCertificateActionDialog.ShowCertificateDialog(m_progressForm.Text, m_progressForm, e);
                                        });
                return;
            }
            SSLCertificateActionDialog.ShowCertificateDialog(m_progressForm.Text, m_progressForm, e);
        }


        /// <summary>
        /// Runs on the worker thread. Any failure, including a missing Settings object in the
        /// argument, is stored as e.Result, so a successful test leaves Result null and
        /// ApplyContent receives either null or the exception.
        /// </summary>
        protected virtual void m_worker_checkConnection(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            try
            {
                object[] data = (object[])e.Argument;
                TorbeRo.Client.Options.Settings settings = data[0] as TorbeRo.Client.Options.Settings;
                ISyncLock sync = data[1] as ISyncLock;

                if (settings == null)
                    throw new Exception("Settings not defined.");

                CloudInstance client = StorageProviderFactory.CreateProvider(settings);
                // Listing the root folder's items is the connection check; the items themselves
                // are not used.
                client.GetRootFolder().GetItems(sync);
            }
            catch(Exception ex)
            {
                e.Result = ex;
            }
            // Cancellation is checked only after the listing returns, so a cancelled test still
            // runs to the end but its result is ignored.
            if(bw.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run means the progress form was already closed, so there is nothing to
            // show.
            if (e.Cancelled)
                return;

            m_progressForm.ApplyContent(e.Result);
        }


        private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ImportSettings frm = new ImportSettings();
            frm.NameOfExplorerFree = m_nameOfExplorerFreeForImport;
            frm.NameOfExplorerPro = m_nameofExplorerProForImport;
            frm.CloudType = m_cloudType;
            // A clone is stored so later edits do not change the dialog's object. The assignment
            // runs Init, which shows the imported values.
            if (frm.ShowDialog(this) == DialogResult.OK)
                AccountSettings = (Settings)frm.ImportedSettings.Clone();
        }
        
        protected virtual void textBox_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void lnkProxySettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ProxySettings prxSettings = new ProxySettings();
            prxSettings.ShowDialog(this);
        }

        private void lnkTestCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs the same connection test as the Test button.
            btnTest_Click(sender, e);            
        }

        private void chkUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            // Only the link's visibility follows the checkbox; whether it is enabled still follows
            // IsValid in OnChanged.
            lnkTestCertificate.Visible = chkUseSSL.Checked;
        }

        /// <summary>
        /// Empty default; subclasses copy settings into their controls here.
        /// </summary>
        protected virtual void Init(Settings settings)
        {
        }

        /// <summary>
        /// Empty default; subclasses copy control values into the given settings here.
        /// </summary>
        protected virtual void ApplySettings(Settings settings)
        {
        }

        /// <summary>
        /// Defaults to S3 settings; subclasses for other cloud types return their own kind.
        /// </summary>
        protected virtual Settings CreateNewSettings()
        {
            return new S3Settings();
        }
    }
}
