using System.Net;

/// <summary>
/// Implement ftp directory cache controller
/// </summary>
public class FtpRetryingCache : ItemCache {
  /// <summary>
  /// Constructor
  /// </summary>
  public FtpRetryingCache()
    : base() {
  }

  /// <summary>
  /// Try to create the folder; if the server reports it unavailable,
  /// create it through the path parts, otherwise rethrow
  /// </summary>
  /// <param name="dir"></param>
  /// <param name="name"></param>
  /// <returns></returns>
  protected override StorageFolder FetchAndStore(StorageFolder dir, string name) {
    StorageFolder tmp;
    bool isUnavailable = false;
    FtpWebResponse webImpl;

    try {
      tmp = dir.CreateFolder(name);
      return tmp;
    }
    catch (TorbeRo.Client.FtpClient.FtpLightWebException ex) {
      isUnavailable = false;
      webImpl = ex.LightWebException.WebException.Response as FtpWebResponse;

      if (webImpl != null && 
        ex.LightWebException.WebException.Status == WebExceptionStatus.ProtocolError
         && webImpl.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
        isUnavailable = true;

      if (!isUnavailable)
        throw;
      else {
        var ret = dir.FromPathParts(new string[] { name });
        return ret;
      }
    }
  }
}
