using System.Collections.Generic;
using TorbeRo.Base.Json;

/// <summary>
/// Reads and writes the named JSON arrays of the manifest files (tags, categories, metadata
/// values). The readers start on the property name and stop on the array's end.
/// </summary>
internal static class JsonArrayHelper
{
    public static List<string> ReadStrings(JsonReader reader)
    {
        List<string> result = new List<string>();
        foreach (object value in ReadValues(reader))
        {
            result.Add(value == null ? null : value.ToString());
        }
        return result;
    }

    public static List<object> ReadValues(JsonReader reader)
    {
        reader.Read();
        if (reader.TokenType != JsonToken.StartArray)
        {
            throw new JsonReaderException(reader.TokenType.ToString());
        }
        return new List<object>(ReadItems(reader));
    }

    private static IEnumerable<object> ReadItems(JsonReader reader)
    {
        while (reader.Read() && reader.TokenType != JsonToken.EndArray)
        {
            yield return JsonNode.ReadValue(reader);
        }
    }

    /// <summary>Writes "name": [values]; a null list writes nothing.</summary>
    public static void WriteArray<T>(JsonTextWriter writer, string name, IEnumerable<T> values)
    {
        if (values == null)
        {
            return;
        }
        writer.WritePropertyName(name);
        writer.WriteStartArray();
        foreach (T value in values)
        {
            JsonNode.WriteValue(writer, value);
        }
        writer.WriteEndArray();
    }
}
