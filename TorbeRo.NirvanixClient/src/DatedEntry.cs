using System;

  /// <summary>
  /// A BucketInfo built from a name and a last modified time.
  /// </summary>
  public class DatedEntry:BucketInfo
  {
    public DatedEntry(string name, DateTime lastModified)
      : base(name,lastModified)
    {
    }
  }
