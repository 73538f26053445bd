/*
 * Adapts the shared diagnostic dialog for the drive application. It prefills the name and email
 * from LicenseSettings and saves any edits back to them, sends the report through an
 * IssueReporter, and resets request counters after the base class collects the info. Sending is
 * asynchronous: CallReportIssueService locks the form and calls SendReport, and the reporter's
 * completion event restores the Send button and passes any error to the base submitCompleted,
 * which unlocks and closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Shared.Controls;
using TorbeRo.Drive.Options;

namespace TorbeRo.Drive.UI.Dialogs
{
    using RequestCounter = RequestStatistics;
    using RequestStats = Counter;

    [System.Reflection.Obfuscation]
    public class Diagnostic : TorbeRo.Shared.Dialogs.Diagnostic
    {
        /// <summary>
        /// Its completion handler is attached in the constructor, before any send can start, so
        /// SendReport results come back to m_feedbackHelper_Completed.
        /// </summary>
        private IssueReporter m_feedbackHelper = new IssueReporter();
 
        public Diagnostic()
        {
            InitializeComponent();

            // The base constructor has already run by this point, including the overridden
            // FillUserNameEmail, so these lines only adjust the finished form.
            ShowLinkToLog = false;
            Icon = AppPaths.TrayIcon();
            // The base submitCompleted shows this text when a report finishes with no error.
            strThankYouForFeedback = Drive.UI.Properties.Resources.strThankYouForFeedback;
            m_feedbackHelper.AddCompleted(new System.EventHandler<IssueReporter.ReportCompletedEventArgs>(m_feedbackHelper_Completed));
            btnClose.Click += btnClose_Click;
        }

        static public void ShowDiagnostic(IWin32Window owner)
        {
            Diagnostic diagnostic = new Diagnostic();
            diagnostic.ShowDialog(owner);
        }

        protected override void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The counters are reset only after the base has built the info text, so the collected
            // text holds their values from before the reset.
            base.worker_DoWork(sender, e);

            if (showRequestCounters)
            {
                RequestCounter.GetInstance().Reset();
                RequestStats.ResetAll();
            }
        }

        protected override void FillUserNameEmail()
        {
            textUserName.Text = LicenseSettings.Instance.UserName;
            textUserEmail.Text = LicenseSettings.Instance.UserEmail;
        }

        protected override void CallReportIssueService()
        {
            try
            {
                bool needToSave = false;
                // The name is written back whenever it differs from the stored one, but the email
                // only while the license is not activated, so an activated license keeps its
                // stored email even if the box was edited. Save runs once, and only when something
                // changed.
                if (string.Compare(LicenseSettings.Instance.UserName, textUserName.Text) != 0)
                {
                    LicenseSettings.Instance.UserName = textUserName.Text;
                    needToSave = true;
                }
                if (!LicenseInfo.IsActivated() && string.Compare(LicenseSettings.Instance.UserEmail, textUserEmail.Text) != 0)
                {
                    LicenseSettings.Instance.UserEmail = textUserEmail.Text;
                    needToSave = true;
                }
                if (needToSave)
                    LicenseSettings.Instance.Save();
            }
            catch
            {
                DiagnosticLog.LogError("Error on saving license data");
                // A failed save rethrows before any control is locked or any report is started.
                throw;
            }

            // The form stays locked until m_feedbackHelper_Completed calls submitCompleted; during
            // that time the base class swallows keys and refuses to close.
            LockControls(true);
            btnSend.Image = Resources.process4;
            btnSend.Text = Resources.strSending;

            try
            {
                m_feedbackHelper.SetIncludeLog(true);
                m_feedbackHelper.SetEmail(textUserEmail.Text.Trim());
                m_feedbackHelper.SetFullName(textUserName.Text.Trim());
                m_feedbackHelper.SetComment(textBox.Text.Trim());
                m_feedbackHelper.SetIncludeDump(false);
                m_feedbackHelper.SendReport();
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"Error on sending error log", ex);
                throw;
            }
        }

        void m_feedbackHelper_Completed(object sender, IssueReporter.ReportCompletedEventArgs e)
        {
            btnSend.Image = null;
            btnSend.Text = Resources.strSendToSupport;

            // A null error counts as success, so the base class shows the thank-you text, unlocks
            // the form and closes it.
            submitCompleted(e.GetError());
        }

        protected override void lnkLoggingOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OptionsDialog dlg = new OptionsDialog();
            dlg.ShowLinkToLog = false;
            dlg.SelectPage(OptionsDialog.OptionsPage.Logging);
            dlg.ShowDialog(this);
        }

        void btnClose_Click(object sender, System.EventArgs e)
        {
            // The pending report is canceled before Close; while the form is locked, the base
            // FormClosing handler still keeps it open.
            m_feedbackHelper.CancelReport();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Diagnostic));
            this.SuspendLayout();
            // 
            // Diagnostic
            // 
            this.Name = "Diagnostic";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
    }
}
