using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    /// <summary>
    /// A small window for a running task and its outcome: an icon, a message, a progress bar while
    /// the task runs, and the error's details on request. The action button closes it; the abort
    /// button cancels.
    /// </summary>
    public class ErrorForm : Form
    {
        private readonly PictureBox picture;
        private readonly Label lblMessage;
        private readonly ProgressBar progress;
        private readonly TextBox txtDetails;
        private readonly Button btnDetails;
        private readonly Button btnAction;
        private readonly Button btnAbort;
        private bool m_centerButtons;

        public ErrorForm()
        {
            picture = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage, Name = "picture" };
            lblMessage = new Label { Location = new Point(56, 12), Size = new Size(300, 40), Name = "lblMessage" };
            progress = new ProgressBar { Location = new Point(56, 56), Size = new Size(300, 16), Style = ProgressBarStyle.Marquee, Name = "progress" };
            btnDetails = new Button { Location = new Point(12, 84), Size = new Size(90, 23), Text = Resources.strDetailsOpen, Name = "btnDetails" };
            // Both buttons return Cancel, so a caller cannot tell from the result which one closed
            // the window.
            btnAction = new Button { Location = new Point(200, 84), Size = new Size(75, 23), Text = Resources.strClose, DialogResult = DialogResult.Cancel, Name = "btnAction" };
            btnAbort = new Button { Location = new Point(281, 84), Size = new Size(75, 23), Text = Resources.strCancel, DialogResult = DialogResult.Cancel, Name = "btnAbort" };
            txtDetails = new TextBox { Location = new Point(12, 116), Size = new Size(344, 120), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Visible = false, Name = "txtDetails" };
            btnDetails.Click += btnDetails_Click;

            Controls.AddRange(new Control[] { picture, lblMessage, progress, btnDetails, btnAction, btnAbort, txtDetails });
            // 116 is the height with details hidden. btnDetails_Click grows it to 248: the
            // 120-pixel box at y 116 plus a 12-pixel margin.
            ClientSize = new Size(368, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = AppInfo.GetProductName();
            CancelButton = btnAbort;
        }

        public bool DetailsButtonVisible
        {
            get { return btnDetails.Visible; }
            set { btnDetails.Visible = value; }
        }

        public void SetIcon(Image image)
        {
            picture.Image = image;
        }

        public void SetMessage(string message)
        {
            lblMessage.Text = message;
        }

        public void SetProgressVisible(bool visible)
        {
            progress.Visible = visible;
        }

        public void SetActionButtonVisible(bool visible)
        {
            btnAction.Visible = visible;
            LayoutButtons();
        }

        public void SetActionButtonText(string text)
        {
            btnAction.Text = text;
        }

        public void SetAbortButtonVisible(bool visible)
        {
            btnAbort.Visible = visible;
            // With abort hidden, Esc goes to the action button instead, so the window can still be
            // closed from the keyboard.
            CancelButton = visible ? btnAbort : btnAction;
            LayoutButtons();
        }

        public void SetAbortButtonText(string text)
        {
            btnAbort.Text = text;
        }

        /// <summary>
        /// Puts the visible buttons in the middle of the window instead of at its right.
        /// </summary>
        public void CenterAbortButton()
        {
            m_centerButtons = true;
            LayoutButtons();
        }

        /// <summary>
        /// Buttons are 75 wide with 6 between, a step of 81. With both visible in a 368-wide
        /// client, width is 156. Right-aligned x = 368 - 12 - 156 = 200, giving 200 and 281 as the
        /// constructor places them; centred x = (368 - 156) / 2 = 106. With none visible, nothing
        /// is moved.
        /// </summary>
        private void LayoutButtons()
        {
            int count = (btnAction.Visible ? 1 : 0) + (btnAbort.Visible ? 1 : 0);
            int width = count * 75 + (count - 1) * 6;
            int x = m_centerButtons ? (ClientSize.Width - width) / 2 : ClientSize.Width - 12 - width;
            foreach (var button in new[] { btnAction, btnAbort })
            {
                if (!button.Visible) continue;
                button.Left = x;
                x += 81;
            }
        }

        /// <summary>
        /// Shows an error: the message, and the exception behind the details button.
        /// </summary>
        public void ShowMessageWithException(string message, Exception ex)
        {
            SetIcon(Resources.error32);
            SetMessage(message);
            SetProgressVisible(false);
            // Without an exception, the box is emptied and the details button hidden.
            txtDetails.Text = ex == null ? string.Empty : ex.ToString();
            DetailsButtonVisible = ex != null;
        }

        /// <summary>
        /// Shows how a task ended: an exception is shown as the failure with its details, anything
        /// else as success.
        /// </summary>
        public void ApplyContent(object result)
        {
            // Only an Exception counts as failure; null or any other object shows success.
            var ex = result as Exception;
            if (ex != null)
            {
                ShowMessageWithException(Resources.strConnectionFailedCheckCredentials + Environment.NewLine + ex.Message, ex);
            }
            else
            {
                SetIcon(Resources.success32);
                SetMessage(Resources.strConnectionSuccess);
                SetProgressVisible(false);
                DetailsButtonVisible = false;
            }
            SetActionButtonText(Resources.strOk);
            SetActionButtonVisible(true);
            SetAbortButtonVisible(false);
        }

        public static void ShowErrorDialog(IWin32Window owner, string message, Exception ex)
        {
            using (var form = new ErrorForm())
            {
                // This leaves only the action button showing, and Esc maps to it.
                form.SetAbortButtonVisible(false);
                form.ShowMessageWithException(message, ex);
                form.ShowDialog(owner);
            }
        }

        private void btnDetails_Click(object sender, EventArgs e)
        {
            txtDetails.Visible = !txtDetails.Visible;
            btnDetails.Text = txtDetails.Visible ? Resources.strDetailsClose : Resources.strDetailsOpen;
            // The height follows the box's new visibility, so repeated clicks alternate between
            // 116 and 248.
            ClientSize = new Size(ClientSize.Width, txtDetails.Visible ? 248 : 116);
        }

    }
}
