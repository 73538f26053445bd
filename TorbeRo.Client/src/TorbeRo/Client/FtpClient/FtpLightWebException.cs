using System;

namespace TorbeRo.Client.FtpClient {
  /// <summary>
  /// Ftp exception class
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class FtpLightWebException : Exception {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="inner"></param>
    public FtpLightWebException(TorbeRo.Base.HttpUtil.Light.LightWebException inner)
      : base(inner.Message, inner) {
    }

    /// <summary>
    /// Return light web exception
    /// </summary>
    public TorbeRo.Base.HttpUtil.Light.LightWebException LightWebException {
      // The only constructor passes the LightWebException as the inner exception, so this cast
      // holds for every instance.
      get { return (TorbeRo.Base.HttpUtil.Light.LightWebException)this.InnerException; }
    }
  }
}
