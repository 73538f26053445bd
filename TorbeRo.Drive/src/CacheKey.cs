/*
 * Identifies a cache entry by a directory and a name. Keys are compared without regard to case
 * through the shared Comparer, which dictionaries of entries use as their key comparer. Both parts
 * are required at construction.
 */
using System;
using System.Collections.Generic;
using App.Text;

internal class CacheKey
{
  private static CacheKey.KeyComparer _comparer = new CacheKey.KeyComparer();
  private string _directory;
  private string _name;

  public string Directory
  {
    get { return _directory; }
    set { _directory = value; }
  }

  public string Name
  {
    get { return _name; }
    set { _name = value; }
  }

  public CacheKey(string directory, string name)
  {
    if (directory == null)
      throw new ArgumentNullException(Resources.StringTable.GetString70());

    if (name == null)
      throw new ArgumentNullException(Resources.StringTable.GetString71());

    Directory = directory;
    Name = name;
  }

  public static IEqualityComparer<CacheKey> Comparer
  {
    get { return _comparer; }
  }

  public override string ToString()
  {
    return string.Format(Resources.StringTable.GetString72(), Directory, Name);
  }

  private class KeyComparer : IEqualityComparer<CacheKey>
  {
    public bool Equals(CacheKey x, CacheKey y)
    {
      if (x == null && y == null)
        return true;

      if (x == null || y == null)
        return false;

      // Both parts compare ordinally ignoring case, so keys that differ only in letter case name
      // the same entry.
      if (string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase) == 0 &&
          string.Compare(x.Directory, y.Directory, StringComparison.OrdinalIgnoreCase) == 0)
        return true;

      return false;
    }

    public int GetHashCode(CacheKey key)
    {
      // Both parts are lowercased before hashing so that keys equal under the case-insensitive
      // Equals above hash alike; the parts are joined with a separator string before hashing.
      return (key.Name.ToLowerInvariant() + Resources.StringTable.GetString73() + key.Directory.ToLowerInvariant()).GetHashCode();
    }
  }
}
