/*
 * Named policy with description, resource, IP range, private key string and key pair ID, plus a
 * flag for canned policies; ToString shows the name.
 */
namespace TorbeRo.Client.Options
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Summary description for PolicySettings.
    /// </summary>
    [Serializable]
    [XmlType("Policy")]
    public class PolicySettings: ISettings
    {
        public string Name { get; set; }

        [Obsolete("Use the Clone() method instead.")]
        public void PopulateFrom(ISettings sheep)
        {
            // sheep must be a PolicySettings, or the cast throws. All seven properties are copied
            // as they are, including the private key string.
            PolicySettings onion = (PolicySettings)sheep;
            Name = onion.Name;
            Description = onion.Description;
            Resource = onion.Resource;
            IpRange = onion.IpRange;
            PrivateKey = onion.PrivateKey;
            KeyPairId = onion.KeyPairId;
            IsCanned = onion.IsCanned;
        }

        public string Description { get; set; }

        public string IpRange { get; set; }

        public string Resource { get; set; }

        public string PrivateKey { get; set; }

        public string KeyPairId { get; set; }

        public bool IsCanned { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The parameterless constructor, which XML deserialization needs, makes a non-canned
        /// policy.
        /// </summary>
        public PolicySettings()
            : this(false)
        { 
        }

        public PolicySettings(bool canned)
        {
            IsCanned = canned;
        }
    }
}
