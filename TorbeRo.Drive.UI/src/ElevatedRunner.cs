/*
 * Starts the entry assembly again as a new process, using a chosen argument string and a verb
 * taken from StringTable, and reports whether it exited with the expected code. Run launches a
 * BackgroundWorker whose DoWork starts the process, waits for it to exit, records the outcome in
 * shared fields, and then signals a ManualResetEvent. Run blocks on that event, so it returns only
 * after the child has exited or failed to start. The static launchers each build a fresh runner,
 * set an argument string and expected exit code 0, and call Run.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using App.Text;

/// <summary>
/// Runs application with elevated priviliges 
/// </summary>
public class ElevatedRunner
{
    /// <summary>
    /// A start failure carrying this native error code is logged as info and raises the canceled
    /// flag, instead of being kept as an error for Run to throw.
    /// </summary>
    const int ElevationRequiredErrorCode = 1223;

    BackgroundWorker bgWorker;


    #region Private members

    ManualResetEvent processStarted;
    /// <summary>
    /// Holds any exception from starting the process. It is written on the worker thread and
    /// rethrown by Run after the event is signaled.
    /// </summary>
    Exception w32Error;

    bool success;
    string arguments;
    int expectedExitCode;

    bool operationCanceled;
    #endregion

    #region Properties

    /// <summary>
    /// Elevated process command line arguments
    /// </summary>
    public string GetArguments()
    {
        return arguments;
    }

    public void SetArguments(string value)
    {
        arguments = value;
    }

    /// <summary>
    /// Expected exit code when process is done.
    /// Method Run returns true in case exit code
    /// of the process is the same as expected exit 
    /// code
    /// </summary>
    public int GetExpectedExitCode()
    {
        return expectedExitCode;
    }

    public void SetExpectedExitCode(int value)
    {
        expectedExitCode = value;
    }

    /// <summary>
    /// Returns the flag that is set when starting fails with ElevationRequiredErrorCode; Run clears
    /// it before each launch.
    /// </summary>
    public bool IsElevated()
    {
        return operationCanceled;
    }

    private void SetOperationCanceled(bool value)
    {
        operationCanceled = value;
    }


    #endregion


    public ElevatedRunner()
    {
        bgWorker = new BackgroundWorker();
        bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
        processStarted = new ManualResetEvent(false);
    }

    void bgWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        // The child is the same executable as the running application, found through the entry
        // assembly's location.
        string productName = Assembly.GetEntryAssembly().GetName().Name;

        string fileName = Assembly.GetEntryAssembly().Location;
        Process appProcess = new Process();
        appProcess.StartInfo.FileName = fileName;
        appProcess.StartInfo.Arguments = GetArguments();
        appProcess.StartInfo.Verb = StringTable.GetText99();
        bool processStartOk = false;
        try
        {
            try
            {

                DiagnosticLog.LogInfo((object)(StringTable.GetText100() + productName + StringTable.GetText101() + GetArguments()));
                processStartOk = appProcess.Start();
            }
            catch (Win32Exception e32)
            {
                if (e32.NativeErrorCode == ElevationRequiredErrorCode)
                {
                    SetOperationCanceled(true);
                    DiagnosticLog.LogInfo((object)(StringTable.GetText102() + productName + StringTable.GetText101() + GetArguments()), e32);
                }
                else
                {
                    DiagnosticLog.LogError((object)(StringTable.GetText103() + productName + StringTable.GetText101() + GetArguments()), e32);
                    w32Error = e32;
                }
                success = false;
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)StringTable.GetText104(), ex);
                w32Error = ex;
                success = false;
            }

            if (processStartOk)
            {
                DiagnosticLog.LogInfo((object)(StringTable.GetText105() + productName + StringTable.GetText101() + GetArguments()));
                appProcess.WaitForExit();
                DiagnosticLog.LogInfo(StringTable.GetText106(), productName, GetArguments(), appProcess.ExitCode);

                // Example: with expected code 0, exit code 0 gives true and exit code 1 gives
                // false.
                success = appProcess.ExitCode == GetExpectedExitCode();

            }
            else
            {
                DiagnosticLog.LogInfo((object)(StringTable.GetText107() + productName + StringTable.GetText101() + GetArguments()));
                success = false;
            }
        }
        finally
        {
            // Signaled in finally so that Run never waits forever, even if WaitForExit or the
            // logging after the start throws.
            processStarted.Set();
        }
    }

    public bool Run()
    {
        SetOperationCanceled(false);

        bgWorker.RunWorkerAsync();
        // Blocks until DoWork signals, which happens after the child process exits or the start
        // fails.
        processStarted.WaitOne();

        // A start error other than the canceled case is rethrown here; the canceled case stores no
        // error and returns false.
        if (null != w32Error)
            throw w32Error;

        return success;
    }


    /// <summary>
    /// Perform elevated process restart
    /// </summary>
    /// <returns>True if process restarted successfully</returns>
    public static bool LaunchElevatedFirst(IWin32Window owner)
    {
        // With expected exit code 0, Run returns true only when the restarted instance exits with
        // 0.
        ElevatedRunner process = new ElevatedRunner();
        process.SetArguments(StringTable.GetText11());
        process.SetExpectedExitCode(0);
        return process.Run();
    }

    public static bool LaunchElevatedFormatted(IWin32Window owner)
    {
        ElevatedRunner process = new ElevatedRunner();
        process.SetArguments(string.Format(StringTable.GetText108(), StringTable.GetText9()));
        process.SetExpectedExitCode(0);
        return process.Run();
    }


    public static bool LaunchElevatedSecond(IWin32Window owner)
    {
        ElevatedRunner process = new ElevatedRunner();
        process.SetArguments(StringTable.GetText1());
        process.SetExpectedExitCode(0);
        return process.Run();
    }

    public static bool LaunchElevatedThird(IWin32Window owner)
    {
        ElevatedRunner process = new ElevatedRunner();
        process.SetArguments(StringTable.GetText4());
        process.SetExpectedExitCode(0);
        return process.Run();
    }

    public static bool LaunchElevatedFourth(IWin32Window owner)
    {
        ElevatedRunner process = new ElevatedRunner();
        process.SetArguments(StringTable.GetText7());
        process.SetExpectedExitCode(0);
        return process.Run();
    }
}
