/*
 * Settings for a Walrus server built on S3SettingsBase. It reports the Walrus cloud type, starts
 * with an empty shared-bucket list, names the account by AWSKey and reports versioning support.
 * Clone copies through PopulateFrom, and equality reuses the base comparison.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Specialized;

    using TorbeRo.Base;
    using TorbeRo.Base.FileSystem;

    /// <summary>
    /// Walrus settings for a single S3 server
    /// </summary>
    [Serializable]
    [XmlType("WalrusSettings")]
    public class WalrusSettings : S3SettingsBase
    {
        public WalrusSettings()
            : base()
        {
            SharedToMe = new StringCollection();
        }

        public override CloudType CloudType
        {
            get
            {
                return CloudType.Walrus;
            }
        }


        public override object Clone()
        {
            WalrusSettings inst = new WalrusSettings();
            inst.PopulateFrom(this);
            return inst;
        }

        protected override string UniqueNameProtected
        {
            get { return AWSKey; }
        }

        protected override bool CompareInternal(Settings settings)
        {
            if (settings is WalrusSettings)
            {
                // Only another WalrusSettings can be equal; the field comparison itself is done by
                // the base class.
                return base.CompareInternal(settings);
            }
            return false;
        }

        [XmlIgnore]
        public override bool IsVersioningSupported
        {
            get
            {
                return true;
            }
        }
    }
}
