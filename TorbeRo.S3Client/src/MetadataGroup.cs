/*
 * A named metadata group whose JSON value is an object of fields. Parse begins on the group's
 * property name and reads through to the group's EndObject. Each field is handed to
 * MetadataField.Parse. Write emits the name and then the object.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Json;

public class MetadataGroup : ICloneable {
  public string GroupName;
  public List<MetadataField> Fields;

  public static MetadataGroup Parse(JsonReader reader) {
    var result = new MetadataGroup();

    if (reader.TokenType != JsonToken.PropertyName) {
      throw new JsonReaderException(StringTable.GetString117());
    }

    result.GroupName = (string)reader.Value;

    // Moves from the group name to its value, which must be an object.
    reader.Read();

    if (reader.TokenType != JsonToken.StartObject) {
      throw new JsonReaderException(StringTable.GetString118());
    }

    while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
      if (reader.TokenType == JsonToken.PropertyName) {
        // The list is created on the first field, so an empty group object leaves Fields null.
        if (result.Fields == null) {
          result.Fields = new List<MetadataField>();
        }
        result.Fields.Add(MetadataField.Parse(reader));
      }
      else {
        throw new JsonReaderException(StringTable.GetString119());
      }
    }
    return result;
  }

  /// <summary>
  /// The name is written before the object, so this must be called inside an enclosing object. A
  /// null Fields is written as {}.
  /// </summary>
  public void Write(JsonBuilder writer) {
    writer.WriteName(GroupName);

    using (writer.BeginObject()) {
      if (Fields != null) {
        foreach (var field in Fields) {
          field.Write(writer);
        }
      }
    }
  }

  /// <summary>
  /// Fields are cloned one by one, giving a copy that is independent down to the field level.
  /// </summary>
  public object Clone() {
    var result = new MetadataGroup();
    result.GroupName = GroupName;
    if (Fields != null) {
      result.Fields = new List<MetadataField>();
      foreach (var field in Fields) {
        result.Fields.Add((MetadataField)field.Clone());
      }
    }
    return result;
  }
}
