using System;

using Resources2;

/// <summary>
/// Class to work with cloud path for ftp, similar to URL path
/// </summary>
public class DelimitedPath {
  /// <summary>
  /// Containe path to bucket
  /// </summary>
  private string m_bucket;

  /// <summary>
  /// Container path to directory
  /// </summary>
  private string m_path;

  /// <summary>
  /// Chage between bucket and seford part of path
  /// </summary>
  protected static char Separator = '/';

  /// <summary>
  /// Return delimiter
  /// </summary>
  /// <returns></returns>
  protected virtual char GetSeparator() {
    return Separator;
  }

  /// <summary>
  /// Return bucket
  /// </summary>
  /// <returns></returns>
  public string GetRootPath() {
    return GetRoot();
  }

  /// <summary>
  /// Return bucket
  /// </summary>
  public string GetRoot() {
    return m_bucket;
  }

  /// <summary>
  /// Return path
  /// </summary>
  public string GetRemainder() {
    return m_path;
  }

  /// <summary>
  /// Return container path (bucket + path)
  /// </summary>
  public virtual string ToPathString() {
    // Output mirrors Parse: the prefix alone, prefix plus bucket, or prefix, bucket, separator and
    // path.
    if (m_bucket == null) {
      return StringTable.GetString15();
    }

    if (m_path == null) {
      return StringTable.GetString15() + m_bucket;
    }

    return StringTable.GetString15() + m_bucket + GetSeparator() + m_path;
  }

  /// <summary>
  /// Check is empty
  /// </summary>
  /// <returns></returns>
  public virtual bool IsEmpty() {
    return m_bucket == null && m_path == null;
  }

  /// <summary>
  /// Cosntructor
  /// </summary>
  /// <param name="bucket"></param>
  /// <param name="path"></param>
  protected DelimitedPath(string bucket, string path) {   
    // Empty strings are rejected and null means absent. A path without a bucket is refused, so
    // valid states are (null,null), (bucket,null) and (bucket,path).
    if (bucket == string.Empty) {
      throw new ArgumentException(StringTable.GetString313());
    }
    if (path == string.Empty) {
      throw new ArgumentException(StringTable.GetString314());
    }
    if (bucket == null && path != null) {
      throw new ArgumentException(StringTable.GetString315());
    }
    m_bucket = bucket;
    m_path = path;
  }

  /// <summary>
  /// Parse cloud path string and return bucket & path;
  /// </summary>
  /// <param name="cloudPath"></param>
  /// <returns></returns>
  public static DelimitedPath Parse(string cloudPath) {
    if (String.IsNullOrEmpty(cloudPath))
      throw new ArgumentNullException(StringTable.GetString316());

    if (!cloudPath.StartsWith(StringTable.GetString15()))
      throw new ArgumentException(StringTable.GetString317());

    DelimitedPath ret;
    // A one-character input gives a path with neither bucket nor remainder.
    if (cloudPath.Length == 1)
      ret = new DelimitedPath(null, null);
    else {
      string bucket = ExtractRoot(cloudPath, Separator);
      string path = ExtractRemainder(cloudPath, Separator);
      ret = new DelimitedPath(bucket, path);
    }

    return ret;
  }

  /// <summary>
  /// parse cloud path string and return bucker
  /// </summary>
  /// <param name="cloudPath"></param>
  /// <returns></returns>
  protected static string ExtractRoot(string cloudPath, char delim) {
    // Character 0 is skipped as the prefix. A separator right after it would mean an empty bucket.
    // Example: with '/' as delim and "bkt/x/y" after the first character, the bucket is "bkt".
    if (cloudPath[1] == delim)
      throw new ArgumentException(StringTable.GetString318());

    int index = cloudPath.IndexOf(delim, 1);
    if (index == -1)
      return cloudPath.Substring(1);
    else
      return cloudPath.Substring(1, index - 1);
  }

  /// <summary>
  /// parse cloud path string and return path
  /// </summary>
  /// <param name="cloudPath"></param>
  /// <returns></returns>
  protected static string ExtractRemainder(string cloudPath, char delim) {
    // A missing or trailing separator gives a null remainder. Example: "bkt/" after the prefix
    // gives bucket "bkt" and no path.
    int index = cloudPath.IndexOf(delim, 1);
    if (index == -1 || index == cloudPath.Length - 1)
      return null;
    else
      return cloudPath.Substring(index + 1);
  }
}
