using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Drive.UI.Dialogs
{
    /// <summary>
    /// Base of the program's dialogs: a bottom panel with a separator line and the OK and Cancel
    /// buttons, which close the dialog with their results.
    /// </summary>
    public class BaseDialog : Form
    {
        protected Panel ButtonsPanel;
        protected Label bottomLine;
        protected Button btnOK;
        protected Button btnCancel;

        public BaseDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK and Cancel carry DialogResults and are the Accept and Cancel buttons, so Enter and
        /// Esc close the dialog with those results.
        /// </summary>
        private void InitializeComponent()
        {
            ButtonsPanel = new Panel();
            bottomLine = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            ButtonsPanel.SuspendLayout();
            SuspendLayout();

            bottomLine.BorderStyle = BorderStyle.Fixed3D;
            bottomLine.Dock = DockStyle.Top;
            bottomLine.Height = 2;
            bottomLine.Name = "bottomLine";

            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(206, 11);
            btnOK.Size = new Size(75, 23);
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;

            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(287, 11);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            ButtonsPanel.Controls.Add(btnCancel);
            ButtonsPanel.Controls.Add(btnOK);
            ButtonsPanel.Controls.Add(bottomLine);
            ButtonsPanel.Dock = DockStyle.Bottom;
            ButtonsPanel.Size = new Size(374, 45);
            ButtonsPanel.Name = "ButtonsPanel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(374, 261);
            Controls.Add(ButtonsPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "BaseDialog";
            ButtonsPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
