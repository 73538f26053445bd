/*
 * A modal Yes/No form that exposes its message label and an optional "don't ask again" check box
 * as properties. Show builds one, waits for it to close and reads the check box back.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Drive.UI.Dialogs
{
    [Obfuscation]
    public partial class MessageBoxDontAskAgain : Form
    {
        public MessageBoxDontAskAgain()
        {
            this.InitializeComponent();
            this.MyInitializeComponent();
        }

        /// <summary>
        /// This is protected so derived dialogs can call it again after their own
        /// InitializeComponent, keeping the product title and tray icon over whatever their
        /// resources applied.
        /// </summary>
        protected void MyInitializeComponent()
        {
            this.Text = AppInfo.ProductTitle();
            this.Icon = AppPaths.TrayIcon();
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string Message
        {
            get { return this.lblMessage.Text; }
            set { this.lblMessage.Text = value; }
        }

        public bool ShowCheckBox
        {
            get { return this.cbxDontAskAgain.Visible; }
            set { this.cbxDontAskAgain.Visible = value; }
        }

        public bool DontAskAgain
        {
            get { return this.cbxDontAskAgain.Checked; }
        }

        public static DialogResult Show(IWin32Window owner, string message, out bool dontAskAgain)
        {
            var dlg = new MessageBoxDontAskAgain();
            dlg.Message = message;

            var dlgResult = dlg.ShowDialog();
            // ShowDialog does not dispose the form on close, so the check box state can still be
            // read here.
            dontAskAgain = dlg.DontAskAgain;

            return dlgResult;
        }
    }
}
