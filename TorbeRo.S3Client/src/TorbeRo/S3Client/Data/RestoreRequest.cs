/*
 * Restore request body holding a number of days, written by XmlSerializer either to an XmlWriter
 * or to a raw stream.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  public class RestoreRequest
  {
    public int Days;

    internal void ToXmlStream(System.Xml.XmlWriter writer)
    {
      // GetType serializes the runtime type of the instance.
      var serializer = new XmlSerializer(GetType());
      serializer.Serialize(writer, this);
    }

    internal void ToStream(Stream s)
    {
      var serializer = new XmlSerializer(typeof(RestoreRequest));
      serializer.Serialize(s, this);
    }
  }
}
