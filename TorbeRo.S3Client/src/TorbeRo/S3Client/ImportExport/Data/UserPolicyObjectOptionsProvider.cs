namespace TorbeRo.S3Client.ImportExport.Data
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using TorbeRo.S3Client.ImportExport;



    /// <summary>
    /// CancelJob response data container
    /// </summary>
    [Serializable]
    public class CancelJobResponse
    {
        /// <summary>
        /// Used to store a CancelJobResult object during a Decoding operation.
        /// </summary>
        [XmlElement("CancelJobResult")]
        public CancelJobResult CancelJobResult;

        /// <summary>
        /// Used to store the response metadata during a decoding operation
        /// </summary>
        [XmlElement("ResponseMetadata")]
        public ResponseMetadata Metadata;
    }

    /// <summary>
    /// CancelJob result data container
    /// </summary>
    [Serializable]
    public class CancelJobResult
    {
        [XmlElement("Success")]
        public bool Success;
    }

    /// <summary>
    /// Container for CreateJob response. This object is returned by data semantic
    /// layer and is used by command.
    /// </summary>
    [Serializable]
    public class CreateJobResponse
    {
        /// <summary>
        /// Used to store a CreateJobResult object during a Decoding operation.
        /// </summary>
        [XmlElement("CreateJobResult")]
        public CreateJobResult CreateJobResult;

        /// <summary>
        /// Used to store the response metadata during a decoding operation
        /// </summary>
        [XmlElement("ResponseMetadata")]
        public ResponseMetadata Metadata;
    }

    /// <summary>
    /// Data container for CreateJob related results.
    /// </summary>
    [Serializable]
    public class CreateJobResult
    {
        /// <summary>
        /// <para>The unique ID of the job.</para>
        /// </summary>
        [XmlElement("JobId")]
        public String JobId;

        /// <summary>
        /// <para>The address you ship your storage device to, for AWS Import/Export to perform the
        /// desired data transfer job.</para>
        /// </summary>
        [XmlElement("AwsShippingAddress")]
        public String AwsShippingAddress;

        [XmlElement("Signature")]
        public String Signature;

        [XmlElement("SignatureFileContents")]
        public String SignatureFileContents;

        [XmlElement("WarningMessage")]
        public String WarningMessage;

        /// <summary>
        /// A parameter to indicate whether the job is an import into Amazon S3 (value = Import)
        ///  or an export from Amazon S3 (value = Export).
        /// </summary>
        [XmlElement("JobType")]
        public String JobTypeString;

        [XmlIgnore]
        public JobType JobType
        {
            get
            {
                try
                {
                    // Enum.Parse is case-sensitive here, so the element text must match a member
                    // name exactly, for example "Import"; a null string throws
                    // ArgumentNullException, which this catch does not handle.
                    return (JobType)Enum.Parse(typeof(JobType), JobTypeString);
                }
                catch (ArgumentException)
                {
                    // An unknown value is logged and mapped to UNSUPPORTED instead of throwing, so
                    // one unexpected job type does not break reading the whole response.
                    LogFacade.ErrorFormat5("The Job Type '{0}' is not supported.", JobTypeString);
                    return JobType.UNSUPPORTED;
                }
            }
            set
            {
                JobType tmp = value;
                // UNSUPPORTED is only a read-side marker for unknown text and is never written
                // back into the serialized element.
                if (tmp == JobType.UNSUPPORTED)
                {
                    throw new ArgumentOutOfRangeException("JobType");
                }

                // The enum name itself becomes the element text, so the member names must stay
                // equal to the strings the service uses.
                JobTypeString = value.ToString();
            }
        }
    }

    /// <summary>
    /// Data container for error element alone.
    /// </summary>
    [Serializable]
    public class Error
    {
        /// <summary>
        /// Without an XmlElement attribute this field is serialized under its own name, so the
        /// field name must match the element name.
        /// </summary>
        public String Type;

        [XmlElement("Code")]
        public String CodeString;

        public String Message;

        [XmlIgnore]
        public ErrorCode Code
        {
            get
            {
                try
                {
                    // A missing or unknown code falls to UNSUPPORTED only when parsing throws
                    // ArgumentException; a null CodeString throws ArgumentNullException instead.
                    return (ErrorCode)Enum.Parse(typeof(ErrorCode), CodeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The error code '{0}' is not supported.", CodeString);
                    return ErrorCode.UNSUPPORTED;
                }
            }
            set
            {
                ErrorCode tmp = value;
                // Writing UNSUPPORTED is refused so that the marker for unknown codes never
                // reaches the serialized text.
                if (tmp == ErrorCode.UNSUPPORTED)
                {
                    throw new ArgumentOutOfRangeException("Code");
                }

                CodeString = value.ToString();
            }
        }

    }

    /// <summary>
    /// Data container for GetStatusResult.
    /// </summary>
    [Serializable]
    public class GetStatusResponse
    {
        /// <summary>
        /// Get/Set GetStatusResult.
        /// </summary>
        public GetStatusResult GetStatusResult;

        /// <summary>
        /// Get/Set ResponseMetadata.
        /// </summary>
        [XmlElement("ResponseMetadata")]
        public ResponseMetadata Metadata;
    }

    /// <summary>
    /// Data container for GetStatus related results.
    /// </summary>
    [Serializable]
    public class GetStatusResult
    {
        /// <summary>
        /// <para>The address you ship your storage device to, for AWS Import/Export to perform
        /// the desired data transfer job.</para>
        /// </summary>
        public String AwsShippingAddress;

        /// <summary>
        /// <para>The carrier you chose to ship your storage device to, for AWS Import/Export to
        /// perform the desired data transfer job.</para>
        /// </summary>
        public String Carrier;

        /// <summary>
        /// <para>The time when the job was created, as received in CreateJob.</para>
        /// </summary>
        [XmlElement("CreationDate")]
        public String CreateDateString;

        /// <summary>
        /// The raw string is what is serialized; this typed view parses it each time it is read and
        /// throws FormatException when the text has another format.
        /// </summary>
        [XmlIgnore]
        public DateTime CreationDate
        {
            get
            {
                // The format requires whole seconds and a literal Z, for example
                // "2010-05-03T14:20:05Z"; fractional seconds or an offset such as "+01:00" fail to
                // parse.
                return DateTime.ParseExact(CreateDateString,
                    "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // The value is converted to UTC first because the format appends a literal Z
                // without converting; a local 15:00 at UTC+1 is stored as 14:00Z.
                CreateDateString = value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ",
                    System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// <para>Count of errors associated with the job, after your storage device was
        /// processed.</para>
        /// </summary>
        public Int64 ErrorCount;

        /// <summary>
        /// A parameter to indicate whether the job is an import into Amazon S3 (value = Import)
        /// or an export from Amazon S3 (value = Export).
        /// </summary>
        [XmlElement("JobType")]
        public String JobTypeString;

        /// <summary>
        /// <para>The unique ID of the job.</para>
        /// </summary>
        public String JobId;

        /// <summary>
        /// This mirrors the job type handling of CreateJobResult, so an unknown value reads as
        /// UNSUPPORTED and cannot be written back.
        /// </summary>
        [XmlIgnore]
        public JobType JobType
        {
            get
            {
                try
                {
                    return (JobType)Enum.Parse(typeof(JobType), JobTypeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The Job Type '{0}' is not supported.", JobTypeString);
                    return JobType.UNSUPPORTED;
                }
            }
            set
            {
                JobType tmp = value;
                if (tmp == JobType.UNSUPPORTED)
                {
                    throw new ArgumentOutOfRangeException("JobType");
                }

                JobTypeString = value.ToString();
            }
        }

        /// <summary>
        /// <para>The manifest Amazon S3 uses for the data of the job.</para>
        /// </summary>
        [XmlElement("CurrentManifest")]
        public String CurrentManifest;

        /// <summary>
        /// Only this string is serialized; the typed LocationCode below is derived from it on every
        /// read.
        /// </summary>
        [XmlElement("LocationCode")]
        public String LocationCodeString;

        /// <summary>
        /// <para>The status of your storage device in transit.</para>
        /// </summary>
        [XmlIgnore]
        public DeviceLocationStatus LocationCode
        {
            get
            {
                try
                {
                    // An unrecognized device location is logged and reported as UNSUPPORTED, so
                    // callers must handle that member instead of expecting an exception.
                    return (DeviceLocationStatus)Enum.Parse(typeof(DeviceLocationStatus), LocationCodeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The Device Location Status '{0}' is not supported.", LocationCodeString);
                    return DeviceLocationStatus.UNSUPPORTED;
                }
            }
            set
            {
                DeviceLocationStatus tmp = value;
                if (tmp == DeviceLocationStatus.UNSUPPORTED)
                {
                    // UNSUPPORTED is refused so the stored code is always a name that the enum
                    // parse can read back.
                    throw new ArgumentOutOfRangeException("LocationCode");
                }

                LocationCodeString = value.ToString();
            }
        }
        
        /// <summary>
        /// <para>A message describing the state of your storage device location.</para>
        /// </summary>
        public String LocationMessage;

        /// <summary>
        /// <para>The name of the bucket where the log is stored for your job.</para>
        /// </summary>
        public String LogBucket;

        /// <summary>
        /// <para>The key of Amazon S3 object keyname for the log of your job.</para>
        /// </summary>
        public String LogKey;

        /// <summary>
        /// <para>Status of the job.</para>
        /// </summary>
        [XmlElement("ProgressCode")]
        public String ProgressCodeString;

        /// <summary>
        /// Progress status is read from the raw string each time, so setting ProgressCodeString
        /// directly changes what this property returns.
        /// </summary>
        [XmlIgnore]
        public JobProgressStatus ProgressCode
        {
            get
            {
                try
                {
                    return (JobProgressStatus)Enum.Parse(typeof(JobProgressStatus), ProgressCodeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The Job Progress Status '{0}' is not supported.", ProgressCodeString);
                    return JobProgressStatus.UNSUPPORTED;
                }
            }
            set
            {
                JobProgressStatus tmp = value;
                // Writing UNSUPPORTED is refused, keeping the stored progress code parseable.
                if (tmp == JobProgressStatus.UNSUPPORTED)
                {
                    throw new ArgumentOutOfRangeException("ProgressCode");
                }

                ProgressCodeString = value.ToString();
            }
        }

        /// <summary>
        /// <para>A detailed description of the job status.</para>
        /// </summary>
        public String ProgressMessage;

        /// <summary>
        /// <para>The unique ID associated with request.</para>
        /// </summary>
        public String RequestId;

        /// <summary>
        /// <para>The UUID with which you create your Amazon S3 bucket.</para>
        /// </summary>
        public String Signature;

        /// <summary>
        /// <para>A link to the file with the signature.</para>
        /// </summary>
        public String SignatureFileContents;

        /// <summary>
        /// <para>The shipping ID of your device, for one-way only jobs. Null otherwise.</para>
        /// </summary>
        public String TrackingNumber;

        /// <summary>
        /// <para>The warning message that indicates any potential border issues about the job.</para>
        /// </summary>
        public String WarningMessage;
    }

    /// <summary>
    /// Jobs binds to a "Jobs" element whose entries are named "member"; IsTruncated reports whether
    /// more jobs remain beyond this list.
    /// </summary>
    [Serializable]
    public class ListJobsResult
    {
        /// <summary>
        /// <para>Indicates whether the results are truncated. If they are, use the
        /// <i>Token</i> specified in the response to get the next batch of jobs.</para>
        /// </summary>
        public bool IsTruncated;        

        /// <summary>
        /// <para>Information about a specified job.</para>
        /// </summary>
        [XmlArray("Jobs")]
        [XmlArrayItem("member")]
        public List<JobMember> Jobs;
    }
}
