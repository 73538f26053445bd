/*
 * Converts a manifest to JSON and back: its Name, its Type, a list of FilterRule entries, and any
 * unknown properties. WriteJson sets indented or compact output on the builder, then writes each
 * entry through FilterRule.Write. Parse and ReadProperty follow the same token-walking pattern as
 * the rule classes. Entries are accepted either as one object or as an array of objects.
 * ParseString and TryParse wrap Parse for raw strings, and TryParse turns any failure into false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Strings;
using TorbeRo.Base.Json;

public class Manifest {
  public string Name;
  public string Type;
  public List<FilterRule> Entries;
  public List<ExtraProperty> ExtraProperties;

  public override string ToString() {
    return ToJsonString(false);
  }

  public string ToJsonString(bool indentOutput) {
    var writer = new JsonBuilder();
    WriteJson(writer, indentOutput);
    return writer.ToString();
  }

  /// <summary>
  /// Formatting is set on the shared underlying writer, so it also applies to the nested rules and
  /// to anything else written through this builder afterwards.
  /// </summary>
  public void WriteJson(JsonBuilder writer, bool indentOutput) {
    if (indentOutput) {
      writer.Writer.SetFormatting(Formatting.Indented);
    }
    else {
      writer.Writer.SetFormatting(Formatting.None);
    }

    using (writer.BeginObject()) {
      if (Name != null) {
        writer.WriteProperty(StringTable.GetString146(), Name);
      }
      if (Type != null) {
        writer.WriteProperty(StringTable.GetString147(), Type);
      }

      // A null or empty Entries list writes no entries key at all.
      if (Entries != null && Entries.Count > 0) {
        writer.WriteName(StringTable.GetString16());

        using (writer.BeginArray()) {
          foreach (var entry in Entries) {
            entry.Write(writer);
          }
        }
      }

      if (ExtraProperties != null && ExtraProperties.Count > 0) {
        foreach (var property in ExtraProperties) {
          writer.WriteName(property.PropertyName);
          JsonNode.WriteValue(writer.Writer, property.PropertyValue);
        }
      }
    }
  }

  /// <summary>
  /// Uses the same contract as FilterRule.Parse: a new reader must start on an object, and each
  /// ReadProperty call consumes one whole value.
  /// </summary>
  public static Manifest Parse(JsonReader reader) {
    var result = new Manifest();

    if (reader.TokenType == JsonToken.None) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString148());
      }
    }

    while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
      if (reader.TokenType == JsonToken.PropertyName) {
        result.ReadProperty(reader);
      }
      else {
        throw new JsonReaderException(StringTable.GetString149());
      }
    }
    return result;
  }

  /// <summary>
  /// A new reader starts at token None, so Parse reads the first token itself. The reader is
  /// disposed when parsing ends, whether it succeeds or fails.
  /// </summary>
  public static Manifest ParseString(string json) {
    using (var reader = new JsonReader(new StringReader(json))) {
      return Parse(reader);
    }
  }

  /// <summary>
  /// Any exception gives false with a null result, so callers cannot tell a syntax error from any
  /// other failure.
  /// </summary>
  public static bool TryParse(string json, out Manifest result) {
    try {
      result = ParseString(json);
      return true;
    }
    catch {
      result = null;
      return false;
    }
  }

  private void ReadProperty(JsonReader reader) {
    var propertyName = reader.Value as string;
    if (propertyName == null) {
      throw new JsonReaderException(StringTable.GetString150());
    }
    // Keys are lower-cased before comparison. Name and Type keep the last value when a key
    // repeats.
    var key = propertyName.ToLower();
    if (key == StringTable.GetString151()) {
      reader.Read();
      if (reader.TokenType != JsonToken.String) {
        throw new JsonReaderException(StringTable.GetString154());
      }
      Type = (string)reader.Value;
    }
    else if (key == StringTable.GetString152()) {
      reader.Read();
      if (reader.TokenType != JsonToken.String) {
        throw new JsonReaderException(StringTable.GetString155());
      }
      Name = (string)reader.Value;
    }
    else if (key == StringTable.GetString153()) {
      if (Entries == null) {
        Entries = new List<FilterRule>();
      }
      try {
        // Both shapes are accepted: {...} adds one rule, and [{...},{...}] adds two. Repeated keys
        // keep adding to Entries.
        reader.Read();
        if (reader.TokenType == JsonToken.StartObject) {
          Entries.Add(FilterRule.Parse(reader));
        } else if (reader.TokenType == JsonToken.StartArray) {
          // Each Read here lands on an element's StartObject, and FilterRule.Parse then consumes
          // tokens up to that element's EndObject.
          while (reader.Read() && reader.TokenType != JsonToken.EndArray) {
            Entries.Add(FilterRule.Parse(reader));
          }
        } else {
          throw new JsonReaderException(StringTable.GetString156());
        }
      } catch (Exception e) {
        throw new JsonReaderException(string.Format(StringTable.GetString157(), propertyName), e);
      }
    }
    else {
      // Unknown keys are kept with their original spelling, so WriteJson can write them back.
      if (ExtraProperties == null) {
        ExtraProperties = new List<ExtraProperty>();
      }
      var item = new ExtraProperty();
      item.PropertyName = propertyName;
      reader.Read();
      item.PropertyValue = JsonNode.ReadValue(reader);
      ExtraProperties.Add(item);
    }
  }
}
