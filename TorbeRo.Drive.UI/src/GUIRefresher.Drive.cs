/*
 * Polls the remote drive client every second for its list of operations and notifies subscribers
 * each time a fetch finishes. A WinForms Timer starts a BackgroundWorker, which replaces the
 * operations list off the UI thread. The worker's completion then raises OperationsUpdated. One
 * shared instance is obtained through GetInstance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Drive.Remote;

public class OperationMonitor
{
    /// <summary>
    /// Created on the first GetInstance call and returned on every later call.
    /// </summary>
    private static OperationMonitor instance;

    private readonly Timer timer;

    private readonly BackgroundWorker worker;

    private List<OperationInfo> operations;

    private EventHandler operationsUpdated;

    /// <summary>
    /// Add and remove retry a compare-exchange: build the new delegate from the value read, and
    /// store it only if the field still holds that value; otherwise reread and try again.
    /// </summary>
    public event EventHandler OperationsUpdated
    {
        add
        {
            EventHandler eventHandler;
            var data = operationsUpdated;
            do
            {
                eventHandler = data;
                var value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                data = System.Threading.Interlocked.CompareExchange(ref operationsUpdated, value2, eventHandler);
            } while (data != eventHandler);
        }
        remove
        {
            EventHandler eventHandler;
            var data = operationsUpdated;
            do
            {
                eventHandler = data;
                var value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                data = System.Threading.Interlocked.CompareExchange(ref operationsUpdated, value2, eventHandler);
            } while (data != eventHandler);
        }
    }

    /// <summary>
    /// Holds the list from the last completed fetch. It is null until the first fetch finishes and
    /// is replaced whole on each poll.
    /// </summary>
    public List<OperationInfo> Operations
    {
        get { return operations; }
    }

    /// <summary>
    /// An operation counts as active when it has no error text and is not at 100 percent. Example:
    /// one at 100 with no error plus one at 40 with an error gives false.
    /// </summary>
    public bool HasActiveOperations
    {
        get
        {
            if (operations == null)
            {
                return false;
            }
            if (operations.Count <= 0)
            {
                return false;
            }
            foreach (var current in operations)
            {
                if (string.IsNullOrEmpty(current.Error) && current.Percent != 100)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static OperationMonitor GetInstance()
    {
        return (instance = (instance ?? new OperationMonitor()));
    }

    protected OperationMonitor()
    {
        worker = new BackgroundWorker();
        worker.DoWork += Worker_DoWork;
        worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

        timer = new Timer();
        timer.Interval = 1000;
        timer.Tick += Timer_Tick;
        timer.Start();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // A tick is skipped while the previous fetch is still running, so fetches never overlap.
        if (worker.IsBusy)
        {
            return;
        }
        worker.RunWorkerAsync();
    }

    private void Worker_DoWork(object sender, DoWorkEventArgs e)
    {
        operations = RemoteDriveClient.Instance().GetOperations();
    }

    /// <summary>
    /// Raises OperationsUpdated after every fetch; there is nothing to raise when no handler is
    /// subscribed.
    /// </summary>
    private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (operationsUpdated == null)
        {
            return;
        }
        operationsUpdated(this, EventArgs.Empty);
    }

}
