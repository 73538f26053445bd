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
  public string GetName() { return m_path; }

  /// <summary>
  /// Return label
  /// </summary>
  public string GetLabel() { return StringTable.GetString312(); }

  /// <summary>
  /// The label counts the request in the request statistics.
  /// </summary>
  public override string Verb { get { return GetLabel(); } }

  /// <summary>
  /// Path of the item on the server, after the host.
  /// </summary>
  public string Path { get; set; }

  /// <summary>
  /// The FTP method of the request.
  /// </summary>
  public string Method {
    get { return HttpMethod; }
    set { HttpMethod = value; }
  }

  /// <summary>
  /// Data to upload.
  /// </summary>
  public System.IO.Stream Content {
    get { return Body; }
    set { Body = value; }
  }

  /// <summary>
  /// The retry policy the request is sent with.
  /// </summary>
  public RetryPolicy Options { get; set; }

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
