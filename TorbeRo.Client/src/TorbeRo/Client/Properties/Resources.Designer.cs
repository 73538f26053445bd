namespace TorbeRo.Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorbeRo.Client.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string errorSG2000 {
            get {
                return ResourceManager.GetString("errorSG2000", resourceCulture);
            }
        }
        
        internal static string errorSG2001 {
            get {
                return ResourceManager.GetString("errorSG2001", resourceCulture);
            }
        }
        
        internal static string errorSG2002 {
            get {
                return ResourceManager.GetString("errorSG2002", resourceCulture);
            }
        }
        
        internal static string errorSG2003 {
            get {
                return ResourceManager.GetString("errorSG2003", resourceCulture);
            }
        }
        
        internal static string errorSG2004 {
            get {
                return ResourceManager.GetString("errorSG2004", resourceCulture);
            }
        }
        
        internal static string errorSG2005 {
            get {
                return ResourceManager.GetString("errorSG2005", resourceCulture);
            }
        }
        
        internal static string errorSG2007 {
            get {
                return ResourceManager.GetString("errorSG2007", resourceCulture);
            }
        }
        
        internal static string errorSG2008 {
            get {
                return ResourceManager.GetString("errorSG2008", resourceCulture);
            }
        }
        
        internal static string errorSG2009 {
            get {
                return ResourceManager.GetString("errorSG2009", resourceCulture);
            }
        }
        
        internal static string strAccessDenied {
            get {
                return ResourceManager.GetString("strAccessDenied", resourceCulture);
            }
        }
        
        internal static string strAclNotSupported {
            get {
                return ResourceManager.GetString("strAclNotSupported", resourceCulture);
            }
        }
        
        internal static string strAlreadyAdded {
            get {
                return ResourceManager.GetString("strAlreadyAdded", resourceCulture);
            }
        }
        
        internal static string strBucketDoesntExist {
            get {
                return ResourceManager.GetString("strBucketDoesntExist", resourceCulture);
            }
        }
        
        internal static string strByteCountMustBeMoreZero {
            get {
                return ResourceManager.GetString("strByteCountMustBeMoreZero", resourceCulture);
            }
        }
        
        internal static string strChunkSizeMustBeMoreZero {
            get {
                return ResourceManager.GetString("strChunkSizeMustBeMoreZero", resourceCulture);
            }
        }
        
        internal static string strCommand {
            get {
                return ResourceManager.GetString("strCommand", resourceCulture);
            }
        }
        
        internal static string strEmpty {
            get {
                return ResourceManager.GetString("strEmpty", resourceCulture);
            }
        }
        
        internal static string strErrFailedToParseEncryptionHeader_0 {
            get {
                return ResourceManager.GetString("strErrFailedToParseEncryptionHeader_0", resourceCulture);
            }
        }
        
        internal static string strFormatInvalidChunkSize {
            get {
                return ResourceManager.GetString("strFormatInvalidChunkSize", resourceCulture);
            }
        }
        
        internal static string strGenerateMapIsNotImplenented {
            get {
                return ResourceManager.GetString("strGenerateMapIsNotImplenented", resourceCulture);
            }
        }
        
        internal static string strIncorrectDestination {
            get {
                return ResourceManager.GetString("strIncorrectDestination", resourceCulture);
            }
        }
        
        internal static string strMyComputer {
            get {
                return ResourceManager.GetString("strMyComputer", resourceCulture);
            }
        }
        
        internal static string strNoMapFileProvided {
            get {
                return ResourceManager.GetString("strNoMapFileProvided", resourceCulture);
            }
        }
        
        internal static string strNotChunkedFile {
            get {
                return ResourceManager.GetString("strNotChunkedFile", resourceCulture);
            }
        }
        
        internal static string strNotChunkMap {
            get {
                return ResourceManager.GetString("strNotChunkMap", resourceCulture);
            }
        }
        
        internal static string strNotChunkName {
            get {
                return ResourceManager.GetString("strNotChunkName", resourceCulture);
            }
        }
        
        internal static string strPropertyIsAvailableOnBucketOnly {
            get {
                return ResourceManager.GetString("strPropertyIsAvailableOnBucketOnly", resourceCulture);
            }
        }
        
        internal static string strPropertyIsAvailableOnExternalBucketOnly {
            get {
                return ResourceManager.GetString("strPropertyIsAvailableOnExternalBucketOnly", resourceCulture);
            }
        }
        
        internal static string strQManagerWorkerThreadFailed {
            get {
                return ResourceManager.GetString("strQManagerWorkerThreadFailed", resourceCulture);
            }
        }
        
        internal static string strRoot {
            get {
                return ResourceManager.GetString("strRoot", resourceCulture);
            }
        }
        
        internal static string strSG403Exception {
            get {
                return ResourceManager.GetString("strSG403Exception", resourceCulture);
            }
        }
        
        internal static string strSourceNotFound {
            get {
                return ResourceManager.GetString("strSourceNotFound", resourceCulture);
            }
        }
        
        internal static string strStreamIsReadOnly {
            get {
                return ResourceManager.GetString("strStreamIsReadOnly", resourceCulture);
            }
        }
        
        internal static string strStreamWasRewinded {
            get {
                return ResourceManager.GetString("strStreamWasRewinded", resourceCulture);
            }
        }
        
        internal static string strUnsupportedFileType {
            get {
                return ResourceManager.GetString("strUnsupportedFileType", resourceCulture);
            }
        }
        
        internal static string strUploadLimitWarning {
            get {
                return ResourceManager.GetString("strUploadLimitWarning", resourceCulture);
            }
        }
        
        internal static string strYouAreOwner {
            get {
                return ResourceManager.GetString("strYouAreOwner", resourceCulture);
            }
        }
        
        internal static string strFileSystemDoesntSupportAcl {
            get {
                return ResourceManager.GetString("strFileSystemDoesntSupportAcl", resourceCulture);
            }
        }
        
        internal static string AclcannotBeSetOnItemOutsideOfStorage {
            get {
                return ResourceManager.GetString("AclcannotBeSetOnItemOutsideOfStorage", resourceCulture);
            }
        }
    }
}
