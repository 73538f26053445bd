/*
 * Builds a lazily created, process-wide registry that maps each CloudType to its display name,
 * settings class, options control type, icons and an import routine for account settings stored as
 * XML. The registry dictionary is filled once, on the first read of StoragesResources. The two
 * ImageList properties are then built from that dictionary, keyed by the CloudType name. Import
 * routines read named child elements of an XmlNode into a fresh settings instance created from the
 * type passed in. Secrets go through one Settings.Decrypt call, or through two when a master
 * password is given. Several providers share one import routine and one options control and differ
 * only in their settings type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Client.Options;
using TorbeRo.Drive.UI.Controls.Options.Accounts;
using TorbeRo.Drive.UI.Properties;
using System.Collections.Generic;
using System.Xml;

namespace TorbeRo.Drive.UI.Utils
{

    /// <summary>
    /// Static lookup point for per-provider UI resources and XML import logic; all state lives in
    /// three static fields that are filled on first use and then reused.
    /// </summary>
    [global::System.Reflection.Obfuscation]
	public class CloudStorageHelper
	{
        /// <summary>
        /// Stays null until StoragesResources is first read; after that the same dictionary
        /// instance is returned every time.
        /// </summary>
        private static Dictionary<CloudType, StorageResources> m_storagesResources;
        /// <summary>
        /// Filled on first read of ImageList16 from the entries in StoragesResources.
        /// </summary>
        private static ImageList m_imageList16;
        /// <summary>
        /// Filled on first read of ImageList32 from the entries in StoragesResources.
        /// </summary>
        private static ImageList m_imageList32;

        /// <summary>
        /// The first get builds every entry in one pass, and later gets return the cached
        /// dictionary, so changes a caller makes to it are seen by all later callers and by image
        /// lists built afterwards.
        /// </summary>
        public static Dictionary<CloudType, StorageResources> StoragesResources
        {
            get
            {
                // Nothing in this class sets the field back to null, so this block runs at most
                // once per successful build.
                if (m_storagesResources == null)
                {
                    // Dictionary.Add throws on a repeated key, so each CloudType must appear only
                    // once in the sequence below.
                    m_storagesResources = new Dictionary<CloudType, StorageResources>();

                    // The S3 entry reads Name, AWSKey, UseSSL and AWSSecret through
                    // ImportS3Settings and creates an S3Settings instance.
                    m_storagesResources.Add(CloudType.S3, new StorageResources()
                                                              {
                                                                  CloudType = CloudType.S3,
                                                                  SettingsType = typeof (S3Settings),
                                                                  SettingsControlType = typeof (S3Options),
                                                                  DisplayName = "Amazon S3",
                                                                  Image16 = Resources.amazon16,
                                                                  Image32 = Resources.amazon32,
                                                                  ImportAccountSettings = (node, pss) => ImportS3Settings(node, pss, typeof(S3Settings))
                                                              });

                    // OpenStack-style entries read Name, AuthEndpoint, UserName and ApiAccessKey
                    // through ImportOpenStackSettings.
                    m_storagesResources.Add(CloudType.OpenStack, new StorageResources()
                    {
                        CloudType = CloudType.OpenStack,
                        SettingsType = typeof(OpenStackSettings),
                        SettingsControlType = typeof(OpenStackOptions),
                        DisplayName = "OpenStack",
                        Image16 = Resources.stack16,
                        Image32 = Resources.stack32,
                        ImportAccountSettings = (node, pss) => ImportOpenStackSettings(node, pss, typeof(OpenStackSettings))
                    });

                    // This entry reuses the OpenStack import and then also reads an AccountType
                    // element that the other OpenStack-style entries do not have.
                    m_storagesResources.Add(CloudType.RackSpace, new StorageResources()
                    {
                        CloudType = CloudType.RackSpace,
                        SettingsType = typeof(RackSpaceSettings),
                        SettingsControlType = typeof(RackspaceOptions),
                        DisplayName = "Rackspace",
                        Image16 = Resources.rack16,
                        Image32 = Resources.rack32,
                        ImportAccountSettings = (node, pss) =>
                        {
                            // ImportOpenStackSettings casts the new instance to OpenStackSettings,
                            // so the type passed here has to be assignable to it, and the cast to
                            // RackSpaceSettings below relies on the same instance.
                            var settings = ImportOpenStackSettings(node, pss, typeof (RackSpaceSettings));
                            // A missing AccountType element makes the indexer return null and
                            // InnerText throw, and an unknown name makes Enum.Parse throw, because
                            // matching is case-sensitive by default. Either way the error is
                            // logged and the account is still imported with AccountType left as
                            // the constructor set it.
                            try
                            {
                                ((RackSpaceSettings) settings).AccountType =
                                    (AccountType) Enum.Parse(typeof (AccountType), node["AccountType"].InnerText);
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged, not rethrown, so a bad AccountType
                                // never stops the rest of the import.
                                DiagnosticLog.LogError((object)"Failed to parse Rackspace AccountType", ex);
                            }
                            // Returned even after a parse failure, with the fields read by
                            // ImportOpenStackSettings already filled in.
                            return settings;
                        }
                    });

                    // Same control and import routine as OpenStack; only the settings type
                    // differs, and it decides which class Activator creates.
                    m_storagesResources.Add(CloudType.Clodo, new StorageResources()
                    {
                        CloudType = CloudType.Clodo,
                        SettingsType = typeof(ClodoSettings),
                        SettingsControlType = typeof(OpenStackOptions),
                        DisplayName = "Clodo",
                        Image16 = Resources.clodo16,
                        Image32 = Resources.clodo32,
                        ImportAccountSettings = (node, pss) => ImportOpenStackSettings(node, pss, typeof(ClodoSettings))
                    });

                    // Another OpenStack-style entry that differs only in settings type, name and
                    // icons.
                    m_storagesResources.Add(CloudType.Haylix, new StorageResources()
                    {
                        CloudType = CloudType.Haylix,
                        SettingsType = typeof(HaylixSettings),
                        SettingsControlType = typeof(OpenStackOptions),
                        DisplayName = "Haylix",
                        Image16 = Resources.haylix16,
                        Image32 = Resources.haylix32,
                        ImportAccountSettings = (node, pss) => ImportOpenStackSettings(node, pss, typeof(HaylixSettings))
                    });

                    // Another OpenStack-style entry; its key name "HPCloud" becomes the image key
                    // in both image lists.
                    m_storagesResources.Add(CloudType.HPCloud, new StorageResources()
                    {
                        CloudType = CloudType.HPCloud,
                        SettingsType = typeof(HPCloudSettings),
                        SettingsControlType = typeof(OpenStackOptions),
                        DisplayName = "HP Cloud",
                        Image16 = Resources.hpcloud16,
                        Image32 = Resources.hpcloud32,
                        ImportAccountSettings = (node, pss) => ImportOpenStackSettings(node, pss, typeof(HPCloudSettings))
                    });

                    // Scality-style entries are S3 imports plus a ServicePoint element, handled by
                    // ImportScalitySettings.
                    m_storagesResources.Add(CloudType.Scality, new StorageResources()
                                                                   {
                                                                       CloudType = CloudType.Scality,
                                                                       SettingsType = typeof (ScalitySettings),
                                                                       SettingsControlType = typeof (ScalityOptions),
                                                                       DisplayName = "Scality",
                                                                       Image16 = Resources.scality16,
                                                                       Image32 = Resources.scality32,
                                                                       ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof (ScalitySettings))
                                                                   });
                    
                    // Shares the ScalityOptions control and Scality import; ImportScalitySettings
                    // casts to S3Settings, so TiscaliSettings must derive from it.
                    m_storagesResources.Add(CloudType.Tiscali, new StorageResources()
                    {
                        CloudType = CloudType.Tiscali,
                        SettingsType = typeof(TiscaliSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Tiscali",
                        Image16 = Resources.tiscali16,
                        Image32 = Resources.tiscali32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(TiscaliSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Dunkel, new StorageResources()
                    {
                        CloudType = CloudType.Dunkel,
                        SettingsType = typeof(DunkelSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Dunkel",
                        Image16 = Resources.dunkel16,
                        Image32 = Resources.dunkel32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(DunkelSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Seeweb, new StorageResources()
                    {
                        CloudType = CloudType.Seeweb,
                        SettingsType = typeof(SeewebSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Seeweb",
                        Image16 = Resources.seeweb16,
                        Image32 = Resources.seeweb32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(SeewebSettings))
                    });
                    
                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Connectria, new StorageResources()
                    {
                        CloudType = CloudType.Connectria,
                        SettingsType = typeof(ConnectriaSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Connectria",
                        Image16 = Resources.connectria16,
                        Image32 = Resources.connectria32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(ConnectriaSettings))
                    });
                    
                    // Scality-style entry; the DisplayName has no space, unlike most other
                    // multi-word names here.
                    m_storagesResources.Add(CloudType.HostEurope, new StorageResources()
                    {
                        CloudType = CloudType.HostEurope,
                        SettingsType = typeof(HostEuropeSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "HostEurope",
                        Image16 = Resources.hostEurope16,
                        Image32 = Resources.hostEurope32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(HostEuropeSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.GreenQloud, new StorageResources()
                    {
                        CloudType = CloudType.GreenQloud,
                        SettingsType = typeof(GreenQloudSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "GreenQloud",
                        Image16 = Resources.greenQloud16,
                        Image32 = Resources.greenQloud32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(GreenQloudSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.EasyStorage, new StorageResources()
                    {
                        CloudType = CloudType.EasyStorage,
                        SettingsType = typeof(EasyStorageSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Easy Storage",
                        Image16 = Resources.easyStorage16,
                        Image32 = Resources.easyStorage32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(EasyStorageSettings))
                    });

                    // Scality-style entry whose icon resources are named differently from its
                    // display name.
                    m_storagesResources.Add(CloudType.DreamObjects, new StorageResources()
                    {
                        CloudType = CloudType.DreamObjects,
                        SettingsType = typeof(DreamObjectsSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "DreamObjects",
                        Image16 = Resources.dreamhost16,
                        Image32 = Resources.dreamhost32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(DreamObjectsSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Mezeo, new StorageResources()
                    {
                        CloudType = CloudType.Mezeo,
                        SettingsType = typeof(MezeoSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Mezeo",
                        Image16 = Resources.mezeo16,
                        Image32 = Resources.mezeo32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(MezeoSettings))
                    });

                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Walrus, new StorageResources()
                    {
                        CloudType = CloudType.Walrus,
                        SettingsType = typeof(WalrusSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Walrus",
                        Image16 = Resources.walrus16,
                        Image32 = Resources.walrus32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(WalrusSettings))
                    });
                    
                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Cloudian, new StorageResources()
                    {
                        CloudType = CloudType.Cloudian,
                        SettingsType = typeof(CloudianSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Cloudian",
                        Image16 = Resources.cloudian16,
                        Image32 = Resources.cloudian32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(CloudianSettings))
                    });
                    
                    // Scality-style entry differing only in settings type, display name and icons.
                    m_storagesResources.Add(CloudType.Constant, new StorageResources()
                    {
                        CloudType = CloudType.Constant,
                        SettingsType = typeof(ConstantSettings),
                        SettingsControlType = typeof(ScalityOptions),
                        DisplayName = "Constant",
                        Image16 = Resources.constant16,
                        Image32 = Resources.constant32,
                        ImportAccountSettings = (node, pss) => ImportScalitySettings(node, pss, typeof(ConstantSettings))
                    });

                    // The Google import is written inline instead of using a shared helper; it
                    // reads AccessKey and SecretKey, not the AWSKey and AWSSecret element names
                    // that the S3 import expects.
                    m_storagesResources.Add(CloudType.Google, new StorageResources()
                    {
                        CloudType = CloudType.Google,
                        SettingsType = typeof(GoogleSettings),
                        SettingsControlType = typeof (GoogleOptions),
                        DisplayName = "Google",
                        Image16 = Resources.google_16,
                        Image32 = Resources.google_32,
                        ImportAccountSettings = (node, pss) =>
                                                    {
                                                        // Each indexer returns null when its element is
                                                        // missing, so InnerText throws and the import fails;
                                                        // nothing in this lambda catches that.
                                                        var settings = new GoogleSettings
                                                        {
                                                            Name = node["Name"].InnerText,
                                                            AccessKey = node["AccessKey"].InnerText,
                                                            UseSSL = Convert.ToBoolean(node["UseSSL"].InnerText),
                                                        };
                                                        // With a master password, the stored SecretKey is
                                                        // decrypted with that password first and the result
                                                        // is decrypted again with the one-argument overload.
                                                        // With a null or empty password, only the
                                                        // one-argument overload runs.
                                                        if (!string.IsNullOrEmpty(pss))
                                                        {
                                                            // Intermediate result of the password-based Decrypt,
                                                            // passed straight into the second Decrypt call.
                                                            var s =
                                                                Settings.Decrypt(node["SecretKey"].InnerText, pss);
                                                            settings.SecretKey = Settings.Decrypt(s);
                                                        }
                                                        else
                                                        {
                                                            // Single-stage path used when no master password is
                                                            // given.
                                                            settings.SecretKey =
                                                                Settings.Decrypt(node["SecretKey"].InnerText);
                                                        }
                                                        return settings;
                                                    }

                    });
                    // Azure reads Account, SharedKey and an IsDevStoreAccount flag through
                    // ImportAzureSettings.
                    m_storagesResources.Add(TorbeRo.Base.CloudType.Azure, new StorageResources()
                                                        {
                                                            CloudType = CloudType.Azure,
                                                            SettingsType = typeof (AzureSettings),
                                                            SettingsControlType = typeof(AzureOptions),
                                                            DisplayName = "Azure Blob",
                                                            Image16 = Resources.azure16,
                                                            Image32 = Resources.azure32,
                                                            ImportAccountSettings = (node, pss) => ImportAzureSettings(node, pss, typeof (AzureSettings))
                                                        });

                    // No ImportAccountSettings is assigned here, so this entry's delegate field
                    // stays null, and any caller invoking it must check for null first.
                    m_storagesResources.Add(TorbeRo.Base.CloudType.Nirvanix, new StorageResources()
                    {
                        CloudType = CloudType.Nirvanix,
                        SettingsType = typeof(NirvanixSettings),
                        SettingsControlType = typeof(NirvanixOptions),
                        DisplayName = "Nirvanix",
                        Image16 = Resources.nirvanix16,
                        Image32 = Resources.nirvanix32
                    });
                    
                }
                // Returns the cached dictionary; on the first call it now holds every entry added
                // above.
                return m_storagesResources;
            }
        }
        
        /// <summary>
        /// 16-pixel icon list built once from StoragesResources; each image key is the CloudType
        /// name.
        /// </summary>
        public static ImageList ImageList16
        {
            get
            {
                // Built only once, so entries added to StoragesResources after this point never
                // appear in the list.
                if (m_imageList16 == null)
                {
                    m_imageList16 = new ImageList();
                    // ImageList scales images to ImageSize when they are added, so every icon is
                    // shown at 16 by 16.
                    m_imageList16.ImageSize = new Size(16, 16);
                    // 32-bit depth keeps the alpha channel of the icon bitmaps.
                    m_imageList16.ColorDepth = ColorDepth.Depth32Bit;
                    // The key is the enum member name from ToString, for example CloudType.HPCloud
                    // gives "HPCloud", so controls can look up an icon by provider name.
                    foreach (var item in StoragesResources)
                    {
                        // Each provider adds exactly one image here, using its Image16 bitmap.
                        m_imageList16.Images.Add(item.Key.ToString(), item.Value.Image16);
                    }
                }
                return m_imageList16;
            }
        }

        /// <summary>
        /// The 32-pixel list holds up to two images per provider. For S3 these are "S3" and "S3_add".
        /// The "_add" image is only added when ImageAdd32 is set.
        /// </summary>
        public static ImageList ImageList32
        {
            get
            {
                // Built once, like ImageList16, from whatever StoragesResources holds at that
                // moment.
                if (m_imageList32 == null)
                {
                    m_imageList32 = new ImageList();
                    m_imageList32.ImageSize = new Size(32, 32);
                    m_imageList32.ColorDepth = ColorDepth.Depth32Bit;
                    // Iterates the same dictionary as ImageList16, so both lists use the same key
                    // names.
                    foreach (var item in StoragesResources)
                    {
                        // Plain key first, then the optional "_add" variant for the same provider.
                        m_imageList32.Images.Add(item.Key.ToString(), item.Value.Image32);
                        // Entries whose ImageAdd32 is null contribute only their plain key.
                        if (item.Value.ImageAdd32 != null)
                            m_imageList32.Images.Add(item.Key.ToString() + "_add", item.Value.ImageAdd32);
                    }
                }
                return m_imageList32;
            }
        }

        /// <summary>
        /// Creates an instance of settingsType, fills the common OpenStack fields from child
        /// elements of xmlNode and decrypts the API key; the OpenStack, Rackspace and other
        /// OpenStack-style entries use it.
        /// </summary>
        public static Settings ImportOpenStackSettings(XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // Activator needs a public parameterless constructor, and the cast throws
            // InvalidCastException unless settingsType derives from OpenStackSettings.
            var settings = (OpenStackSettings)Activator.CreateInstance(settingsType);
            // A missing child element makes the indexer return null, so this and the following
            // reads throw NullReferenceException when a required element is absent.
            settings.Name = xmlNode["Name"].InnerText;
            settings.AuthEndpoint = xmlNode["AuthEndpoint"].InnerText;
            settings.UserName = xmlNode["UserName"].InnerText;
            // Same two-stage scheme as the other imports: password-based Decrypt first, then the
            // one-argument Decrypt on its output. A null or empty password skips the first stage.
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var s = Settings.Decrypt(xmlNode["ApiAccessKey"].InnerText, masterPassword);
                settings.ApiKey = Settings.Decrypt(s);
            }
            else
            {
                // Without a master password the stored value goes through the one-argument Decrypt
                // only.
                settings.ApiKey = Settings.Decrypt(xmlNode["ApiAccessKey"].InnerText);
            }

            return settings;
        }

        /// <summary>
        /// Creates an instance of settingsType, fills the S3 fields and decrypts AWSSecret;
        /// ImportScalitySettings builds on it, so element names changed here also affect every
        /// Scality-style entry.
        /// </summary>
        public static Settings ImportS3Settings(System.Xml.XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // The cast requires settingsType to be S3Settings or derived from it.
            var settings = (S3Settings)Activator.CreateInstance(settingsType);
            settings.Name = xmlNode["Name"].InnerText;
            settings.AWSKey = xmlNode["AWSKey"].InnerText;
            // Convert.ToBoolean accepts "True" or "false" in any letter case and throws
            // FormatException for other text such as "1", and the exception is not caught here.
            settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);
            // Empty and null master passwords both take the single-stage branch.
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var s = Settings.Decrypt(xmlNode["AWSSecret"].InnerText, masterPassword);
                settings.AWSSecret = Settings.Decrypt(s);
            }
            else
            {
                settings.AWSSecret = Settings.Decrypt(xmlNode["AWSSecret"].InnerText);        
            }
            
            return settings;
        }

        /// <summary>
        /// Runs the full S3 import and then adds ServicePoint, so the XML must hold every S3
        /// element plus ServicePoint.
        /// </summary>
        public static Settings ImportScalitySettings(System.Xml.XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            // The cast back to S3Settings is needed to reach ServicePoint; it succeeds because
            // ImportS3Settings already cast the same instance.
            var settings = (S3Settings)ImportS3Settings(xmlNode, masterPassword, settingsType);
            settings.ServicePoint = xmlNode["ServicePoint"].InnerText;
            return settings;
        }

        /// <summary>
        /// Creates an instance of settingsType, reads the account name and two flags, and decrypts
        /// the shared key with the same one- or two-stage scheme as the other imports.
        /// </summary>
        public static Settings ImportAzureSettings(System.Xml.XmlNode xmlNode, string masterPassword, Type settingsType)
        {
            var settings = (AzureSettings)Activator.CreateInstance(settingsType);
            settings.Name = xmlNode["Name"].InnerText;
            settings.Account = xmlNode["Account"].InnerText;
            settings.UseSSL = Convert.ToBoolean(xmlNode["UseSSL"].InnerText);
            // Same parsing rules as UseSSL; text that is not a boolean throws FormatException.
            settings.IsDevStoreAccount = Convert.ToBoolean(xmlNode["IsDevStoreAccount"].InnerText);
            if (!string.IsNullOrEmpty(masterPassword))
            {
                var s = Settings.Decrypt(xmlNode["SharedKey"].InnerText, masterPassword);
                settings.SharedKey = Settings.Decrypt(s);
            }
            else
            {
                settings.SharedKey = Settings.Decrypt(xmlNode["SharedKey"].InnerText);
            }

            return settings;
        }

	}
    
    /// <summary>
    /// Holds one registry entry describing how the UI shows and imports one cloud provider;
    /// instances are built only through object initializers in StoragesResources.
    /// </summary>
    [global::System.Reflection.Obfuscation]
    public class StorageResources
    {
        /// <summary>
        /// Backing fields for the properties below; the properties get and set them with no checks.
        /// </summary>
        private CloudType m_cloudType;
        private string m_displayName;
        private Type m_settingsControlType;
        private Type m_settingsType;
        private Bitmap m_panelImage16;
        private Bitmap m_image16;
        private Bitmap m_image32;
        private Bitmap m_imageAdd32;
        /// <summary>
        /// Import callback taking the account XmlNode and the master password string and returning
        /// the filled settings; it is a public field, so it is null unless an initializer assigns
        /// it.
        /// </summary>
        public SettingsFactory ImportAccountSettings;

        /// <summary>
        /// Same value as the dictionary key this entry is stored under.
        /// </summary>
        public CloudType CloudType
        {
            get
            {
                return m_cloudType;
            }
            set
            {
                m_cloudType = value;
            }
        }

        /// <summary>
        /// Concrete settings class that the import routine creates through Activator.
        /// </summary>
        public Type SettingsType
        {
            get
            {
                return m_settingsType;
            }
            set
            {
                m_settingsType = value;
            }
        }
        
        /// <summary>
        /// Options control type for this provider; several providers share the same control type.
        /// </summary>
        public Type SettingsControlType
        {
            get
            {
                return m_settingsControlType;
            }
            set
            {
                m_settingsControlType = value;
            }
        }

        /// <summary>
        /// Text shown to the user; it is not used as a lookup key, since the image lists use the
        /// CloudType name instead.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_displayName;
            }
            set
            {
                m_displayName = value;
            }
        }

        public Bitmap PanelImage16
        {
            get
            {
                return m_panelImage16;
            }
            set
            {
                m_panelImage16 = value;
            }
        }

        /// <summary>
        /// Source bitmap for this provider's entry in ImageList16.
        /// </summary>
        public Bitmap Image16
        {
            get
            {
                return m_image16;
            }
            set
            {
                m_image16 = value;
            }
        }

        /// <summary>
        /// Source bitmap for the plain-keyed entry in ImageList32.
        /// </summary>
        public Bitmap Image32
        {
            get
            {
                return m_image32;
            }
            set
            {
                m_image32 = value;
            }
        }

        /// <summary>
        /// When this is not null, ImageList32 also adds this bitmap under the provider key with
        /// "_add" appended.
        /// </summary>
        public Bitmap ImageAdd32
        {
            get
            {
                return m_imageAdd32;
            }
            set
            {
                m_imageAdd32 = value;
            }
        }
    }
    
}
