using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The configured MIME map (extension to content type), kept in an XML file in the user's local
/// application data folder. With no file there is no configured map and the callers use their
/// built-in defaults.
/// </summary>
internal static class ConfigReader
{
    private static readonly object fileLock = new object();

    internal static string FilePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        typeof(ConfigReader).Assembly.GetName().Name + ".mimetypes.xml");

    [Serializable]
    public class Entry
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The configured map, or null when none is saved.
    /// </summary>
    public static Dictionary<string, string> Load()
    {
        lock (fileLock)
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(FilePath))
            {
                List<Entry> entries = (List<Entry>)new XmlSerializer(typeof(List<Entry>)).Deserialize(stream);
                Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Entry entry in entries)
                {
                    map[entry.Key] = entry.Value;
                }
                return map;
            }
        }
    }

    public static Dictionary<string, string> GetMimeTypes()
    {
        return Load();
    }

    /// <summary>
    /// Saves the map as the configured one.
    /// </summary>
    public static void Save(Dictionary<string, string> map)
    {
        List<Entry> entries = new List<Entry>();
        foreach (KeyValuePair<string, string> pair in map)
        {
            entries.Add(new Entry { Key = pair.Key, Value = pair.Value });
        }
        lock (fileLock)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(List<Entry>)).Serialize(stream, entries);
            }
        }
    }
}
