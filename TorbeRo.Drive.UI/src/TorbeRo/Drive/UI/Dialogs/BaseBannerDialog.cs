using System.Windows.Forms;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    /// <summary>
    /// A dialog with the product banner across its top.
    /// </summary>
    public class BaseBannerDialog : BaseDialog
    {
        protected PictureBox bannerPanel;

        public BaseBannerDialog()
        {
            // A fixed strip 60 pixels high. StretchImage scales the banner to the dialog's width,
            // so its proportions may change.
            bannerPanel = new PictureBox();
            bannerPanel.Dock = DockStyle.Top;
            bannerPanel.Height = 60;
            bannerPanel.Image = Resources.dialogBanner;
            bannerPanel.SizeMode = PictureBoxSizeMode.StretchImage;
            bannerPanel.Name = "bannerPanel";
            Controls.Add(bannerPanel);
        }
    }
}
