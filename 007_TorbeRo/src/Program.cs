using System;
using System.Windows.Forms;
using TorbeRo.Drive.UI.Dialogs;

/// <summary>
/// Start of the UI program: arguments go to the command line handler, none opens the options window.
/// </summary>
static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length > 0)
		{
			return CommandLineHandler.Run(args);
		}

		Application.EnableVisualStyles();
		Application.Run(new OptionsDialog());
		return CommandLineHandler.SuccessExitCode;
	}
}
