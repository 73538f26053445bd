using System.Reflection;

namespace TorbeRo.S3Client.ImportExport
{
    /// <summary>
    /// Device location status
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DeviceLocationStatus
    {
        /// <remarks/>
        AtAWS,
        /// <remarks/>
        NotReceived,
        /// <remarks/>
        Returned,
        /// <summary>
        /// Unsupported status
        /// </summary>
        UNSUPPORTED
    }

    /// <summary>
    /// Device types
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DeviceTypes
    {
        /// <remarks/>
        externalStorageDevice,
        /// <remarks/>
        usbFlashDrive,
        /// <remarks/>
        sataDrive
    }

    /// <summary>
    /// Import/Export error codes
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ErrorCode
    {
        /// <remarks/>
        BucketPermissionException,
        /// <remarks/>
        CanceledJobIdException,
        /// <remarks/>
        InvalidAccessIdException,
        /// <remarks/>
        InvalidAddressException,
        /// <remarks/>
        InvalidClientTokenIdException,
        /// <remarks/>
        InvalidCustomsException,
        /// <remarks/>
        InvalidFileSystemException,
        /// <remarks/>
        InvalidJobIdException,
        /// <remarks/>
        InvalidManifestFieldException,
        /// <remarks/>
        InvalidParameterException,
        /// <remarks/>
        MalformedManifestException,
        /// <remarks/>
        MissingCustomsException,
        /// <remarks/>
        MissingManifestFieldException,
        /// <remarks/>
        MissingParameterException,
        /// <remarks/>
        MultipleRegionsException,
        /// <remarks/>
        NoSuchBucketException,
        /// <remarks/>
        OptInRequired,
        /// <remarks/>
        SignatureDoesNotMatch,
        /// <remarks/>
        UnableToCancelJobIdExceptionAWS,
        /// <remarks/>
        UnknownOperationException,
        /// <summary>
        /// Unsupported error code
        /// </summary>
        UNSUPPORTED
    }

    /// <summary>
    /// Job progress status
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum JobProgressStatus
    {
        /// <remarks/>
        Canceled,
        /// <remarks/>
        DeviceError,
        /// <remarks/>
        Expired,
        /// <remarks/>
        InProgress,
        /// <remarks/>
        InvalidSignature,
        /// <remarks/>
        MissingDevice,
        /// <remarks/>
        MissingSignature,
        /// <remarks/>
        Pending,
        /// <remarks/>
        Success,
        /// <remarks/>
        SuccessWithErrors,
        /// <remarks/>
        UnsupportedDeviceType,
        /// <remarks/>
        UnsupportedFileFormat,
        /// <remarks/>
        UnsupportedPowerSupply,
        /// <remarks/>
        Complete,
        /// <summary>
        /// Unsupported status
        /// </summary>
        UNSUPPORTED
    }

    /// <summary>
    /// Job type
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum JobType
    {
        /// <remarks/>
        Import,
        /// <remarks/>
        Export,
        /// <summary>
        /// Unsupported job type
        /// </summary>
        UNSUPPORTED
    }

    /// <summary>
    /// Digital signature method
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum SignatureMethod
    {
        /// <summary>
        /// HmacSHA1 method
        /// </summary>
        HmacSHA1 = 0,
        /// <summary>
        /// HmacSHA256 method
        /// </summary>
        HmacSHA256 = 1,
    }
}
