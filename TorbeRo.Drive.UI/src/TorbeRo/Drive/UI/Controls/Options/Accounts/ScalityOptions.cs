/*
 * Edits the connection settings of several cloud account types that all share the S3SettingsBase
 * shape: name, service point, access key, secret key and SSL flag. CreateNewSettings builds a
 * fresh settings object for the current AccountCloudType, prefilled with that type's default
 * service point. Init copies a settings object into the controls, and ApplySettings writes the
 * control values back to one. IsValid reports whether all four text fields hold non-blank text,
 * and the constructor hooks the three text boxes from the designer part to the shared
 * textBox_TextChanged handler.
 */
namespace TorbeRo.Drive.UI.Controls.Options.Accounts
{
    using System.Windows.Forms;

    using TorbeRo.Base;
    using System;
    using System.Reflection;
    using TorbeRo.Client.Options;

    /// <summary>
    /// Options for scality account
    /// </summary>
    [Obfuscation]
    public partial class ScalityOptions : BaseAccountOptions
    {
        /// <summary>
        /// Returns true if the dialog values are valid
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Each field is trimmed before the check, so a value of only spaces counts as
                // missing; the first blank field returns false and the later checks are skipped.
                if (string.IsNullOrEmpty(this.txtName.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(this.txtServicePoint.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(this.txtAccessKey.Text.Trim()))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(this.txtSecurityKey.Text.Trim()))
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Ctor for the scality options.
        /// </summary>
        public ScalityOptions()
        {
            // InitializeComponent must run first because it creates the three text boxes;
            // subscribing before it would throw a NullReferenceException. txtName is not wired in
            // this constructor.
            InitializeComponent();
            txtServicePoint.TextChanged += new EventHandler(textBox_TextChanged);
            txtAccessKey.TextChanged += new EventHandler(textBox_TextChanged);
            txtSecurityKey.TextChanged += new EventHandler(textBox_TextChanged);
        }

        /// <summary>
        /// Factory method to create new settings object.
        /// Every derived class should implement this method.
        /// </summary>
        /// <returns>Expected to return new settings object.</returns>
        protected override Settings CreateNewSettings()
        {
            S3SettingsBase settings;

            // Each supported cloud type gets its own settings class and default service point. Any
            // other AccountCloudType value falls to the default branch and throws
            // NotSupportedException, so a new type needs its own case here.
            switch (AccountCloudType)
            {
                case CloudType.Scality:
                    settings = new ScalitySettings {ServicePoint = "demo.scality.com"};
                    break;
                case CloudType.Dunkel:
                    settings = new DunkelSettings {ServicePoint = "dcs.dunkel.de"};
                    break;
                case CloudType.Tiscali:
                    settings = new TiscaliSettings {ServicePoint = "storage.tiscali.it"};
                    break;
                case CloudType.HostEurope:
                    settings = new HostEuropeSettings {ServicePoint = "cs.hosteurope.de"};
                    break;
                case CloudType.Seeweb:
                    settings = new SeewebSettings {ServicePoint = "seewebstorage.it"};
                    break;
                case CloudType.Connectria:
                    settings = new ConnectriaSettings { ServicePoint = "rs2.connectria.com" };
                    break;
                case CloudType.Mezeo:
                    settings = new MezeoSettings { ServicePoint = "iopbam.mezeo.net" };
                    break;
                case CloudType.Walrus:
                    // This case and the next one also set UseSSL, so Init shows the SSL box
                    // checked for a new account of these types. The other cases leave UseSSL at
                    // the settings class's own default.
                    settings = new WalrusSettings { ServicePoint = "epc.eucalyptus.com:8773/services/Walrus", UseSSL = true };
                    break;
                case CloudType.GreenQloud:
                    settings = new GreenQloudSettings { ServicePoint = "s.greenqloud.com", UseSSL = true };
                    break;
                case CloudType.Cloudian:
                    settings = new CloudianSettings { ServicePoint = "s3.gemini-technologies.com:18080" };
                    break;
                case CloudType.Constant:
                    settings = new ConstantSettings { ServicePoint = "s3.constant.com" };
                    break;
                case CloudType.EasyStorage:
                    settings = new EasyStorageSettings { ServicePoint = "es.tcloudbiz.com" };
                    break;
                case CloudType.DreamObjects:
                    settings = new DreamObjectsSettings { ServicePoint = "objects.dreamhost.com" };
                    break;
                case CloudType.Aruba:
                    settings = new ArubaSettings { ServicePoint = "r1-it.storage.cloud.it" };
                    break;
                default:
                    throw new NotSupportedException(String.Format("The Scality account of type {0} is not supported.",
                        AccountCloudType));
            }

            // An explicit cast compiles whatever the relation between the two types, and throws
            // InvalidCastException at run time if the object is not a Settings.
            return (Settings) settings;
        }

        /// <summary>
        /// Inits the dialog with the settings.
        /// </summary>
        /// <param name="settings"></param>
        protected override void Init(Settings settings)
        {
            // The cast requires an S3SettingsBase, such as one made by CreateNewSettings; any
            // other Settings type throws InvalidCastException here.
            S3SettingsBase scalitySettings = (S3SettingsBase)settings;

            txtName.Text = scalitySettings.Name;
            txtServicePoint.Text = scalitySettings.ServicePoint;
            txtAccessKey.Text = scalitySettings.AWSKey;
            txtSecurityKey.Text = scalitySettings.AWSSecret;
            chkUseSSL.Checked = scalitySettings.UseSSL;
        }

        /// <summary>
        /// Applies the values from the dialog controls to settings.
        /// </summary>
        /// <param name="settings"></param>
        protected override void ApplySettings(Settings settings)
        {
            S3SettingsBase scalitySettings = (S3SettingsBase)settings;

            // Only the name is trimmed. The service point and both keys are stored exactly as
            // typed, so surrounding spaces are kept even though IsValid ignores them in its blank
            // check.
            scalitySettings.Name = txtName.Text.Trim();
            scalitySettings.ServicePoint = txtServicePoint.Text;
            scalitySettings.AWSKey = txtAccessKey.Text;
            scalitySettings.AWSSecret = txtSecurityKey.Text;
            scalitySettings.UseSSL = chkUseSSL.Checked;
        }
    }
}
