/*
 * Parses command-line arguments against an option set that is built on first use, then runs at
 * most one maintenance action and returns a process exit code. GetRootCommands creates the options
 * once and keeps each one in a static field. Run calls it before reading those fields' IsMatched
 * flags. Options are tested in a fixed order: remove driver, install driver, stop, start, restart,
 * release license. The first match decides the result, and thrown exceptions are logged and turned
 * into ErrorExitCode.
 */
using System;
using System.Windows.Forms;
using App.Text;
using TorbeRo.Drive.UI.Controls.Options;
using CommandCollection = OptionParser;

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

	/// <summary>
	/// Exit code for a thrown exception or a reported failure; the release-license path can instead
	/// return the nonzero value it gets from LicenseInfo.G().
	/// </summary>
	public static int ErrorExitCode = 1;

	public const int SuccessExitCode = 0;
	public const int DefaultExitCode = 0;

	private static CommandCollection rootCommands;
	private static CommandOption installDiskDriverDefinition;
	private static CommandOption removeDiskDriverDefinition;
	private static CommandOption stopServiceDefinition;
	private static CommandOption startServiceDefinition;
	private static CommandOption restartServiceDefinition;
	private static CommandOption releaseLicenseDefinition;

	/// <summary>
	/// Builds the option set on the first call and returns that same instance afterwards; the first
	/// call also fills the six option fields that Run reads.
	/// </summary>
	public static CommandCollection GetRootCommands()
	{
		if (rootCommands == null)
		{
			rootCommands = new CommandCollection();
			rootCommands.Header = StringTable.GetText0();

			installDiskDriverDefinition = new CommandOption(StringTable.GetText1(), StringTable.GetText2());
			// The alias lets this option match a second text; the stop, start and restart options
			// get none.
			installDiskDriverDefinition.Aliases.Add(StringTable.GetText3());
			rootCommands.AddOption(installDiskDriverDefinition);

			removeDiskDriverDefinition = new CommandOption(StringTable.GetText4(), StringTable.GetText5());
			removeDiskDriverDefinition.Aliases.Add(StringTable.GetText6());
			rootCommands.AddOption(removeDiskDriverDefinition);

			stopServiceDefinition = new CommandOption(StringTable.GetText7(), StringTable.GetText8());
			rootCommands.AddOption(stopServiceDefinition);

			startServiceDefinition = new CommandOption(StringTable.GetText9(), StringTable.GetText10());
			rootCommands.AddOption(startServiceDefinition);

			restartServiceDefinition = new CommandOption(StringTable.GetText11(), StringTable.GetText12());
			rootCommands.AddOption(restartServiceDefinition);

			releaseLicenseDefinition = new CommandOption(StringTable.GetText13(), StringTable.GetText14());
			releaseLicenseDefinition.Aliases.Add(StringTable.GetText15());
			rootCommands.AddOption(releaseLicenseDefinition);
		}

		return rootCommands;
	}

	/// <summary>
	/// Returns SuccessExitCode (0) when no option matches, including for an empty array; when
	/// several options match, only the first in the order below runs.
	/// </summary>
	public static int Run(string[] a)
	{
		// Parsing sets IsMatched on the static option fields, which stay null until
		// GetRootCommands has built them.
		GetRootCommands().ParseArgs(a);

		if (removeDiskDriverDefinition.IsMatched)
		{
			try
			{
				// Removal is a static call and needs no MappedDrives instance, unlike the install
				// branch below.
				MappedDrives.UninstallDiskDriver();
				return SuccessExitCode;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText16(), ex);
				return ErrorExitCode;
			}
		}
		
		if (installDiskDriverDefinition.IsMatched)
		{
			try
			{
				var mappedDrives = new MappedDrives();
				var parameters = new DiskDriverInstallInfo();
				// IntPtr.Zero passes no owning window handle with the install parameters.
				parameters.SetHandle(IntPtr.Zero);
				// A false result with no exception still maps to ErrorExitCode.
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

		if (stopServiceDefinition.IsMatched)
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

		if (startServiceDefinition.IsMatched)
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

		if (restartServiceDefinition.IsMatched)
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

		if (releaseLicenseDefinition.IsMatched)
		{
			// When LicenseInfo.A() returns false, the user is never prompted and the run fails.
			if (!LicenseInfo.A())
			{
				DiagnosticLog.LogError((object)StringTable.GetText21());
				return ErrorExitCode;
			}

			try
			{
				// No is the default button, so pressing Enter declines; any answer other than Yes
				// returns success with nothing changed.
				var result = MessageBox.Show(null, StringTable.GetText22(), AppInfo.B(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				if (result != DialogResult.Yes)
				{
					return SuccessExitCode;
				}

				int igo = LicenseInfo.G();

				// A nonzero result from G() is logged and returned as the exit code itself, in
				// place of ErrorExitCode.
				if (igo != SuccessExitCode)
				{
					DiagnosticLog.LogError(StringTable.GetText23(), (object)igo);
					return igo;
				}

				// The stored license is removed only after G() returned 0, and the service is
				// restarted after the removal.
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
