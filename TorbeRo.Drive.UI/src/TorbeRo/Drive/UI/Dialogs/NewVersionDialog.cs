/*
 * Offers a new version through the Yes/No dialog it derives from, adding a pair of version labels
 * that appear only when a version string is given. The two static helpers differ only in
 * placement: one is modal to an owner, the other stands alone, centred on screen with a taskbar
 * button.
 */
using System.Windows.Forms;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    public partial class NewVersionDialog : MessageBoxDontAskAgain
    {
        public NewVersionDialog()
        {
            InitializeComponent();
            // This runs again after this class's InitializeComponent, which re-applies the "$this"
            // resources to the form after the base constructor has set the title and icon.
            MyInitializeComponent();

            // The resource string is a format string whose first placeholder receives the product
            // title.
            this.Message = string.Format(Resources.strNewVersionDownload, AppInfo.ProductTitle());
        }

        public static DialogResult ShowVersionDialogForOwner(IWin32Window owner, bool showCheckBox, out bool dontAskAgain, string newVersion)
        {
            var dlg = new NewVersionDialog();
            // This replaces the designer's ShowCheckBox = true with the caller's choice.
            dlg.ShowCheckBox = showCheckBox;
            dlg.SetReleaseNotes(newVersion);
            var dlgResult = dlg.ShowDialog(owner);
            dontAskAgain = dlg.DontAskAgain;

            return dlgResult;
        }

        public static DialogResult ShowVersionDialog(bool showCheckBox, out bool dontAskAgain, string newVersion)
        {
            var dlg = new NewVersionDialog();
            dlg.ShowCheckBox = showCheckBox;
            dlg.SetReleaseNotes(newVersion);
            dlg.ShowInTaskbar = true;
            dlg.StartPosition = FormStartPosition.CenterScreen;
            var dlgResult = dlg.ShowDialog();
            dontAskAgain = dlg.DontAskAgain;

            return dlgResult;
        }

        public void SetReleaseNotes(string value)
        {
            // Null or empty hides both the caption label and the value label, so no blank version
            // line appears; any other text is shown as given.
            if (string.IsNullOrEmpty(value))
            {
                this.lblVersionLabel.Visible = false;
                this.lblVersion.Visible = false;
                return;
            }
            this.lblVersion.Text = value;
            this.lblVersionLabel.Visible = true;
            this.lblVersion.Visible = true;
        }
    }
}
