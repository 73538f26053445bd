using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

/// <summary>
/// Create directory command class.
/// </summary>
public class FolderCreateCommand : CommandBase
{
	/// <summary>
	/// Gets the created folder.
	/// </summary>
	/// <returns></returns>
	public new string GetEncryptionSettings()
	{
		// Returns the folder name. It hides the base member of the same name.
		return folderName;
	}

	/// <summary>
	/// Sets the created folder.
	/// </summary>
	/// <param name="path">The folder name.</param>
	private void SetFolderName(string path)
	{
		folderName = path;
	}

	/// <summary>
	/// The destination is passed as the source and the destination is null. Execute casts Source
	/// back to DestinationItem.
	/// </summary>
	public FolderCreateCommand(DestinationItem destination, string path)
		: base(destination, null)
	{
		CommandType = CommandType.CreateFolder;

		SetFolderName(path);
	}

	/// <summary>
	/// Performs a specific action.
	/// </summary>
	protected override void Execute()
	{
		((DestinationItem)Source).CreateFolder(GetEncryptionSettings());
	}

	/// <summary>
	/// Converts the source name to string.
	/// </summary>
	/// <returns>Source converted to string.</returns>
	public override string SourceToString()
	{
		// Trailing delimiters are trimmed first, so exactly one delimiter joins parent and folder.
		// For example, "C:\a\" and "b" give "C:\a\b".
		return base.SourceToString().TrimEnd(Source.GetFileSystem().PathDelimiters) + Source.GetFileSystem().DefaultPathDelimiter + this.GetEncryptionSettings();
	}


	private string folderName;
}
