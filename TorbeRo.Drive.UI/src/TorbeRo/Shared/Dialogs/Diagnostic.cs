/*
 * Shows diagnostic info gathered on a background worker and lets the user write a message, with
 * name and email, to send to support. Load starts a BackgroundWorker whose DoWork builds the info
 * text; when it completes, the text fills rtxtInfo and IsValid decides whether Send is enabled.
 * Subclasses fill in the name and email, do the actual send in CallReportIssueService, and call
 * submitCompleted when it ends. Between LockControls(true) and submitCompleted the form swallows
 * keys, refuses to close and shows blockControl over its content.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Shared.Dialogs
{
    using AppPaths2 = AppLogger;

    [System.Reflection.Obfuscation]
    public class Diagnostic : Form
    {
        /// <summary>
        /// The worker is created in Load rather than in the constructor, and FormClosing asks it to
        /// cancel if it is still busy.
        /// </summary>
        private BackgroundWorker m_worker;
        /// <summary>
        /// While this is true, the key handlers swallow input and FormClosing cancels the close.
        /// </summary>
        private bool m_isLocked;
        /// <summary>
        /// LockControls sets this together with m_isLocked; btnSend_Click checks it so a second
        /// send cannot start while one is running.
        /// </summary>
        private bool m_processed;
        /// <summary>
        /// When a submit completes, this file is deleted if the name is set and the file exists.
        /// </summary>
        protected string zipname;
        protected string strThankYouForFeedback;
        /// <summary>
        /// Passed to GetDiagnosticInfo; the drive subclass also reads it to decide whether to reset
        /// request counters.
        /// </summary>
        protected bool showRequestCounters;

        public bool ShowLinkToLog
        {
            set
            {
                lnkLoggingOptions.Visible = value;
            }
        }

        public Diagnostic()
        {
            InitializeComponent();

            // In designer mode the constructor stops here, so the layout changes and the
            // FillUserNameEmail callback do not run.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            // Bringing blockControl to the front lets it cover the other controls once
            // LockControls makes it visible.
            blockControl.BringToFront();
            splitContainer.Panel1MinSize = 230;
            splitContainer.Panel2MinSize = 190;
            FillUserNameEmail();
            MyInitializeComponent();
            // Stretches the info box down to 3 pixels above the logging link; for example, with
            // the link Top at 300 and the box Top at 40, the height is 257.
            rtxtInfo.Height = lnkLoggingOptions.Top - rtxtInfo.Top - 3;
            // Runs validation once at startup, so Send begins disabled unless the prefilled fields
            // already pass.
            textBox_TextChanged(null, null);
        }

        protected virtual void MyInitializeComponent()
        {
        }

        protected virtual void FillUserNameEmail()
        {
        }

        /// <summary>
        /// One call switches the overlay, the lock flags and every tab stop together, between
        /// SuspendLayout and ResumeLayout, so the locked and unlocked states never mix.
        /// </summary>
        protected void LockControls(bool isLock)
        {
            SuspendLayout();
            blockControl.Visible = isLock;
            m_isLocked = isLock;
            rtxtInfo.TabStop = !isLock;
            lnkLoggingOptions.TabStop = !isLock;
            textUserName.TabStop = !isLock;
            textUserEmail.TabStop = !isLock;
            textBox.TabStop = !isLock;
            lnkShowLog.TabStop = !isLock;
            lnkOpenInFolder.TabStop = !isLock;
            btnSend.TabStop = !isLock;
            btnClose.TabStop = !isLock;
            m_processed = isLock;
            ResumeLayout();
        }

        protected virtual void CallReportIssueService()
        {
        }

        protected void submitCompleted(Exception e)
        {
            LockControls(false);

            // A canceled send closes without a message; a null error shows the thank-you text, and
            // any other error shows its Message.
            if (!(e is OperationCanceledException))
            {
                string message;
                if (e == null)
                    message = strThankYouForFeedback;
                else
                    message = e.Message;
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // A failed delete is ignored so the form still closes.
            try
            {
                if (!string.IsNullOrEmpty(zipname) && File.Exists(zipname))
                    File.Delete(zipname);
            }
            catch (Exception)
            {
            }

            // This must come after LockControls(false); otherwise FormClosing would see m_isLocked
            // and cancel the close.
            Close();
        }

        private void IsValid()
        {
            btnSend.Enabled = false;

            if (textUserName.Visible && string.Equals(textUserName.Text.Trim(), string.Empty))
                return;

            if (string.IsNullOrEmpty(textBox.Text.Trim()))
                return;

            if (textUserEmail.Text.Trim().Length < 3 || !textUserEmail.Text.Contains("@") || !textUserEmail.Text.Contains("."))
                return;

            btnSend.Enabled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is set, so the form sees keys first; marking them handled while locked
            // keeps them from reaching the child controls.
            if (m_isLocked)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (m_isLocked)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (m_isLocked)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                return;
            }
            base.OnKeyUp(e);
        }

        private void Diagnostic_Load(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            m_worker = new BackgroundWorker();
            m_worker.WorkerSupportsCancellation = true;
            m_worker.DoWork += worker_DoWork;
            m_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            m_worker.RunWorkerAsync();
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading e.Result on a canceled run throws InvalidOperationException, so the handler
            // must return before touching it.
            if (e.Cancelled)
                return;

            // DoWork stores either an Exception or the info string; Send is checked again only
            // when the string arrives.
            if (e.Result is Exception)
                MessageBox.Show(((Exception)e.Result).Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);

            if (e.Result is string)
            {
                rtxtInfo.Text = (string)e.Result;
                IsValid();
            }
        }

        protected virtual void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = (BackgroundWorker)sender;
                // This runs on the worker thread and touches no controls. A failure is returned as
                // the Result rather than as e.Error, and cancellation is checked only after the
                // info is built, so the collection itself is not interrupted.
                string info = AppPaths2.GetDiagnosticInfo(showRequestCounters);
                e.Result = info;
                if (worker.CancellationPending)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        private void Diagnostic_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            // A locked form refuses to close; otherwise, a worker that is still running is asked
            // to cancel.
            e.Cancel = m_isLocked;
            if (m_isLocked)
                return;

            if (m_worker != null && m_worker.IsBusy)
                m_worker.CancelAsync();
        }

        private void lnkShowLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            AppPaths2.FlushMemoryEvents();
            FileInfo logFile = new FileInfo(AppPaths2.LogFilePath);
            if (logFile.Exists)
            {
                // Starting the file path lets the shell open the log with its associated program;
                // if the file does not exist, nothing happens.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(logFile.FullName);
                try
                {
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Cursor = Cursors.Default;
                }
            }
            Cursor = Cursors.Default;
        }

        private void lnkOpenInFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            AppPaths2.FlushMemoryEvents();
            FileInfo logFile = new FileInfo(AppPaths2.LogFilePath);
            if (logFile.Exists && logFile.Directory != null)
            {
                // Starts the directory that holds the log rather than the file itself, so it opens
                // as a folder.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(logFile.Directory.FullName);
                try
                {
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Cursor = Cursors.Default;
                }
            }
            Cursor = Cursors.Default;
        }

        protected virtual void lnkLoggingOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        protected virtual void textBox_TextChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // DialogResult is reset to None so that clicking Send, which is also the AcceptButton,
            // never closes the dialog by itself.
            if (!m_processed)
                CallReportIssueService();
            DialogResult = DialogResult.None;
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
            this.btnSend = new System.Windows.Forms.Button();
            this.bottomLine = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.line = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.lnkLoggingOptions = new System.Windows.Forms.LinkLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.textUserEmail = new System.Windows.Forms.TextBox();
            this.textUserName = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.textBox = new System.Windows.Forms.TextBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblLogDescription = new System.Windows.Forms.Label();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.splitLine1 = new System.Windows.Forms.Label();
            this.rtxtInfo = new TorbeRo.Shared.Controls.TextBoxReadOnly();
            this.tableLayoutDescription = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lnkShowLog = new System.Windows.Forms.LinkLabel();
            this.lnkOpenInFolder = new System.Windows.Forms.LinkLabel();
            this.splitLine2 = new System.Windows.Forms.Label();
            this.blockControl = new AlignedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tableLayoutDescription.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomLine.Name = "bottomLine";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.line.Name = "line";
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // lblSummary
            // 
            resources.ApplyResources(this.lblSummary, "lblSummary");
            this.lblSummary.Name = "lblSummary";
            // 
            // lnkLoggingOptions
            // 
            resources.ApplyResources(this.lnkLoggingOptions, "lnkLoggingOptions");
            this.lnkLoggingOptions.Name = "lnkLoggingOptions";
            this.lnkLoggingOptions.TabStop = true;
            this.lnkLoggingOptions.UseCompatibleTextRendering = true;
            this.lnkLoggingOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLoggingOptions_LinkClicked);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // textUserEmail
            // 
            resources.ApplyResources(this.textUserEmail, "textUserEmail");
            this.textUserEmail.Name = "textUserEmail";
            this.textUserEmail.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // textUserName
            // 
            resources.ApplyResources(this.textUserName, "textUserName");
            this.textUserName.Name = "textUserName";
            this.textUserName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // textBox
            // 
            this.textBox.AcceptsReturn = true;
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // lblLogDescription
            // 
            resources.ApplyResources(this.lblLogDescription, "lblLogDescription");
            this.lblLogDescription.Name = "lblLogDescription";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.splitLine1);
            this.splitContainer.Panel1.Controls.Add(this.lblSummary);
            this.splitContainer.Panel1.Controls.Add(this.rtxtInfo);
            this.splitContainer.Panel1.Controls.Add(this.lnkLoggingOptions);
            this.splitContainer.Panel1.Controls.Add(this.lblName);
            this.splitContainer.Panel1.Controls.Add(this.textUserEmail);
            this.splitContainer.Panel1.Controls.Add(this.lblEmail);
            this.splitContainer.Panel1.Controls.Add(this.textUserName);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.tableLayoutDescription);
            this.splitContainer.Panel2.Controls.Add(this.splitLine2);
            // 
            // splitLine1
            // 
            resources.ApplyResources(this.splitLine1, "splitLine1");
            this.splitLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitLine1.Name = "splitLine1";
            // 
            // rtxtInfo
            // 
            resources.ApplyResources(this.rtxtInfo, "rtxtInfo");
            this.rtxtInfo.Name = "rtxtInfo";
            // 
            // tableLayoutDescription
            // 
            resources.ApplyResources(this.tableLayoutDescription, "tableLayoutDescription");
            this.tableLayoutDescription.Controls.Add(this.panel1, 0, 3);
            this.tableLayoutDescription.Controls.Add(this.lblMessage, 0, 0);
            this.tableLayoutDescription.Controls.Add(this.textBox, 0, 1);
            this.tableLayoutDescription.Controls.Add(this.lblLogDescription, 0, 2);
            this.tableLayoutDescription.Name = "tableLayoutDescription";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lnkShowLog);
            this.panel1.Controls.Add(this.lnkOpenInFolder);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lnkShowLog
            // 
            resources.ApplyResources(this.lnkShowLog, "lnkShowLog");
            this.lnkShowLog.Name = "lnkShowLog";
            this.lnkShowLog.TabStop = true;
            this.lnkShowLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowLog_LinkClicked);
            // 
            // lnkOpenInFolder
            // 
            resources.ApplyResources(this.lnkOpenInFolder, "lnkOpenInFolder");
            this.lnkOpenInFolder.Name = "lnkOpenInFolder";
            this.lnkOpenInFolder.TabStop = true;
            this.lnkOpenInFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOpenInFolder_LinkClicked);
            // 
            // splitLine2
            // 
            this.splitLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitLine2, "splitLine2");
            this.splitLine2.Name = "splitLine2";
            // 
            // blockControl
            // 
            resources.ApplyResources(this.blockControl, "blockControl");
            this.blockControl.BackColor = System.Drawing.SystemColors.Control;
            this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.blockControl.Name = "blockControl";
            this.blockControl.TabStop = false;
            this.blockControl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // Diagnostic
            // 
            this.AcceptButton = this.btnSend;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.line);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.bottomLine);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.blockControl);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "Diagnostic";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Diagnostic_FormClosing);
            this.Load += new System.EventHandler(this.Diagnostic_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.tableLayoutDescription.ResumeLayout(false);
            this.tableLayoutDescription.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label splitLine1;
        private System.Windows.Forms.Label bottomLine;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label line;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.LinkLabel lnkLoggingOptions;
        private TorbeRo.Shared.Controls.TextBoxReadOnly rtxtInfo;
        protected System.Windows.Forms.TextBox textUserEmail;
        protected System.Windows.Forms.TextBox textUserName;
        private System.Windows.Forms.Label lblLogDescription;
        protected System.Windows.Forms.SplitContainer splitContainer;
        protected System.Windows.Forms.LinkLabel lnkShowLog;
        protected System.Windows.Forms.LinkLabel lnkOpenInFolder;
        protected System.Windows.Forms.Label splitLine2;
        protected System.Windows.Forms.Label lblEmail;
        protected System.Windows.Forms.Label lblName;
        protected System.Windows.Forms.TextBox textBox;
        protected System.Windows.Forms.Label lblMessage;
        private AlignedLabel blockControl;
        protected System.Windows.Forms.Button btnSend;
        protected System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutDescription;
        protected System.Windows.Forms.Panel panel1;
    }
}
