/*
 * Holds one job entry read from XML and keeps the job type as its raw string, so values missing
 * from the JobType enum still deserialize.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.S3Client.ImportExport;
using TorbeRo.S3Client.ImportExport.Data;

namespace TorbeRo.S3Client.ImportExport.Data
{
    [Serializable]
    public class JobMember
    {
        [XmlElement("JobType")]
        public string JobTypeString;

        public DateTime CreationDate;
        public bool IsCanceled;
        public string JobId;

        /// <summary>
        /// Unknown, empty or missing strings are logged and mapped to UNSUPPORTED instead of
        /// throwing; the setter refuses UNSUPPORTED, so that marker is never written back as a job
        /// type.
        /// </summary>
        [XmlIgnore]
        public JobType JobType
        {
            get
            {
                try
                {
                    return (JobType) Enum.Parse(typeof (JobType), JobTypeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The Job Type '{0}' is not supported.", JobTypeString);
                    return JobType.UNSUPPORTED;
                }
            }
            set
            {
                if (value == JobType.UNSUPPORTED)
                {
                    throw new ArgumentOutOfRangeException("JobType");
                }

                JobTypeString = value.ToString();
            }
        }
    }
}
