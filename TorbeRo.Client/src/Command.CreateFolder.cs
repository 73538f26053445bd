/*
 * Creates a named subfolder inside the parent folder held as the command's source node, and
 * describes itself as the parent path followed by that name.
 */
using TorbeRo.Client.Command;

public class CreateFolderCommand : CommandBase {
  private string _folderName;

  public new string Run() {
    return _folderName;
  }

  private void SetFolderName(string value) {
    _folderName = value;
  }

  public CreateFolderCommand(StorageFolder parent, DataHolder parameters, string folderName)
    : base(parent, null) {
      SetFolderName(folderName);
      SetStatus(parameters);
    }

  /// <summary>
  /// Settings holds the parent passed to the constructor, so the cast to StorageFolder holds for
  /// commands built here.
  /// </summary>
  protected override void Execute() {
      ((StorageFolder)Settings).CreateFolder(Run(), this);
  }
  public override string Description()
  {
      // Trailing delimiters are trimmed before one default delimiter is added. If '/' is among the
      // delimiters and also the default, a base description "docs/" with folder "new" gives
      // "docs/new", not "docs//new".
      return base.Description().TrimEnd(Settings.Settings.PathDelimiters) + Settings.Settings.DefaultPathDelimiter + Run();
  }
  public override CommandType CommandKind()
  { return CommandType.CreateFolder; }
}
