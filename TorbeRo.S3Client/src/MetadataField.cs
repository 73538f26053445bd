/*
 * One named metadata field and its list of values. Parse and Write delegate the array handling to
 * JsonArrayHelper.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Json;

public class MetadataField : ICloneable {
  public string FieldName;
  public List<object> Values;

  public static MetadataField Parse(JsonReader reader) {
    var result = new MetadataField();

    // Must be called on the field's PropertyName token, which MetadataGroup.Parse provides.
    if (reader.TokenType != JsonToken.PropertyName) {
      throw new JsonReaderException(StringTable.GetString145());
    }

    result.FieldName = (string)reader.Value;

    // The property name has just been taken from the reader, and ReadValues is given the reader at
    // that point to read the value that follows.
    result.Values = JsonArrayHelper.ReadValues(reader);

    return result;
  }

  public void Write(JsonBuilder writer) {
    JsonArrayHelper.WriteArray(writer.Writer, FieldName, Values);
  }

  /// <summary>
  /// Copies the name and builds a new Values list holding the same elements as the original.
  /// </summary>
  public object Clone() {
    var result = new MetadataField();
    result.FieldName = FieldName;
    if (Values != null) {
      result.Values = new List<object>();
      foreach (string value in Values) {
        result.Values.Add(value);
      }
    }
    return result;
  }
}
