/*
 * Lets the user pick one account of the current cloud type, either from an exported settings file
 * or from one of the two explorers' local settings files, and turns it into a Settings object for
 * the caller. Setting CloudType runs Init, which sets the icon, the settings type name and a
 * default source radio button. Opening the account list parses the chosen file with XPath and
 * fills it with AccountComboBoxItem entries whose xsi:type matches. On OK the dialog asks for the
 * master password when the file says one is used, then passes the selected XML node to the
 * storage's import routine and leaves the result in ImportedSettings.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;

using TorbeRo.Base;

using TorbeRo.Client;
using TorbeRo.Client.Options;


using TorbeRo.Drive;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Utils;

namespace TorbeRo.Drive.UI.Dialogs
{
    [Obfuscation]
    public class ImportSettings 
        :
        BaseDialog
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set each time the account list loads; decides whether OK first shows the master password
        /// dialog.
        /// </summary>
        private bool m_useMasterPassword = false;
        /// <summary>
        /// Hash read together with the master password flag and handed to the MasterPassword
        /// dialog; empty when the file has none.
        /// </summary>
        private string m_hashCode = null;
        protected TorbeRo.Base.CloudType m_cloudType;
        /// <summary>
        /// True while the account list is stale; the drop-down handler reloads only then, and
        /// source or path changes set it back to true.
        /// </summary>
        protected bool m_refreshAccounts = true;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Type name of the current cloud type's settings class, compared with each account node's
        /// xsi:type attribute.
        /// </summary>
        protected string m_settingsTypeName;
        /// <summary>
        /// Full path, built once on the first read of the matching property and then cached.
        /// </summary>
        private string m_explorerFreeSettingsPath = null;
        private string m_explorerProSettingsPath = null;
        private string m_nameOfExplorerFree = "TordaFen Explorer for Amazon S3";

        [Localizable(false)]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public string NameOfExplorerFree
        {
            set
            {
                // Null or empty names are ignored and the default is kept. A name only takes
                // effect if set before CloudType, because Init formats the button text and the
                // path is cached on first read.
                if ( String.IsNullOrEmpty( value ) )
                    return;

                this.m_nameOfExplorerFree = value;
            }
        }
        private string m_nameOfExplorerPro = "TordaFen S3 Explorer PRO";
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable(false)]
        [Browsable( false )]
        public string NameOfExplorerPro
        {
            set
            {
                if ( String.IsNullOrEmpty( value ) )
                    return;

                this.m_nameOfExplorerPro = value;
            }
        }

        /// <summary>
        /// Builds local application data\free explorer name\settings.list on first access and
        /// caches it, so later changes to NameOfExplorerFree do not move it.
        /// </summary>
        protected string ExplorerFreeSettingsPath
        {
            get
            {
                if ( String.IsNullOrEmpty( this.m_explorerFreeSettingsPath ) )
                {
                    this.m_explorerFreeSettingsPath =
                        Path.Combine(
                            Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
                            this.m_nameOfExplorerFree
                            );
                    this.m_explorerFreeSettingsPath =
                        Path.Combine(
                            this.m_explorerFreeSettingsPath,
                            "settings.list"
                            );
                }
                return this.m_explorerFreeSettingsPath;
            }
        }

        protected string ExplorerProSettingsPath
        {
            get
            {
                if ( String.IsNullOrEmpty( this.m_explorerProSettingsPath ) )
                {
                    this.m_explorerProSettingsPath =
                        Path.Combine(
                            Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
                            this.m_nameOfExplorerPro
                            );
                    this.m_explorerProSettingsPath =
                        Path.Combine(
                            this.m_explorerProSettingsPath,
                            "settings.list"
                            );
                }
                return this.m_explorerProSettingsPath;
            }
        }

        /// <summary>
        /// The file the account list is read from: one of the two explorer paths, or the typed path
        /// when the file option is checked.
        /// </summary>
        protected string SettingsFilePath
        {
            get
            {
                if ( this.rbFromFreeware.Checked )
                    return ExplorerFreeSettingsPath;
                else if ( this.rbFromPRO.Checked )
                    return ExplorerProSettingsPath;

                return this.txtImportFile.Text;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable(false)]
        [Browsable( false )]
        public CloudType CloudType
        {
            get
            {
                return this.m_cloudType;
            }
            // Assigning the cloud type is what initialises the dialog, so the caller sets it after
            // construction and before showing.
            set
            {
                this.m_cloudType = value;
                Init();
            }
        }

        /// <summary>
        /// Null until OK succeeds; the caller reads it after the dialog closes.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable(false)]
        [Browsable( false )]
        public Settings ImportedSettings { get; protected set; }

        protected System.Windows.Forms.Label line;
        protected System.Windows.Forms.PictureBox pictureBox;
        protected System.Windows.Forms.Label lblDescription;
        protected System.Windows.Forms.RadioButton rbFromFreeware;
        protected System.Windows.Forms.RadioButton rbFromPRO;
        protected System.Windows.Forms.ComboBox cbxSelectAccount;
        protected System.Windows.Forms.Button btnBrowse;
        protected System.Windows.Forms.Label lblSelectAccount;
        protected System.Windows.Forms.TextBox txtImportFile;
        protected System.Windows.Forms.RadioButton rbFromFile;

        public ImportSettings()
        {
            InitializeComponent();
        }

        private void Init()
        {
            this.pictureBox.Image = CloudStorageHelper.StoragesResources[this.m_cloudType].Image32;
            // The type name is used later to filter account nodes by their xsi:type.
            this.m_settingsTypeName = CloudStorageHelper.StoragesResources[this.m_cloudType].SettingsType.Name;

            // The button text serves as a format string that receives the explorer name.
            this.rbFromFreeware.Text =
                String.Format( this.rbFromFreeware.Text, this.m_nameOfExplorerFree );

            this.rbFromPRO.Text =
                String.Format( this.rbFromPRO.Text, this.m_nameOfExplorerPro );

            // A source counts as available only when its settings file passes the validator.
            bool free = !String.IsNullOrEmpty(this.ExplorerFreeSettingsPath) && SettingsFileValidator.IsValid(this.ExplorerFreeSettingsPath);
            bool pro = !String.IsNullOrEmpty(this.ExplorerProSettingsPath) && SettingsFileValidator.IsValid(this.ExplorerProSettingsPath);

            if ( !free )
                this.rbFromFreeware.Enabled = false;

            if ( !pro )
                this.rbFromPRO.Enabled = false;

            // The designer checks the free option by default. If free is unavailable, PRO is
            // checked when it is valid, and with neither the file option is checked; for example,
            // free invalid and PRO valid leaves PRO checked and the free button disabled.
            if ( !free )
            {
                if ( pro )
                    this.rbFromPRO.Checked = true;
            }

            if ( !free && !pro )
                this.rbFromFile.Checked = true;

            OnChanged();
        }

        /// <summary>
        /// OK is enabled only with a non-empty source path and a selected account, which
        /// btnOK_Click relies on when it casts SelectedItem.
        /// </summary>
        private void OnChanged()
        {
            this.btnOK.Enabled =
                !String.IsNullOrEmpty( this.SettingsFilePath )
                &&
                this.cbxSelectAccount.SelectedItem != null;
        }

        /// <summary>
        /// Loads the account list lazily when the combo box opens, parsing the source file once per
        /// source change.
        /// </summary>
        protected virtual void cbxSelectAccount_DropDown(object sender, EventArgs e)
        {
            if ( !this.m_refreshAccounts )
                return;

            try
            {
                // Cleared first so that a reload does not append to entries from an earlier
                // source.
                this.cbxSelectAccount.Items.Clear();

                this.Cursor = Cursors.WaitCursor;

                using ( SettingsFileStream fileStream = new SettingsFileStream(this.SettingsFilePath, FileMode.Open, FileAccess.Read) )
                {

                    XmlDocument doc = new XmlDocument();
                    // With no resolver the loader does not fetch external DTDs or entities that
                    // the file refers to.
                    doc.XmlResolver = null;
                    doc.Load( fileStream );

                    XmlNamespaceManager nsMgr = new XmlNamespaceManager( doc.NameTable );
                    nsMgr.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");

                    // Exported files keep their data under ExportProfile/Data and the explorers'
                    // own files under Serializer; the double slashes match at any depth. For the
                    // file option the flag query becomes
                    // //ExportProfile//Data//GeneralOptions//UseMasterPassword.
                    string dataPath = this.rbFromFile.Checked ? "//ExportProfile//Data//" : "//Serializer//";
                    XmlNode mpNode = doc.SelectSingleNode( dataPath + "GeneralOptions//UseMasterPassword" );

                    // Reset before reading so that the flag and hash from an earlier source do not
                    // carry over.
                    this.m_useMasterPassword = false;
                    this.m_hashCode = String.Empty;

                    if ( mpNode != null )
                    {
                        // Convert.ToBoolean accepts only true or false text, ignoring case; any
                        // other text throws and ends in the error message below.
                        this.m_useMasterPassword = Convert.ToBoolean( mpNode.InnerText );

                        if ( this.m_useMasterPassword )
                        {
                            XmlNode hcNode = doc.SelectSingleNode( dataPath + "GeneralOptions//HashCode" );
                            if ( hcNode != null )
                            {
                                this.m_hashCode = hcNode.InnerText;
                            }
                        }
                    }

                    // Only Settings nodes whose xsi:type equals the current settings type name
                    // become entries, so accounts of other storage types are skipped.
                    XmlNodeList nodes = doc.SelectNodes(dataPath + "SettingsCollection//Settings", nsMgr);
                    foreach (XmlNode node in nodes)
                    {
                        if ( node.Attributes["xsi:type"].Value != this.m_settingsTypeName )
                            continue;

                        AccountComboBoxItem item = new AccountComboBoxItem( node );
                        this.cbxSelectAccount.Items.Add( item );
                    }
                }

                this.Cursor = Cursors.Default;

                // Marked fresh only after a complete parse; a failure leaves the flag set, so the
                // next drop-down tries again.
                this.m_refreshAccounts = false;
            }
            catch(Exception ex)
            {
                // The cursor is restored on failure too, and the exception text is shown instead
                // of being rethrown.
                this.Cursor = Cursors.Default;
                MessageBox.Show( this, ex.Message, AppInfo.GetSolutionName(), MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        protected virtual void cbxSelectAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        /// <summary>
        /// Shared by all three source buttons; a switch fires it for both the unchecked and the
        /// checked button. Any switch invalidates the list, and the path box and browse button are
        /// usable only in file mode.
        /// </summary>
        protected virtual void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.m_refreshAccounts = true;

            this.txtImportFile.Enabled = this.btnBrowse.Enabled = this.rbFromFile.Checked;
            this.cbxSelectAccount.Items.Clear();
            // In file mode the account list stays disabled until a path is entered.
            this.cbxSelectAccount.Enabled = this.lblSelectAccount.Enabled = !this.rbFromFile.Checked || !String.IsNullOrEmpty( this.txtImportFile.Text );
            OnChanged();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Starts in the documents folder with any typed path preselected; a chosen file goes
            // into the text box, which raises TextChanged.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.InitialDirectory = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
            openFileDialog.FileName = this.txtImportFile.Text;
            openFileDialog.Filter = TorbeRo.Drive.UI.Properties.Resources.strConfigFileFilter;

            if ( openFileDialog.ShowDialog( this ) == DialogResult.OK )
            {
                this.txtImportFile.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Any edit to the path marks the account list stale and re-evaluates whether accounts can
        /// be picked and OK pressed.
        /// </summary>
        private void txtImportFile_TextChanged(object sender, EventArgs e)
        {
            this.m_refreshAccounts = true;
            this.cbxSelectAccount.Enabled = this.lblSelectAccount.Enabled = !this.rbFromFile.Checked || !String.IsNullOrEmpty( this.txtImportFile.Text );
            OnChanged();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string masterPassword = String.Empty;
            if ( this.m_useMasterPassword )
            {
                MasterPassword mpDialog = new MasterPassword( this.m_hashCode );

                // Cancelling the password prompt sets DialogResult to None, so this dialog stays
                // open instead of closing without a result.
                if ( mpDialog.ShowDialog( this ) != DialogResult.OK )
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                masterPassword = mpDialog.Password;
            }

            // The password stays empty when no master password is used; the cast relies on OK
            // staying disabled until an account is selected.
            this.ImportedSettings =
                CloudStorageHelper.StoragesResources[this.m_cloudType].ImportAccountSettings(
                ((AccountComboBoxItem)this.cbxSelectAccount.SelectedItem).XmlNode, masterPassword );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSettings));
            this.txtImportFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSelectAccount = new System.Windows.Forms.Label();
            this.cbxSelectAccount = new System.Windows.Forms.ComboBox();
            this.line = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.rbFromFreeware = new System.Windows.Forms.RadioButton();
            this.rbFromPRO = new System.Windows.Forms.RadioButton();
            this.rbFromFile = new System.Windows.Forms.RadioButton();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // txtImportFile
            // 
            resources.ApplyResources(this.txtImportFile, "txtImportFile");
            this.txtImportFile.Name = "txtImportFile";
            this.txtImportFile.TextChanged += new System.EventHandler(this.txtImportFile_TextChanged);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblSelectAccount
            // 
            resources.ApplyResources(this.lblSelectAccount, "lblSelectAccount");
            this.lblSelectAccount.Name = "lblSelectAccount";
            // 
            // cbxSelectAccount
            // 
            resources.ApplyResources(this.cbxSelectAccount, "cbxSelectAccount");
            this.cbxSelectAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSelectAccount.FormattingEnabled = true;
            this.cbxSelectAccount.Name = "cbxSelectAccount";
            this.cbxSelectAccount.DropDown += new System.EventHandler(this.cbxSelectAccount_DropDown);
            this.cbxSelectAccount.SelectedIndexChanged += new System.EventHandler(this.cbxSelectAccount_SelectedIndexChanged);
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
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // rbFromFreeware
            // 
            resources.ApplyResources(this.rbFromFreeware, "rbFromFreeware");
            this.rbFromFreeware.Checked = true;
            this.rbFromFreeware.Name = "rbFromFreeware";
            this.rbFromFreeware.TabStop = true;
            this.rbFromFreeware.UseVisualStyleBackColor = true;
            this.rbFromFreeware.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbFromPRO
            // 
            resources.ApplyResources(this.rbFromPRO, "rbFromPRO");
            this.rbFromPRO.Name = "rbFromPRO";
            this.rbFromPRO.UseVisualStyleBackColor = true;
            this.rbFromPRO.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rbFromFile
            // 
            resources.ApplyResources(this.rbFromFile, "rbFromFile");
            this.rbFromFile.Name = "rbFromFile";
            this.rbFromFile.UseVisualStyleBackColor = true;
            this.rbFromFile.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // ImportSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbFromFile);
            this.Controls.Add(this.rbFromPRO);
            this.Controls.Add(this.rbFromFreeware);
            this.Controls.Add(this.cbxSelectAccount);
            this.Controls.Add(this.lblSelectAccount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtImportFile);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.line);
            this.Controls.Add(this.pictureBox);
            this.Name = "ImportSettings";
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.txtImportFile, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.lblSelectAccount, 0);
            this.Controls.SetChildIndex(this.cbxSelectAccount, 0);
            this.Controls.SetChildIndex(this.rbFromFreeware, 0);
            this.Controls.SetChildIndex(this.rbFromPRO, 0);
            this.Controls.SetChildIndex(this.rbFromFile, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// Combo box entry wrapping one Settings XML node; its Name text is what the list displays.
    /// </summary>
    [Obfuscation]
    public class AccountComboBoxItem
    {
        private string m_name;
        private string m_accountID;
        private XmlNode m_xmlNode;

        public string AccountID { get { return this.m_accountID; } }
        public XmlNode XmlNode { get { return this.m_xmlNode; } }

        public override string ToString()
        {
            return this.m_name;
        }

        /// <summary>
        /// Reads the Name and ID child elements once. A node missing either child makes the indexer
        /// return null and throws, which the drop-down handler reports as an error.
        /// </summary>
        public AccountComboBoxItem( XmlNode settingsXmlNode )
        {
            this.m_name = settingsXmlNode[ "Name" ].InnerText;
            this.m_accountID = settingsXmlNode[ "ID" ].InnerText;
            this.m_xmlNode = settingsXmlNode;
        }
    }
}
