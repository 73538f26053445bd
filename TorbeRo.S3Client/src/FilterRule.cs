/*
 * Converts a filter rule to JSON and back, and makes copies of it. Write emits the known fields
 * first and then any extra properties. Parse walks the tokens of one object and hands each
 * property to ReadProperty, which picks a field by the lower-cased key. Keys it does not recognise
 * are stored as ExtraProperty entries, so they are written back out later. The nested Criteria
 * (FilterSet) and Groups (MetadataDocument) use their own Write, Parse and Clone, so a rule's JSON
 * contains their objects inline.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base.Json;

public class FilterRule : ICloneable {
  public string RuleName;
  /// <summary>
  /// Only Hidden and Visible can be written or parsed; any other value makes Write throw
  /// NotSupportedException.
  /// </summary>
  public OptionVisibility Kind;
  public FilterSet Criteria;
  public List<string> Tags;
  public List<string> Categories;
  public List<string> Keywords;
  public MetadataDocument Groups;
  /// <summary>
  /// Holds properties with unrecognised keys, in the order they were read and with their original
  /// spelling.
  /// </summary>
  public List<ExtraProperty> ExtraProperties;

  /// <summary>
  /// Writes the name, kind, criteria, the three string arrays, groups and then extras. Null fields
  /// are skipped, but Kind is written every time, or Write throws.
  /// </summary>
  public void Write(JsonBuilder writer) {

    using (writer.BeginObject()) {
      if (RuleName != null) {
        writer.WriteProperty(StringTable.GetString166(), RuleName);
      }
      switch (Kind) {
        case OptionVisibility.Hidden:
          writer.WriteProperty(StringTable.GetString167(), StringTable.GetString168());
          break;
        case OptionVisibility.Visible:
          writer.WriteProperty(StringTable.GetString167(), StringTable.GetString169());
          break;
        default:
          throw new NotSupportedException(string.Format(StringTable.GetString170(), Kind));
      }
      if (Criteria != null) {
        writer.WriteName(StringTable.GetString171());
        Criteria.Write(writer);
      }
      JsonArrayHelper.WriteArray(writer.Writer, StringTable.GetString172(), Tags);
      JsonArrayHelper.WriteArray(writer.Writer, StringTable.GetString173(), Categories);
      JsonArrayHelper.WriteArray(writer.Writer, StringTable.GetString19(), Keywords);
      if (Groups != null) {
        writer.WriteName(StringTable.GetString20());
        Groups.Write(writer);
      }

      // Extras come after every known field, so a rule that is parsed and then written has its
      // unknown keys moved to the end of the object.
      if (ExtraProperties != null && ExtraProperties.Count > 0) {
        foreach (var property in ExtraProperties) {
          writer.WriteName(property.PropertyName);
          JsonNode.WriteValue(writer.Writer, property.PropertyValue);
        }
      }
    }
  }

  /// <summary>
  /// Accepts a new reader (token None), whose first token must be StartObject, or a reader already
  /// on StartObject, as when Manifest hands over an entry. Each ReadProperty call consumes its
  /// whole value, so the loop's next Read lands on the next property name or on this object's
  /// EndObject.
  /// </summary>
  public static FilterRule Parse(JsonReader reader) {
    var result = new FilterRule();

    if (reader.TokenType == JsonToken.None) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString174());
      }
    }

    while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
      if (reader.TokenType == JsonToken.PropertyName) {
        result.ReadProperty(reader);
      }
      else {
        throw new JsonReaderException(StringTable.GetString175());
      }
    }
    return result;
  }

  /// <summary>
  /// Serializes into a new builder with that builder's default formatting.
  /// </summary>
  public override string ToString() {
    var writer = new JsonBuilder();
    Write(writer);
    return writer.ToString();
  }

  /// <summary>
  /// Called with the reader on a PropertyName token. Each branch must leave the reader on the last
  /// token of the value so that Parse's loop can advance. Keys are compared after ToLower, so a
  /// table key matches only if it is lower-case.
  /// </summary>
  private void ReadProperty(JsonReader reader) {
    var propertyName = reader.Value as string;
    if (propertyName == null) {
      throw new JsonReaderException(StringTable.GetString176());
    }
    var key = propertyName.ToLower();
    if (key == StringTable.GetString177()) {
      reader.Read();
      if (reader.TokenType != JsonToken.String) {
        throw new JsonReaderException(StringTable.GetString184());
      }
      // If the key appears more than once, the last value wins.
      RuleName = (string)reader.Value;
      return;
    }
    if (key == StringTable.GetString178()) {
      reader.Read();
      if (reader.TokenType != JsonToken.String) {
        throw new JsonReaderException(StringTable.GetString185());
      }
      var kindValue = (string)reader.Value;
      // Compares without case against the same strings that Write emits, so writing Visible and
      // parsing it again gives Visible.
      if (string.Compare(kindValue, StringTable.GetString168(), true) == 0) {
        Kind = OptionVisibility.Hidden;
        return;
      }
      if (string.Compare(kindValue, StringTable.GetString169(), true) == 0) {
        Kind = OptionVisibility.Visible;
        return;
      }
      throw new JsonReaderException(StringTable.GetString186());
    }
    if (key == StringTable.GetString179()) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString187());
      }
      // The reader is already on StartObject, so FilterSet.Parse skips its check for a new reader.
      Criteria = FilterSet.Parse(reader);
      return;
    }
    if (key == StringTable.GetString180()) {
      // Values are appended, so a repeated key adds to the list instead of replacing it. A read
      // failure is raised again with the property name added.
      if (Tags == null) {
        Tags = new List<string>();
      }
      try {
        Tags.AddRange(JsonArrayHelper.ReadStrings(reader));
      } catch (JsonReaderException e) {
        throw new JsonReaderException(string.Format(StringTable.GetString188(), propertyName), e);
      }
      return;
    }
    if (key == StringTable.GetString181()) {
      if (Categories == null) {
        Categories = new List<string>();
      }
      try {
        Categories.AddRange(JsonArrayHelper.ReadStrings(reader));
      } catch (JsonReaderException e) {
        throw new JsonReaderException(string.Format(StringTable.GetString188(), propertyName), e);
      }
      return;
    }
    if (key == StringTable.GetString182()) {
      if (Keywords == null) {
        Keywords = new List<string>();
      }
      try {
        Keywords.AddRange(JsonArrayHelper.ReadStrings(reader));
      } catch (JsonReaderException e) {
        throw new JsonReaderException(string.Format(StringTable.GetString188(), propertyName), e);
      }
      return;
    }
    if (key == StringTable.GetString183()) {
      reader.Read();
      if (reader.TokenType != JsonToken.StartObject) {
        throw new JsonReaderException(StringTable.GetString189());
      }
      Groups = MetadataDocument.Parse(reader);
      return;
    }
    // The key is stored as written, not lower-cased, so Write reproduces it exactly.
    if (ExtraProperties == null) {
      ExtraProperties = new List<ExtraProperty>();
    }
    var item = new ExtraProperty();
    item.PropertyName = propertyName;
    reader.Read();
    item.PropertyValue = JsonNode.ReadValue(reader);
    ExtraProperties.Add(item);
  }

  /// <summary>
  /// Copies the lists and clones the nested objects. New ExtraProperty objects are made, but each
  /// PropertyValue object is shared with the original.
  /// </summary>
  public object Clone() {
    var result = new FilterRule();
    result.RuleName = RuleName;
    result.Kind = Kind;
    if (Tags != null) {
      result.Tags = new List<string>(Tags);
    }
    if (Categories != null) {
      result.Categories = new List<string>(Categories);
    }
    if (Keywords != null) {
      result.Keywords = new List<string>(Keywords);
    }
    if (Criteria != null) {
      result.Criteria = (FilterSet)Criteria.Clone();
    }
    if (Groups != null) {
      result.Groups = (MetadataDocument)Groups.Clone();
    }
    if (ExtraProperties != null) {
      result.ExtraProperties = ExtraProperties.ConvertAll(p => new ExtraProperty { PropertyName = p.PropertyName, PropertyValue = p.PropertyValue });
    }
    return result;
  }
}
