/*
 * Folder tree that loads storage folders lazily on background workers and shows the selected
 * folder's full path in a read-only text box. Fill and the first expansion of a node both run
 * bworker_DoWork, which calls Browse and returns the parent node, the child nodes or an exception,
 * and the rest of the path to follow. bworker_RunWorkerCompleted then replaces the placeholder
 * children on the UI thread. Each child gets a single "retrieving" placeholder so it shows an
 * expander. A path given to Fill is followed one segment per level until its last node is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TorbeRo.Client.IO;
using TorbeRo.Client.Security;
using TorbeRo.Drive;
using TorbeRo.Shared;

namespace TorbeRo.Shared.Controls
{
    using BrowseItem = StorageFolder;
    using CloudFolder = StorageFolder;

    [System.Reflection.Obfuscation]
    public partial class BrowserTree : UserControl
    {
        #region Fields

        /// <summary>
        /// Created only to hand out its image list; this instance is never shown.
        /// </summary>
        private static BrowserTree m_instance;

        #endregion

        #region Events

        public event EventHandler SelectedPathChanged;

        #endregion

        #region Properties

        public bool Valid
        {
            // Depends only on the path text being non-blank, not on SelectedFolder.
            get { return !string.IsNullOrEmpty(txtPath.Text.Trim()); }
        }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string SelectedPath
        {
            get
            {
                return txtPath.Text;
            }
            set
            {
                // Setting the path does not select a node or change SelectedFolder, but a changed
                // text raises SelectedPathChanged.
                txtPath.Text = value;
            }
        }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BrowseItem SelectedFolder
        {
            get;
            set;
        }

        public string StrRetrievingData;
        public bool ShowListBucketsAccessDeniedError;
        public string ListBucketsAccessDeniedErrorMessage;

        [Localizable(false)]
        public string StrProductName;
        #endregion

        #region Constructors

        public BrowserTree()
        {
            this.InitializeComponent();
        }
        #endregion
        
        #region Methods
        public void Fill(BrowseItem rootFolder, string path)
        {
            navigateTree.Nodes.Clear();
            // Index 9 in ilSmallIcons is the busy image used by every "retrieving" placeholder.
            navigateTree.Nodes.Add(new TreeNode(this.StrRetrievingData, 9, 9));

            System.ComponentModel.BackgroundWorker bworker = new System.ComponentModel.BackgroundWorker();
            bworker.DoWork += bworker_DoWork;
            bworker.RunWorkerCompleted += bworker_RunWorkerCompleted;
            // The first argument is the folder itself, not a node; DoWork tells the two cases
            // apart by whether it is a TreeNode.
            bworker.RunWorkerAsync(new object[] { rootFolder, path });
        }

        /// <summary>
        /// Created on first call with no locking; later calls return the same ImageList.
        /// </summary>
        public static ImageList GetTreeImages()
        {
            if (m_instance == null)
            {
                m_instance = new BrowserTree();
            }
            return m_instance.ilSmallIcons;
        }

        protected virtual TreeNode[] Browse(BrowseItem folder)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            BrowseItem[] items = folder.GetSubFolders();
            
            // Throws only when all four conditions hold. DoWork catches the exception and the
            // completion handler shows its message in a message box.
            if (ShowListBucketsAccessDeniedError && !string.IsNullOrEmpty(ListBucketsAccessDeniedErrorMessage) &&
              folder.Settings != null && folder.Settings.ListBucketsAccessDenied)
            {
                throw new Exception(ListBucketsAccessDeniedErrorMessage);
            }
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    TreeNode node = new TreeNode(items[i].Name);
                    node.Tag = items[i];
                    int imageIndex = GetImageIndex(items[i]);
                    node.ImageIndex = imageIndex;
                    node.SelectedImageIndex = imageIndex;
                    // A first child with a null Tag marks this node as not yet loaded; Expland
                    // checks for exactly that.
                    node.Nodes.Add(new TreeNode(this.StrRetrievingData, 9, 9));
                    nodes.Add(node);
                }
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// Return values are indexes into ilSmallIcons, so reordering that image list changes the
        /// icons shown here. The Bucket case reads the bucket's access list: one that is not the
        /// default shows the public icon.
        /// </summary>
        protected virtual int GetImageIndex(CloudFolder item)
        {
            switch (item.Kind)
            {
                case ObjectType.ExternalBucket:
                    return 3;
                case ObjectType.VirtualRoot:
                    return 4;
                case ObjectType.Folder:
                case ObjectType.VirtualFolder:
                    return 1;
                case ObjectType.Bucket:
                    {
                        if (item.Acl == null || FakeCloudClientACL.Clone(item.Acl).IsDefault)
                            return 3;
                        else
                            return 6;
                    }
                // Any other kind gets index 0, the file icon.
                default:
                    return 0;
            }
        }
        private void Expland(TreeNode node, string path)
        {
            // The placeholder's Tag is set to a marker first, so expanding the node again before
            // the load ends starts no second worker. Loaded children carry folder Tags, so later
            // expansions do nothing, and a node left with no children is never loaded again.
            if (node.Nodes.Count > 0 && node.Nodes[0].Tag == null)
            {
                node.Nodes[0].Tag = new object();
                System.ComponentModel.BackgroundWorker bworker = new System.ComponentModel.BackgroundWorker();
                bworker.DoWork += bworker_DoWork;
                bworker.RunWorkerCompleted += bworker_RunWorkerCompleted;

                bworker.RunWorkerAsync(new object[] { node, path });
            }
        }
        private void navigateTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // A user expansion passes no path, so no node is selected automatically.
            Expland(e.Node, null);
        }

        protected virtual void bworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // DoWork leaves Result null when there is no folder to browse; then nothing here runs
            // and the placeholder stays as it is.
            if (e.Result is object[])
            {
                object[] result = (object[])e.Result;
                TreeNode parentNode = (TreeNode) result[0];
                string pathToExpland = (string) result[2];
                navigateTree.BeginUpdate();
                // A null parent is the root load started by Fill, which replaces the top-level
                // placeholder.
                TreeNodeCollection nodes = parentNode == null ? this.navigateTree.Nodes : parentNode.Nodes;
                // The placeholder is cleared even on error, so a failed load leaves that level
                // empty.
                nodes.Clear();
                if (result[1] is Exception)
                {
                    MessageBox.Show(this, ((Exception)result[1]).Message, StrProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }else
                {
                    TreeNode[] newNodes = (TreeNode[])result[1];
                    nodes.AddRange(newNodes);

                    if (!string.IsNullOrEmpty(pathToExpland))
                    {
                        // Example: "/bucket/photos" splits to ["bucket","photos"]. A node named
                        // "bucket" matches, newPath becomes "/photos", which is not empty, so that
                        // node is expanded with "/photos". At the next level the leading slash is
                        // trimmed again.
                        string[] subPath = pathToExpland.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if(subPath.Length>0)
                        {
                            foreach (TreeNode node in newNodes)
                            {
                                // Only the first segment is compared, case-sensitively, against
                                // node text with trailing backslashes removed. The first match
                                // wins; with no match nothing is selected.
                                if (string.Equals(node.Text.TrimEnd('\\'), subPath[0]))
                                {
                                    string newPath = pathToExpland.TrimStart('\\', '/');
                                    if (newPath.StartsWith(subPath[0]))
                                    {
                                        newPath = newPath.Substring(subPath[0].Length);
                                    }
                                    if(string.IsNullOrEmpty(newPath.Trim('\\', '/')))
                                    {
                                        // The last segment has been consumed. Selecting the node
                                        // raises AfterSelect, which sets SelectedFolder and the
                                        // path text.
                                        navigateTree.SelectedNode = node;
                                        navigateTree.Select();
                                    }else
                                    {
                                        // A node fresh from Browse always still has its
                                        // placeholder, so this starts its load. The node itself is
                                        // not expanded here.
                                        Expland(node, newPath);
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
                navigateTree.EndUpdate();
                if (navigateTree.SelectedNode != null)
                {
                    // EnsureVisible expands collapsed ancestors and scrolls, so an automatically
                    // selected node becomes visible. The AfterExpand events this raises do no
                    // reload, because those children are already loaded.
                    navigateTree.SelectedNode.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread; Browse may be slow, so only the node's Tag is read here.
        /// </summary>
        protected void bworker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            TreeNode parentNode = args[0] as TreeNode;
            string pathToExpland = args[1] as string;
            
            // Fill passes the folder itself, while expansion passes the node whose Tag holds the
            // folder.
            BrowseItem folder = parentNode == null ? args[0] as BrowseItem : parentNode.Tag as BrowseItem;
            if(folder == null)
            {
                return;
            }
            try
            {
                TreeNode[] nodes = Browse(folder);
                e.Result = new object[] { parentNode, nodes, pathToExpland };
            }
            catch (Exception ex)
            {
                // An error result carries no path, so automatic navigation stops at this level.
                e.Result = new object[] { parentNode, ex, null };
            }
        }
        #endregion

        #region Event Handlers
        private void navigateTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Placeholders have no folder in their Tag, so selecting one sets SelectedFolder to
            // null and leaves the previous path text.
            SelectedFolder = e.Node.Tag as BrowseItem;
            if(SelectedFolder!=null)
            {
                txtPath.Text = SelectedFolder.FullPath;
            }
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            // Raised for every text change, including one made through the SelectedPath setter.
            if(SelectedPathChanged!=null)
            {
                this.SelectedPathChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
