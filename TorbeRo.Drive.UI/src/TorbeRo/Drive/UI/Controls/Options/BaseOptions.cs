/*
 * Provides settings pages hosted in tabs. BaseOptions supplies the shared header layout, change
 * tracking and validation flow, and AdvancedOptions edits the file cache directory and the folder
 * cache expiration. Init loads values into the controls and Apply writes them back, while
 * IsChanged, IsValid and IsRestartService report the page's state. When a page is left while its
 * tab control has focus and IsValid is false, the page shows ErrorMessage and gives its TabPage to
 * the PendingSelectTabControl as the pending selection. AdvancedOptions reads and writes AppInfo's
 * cache settings and sets restartRequired whenever a stored value changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace TorbeRo.Drive.UI.Controls.Options
{
	[Obfuscation]
	public class BaseOptions : UserControl, ISettingsPage
	{
		public event EventHandler Changed;
		/// <summary>
		/// Set by OnChanged and read through IsChanged; nothing in this code resets it to false.
		/// </summary>
		protected bool m_isChanged;

		protected PendingSelectTabControl m_customTabControl;

		protected bool m_init;
		/// <summary>
		/// Message shown by TabPage_Leave when IsValid is false; it stays empty unless a subclass
		/// assigns it.
		/// </summary>
		protected string m_errorMessage = string.Empty;

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.PictureBox pictureBox;
		protected System.Windows.Forms.Label lblDescription;
		protected System.Windows.Forms.Label line;
		protected System.Windows.Forms.Panel panel;
		protected System.Windows.Forms.Panel topPanel;

		public BaseOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Marks the page as changed before raising Changed, so handlers already see IsChanged as
		/// true.
		/// </summary>
		protected virtual void OnChanged()
		{
			m_isChanged = true;

			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Kept apart from topPanel.Visible because a WinForms control's Visible getter reads false
		/// while a parent is hidden; the property getter returns the last assigned value instead.
		/// </summary>
		private bool m_isTopPanelVisible = true;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsTopPanelVisible
		{
			get { return m_isTopPanelVisible; }
			set
			{
				topPanel.Visible = value;
				m_isTopPanelVisible = value;
			}
		}

		public virtual void SetDefaults()
		{
		}

		/// <summary>
		/// The base page stores nothing and reports success.
		/// </summary>
		public virtual bool Apply()
		{
			return true;
		}

		public virtual void Cancel()
		{
			m_cancel = true;
		}

		public virtual void Init()
		{
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PendingSelectTabControl CustomTabControl
		{
			get
			{
				return m_customTabControl;
			}
			// A null assignment is ignored and keeps the current control. Each non-null assignment
			// adds another SelectedIndexChanged subscription, so assigning the same control twice
			// runs the handler twice per change.
			set
			{
				if (value == null) return;
				m_customTabControl = value;
				m_customTabControl.SelectedIndexChanged += m_customTabControl_SelectedIndexChanged;
			}
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabPage TabPage { get; set; }

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsChanged
		{
			get { return m_isChanged; }
		}

		/// <summary>
		/// m_isValid is read by the tab-change handler, while the IsValid property below ignores it
		/// and returns true unless it is overridden.
		/// </summary>
		protected bool m_isValid;
		protected string m_actionIfInvalid;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsValid
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string ErrorMessage
		{
			get { return m_errorMessage; }
		}

		protected bool m_cancel;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsInit
		{
			get { return m_init; }
			set { m_init = value; }
		}

		public virtual void SetFocusToInvalidControl()
		{
		}

		public virtual void SetFocusTo(string control)
		{
		}

		/// <summary>
		/// Does nothing unless the tab control itself has focus. If the page is then invalid, it
		/// shows the error and passes this TabPage to the tab control as the pending selection.
		/// </summary>
		public virtual void TabPage_Leave(object sender, EventArgs e)
		{
			if (!m_customTabControl.Focused) return;

			if (IsValid) return;

			MessageBox.Show(ParentForm, m_errorMessage, ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			m_customTabControl.SetSelectionPending(true);
			m_customTabControl.SetPendingTab(TabPage);
		}

		/// <summary>
		/// Tests the m_isValid field rather than IsValid, so a page that leaves the field at its
		/// default of false calls SetFocusToInvalidControl on every tab change.
		/// </summary>
		public virtual void m_customTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_isValid) return;
			SetFocusToInvalidControl();
		}

		public virtual void InitDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
		}

		public virtual void InitCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsSaveInBackground
		{
			get { return false; }
		}

		/// <summary>
		/// Set by AdvancedOptions.Apply when a stored cache value changes, and exposed through
		/// IsRestartService.
		/// </summary>
		protected bool restartRequired;

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsRestartService
		{
			get
			{
				return restartRequired;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseOptions));
			this.line = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.topPanel = new System.Windows.Forms.Panel();
			this.panel = new System.Windows.Forms.Panel();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// line
			// 
			this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.line, "line");
			this.line.Name = "line";
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.pictureBox);
			this.topPanel.Controls.Add(this.lblDescription);
			this.topPanel.Controls.Add(this.line);
			resources.ApplyResources(this.topPanel, "topPanel");
			this.topPanel.Name = "topPanel";
			// 
			// panel
			// 
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = global::TorbeRo.Drive.UI.Properties.Resources.options32;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// BaseOptions
			// 
			this.Controls.Add(this.panel);
			this.Controls.Add(this.topPanel);
			this.Name = "BaseOptions";
			resources.ApplyResources(this, "$this");
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}

	[Obfuscation]
	public class AdvancedOptions : BaseOptions
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblFileCacheDirectory;
		private System.Windows.Forms.TextBox txtFileCacheDirectory;
		private System.Windows.Forms.CheckBox chkFolderCacheRetention;
		private System.Windows.Forms.NumericUpDown numFolderCacheRetention;
		private System.Windows.Forms.Label lblSeconds;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

		/// <summary>
		/// Both overrides return true regardless of state, so for this page IsChanged does not
		/// depend on OnChanged being called.
		/// </summary>
		public override bool IsInit
		{
			get
			{
				return true;
			}
		}

		public override bool IsChanged
		{
			get { return true; }
		}

		public AdvancedOptions()
		{
			InitializeComponent();

			// Each -1 fills 32 bits of the 96-bit integer at scale 0, which gives
			// decimal.MaxValue. Because it is set after InitializeComponent, it replaces any
			// maximum loaded from resources.
			numFolderCacheRetention.Maximum = new decimal(-1, -1, -1, false, 0);
		}

		public override void Init()
		{
			DiagnosticLog.LogDebug((object)"Load advanced settings");

			txtFileCacheDirectory.Text = AppInfo.GetDriveSettingsForCache().CacheOptions.FileCacheDirectory;

            // A negative expiration means retention is off; Apply stores -1 ms for that case.
            decimal folderCacheExpirationTime = (decimal)AppInfo.GetDriveSettingsForCache().CacheOptions.FolderCacheExpirationTime.TotalSeconds;
			
			if (folderCacheExpirationTime >= 0)
			{
				// Clamping keeps Value inside the control's range, because NumericUpDown throws
				// ArgumentOutOfRangeException otherwise; a stored value below Minimum, for
				// example, is shown as Minimum.
				folderCacheExpirationTime = Math.Max(folderCacheExpirationTime, numFolderCacheRetention.Minimum);
				folderCacheExpirationTime = Math.Min(folderCacheExpirationTime, numFolderCacheRetention.Maximum);

				numFolderCacheRetention.Value = folderCacheExpirationTime;
				chkFolderCacheRetention.Checked = true;
			}
			else
			{
				// Setting Checked to false fires CheckedChanged when the box was checked, which
				// disables the number box and blanks its text.
				numFolderCacheRetention.Value = 0;
				chkFolderCacheRetention.Checked = false;
			}
		}

		public override bool Apply()
		{
			DiagnosticLog.LogDebug((object)"Apply advanced settings");

            // The comparison ignores case, so a path that differs only in letter case is neither
            // saved nor marks a restart.
            if (!AppInfo.GetDriveSettingsForCache().CacheOptions.FileCacheDirectory.Equals(txtFileCacheDirectory.Text, StringComparison.InvariantCultureIgnoreCase))
			{
				AppInfo.GetDriveSettingsForCache().CacheOptions.FileCacheDirectory = txtFileCacheDirectory.Text;
				restartRequired = true;
			}

			// Example: 30 with the box checked gives 30 s, stored as "30000" milliseconds; with
			// the box unchecked, "-1" is stored.
			TimeSpan newFolderCacheExpirationTime = TimeSpan.FromSeconds((double)numFolderCacheRetention.Value);

			if (chkFolderCacheRetention.Checked == false)
			{
				newFolderCacheExpirationTime = TimeSpan.FromMilliseconds(-1);
			}

            var existingFolderCacheTime = AppInfo.GetDriveSettingsForCache().CacheOptions.FolderCacheExpirationTime;
			// Comparing seconds also catches a switch between enabled and disabled, since disabled
			// is -0.001 s.
			if (!existingFolderCacheTime.TotalSeconds.Equals(newFolderCacheExpirationTime.TotalSeconds))
			{
				AppInfo.GetDriveSettingsForCache().CacheOptions.FolderCacheExpirationTimeMilliseconds = newFolderCacheExpirationTime.TotalMilliseconds.ToString();
				restartRequired = true;
			}

			// Cache options are saved on every Apply, even when nothing differed.
			AppInfo.SaveCacheOptions();
            
			return true;
		}

		private void chkFolderCacheRetention_CheckedChanged(object sender, EventArgs e)
		{
			numFolderCacheRetention.Enabled = chkFolderCacheRetention.Checked;

			if (chkFolderCacheRetention.Checked)
			{
				// Reassigning Value and Text brings back the digits that were blanked while
				// unchecked; Value itself keeps its number while the box is disabled.
				numFolderCacheRetention.Value = numFolderCacheRetention.Value;
				numFolderCacheRetention.Text = numFolderCacheRetention.Value.ToString();
			}
			else
			{
				numFolderCacheRetention.Text = string.Empty;
			}
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// The dialog opens at the current text, and any result other than OK leaves the text
			// unchanged.
			folderBrowserDialog.SelectedPath = txtFileCacheDirectory.Text;
			if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK) return;
			txtFileCacheDirectory.Text = folderBrowserDialog.SelectedPath;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedOptions));
			this.lblFileCacheDirectory = new System.Windows.Forms.Label();
			this.txtFileCacheDirectory = new System.Windows.Forms.TextBox();
			this.lblSeconds = new System.Windows.Forms.Label();
			this.numFolderCacheRetention = new System.Windows.Forms.NumericUpDown();
			this.chkFolderCacheRetention = new System.Windows.Forms.CheckBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel.SuspendLayout();
			this.topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFolderCacheRetention)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			// 
			// panel
			// 
			this.panel.Controls.Add(this.btnBrowse);
			this.panel.Controls.Add(this.chkFolderCacheRetention);
			this.panel.Controls.Add(this.numFolderCacheRetention);
			this.panel.Controls.Add(this.lblSeconds);
			this.panel.Controls.Add(this.txtFileCacheDirectory);
			this.panel.Controls.Add(this.lblFileCacheDirectory);
			resources.ApplyResources(this.panel, "panel");
			// 
			// topPanel
			// 
			resources.ApplyResources(this.topPanel, "topPanel");
			// 
			// lblFileCacheDirectory
			// 
			resources.ApplyResources(this.lblFileCacheDirectory, "lblFileCacheDirectory");
			this.lblFileCacheDirectory.Name = "lblFileCacheDirectory";
			// 
			// txtFileCacheDirectory
			// 
			resources.ApplyResources(this.txtFileCacheDirectory, "txtFileCacheDirectory");
			this.txtFileCacheDirectory.Name = "txtFileCacheDirectory";
			// 
			// lblSeconds
			// 
			resources.ApplyResources(this.lblSeconds, "lblSeconds");
			this.lblSeconds.Name = "lblSeconds";
			// 
			// numFolderCacheRetention
			// 
			resources.ApplyResources(this.numFolderCacheRetention, "numFolderCacheRetention");
			this.numFolderCacheRetention.Name = "numFolderCacheRetention";
			// 
			// chkFolderCacheRetention
			// 
			resources.ApplyResources(this.chkFolderCacheRetention, "chkFolderCacheRetention");
			this.chkFolderCacheRetention.Checked = true;
			this.chkFolderCacheRetention.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkFolderCacheRetention.Name = "chkFolderCacheRetention";
			this.chkFolderCacheRetention.UseVisualStyleBackColor = true;
			this.chkFolderCacheRetention.CheckedChanged += new System.EventHandler(this.chkFolderCacheRetention_CheckedChanged);
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// folderBrowserDialog
			// 
			resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
			// 
			// AdvancedOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AdvancedOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFolderCacheRetention)).EndInit();
			this.ResumeLayout(false);
		}
	}

}
