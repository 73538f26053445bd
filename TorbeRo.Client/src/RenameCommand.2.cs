using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

/// <summary>
/// RenameCmd command class.
/// </summary>
public class RenameCommand : CommandBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RenameCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="options">The options.</param>
	public RenameCommand(FileSystemItem source, DestinationItem destination, CommandOptions options)
		: base(source, destination)
	{
		CommandType = CommandType.Rename;
		CommandParameters = options ?? new TransferParameters();
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		Source.Rename(((TransferParameters)CommandParameters).GetTargetName(), this);
	}

	/// <summary>
	/// Gets a value indicating whether this instance supports progress.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance supports progress; otherwise, <c>false</c>.
	/// </value>
	public override bool SupportInProgress
	{
		get
		{
			// Local and server items report no progress. All other sources do.
			if (Source is LocalItem || Source is ServerItem)
			{
				return false;
			}
			return true;
		}
	}
}
