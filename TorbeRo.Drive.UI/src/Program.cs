using System;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Base.Options.Certificates;
using TorbeRo.Drive.UI.Dialogs;

/// <summary>
/// Start of the UI program: arguments go to the command line handler, none opens the options window.
/// </summary>
static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		// The program's log, as the logging page sets it.
		AppLogger.LogFilePath = AppPaths.LogFolderPath;
		AppLogger.Level = AppPaths.Settings.Logging.Level;

		// The service is reached over remoting: its licence state for the command line, drive
		// status, mounts and counters for the window. Without it both still run, as not connected.
		try
		{
			RemoteDriveClient.Instance().RegisterChannels();
		}
		catch (Exception ex)
		{
			DiagnosticLog.LogError((object)"Failed to open the remoting channel to the service", ex);
		}

		if (args.Length > 0)
		{
			return CommandLineHandler.Run(args);
		}

		// Certificates the user accepts are kept in the ignore list of the settings folder, which
		// the service reads too.
		CertificateValidator.storeProvider = () => SslIgnoreListInOptions.Load(Path.Combine(AppInfo.UserFolder(), FileNames.G()));
		CertificateValidator.GetInstance().Install();

		Application.EnableVisualStyles();
		Application.Run(new OptionsDialog());
		return CommandLineHandler.SuccessExitCode;
	}
}
