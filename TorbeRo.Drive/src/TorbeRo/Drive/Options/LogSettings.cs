/*
 * Logging options read from XML. Each switch is kept as its raw element text and turned into a
 * bool by a read-only property marked XmlIgnore. LogErrorMessages is on unless its text is exactly
 * "false", while every other switch is on only when its text is exactly "true". Because the
 * comparisons are case-sensitive, "True" leaves the other switches off and "FALSE" leaves error
 * messages on. The level, filters and log folder are kept as stored.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Client;

namespace TorbeRo.Drive.Options
{
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class LogSettings : ILoggingOptions
    {
        /// <summary>
        /// A public field, so XmlSerializer writes and reads it as it does the properties; it
        /// defaults to Error.
        /// </summary>
        public LoggingLevel Level = LoggingLevel.Error;

        [XmlElement("LogErrorMessages")]
        public string LogErrorMessagesString { get; set; }

        [XmlElement("LogDirectoyEnumerationMessages")]
        public string LogDirectoyEnumerationMessagesString { get; set; }

        [XmlElement("LogReadDataMessages")]
        public string LogReadDataMessagesString { get; set; }

        [XmlElement("LogWriteDataMessages")]
        public string LogWriteDataMessagesString { get; set; }

        [XmlElement("LogReadDataHashes")]
        public string LogReadDataHashesString { get; set; }

        [XmlElement("LogOpenCloseMessages")]
        public string LogOpenCloseMessagesString { get; set; }

        [XmlElement("LogObtainingFlieInformation")]
        public string LogObtainingFlieInformationString { get; set; }

        [XmlElement("DoubleAllMessagesToDebugConsole")]
        public string DoubleAllMessagesToDebugConsoleString { get; set; }

        [XmlElement("FileFilter")]
        public string FileFilter { get; set; }

        [XmlElement("CallbackFilter")]
        public string CallbackFilter { get; set; }

        public string LogFolder { get; set; }

        [XmlIgnore]
        public bool LogErrorMessages
        {
            // Worked cases: a missing element (null), "true" or "FALSE" give true; only "false"
            // gives false.
            get { return LogErrorMessagesString != "false"; }
        }

        [XmlIgnore]
        public bool LogDirectoyEnumerationMessages
        {
            // Worked cases: "true" gives true; null, "True" or "1" give false.
            get { return LogDirectoyEnumerationMessagesString == "true"; }
        }

        [XmlIgnore]
        public bool LogReadDataMessages
        {
            get { return LogReadDataMessagesString == "true"; }
        }

        [XmlIgnore]
        public bool LogWriteDataMessages
        {
            get { return LogWriteDataMessagesString == "true"; }
        }

        [XmlIgnore]
        public bool LogReadDataHashes
        {
            get { return LogReadDataHashesString == "true"; }
        }

        [XmlIgnore]
        public bool LogOpenCloseMessages
        {
            get { return LogOpenCloseMessagesString == "true"; }
        }

        [XmlIgnore]
        public bool LogObtainingFlieInformation
        {
            get { return LogObtainingFlieInformationString == "true"; }
        }

        [XmlIgnore]
        public bool DoubleAllMessagesToDebugConsole
        {
            get { return DoubleAllMessagesToDebugConsoleString == "true"; }
        }

        public LogSettings()
        {
            // XmlSerializer runs this constructor before it fills the properties, so a file
            // without the LogErrorMessages element keeps error logging on.
            LogErrorMessagesString = "true";
        }
    }
}
