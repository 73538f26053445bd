using System;
using App.Text;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Drive.UI.Properties;
using TorbeRo.Drive.UI.WebServices;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Fetches product info on a BackgroundWorker. In manual mode a modal progress form waits for the
/// result. In auto mode nothing is shown unless ProcessResult decides to show the new-version
/// dialog.
/// </summary>
public class UpdateChecker
{
    private ErrorForm _frmError;

	private BackgroundWorker _backgroundWorker;

    private bool _auto;

	private PInfo _prodInfo;

    private EventHandler _onBgWorkCompleted;
    public event EventHandler Completed
    {
	    add
	    {
		    EventHandler handler2;
		    EventHandler handler = _onBgWorkCompleted;
		    // This loop retries if another thread swapped the delegate between the read and the
		    // exchange, so concurrent subscribers are not lost.
		    do
		    {
			    handler2 = handler;
			    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
			    handler = Interlocked.CompareExchange<EventHandler>(ref _onBgWorkCompleted, handler3, handler2);
		    }
		    while (handler != handler2);
	    }
	    remove
	    {
		    EventHandler handler2;
		    EventHandler handler = _onBgWorkCompleted;
		    do
		    {
			    handler2 = handler;
			    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
			    handler = Interlocked.CompareExchange<EventHandler>(ref _onBgWorkCompleted, handler3, handler2);
		    }
		    while (handler != handler2);
	    }

    }

	/// <summary>
	/// The worker is created once, and its handlers are attached only here, so repeated checks
	/// never attach them twice.
	/// </summary>
	protected BackgroundWorker Worker
	{
		get
		{
            if (_backgroundWorker == null)
            {

				_backgroundWorker = new BackgroundWorker();
				_backgroundWorker.DoWork += OnDoWork;
				_backgroundWorker.RunWorkerCompleted += OnRunWorkerCompleted;
            }
            return _backgroundWorker;
		}
	}

	public void CheckForUpdate(bool auto)
	{
        // A call made while a check is running is ignored. It does not overwrite _auto or
        // _frmError, and it raises no Completed of its own.
        if(Worker.IsBusy)
            return;

        _auto = auto;


        _frmError = new ErrorForm();
        _frmError.SetIcon(Resources.checkingForUpdate);
        _frmError.SetMessage(Resources.strCheckingForUpdate);
		_frmError.SetProgressVisible(true);
		_frmError.DetailsButtonVisible = false;
        _frmError.SetActionButtonVisible(false);
        _frmError.SetAbortButtonText(Resources.strCancel);
        _frmError.SetActionButtonText(Resources.strClose);
        _frmError.CenterAbortButton();
        _frmError.ShowInTaskbar = true;
        _frmError.StartPosition = FormStartPosition.CenterScreen;
	    // The worker starts before ShowDialog, and its completion handler closes the form by
	    // setting DialogResult. In auto mode the form is built but never shown.
	    Worker.RunWorkerAsync();

        if(_auto)
            return;

        var result = _frmError.ShowDialog();
		switch (result)
        {
            case DialogResult.No:
                MessageBox.Show(Resources.strNoNewVersions, AppInfo.B(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                OnCompleted();
                break;
            case DialogResult.Yes:
                ProcessResult();
                break;
			default:
				OnCompleted();
				break;
        }
	}

	void OnCompleted()
	{
		if (_onBgWorkCompleted == null)
			return;
		_onBgWorkCompleted(this, EventArgs.Empty);
	}

    void ProcessResult()
    {
        // && binds tighter than ||, so a manual check always shows the dialog. For example, an
        // auto check with ForceCheckForUpdate true, ShowNewVersionDialog false and Version equal
        // to LastAcceptedVersion shows nothing.
        if (_prodInfo.ForceCheckForUpdate && (AppPaths.Settings.ShowNewVersionDialog || !_prodInfo.Version.Equals(AppPaths.Settings.LastAcceptedVersion)) || !_auto)
        {
            DialogResult result;
            bool showChangeLogAlways;
            result = NewVersionDialog.ShowVersionDialog(_auto, out showChangeLogAlways, _prodInfo.Descriptions);
            if (result == DialogResult.Yes)
            {
                OpenDownloadPage();
            }
            // Only auto checks remember the choice. Ticking the box stores this version, so later
            // auto checks skip it until the server reports a different version.
            if (_auto)
            {
                AppPaths.Settings.ShowNewVersionDialog = !showChangeLogAlways;
                if (showChangeLogAlways)
                    AppPaths.Settings.LastAcceptedVersion = _prodInfo.Version;
                AppPaths.SaveSettings();
            }
        }
        OnCompleted();
    }

    void OpenDownloadPage()
    {
        var url = StringTable.GetText127();
        url += StringTable.GetText128() + Uri.EscapeDataString(AppInfo.a());

        if (string.IsNullOrEmpty(LicenseSettings.Instance.UserEmail))
        {
            string userName = LicenseSettings.Instance.UserName;
            string userEmail = LicenseSettings.Instance.UserEmail;
            url += StringTable.GetText129() + Uri.EscapeDataString(userName);
            url += StringTable.GetText130() + Uri.EscapeDataString(userEmail);
        }

        ImageUtils.OpenUrl(url);
    }

	void OnDoWork(object sender, DoWorkEventArgs e)
    {
        var ws = new ProductInformation();
        // This runs on the worker thread. An exception thrown by the web service reaches
        // OnRunWorkerCompleted as e.Error.
        _prodInfo = ws.GetProductInformation2(AppInfo.a(), AppInfo.D(), System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), LicenseSettings.Instance.UserEmail, LicenseSettings.Instance.UserName, LicenseSettings.Instance.TrialKey, LicenseSettings.Instance.LicenseKey);
    }

    private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        //If an error ocured .
        if (e.Error != null)
        {
            DiagnosticLog.LogError((object)StringTable.GetText131(), e.Error);
            if (!_auto)
            {
                _frmError.SetIcon(Resources.error32);
                _frmError.SetProgressVisible(false);
                _frmError.DetailsButtonVisible = true;
                _frmError.SetActionButtonVisible(true);
                _frmError.SetAbortButtonVisible(false);
                _frmError.ShowMessageWithException(e.Error.Message, e.Error.InnerException == null ? e.Error : e.Error.InnerException);
            }

            OnCompleted();
            return;
        }

        bool updateAvailable = false;
        var version = _prodInfo.Version;
        if (!String.IsNullOrEmpty(version))
        {
            updateAvailable = new Version(version) > System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        if (!_auto)
        {
            // Setting DialogResult closes the modal form, and ShowDialog in CheckForUpdate then
            // returns Yes or No.
            _frmError.DialogResult = updateAvailable ? DialogResult.Yes : DialogResult.No;
        }
        else
        {
            ProcessResult();
        }
    }
}
