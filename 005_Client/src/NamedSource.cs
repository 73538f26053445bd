using Resources2;

/// <summary>
/// Implement cloud file for ftp
/// </summary>
class NamedSource: RequestBase {
  /// <summary>
  /// Path to file
  /// </summary>
  private string m_path;

  /// <summary>
  /// Work with?
  /// </summary>
  private object m_userObject;

  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="path"></param>
  public NamedSource(string path) {
    // Stored as given and returned unchanged by GetName.
    m_path = path;
  }

  /// <summary>
  /// Path to file
  /// </summary>
  public override string GetName() { return m_path; }

  /// <summary>
  /// Return label
  /// </summary>
  public override string GetLabel() { return StringTable.GetString312(); }

  /// <summary>
  /// Store e.g.: res
  /// </summary>
  public object GetTag() {
    return m_userObject;
  }

  /// <summary>
  /// Holds any caller object with the source. This class never reads it itself.
  /// </summary>
  public void SetTag(object value) {
    m_userObject = value;
  }
}
