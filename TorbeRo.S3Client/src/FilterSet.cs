/*
 * Reads and writes a pair of string lists, Includes and Excludes, as one JSON object, along with
 * any unknown properties. Parse starts both lists empty and appends strings to them. Keys it does
 * not recognise become ExtraProperty entries, which Write emits after the lists. Write shortens a
 * list of one item to a bare string and skips empty lists, so an empty set is written as an empty
 * object.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Json;

public class FilterSet : ICloneable {
  public List<string> Includes;
  public List<string> Excludes;
  public List<ExtraProperty> ExtraProperties;

  public void Write(JsonBuilder writer) {

    using (writer.BeginObject()) {

      // A list holding one item is written as a bare string, not a one-element array: ["a"]
      // becomes "a", while ["a","b"] stays an array.
      if (Includes != null && Includes.Count > 0) {
        writer.WriteName(StringTable.GetString158());

        if (Includes.Count == 1) {
          writer.Writer.WriteString(Includes[0]);
        } else {

          using (writer.BeginArray()) {

            foreach (var include in Includes) {
              writer.Writer.WriteString(include);
            }
          }
        }
      }

      if (Excludes != null && Excludes.Count > 0) {
        writer.WriteName(StringTable.GetString159());

        if (Excludes.Count == 1) {
          writer.Writer.WriteString(Excludes[0]);
        } else {

          using (writer.BeginArray()) {

            foreach (var exclude in Excludes) {
              writer.Writer.WriteString(exclude);
            }
          }
        }
      }

      // Unknown properties follow Includes and Excludes, using their original names.
      if (ExtraProperties != null && ExtraProperties.Count > 0) {
        foreach (var property in ExtraProperties) {
          writer.WriteName(property.PropertyName);
          JsonNode.WriteValue(writer.Writer, property.PropertyValue);
        }
      }
    }
  }

  public override string ToString() {
    var writer = new JsonBuilder();
    Write(writer);
    return writer.ToString();
  }

  /// <summary>
  /// Both lists are created before reading, so a parsed set never has a null Includes or Excludes,
  /// even if the JSON leaves them out.
  /// </summary>
  public static FilterSet Parse(JsonReader reader) {
    var result = new FilterSet();

    result.Includes = new List<string>();
    result.Excludes = new List<string>();

    // This check applies only to a new reader. A caller such as FilterRule passes the reader
    // already on StartObject.
    if (reader.TokenType == JsonToken.None) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString160());
      }
    }

    while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
      if (reader.TokenType == JsonToken.PropertyName) {
        result.ReadProperty(reader);
      }
      else {
        throw new JsonReaderException(StringTable.GetString161());
      }
    }
    return result;
  }

  /// <summary>
  /// The whole dispatch sits inside one try, so any read error is raised again with the name of the
  /// property that failed.
  /// </summary>
  private void ReadProperty(JsonReader reader) {
    var propertyName = reader.Value as string;
    if (propertyName == null) {
      throw new JsonReaderException(StringTable.GetString162());
    }
    try {
      var key = propertyName.ToLower();
      if (key == StringTable.GetString163()) {
        if (Includes == null) {
          Includes = new List<string>();
        }
        // Strings are appended, so repeated keys add up within the same list.
        Includes.AddRange(JsonArrayHelper.ReadStrings(reader));
      }
      else if (key == StringTable.GetString164()) {
        if (Excludes == null) {
          Excludes = new List<string>();
        }
        Excludes.AddRange(JsonArrayHelper.ReadStrings(reader));
      }
      else {
        if (ExtraProperties == null) {
          ExtraProperties = new List<ExtraProperty>();
        }
        var item = new ExtraProperty();
        item.PropertyName = propertyName;
        reader.Read();
        item.PropertyValue = JsonNode.ReadValue(reader);
        ExtraProperties.Add(item);
      }
    } catch (JsonReaderException e) {
      throw new JsonReaderException(string.Format(StringTable.GetString165(), propertyName), e);
    }
  }

  /// <summary>
  /// Copies both lists and makes new ExtraProperty objects, but the PropertyValue objects are
  /// shared with the original.
  /// </summary>
  public object Clone() {
    return new FilterSet() {
      Includes = new List<string>(Includes),
      Excludes = new List<string>(Excludes),
      ExtraProperties = ExtraProperties == null ? null : ExtraProperties.ConvertAll(p => new ExtraProperty { PropertyName = p.PropertyName, PropertyValue = p.PropertyValue })
    };
  }
}
