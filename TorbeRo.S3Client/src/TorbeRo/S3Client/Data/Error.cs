/*
 * XmlSerializer target for an error response body, one public field per element.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  [System.Reflection.Obfuscation]
  public class Error
  {
    public string Code;
    public string Message;
    public string Resource;
    public string RequestId;
    public string HistId;
  }

}
