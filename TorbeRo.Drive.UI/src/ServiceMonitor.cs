/*
 * Watches the Windows service whose display name equals the application's technical name, polling
 * its status every 30 seconds from a lazily created single instance. Each tick compares the
 * current status with the last one seen and raises the stopped or running event only on a change
 * into Stopped or Running. Callers can also stop, start or restart the service and pause or resume
 * polling. Restart and resume reset the remembered status and run a tick at once, so subscribers
 * hear the current state.
 */
using System;
using System.ServiceProcess;
using System.Timers;
using App.Text;

public class ServiceMonitor
{

    #region Singleton

    private System.Timers.Timer timer;
    /// <summary>
    /// The last status seen, shared by the timer thread and callers. Resetting it to Stopped forces
    /// a running notification.
    /// </summary>
    private ServiceControllerStatus previousStatus = ServiceControllerStatus.Stopped;

    private static ServiceMonitor instance;

    public static ServiceMonitor GetInstance()
    {
        if (instance == null)
        {
            instance = new ServiceMonitor();
        }
        return instance;
    }

    #endregion

    #region Events

    private event EventHandler ServiceStopped;

    private event EventHandler ServiceStarted;

    public void AddStopped(EventHandler handler)
    {
        ServiceStopped += handler;
    }

    public void RemoveStopped(EventHandler handler)
    {
        ServiceStopped -= handler;
    }

    public void AddRunning(EventHandler handler)
    {
        ServiceStarted += handler;
    }

    public void RemoveRunning(EventHandler handler)
    {
        ServiceStarted -= handler;
    }

    #endregion


    private ServiceMonitor()
    {

        this.timer = new System.Timers.Timer();
        this.timer.Interval = 30 * 1000.0; //30 sec
        this.timer.AutoReset = true;
        this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);

        // Seeding with the current status keeps the first tick from reporting a state that already
        // held at construction.
        previousStatus = GetServiceStatus();
        //start polling status 
        timer.Start();
    }

    public void StopService()
    {
        try
        {
            ServiceController controller = GetServiceController();

            if (null != controller)
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                    controller.Stop();
                // Waits at most 30 seconds. If the status is not reached, WaitForStatus throws,
                // and the error is logged and rethrown.
                controller.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
            }
        }
        catch (Exception ex)
        {
            DiagnosticLog.LogError((object)StringTable.GetText96(), ex);
            throw ex;
        }
    }

    public void StartService()
    {
        try
        {
            ServiceController controller = GetServiceController();

            if (null != controller)
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
            }
        }
        catch (Exception ex)
        {
            DiagnosticLog.LogError((object)StringTable.GetText97(), ex);
            throw ex;
        }
    }

    public void RestartService()
    {
        StopService();
        StartService();
        previousStatus = ServiceControllerStatus.Stopped;
        // Example: the service comes back Running, which differs from the Stopped just stored, so
        // the started event fires now rather than on the next poll.
        timer_Elapsed(null, null);
    }
    
    ServiceController GetServiceController()
    {
        ServiceController[] services = null;
        try
        {
            services = ServiceController.GetServices();
            foreach (ServiceController item in services)
            {
                // Matches on display name and takes the first hit; the method returns null when
                // nothing matches or the service list cannot be read.
                if (item.DisplayName == AppInfo.GetTechnicalName())
                {
                    return item;
                }
            }
        }
        catch (Exception ex)
        {
            DiagnosticLog.LogError((object)StringTable.GetText98(), ex);
        }

        return null;

    }

    public ServiceControllerStatus GetServiceStatus()
    {
        ServiceController controller = GetServiceController();

        if (null != controller)
            return controller.Status;

        // When the service cannot be found, the last known status is returned, so a tick sees no
        // change and raises nothing.
        return previousStatus;
    }

    public void StopMonitoring()
    {
        timer.Stop();
    }

    public void ResumeMonitoring()
    {
        previousStatus = ServiceControllerStatus.Stopped;
        //force service event
        timer_Elapsed(null, null);
        //resume monitoring
        timer.Start();
    }

    void OnServiceStopped()
    {
        if (null == ServiceStopped)
            return;
        
        ServiceStopped(this, EventArgs.Empty);
    }

    void OnServiceStarted()
    {
        if (null == ServiceStarted)
            return;

        ServiceStarted(this, EventArgs.Empty);
    }

    /// <summary>
    /// When fired by the timer, this runs on a thread-pool thread, so handlers are raised there.
    /// Intermediate states are ignored without updating previousStatus: from Running, a StopPending
    /// tick does nothing and the later Stopped tick fires the stopped event.
    /// </summary>
    void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        ServiceControllerStatus current= GetServiceStatus();
        if (current == previousStatus)
        {
            previousStatus = current;
            return;
        }

        if (current == ServiceControllerStatus.Stopped)
        {
            previousStatus = current;
            OnServiceStopped();
            return;
        }

        if (current == ServiceControllerStatus.Running)
        {
            previousStatus = current;
            OnServiceStarted();
            return;
        }

        
    }
}
