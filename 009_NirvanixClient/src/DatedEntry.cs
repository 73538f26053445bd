using System;

  /// <summary>
  /// A FolderEntry built from a name and a last modified time.
  /// </summary>
  public class DatedEntry:FolderEntry
  {
    public DatedEntry(string name, DateTime lastModified)
      : base(name,lastModified)
    {
    }
  }
