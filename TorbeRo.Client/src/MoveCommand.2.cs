using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

/// <summary>
/// Move command class.
/// </summary>
public class MoveCommand : CommandBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MoveCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="options">The options.</param>
	public MoveCommand(FileSystemItem source, DestinationItem destination, CommandOptions options)
		: base(source, destination)
	{
		CommandType = CommandType.Move;
		CommandParameters = options ?? new MoveParameters();
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		MoveParameters transferParams = (MoveParameters)CommandParameters;
		try
		{
			if (transferParams.GetStartTracker() != null)
			{
				transferParams.GetStartTracker().Start();
			}
			// A null name keeps the source name at the destination.
			Source.MoveTo(Destination, null, this);
		}
		finally
		{
			if (transferParams.GetFinishTracker() != null)
			{
				transferParams.GetFinishTracker().Finish();
			}
		}
	}

	/// <summary>
	/// Performs the operation directly on the source item.
	/// </summary>
	protected new void GetEncryptionSettings()
	{
		// Uses the same tracker pattern as Execute but acts on the item in place through Perform.
		MoveParameters transferParams = (MoveParameters)CommandParameters;
		try
		{
			if (transferParams.GetStartTracker() != null)
			{
				transferParams.GetStartTracker().Start();
			}
			Source.Perform(this);
		}
		finally
		{
			if (transferParams.GetFinishTracker() != null)
			{
				transferParams.GetFinishTracker().Finish();
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance supports progress.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance supports progress; otherwise, <c>false</c>.
	/// </value>
	public override bool SupportInProgress
	{
		get { return true; }
	}
}
