using System;

/// <summary>
/// Container header event args
/// </summary>
public class HeaderEventArgs : EventArgs
{
  /// <summary>
  /// Never null; the constructor rejects null.
  /// </summary>
  public ContainerHeader3 Header { get; private set; }
 

  /// <summary>
  /// Container header event args
  /// </summary>
  /// <param name="header"></param>
  public HeaderEventArgs(ContainerHeader3 header)
  {
    if(header == null)
      throw new ArgumentNullException("header");
    
    Header = header;
  }
}
