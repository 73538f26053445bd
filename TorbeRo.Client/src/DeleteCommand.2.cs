using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

/// <summary>
/// Delete command class.
/// </summary>
public class DeleteCommand : CommandBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DeleteCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="options">The options.</param>
	public DeleteCommand(FileSystemItem source, DestinationItem destination, CommandOptions options)
		: base(source, destination)
	{
		CommandType = CommandType.Delete;
		CommandParameters = options ?? new DeleteParameters();
	}

	/// <summary>
	/// Gets a new instance of a command that retries failed command.
	/// </summary>
	/// <returns></returns>
	public override IResumableCommand GetRetryFailedCommand()
	{
		// Clearing the resume point makes the retried delete start from the beginning.
		if (this.GetExecutionStrategy() != null && this.GetExecutionStrategy() is ResumeStrategy)
		{
			((ResumeStrategy)this.GetExecutionStrategy()).SetResumePoint((string)null);
		}

		return this;
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		DeleteParameters parameters = (DeleteParameters)CommandParameters;

		try
		{
			// Start is called before Perform, and Finish runs in finally even when Start or
			// Perform throws.
			if (parameters.GetStartTracker() != null)
			{
				parameters.GetStartTracker().Start();
			}

			Source.Perform(this);
		}
		finally
		{
			if (parameters.GetFinishTracker() != null)
			{
				parameters.GetFinishTracker().Finish();
			}
		}
	}
}
