/*
 * Wraps log4net loggers in a class that owns one private logger hierarchy, keeps recent events in
 * memory, writes to an optional size-rolled file, and raises a static event for every warning,
 * error and fatal call. The static constructor builds the hierarchy with two in-memory appenders.
 * Setting LogFileName adds the file appender, and setting LoggingLevel moves that appender's
 * threshold and size cap. Because the root level is All, events below the file threshold still
 * land in memory, and a fatal call or SaveInMemoryEvents replays them into the file by lowering
 * the level while they are written. GetEnvironmentInfo assembles a text report of the OS,
 * hardware, process, security products and installed files from WMI, the registry and the process
 * object. All settings are static, so every logger instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using log4net.Appender;
using System.IO;
using log4net.Layout;
using System.Reflection;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Threading;
using log4net.Plugin;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Core;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using log4net;
using System.Security.Permissions;
using TorbeRo.Base;
using TorbeRo.Base.Properties;
using System.Security.Principal;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Security;

namespace TorbeRo.Base {
    /// <summary>
    /// Instances are made only through GetLogger, because the constructor is private. Each wraps a
    /// logger taken from the shared static hierarchy.
    /// </summary>
    public class TordaFenLogger : LogImpl
    {
        /// <summary>
        /// Wrappers handed out so far. GetLogger searches this list under getLoggerLock, so a name
        /// always maps to the first wrapper made for it.
        /// </summary>
        private static readonly List<TordaFenLogger> CurrentLoggers = new List<TordaFenLogger>();

        /// <summary>
        /// Built on first use by GetDefaultLayout and then shared by the file appender and
        /// GetInMemoryEvents.
        /// </summary>
        private static PatternLayout m_defaultLayout;

        private static Object getLoggerLock = new Object();

        /// <summary>
        /// Bit flags, so several detected runtime versions can be combined into one value by
        /// GetInstalledFrameworks.
        /// </summary>
        [Flags]
        public enum FrameworkFlags
        {
            None = 0,
            V1 = 1,
            V2 = 2,
            V3 = 4,
            V4 = 8,
            V45 = 16
        };

        /// <summary>
        /// Cached result of GetInstalledFrameworks. None also means "not computed yet", so a
        /// machine where no check succeeds is probed again on every call.
        /// </summary>
        private static FrameworkFlags m_framework = FrameworkFlags.None;
        /// <summary>
        /// Cached processor count. The value -1 means it has not been read yet or the WMI query
        /// failed, and GetProcessorsCount tries again in both cases.
        /// </summary>
        private static int m_processorsCount = -1;

        /// <summary>
        /// Win32 call that returns the count of GUI handles a process holds.
        /// GetGuiResourcesGDICount passes flag 0, which selects GDI objects.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// Shared level that sets the file threshold and the Debug and Trace gates on every
        /// instance. It starts at Warning.
        /// </summary>
        private static LoggingLevel loggingLevel = LoggingLevel.Warning;
        public static LoggingLevel LoggingLevel
        {
            get { return loggingLevel; }
            set
            {
                // Assigning the same value does nothing, so the appender is not re-activated
                // needlessly.
                if (loggingLevel != value)
                {
                    loggingLevel = value;

                    // Without a file appender only the field changes, and InitializeFileAppener
                    // reads it later. With one, the new threshold and size cap need
                    // ActivateOptions before they take effect.
                    if (fileAppender != null)
                    {
                        fileAppender.Threshold = GetLevel(LoggingLevel);
                        SetMaxFileSize(value);

                        fileAppender.ActivateOptions();
                    }
                }
            }
        }

        private static string logFileName;
        public static string LogFileName
        {
            get { return logFileName; }
            set
            {
                logFileName = value;

                // Any difference in the name, compared ordinally and so case-sensitively, detaches
                // the current appender from the root so that a new one is built for the new path.
                // Assigning null or an empty string also detaches it and leaves file logging off.
                if (fileAppender != null && string.CompareOrdinal(value, fileAppender.File) != 0)
                {
                    repository.Root.RemoveAppender(fileAppender);

                    fileAppender = null;
                }

                // A new appender is created only for a non-empty name. It reads logFileName, which
                // was stored above, so it opens the new path.
                if (fileAppender == null && !string.IsNullOrEmpty(value))
                {
                    InitializeFileAppener();
                }

                // Final check: if the appender's stored path still differs from the requested name
                // ignoring case, it is pointed at the name and re-activated.
                if (fileAppender != null && string.Compare(fileAppender.File, logFileName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    fileAppender.File = logFileName;
                    fileAppender.ActivateOptions();
                }
            }
        }

        /// <summary>
        /// Capacity given to both memory buffers. The InMemoryEventListSize setter passes later
        /// changes on to them.
        /// </summary>
        static int inMemoryEventListSize = 500;


        /// <summary>
        /// Private log4net hierarchy created in the static constructor. Every logger, appender and
        /// replay in this class goes through its root.
        /// </summary>
        static private Hierarchy repository;
        /// <summary>
        /// Null until LogFileName is set to a non-empty value. LoggingLevel, SetMaxFileSize and
        /// Stop each check it for null.
        /// </summary>
        static private RollingFileAppender fileAppender;
        /// <summary>
        /// Buffer of recent events. Fatal calls and SaveInMemoryEvents replay it into the file and
        /// then clear it.
        /// </summary>
        static private RollingMemoryAppender rollingMemoryAppender;
        /// <summary>
        /// Second buffer that receives the same events. Nothing in this class clears it, and
        /// GetInMemoryEvents renders it.
        /// </summary>
        static private RollingMemoryAppender rollingMemoryAppenderForLastEvents;

        /// <summary>
        /// Adds a console appender at Info and above to the root. Each call adds one more, so two
        /// calls print every message twice. Throws if the hierarchy does not exist.
        /// </summary>
        public static void InitializeConsoleAppener()
        {
            if (repository != null)
            {
                PatternLayout patternLayout = new PatternLayout();
                patternLayout.ConversionPattern = Resources.TordaFenLoggerLayout_BaseLayout;
                // IgnoresException true tells log4net that the layout does not render exceptions,
                // so the appender writes the exception text after the formatted line.
                patternLayout.IgnoresException = true;
                patternLayout.ActivateOptions();

                ConsoleAppender consoleAppender = new ConsoleAppender();
                consoleAppender.Threshold = log4net.Core.Level.Info;
                consoleAppender.ActivateOptions();
                consoleAppender.Layout = patternLayout;

                repository.Root.AddAppender(consoleAppender);
            }
            else
            {
                throw new Exception(Resources.TordaFenLoggerLayout_ConsoleAppenderException);
            }
        }


        /// <summary>
        /// Creates the layout on the first call and returns that same instance on every later call.
        /// </summary>
        private static PatternLayout GetDefaultLayout()
        {
            if (m_defaultLayout == null)
            {
                m_defaultLayout = new PatternLayout();

                m_defaultLayout.ConversionPattern = Resources.TordaFenLogger_DefaulLayout;
                m_defaultLayout.IgnoresException = true;
                m_defaultLayout.ActivateOptions();
            }

            return m_defaultLayout;
        }

        /// <summary>
        /// Does nothing if the hierarchy is missing or an appender already exists. It is reached
        /// from the LogFileName setter after a non-empty name has been stored.
        /// </summary>
        private static void InitializeFileAppener()
        {
            if (repository != null && fileAppender == null)
            {
                fileAppender = new RollingFileAppender();

                fileAppender.Encoding = Encoding.UTF8;
                // Without a stored name, File is given an empty string instead of null.
                if (!string.IsNullOrEmpty(LogFileName))
                    fileAppender.File = LogFileName;
                else
                    fileAppender.File = string.Empty;

                fileAppender.AppendToFile = true;
                fileAppender.ImmediateFlush = true;
                fileAppender.Name=Resources.TordaFenLogger_DefaultAppenderName;
                fileAppender.Layout = GetDefaultLayout();
                // MinimalLock opens and closes the file around each write, so the file is not held
                // open between writes.
                fileAppender.LockingModel = new FileAppender.MinimalLock();
                fileAppender.Threshold = GetLevel(LoggingLevel);
                // With size-based rolling and one backup, a full file is renamed once and an older
                // backup is discarded. StaticLogFileName keeps the active file under the
                // configured name.
                fileAppender.MaxSizeRollBackups = 1;
                fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                fileAppender.StaticLogFileName = true;
                // SetMaxFileSize works only once fileAppender is assigned, which is why it runs
                // here, after construction and before activation.
                SetMaxFileSize(LoggingLevel);

                fileAppender.ActivateOptions();

                repository.Root.AddAppender(fileAppender);
            }
        }

        /// <summary>
        /// Changing the size also resizes both memory buffers. Both are created together in the
        /// static constructor, so checking one of them covers both.
        /// </summary>
        public static int InMemoryEventListSize {
            get { return inMemoryEventListSize; }
            set
            {
                inMemoryEventListSize = value;
                if (rollingMemoryAppender!=null)
                {
                    rollingMemoryAppender.EventListSize=value;
                    rollingMemoryAppenderForLastEvents.EventListSize = value;
                }
            }
        }

        /// <summary>
        /// Runs once, before any static member is used. It builds the hierarchy, sets the root
        /// level to All so every event reaches the appenders whatever the file threshold, and
        /// attaches two memory buffers that share one layout. The file appender is not created
        /// here; it appears only when LogFileName is set.
        /// </summary>
        static TordaFenLogger() {
            // Fixing message, thread name and exception captures them when the event is logged, so
            // buffered events keep the right text and thread when they are replayed later from
            // another thread.
            FixFlags defaultFixValue = (FixFlags) (FixFlags.Message | FixFlags.ThreadName | FixFlags.Exception);

            repository = new Hierarchy();
            repository.Name = Resources.TordaFenLoggerLayout_RepositoryName;
            repository.Root.Level = Level.All;

            rollingMemoryAppender = new RollingMemoryAppender();
            rollingMemoryAppender.Fix = defaultFixValue;
            // Threshold All keeps every event the logger passes, including those the file appender
            // will drop.
            rollingMemoryAppender.Threshold = Level.All;

            PatternLayout patternAppenderLayout = new PatternLayout();
            patternAppenderLayout.ConversionPattern = Resources.TordaFenLoggerLayout_PatternAppenderLayout;
            patternAppenderLayout.ActivateOptions();

            rollingMemoryAppender.EventListSize = InMemoryEventListSize;
            rollingMemoryAppender.Layout = patternAppenderLayout;

            rollingMemoryAppender.ActivateOptions();

            rollingMemoryAppenderForLastEvents = new RollingMemoryAppender();
            rollingMemoryAppenderForLastEvents.Threshold = Level.All;
            rollingMemoryAppenderForLastEvents.Fix = defaultFixValue;
            rollingMemoryAppenderForLastEvents.EventListSize = InMemoryEventListSize;

      
            rollingMemoryAppenderForLastEvents.Layout = patternAppenderLayout;
            rollingMemoryAppenderForLastEvents.ActivateOptions();

            // Both buffers hang on the root, so events from every named logger in the hierarchy
            // reach them.
            repository.Root.AddAppender(rollingMemoryAppenderForLastEvents);

            repository.Root.AddAppender(rollingMemoryAppender);
            repository.Configured = true;
        }

        /// <summary>
        /// Wraps the log4net logger taken from the shared hierarchy. Callers reach it only through
        /// GetLogger.
        /// </summary>
        private TordaFenLogger(ILogger logger) : base(logger)
        {
            inMemoryEventListSize = 200;        
        }

        /// <summary>
        /// Returns the wrapper already made for this exact name, compared case-sensitively, or
        /// creates one from the hierarchy and caches it. The lock stops two threads from adding two
        /// wrappers for the same name. The search is linear in the number of names seen so far.
        /// </summary>
        public static TordaFenLogger GetLogger(string name) {
          lock (getLoggerLock)
          {
            foreach (var l in CurrentLoggers)
            {
                if (string.Compare(l.Name, name, false) == 0)
                  return l;
            }

            var logger = repository.GetLogger(name);
            var result = new TordaFenLogger(logger);
            CurrentLoggers.Add(result);

            return result;
          }
        }

        /// <summary>
        /// Replays buffered events into the file when the current level would have filtered some of
        /// them. At Debug it does nothing, because the file already took every buffered event. With
        /// an empty buffer the level is left untouched.
        /// </summary>
        public static void SaveInMemoryEvents(LoggingLevel desiredLevel = LoggingLevel.Debug) {
            if (LoggingLevel != LoggingLevel.Debug) {
                var events = rollingMemoryAppender.GetEvents();

                if (events.Length > 0) {
                    var level = LoggingLevel;

                    // Lowering the level through the property also lowers the file threshold, so
                    // events at or above desiredLevel pass into the file during the loop, and the
                    // old level is restored afterwards. Example: at level Warning with
                    // desiredLevel Debug, a buffered Info event is written, then the threshold
                    // returns to Warn.
                    LoggingLevel = desiredLevel;

                    foreach (var e in events) {
                        // Each event goes through the hierarchy to every root appender, not only
                        // to the file.
                        repository.Log(e);
                    }

                    LoggingLevel = level;

                    // Clearing after the replay stops the same events from being written again by
                    // the next save or fatal call.
                    rollingMemoryAppender.Clear();
                }
            }
        }

        /// <summary>
        /// Maps the application level to the log4net level. NoLog maps to Off, which blocks the
        /// file completely, and any value not listed falls back to Info.
        /// </summary>
        static private Level GetLevel(LoggingLevel level) {
            switch (level) {
                case LoggingLevel.Trace:
                    return Level.Trace;
                case LoggingLevel.Debug:
                    return Level.Debug;
                case LoggingLevel.Error:
                    return Level.Error;
                case LoggingLevel.Fatal:
                    return Level.Fatal;
                case LoggingLevel.Info:
                    return Level.Info;
                case LoggingLevel.Warning:
                    return Level.Warn;
                case LoggingLevel.NoLog:
                    return Level.Off;
                default:
                    return Level.Info;
            }
        }

        /// <summary>
        /// Raises ErrorMessageOccurred even when fatal logging is disabled. When it is enabled, the
        /// buffered events the file skipped are written first, then the fatal message, and the
        /// buffer is cleared so the next fatal call does not repeat them.
        /// </summary>
        public override void Fatal(object message) {
            OnError(LoggingLevel.Fatal, message, null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.Fatal(message);

                rollingMemoryAppender.Clear();
            }
        }

        /// <summary>
        /// Same sequence as Fatal(object), with the exception passed to both the event handlers and
        /// the log entry.
        /// </summary>
        public override void Fatal(object message, Exception exception) {
            OnError(LoggingLevel.Fatal, message, exception);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.Fatal(message, exception);

                rollingMemoryAppender.Clear();
            }
        }

        /// <summary>
        /// The message is formatted once here for the handlers and again by log4net. A format
        /// string that does not match its arguments throws from string.Format before anything is
        /// logged.
        /// </summary>
        public override void FatalFormat(string format, params object[] args) {
            OnError(LoggingLevel.Fatal, string.Format(format, args), null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.FatalFormat(format, args);

                rollingMemoryAppender.Clear();
            }
        }

        public override void FatalFormat(string format, object arg0) {
            OnError(LoggingLevel.Fatal, string.Format(format, arg0), null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.FatalFormat(format, arg0);
                rollingMemoryAppender.Clear();
            }
        }

        public override void FatalFormat(string format, object arg0, object arg1) {
            OnError(LoggingLevel.Fatal, string.Format(format, arg0, arg1), null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.FatalFormat(format, arg0, arg1);
                rollingMemoryAppender.Clear();
            }
        }

        public override void FatalFormat(string format, object arg0, object arg1, object arg2) {
            OnError(LoggingLevel.Fatal, string.Format(format, arg0, arg1, arg2), null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.FatalFormat(format, arg0, arg1, arg2);
                rollingMemoryAppender.Clear();
            }
        }

        /// <summary>
        /// The provider is used for both formatting passes, so the handlers and the log see the
        /// same culture-specific text.
        /// </summary>
        public override void FatalFormat(IFormatProvider provider, string format, params object[] args) {
            OnError(LoggingLevel.Fatal, string.Format(provider, format, args), null);

            if (IsFatalEnabled) {
                LogPreviousMessagesOnFatalError();

                base.FatalFormat(provider, format, args);

                rollingMemoryAppender.Clear();
            }
        }

        /// <summary>
        /// Returns the whole buffer if at least one event in it is below the current file
        /// threshold, and an empty array otherwise. Example: at threshold Warn, a buffer with one
        /// Info and one Error event returns both events, while a buffer holding only Error events
        /// returns none.
        /// </summary>
        static private LoggingEvent[] GetNotSavedEvents() {
            var normalLvalue=GetLevel(LoggingLevel).Value;
            bool showAll = false;
            var events = rollingMemoryAppender.GetEvents();
            foreach (var e in events) {
                // log4net level values rise with severity, so a lower value means the file
                // appender filtered this event out.
                if (e.Level.Value<normalLvalue) {
                    showAll = true;
                    break;
                }
            }

            if (showAll)
                return events;
            else
                return new LoggingEvent[0];
        }

        /// <summary>
        /// Writes the buffered events ahead of a fatal message. At NoLog the file accepts nothing.
        /// At Debug, Trace calls are blocked by IsTraceEnabled, so every buffered event already
        /// reached the file. Both cases are therefore skipped.
        /// </summary>
        private void LogPreviousMessagesOnFatalError() {
            if (LoggingLevel != LoggingLevel.NoLog && LoggingLevel != LoggingLevel.Debug) {
                var events = GetNotSavedEvents();

                if (events.Length>0) {
                    var level = LoggingLevel;

                    // Dropping the level moves the file threshold to Debug, so every replayed
                    // event from Debug up passes. A marker fatal line goes out first to set the
                    // replayed block apart in the file.
                    LoggingLevel = LoggingLevel.Debug;

                    base.Fatal(Resources.TordaFenLogger_LoggingLevelChangedMessage);

                    for (int i = 0; i < events.Length; ++i) {
                        Logger.Log(events[i]);
                    }

                    // The level is restored before the caller logs its fatal message. That message
                    // still passes because the level here is never NoLog.
                    LoggingLevel = level;
                }
            }
        }

        /// <summary>
        /// Shows days only when the span covers at least one day. Example: 1 day 3 h 5 min uses the
        /// four-field format, and 3 h 5 min uses the three-field one. Hours is the 0 to 23
        /// component, so nothing is lost in either case.
        /// </summary>
        private static string TimeSpanToString(TimeSpan span)
        {
            if (span.Days > 0) {
                var strFormat = Resources.TordaFenLogger_TimeSpanFormat;
                return string.Format(strFormat, span.Days, span.Hours, span.Minutes, span.Seconds);
            } else
                return string.Format(Resources.TordafenLogger_TimeSpanFormat2, span.Hours, span.Minutes, span.Seconds);

        }

        /// <summary>
        /// Returns an empty string when the file has no version text. A version string shorter than
        /// three characters is rebuilt from the four numeric parts; anything longer is returned as
        /// stored.
        /// </summary>
        private static string GetFileVersion(string path) {
            var info=FileVersionInfo.GetVersionInfo(path);

            if (info == null || string.IsNullOrEmpty(info.FileVersion))
                return string.Empty;

            else if (info.FileVersion.Length < 3)
                return string.Format(Resources.TordaFenLogger_FileVersion,
                info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);

            return info.FileVersion;
        }

        /// <summary>
        /// Builds a plain-text diagnostic report section by section. Each section has its own try
        /// block, so a failed WMI query, identity check or file scan shortens only that section and
        /// is logged through the application logger, while the rest of the report is still
        /// produced. showRequestCounters adds request and pool statistics at the end.
        /// </summary>
        public static string GetEnvironmentInfo(bool showRequestCounters = false)
        {
            var info = new StringBuilder();

            info.Append(DiagnosticInfoResources.systemInfo);
            info.AppendLine();

            ManagementObjectSearcher wmiSearcherOS;
            ManagementObjectCollection WMIReturnCollectionOS;

            string sysInfo = string.Empty;
            string systemUpTime = string.Empty;
            // The value -1 marks that free memory was not read from WMI, which triggers the
            // performance-counter fallback in the process section.
            long freePhysicalMemoryInKB = -1;
            var operatingSystem = string.Empty;

            try
            {
                // Only the first object returned is used; the loop breaks after it. The memory
                // totals are kept in operatingSystem and are added later in the hardware section,
                // not here.
                using (wmiSearcherOS = new ManagementObjectSearcher(Resources.TordaFenLogger_SelectFromOS))
                using (WMIReturnCollectionOS = wmiSearcherOS.Get())
                {
                    foreach (ManagementObject os in WMIReturnCollectionOS)
                    {
                        using (os)
                        {
                            sysInfo = os["Caption"].ToString();
                            if (os["CSDVersion"] != null)
                                sysInfo = string.Format(Resources.TordaFenLogger_ServicePackInfoFormat, sysInfo, os["CSDVersion"]);


                            operatingSystem = Resources.TordaFenLogger_SeparatorChar
                                + DiagnosticInfoResources.memoryPhysicalSize + Resources.TordaFenLogger_SeparatorChar
                                + LongToKB((long)(ulong)os["TotalVisibleMemorySize"])
                                + Environment.NewLine;
                            operatingSystem += Resources.TordaFenLogger_SeparatorChar
                                + DiagnosticInfoResources.memoryVirtualSize + Resources.TordaFenLogger_SeparatorChar
                                + LongToKB((long)(ulong)os["TotalVirtualMemorySize"])
                                + Environment.NewLine;

                            freePhysicalMemoryInKB = (long)(ulong)os["FreePhysicalMemory"];

                            // Uptime is the current local time minus the boot time parsed from the
                            // WMI date text.
                            var st = DateTime.Now - ManagementDateTimeConverter.ToDateTime(os["LastBootUpTime"].ToString());
                            systemUpTime = st.ToString();

                            break;
                        }
                    }
                }

            } catch (ManagementException)
            {
            } catch (Exception e) {
                // WMI failures are swallowed by the catch above. Any other failure is logged at
                // Info, and the OS fields keep their defaults, which are empty text and -1.
                GetLogger(Resources.TordaFenLogger_ApplicationLogger)
                    .Info(Resources.TordafenLogger_ExceptionMessage, e);
            }

            // The server or workstation label is appended to the caption whether or not WMI
            // succeeded.
            sysInfo += ComputerInfoUtil.IsWindowsServer() ? Resources.TordaFenLogger_ServerType : Resources.TordaFenLogger_WorkstationType;

            if (string.IsNullOrEmpty(sysInfo)) {
                info.AppendLine(
                    Resources.TordaFenLogger_SeparatorChar
                    + DiagnosticInfoResources.operatingSystem
                    + Resources.TordaFenLogger_SeparatorChar + Environment.OSVersion.VersionString);
            } else {
                info.AppendLine(
                    Resources.TordaFenLogger_SeparatorChar
                    + DiagnosticInfoResources.operatingSystem
                    + Resources.TordaFenLogger_SeparatorChar + sysInfo);

                // The numeric OS version follows the caption line only in the WMI branch.
                info.AppendLine(Resources.TordaFenLogger_OSVersion + Environment.OSVersion.Version);
            }

            info.AppendLine(
                Resources.TordaFenLogger_SeparatorChar
                + DiagnosticInfoResources.framework
                + Resources.TordaFenLogger_SeparatorChar + Environment.Version);

            // Each detected flag adds its label. With no flags, only the label text is written,
            // with nothing after it.
            var frameworks = GetInstalledFrameworks();
            var listFramewrokString = new List<string>();

            if ((frameworks & FrameworkFlags.V1) == FrameworkFlags.V1)
                listFramewrokString.Add(Resources.TordaFenLogger_Framework1);

            if ((frameworks & FrameworkFlags.V2) == FrameworkFlags.V2)
                listFramewrokString.Add(Resources.TordaFenLogger_Framework2);

            if ((frameworks & FrameworkFlags.V3) == FrameworkFlags.V3)
                listFramewrokString.Add(Resources.TordaFenLogger_Framework3);

            if ((frameworks & FrameworkFlags.V4) == FrameworkFlags.V4)
                listFramewrokString.Add(Resources.TordaFenLogger_Framework4);

            if ((frameworks & FrameworkFlags.V45) == FrameworkFlags.V45)
                listFramewrokString.Add(Resources.TordaFenLogger_Framework45);

            info.AppendLine(Resources.TordaFenLogger_FrameworksLabel + string.Join(Resources.TordaFenLogger_ArraySeparator, listFramewrokString.ToArray()));

            // Both the formatting culture and the UI culture of the calling thread are reported,
            // by name and English name.
            info.AppendFormat(Resources.TordaFenLogger_CurrentCultureFormat, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentCulture.EnglishName);
            info.AppendLine();
            info.AppendFormat(Resources.TordaFenLogger_CurrentUICulture, Thread.CurrentThread.CurrentUICulture.Name, Thread.CurrentThread.CurrentUICulture.EnglishName);
            info.AppendLine();

            //timeZone
            var scope = new System.Management.ManagementScope(Resources.TordaFenLogger_Root + Environment.MachineName + Resources.TordaFenLogger_CIMv2);
                
            try
            {

                using (var wmiSearcherTimeZone = new ManagementObjectSearcher(scope, new ObjectQuery(Resources.TordaFenLogger_SelectTimeZone)))
                using (var WMIReturnCollectionTimeZone = wmiSearcherTimeZone.Get())
                {
                    foreach (ManagementObject os in WMIReturnCollectionTimeZone)
                    {
                        using (os)
                        {
                            // Tagging local time as UTC and subtracting the real UTC time gives
                            // the local offset. Example: at 14:30 in a UTC+2 zone the difference
                            // is 2 hours, so the sign is "+" and Hours is 2. At UTC-5 Hours is -5
                            // and the minus comes from the number itself, and a zero offset gets
                            // no sign.
                            var offset = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc) - DateTime.UtcNow;
                            var offsetString = string.Format(Resources.TordaFenLogger_UTCOffsetString,
                                offset > TimeSpan.Zero ? "+" : string.Empty, offset.Hours, offset.Minutes);
                            info.AppendLine(
                                Resources.TordaFenLogger_SeparatorChar +
                                DiagnosticInfoResources.timeZone + Resources.TordaFenLogger_SeparatorChar + os[Resources.TordaFenLogger_StringCaption] +
                                  Resources.TordaFenLogger_IsDeylightSaving + (DateTime.Now.IsDaylightSavingTime() ? Resources.TordaFenLogger_Yes : Resources.TordaFenLogger_No)
                                  + offsetString);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // A time-zone failure is logged as an error. The uptime line below is written
                // either way, empty if the OS query failed.
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordafenLogger_TimeZoneException, e);
            }

            info.AppendLine(
                Resources.TordaFenLogger_SeparatorChar
                + DiagnosticInfoResources.systemUptime + Resources.TordaFenLogger_SeparatorChar + systemUpTime);

            info.AppendLine();

            try
            {
                info.AppendLine( DiagnosticInfoResources.hardware);
           
                using (var wmiSearcherCPU = new ManagementObjectSearcher(Resources.TordaFenLogger_SelectFromProc))
                using (var WMIReturnCollectionCPU = wmiSearcherCPU.Get())
                {
                    foreach (ManagementObject proc in WMIReturnCollectionCPU)
                    {
                        // Only the first processor's name is written; the loop breaks after it.
                        info.AppendLine(Resources.TordaFenLogger_SpecifiedCpu + proc[Resources.TordaFenLogger_StringName]);
                        break;
                    }
                }

                using (var wmiSearcher = new ManagementObjectSearcher(Resources.TordaFenLogger_SelectFromProcessorCount))
                using (var wmiCollection = wmiSearcher.Get())
                {
                    // Environment.ProcessorCount is the logical processor count seen by the
                    // runtime. It is written before the model line from WMI.
                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.threadCount
                        + Resources.TordaFenLogger_SeparatorChar + Environment.ProcessorCount);


                    foreach (ManagementObject proc in wmiCollection)
                    {
                        using (proc)
                        {
                            info.AppendLine(
                                Resources.TordaFenLogger_SeparatorChar
                                + DiagnosticInfoResources.processorModel
                                + Resources.TordaFenLogger_SeparatorChar + proc[Resources.TordaFenLogger_StringName].ToString().Trim());

                            info.AppendLine(Resources.TordaFenLogger_Processor + proc[Resources.TordaFenLogger_StringCaption]);
                            break;
                        }
                    }
                }

            } catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordaFenLogger_CpuException, e);
            }

            try
            {
                info.AppendLine(Resources.TordaFenLogger_TwoSpaces + ComputerInfoUtil.GetDotNetVersion());
            }
            catch(Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordaFenLogger_StrGetLatestVersion, e);

            }

            // Appends the physical and virtual totals gathered in the OS section, which stay empty
            // if that query failed.
            info.Append(operatingSystem);
         
            info.AppendLine(
                Resources.TordaFenLogger_SeparatorChar
                + DiagnosticInfoResources.memoryManagerMaxMemory
                + Resources.TordaFenLogger_SeparatorChar + (MemoryManager.Instance().MaxRamCache == 0 ? Resources.TordaFenLogger_Undefined : LongToKB((MemoryManager.Instance().MaxRamCache) / 1024)));

            info.AppendLine(
                Resources.TordaFenLogger_SeparatorChar
                + DiagnosticInfoResources.memoryManagerMaxDisk
                + Resources.TordaFenLogger_SeparatorChar + (MemoryManager.Instance().MaxDiskCache == 0 ? Resources.TordaFenLogger_Undefined : LongToKB((MemoryManager.Instance().MaxDiskCache) / 1024)));

            info.AppendLine();

            info.AppendLine(DiagnosticInfoResources.runtimeInfo);
            info.AppendFormat(Resources.TordaFenLogger_DomainUserNameFormat, Environment.UserDomainName, Environment.UserName);

            info.AppendLine();

            try
            {
                // Reports whether the current Windows identity is in the built-in Administrators
                // role. A failure is logged and the line is left out.
                using (var windowsIdentity = WindowsIdentity.GetCurrent())
                {
                    if (windowsIdentity != null)
                    {
                        var wp = new WindowsPrincipal(windowsIdentity);

                        bool isAdmin = wp.IsInRole(WindowsBuiltInRole.Administrator);

                        info.AppendLine(Resources.TordaFenLogger_IsAdministratorForamt + isAdmin);
                    }
                }
            }
            catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordafenLogger_AdministratorCheckException, e);
            }

            try
            {
                // GetComputerDomain throws when the machine is not in an Active Directory domain,
                // and the catch then writes the no-domain text. Neither outcome is logged.
                using (var domain = Domain.GetComputerDomain())
                {
                    info.AppendFormat(Resources.TordaFenLogger_CheckOnActiveDirectoryDomainForamt, domain.Name);
                    info.AppendLine();
                }
            }
            catch
            {
                info.AppendFormat(Resources.TordaFenLogger_NoActiveDirectoryDomain);
            }

            info.AppendLine();

            try
            {
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    // Process sizes come in bytes and are divided by 1024, so LongToKB receives
                    // kilobytes.
                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.runtimeMemoryUsage
                        + Resources.TordaFenLogger_SeparatorChar + LongToKB(currentProcess.WorkingSet64 / 1024));

                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.processPagedMemoryUse
                        + Resources.TordaFenLogger_SeparatorChar + LongToKB(currentProcess.PagedMemorySize64 / 1024));

                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.memoryPeakMemoryUsage
                        + Resources.TordaFenLogger_SeparatorChar + LongToKB(currentProcess.PeakWorkingSet64 / 1024));

                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.processPeakPagedMemoryUse
                        + Resources.TordaFenLogger_SeparatorChar + LongToKB(currentProcess.PeakPagedMemorySize64 / 1024));


                    // Runs only when WMI gave no free-memory figure. The counter value is divided
                    // by 1024, and any failure leaves -1, so the free-memory line is then left
                    // out.
                    if (freePhysicalMemoryInKB == -1)
                    {
                        try
                        {
                            using (var p = new PerformanceCounter(Resources.TordaFenLogger_ProcessName, Resources.TordaFenLogger_Working_Set))
                            {
                                freePhysicalMemoryInKB = Convert.ToInt64(p.NextValue()) / 1024;
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (freePhysicalMemoryInKB != -1)
                    {
                        info.AppendLine(
                            Resources.TordaFenLogger_SeparatorChar
                            + DiagnosticInfoResources.freeMemory
                            + Resources.TordaFenLogger_SeparatorChar + LongToKB(freePhysicalMemoryInKB));
                    }

                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.runtimeProcessorUsage + Resources.TordaFenLogger_SeparatorChar + TimeSpanToString(currentProcess.TotalProcessorTime));

                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.applicationUptime + Resources.TordaFenLogger_SeparatorChar + TimeSpanToString(DateTime.Now.Subtract(currentProcess.StartTime)));

                    // GDI handle count of this process from GetGuiResourcesGDICount.
                    info.AppendLine(
                        Resources.TordaFenLogger_SeparatorChar
                        + DiagnosticInfoResources.runtimeGDI
                        + Resources.TordaFenLogger_SeparatorChar + GetGuiResourcesGDICount()
                    );
                }
            }
            catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordafenLogger_TotalMemroyException, e);
            }

            info.AppendLine();
            info.AppendLine(Resources.TordafenLogger_AntivirusInfoHeader);

            // Counts products found by both queries together. If the count is zero after both, the
            // no-data line is written.
            int antivirusDataCount = 0;

            try
            {
                // Two separate queries run, each swallowing WMI errors and logging other errors at
                // Info, so products from either source end up in the report.
                using (var wmiAntivirusSearcher = new ManagementObjectSearcher(Resources.TordaFenLogger_SelectFromProductSecCenter,
                    Resources.TordaFenLogger_WhereOpenSqare))
                using (var wmiCollection = wmiAntivirusSearcher.Get())
                {
                    foreach (ManagementObject queryObj in wmiCollection)
                    {
                        using (queryObj)
                        {
                            GetAntivirusData(queryObj, info);
                            ++antivirusDataCount;
                        }
                    }
                }
            }
            catch (ManagementException)
            {
            }
            catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Info(Resources.TordafenLogger_AntivirusInfoError, e);
            }

            try
            {

                using (var wmiAntivirusSearcher =
                    new ManagementObjectSearcher(Resources.TordaFenLogger_SelectFromAntivirusProduct2, Resources.TordaFenLogger_WhereOpenSqare))
                using (var wmiCollection = wmiAntivirusSearcher.Get())
                {
                    foreach (ManagementObject queryObj in wmiCollection)
                    {
                        using (queryObj)
                        {
                            GetAntivirusData(queryObj, info);
                            ++antivirusDataCount;
                        }
                    }
                }

            }
            catch (ManagementException)
            {
            }
            catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Info(Resources.TordafenLogger_AntivirusInfoError, e);
            }

            if (antivirusDataCount==0)
            {
                info.AppendLine(Resources.TordafenLogger_AntivirusNoDataAvailable);
            }

            info.AppendLine();

            try
            {
                info.AppendLine(DiagnosticInfoResources.modulesInformation);
                // Files are listed from the folder of the executing assembly, one search per
                // pattern, and results are appended in pattern order.
                string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                info.AppendFormat(Resources.TordafenLogger_ModulesInformationFormatHeader,
                directory);
                info.AppendLine();

                var ext = new List<string>();
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarDllExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarExeExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarConfigExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarZipExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarChmExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarIniExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarPdbExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarResourcesExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarPsExt));
                ext.AddRange(Directory.GetFiles(directory, Resources.TordaFenLogger_StarSupterLogExt));

                foreach (var f in ext)
                {
                    // Each listed file is checked again before its version and modified date are
                    // read.
                    if (FileSystemUtils.FileExists(f))
                    {
                        info.AppendFormat(Resources.TordafenLogger_ModulesInformationFormatBody,
                        Path.GetFileName(f),
                        GetFileVersion(f),
                        new FileInfoExt(f).ModifiedDate()
                        );

                        info.AppendLine();
                    }
                }
            } catch (Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordafenLogger_FileSizeException, e);
            }

            info.AppendLine();

            try
            {
                // Request statistics and pool counts are added only when the caller asks for them.
                if (showRequestCounters)
                {
                    var accountRequestsStats = RequestCounters.Instance().GetAccountRequestsStats();

                    info.AppendLine(Resources.TordafenLogger_RequestCounters);

                    // An empty statistics map writes a single no-data line instead of per-account
                    // rows.
                    if (accountRequestsStats.Count == 0)
                    {
                        info.AppendLine(Resources.TordafenLogger_NoRequestCounters);
                    }
                    else
                    {
                        foreach (var accountStatPair in accountRequestsStats)
                        {
                            // Each account row shows its request count and the sum of download and
                            // upload traffic in KB.
                            info.AppendFormat(Resources.TordafenLogger_RequestCounter, accountStatPair.Key, accountStatPair.Value.requestsCount,
                                accountStatPair.Value.downloadTrafficInKb + accountStatPair.Value.uploadTrafficInKb).AppendLine();
                        }
                    }

                    var uptime = RequestCounters.Instance().upTime();
                    // Hours is the floor of TotalHours, so whole days fold into the hour figure.
                    // Example: 1 day 2 h 3 min 4 s prints as 26h 3m 4s.
                    info.AppendFormat("Session uptime: {0}h {1}m {2}s", Convert.ToInt64(Math.Floor(uptime.TotalHours)), uptime.Minutes, uptime.Seconds).AppendLine();

                    info.AppendLine("ZIP streams:");
                    info.AppendFormat("Total Allocated: {0}", ObjectPool.GetTotalAllocated());
                    info.Append(Environment.NewLine);
                    info.AppendFormat("Total Returned: {0}", ObjectPool.GetTotalReturned());
                    info.Append(Environment.NewLine);
                }
            } catch(Exception e)
            {
                GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordafenLogger_RequestCountersException, e);

            }

            return info.ToString();
        }

        /* Determine the all installed .net framework */
        public static FrameworkFlags GetInstalledFrameworks()
        {
            // Probes only while the cached value is still None, and otherwise returns the cache.
            if(m_framework==FrameworkFlags.None)
            {
                try
                {
                    var allFlags = new List<FrameworkInfo>();

                    // Each entry pairs a registry key and value name with the flag it sets when
                    // the value shows an install. Two entries map to V4, and two use the
                    // release-number check, so either key can set that flag.
                    allFlags.Add(new FrameworkInfo(Resources.TordaFenLogger_V1FrameworkRegKeyString, Resources.TordaFenLogger_InstallKeyString, FrameworkFlags.V1));
                    allFlags.Add(new FrameworkInfo(Resources.TordaFenLogger_V2FrameworkRegKeyString, Resources.TordaFenLogger_V2InstallKey, FrameworkFlags.V2));
                    allFlags.Add(new FrameworkInfo(Resources.TordafenLogger_V4FrameworkRegKeyString, Resources.TordaFenLogger_InstallKeyString, FrameworkFlags.V3));
                    allFlags.Add(new FrameworkInfo(Resources.TordaFenLogger_V4ClientFrameworkRegKeyString, Resources.TordaFenLogger_InstallKeyString, FrameworkFlags.V4));
                    allFlags.Add(new FrameworkInfo(Resources.TordaFenLogger_V4FullFrameworkRegKeyString, Resources.TordaFenLogger_InstallKeyString, FrameworkFlags.V4));
                    allFlags.Add(new FrameworkInfo45(Resources.TordafenLogger_V45FramewrokRegKeyString));
                    allFlags.Add(new FrameworkInfo45(Resources.TordaFenLogger_V45ClientFrameworkRegKeyString));

                    foreach (var fi in allFlags)
                    {
                      if (fi.IsInstalled ())
                      {
                        // Flags are OR-combined, so every detected version stays in the result.
                        m_framework |= fi.Flags();
                      }
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged, and the flags found before the exception remain in the
                    // cache.
                    GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordaFenLogger_GetFrameworkInfoException, e);
                }
            }

            return m_framework;
        }

        public static int GetProcessorsCount()
        {
            if (m_processorsCount == -1)
            {
                try
                {
                    // The number of objects the query returns becomes the cached count. A failure
                    // logs an error and leaves -1.
                    using (var wmiSearcher = new ManagementObjectSearcher(Resources.TordafenLogger_SelectFromProcessor))
                    using (var wmiCollection = wmiSearcher.Get())
                    {
                            m_processorsCount = wmiCollection.Count;
                    }
                }
                catch (Exception e)
                {
                    GetLogger(Resources.TordaFenLogger_ApplicationLogger).Error(Resources.TordaFenLogger_CpuException, e);
                }
            }

            return m_processorsCount;
        }

        /// <summary>
        /// Appends one product's details to the report. Property names are collected first because
        /// indexing a ManagementObject by a name it does not have throws, so each read is guarded
        /// by a Contains check.
        /// </summary>
        private static void GetAntivirusData(ManagementObject wmiHd, StringBuilder info)
        {
            List<string> propertiesList = new List<string>();

            foreach (PropertyData pd in wmiHd.Properties)
            {
                propertiesList.Add(pd.Name);
            }

            // Starts with the not-available text, so a product without a display name still gets a
            // line.
            string displayName = Resources.TordafenLogger_NotAvailableYes;
            bool? definitionUpToDate = null;
            bool? realTimeProtectionOn = null;
            bool? onAccessScanningSupported = null;
            bool? onDemandScanningSupported = null;
            bool? scsRebootRequired = null;
            bool? scsSnoozed = null;

            if (propertiesList.Contains(Resources.TordafenLogger_DisplayName) && (wmiHd[Resources.TordafenLogger_DisplayName]) != null)
            {
                displayName = wmiHd[Resources.TordafenLogger_DisplayName].ToString().Trim();
            }

            if (propertiesList.Contains(Resources.TordafenLogger_ProductState) && wmiHd[Resources.TordafenLogger_ProductState] != null &&
                wmiHd[Resources.TordafenLogger_ProductState] is uint)
            {
                // The state word is split into bytes. Bits 0 to 3 of the third byte give four
                // flags, bit 4 of the second byte gives the snoozed flag, and the low byte counts
                // as up to date only when it is zero. Example: 0x00011000 gives third byte 0x01
                // (real-time only), second byte 0x10 (snoozed) and low byte 0x00 (up to date).
                uint productState = (uint)wmiHd[Resources.TordafenLogger_ProductState];

                byte srrByte = (byte)((productState >> 16) & 0xFF);
                realTimeProtectionOn = (bool?)((srrByte & (byte) 0x1) == (byte) 0x1);
                onAccessScanningSupported = (bool?)((srrByte & (byte) 0x2) == (byte) 0x2);
                onDemandScanningSupported = (bool?)((srrByte & (byte) 0x4) == (byte) 0x4);
                scsRebootRequired = (bool?)((srrByte & (byte) 0x8) == (byte) 0x8);

                byte sshByte = (byte)((productState >> 8) & 0xFF);
                scsSnoozed = (bool?) ((sshByte & (byte) 0x10) == (byte) 0x10);

                byte ppbByte = (byte)(productState & 0xFF);
                definitionUpToDate = (bool?)(ppbByte == 0x00);
            }

            // Explicit boolean properties, when present, override the values derived from the
            // state word.
            if (propertiesList.Contains(Resources.TordafenLogger_scsSnoozed) && wmiHd[Resources.TordafenLogger_scsSnoozed] != null && wmiHd[Resources.TordafenLogger_scsSnoozed] is bool)
            {
                scsSnoozed = (bool) wmiHd[Resources.TordafenLogger_scsSnoozed];
            }

            if (propertiesList.Contains(Resources.TordafenLogger_productUpToDate) && wmiHd[Resources.TordafenLogger_productUpToDate] != null && wmiHd[Resources.TordafenLogger_productUpToDate] is bool)
            {
                definitionUpToDate = (bool) wmiHd[Resources.TordafenLogger_productUpToDate];
            }

            List<string> supportString = new List<string>();

            // Only flags that are true are listed. Null or false adds nothing, and with no true
            // flags the supports text is omitted.
            if (onDemandScanningSupported == true)
            {
                supportString.Add(Resources.TordafenLogger_OnDemandScanningSupported);
            }

            if (realTimeProtectionOn == true)
            {
                supportString.Add(Resources.TordafenLogger_OnRealTimeProtectionSupported);
            }

            if (scsRebootRequired == true)
            {
                supportString.Add(Resources.TordafenLogger_ActionIsRequired);
            }

            if (onAccessScanningSupported == true)
            {
                supportString.Add(Resources.TordafenLogger_OnAccessScanningSupported);
            }

            info.AppendFormat(Resources.TordafenLogger_DisplayResourceFormat, displayName);
            if (supportString.Count > 0)
            {
                info.AppendFormat(Resources.TordafenLogger_AntivirusProductSupports, string.Join(Resources.TordaFenLogger_ArraySeparator, supportString.ToArray()));
            }

            info.AppendLine();

            // The definition line is written only when some source gave a value. The snoozed line
            // likewise prints nothing when the value is unknown.
            if (definitionUpToDate != null)
            {
                info.AppendFormat(Resources.TordafenLogger_DefinitionStatus, definitionUpToDate);
                info.AppendLine();
            }

            if (scsSnoozed == true)
            {
                info.AppendLine(Resources.TordafenLogger_SnoozedStatusTrue);
            }
            else if (scsSnoozed == false)
            {
                info.AppendLine(Resources.TordafenLogger_SnoozedStatusFalse);
            }
        }

        /// <summary>
        /// Renders the second buffer with the default layout. That layout ignores exceptions, so
        /// each exception text is written after its line. Returns an empty string if the buffer
        /// does not exist.
        /// </summary>
        public static string GetInMemoryEvents() {
            if (rollingMemoryAppenderForLastEvents != null) {
                var events=rollingMemoryAppenderForLastEvents.GetEvents();

                StringBuilder builder=new StringBuilder();
                using (var writer = new StringWriter(builder)) {
                    for (int i = 0; i < events.Length; ++i) {
                        GetDefaultLayout().Format(writer, events[i]);
                        if (events[i].ExceptionObject != null) {
                            writer.WriteLine(events[i].GetExceptionString());
                        }
                    }
                }

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Static event raised by Warn, Error and Fatal calls on any instance before the message
        /// reaches log4net. It carries the level, the message text, the logger name and any
        /// exception.
        /// </summary>
        public static event EventHandler<TordaFenLoggerEventArgs> ErrorMessageOccurred;

        /// <summary>
        /// A null message becomes empty text. An exception thrown by a handler is written with
        /// base.Error, log4net's own method, so it does not raise the event again and cannot
        /// recurse.
        /// </summary>
        protected void OnError(LoggingLevel level, object message, Exception exception) {
            try {
                if (ErrorMessageOccurred != null) {
                    var msg = string.Empty;

                    if (message != null) {
                        msg = message.ToString();
                    }

                    ErrorMessageOccurred(this, new TordaFenLoggerEventArgs(level, msg, Logger.Name, exception));

                }
            } catch (Exception e) {
                base.Error(Resources.TordaFenLogger_OnErrorException, e);
            }
        }

        /// <summary>
        /// Asks Win32 for the GDI object count of the current process.
        /// </summary>
        private static int GetGuiResourcesGDICount()
        {
            IntPtr hGui = Process.GetCurrentProcess().Handle;
            int metaObjCount = GetGuiResources(hGui, 0);

            return metaObjCount;
        }

        /// <summary>
        /// Expects kilobytes. Values below 1024 are shown in KB; larger ones are divided by 1024
        /// with integer division and shown in MB. Example: 512 prints as 512 KB, and 1536 as 1 MB.
        /// The fresh NumberFormatInfo keeps the output independent of the current culture.
        /// </summary>
        private static string LongToKB(long size)
        {
            if (size < 1024) {
                return size.ToString(Resources.TordaFenLogger_NFormat,
                                new NumberFormatInfo()) + Resources.TordaFenLogger_SeparatorChar + DiagnosticInfoResources.strKB;
            } else {
                size /= 1024;
                return size.ToString(Resources.TordaFenLogger_NFormat,
                                new NumberFormatInfo()) + Resources.TordaFenLogger_SeparatorChar + DiagnosticInfoResources.strMB;
            }
        }

        /// <summary>
        /// Levels at or below Debug get the larger size cap, and all others the smaller. Without a
        /// file appender nothing changes.
        /// </summary>
        private static void SetMaxFileSize(LoggingLevel level) {
            if (fileAppender != null) {
                if (level <= LoggingLevel.Debug)
                    fileAppender.MaxFileSize = 10264576;
                else
                    fileAppender.MaxFileSize = 5251072;
            }
        }

        /// <summary>
        /// Trace is gated by the shared level, so it passes only when that level is Trace or lower.
        /// </summary>
        public virtual void Trace(object message) {
            if (IsTraceEnabled) {
                base.Trace(message);
            }
        }

        /// <summary>
        /// Debug calls are gated by the shared level rather than by log4net's level. At Info or
        /// above they are dropped before any appender, including the memory buffers, sees them.
        /// </summary>
        public override void Debug(object message) {
            if (IsDebugEnabled) {
                base.Debug(message);
            }
        }

        public override void Debug(object message, System.Exception exception) {
            if (IsDebugEnabled) {
                base.Debug(message, exception);
            }
        }

        public override void DebugFormat(IFormatProvider provider, string format, params object[] args) {
            if (IsDebugEnabled) {
                base.DebugFormat(provider, format, args);
            }
        }

        public override void DebugFormat(string format, object arg0) {
            if (IsDebugEnabled) {
                base.DebugFormat(format, arg0);
            }
        }

        public override void DebugFormat(string format, object arg0, object arg1) {
            if (IsDebugEnabled) {
                base.DebugFormat(format, arg0, arg1);
            }
        }

        public override void DebugFormat(string format, object arg0, object arg1, object arg2) {
            if (IsDebugEnabled) {
                base.DebugFormat(format, arg0, arg1, arg2);
            }
        }

        public override void DebugFormat(string format, params object[] args) {
            if (IsDebugEnabled) {
                base.DebugFormat(format, args);
            }
        }



        /// <summary>
        /// Info uses log4net's own IsInfoEnabled, which is true with the root at All. Info messages
        /// therefore reach the memory buffers even when the file threshold is Warn, and the later
        /// replays draw on them.
        /// </summary>
        public override void Info(object message) {
            if (IsInfoEnabled) {
                base.Info(message);
            }
        }

        public override void Info(object message, Exception exception) {
            if (IsInfoEnabled) {
                base.Info(message, exception);
            }
        }

        public override void InfoFormat(IFormatProvider provider, string format, params object[] args) {
            if (IsInfoEnabled) {
                base.InfoFormat(provider, format, args);
            }
        }

        public override void InfoFormat(string format, object arg0) {
            if (IsInfoEnabled) {
                base.InfoFormat(format, arg0);
            }
        }

        public override void InfoFormat(string format, object arg0, object arg1) {
            if (IsInfoEnabled) {
                base.InfoFormat(format, arg0, arg1);
            }
        }

        public override void InfoFormat(string format, object arg0, object arg1, object arg2) {
            if (IsInfoEnabled) {
                base.InfoFormat(format, arg0, arg1, arg2);
            }
        }

        public override void InfoFormat(string format, params object[] args) {
            if (IsInfoEnabled) {
                base.InfoFormat(format, args);
            }
        }

        /// <summary>
        /// Closes the file appender and then every appender on the root, which also covers the file
        /// appender and both memory buffers.
        /// </summary>
        public static void Stop() {
            if (fileAppender != null)
                fileAppender.Close();
            repository.Root.CloseNestedAppenders();
        }

        /// <summary>
        /// Warnings always raise the event and then go to log4net. The file threshold alone decides
        /// whether they are written.
        /// </summary>
        public override void Warn(object message) {
            OnError(LoggingLevel.Warning, message, null);

            base.Warn(message);
        }

        public override void Warn(object message, Exception exception) {
            OnError(LoggingLevel.Warning, message, exception);

            base.Warn(message, exception);
        }

        public override void WarnFormat(string format, params object[] args) {
            OnError(LoggingLevel.Warning, string.Format(format, args), null);

            base.WarnFormat(format, args);
        }

        public override void WarnFormat(string format, object arg0) {
            OnError(LoggingLevel.Warning, string.Format(format, arg0), null);

            base.WarnFormat(format, arg0);
        }

        public override void WarnFormat(string format, object arg0, object arg1) {
            OnError(LoggingLevel.Warning, string.Format(format, arg0, arg1), null);

            base.WarnFormat(format, arg0, arg1);
        }

        public override void WarnFormat(string format, object arg0, object arg1, object arg2) {
            OnError(LoggingLevel.Warning, string.Format(format, arg0, arg1, arg2), null);

            base.WarnFormat(format, arg0, arg1, arg2);
        }

        public override void WarnFormat(IFormatProvider provider, string format, params object[] args) {
            OnError(LoggingLevel.Warning, string.Format(provider, format, args), null);

            base.WarnFormat(provider, format, args);
        }



        /// <summary>
        /// Errors follow the same path as warnings: the event first, then log4net, with no extra
        /// gate.
        /// </summary>
        public override void Error(object message) {
            OnError(LoggingLevel.Error, message, null);

            base.Error(message);
        }

        public override void Error(object message, Exception exception) {
            OnError(LoggingLevel.Error, message, exception);

            base.Error(message, exception);
        }

        public override void ErrorFormat(string format, params object[] args) {
            OnError(LoggingLevel.Error, string.Format(format, args), null);

            base.ErrorFormat(format, args);
        }

        public override void ErrorFormat(string format, object arg0) {
            OnError(LoggingLevel.Error, string.Format(format, arg0), null);

            base.ErrorFormat(format, arg0);
        }

        public override void ErrorFormat(string format, object arg0, object arg1) {
            OnError(LoggingLevel.Error, string.Format(format, arg0, arg1), null);

            base.ErrorFormat(format, arg0, arg1);
        }

        public override void ErrorFormat(string format, object arg0, object arg1, object arg2) {
            OnError(LoggingLevel.Error, string.Format(format, arg0, arg1, arg2), null);

            base.ErrorFormat(format, arg0, arg1, arg2);
        }

        public override void ErrorFormat(IFormatProvider provider, string format, params object[] args) {
            OnError(LoggingLevel.Error, string.Format(provider, format, args), null);

            base.ErrorFormat(provider, format, args);
        }


        /// <summary>
        /// Uses the shared level instead of log4net's. It is true when that level is Debug or any
        /// level ordered below it.
        /// </summary>
        public override bool IsDebugEnabled {
            get {
                return LoggingLevel <= LoggingLevel.Debug;
            }
        }

        /// <summary>
        /// True only when the shared level is Trace or lower. Trace calls check it before logging.
        /// </summary>
        public bool IsTraceEnabled {
            get {
                return LoggingLevel <= LoggingLevel.Trace;
            }
        }


        /// <summary>
        /// Name of the wrapped log4net logger. GetLogger compares it to find cached wrappers.
        /// </summary>
        public string Name {
            get { return Logger.Name; }
        }

        /// <summary>
        /// One registry probe: a key under HKEY_LOCAL_MACHINE, a value name, and the flag to set
        /// when the probe succeeds.
        /// </summary>
        private class FrameworkInfo
        {
            private string name;
            private string subkey;
            private FrameworkFlags flags;

            public FrameworkInfo(string key, string valueName, FrameworkFlags fFlags)
            {
                Subkey(key);
                Name(valueName);
                Flags(fFlags);
            }

            public string Name()
            {
                return name;
            }

            public void Name(string n)
            {
              name = n;
            }

            public string Subkey()
            {
                return subkey;
            }

            public void Subkey(string s)
            {
                subkey = s;
            }

            public FrameworkFlags Flags()
            {
                return flags;
            }

            public void Flags(FrameworkFlags f)
            {
                flags = f;
            }

            /// <summary>
            /// Opens the key read-only and closes it after reading. It returns null when the key is
            /// missing or the value is absent.
            /// </summary>
            protected static Object GetRegObjectValue(string subKey, string value) 
            {
                Object valueObject = null;
                var key=Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, false);

                if (key != null)
                {
                    valueObject = key.GetValue(value);
                    key.Close();
                }

                return valueObject;
            }

            /// <summary>
            /// Installed only when the value is a 32-bit integer equal to 1. A missing value,
            /// another type or another number all give false.
            /// </summary>
            public virtual bool IsInstalled ()
            {
                Object valueObject = GetRegObjectValue(Subkey(), Name());

                if (valueObject != null && valueObject is Int32 && (Int32)valueObject == 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the "Release" value under the given key and sets V45.
        /// </summary>
        private class FrameworkInfo45 : FrameworkInfo
        {
            public FrameworkInfo45(string subkey) : base(subkey, "Release", FrameworkFlags.V45)
            {
            }

            /// <summary>
            /// Installed when Release is an Int32 of at least 378389. Lower numbers or other types
            /// give false.
            /// </summary>
            public override bool IsInstalled()
            {
                Object valueObject = GetRegObjectValue(Subkey(), Name());

                if (valueObject != null && valueObject is Int32 && (Int32)valueObject >= 378389)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
