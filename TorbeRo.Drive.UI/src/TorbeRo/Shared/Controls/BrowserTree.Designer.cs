namespace TorbeRo.Shared.Controls
{
    partial class BrowserTree
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowserTree));
            this.navigateTree = new System.Windows.Forms.TreeView();
            this.ilSmallIcons = new System.Windows.Forms.ImageList(this.components);
            this.panelBottom = new System.Windows.Forms.Panel();
            this.lblPath = new System.Windows.Forms.Label();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigateTree
            // 
            resources.ApplyResources(this.navigateTree, "navigateTree");
            this.navigateTree.ImageList = this.ilSmallIcons;
            this.navigateTree.Name = "navigateTree";
            this.navigateTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.navigateTree_AfterExpand);
            this.navigateTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.navigateTree_AfterSelect);
            // 
            // ilSmallIcons
            // 
            this.ilSmallIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSmallIcons.ImageStream")));
            this.ilSmallIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilSmallIcons.Images.SetKeyName(0, "file.ico");
            this.ilSmallIcons.Images.SetKeyName(1, "folder.ico");
            this.ilSmallIcons.Images.SetKeyName(2, "up.png");
            this.ilSmallIcons.Images.SetKeyName(3, "bucket2.png");
            this.ilSmallIcons.Images.SetKeyName(4, "disk.png");
            this.ilSmallIcons.Images.SetKeyName(5, "virtualfolder.PNG");
            this.ilSmallIcons.Images.SetKeyName(6, "open_bucket.png");
            this.ilSmallIcons.Images.SetKeyName(7, "error_bucket.png");
            this.ilSmallIcons.Images.SetKeyName(8, "bucket_distr.png");
            this.ilSmallIcons.Images.SetKeyName(9, "process4.gif");
            this.ilSmallIcons.Images.SetKeyName(10, "bucket2_clock.png");
            this.ilSmallIcons.Images.SetKeyName(11, "bucket_distr_clock.png");
            this.ilSmallIcons.Images.SetKeyName(12, "streaming_distribution.png ");
            this.ilSmallIcons.Images.SetKeyName(13, "distribution_and_streaming_distribution.png");
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.lblPath);
            this.panelBottom.Controls.Add(this.txtPath);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // lblPath
            // 
            resources.ApplyResources(this.lblPath, "lblPath");
            this.lblPath.Name = "lblPath";
            // 
            // txtPath
            // 
            resources.ApplyResources(this.txtPath, "txtPath");
            this.txtPath.BackColor = System.Drawing.SystemColors.Window;
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            // 
            // BrowserTree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigateTree);
            this.Controls.Add(this.panelBottom);
            this.Name = "BrowserTree";
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        protected System.Windows.Forms.ImageList ilSmallIcons;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Label lblPath;
        protected System.Windows.Forms.Panel panelBottom;
        protected System.Windows.Forms.TreeView navigateTree;
    }
}
