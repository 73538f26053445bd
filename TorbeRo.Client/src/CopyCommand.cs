using System;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Properties;


/// <summary>
/// Copy command class.
/// </summary>
public class CopyCommand : CommandBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CopyCommand"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	/// <param name="options">The options.</param>
	public CopyCommand(FileSystemItem source, DestinationItem destination, CommandOptions options)
		: base(source, destination)
	{
		CommandType = CommandType.Copy;
		// A null options argument gets default TransferParameters, so the cast in
		// GetUseCompression succeeds.
		CommandParameters = options ?? new TransferParameters();
	}

	/// <summary>
	/// Gets the name of the remote file.
	/// </summary>
	/// <value>The remote file.</value>
	protected new string GetEncryptionSettings()
	{
		// The target name may be null. In that case the source name is used below.
		return GetUseCompression().GetTargetName();
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		try
		{
			Source.CopyTo(Destination, GetEncryptionSettings(), this);

			try
			{
				// Bytes sent are measured from the destination file size after the copy. This only
				// happens for a file copied to a server.
				if (Source is FileSource && Destination is ServerItem)
				{
					if (GetEncryptionSettings() != null || Source.GetName() != null)
					{
						ReportDataBytesSent(Destination.GetFile(GetEncryptionSettings() ?? Source.GetName()).GetLength());
					}
				}
			}
			catch (Exception ex)
			{
				// A failure to measure is only logged: the copy itself has completed.
				ClientLog.Error(Resources.strFailedToReportTransferedBytes, ex);
			}
		}
		finally
		{
			// The finish tracker runs whether the copy succeeded or threw.
			if (GetUseCompression().GetFinishTracker() != null)
			{
				GetUseCompression().GetFinishTracker().Finish();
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

	/// <summary>
	/// Gets the command parameters.
	/// </summary>
	/// <value>The command parameters.</value>
	public new TransferParameters GetUseCompression()
	{
		return (TransferParameters)CommandParameters;
	}
}
