/*
 * Asks the user what to do about a server certificate that failed validation.
 * ShowCertificateDialog copies the certificate, host and problems from the validation event args
 * into the form and shows it modally. It then maps the button pressed back onto the args: OK
 * accepts, Ignore sets the certificate for the session, and anything else leaves the result
 * untouched. The link opens the certificate in the Windows viewer through CertificateViewer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using TorbeRo.Drive.UI.Properties;

namespace TorbeRo.Drive.UI.Dialogs
{
    using CertificateErrorEventArgs = CertificateValidationEventArgs;
    using CertificateProblem = CertificateError;

    [Obfuscation]
    public partial class SSLCertificateActionDialog : Form
    {
        public X509Certificate Cert { get; set; }

        public String Host { get; set; }

        private List<CertificateProblem> m_certificateProblems;

        public List<CertificateProblem> CertificateProblems
        {
            get { return m_certificateProblems; }
            // Host must be set first, because the mismatch text is formatted with it, and a null
            // list throws in the foreach. Each problem ends with a blank line, so [Unknown,
            // CertificateHostMissmatch] gives two messages separated by an empty line. Any other
            // problem kind adds only the blank line.
            set
            {
                m_certificateProblems = value;

                String text = string.Empty;

                foreach (var problem in value)
                {
                    if (problem == CertificateProblem.Unknown)
                    {
                        text += Resources.strNotATrustedCertificateAuthority;
                    }

                    if (problem == CertificateProblem.CertificateHostMissmatch)
                    {
                        text += string.Format(Resources.strDifferentAddressCertificate, Host);
                    }

                    text += Environment.NewLine;
                    text += Environment.NewLine;
                }

                this.txtProblems.Text = text;
            }
        }

        public SSLCertificateActionDialog()
        {
            InitializeComponent();
            this.pic.Image = Resources.warning32;
        }

        public static void ShowCertificateDialog(string dialogCaption, Control dialogOwner, CertificateErrorEventArgs e)
        {
            using (var dlg = new SSLCertificateActionDialog())
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowInTaskbar = false;

                dlg.Cert = e.GetCertificate();
                dlg.Text = dialogCaption;
                // This is set before CertificateProblems because that setter reads Host.
                dlg.Host = e.GetHostName();
                dlg.CertificateProblems = e.GetErrors();

                // The designer makes btnCancel the AcceptButton, so pressing Enter ends in the
                // branch that sets no result.
                var result = dlg.ShowDialog(dialogOwner);
                if (result == DialogResult.OK)
                {
                    e.SetResult(ValidationAction.Accepted);
                }
                else if (result == DialogResult.Ignore)
                {
                    e.SetResult(ValidationAction.SetForTheSession);
                }
            }
        }

        private void llViewCerificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A Win32Exception thrown by the viewer propagates out of this handler.
            CertificateViewer.ShowCertificate(this.Cert, "Certificate");
        }
    }
}
