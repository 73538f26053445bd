namespace TorbeRo.AzureClient.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан с помощью класса StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorbeRo.AzureClient.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Aborted.
        /// </summary>
        internal static string strAborted {
            get {
                return ResourceManager.GetString("strAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Account name cannot be blank.
        /// </summary>
        internal static string strAccountNameCannotBeBlank {
            get {
                return ResourceManager.GetString("strAccountNameCannotBeBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All Files|*.*.
        /// </summary>
        internal static string strAllFiles {
            get {
                return ResourceManager.GetString("strAllFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed account data already added with this name.
        /// </summary>
        internal static string strAlreadyAdded {
            get {
                return ResourceManager.GetString("strAlreadyAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Calculating MD5 for non seekable streams not implemented.
        /// </summary>
        internal static string strCalculatingMD5HashForNonSeakableStreamIsNotImplmented {
            get {
                return ResourceManager.GetString("strCalculatingMD5HashForNonSeakableStreamIsNotImplmented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Calculated MD5.
        /// </summary>
        internal static string strCalculedMD5 {
            get {
                return ResourceManager.GetString("strCalculedMD5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на root container.
        /// </summary>
        internal static string strCapacityItemRoot {
            get {
                return ResourceManager.GetString("strCapacityItemRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Encryption/Compression not supported for page blobs.
        /// </summary>
        internal static string strCompressionEncryptionNotSupportedForPageBlobs {
            get {
                return ResourceManager.GetString("strCompressionEncryptionNotSupportedForPageBlobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Container name is not valid DNS name: {0}.
        /// </summary>
        internal static string strContainerNameIsNotValidDNS {
            get {
                return ResourceManager.GetString("strContainerNameIsNotValidDNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Empty.
        /// </summary>
        internal static string strEmpty {
            get {
                return ResourceManager.GetString("strEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed.
        /// </summary>
        internal static string strFailed {
            get {
                return ResourceManager.GetString("strFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse ACL.
        /// </summary>
        internal static string strFailedParseACL {
            get {
                return ResourceManager.GetString("strFailedParseACL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse ACL Principal.
        /// </summary>
        internal static string strFailedParseACLPrincipal {
            get {
                return ResourceManager.GetString("strFailedParseACLPrincipal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse blob.
        /// </summary>
        internal static string strFailedParseBlob {
            get {
                return ResourceManager.GetString("strFailedParseBlob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse blobk list.
        /// </summary>
        internal static string strFailedParseBlockList {
            get {
                return ResourceManager.GetString("strFailedParseBlockList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse Container data.
        /// </summary>
        internal static string strFailedParseContainerData {
            get {
                return ResourceManager.GetString("strFailedParseContainerData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to parse ListContainerResult.
        /// </summary>
        internal static string strFailedParsListContainerResult {
            get {
                return ResourceManager.GetString("strFailedParsListContainerResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File is pending.
        /// </summary>
        internal static string strFilePending {
            get {
                return ResourceManager.GetString("strFilePending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File is unavailable.
        /// </summary>
        internal static string strFileUnavailable {
            get {
                return ResourceManager.GetString("strFileUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid byte length. Expected {0} bytes but received {1} bytes..
        /// </summary>
        internal static string strFormatByteLenthMisMatch {
            get {
                return ResourceManager.GetString("strFormatByteLenthMisMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot parse string: {0}.
        /// </summary>
        internal static string strFormatCannotParseString {
            get {
                return ResourceManager.GetString("strFormatCannotParseString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot find field: {0}.
        /// </summary>
        internal static string strFormatFieldNotFound {
            get {
                return ResourceManager.GetString("strFormatFieldNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid CannedAcl value: {0}.
        /// </summary>
        internal static string strFormatInvalidCannedACl {
            get {
                return ResourceManager.GetString("strFormatInvalidCannedACl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid chunk size value: {0}.
        /// </summary>
        internal static string strFormatInvalidChunkSize {
            get {
                return ResourceManager.GetString("strFormatInvalidChunkSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid chunk size value: {0}. Use value in kB.
        /// </summary>
        internal static string strFormatInvalidChunkSizekB {
            get {
                return ResourceManager.GetString("strFormatInvalidChunkSizekB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid request header value {0}..
        /// </summary>
        internal static string strFormatInvalidHeaderValue {
            get {
                return ResourceManager.GetString("strFormatInvalidHeaderValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid method: {0}.
        /// </summary>
        internal static string strFormatInvalidMethod {
            get {
                return ResourceManager.GetString("strFormatInvalidMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Logging bucket should be associated with same datacenter as source bucket ({0} - {1}).
        /// </summary>
        internal static string strFormatLogBucjetDifferentDataCenter {
            get {
                return ResourceManager.GetString("strFormatLogBucjetDifferentDataCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Calculated md5 hash does not match return by service. Calculated: {0}, Service: {1}..
        /// </summary>
        internal static string strFormatMD5MisMatch {
            get {
                return ResourceManager.GetString("strFormatMD5MisMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid decryption password.
        /// </summary>
        internal static string strInvalidDecryptionPassword {
            get {
                return ResourceManager.GetString("strInvalidDecryptionPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property is available on container only.
        /// </summary>
        internal static string strPropertyIsAvailableOnContainerOnly {
            get {
                return ResourceManager.GetString("strPropertyIsAvailableOnContainerOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property is available on External container only.
        /// </summary>
        internal static string strPropertyIsAvailableOnExternalContainerOnly {
            get {
                return ResourceManager.GetString("strPropertyIsAvailableOnExternalContainerOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reason.
        /// </summary>
        internal static string strReason {
            get {
                return ResourceManager.GetString("strReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на root.
        /// </summary>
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Storage key cannot be blank.
        /// </summary>
        internal static string strSharedKeyCannotBeBlank {
            get {
                return ResourceManager.GetString("strSharedKeyCannotBeBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The specified container doesn't exist..
        /// </summary>
        internal static string strSpecifiedContainerDoNotExist {
            get {
                return ResourceManager.GetString("strSpecifiedContainerDoNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unaligned file - {0}..
        /// </summary>
        internal static string strUnalignedFile {
            get {
                return ResourceManager.GetString("strUnalignedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Azure services （REST protocol） and the client (GUI... etc) have limit 64MB upload size..
        /// </summary>
        internal static string strUploadLimitWarning {
            get {
                return ResourceManager.GetString("strUploadLimitWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You are owner of this container.
        /// </summary>
        internal static string strYouAreOwner {
            get {
                return ResourceManager.GetString("strYouAreOwner", resourceCulture);
            }
        }
    }
}
