using System;
using System.Windows.Forms;
using App.Text;
using TorbeRo.Drive.UI.Controls.Options;

// ReSharper disable CheckNamespace
public class CommandLineHandler
// ReSharper restore CheckNamespace
{
	public const string MainWindowCommand = "/mainwindow";
	public const string RemoveDiskDriverCommand = "/removediskdriver";
	public const string InstallDiskDriverCommand = "/installdiskdriver";
	public const string ReleaseLicenseCommand = "/releaselicense";
	public const string StopServiceCommand = "/stopservice";
	public const string StartServiceCommand = "/startservice";
	public const string RestartServiceCommand = "/restartservice";
	public const string ServiceAccountCommand = "/serviceaccount";
	public const string EditAccountNameCommand = "/editaccountname";
	public const string CreateEventSourceCommand = "/createeventsource";

	public static int ErrorExitCode = 1;

	public const int SuccessExitCode = 0;
	public const int DefaultExitCode = 0;

	private static CommandCollection rootCommands;
	private static CommandDefinition installDiskDriverDefinition;
	private static CommandDefinition removeDiskDriverDefinition;
	private static CommandDefinition stopServiceDefinition;
	private static CommandDefinition startServiceDefinition;
	private static CommandDefinition restartServiceDefinition;
	private static CommandDefinition releaseLicenseDefinition;

	/// <summary>
	/// Builds the command table once and caches it. The definition fields below stay null until
	/// this has run, so Run calls it before any check.
	/// </summary>
	public static CommandCollection GetRootCommands()
	{
		if (rootCommands == null)
		{
			rootCommands = new CommandCollection();
			rootCommands.B(StringTable.GetText0());

			installDiskDriverDefinition = new CommandDefinition(StringTable.GetText1(), StringTable.GetText2());
			installDiskDriverDefinition.a().Add(StringTable.GetText3());
			rootCommands.A(installDiskDriverDefinition);

			removeDiskDriverDefinition = new CommandDefinition(StringTable.GetText4(), StringTable.GetText5());
			removeDiskDriverDefinition.a().Add(StringTable.GetText6());
			rootCommands.A(removeDiskDriverDefinition);

			stopServiceDefinition = new CommandDefinition(StringTable.GetText7(), StringTable.GetText8());
			rootCommands.A(stopServiceDefinition);

			startServiceDefinition = new CommandDefinition(StringTable.GetText9(), StringTable.GetText10());
			rootCommands.A(startServiceDefinition);

			restartServiceDefinition = new CommandDefinition(StringTable.GetText11(), StringTable.GetText12());
			rootCommands.A(restartServiceDefinition);

			releaseLicenseDefinition = new CommandDefinition(StringTable.GetText13(), StringTable.GetText14());
			releaseLicenseDefinition.a().Add(StringTable.GetText15());
			rootCommands.A(releaseLicenseDefinition);
		}

		return rootCommands;
	}

	/// <summary>
	/// At most one command runs per call because every branch returns. The order below sets
	/// precedence: remove, install, stop, start, restart, release. If none matches, the result is
	/// SuccessExitCode.
	/// </summary>
	public static int Run(string[] a)
	{
		GetRootCommands().A(a);

		if (removeDiskDriverDefinition.E())
		{
			try
			{
				MappedDrives.UninstallDiskDriver();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText16(), ex);
				return ErrorExitCode;
			}
		}
		
		if (installDiskDriverDefinition.E())
		{
			try
			{
				var mappedDrives = new MappedDrives();
				IntPtr pullLicenseThread = IntPtr.Zero;
				var parameters = new DiskDriverInstallInfo();
				parameters.A(pullLicenseThread);
				// A false result gives ErrorExitCode with no log entry; only exceptions are
				// logged.
				if (mappedDrives.InstallDiskDriver(parameters))
				{
					return SuccessExitCode;
				}
				return ErrorExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText17(), ex);
				return ErrorExitCode;
			}
		}

		if (stopServiceDefinition.E())
		{
			try
			{
				ServiceMonitor.GetInstance().StopService();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText18(), ex);
				return ErrorExitCode;
			}
		}

		if (startServiceDefinition.E())
		{
			try
			{
				ServiceMonitor.GetInstance().StartService();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText19(), ex);
				return ErrorExitCode;
			}
		}

		if (restartServiceDefinition.E())
		{
			try
			{
				ServiceMonitor.GetInstance().RestartService();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText20(), ex);
				return ErrorExitCode;
			}
		}

		if (releaseLicenseDefinition.E())
		{
			// If this check fails, nothing is shown to the user. The error is logged and the exit
			// code is ErrorExitCode.
			if (!LicenseInfo.A())
			{
				DiagnosticLog.LogError((object)StringTable.GetText21());
				return ErrorExitCode;
			}

			try
			{
				// The second button, No, is the default, so pressing Enter keeps the licence.
				// Declining still exits with SuccessExitCode.
				var result = MessageBox.Show(null, StringTable.GetText22(), AppInfo.B(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				if (result != DialogResult.Yes)
				{
					return SuccessExitCode;
				}

				int igo = LicenseInfo.G();

				// A non-zero result becomes the exit code itself rather than being mapped to
				// ErrorExitCode.
				if (igo != SuccessExitCode)
				{
					DiagnosticLog.LogError(StringTable.GetText23(), (object)igo);
					return igo;
				}

				// Local licence settings are removed only after the call above returned zero. If
				// the restart then throws, the settings are already gone but the exit code is
				// ErrorExitCode.
				TorbeRo.Drive.Options.LicenseSettings.RemoveLicense();

				ServiceMonitor.GetInstance().RestartService();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText24(), ex);
				return ErrorExitCode;
			}
		}

		return
			SuccessExitCode;
	}
}
