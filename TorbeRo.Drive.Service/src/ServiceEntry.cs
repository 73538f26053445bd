/*
 * Starts the Windows service: it hooks an unhandled-exception handler, creates the event-log
 * source if needed, and hands ServiceHost to ServiceBase.Run. Startup exceptions and unhandled
 * exceptions are written to the event log.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

static class ServiceEntry
{
    /// <summary>
    /// Every event-log entry written by this class uses this one event ID.
    /// </summary>
    static int EventId = 59076;
    static string EventSource = Messages.G();

    static void Main()
    {
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

        try
        {
            if (!EventLog.SourceExists(EventSource))
            {
                EventLog.CreateEventSource(EventSource, Messages.S());
            }

            var service = new ServiceHost();

            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[]
             { 
              service
             };

            ServiceBase.Run(ServicesToRun);
        }
        catch (Exception ex)
        {
            EventLog.WriteEntry(EventSource, string.Format(Messages.s(), ex), EventLogEntryType.Error, EventId);
        }
    }

    static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // The try keeps a failure in logging from throwing again inside the handler.
        try
        {
            if (e.ExceptionObject is Exception)
            {
                EventLog.WriteEntry(EventSource, string.Format(Messages.s(), e.ExceptionObject), EventLogEntryType.Error, EventId);

                Log.LogError((object)Messages.T(), (Exception)e.ExceptionObject);
            }
            else
            {
                EventLog.WriteEntry(EventSource, string.Format(Messages.s(), e.ExceptionObject), EventLogEntryType.Error, EventId);
                // ExceptionObject is typed object here, so this binds to LogError(string, Object)
                // and uses Messages.s() as a format.
                Log.LogError(Messages.s(), e.ExceptionObject);
            }
        }
        catch
        {
            //Nothing to do
        }
    }
}
