using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Drive.UI.Controls.Options;

namespace TorbeRo.Drive.UI.Dialogs
{
    /// <summary>
    /// The proxy page in a dialog of its own, opened from an account's settings: OK keeps the
    /// proxy in the accounts file, as the options window's proxy tab does.
    /// </summary>
    public class ProxySettings : BaseDialog
    {
        private readonly ProxyOptions proxyOptions;

        public ProxySettings()
        {
            proxyOptions = new ProxyOptions { Dock = DockStyle.Fill, Name = "proxyOptions" };
            Controls.Add(proxyOptions);
            Controls.SetChildIndex(proxyOptions, 0);
            ClientSize = new Size(480, 400);
            Text = AppInfo.GetProductName();
            btnOK.Click += btnOK_Click;
            Load += (sender, e) => proxyOptions.Init();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!proxyOptions.IsValid)
            {
                MessageBox.Show(this, proxyOptions.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                proxyOptions.SetFocusToInvalidControl();
                DialogResult = DialogResult.None;
                return;
            }
            proxyOptions.Apply();
            AppInfo.SaveSettings();
        }
    }
}
