using System.Xml.Serialization;

namespace TorbeRo.Client.Options {
    /// <summary>
    /// base S3 settings
    /// </summary>
    public abstract class BaseS3Settings : Settings {
        /// <summary>
        /// use SSL for S3 requests ot not    
        /// </summary>
        public bool UseSSL { get; set; }

        /// <summary>
        /// request style
        /// </summary>
        public TorbeRo.Base.HttpUtil.RequestStyle RequestStyle { get; set; }

        /// <summary>
        /// is Server Side Encryption supported
        /// </summary>        
        [XmlIgnore]
        public virtual bool IsServerSideEncryptionSupported {
            // Always true here; virtual so an S3-compatible provider subclass can report it
            // unsupported. XmlIgnore keeps it out of saved settings since it is computed, not
            // configured.
            get { return true; }
        }

        /// <summary>
        /// is Acl supported
        /// </summary>
        public override bool IsAclSupported {
            // Overrides the base Settings value; S3 accounts always report ACL support unless a
            // subclass overrides again.
            get { return true; }
        }
    }
}
