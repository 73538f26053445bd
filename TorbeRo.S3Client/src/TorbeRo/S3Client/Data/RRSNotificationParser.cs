using System.IO;
using System.Text;
using System.Xml;

namespace TorbeRo.S3Client.Data
{
  /// <summary>
  /// Reads and writes a bucket's notification configuration (S3's NotificationConfiguration) as an
  /// RRSNotification: a TopicConfiguration element means notifications are on, with its Topic and
  /// Event; an empty configuration means off.
  /// </summary>
  public static class RRSNotificationParser
  {
    private const string ConfigurationElement = "NotificationConfiguration";
    private const string TopicConfigurationElement = "TopicConfiguration";
    private const string TopicElement = "Topic";
    private const string EventElement = "Event";

    public static RRSNotification Parse(XmlReader reader)
    {
      RRSNotification notification = new RRSNotification();
      reader.Read();
      while (!reader.EOF)
      {
        // ReadElementContentAsString moves past the element, so the next node is read only when
        // no element content was taken.
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TopicElement)
        {
          notification.Topic = reader.ReadElementContentAsString();
          continue;
        }
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == EventElement)
        {
          notification.Event = reader.ReadElementContentAsString();
          continue;
        }
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TopicConfigurationElement)
          notification.Enabled = true;
        reader.Read();
      }
      return notification;
    }

    /// <summary>The configuration document of the notification, as UTF-8, positioned at its start.</summary>
    public static Stream GetStream(RRSNotification notification)
    {
      MemoryStream stream = new MemoryStream();
      XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false };
      using (XmlWriter writer = XmlWriter.Create(stream, settings))
      {
        writer.WriteStartElement(ConfigurationElement, App.Strings.StringTable.GetString54());
        if (notification != null && notification.Enabled)
        {
          writer.WriteStartElement(TopicConfigurationElement);
          writer.WriteElementString(TopicElement, notification.Topic);
          writer.WriteElementString(EventElement, notification.Event);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      stream.Position = 0L;
      return stream;
    }
  }
}
