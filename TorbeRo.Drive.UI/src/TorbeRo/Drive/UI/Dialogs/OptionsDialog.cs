/*
 * Presents application settings as tabs on a BaseTabForm, each tab hosting one options control.
 * Switching tabs calls Init on the shown control, SelectPage opens a tab by OptionsPage value, and
 * Apply or OK commit through AppInfo.ApplyChanges while Cancel only closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Drive.UI.Controls.Options;
using TorbeRo.Base;

namespace TorbeRo.Drive.UI.Dialogs
{
	[Obfuscation]
	public class OptionsDialog : BaseTabForm
    {
	    private System.ComponentModel.IContainer components;

		 private TabPage tabPageProxy;

		 /// <summary>
		 /// Write-only and hidden from the designer; it forwards to the logging tab's control,
		 /// which the constructor creates.
		 /// </summary>
		 [Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		 Localizable(false)]
		 public bool ShowLinkToLog
		 {
			 set { diagnosticOptions.SetViewLogLinkVisible(value); }
		 }

		public OptionsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
		/// Shows the page that corresponds to parameter passed
		/// </summary>
		/// <param name="tabPage">Page to show</param>
		public void SelectPage(OptionsPage tabPage)
		{
			// The advanced tab has no OptionsPage value, so it cannot be chosen here; General and
			// any unnamed value land on the general tab.
			switch (tabPage)
			{
				case OptionsPage.Accounts:
					tabControl.SelectedTab = tabPageAccounts;
					break;
				case OptionsPage.Proxy:
					tabControl.SelectedTab = tabPageProxy;
					break;
				case OptionsPage.Logging:
					tabControl.SelectedTab = tabPageLogging;
					break;
				default:
					tabControl.SelectedTab = tabGeneral;
					break;
			}
		}

		/// <summary>
		/// Requires the first child of every tab page to be a BaseOptions, or the cast throws.
		/// </summary>
		protected override void TabChanged()
		{
			base.TabChanged();
			// Initialize options depending on selected tab
			((BaseOptions)tabControl.SelectedTab.Controls[0]).Init();
		}

		private System.Windows.Forms.TabPage tabPageAccounts;
		private RegisteredAccounts registeredAccounts;
		private ProxyOptions proxyOptions;

		private TabPage tabPageLogging;
		private DiagnosticOptions diagnosticOptions;

		private MappedDrives mapDriveOptions;
		private TabPage tabPageAdvanced;
		private AdvancedOptions advancedOptions;

		/// <summary>
		/// Shows page IDs
		/// </summary>
		public enum OptionsPage
		{
			/// <summary>
			/// General tab
			/// </summary>
			General = 0,
			/// <summary>
			/// Registered Accounts tab
			/// </summary>
			Accounts = 1,
			/// <summary>
			/// Proxy settings tab
			/// </summary>
			Proxy = 2,
			/// <summary>
			/// Logging settings tab
			/// </summary>
			Logging = 3,
		}
		/// <summary>
		/// Clicked on apply
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			AppInfo.ApplyChanges();
		}

		/// <summary>
		/// Clicked on ok
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Close runs only if ApplyChanges returns without throwing.
			AppInfo.ApplyChanges();
			Close();
		}

		/// <summary>
		/// Clicked on cancel
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Skips ApplyChanges, so nothing is committed here.
			Close();
		}
		#region Disposed Implementation
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Each SetChildIndex(page, 0) moves a page to the front, so calling it from Advanced back
		/// to General leaves the tab order General, Accounts, Proxy, Logging, Advanced.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.tabPageProxy = new System.Windows.Forms.TabPage();
            this.proxyOptions = new TorbeRo.Drive.UI.Controls.Options.ProxyOptions();
            this.mapDriveOptions = new TorbeRo.Drive.UI.Controls.Options.MappedDrives();
            this.tabPageAccounts = new System.Windows.Forms.TabPage();
            this.registeredAccounts = new TorbeRo.Drive.UI.Controls.Options.RegisteredAccounts();
            this.tabPageLogging = new System.Windows.Forms.TabPage();
            this.diagnosticOptions = new TorbeRo.Drive.UI.Controls.Options.DiagnosticOptions();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.advancedOptions = new TorbeRo.Drive.UI.Controls.Options.AdvancedOptions();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.ButtonsPanel.SuspendLayout();
            this.tabPageProxy.SuspendLayout();
            this.tabPageAccounts.SuspendLayout();
            this.tabPageLogging.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageAccounts);
            this.tabControl.Controls.Add(this.tabPageProxy);
            this.tabControl.Controls.Add(this.tabPageLogging);
            this.tabControl.Controls.Add(this.tabPageAdvanced);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.SetChildIndex(this.tabPageAdvanced, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageLogging, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageProxy, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPageAccounts, 0);
            this.tabControl.Controls.SetChildIndex(this.tabGeneral, 0);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.mapDriveOptions);
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
            // tabPageProxy
            // 
            this.tabPageProxy.Controls.Add(this.proxyOptions);
            resources.ApplyResources(this.tabPageProxy, "tabPageProxy");
            this.tabPageProxy.Name = "tabPageProxy";
            this.tabPageProxy.UseVisualStyleBackColor = true;
            // 
            // proxyOptions
            // 
            resources.ApplyResources(this.proxyOptions, "proxyOptions");
            this.proxyOptions.Name = "proxyOptions";
            // 
            // mapDriveOptions
            // 
            resources.ApplyResources(this.mapDriveOptions, "mapDriveOptions");
            this.mapDriveOptions.Name = "mapDriveOptions";
            // 
            // tabPageAccounts
            // 
            this.tabPageAccounts.Controls.Add(this.registeredAccounts);
            resources.ApplyResources(this.tabPageAccounts, "tabPageAccounts");
            this.tabPageAccounts.Name = "tabPageAccounts";
            this.tabPageAccounts.UseVisualStyleBackColor = true;
            // 
            // registeredAccounts
            // 
            resources.ApplyResources(this.registeredAccounts, "registeredAccounts");
            this.registeredAccounts.Name = "registeredAccounts";
            // 
            // tabPageLogging
            // 
            this.tabPageLogging.Controls.Add(this.diagnosticOptions);
            resources.ApplyResources(this.tabPageLogging, "tabPageLogging");
            this.tabPageLogging.Name = "tabPageLogging";
            this.tabPageLogging.UseVisualStyleBackColor = true;
            // 
            // diagnosticOptions
            // 
            resources.ApplyResources(this.diagnosticOptions, "diagnosticOptions");
            this.diagnosticOptions.Name = "diagnosticOptions";
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.advancedOptions);
            resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // advancedOptions
            // 
            resources.ApplyResources(this.advancedOptions, "advancedOptions");
            this.advancedOptions.Name = "advancedOptions";
            // 
            // OptionsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OptionsDialog";
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.ButtonsPanel.ResumeLayout(false);
            this.tabPageProxy.ResumeLayout(false);
            this.tabPageAccounts.ResumeLayout(false);
            this.tabPageLogging.ResumeLayout(false);
            this.tabPageAdvanced.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
