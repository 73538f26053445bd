/*
 * Shows the product name, build version and licence state. It switches between licensee details
 * and purchase or trial information according to LicenseInfo. The constructor runs
 * InitializeComponent first, because the ProductVersion and IsRegistered setters write straight
 * into the controls it creates. The link handlers open web pages or the licence file. The register
 * link instead ends the dialog with Retry for the caller to act on.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;

using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    using TrialState = TrialInfo;

    [System.Reflection.Obfuscation]
    public class About : BaseBannerDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label lblProductName;
        private Label lblVersion;
        private Label lblCopyright;
        private Label lblLicenseKey;
        private LinkLabel lnkWebsite;
        private LinkLabel lnkLicenseAgreement;

        private Label lblRegistered;
        private Label lblExpirationDate;
        private LinkLabel linkBuyProduct;
        private TextBox textLicense;
        private TextBox lblLicensedTo;
        private LinkLabel lnkRegisterNow;

        /// <summary>
        /// Write-only. A null or empty value leaves the label's resource text in place. Any other
        /// value is formatted through Resources.strBuild.
        /// </summary>
        public string ProductVersion
        {
            set
            {
                if (String.IsNullOrEmpty(value)) return;

                lblVersion.Text = String.Format(Resources.strBuild, value);

            }
        }

        /// <summary>
        /// The licensee and key rows are shown only when registered, and the buy link only when
        /// not.
        /// </summary>
        public bool IsRegistered
        {
            set
            {
                lblRegistered.Visible = value;

                if (value)
                {
                    // Both values are read from LicenseSettings.Instance when the setter runs, so
                    // setting it to true again refreshes them.
                    lblLicensedTo.Text = LicenseSettings.Instance.UserEmail;
                    textLicense.Text = LicenseSettings.Instance.ActivateKey;
                }
                else
                {
                    lblRegistered.Text = Resources.strIsNotLicensed;
                    lblLicenseKey.Text = String.Empty;
                }

                lblLicensedTo.Visible = value;
                lblLicenseKey.Visible = value;
                textLicense.Visible = value;

                linkBuyProduct.Visible = !value;
            }
        }

        public About()
        {
            InitializeComponent();

            Text = string.Format(Resources.strAbout, AppInfo.ProductName);

            lblProductName.Text = AppInfo.ProductName;
            lblCopyright.Text = "Copyright 2013 Example Software Inc.";

            // Read-only text boxes take the form's colour so they look like labels, yet their text
            // can still be selected and copied.
            textLicense.BackColor = this.BackColor;
            lblLicensedTo.BackColor = this.BackColor;
            // Assigned after the back colours and before the trial branch below. Only unregistered
            // copies go on to show a trial line.
            IsRegistered = LicenseInfo.IsRegistered;

            if (LicenseInfo.IsRegistered)
            {
                lblExpirationDate.Visible = false;
            }
            else
            {
                // Only TrialState.Confirm shows an expiry date; every other state gets the fixed
                // text.
                switch (LicenseInfo.TrialStatus)
                {
                    case TrialState.Confirm:
                        // ToLongDateString formats the date with the current culture's long date
                        // pattern.
                        lblExpirationDate.Text = String.Format(Resources.strLabelTrialExpiresOn,
                            LicenseInfo.TrialExpirationDate.ToLongDateString());
                        break;
                    default:
                        lblExpirationDate.Text = @"Trial is not activated.";
                        break;
                }
            }
            lnkWebsite.Text = "http://www.vendor.example/";

            // OK takes Cancel's place. The designer also makes btnOK the CancelButton, so Esc
            // closes the box through it.
            btnOK.Location = btnCancel.Location;


            // The version of the assembly running this code, e.g. 1.2.3.4. Its string is never
            // empty, so the setter always formats it.
            ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void lnkWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ImageUtils.OpenUrl("http://www.vendor.example/");
        }

        private void lnkLicenseAgreement_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The licence file is opened from the executable's folder. A missing file or no
                // associated program is reported in a message box instead of being thrown.
                Process.Start(Application.StartupPath + @"\license.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void linkBuyProduct_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The purchase address comes from AppInfo.BuyNowUrl. The link is visible only while
            // unregistered.
            ImageUtils.OpenUrl(AppInfo.BuyNowUrl);
        }

        private void lnkRegisterNow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Setting DialogResult closes the modal box and hands Retry back to the caller.
            DialogResult = DialogResult.Retry;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Closes the box without assigning DialogResult here, unlike the register link's
            // Retry.
            Close();
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base class disposes the controls it owns after this class releases its
            // container.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Each SetChildIndex(…, 0) call moves that control to the front of the z-order. Tracing
        /// the calls in order, ButtonsPanel and then bannerPanel are pushed furthest back, and
        /// lnkRegisterNow, moved last, ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.lnkWebsite = new System.Windows.Forms.LinkLabel();
            this.lnkLicenseAgreement = new System.Windows.Forms.LinkLabel();
            this.lblRegistered = new System.Windows.Forms.Label();
            this.lblExpirationDate = new System.Windows.Forms.Label();
            this.linkBuyProduct = new System.Windows.Forms.LinkLabel();
            this.textLicense = new System.Windows.Forms.TextBox();
            this.lblLicensedTo = new System.Windows.Forms.TextBox();
            this.lnkRegisterNow = new System.Windows.Forms.LinkLabel();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // lblProductName
            // 
            resources.ApplyResources(this.lblProductName, "lblProductName");
            this.lblProductName.BackColor = System.Drawing.Color.Transparent;
            this.lblProductName.Name = "lblProductName";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Name = "lblVersion";
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Name = "lblCopyright";
            // 
            // lblLicenseKey
            // 
            resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
            this.lblLicenseKey.BackColor = System.Drawing.Color.Transparent;
            this.lblLicenseKey.Name = "lblLicenseKey";
            // 
            // lnkWebsite
            // 
            this.lnkWebsite.ActiveLinkColor = System.Drawing.Color.Navy;
            resources.ApplyResources(this.lnkWebsite, "lnkWebsite");
            this.lnkWebsite.BackColor = System.Drawing.Color.Transparent;
            this.lnkWebsite.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkWebsite.LinkColor = System.Drawing.Color.Navy;
            this.lnkWebsite.Name = "lnkWebsite";
            this.lnkWebsite.TabStop = true;
            this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
            // 
            // lnkLicenseAgreement
            // 
            this.lnkLicenseAgreement.ActiveLinkColor = System.Drawing.Color.Navy;
            this.lnkLicenseAgreement.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lnkLicenseAgreement, "lnkLicenseAgreement");
            this.lnkLicenseAgreement.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkLicenseAgreement.LinkColor = System.Drawing.Color.Navy;
            this.lnkLicenseAgreement.Name = "lnkLicenseAgreement";
            this.lnkLicenseAgreement.TabStop = true;
            this.lnkLicenseAgreement.UseCompatibleTextRendering = true;
            this.lnkLicenseAgreement.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLicenseAgreement_LinkClicked);
            // 
            // lblRegistered
            // 
            resources.ApplyResources(this.lblRegistered, "lblRegistered");
            this.lblRegistered.BackColor = System.Drawing.Color.Transparent;
            this.lblRegistered.Name = "lblRegistered";
            // 
            // lblExpirationDate
            // 
            resources.ApplyResources(this.lblExpirationDate, "lblExpirationDate");
            this.lblExpirationDate.BackColor = System.Drawing.Color.Transparent;
            this.lblExpirationDate.Name = "lblExpirationDate";
            // 
            // linkBuyProduct
            // 
            this.linkBuyProduct.ActiveLinkColor = System.Drawing.Color.Navy;
            resources.ApplyResources(this.linkBuyProduct, "linkBuyProduct");
            this.linkBuyProduct.BackColor = System.Drawing.Color.Transparent;
            this.linkBuyProduct.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkBuyProduct.LinkColor = System.Drawing.Color.Navy;
            this.linkBuyProduct.Name = "linkBuyProduct";
            this.linkBuyProduct.TabStop = true;
            this.linkBuyProduct.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBuyProduct_LinkClicked);
            // 
            // textLicense
            // 
            resources.ApplyResources(this.textLicense, "textLicense");
            this.textLicense.BackColor = System.Drawing.SystemColors.Window;
            this.textLicense.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textLicense.Name = "textLicense";
            this.textLicense.ReadOnly = true;
            // 
            // lblLicensedTo
            // 
            resources.ApplyResources(this.lblLicensedTo, "lblLicensedTo");
            this.lblLicensedTo.BackColor = System.Drawing.SystemColors.Window;
            this.lblLicensedTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblLicensedTo.Name = "lblLicensedTo";
            this.lblLicensedTo.ReadOnly = true;
            // 
            // lnkRegisterNow
            // 
            resources.ApplyResources(this.lnkRegisterNow, "lnkRegisterNow");
            this.lnkRegisterNow.Name = "lnkRegisterNow";
            this.lnkRegisterNow.TabStop = true;
            this.lnkRegisterNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegisterNow_LinkClicked);
            // 
            // About
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.lnkRegisterNow);
            this.Controls.Add(this.lblRegistered);
            this.Controls.Add(this.lblLicensedTo);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.linkBuyProduct);
            this.Controls.Add(this.lblExpirationDate);
            this.Controls.Add(this.lnkLicenseAgreement);
            this.Controls.Add(this.lnkWebsite);
            this.Controls.Add(this.lblLicenseKey);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProductName);
            this.Name = "About";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.lblProductName, 0);
            this.Controls.SetChildIndex(this.lblVersion, 0);
            this.Controls.SetChildIndex(this.lblCopyright, 0);
            this.Controls.SetChildIndex(this.lblLicenseKey, 0);
            this.Controls.SetChildIndex(this.lnkWebsite, 0);
            this.Controls.SetChildIndex(this.lnkLicenseAgreement, 0);
            this.Controls.SetChildIndex(this.lblExpirationDate, 0);
            this.Controls.SetChildIndex(this.linkBuyProduct, 0);
            this.Controls.SetChildIndex(this.textLicense, 0);
            this.Controls.SetChildIndex(this.lblLicensedTo, 0);
            this.Controls.SetChildIndex(this.lblRegistered, 0);
            this.Controls.SetChildIndex(this.lnkRegisterNow, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
