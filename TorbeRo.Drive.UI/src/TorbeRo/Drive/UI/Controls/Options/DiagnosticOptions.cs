/*
 * Options page for diagnostic logging, where the user picks a log level and a log folder that are
 * written back to the application settings. Init fills the level combo and selects the entry for
 * the stored level. Each selection runs comboLogLevel_SelectedValueChanged, which enables the
 * folder box and Browse button for every level except NoLog. IsValid uses that enabled state to
 * decide whether a folder is required, and SetFocusToInvalidControl uses the marker IsValid
 * records to focus the folder box. Apply saves the choices and hands them to the running logger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using App.Text;
using TorbeRo.Base;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using AppPaths2 = AppLogger;

namespace TorbeRo.Drive.UI.Controls.Options
{
    public class DiagnosticOptions : BaseOptions
    {
        private IContainer components;
        private Button btnBrowse;
        private Label lblLogLevel;
        private ComboBox comboLogLevel;
        private TextBox txtLogFolder;
        private Label lblLogFolder;
        private LinkLabel m_linkViewLog;
        private FolderBrowserDialog folderBrowserDialog;

        /// <summary>
        /// Combo entry that pairs a LoggingLevel with the text from UiText.GetLoggingLevelText,
        /// which ToString returns.
        /// </summary>
        public class LoggingLevelItem
        {
            private readonly LoggingLevel m_level;

            private readonly String m_description;

            public LoggingLevelItem(LoggingLevel level)
            {
                m_description = UiText.GetLoggingLevelText(level);
                m_level = level;
            }

            /// <summary>
            /// Warning, Error and Fatal count as one group, so a stored Warning or Error level
            /// selects the Fatal entry. Every other level matches only itself.
            /// </summary>
            public bool IsSameGroup(LoggingLevelItem other)
            {
                if (Level == other.Level) return true;

                if (Level == LoggingLevel.Warning || Level == LoggingLevel.Error || Level == LoggingLevel.Fatal)
                {
                    if (other.Level == LoggingLevel.Warning ||
                        other.Level == LoggingLevel.Error ||
                        other.Level == LoggingLevel.Fatal)
                        return true;
                }

                return false;
            }

            public LoggingLevel Level
            {
                get { return m_level; }
            }

            public override string ToString()
            {
                return m_description;
            }
        }

        public DiagnosticOptions()
        {
            InitializeComponent();
        }

        public void SetViewLogLinkVisible(bool visible)
        {
            m_linkViewLog.Visible = visible;
        }

        public override bool IsValid
        {
            get
            {
                // Reset on every read, so an earlier failure does not stick once the user fills in
                // a folder.
                m_isValid = true;

                // A disabled folder box means NoLog is selected, and then the folder is not
                // checked.
                if (!txtLogFolder.Enabled) return true;

                // Trim makes a folder made only of spaces count as empty, so it fails.
                if (!String.IsNullOrEmpty(txtLogFolder.Text.Trim())) return true;

                m_isValid = false;
                m_errorMessage = Resources.strLogFileIsNotSpecified;
                // This text also serves as the marker that SetFocusToInvalidControl compares
                // against to tell that the folder box is at fault.
                m_actionIfInvalid = StringTable.GetText25();

                return m_isValid;
            }
        }

        public override void Init()
        {
            DiagnosticLog.LogDebug(StringTable.GetText26());

            // Only Info, Fatal and NoLog are offered. Debug is added only when it is already the
            // stored level, so that setting can still be shown and kept.
            var logLevelList = new List<LoggingLevelItem>();

            logLevelList.Add(new LoggingLevelItem(LoggingLevel.Info));
            logLevelList.Add(new LoggingLevelItem(LoggingLevel.Fatal));
            logLevelList.Add(new LoggingLevelItem(LoggingLevel.NoLog));

            if (AppPaths.Settings.Logging.Level == LoggingLevel.Debug)
                logLevelList.Add(new LoggingLevelItem(LoggingLevel.Debug));

            comboLogLevel.DataSource = logLevelList;

            comboLogLevel.DisplayMember = StringTable.GetText27();

            // Find uses IsSameGroup, so a stored Warning or Error selects the Fatal entry, and
            // Find returns null when nothing matches. Assigning the selection raises
            // SelectedValueChanged, which sets the folder box's enabled state that IsValid reads.
            comboLogLevel.SelectedItem = logLevelList.Find(new LoggingLevelItem(AppPaths.Settings.Logging.Level).IsSameGroup);
            txtLogFolder.Text = AppPaths.Settings.Logging.LogFolder;
        }

        public override bool Apply()
        {
            // Settings are updated first, then AppPaths2 gets the new folder path and level so the
            // running logger follows the change, and only then are the settings saved.
            AppPaths.Settings.Logging.Level = ((LoggingLevelItem) comboLogLevel.SelectedItem).Level;
            AppPaths.Settings.Logging.LogFolder = txtLogFolder.Text;

            AppPaths2.LogFilePath = AppPaths.LogFolderPath;
            AppPaths2.Level = AppPaths.Settings.Logging.Level;
            AppPaths.SaveSettings();

            // Drive settings receive only the level, and only when they have a Logging section.
            if (AppInfo.DriveSettings.Logging != null)
            {
                AppInfo.DriveSettings.Logging.Level = AppPaths.Settings.Logging.Level;
                AppInfo.SaveDriveSettings();
            }
            

            return true;
        }

        public override void SetFocusToInvalidControl()
        {
            if (m_actionIfInvalid != null && m_actionIfInvalid == StringTable.GetText25())
            {
                txtLogFolder.Focus();
                txtLogFolder.SelectAll();
            }
        }

        private void comboLogLevel_SelectedValueChanged(object sender, EventArgs e)
        {
            // No ValueMember is set, so SelectedValue is the LoggingLevelItem itself.
            var logLevel = ((LoggingLevelItem) comboLogLevel.SelectedValue).Level;
            var enabled = logLevel != LoggingLevel.NoLog;
            txtLogFolder.Enabled = enabled;
            btnBrowse.Enabled = enabled;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Opens the browser at the current folder text and replaces that text only when the
            // user confirms with OK.
            folderBrowserDialog.SelectedPath = txtLogFolder.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                txtLogFolder.Text = folderBrowserDialog.SelectedPath;
        }

        private void m_linkViewLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The log view opens modally over this page with its own link to the log turned off.
            var logView = new Diagnostic() { ShowLinkToLog = false };

            logView.ShowDialog(this);

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer
        /// <summary>
        /// Builds the six controls, places them in the panel inherited from BaseOptions, applies
        /// resources, and wires the Browse, link and combo handlers. The combo is a DropDownList,
        /// so only the listed levels can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticOptions));
            this.btnBrowse = new System.Windows.Forms.Button();
            this.m_linkViewLog = new System.Windows.Forms.LinkLabel();
            this.lblLogFolder = new System.Windows.Forms.Label();
            this.txtLogFolder = new System.Windows.Forms.TextBox();
            this.comboLogLevel = new System.Windows.Forms.ComboBox();
            this.lblLogLevel = new System.Windows.Forms.Label();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

            ((ISupportInitialize)(pictureBox)).BeginInit();
            panel.SuspendLayout();
            topPanel.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(lblDescription, StringTable.GetText28());
            resources.ApplyResources(line, StringTable.GetText29());

            panel.Controls.Add(this.lblLogLevel);
            panel.Controls.Add(this.comboLogLevel);
            panel.Controls.Add(this.txtLogFolder);
            panel.Controls.Add(this.lblLogFolder);
            panel.Controls.Add(this.m_linkViewLog);
            panel.Controls.Add(this.btnBrowse);
            resources.ApplyResources(panel, StringTable.GetText30());

            resources.ApplyResources(topPanel, StringTable.GetText31());

            resources.ApplyResources(this.btnBrowse, StringTable.GetText32());
            this.btnBrowse.Name = StringTable.GetText32();
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);

            resources.ApplyResources(this.m_linkViewLog, StringTable.GetText33());
            this.m_linkViewLog.Name = StringTable.GetText33();
            this.m_linkViewLog.TabStop = true;
            this.m_linkViewLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkViewLog_LinkClicked);

            resources.ApplyResources(this.lblLogFolder, StringTable.GetText34());
            this.lblLogFolder.Name = StringTable.GetText34();

            resources.ApplyResources(this.txtLogFolder, StringTable.GetText35());
            this.txtLogFolder.Name = StringTable.GetText35();

            resources.ApplyResources(this.comboLogLevel, StringTable.GetText36());
            this.comboLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLogLevel.FormattingEnabled = true;
            this.comboLogLevel.Name = StringTable.GetText36();
            this.comboLogLevel.SelectedValueChanged += new System.EventHandler(this.comboLogLevel_SelectedValueChanged);

            resources.ApplyResources(this.lblLogLevel, StringTable.GetText37());
            this.lblLogLevel.Name = StringTable.GetText37();

            resources.ApplyResources(this.folderBrowserDialog, StringTable.GetText38());

            this.Name = StringTable.GetText39();
            resources.ApplyResources(this, StringTable.GetText40());
            ((ISupportInitialize)(pictureBox)).EndInit();
            panel.ResumeLayout(false);
            panel.PerformLayout();
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            ResumeLayout(false);

        }
        #endregion
    }
}
