/*
 * Wraps log4net loggers in a private repository whose output is filtered by one process-wide
 * static Level rather than by per-logger levels, and builds a plain-text diagnostic report of the
 * machine and the process. The static constructor creates the repository with two rolling memory
 * appenders, and setting LogFilePath adds a size-rolled file appender whose threshold and size cap
 * follow Level. Fatal, Warn and Error calls first pass the message to subscribed handlers. A Fatal
 * call can also replay buffered lower-level events into the file, so the context before a failure
 * is kept. GetLogger hands out one cached wrapper per name, and GetDiagnosticInfo gathers WMI,
 * registry, environment and process data, guarding each section so one failure only drops its own
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using TorbeRo.Base;
using Microsoft.Win32;

public class AppLogger: log4net.Core.LogImpl {


    #region Private Fields 
    /// <summary>
    /// Built lazily by Layout() and shared by the file appender and GetBufferedLog, so both render
    /// events the same way.
    /// </summary>
    private static log4net.Layout.PatternLayout fileLayout;
    /// <summary>
    /// Guards only the loggers list. The appender fields and Level are changed without taking this
    /// lock.
    /// </summary>
    private static readonly object syncRoot = new object();

    /// <summary> Установленные компоненты</summary>        
    private static ComponentFlags installedComponents = ComponentFlags.None;

    /// <summary>
    /// -1 means not yet counted. GetNetworkAdapterCount replaces it after a successful query and
    /// keeps -1 when the query fails, so the next call tries again.
    /// </summary>
    private static int networkAdapterCount = -1;

    // log file path
    private static string logFilePath;
    // number of events kept in memory appenders
    private static int memoryBufferSize = 500;

    // private log4net stuff
    private static log4net.Repository.Hierarchy.Hierarchy hierarchy;
    /// <summary>
    /// Null until InitFileLogging runs with a non-empty LogFilePath, and reset to null when the
    /// path changes. Every use checks for null first.
    /// </summary>
    private static log4net.Appender.RollingFileAppender fileAppender;
    /// <summary>
    /// Captures every event that reaches the root, with threshold All, so lower-level events can be
    /// replayed into the file after a fatal error. The Fatal overloads clear it after each replay.
    /// </summary>
    private static log4net.Appender.RollingMemoryAppender debugAppender;
    /// <summary>
    /// Holds recent events for GetBufferedLog. It is never cleared here, so it keeps only the
    /// newest EventListSize entries.
    /// </summary>
    private static log4net.Appender.RollingMemoryAppender bufferAppender;

    /// <summary>
    /// Cache of wrappers handed out by GetLogger. It only grows, because nothing removes entries.
    /// </summary>
    private static readonly List<AppLogger> loggers = new List<AppLogger>();

    /// <summary>
    /// Multicast delegate changed only through compare-and-swap loops, so concurrent Add and Remove
    /// calls never lose each other's changes.
    /// </summary>
    private static System.EventHandler<TordaFenLoggerEventArgs> logMessageHandler;

    #endregion

    #region Public Methods & Properties

    /// <summary>
    /// Уровень логгирования - критические ошибки, предупреждения, информация, подробная информации, трассировка
    /// </summary>        
    private static TorbeRo.Base.LoggingLevel level = TorbeRo.Base.LoggingLevel.Warning;
    /// <summary>
    /// Single level shared by every AppLogger. Setting a new value also moves the file appender's
    /// threshold and size cap, and ActivateOptions makes the appender apply them. Setting the same
    /// value does nothing. Before a file path is set, only the field changes, and InitFileLogging
    /// reads it later.
    /// </summary>
    public static TorbeRo.Base.LoggingLevel Level {
        get { return level; }
        set {
            if (level != value) {
                level = value;

                if (fileAppender != null) {
                    fileAppender.Threshold = ConvertLevel(Level);
                    SetMaxLogSize(value);
                    fileAppender.ActivateOptions();
                }
            }
        }
    }

    /// <summary>
    /// The setter runs three steps in order: drop the appender if its File differs in exact case,
    /// create one if none is left and the path is non-empty, then re-point any remaining appender
    /// whose File still differs when case is ignored. For example, changing a.log to b.log removes
    /// the old appender and InitFileLogging builds one for b.log, reading the field already updated
    /// above. Setting null or empty removes the appender and file logging stops.
    /// </summary>
    public static string LogFilePath {
        get { return logFilePath; }
        set {
            logFilePath = value;
            if (fileAppender != null && string.CompareOrdinal(value, fileAppender.File) != 0) {
                hierarchy.Root.RemoveAppender(fileAppender);
                fileAppender = null;
            }

            if (fileAppender == null && !string.IsNullOrEmpty(value)) {
                InitFileLogging();
            }

            if (fileAppender != null && string.Compare(fileAppender.File, logFilePath, StringComparison.OrdinalIgnoreCase) != 0) {
                fileAppender.File = logFilePath;
                fileAppender.ActivateOptions();
            }
        }            
    }

    /// <summary>
    /// Добавляет логгирование в консоль 
    /// </summary>        
    public static void ConfigureConsole() {
        // hierarchy is assigned in the static constructor, so the else branch is reached only if
        // that assignment failed.
        if (hierarchy != null) {
            var layout = new log4net.Layout.PatternLayout {
                ConversionPattern = Strings.Messages.Ts(),
                IgnoresException = true
            };
            layout.ActivateOptions();

            // Console output shows Info and above, whatever the static Level is.
            var consoleAppender = new log4net.Appender.ConsoleAppender {
                Threshold = log4net.Core.Level.Info
            };
            consoleAppender.ActivateOptions();
            consoleAppender.Layout = layout;
            
            // Each call adds another console appender, so calling this twice prints every message
            // twice.
            hierarchy.Root.AddAppender(consoleAppender);
        } else {
            throw new Exception(Strings.Messages.TT());
        }
    }

    #endregion
    
    #region Static Methods & constructor
    
    /// <summary>
    /// Creates the layout once and reuses it. IgnoresException = true tells log4net that this
    /// layout does not render exceptions, so whoever uses it must write them separately, as
    /// GetBufferedLog does.
    /// </summary>
    private static log4net.Layout.PatternLayout Layout() {
        if (fileLayout == null) {
            fileLayout = new log4net.Layout.PatternLayout {
                ConversionPattern = Strings.Messages.Tt(),
                IgnoresException = true
            };
            fileLayout.ActivateOptions();
        }
        return fileLayout;
    }

    //конфигурация файловой части лога. если параметра path не задан, то логгирование не происходит
    private static void InitFileLogging() {
        // Does nothing if an appender already exists, which is why the LogFilePath setter nulls
        // fileAppender before calling here.
        if (hierarchy != null && fileAppender == null) {
            // Log file appender
            fileAppender = new log4net.Appender.RollingFileAppender {
                Encoding = Encoding.UTF8,
                File = string.IsNullOrEmpty(LogFilePath) ? string.Empty : LogFilePath,
                AppendToFile = true,
                ImmediateFlush = true,
                Name = Strings.Messages.TU(),
                Layout = Layout(),
                LockingModel = new log4net.Appender.FileAppender.MinimalLock(),
                Threshold = ConvertLevel(Level),
                MaxSizeRollBackups = 1,
                RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Size,
                StaticLogFileName = true,
            };
            // Must run before ActivateOptions so the size cap chosen for the current Level is
            // active from the first write. With MaxSizeRollBackups = 1 and a fixed file name, at
            // most one rolled backup is kept.
            SetMaxLogSize(Level);
            fileAppender.ActivateOptions();

            // Attaching to the root means every logger from GetLogger writes to this file,
            // filtered by the Threshold set above.
            hierarchy.Root.AddAppender(fileAppender);
        }            
    }
    #endregion

    #region Logging Controls
    /// <summary>
    /// The setter resizes both memory appenders. Only debugAppender is checked for null because the
    /// static constructor creates both together.
    /// </summary>
    public static int MemoryBufferSize {
        get { return memoryBufferSize; }
        set {
            memoryBufferSize = value;
            if (debugAppender != null) {
                debugAppender.EventListSize = value;
                bufferAppender.EventListSize = value;
            }
        }
    }
    #endregion

    public string LoggerName {
        get { return Logger.Name; }
    }

    // The one-letter static forms callers use: A() / A(level) = Level, A(path) = LogFilePath,
    // A(size) = MemoryBufferSize, a(name) = GetLogger.
    public static TorbeRo.Base.LoggingLevel A() {
        return Level;
    }

    public static void A(TorbeRo.Base.LoggingLevel value) {
        Level = value;
    }

    public static void A(string logFilePath) {
        LogFilePath = logFilePath;
    }

    public static void A(int memoryBufferSize) {
        MemoryBufferSize = memoryBufferSize;
    }

    public static AppLogger a(string loggerName) {
        return GetLogger(loggerName);
    }

    /// <summary>
    /// Возвращает логгер с указанным именем
    /// </summary>
    /// <returns>Логгирующий объект</returns>        
    public static AppLogger GetLogger(string loggerName) {
        // The lookup and the insert happen under one lock, so two threads asking for the same new
        // name get the same wrapper.
        lock (syncRoot) {
            foreach (AppLogger logger in loggers) {
                // Case-sensitive match (ignoreCase false), so "Core" and "core" get separate
                // wrappers.
                if (string.Compare(logger.LoggerName, loggerName, false) == 0) {
                    return logger;
                }

            }
            // Asks the private repository, not the default log4net repository, so the logger
            // inherits the root appenders set up in the static constructor.
            log4net.Core.ILogger innerLogger = hierarchy.GetLogger(loggerName);
            var newLogger = new AppLogger(innerLogger);
            loggers.Add(newLogger);
            return newLogger;
        }
    }

    /// <summary>
    /// Writes every event held by debugAppender into the repository, then empties the buffer. When
    /// Level is Debug nothing happens and the buffer is kept.
    /// </summary>
    public static void FlushMemoryEvents(TorbeRo.Base.LoggingLevel originalLevel = TorbeRo.Base.LoggingLevel.Debug) {
        if (Level != TorbeRo.Base.LoggingLevel.Debug) {
            log4net.Core.LoggingEvent[] events = debugAppender.GetEvents();
            if (events.Length > 0) {
                var currLevel = Level;
                // Lowering Level lowers the file appender threshold, so events below the normal
                // threshold can be written. The old Level is restored right after the replay.
                Level = originalLevel;
                foreach (log4net.Core.LoggingEvent logEvent in events) {
                    // hierarchy.Log sends the events to every root appender, the memory appenders
                    // included, which is why debugAppender is cleared after the level is restored.
                    hierarchy.Log(logEvent);
                }

                Level = currLevel;
                debugAppender.Clear();
            }
        }
    }

    /// <summary>
    /// Adds a day field only when the span is a day or longer. For example 26 h 5 min gives Days =
    /// 1, Hours = 2, Minutes = 5 through the first format, while 3 h 5 min uses the shorter format.
    /// </summary>
    private static string FormatTimeSpan(TimeSpan timeSpan) {
        if (timeSpan.Days > 0) {
            return string.Format(Strings.Messages.Tu(), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        return string.Format(Strings.Messages.TV(), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Returns an empty string when no version is present. A version string shorter than three
    /// characters is rebuilt from its four numeric parts. Any longer string is returned as it is.
    /// </summary>
    private static string GetFileVersion(string path) {
        var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
        if (info == null || string.IsNullOrEmpty(info.FileVersion)) {
            return string.Empty;
        }
        return info.FileVersion.Length < 3
            ? string.Format(Strings.Messages.Tv(), info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart)
            : info.FileVersion;
    }
   
    /// <summary>
    /// Builds the report in a fixed order: system, hardware, memory, runtime, software, modules,
    /// and optional run statistics. Each section has its own try block, so a failing query only
    /// leaves its own lines out and logs the exception under one shared logger name. Passing
    /// runRelatedInfo = true adds the request counters at the end.
    /// </summary>
    public static string GetDiagnosticInfo(bool runRelatedInfo = false) {
        var report = new StringBuilder();
        report.AppendLine(TorbeRo.Base.Properties.DiagnosticInfoResources.systemInfo);
     
        string osName = string.Empty;
        // -1 means not yet known. The process section below falls back to a performance counter
        // and prints the line only if a value was found.
        long phisycalMemorySize = -1;
        string upTime = string.Empty;
        string memoryInfo = string.Empty;

        try {
            using (var moS = new ManagementObjectSearcher(Strings.Messages.TW())) {
                using (var moC = moS.Get()) {
                    // Only the first returned object is read, because of the break below.
                    foreach (ManagementObject mo in moC) {
                        using (mo) {
                            osName = mo[Strings.Messages.Tw()].ToString();
                            if (mo[Strings.Messages.TX()] != null) {
                                osName = string.Format(Strings.Messages.lm(), osName, mo[Strings.Messages.TX()]);
                            }

                            // WMI returns these values boxed as ulong. Unboxing must name the
                            // exact boxed type, so the value is unboxed to ulong first and then
                            // converted to long.
                            memoryInfo = Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.memoryPhysicalSize + Strings.Messages.BD() + FormatDataSize((long)(ulong)mo[Strings.Messages.Tx()]) + Environment.NewLine;
                            memoryInfo += Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.memoryVirtualSize + Strings.Messages.BD() + FormatDataSize((long)(ulong)mo[Strings.Messages.TY()]) + Environment.NewLine;

                            phisycalMemorySize = (long)(ulong)mo[Strings.Messages.Ty()];

                            // Uptime is the current local time minus the boot time, which the WMI
                            // DMTF string gives and ManagementDateTimeConverter parses.
                            TimeSpan uptime = DateTime.Now - ManagementDateTimeConverter.ToDateTime(mo[Strings.Messages.TZ()].ToString());

                            upTime = uptime.ToString();
                            break;
                        }
                    }
                }
            }
        } catch (ManagementException) {
                //no permissions to query system info    
        } catch (Exception e) {
                GetLogger(Strings.Messages.SZ()).Info(Strings.Messages.Tz(), e);
        }

        osName += MachineInfo.Is64BitSystem()
            ? Strings.Messages.ta()
            : Strings.Messages.tA();

        // Environment.OSVersion is used only when no name was gathered. Otherwise the gathered
        // name is printed together with the numeric version.
        if (string.IsNullOrEmpty(osName)) {
            report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.operatingSystem + Strings.Messages.BD() + Environment.OSVersion.VersionString);
        } else {
            report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.operatingSystem + Strings.Messages.BD() + osName);
            report.AppendLine(Strings.Messages.tB() + Environment.OSVersion.Version);
        }

        report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.framework + Strings.Messages.BD() + Environment.Version);

        // Each flag is tested by masking, so several components can appear in one list.
        ComponentFlags components = GetInstalledComponents();
        List<string> executionModes = new List<string>();
        if ((components & ComponentFlags.DotNet20) == ComponentFlags.DotNet20) {
            executionModes.Add(Strings.Messages.tb());
        }

        if ((components & ComponentFlags.DotNet35) == ComponentFlags.DotNet35) {
            executionModes.Add(Strings.Messages.tC());
        }

        if ((components & ComponentFlags.SqlServer) == ComponentFlags.SqlServer) {
            executionModes.Add(Strings.Messages.tc());
        }

        if ((components & ComponentFlags.Office) == ComponentFlags.Office) {
            executionModes.Add(Strings.Messages.tD());
        }


        if ((components & ComponentFlags.DotNet45) == ComponentFlags.DotNet45) {
            executionModes.Add(Strings.Messages.td());
        }

        report.AppendLine(Strings.Messages.tE() + string.Join(Strings.Messages.Lt(), executionModes.ToArray()));
        report.AppendFormat(Strings.Messages.te(), Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentCulture.EnglishName);
        report.AppendLine();
        report.AppendFormat(Strings.Messages.tF(), Thread.CurrentThread.CurrentUICulture.Name, Thread.CurrentThread.CurrentUICulture.EnglishName);
        report.AppendLine();

        // Targets a namespace on the local machine by name, unlike the other queries, which use
        // the default scope.
        ManagementScope scope = new ManagementScope(Strings.Messages.al() + Environment.MachineName + Strings.Messages.tf());
        try {
            using (var moS = new ManagementObjectSearcher(scope, new ObjectQuery(Strings.Messages.tG()))) {
                using (var moC = moS.Get()) {
                    foreach (ManagementObject timeZone in moC) {
                        using (var tz = timeZone) {
                            // Labels local time as UTC and subtracts the real UTC time, which
                            // leaves the local offset. At UTC+3 the offset is 3:00 and the plus
                            // sign is added. At UTC-3:30, Hours is -3 and Minutes is -30, so the
                            // numbers carry the minus sign and no plus is added.
                            var offset = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc) - DateTime.UtcNow;
                            var plusSign = offset > TimeSpan.Zero ? Strings.Messages.tH() : string.Empty;
                            string utcTimeOffset = string.Format(Strings.Messages.tg(), plusSign, offset.Hours, offset.Minutes);

                            // Every returned time-zone object appends a line, because this loop
                            // has no break.
                            report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.timeZone + Strings.Messages.BD() + tz[Strings.Messages.Tw()] + Strings.Messages.th() + (DateTime.Now.IsDaylightSavingTime() ? Strings.Messages.ti() : Strings.Messages.tI()) + utcTimeOffset);
                        }
                    }
                }
            }
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.TimeZoneInfoError(), e);
        }

        // upTime stays empty when the first WMI query failed, and the label is still printed.
        report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.systemUptime + Strings.Messages.BD() + upTime);

        report.AppendLine();
        try {
            report.AppendLine(TorbeRo.Base.Properties.DiagnosticInfoResources.hardware);
            report.AppendLine(Strings.Messages.tJ() + MachineInfo.GetMachineId());

            using (var moS = new ManagementObjectSearcher(Strings.Messages.tj())) {
                using (var moC = moS.Get()) {
                // The logical processor count comes from Environment and is printed even when the
                // processor query returns no rows.
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.threadCount + Strings.Messages.BD() + Environment.ProcessorCount);
                    foreach (ManagementObject mos in moC) {
                        using (var mo = mos) {
                            // Only the first processor object is described, because of the break
                            // below.
                            report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.processorModel + Strings.Messages.BD() + mo[Strings.Messages.J()].ToString().Trim());
                            report.AppendLine(Strings.Messages.tK() + mo[Strings.Messages.Tw()]);
                            break;
                        }
                    }
                }
            }

        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.HardwareInfoError(), e);
        }

        try {
            report.AppendLine(Strings.Messages.tk() + MachineInfo.GetVideoAdapterIds());
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(Strings.Messages.tL(), e);
        }

        report.Append(memoryInfo);
        // A limit of 0 prints its own text instead of a size. Otherwise the value is divided by
        // 1024 before FormatDataSize.
        report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.memoryManagerMaxMemory + Strings.Messages.BD() + (CacheManager.Instance.MemoryLimit == 0 ? Strings.Messages.aX() : FormatDataSize(CacheManager.Instance.MemoryLimit / 1024)));
        report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.memoryManagerMaxDisk + Strings.Messages.BD() + (CacheManager.Instance.DiskLimit == 0 ? Strings.Messages.aX() : FormatDataSize(CacheManager.Instance.DiskLimit / 1024)));

        report.AppendLine();
        report.AppendLine(TorbeRo.Base.Properties.DiagnosticInfoResources.runtimeInfo);
        report.AppendFormat(Strings.Messages.tl(), Environment.UserDomainName, Environment.UserName);
        report.AppendLine();

        try {
            // Disposed by using. The null check only decides whether the administrator line is
            // printed.
            using (var identity = WindowsIdentity.GetCurrent()) {
                if (identity != null) {
                    var principal = new WindowsPrincipal(identity);
                    bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                    report.AppendLine(Strings.Messages.tM() + isAdmin);
                }
            }
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(Strings.Messages.tm(), e);
        }

        try {
            using (var domain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain()) {
                report.AppendFormat(Strings.Messages.tN(), domain.Name);
                report.AppendLine();
            }
        } catch {
            report.AppendFormat(Strings.Messages.tn());
        }

        report.AppendLine();
        try {
            using (var proc = Process.GetCurrentProcess()) {
                // Byte counts from Process are divided by 1024 because FormatDataSize takes
                // kilobytes.
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.runtimeMemoryUsage + Strings.Messages.BD() + FormatDataSize(proc.WorkingSet64 / 1024));
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.processPagedMemoryUse + Strings.Messages.BD() + FormatDataSize(proc.PagedMemorySize64 / 1024));
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.memoryPeakMemoryUsage + Strings.Messages.BD() + FormatDataSize(proc.PeakWorkingSet64 / 1024));
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.processPeakPagedMemoryUse + Strings.Messages.BD() + FormatDataSize(proc.PeakPagedMemorySize64 / 1024));

                // Fallback when the WMI query gave no value. NextValue is divided by 1024, and any
                // failure leaves -1 so the line below is skipped.
                if (phisycalMemorySize == -1) {
                    try {
                        using (PerformanceCounter freeMemoryCounter = new PerformanceCounter(Strings.Messages.tO(), Strings.Messages.to())) {
                            phisycalMemorySize = Convert.ToInt64(freeMemoryCounter.NextValue()) / 1024;
                        }
                    } catch {
                    }
                }

                if (phisycalMemorySize != -1) {
                    report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.freeMemory + Strings.Messages.BD() + FormatDataSize(phisycalMemorySize));
                }


                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.runtimeProcessorUsage + Strings.Messages.BD() + FormatTimeSpan(proc.TotalProcessorTime));
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.applicationUptime + Strings.Messages.BD() + FormatTimeSpan(DateTime.Now.Subtract(proc.StartTime)));
                report.AppendLine(Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.runtimeGDI + Strings.Messages.BD() + GetGdiObjectCount());
            }
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.ProcessInfoError(), e);
        }

        report.AppendLine();
        report.AppendLine(Strings.Messages.tP());

        // Counts entries printed by both software queries together, so the not-found line appears
        // only when both returned nothing or both failed.
        var occF = 0;
        try {
            using (var moS = new ManagementObjectSearcher(Strings.Messages.tp(), Strings.Messages.tQ())) {
                using (var moC = moS.Get()) {
                    foreach (ManagementObject mo in moC) {
                        using (mo) {
                            // PrintSoftware checks which properties exist before reading them, so
                            // one method serves both queries.
                            PrintSoftware(mo, report);
                            occF++;
                        }
                    }
                }
            }
        } catch (ManagementException) {
            //ignore absent assembly or unsufficient permissions
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Info(Strings.Messages.tq(), e);
        }

        try {
            using (var moS = new ManagementObjectSearcher(Strings.Messages.tR(), Strings.Messages.tQ())) {
                using (var moC = moS.Get()) {
                    foreach (ManagementObject mo in moC) {
                        using (mo) {
                            PrintSoftware(mo, report);
                            occF++;
                        }
                    }
                }
            }
        } catch (ManagementException) {
            // ignore absent assembly or unsufficient permissions
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Info(Strings.Messages.tq(), e);
        }

        if (occF == 0) {
            report.AppendLine(Strings.Messages.tr());
        }

        report.AppendLine();
        try {
            report.AppendLine(TorbeRo.Base.Properties.DiagnosticInfoResources.modulesInformation);
            // Modules are searched in the directory of this assembly, not in the current working
            // directory.
            string executableFileName = ModulePaths.GetDirectory(Assembly.GetExecutingAssembly().Location);
            report.AppendFormat(Strings.Messages.tS(), executableFileName);
            report.AppendLine();
            List<string> files = new List<string>();
            // Results from the ten patterns are appended in order, and ModuleFilter.IsModule then
            // picks which entries get a line with name, version and size.
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.ts()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tT()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tt()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tU()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tu()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tV()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tv()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tW()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tw()));
            files.AddRange(Directory.GetFiles(executableFileName, Strings.Messages.tX()));
            foreach (string file in files) {
                if (ModuleFilter.IsModule(file)) {
                    report.AppendFormat(Strings.Messages.tx(), ModulePaths.GetFileName(file), GetFileVersion(file), new ModuleAnalyzer(file).GetSizeString());
                    report.AppendLine();
                }
            }
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.ModulesInfoError(), e);
        }

        report.AppendLine();
        try {
            if (runRelatedInfo) {
                // Only read when runRelatedInfo is true, so a plain report never touches the
                // request statistics.
                var servers = RequestStatistics.Instance.Snapshot();
                report.AppendLine(Strings.Messages.tY());
                if (servers.Count == 0) {
                    report.AppendLine(Strings.Messages.ty());
                } else {
                    foreach (KeyValuePair<string, CounterEntry> pair in servers) {
                        report.AppendFormat(Strings.Messages.tZ(), pair.Key, pair.Value.Successes, pair.Value.Failures).AppendLine();
                    }
                }

                TimeSpan backupUptime = RequestStatistics.Instance.Elapsed();
                // Hours are floored from TotalHours so spans over a day are not wrapped. For
                // example 1 day 2 h 30 min gives TotalHours 26.5, printed as 26, 30, 0.
                report.AppendFormat(Strings.Messages.tz(),
                    Convert.ToInt64(Math.Floor(backupUptime.TotalHours)),
                    backupUptime.Minutes,
                    backupUptime.Seconds).AppendLine();

                report.AppendLine(Strings.Messages.UA());
                report.AppendFormat(Strings.Messages.Ua(), Counter.GetPrimary().GetValue());
                report.Append(Environment.NewLine);
                report.AppendFormat(Strings.Messages.UB(), Counter.GetSecondary().GetValue());
                report.Append(Environment.NewLine);
            }
        } catch (Exception e) {
            GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.RunInfoError(), e);
        }

        return report.ToString();
    }

    /// <summary>
    /// Reads the registry once and caches the OR of all found flags. If nothing was found the cache
    /// stays None, so the registry is read again on the next call. If a read throws, the flags
    /// found before the failure are cached and the rest are skipped.
    /// </summary>
    public static ComponentFlags GetInstalledComponents() {
        if (installedComponents == ComponentFlags.None) {
            try {
                List<RegistryComponent> components = new List<RegistryComponent>();
                components.Add(new RegistryComponent(Strings.Messages.Ub(), Strings.Messages.UC(), ComponentFlags.DotNet20));
                components.Add(new RegistryComponent(Strings.Messages.Uc(), Strings.Messages.UD(), ComponentFlags.DotNet35));
                components.Add(new RegistryComponent(Strings.Messages.Ud(), Strings.Messages.UC(), ComponentFlags.SqlServer));
                components.Add(new RegistryComponent(Strings.Messages.UE(), Strings.Messages.UC(), ComponentFlags.Office));
                components.Add(new RegistryComponent(Strings.Messages.Ue(), Strings.Messages.UC(), ComponentFlags.Office));
                components.Add(new Net45Component(Strings.Messages.UF()));
                components.Add(new Net45Component(Strings.Messages.Uf()));
                foreach (RegistryComponent component in components) {
                    if (component.IsInstalled()) {
                        // Both Office entries set the same flag, so either one alone is enough.
                        installedComponents |= component.RequiredComponent;
                    }
                }
            } catch (Exception e) {
                GetLogger(Strings.Messages.SZ()).Error(Strings.Messages.UG(), e);
            }
        }
        return installedComponents;
    }

    public static int GetNetworkAdapterCount() {
        if (networkAdapterCount == -1) {
            try {
                using (var moS = new ManagementObjectSearcher(Strings.Messages.Ug())) {
                    using (var moC = moS.Get()) {
                        // Only the count of matching objects is kept, not their details.
                        networkAdapterCount = moC.Count;
                    }
                }
            } catch (Exception e) {
                GetLogger(Strings.Messages.SZ()).Error(ErrorMessages.HardwareInfoError(), e);
            }
        }
        return networkAdapterCount;
    }
         
    #region log4net stuff
    
    /// <summary>
    /// Writes the name, any set status labels, the installed line when known, and one of two update
    /// lines when known. Each property is read only if the object exposes it, because the two
    /// software queries return different property sets.
    /// </summary>
    private static void PrintSoftware(ManagementObject mo, StringBuilder report) {
        List<string> props = new List<string>();

        foreach (PropertyData property in mo.Properties) {
            props.Add(property.Name);
        }

        // Default name used when the object has no name property or its value is null.
        string caman = Strings.Messages.UH();
        bool? security = null, vulProd = null, snAct = null, snRes = null, upl = null, inst = null;
        if (props.Contains(Strings.Messages.Uh()) && mo[Strings.Messages.Uh()] != null) {
            caman = mo[Strings.Messages.Uh()].ToString().Trim();
        }

        // The packed uint is split into three bytes. For example, 0x00061100 gives securityStatus
        // 0x06, so snRes and vulProd are true and snAct and security are false. It gives
        // productStatus 0x11, so upl is true because bit 0x10 is set. It gives a low byte of 0x00,
        // so inst is true.
        if (props.Contains(Strings.Messages.UI()) && mo[Strings.Messages.UI()] != null && mo[Strings.Messages.UI()] is uint) {
            uint productState = (uint) mo[Strings.Messages.UI()];
            byte securityStatus = (byte)((productState >> 16) & 0xFF);

            snAct = (securityStatus & 0x01) == 0x01;
            snRes = (securityStatus & 0x02) == 0x02;
            vulProd = (securityStatus & 0x04) == 0x04;
            security = (securityStatus & 0x08) == 0x08;

            byte productStatus = (byte)((productState >> 8) & 0xFF);
            upl = (productStatus & 0x10) == 0x10;

            byte reservedStatus = (byte)(productState & 0xFF);
            inst = reservedStatus == 0x00;
        }

        // A direct bool property, when present, replaces the upl value taken from the packed
        // state.
        if (props.Contains(Strings.Messages.Ui()) && mo[Strings.Messages.Ui()] != null && mo[Strings.Messages.Ui()] is bool) {
            upl = (bool)mo[Strings.Messages.Ui()];
        }

        if (props.Contains(Strings.Messages.UJ()) && mo[Strings.Messages.UJ()] != null && mo[Strings.Messages.UJ()] is bool) {
            inst = (bool)mo[Strings.Messages.UJ()];
        }

        {
            // Only flags that are true add a label. Flags left null because the packed state was
            // missing add nothing.
            List<string> secStats = new List<string>();
            if (vulProd == true) secStats.Add(Strings.Messages.Uj());
            if (snAct == true) secStats.Add(Strings.Messages.UK());
            if (security == true) secStats.Add(Strings.Messages.Uk());
            if (snRes == true) secStats.Add(Strings.Messages.UL());

            report.AppendFormat(Strings.Messages.Ul(), caman);

            if (secStats.Count > 0)
                report.AppendFormat(Strings.Messages.UM(), string.Join(Strings.Messages.Lt(), secStats.ToArray()));
            report.AppendLine();

            // Printed only when inst was set, either from the packed state or from the bool
            // property.
            if (inst != null) {
                report.AppendFormat(Strings.Messages.Um(), inst);
                report.AppendLine();
            }

            // upl is nullable, so this picks one of two lines, and no line at all when it was
            // never set.
            if (upl == true)
                report.AppendLine(Strings.Messages.UN());
            else if (upl == false)
                report.AppendLine(Strings.Messages.Un());
        }
    }

    /// <summary>
    /// Formats the events kept by bufferAppender with the file layout. Exceptions are written right
    /// after each event because that layout ignores them.
    /// </summary>
    public static string GetBufferedLog() {
        if (bufferAppender == null) {
            return string.Empty;
        }

        var logEvents = bufferAppender.GetEvents();
        var sb = new StringBuilder();
        using (var sw = new StringWriter(sb)) {
            foreach (log4net.Core.LoggingEvent e in logEvents) {
                Layout().Format(sw, e);
                if (e.ExceptionObject != null) {
                    sw.WriteLine(e.GetExceptionString());
                }
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Lock-free add. Combine builds a new delegate from the value just read, and CompareExchange
    /// stores it only if the field still holds that value. If another thread changed it in between,
    /// the returned value differs and the loop retries with it.
    /// </summary>
    public static void AddLogMessageHandler(EventHandler<TordaFenLoggerEventArgs> value) {
        EventHandler<TordaFenLoggerEventArgs> handler = logMessageHandler;
        EventHandler<TordaFenLoggerEventArgs> comparand;

        do {
            comparand = handler;                    
            EventHandler<TordaFenLoggerEventArgs> newValue = (EventHandler<TordaFenLoggerEventArgs>)Delegate.Combine(comparand, value);
            handler = System.Threading.Interlocked.CompareExchange(ref logMessageHandler, newValue, comparand);                    
        } while (handler != comparand);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddLogMessageHandler. Removing a handler that is not
    /// subscribed leaves the delegate unchanged, and removing the last one leaves null.
    /// </summary>
    public static void RemoveLogMessageHandler(EventHandler<TordaFenLoggerEventArgs> value) {
        EventHandler<TordaFenLoggerEventArgs> handler = logMessageHandler;
        EventHandler<TordaFenLoggerEventArgs> comparand;

        do {
            comparand = handler;                    
            EventHandler<TordaFenLoggerEventArgs> newValue = (EventHandler<TordaFenLoggerEventArgs>)Delegate.Remove(comparand, value);
            handler = System.Threading.Interlocked.CompareExchange(ref logMessageHandler, newValue, comparand);                    
        } while (handler != comparand);
    }

    /// <summary>
    /// Handlers run before any level check, so they get Fatal, Warning and Error messages even when
    /// the file threshold would drop them. An exception from a handler is logged through
    /// base.Error, which skips the overridden Error, so it does not come back into this method and
    /// loop.
    /// </summary>
    protected void RecordEvent(LoggingLevel level, object message, Exception exception) {
        try {
            if (logMessageHandler != null) {
                string stringMessage = (message == null) ? string.Empty : message.ToString();
                logMessageHandler(this, new TordaFenLoggerEventArgs(level, stringMessage, Logger.Name, exception));
            }
        } catch ( Exception e ) {
            base.Error( Strings.Messages.UO(), e );
        }            
    }

    #endregion 
                     
    /// <summary>
    /// The root level is All, so filtering is done only by appender thresholds and by the static
    /// Level checks in the overrides. The Fix flags copy message, thread name and exception into
    /// each event when it is created, so buffered events still show them when they are replayed
    /// later from another thread.
    /// </summary>
    static AppLogger() {
        const log4net.Core.FixFlags fixOptions = log4net.Core.FixFlags.Message
            | log4net.Core.FixFlags.ThreadName
            | log4net.Core.FixFlags.Exception;

        hierarchy = new log4net.Repository.Hierarchy.Hierarchy {
            Name = Strings.Messages.Uo(),
            Root = { Level = log4net.Core.Level.All }
        };

        //memory appender for debug logging

        debugAppender = new log4net.Appender.RollingMemoryAppender {
            Fix = fixOptions,
            Threshold = log4net.Core.Level.All
        };

        // One layout is shared by both memory appenders.
        var layout = new log4net.Layout.PatternLayout {
            ConversionPattern = Strings.Messages.UP()
        };
        layout.ActivateOptions();

        // The buffer size is read from the static field, so a MemoryBufferSize set later is
        // applied through that property's setter.
        debugAppender.EventListSize = MemoryBufferSize;
        debugAppender.Layout = layout;
        debugAppender.ActivateOptions();

        //memory appender for console logging/logging message to GUI window
        bufferAppender = new log4net.Appender.RollingMemoryAppender {
            Threshold = log4net.Core.Level.All,
            Fix = fixOptions,
            EventListSize = MemoryBufferSize,
            Layout = layout,
        };
        bufferAppender.ActivateOptions();

        hierarchy.Root.AddAppender(bufferAppender);
        hierarchy.Root.AddAppender(debugAppender);
        // Marks the repository as configured once both memory appenders are attached.
        hierarchy.Configured = true;
    }
    /// <summary>
    /// Each constructed wrapper also writes 200 into the shared static buffer-size field without
    /// resizing the appenders.
    /// </summary>
    private AppLogger(log4net.Core.ILogger logger) : base(logger) {
        memoryBufferSize = 200;
    }

    //конвертация внутренних уровней логгирования в уровни log4net
    private static log4net.Core.Level ConvertLevel(TorbeRo.Base.LoggingLevel level) {
        // Any value not listed maps to Info.
        var innerlevel = level;
        switch (innerlevel) {
            case TorbeRo.Base.LoggingLevel.Trace:
                return log4net.Core.Level.Trace;
            case TorbeRo.Base.LoggingLevel.Debug:
                return log4net.Core.Level.Debug;
            case TorbeRo.Base.LoggingLevel.Error:
                return log4net.Core.Level.Error;
            case TorbeRo.Base.LoggingLevel.Fatal:
                return log4net.Core.Level.Fatal;
            case TorbeRo.Base.LoggingLevel.Info:
                return log4net.Core.Level.Info;
            case TorbeRo.Base.LoggingLevel.Warning:
                return log4net.Core.Level.Warn;
            case TorbeRo.Base.LoggingLevel.NoLog:
                return log4net.Core.Level.Off;
            default:
                return log4net.Core.Level.Info;
        }
    }

    /// <summary>
    /// The order matters. Handlers are told first, then the buffered context is written, then the
    /// fatal line, and then the buffer is cleared so the next fatal error replays only events
    /// logged after this one.
    /// </summary>
    public override void Fatal(object message) {
        RecordEvent(LoggingLevel.Fatal, message, null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.Fatal(message);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Same order as Fatal(object), with the exception passed to the handlers and to log4net.
    /// </summary>
    public override void Fatal(object message, Exception exception) {
        RecordEvent(LoggingLevel.Fatal, message, exception);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.Fatal(message, exception);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Log a formatted string with the Fatal level.
    /// </summary>
    /// <remarks>
    /// The message is formatted using the <c>String.Format</c> method. See
    /// <see cref="string.Format(string,object[])"/> for details of the syntax of the format string and the behavior
    /// of the formatting.
    /// </remarks>
    public override void FatalFormat(string format, params object[] args) {
        // The message is formatted once for the handlers here, and base.FatalFormat formats it
        // again for log4net. format and args must match, or string.Format throws before anything
        // is recorded.
        RecordEvent(LoggingLevel.Fatal, string.Format(format, args), null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.FatalFormat(format, args);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Log a formatted message with the Fatal level.
    /// </summary>
    /// <remarks>
    /// The message is formatted using the <c>String.Format</c> method. See
    /// <see cref="string.Format(string,object[])"/> for details of the syntax of the format string and the behavior
    /// of the formatting.
    /// </remarks>
    public override void FatalFormat(string format, object arg0) {
        // Same steps as the params overload, with one argument.
        RecordEvent(LoggingLevel.Fatal, string.Format(format, arg0), null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.FatalFormat(format, arg0);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Log a formatted message with the Fatal level.
    /// </summary>
    /// <remarks>
    /// The message is formatted using the <c>String.Format</c> method. See
    /// <see cref="string.Format(string,object[])"/> for details of the syntax of the format string and the behavior
    /// of the formatting.
    /// </remarks>
    public override void FatalFormat(string format, object arg0, object arg1) {
        // Same steps as the params overload, with two arguments.
        RecordEvent(LoggingLevel.Fatal, string.Format(format, arg0, arg1), null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.FatalFormat(format, arg0, arg1);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Log a formatted message with the Fatal level.
    /// </summary>
    /// <remarks>
    /// The message is formatted using the <c>String.Format</c> method. See
    /// <see cref="string.Format(string,object[])"/> for details of the syntax of the format string and the behavior
    /// of the formatting.
    /// </remarks>
    public override void FatalFormat(string format, object arg0, object arg1, object arg2) {
        // Same steps as the params overload, with three arguments.
        RecordEvent(LoggingLevel.Fatal, string.Format(format, arg0, arg1, arg2), null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.FatalFormat(format, arg0, arg1, arg2);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Log a formatted string with the Fatal level.
    /// </summary>
    /// <remarks>
    /// The message is formatted using the <c>String.Format</c> method. See
    /// <see cref="string.Format(string,object[])"/> for details of the syntax of the format string and the behavior
    /// of the formatting.
    /// </remarks>
    public override void FatalFormat(IFormatProvider provider, string format, params object[] args) {
        // The provider is used both for the handler text and for log4net, so both get the same
        // culture formatting.
        RecordEvent(LoggingLevel.Fatal, string.Format(provider, format, args), null);
        if (IsFatalEnabled) {
            FlushDebugEvents();
            base.FatalFormat(provider, format, args);
            debugAppender.Clear();
        }
    }

    /// <summary>
    /// Returns all buffered events if at least one is below the current file threshold, and
    /// otherwise an empty array. For example, at Warning the threshold is Warn: a buffer holding
    /// only Error events returns empty, while one Info event among them makes every event come
    /// back, the Error ones included.
    /// </summary>
    private static log4net.Core.LoggingEvent[] GetEventsIfNecessary() {
        int minLogLevel = ConvertLevel(Level).Value;
        bool gotHigher = false;
        log4net.Core.LoggingEvent[] events = debugAppender.GetEvents();
        foreach (log4net.Core.LoggingEvent e in events) {
            if (e.Level.Value < minLogLevel) {
                gotHigher = true;
                break;
            }
        }
        
        if ( gotHigher ) {
            return events;
        }
        
        return new log4net.Core.LoggingEvent[0];
    }
    
    /// <summary>
    /// Skipped at Debug and at NoLog. At other levels the buffered events are replayed only when
    /// GetEventsIfNecessary finds one that the file appender would have dropped.
    /// </summary>
    private void FlushDebugEvents() {
        if (Level != TorbeRo.Base.LoggingLevel.Debug && Level != TorbeRo.Base.LoggingLevel.NoLog) {
            log4net.Core.LoggingEvent[] events = GetEventsIfNecessary();
            if (events.Length > 0) {
                var currLevel = Level;
                // Dropping to Debug lowers the file threshold and size cap so the replayed events
                // are written. Level is restored after the loop.
                Level = TorbeRo.Base.LoggingLevel.Debug;
                // A marker line is written through base.Fatal, which skips the overridden Fatal,
                // so RecordEvent and this flush are not run again.
                base.Fatal( Strings.Messages.Up());
                foreach (log4net.Core.LoggingEvent e in events) {
                    // Logger.Log sends each event to every appender again, the memory appenders
                    // included. The Fatal caller clears debugAppender afterwards.
                    Logger.Log(e);                        
                }

                Level = currLevel;
            }
        }
    }
  
    /// <summary>
    /// Получить количество GDI объектов процесса
    /// </summary>        
    private static int GetGdiObjectCount() {
        // Flag value 0 asks GetGuiResources for the GDI object count of the given process.
        return GetGuiResources( Process.GetCurrentProcess().Handle, 0 );
    }

     [DllImport("User32", EntryPoint = "GetGuiResources")]
     static extern int GetGuiResources(IntPtr hProcess, int flags);

     /// <summary>
     /// The input is treated as kilobytes, as the callers divide bytes by 1024. Below 1024 it is
     /// shown with the KB suffix. Otherwise it is divided by 1024 with integer division, so 1536
     /// becomes 1 with the MB suffix.
     /// </summary>
     private static string FormatDataSize(long size) {
         if (size < 1024) {
             return size.ToString(Strings.Messages.UQ(), new System.Globalization.NumberFormatInfo()) + Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.strKB;
         }

         size = size / 1024;
         return size.ToString(Strings.Messages.UQ(), new System.Globalization.NumberFormatInfo()) + Strings.Messages.BD() + TorbeRo.Base.Properties.DiagnosticInfoResources.strMB;
    }

    /// <summary>
    /// Debug and any level ordered below it get the larger cap of 10264576 bytes, and all other
    /// levels get 5251072 bytes. Has no effect until the file appender exists.
    /// </summary>
    private static void SetMaxLogSize(LoggingLevel level) {
        if (fileAppender != null) {
            if (level <= LoggingLevel.Debug) {
                fileAppender.MaxFileSize = 10264576L;
            } else {
                fileAppender.MaxFileSize = 5251072L;
            }
        }
    }

    /// <summary>
    /// Gated by IsTraceEnabled, which reads the static Level. typeof(AppLogger) is passed as the
    /// stack boundary, so log4net reports the caller of this method as the location.
    /// </summary>
    public virtual void Trace(object message) {
        if (IsTraceEnabled) {
            Logger.Log(typeof(AppLogger), log4net.Core.Level.Trace, message, null);
        }
    }

    /// <summary>
    /// The Debug overloads check the overridden IsDebugEnabled, so the static Level decides, not
    /// the log4net logger level.
    /// </summary>
    public override void Debug(object message) {
        if (IsDebugEnabled) {
            base.Debug(message);
        }
    }

    public override void Debug(object message, Exception exception) {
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
    /// The Info overloads use IsInfoEnabled from the base class, which is not overridden here.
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
    /// Closes the file appender and the appenders attached to the root. Logging after this call may
    /// no longer reach those outputs.
    /// </summary>
    public static void CloseAppenders() {
        if (fileAppender != null) {
            fileAppender.Close();
        }
        hierarchy.Root.CloseNestedAppenders();
    }

    /// <summary>
    /// The Warn and Error overloads have no level check here. They always notify the handlers and
    /// then leave filtering to log4net and the appender thresholds.
    /// </summary>
    public override void Warn(object message) {
        RecordEvent(LoggingLevel.Warning, message, null);
        base.Warn(message);
    }

    public override void Warn(object message, Exception exception) {
        RecordEvent(LoggingLevel.Warning, message, exception);
        base.Warn(message, exception);
    }

    public override void WarnFormat(string format, params object[] args) {
        // The text passed to the handlers is formatted here, and the base method formats it again
        // for log4net.
        RecordEvent(LoggingLevel.Warning, string.Format(format, args), null);
        base.WarnFormat(format, args);
    }

    public override void WarnFormat(string format, object arg0) {
        RecordEvent(LoggingLevel.Warning, string.Format(format, arg0), null);
        base.WarnFormat(format, arg0);
    }

    public override void WarnFormat(string format, object arg0, object arg1) {
        RecordEvent(LoggingLevel.Warning, string.Format(format, arg0, arg1), null);
        base.WarnFormat(format, arg0, arg1);
    }

    public override void WarnFormat(string format, object arg0, object arg1, object arg2) {
        RecordEvent(LoggingLevel.Warning, string.Format(format, arg0, arg1, arg2), null);
        base.WarnFormat(format, arg0, arg1, arg2);
    }

    public override void WarnFormat(IFormatProvider provider, string format, params object[] args) {
        RecordEvent(LoggingLevel.Warning, string.Format(provider, format, args), null);
        base.WarnFormat(provider, format, args);
    }

    public override void Error(object message) {
        RecordEvent(LoggingLevel.Error, message, null);
        base.Error(message);
    }

    public override void Error(object message, Exception exception) {
        RecordEvent(LoggingLevel.Error, message, exception);
        base.Error(message, exception);
    }

    public override void ErrorFormat(string format, params object[] args) {
        // Formatted once for the handlers and once more inside base.ErrorFormat. format and args
        // must match, or string.Format throws before anything is recorded.
        RecordEvent(LoggingLevel.Error, string.Format(format, args), null);
        base.ErrorFormat(format, args);
    }

    public override void ErrorFormat(string format, object arg0) {
        RecordEvent(LoggingLevel.Error, string.Format(format, arg0), null);
        base.ErrorFormat(format, arg0);
    }

    public override void ErrorFormat(string format, object arg0, object arg1) {
        RecordEvent(LoggingLevel.Error, string.Format(format, arg0, arg1), null);
        base.ErrorFormat(format, arg0, arg1);
    }

    public override void ErrorFormat(string format, object arg0, object arg1, object arg2) {
        RecordEvent(LoggingLevel.Error, string.Format(format, arg0, arg1, arg2), null);
        base.ErrorFormat(format, arg0, arg1, arg2);
    }

    public override void ErrorFormat(IFormatProvider provider, string format, params object[] args) {
        RecordEvent(LoggingLevel.Error, string.Format(provider, format, args), null);
        base.ErrorFormat(provider, format, args);
    }

    /// <summary>
    /// Проверяет, включен ли уровень записи Debug
    /// </summary>
    public override bool IsDebugEnabled { get { return Level <= LoggingLevel.Debug; } }

    /// <summary>
    /// Проверяет, включен ли уровень записи Trace
    /// </summary>
    public bool IsTraceEnabled {
        // Compares the static Level with the enum order, so Trace is enabled only when Level is
        // Trace or anything ordered below it.
        get { return Level <= LoggingLevel.Trace; }
    }

    /// <summary>
    /// Describes one registry value under HKEY_LOCAL_MACHINE whose presence means the flag in
    /// RequiredComponent should be set.
    /// </summary>
    private class RegistryComponent {
        public RegistryComponent(string registryKeyPath, string valueName, ComponentFlags requiredComponent) {
            RegistryKeyPath = registryKeyPath;
            ValueName = valueName;
            RequiredComponent = requiredComponent;
        }

        public string RegistryKeyPath { get; set; }

        public string ValueName { get; set; }

        public ComponentFlags RequiredComponent { get; set; }

        protected static object ReadRegistryValue(string keyPath, string valueName) {
            object value = null;
            // Opened read-only. A missing key gives null, which IsInstalled treats as not
            // installed.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, false);
            if (key != null) {
                value = key.GetValue(valueName);
                key.Close();
            }
            return value;
        }

        public virtual bool IsInstalled() {
            object value = ReadRegistryValue(RegistryKeyPath, ValueName);
            // Requires a DWORD value, which the registry boxes as int, equal to 1. Missing values,
            // other types and other numbers all count as not installed.
            return value != null && value is int && (int)value == 1;
        }
    }

    private class Net45Component : RegistryComponent {
        /// <summary>
        /// Uses a fixed value name and the DotNet45 flag, so only the key path differs between the
        /// two instances.
        /// </summary>
        public Net45Component(string registryKeyPath) : base(registryKeyPath, Strings.Messages.Uq(), ComponentFlags.DotNet45) {
        }

        public override bool IsInstalled() {
            object value = ReadRegistryValue(RegistryKeyPath, ValueName);
            // Installed when the DWORD is at least 378389, so any larger value also counts.
            return value != null && value is int && (int)value >= 378389;
        }
    }

    /// <summary>
    /// Each member is a distinct power of two, so found components can be ORed together and tested
    /// by masking. None marks the cache in GetInstalledComponents as not yet filled.
    /// </summary>
    [Flags]
    public enum ComponentFlags {
        None = 0,
        DotNet20 = 1,
        DotNet35 = 2,
        SqlServer = 4,
        Office = 8,
        DotNet45 = 16,
    }
}
