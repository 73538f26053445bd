using System;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Drive.Options;

namespace TorbeRo.Drive.UI.Options
{
    /// <summary>
    /// The options program's own settings file: its logging, the pinned state of the counters and
    /// operations windows, and what the update check last offered.
    /// </summary>
    [Serializable]
    public class UISettings
    {
        /// <summary>
        /// Defaults to the user's local application data folder. The setter turns null into a new
        /// LogSettings, so Logging never returns null.
        /// </summary>
        private LogSettings m_logging = new LogSettings { LogFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) };
        public LogSettings Logging
        {
            get { return m_logging; }
            set { m_logging = value ?? new LogSettings(); }
        }

        public bool CountersAlwaysOnTop { get; set; }

        public bool QueueAlwaysOnTop { get; set; }

        private bool m_showNewVersionDialog = true;
        public bool ShowNewVersionDialog
        {
            get { return m_showNewVersionDialog; }
            set { m_showNewVersionDialog = value; }
        }

        private string m_lastAcceptedVersion = string.Empty;
        public string LastAcceptedVersion
        {
            get { return m_lastAcceptedVersion; }
            set { m_lastAcceptedVersion = value; }
        }

        /// <summary>
        /// Defaults when the file is missing or can't be read.
        /// </summary>
        public static UISettings Load(string fileName)
        {
            try
            {
                // A missing file returns defaults without a log entry; only a read or parse
                // failure is logged.
                if (File.Exists(fileName))
                {
                    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // XmlSerializer runs the field initializers first, so an element absent
                        // from the file keeps its default, such as ShowNewVersionDialog = true.
                        return (UISettings)new XmlSerializer(typeof(UISettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"Failed to read the program's settings", ex);
            }
            return new UISettings();
        }

        public static void Save(UISettings settings, string fileName)
        {
            try
            {
                // The folder is created first. FileMode.Create then replaces any existing file;
                // failures are logged, not thrown.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    new XmlSerializer(typeof(UISettings)).Serialize(stream, settings);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)"Failed to save the program's settings", ex);
            }
        }
    }
}
