/*
 * Represents an object whose properties are named MetadataGroup entries, each holding named fields
 * of values. Parse hands every property to MetadataGroup.Parse, which reads the group's own
 * object. Write asks each group to write its name and body. Clone copies group by group.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Json;

public class MetadataDocument : ICloneable {
  public List<MetadataGroup> Groups;

  public static MetadataDocument Parse(JsonReader reader) {
    var result = new MetadataDocument();

    result.Groups = new List<MetadataGroup>();

    if (reader.TokenType == JsonToken.None) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString120());
      }
    }

    // MetadataGroup.Parse starts on the PropertyName token and consumes the group's nested object,
    // so the loop continues at the next group or at EndObject.
    while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
      if (reader.TokenType == JsonToken.PropertyName) {
        if (result.Groups == null) {
          result.Groups = new List<MetadataGroup>();
        }
        result.Groups.Add(MetadataGroup.Parse(reader));
      }
      else {
        throw new JsonReaderException(StringTable.GetString121());
      }
    }
    return result;
  }

  /// <summary>
  /// Each group writes its own property name, so this method only opens and closes the outer
  /// object.
  /// </summary>
  public void Write(JsonBuilder writer) {
    using (writer.BeginObject()) {
      foreach (var group in Groups) {
        group.Write(writer);
      }
    }
  }

  public override string ToString() {
    var writer = new JsonBuilder();
    Write(writer);
    return writer.ToString();
  }

  /// <summary>
  /// Each group is cloned in turn, so the new document shares no group or field objects with this
  /// one.
  /// </summary>
  public object Clone() {
    var result = new MetadataDocument();
    result.Groups = new List<MetadataGroup>();
    foreach (var group in Groups) {
      result.Groups.Add((MetadataGroup)group.Clone());
    }
    return result;
  }
}
