/*
 * Base for a tabbed settings dialog that connects each ISettingsPage control on its tab pages to
 * the tab control and coordinates validation, applying and cancelling across them. On load, Init
 * wires the pages and TabChanged runs; TabChanged runs again on every tab selection change. A
 * page's Changed event enables the Apply button. OK applies with errors reported for other pages
 * and closes only on success, Apply applies without blocking on other pages' errors, and Cancel
 * calls Cancel on changed pages. Subclasses can extend Init, Apply, Cancel and TabChanged.
 */
namespace TorbeRo.Drive.UI.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    [Obfuscation]
    public class BaseTabForm : BaseDialog
    {
        protected TabPage m_prevSelectedTabControl;
        private IContainer components;
        #region Constructor & Initialization
        public BaseTabForm()
        {
            InitializeComponent();
        }        
        #endregion

        #region protected

        /// <summary>
        /// Scans every control on every page, not just the first, so one page may host several
        /// settings controls. Each one receives the tab control and its own page, is initialised,
        /// and then has its handlers attached. The Load handler calls this once; a second call
        /// would subscribe the handlers again.
        /// </summary>
        protected virtual void Init()
        {
            foreach (TabPage tPage in tabControl.TabPages)
            {
                foreach (Control ctl in tPage.Controls)
                {
                    if (ctl is ISettingsPage)
                    {
                        ISettingsPage settingsControl = (ISettingsPage)ctl;
                        settingsControl.CustomTabControl = tabControl;
                        settingsControl.TabPage = tPage;
                        settingsControl.Init();
                        // Subscribing after Init means a Changed raised during page initialisation
                        // does not enable Apply.
                        settingsControl.Changed += currentControl_Changed;
                        tPage.Leave += settingsControl.TabPage_Leave;
                    }
                }
            }

        }

        /// <summary>
        /// Unlike Init, this looks only at the first control of each page and cancels it only when
        /// IsChanged is true.
        /// </summary>
        protected virtual void Cancel()
        {
            foreach (TabPage tPage in tabControl.TabPages)
            {
                if (tPage.Controls.Count > 0 && tPage.Controls[0] is ISettingsPage)
                {
                    ISettingsPage ctl = (ISettingsPage)tPage.Controls[0];
                    if (ctl.IsChanged)
                    {
                        ctl.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Apply all modified controls in TabForm
        /// </summary>
        /// <param name="showErrorForAllPages">Check page of undone validation error</param>
        /// <returns>
        /// true - if all settings saved
        /// false - if it was validation errors and we tryed show that message box
        /// </returns>
        protected virtual bool Apply(bool showErrorForAllPages)
        {
            Cursor = Cursors.WaitCursor;
            bool restartService = false;

            //Check selected currentTab
            if (!((ISettingsPage)tabControl.SelectedTab.Controls[0]).IsValid)
            {
                // The selected page is checked first, whatever showErrorForAllPages says, so an
                // invalid current page always blocks and gets focus on its invalid control. The
                // selected tab must have an ISettingsPage as its first control, or the cast
                // throws.
                MessageBox.Show(this, ((ISettingsPage)tabControl.SelectedTab.Controls[0]).ErrorMessage, Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ((ISettingsPage)tabControl.SelectedTab.Controls[0]).SetFocusToInvalidControl();
                Cursor = Cursors.Default;
                return false;
            }
            ((ISettingsPage)tabControl.SelectedTab.Controls[0]).Apply();
            // Seeds the restart flag from the current page; other applied pages OR into it.
            restartService = ((ISettingsPage)tabControl.SelectedTab.Controls[0]).IsRestartService;

            foreach (TabPage tPage in tabControl.TabPages)
            {
                // The selected tab is skipped here because it was already applied above.
                if (tPage.Controls.Count >= 1 && tPage.Controls[0] is ISettingsPage && tPage != tabControl.SelectedTab)
                {
                    ISettingsPage ctl = (ISettingsPage)tPage.Controls[0];

                    bool isChanged = (ctl.IsChanged);
                    bool isValid = (ctl.IsValid);

                    // With showErrorForAllPages false, an invalid page is neither applied nor
                    // reported, and Apply still returns true. Example: with page B invalid, OK
                    // selects B, shows its message, returns false and the dialog stays open, while
                    // the Apply button applies the valid pages and returns true.
                    if (!isValid)
                    {
                        if (showErrorForAllPages)
                        {
                            // The selected page and any pages earlier in the loop are already
                            // applied when this return happens.
                            tabControl.SelectedTab = tPage;
                            MessageBox.Show(this, ctl.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Cursor = Cursors.Default;
                            return false;
                        }

                    }
                    if (isChanged)
                    {
                        if (isValid)
                        {
                            ctl.Apply();
                            restartService = restartService || ctl.IsRestartService;
                        }
                    }
                }
            }
            Cursor = Cursors.Default;
            // The restart warning appears at most once, after all pages, if any applied page asked
            // for it.
            if (restartService)
            {
                MessageBox.Show(this, string.Format("To apply settings {0} should be restarted.", AppInfo.GetProductName()), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return true;

        }

        protected virtual void TabChanged()
        {

        }
        #endregion

        #region events

        private void btnOk_Click(object sender, EventArgs e)
        {
            // DialogResult.None keeps the form open when validation fails.
            DialogResult = Apply(true) ? DialogResult.OK : DialogResult.None;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            Apply(false);
        }

        private void BaseTabForm_Load(object sender, EventArgs e)
        {
            // Pages must be wired by Init before TabChanged runs for the initial tab.
            Init();
            TabChanged();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }


        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabChanged();
        }

        private void currentControl_Changed(object sender, EventArgs e)
        {
            // Any settings page reporting a change enables Apply.
            btnApply.Enabled = true;
        }
        #endregion

        #region designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseTabForm));
            tabControl = new PendingSelectTabControl();
            tabGeneral = new TabPage();
            btnApply = new Button();
            ButtonsPanel.SuspendLayout();
            tabControl.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Click += btnCancel_Click;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Click += btnOk_Click;
            // 
            // bottomLine
            // 
            resources.ApplyResources(bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            ButtonsPanel.Controls.Add(btnApply);
            resources.ApplyResources(ButtonsPanel, "ButtonsPanel");
            ButtonsPanel.Controls.SetChildIndex(btnOK, 0);
            ButtonsPanel.Controls.SetChildIndex(btnApply, 0);
            ButtonsPanel.Controls.SetChildIndex(btnCancel, 0);
            ButtonsPanel.Controls.SetChildIndex(bottomLine, 0);
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabGeneral);
            tabControl.SetPendingTab(null);
            resources.ApplyResources(tabControl, "tabControl");
            tabControl.SetSelectionPending(false);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;
            // 
            // tabGeneral
            // 
            resources.ApplyResources(tabGeneral, "tabGeneral");
            tabGeneral.Name = "tabGeneral";
            tabGeneral.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            resources.ApplyResources(btnApply, "btnApply");
            btnApply.Name = "btnApply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += btnApply_Click;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControl);
            Name = "BaseTabForm";
            Load += BaseTabForm_Load;
            Controls.SetChildIndex(ButtonsPanel, 0);
            Controls.SetChildIndex(tabControl, 0);
            ButtonsPanel.ResumeLayout(false);
            tabControl.ResumeLayout(false);
            ResumeLayout(false);

        }


        #endregion

        #endregion


        protected PendingSelectTabControl tabControl;
        protected TabPage tabGeneral;
        protected Button btnApply;
    }
}
