/*
 * Sends a user issue report to a web service on a background thread and reports the outcome
 * through a completed event. The caller fills in contact details and options, subscribes with
 * AddCompleted, and calls SendReport. DoWork can zip the diagnostic logs into a temp file,
 * base64-encodes them, and submits everything; any failure is left as an exception in the worker
 * result. RunWorkerCompleted turns that result into ReportCompletedEventArgs for subscribers.
 * CancelReport only sets a flag that DoWork checks before submitting, so a submission already
 * under way still completes.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using App.Text;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.WebServices;
using AppPaths2 = AppLogger;

public class IssueReporter
{
    #region Private members

    /// <summary>
    /// Created on the first report and reused by later reports from this instance.
    /// </summary>
    ReportIssue webService;
    /// <summary>
    /// Read on the worker thread, and set from the caller's thread by SendReport and CancelReport.
    /// </summary>
    bool cancelled;

    event EventHandler<ReportCompletedEventArgs> submitResult;

    bool includeLog;
    string email;
    string fullName;
    string comment;
    bool includeDump;

    #endregion

    #region Events

    public void AddCompleted(EventHandler<ReportCompletedEventArgs> value)
    {
        submitResult += value;
    }

    public void RemoveCompleted(EventHandler<ReportCompletedEventArgs> value)
    {
        submitResult -= value;
    }

    #endregion

    #region Properties

    public bool GetIncludeLog()
    {
        return includeLog;
    }

    public void SetIncludeLog(bool value)
    {
        includeLog = value;
    }

    public string GetEmail()
    {
        return email;
    }

    public void SetEmail(string value)
    {
        email = value;
    }

    public string GetFullName()
    {
        return fullName;
    }

    public void SetFullName(string value)
    {
        fullName = value;
    }

    public string GetComment()
    {
        return comment;
    }

    public void SetComment(string value)
    {
        comment = value;
    }

    public bool GetIncludeDump()
    {
        return includeDump;
    }

    public void SetIncludeDump(bool value)
    {
        includeDump = value;
    }


    #endregion



    public void SendReport()
    {
        cancelled = false;
        BackgroundWorker bgWorker = new BackgroundWorker();
        bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
        bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
        bgWorker.RunWorkerAsync();
    }

    public void CancelReport()
    {
        cancelled = true;
    }

    void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {

        // With no subscribers the outcome is dropped. When SendReport is called on a UI thread,
        // BackgroundWorker raises this handler on that thread.
        if (null != submitResult)
        {
            ReportCompletedEventArgs args = null;
            if (e.Result is Exception)
            {
                args = new ReportCompletedEventArgs((Exception)e.Result);
            }
            else
            {
                // A submit that returns false arrives as an exception in Result, so this is success.
                args = new ReportCompletedEventArgs();
            }

            submitResult(this, args);
        }
    }

    void bgWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        // Stays empty unless logs are included, which tells the finally block that there is no
        // temp archive to delete.
        string pathToZip = string.Empty;

        try
        {
            if (null == webService)
                webService = new ReportIssue();


            string convertedZipFile = null;
            byte[] logsBinary;

            if (GetIncludeLog())
            {
                pathToZip = PathUtils.Combine(PathUtils.GetTempFolder(), StringTable.GetText109());

                AppPaths2.FlushMemoryEvents();

                DiagnosticLog.CreateSupportArchive(pathToZip);


                // Checked right after the archive is built, so a cancel skips reading and encoding
                // it; the finally block still deletes the file.
                if (cancelled)
                {
                    e.Result = new OperationCanceledException();
                    return;
                }

                logsBinary = SettingsFileValidator.ReadAllBytes(pathToZip);
                convertedZipFile = Convert.ToBase64String(logsBinary);

            }

            // Second cancel point, also reached when logs are excluded. After this check the
            // submit cannot be interrupted.
            if (cancelled)
            {
                e.Result = new OperationCanceledException();
                return;
            }


            int errorCode = 0;
            // convertedZipFile is null when logs are excluded. Both the AppInfo version and this
            // assembly's version are sent.
            bool result = webService.SubmitNotRegistered4(AppInfo.GetVersion(),
                                                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), 
                                                        GetEmail(),
                                                        GetFullName(), 
                                                        GetComment(),
                                                        GetIncludeDump(),
                                                        convertedZipFile,
                                                        LicenseInfo.GetHardwareSerial(),
                                                        LicenseSettings.Instance.ActivateKey,
                                                        out errorCode);


            if (!result)
            {
                DiagnosticLog.LogError(StringTable.GetText110(), GetComment());
                // The service's error code survives only in the message of the exception handed to
                // subscribers.
                e.Result = new InvalidOperationException("Report submission failed with error code " + errorCode);
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from the web service call, becomes the result; the log
            // entry here does not include it.
            e.Result = ex;
            DiagnosticLog.LogError((object)StringTable.GetText111());
        }
        finally
        {
            //delete temp file
            if (!string.IsNullOrEmpty(pathToZip))
            {
                // A failed delete is only logged, so it cannot replace the report outcome already
                // stored in e.Result.
                try
                {
                    if (SettingsFileValidator.FileExists(pathToZip))
                    {
                        SettingsFileValidator.DeleteFile(pathToZip);
                    }
                }
                catch (Exception delEx)
                {
                    DiagnosticLog.LogError((object)StringTable.GetText112(), delEx);
                }

            }
        }
    }


    /// <summary>
    /// As built by RunWorkerCompleted, describes one of three outcomes: success with no error,
    /// canceled with an OperationCanceledException, or failed with any other exception.
    /// </summary>
    public class ReportCompletedEventArgs : EventArgs
    {
        Exception exception;

        public Exception GetError()
        {
            return exception;
        }

        private void SetError(Exception value)
        {
            exception = value;
        }

        bool success;

        public bool IsSuccess()
        {
            return success;
        }

        private void SetSuccess(bool value)
        {
            success = value;
        }

        bool cancelled;

        public bool WasCanceled()
        {
            return cancelled;
        }

        private void SetCanceled(bool value)
        {
            cancelled = value;
        }

        public ReportCompletedEventArgs(Exception ex)
        {
            SetError(ex);
            // Example: the InvalidOperationException from a false submit leaves both IsSuccess and
            // WasCanceled false.
            if (ex is OperationCanceledException)
            {
                SetCanceled(true);
            }
        }

        public ReportCompletedEventArgs()
        {
            SetError(null);
            SetSuccess(true);
        }
    }


}
