using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using System;

/// <summary>
/// Execute command class.
/// </summary>
internal class ExecuteCommand : CommandBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ExecuteCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	public ExecuteCommand(FileSystemItem source, DestinationItem destination)
		: base(source, destination)
	{
		// This constructor gets an explicit source and destination. The other one gets opaque
		// parameters.
		CommandType = CommandType.Execute;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ExecuteCommand"/> class.
	/// </summary>
	/// <param name="parameters">The parameters.</param>
	public ExecuteCommand(object parameters)
		: base(parameters)
	{
		CommandType = CommandType.Execute;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		((LocalItem)Source).PrepareRun();
		((FileSource)Source).AddExitHandler(new EventHandler(this.OnSourceCompleted));
		((FileSource)Source).Launch();
	}

	/// <summary>
	/// Converts the destination name to string.
	/// </summary>
	/// <returns>The destination converted to string.</returns>
	public override string DestinationToString()
	{
		// There is no destination. The empty string also means no share is connected for it.
		return string.Empty;
	}
}
