/*
 * Lets the user pick a folder in a cloud storage tree shown by a BrowserTree control. A caller
 * fills the tree through one of the SetCloudInstance overloads, passing a root folder and a
 * starting path, then reads SelectedPath or SelectedFolder once the dialog closes. The constructor
 * sets the tree's texts and hooks SelectedPathChanged, so the OK button follows the tree's Valid
 * flag each time the selection changes.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Drive.UI.Dialogs
{
    using BrowseItem = StorageFolder;
    using FolderEntry = CloudNode;
    using CloudInstance = StorageProviderBase;

    [System.Reflection.Obfuscation]
    public class BrowseFolder : BaseDialog
    {
        public void SetCloudInstance(CloudInstance instance, string path)
        {
            // The path is passed through as given; only the overload that takes an explicit root
            // turns a null path into an empty string.
            browserTree.Fill(instance.GetRootFolder(), path);
        }

        public void SetCloudInstance(CloudInstance instance, BrowseItem folder)
        {
            // A null folder becomes an empty path, so the tree is filled from the instance root
            // with no starting folder.
            string path = folder == null ? string.Empty : folder.FullPath;
            browserTree.Fill(instance.GetRootFolder(), path);
        }

        /// <summary>
        /// The instance argument is not used; the tree is filled from the caller's root rather than
        /// from instance.GetRootFolder().
        /// </summary>
        public void SetCloudInstance(CloudInstance instance, BrowseItem root, string path)
        {
            if (path == null) path = string.Empty;
            browserTree.Fill(root, path);
        }

        /// <summary>
        /// Behaves like the BrowseItem overload but takes a FolderEntry, and a null folder again
        /// means an empty path.
        /// </summary>
        public void SetCloudInstance(CloudInstance instance, FolderEntry folder)
        {
            string path = (folder == null) ? string.Empty : folder.FullPath;
            browserTree.Fill(instance.GetRootFolder(), path);
        }

        public string SelectedPath
        {
            get
            {
                return browserTree.SelectedPath;
            }
        }

        public BrowseItem SelectedFolder
        {
            get
            {
                return browserTree.SelectedFolder;
            }
        }

        public BrowseFolder()
        {
            InitializeComponent();
            // These tree settings are made in the constructor, so they are already in place before
            // any SetCloudInstance call fills the tree.
            browserTree.StrRetrievingData = Resources.strRetrievingData;
            browserTree.StrProductName = AppInfo.GetProductName();
            browserTree.ShowListBucketsAccessDeniedError = true;
            browserTree.ListBucketsAccessDeniedErrorMessage = Resources.strListBucketsAccessDenied;
            browserTree.SelectedPathChanged += browserTree_SelectedPathChanged;
        }

        void browserTree_SelectedPathChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = browserTree.Valid;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseFolder));
            this.lblDescription = new System.Windows.Forms.Label();
            this.line = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.browserTree = new TorbeRo.Shared.Controls.BrowserTree();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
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
            this.pictureBox.Image = Resources.options32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // browserTree
            // 
            resources.ApplyResources(this.browserTree, "browserTree");
            this.browserTree.Name = "browserTree";
            this.browserTree.SelectedFolder = null;
            this.browserTree.SelectedPath = "";
            // 
            // BrowseFolder
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.browserTree);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.line);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "BrowseFolder";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.browserTree, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label lblDescription;
        protected System.Windows.Forms.Label line;
        protected System.Windows.Forms.PictureBox pictureBox;
        private TorbeRo.Shared.Controls.BrowserTree browserTree;
    }
}
