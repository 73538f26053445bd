/*
 * Builds an in-memory tree from a token-based JsonReader and writes it back through
 * JsonTextWriter. ReadValue turns the reader's current token into a string, long, bool, null, or a
 * nested JsonObject or JsonArray. Those constructors consume tokens up to their own end token, and
 * WriteValue walks the tree back out. JsonBuilder is a separate helper that writes JSON straight
 * into a StringWriter and returns the text from ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using TorbeRo.Base.Json;

public abstract class JsonNode
{
    /// <summary>
    /// Reads only the current token. For scalars the reader is left in place, and for objects and
    /// arrays it is left on the closing token, so the caller's next Read moves on to the following
    /// item. Any token other than the six handled throws NotSupportedException with the token name.
    /// </summary>
    public static object ReadValue(JsonReader reader)
    {
        if (reader.TokenType == JsonToken.String)
        {
            string text = reader.Value as string;
            return text;
        }
        if (reader.TokenType == JsonToken.Integer)
        {
            // Integers are kept as long, so callers must convert before treating them as int.
            long number = (long)reader.Value;
            return number;
        }
        if (reader.TokenType == JsonToken.StartObject)
        {
            return new JsonObject(reader);
        }
        if (reader.TokenType == JsonToken.StartArray)
        {
            return new JsonArray(reader);
        }
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }
        if (reader.TokenType == JsonToken.Boolean)
        {
            bool flag = (bool)reader.Value;
            return flag;
        }
        throw new NotSupportedException(reader.TokenType.ToString());
    }

    /// <summary>
    /// Besides the types ReadValue produces, this also accepts byte, char, DateTime, decimal,
    /// double, float, int and short. Other types, such as uint, ulong or Guid, throw
    /// NotSupportedException.
    /// </summary>
    public static void WriteValue(JsonTextWriter writer, object element)
    {
        if (element == null)
        {
            writer.WriteNull();
            return;
        }
        if (element is string)
        {
            writer.WriteString((string)element);
            return;
        }
        if (element is JsonObject)
        {
            ((JsonObject)element).WriteTo(writer);
            return;
        }
        if (element is JsonArray)
        {
            ((JsonArray)element).WriteTo(writer);
            return;
        }
        if (element is bool)
        {
            writer.WriteValue((bool)element);
            return;
        }
        if (element is byte)
        {
            writer.WriteValue((byte)element);
            return;
        }
        if (element is char)
        {
            writer.WriteValue((char)element);
            return;
        }
        if (element is DateTime)
        {
            writer.WriteValue((DateTime)element);
            return;
        }
        if (element is decimal)
        {
            writer.WriteValue((decimal)element);
            return;
        }
        if (element is double)
        {
            writer.WriteValue((double)element);
            return;
        }
        if (element is float)
        {
            writer.WriteValue((float)element);
            return;
        }
        if (element is int)
        {
            writer.WriteValue((int)element);
            return;
        }
        if (element is long)
        {
            writer.WriteValue((long)element);
            return;
        }
        if (element is short)
        {
            writer.WriteValue((short)element);
            return;
        }
        throw new NotSupportedException(element.GetType().ToString());
    }

    protected JsonNode()
    {
    }
}

public class JsonArray : JsonNode, IEnumerable
{
    // Fields
    private readonly List<object> items;

    // Methods
    public JsonArray(JsonReader reader)
    {
        // The reader must already be on StartArray; ReadItems then reads through the matching
        // EndArray.
        if (reader.TokenType != JsonToken.StartArray)
        {
            throw new NotSupportedException(reader.TokenType.ToString());
        }
        this.items = ReadItems(reader);
    }

    public T GetItem<T>(int index)
    {
        // This is a plain cast. An integer item is stored as long, so it must be read with
        // GetItem<long>; GetItem<int> throws InvalidCastException.
        return (T)this.items[index];
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    private static List<object> ReadItems(JsonReader reader)
    {
        List<object> list = new List<object>();
        // The loop also stops when Read returns false, so input that ends before EndArray yields
        // the items read so far without an error.
        while (reader.Read() && reader.TokenType != JsonToken.EndArray)
        {
            object item = JsonNode.ReadValue(reader);
            list.Add(item);
        }
        return list;
    }

    public void WriteTo(JsonTextWriter writer)
    {
        writer.WriteStartArray();
        foreach (object item in this.items)
        {
            JsonNode.WriteValue(writer, item);
        }
        writer.WriteEndArray();
    }
}

/// <summary>
/// Writes JSON into an in-memory StringWriter through one JsonTextWriter, and ToString returns the
/// StringWriter's current content.
/// </summary>
public class JsonBuilder
{
    // Fields
    private readonly StringWriter stringWriter;
    private readonly JsonTextWriter writer;

    // Methods
    public JsonBuilder()
    {
        this.stringWriter = new StringWriter();
        this.writer = new JsonTextWriter(this.stringWriter);
    }

    // Properties
    public JsonTextWriter Writer
    {
        get
        {
            return this.writer;
        }
    }

    /// <summary>
    /// Writes the start token and returns a DisposeAction built with WriteObjectEnd. Callers close
    /// the object by disposing the result, for example with a using block; BeginArray works the
    /// same way for arrays.
    /// </summary>
    public IDisposable BeginObject()
    {
        this.writer.WriteStartObject();
        return new DisposeAction(new TorbeRo.Base.Operation(this.WriteObjectEnd));
    }

    public IDisposable BeginArray()
    {
        this.writer.WriteStartArray();
        return new DisposeAction(new TorbeRo.Base.Operation(this.WriteArrayEnd));
    }

    public override string ToString()
    {
        return this.stringWriter.ToString();
    }

    public void WriteName(string name)
    {
        this.writer.WritePropertyName(name);
    }

    public void WriteProperty(string name, string value)
    {
        this.writer.WritePropertyName(name);
        this.writer.WriteString(value);
    }

    public void WriteProperty(string name, int value)
    {
        this.writer.WritePropertyName(name);
        this.writer.WriteValue(value);
    }

    public void WriteProperty(string name, long value)
    {
        this.writer.WritePropertyName(name);
        this.writer.WriteValue(value);
    }

    public void WriteProperty(string name, bool value)
    {
        this.writer.WritePropertyName(name);
        this.writer.WriteValue(value);
    }

    public void WriteEmptyArray(string name, object[] value)
    {
        // Only an empty array is accepted. A non-empty one throws before the property name is
        // written, so nothing partial reaches the output.
        if (value.Length != 0)
        {
            throw new NotSupportedException();
        }
        this.writer.WritePropertyName(name);
        this.writer.WriteStartArray();
        this.writer.WriteEndArray();
    }

    public void WriteNullProperty(string name)
    {
        this.writer.WritePropertyName(name);
        this.writer.WriteNull();
    }

    private void WriteObjectEnd()
    {
        this.writer.WriteEndObject();
    }

    private void WriteArrayEnd()
    {
        this.writer.WriteEndArray();
    }
}

public class JsonObject : JsonNode, IEnumerable<string>, IEnumerable
{
    // Fields
    private readonly Dictionary<string, object> dictonary;

    // Methods
    [DebuggerNonUserCode]
    public JsonObject(JsonReader reader)
    {
        // A reader that has not read anything yet is advanced once, so a freshly created reader
        // over a whole document can be passed in directly.
        if (reader.TokenType == JsonToken.None)
        {
            reader.Read();
        }
        if (reader.TokenType != JsonToken.StartObject)
        {
            throw new NotSupportedException(reader.TokenType.ToString());
        }
        this.dictonary = ReadJsonObject(reader);
    }

    [Obfuscation]
    public bool Contains(string propertyName)
    {
        return this.dictonary.ContainsKey(propertyName);
    }

    [Obfuscation, DebuggerNonUserCode]
    public T Get<T>(string propertyName)
    {
        // The dictionary indexer throws KeyNotFoundException for a missing name, so check with
        // Contains first. A JSON null gives default(T) and nested objects and arrays are cast
        // directly. Every other value goes through CollectionHelper.ChangeType<T>, since numbers
        // are stored as long.
        object obj5 = this.dictonary[propertyName];
        if (obj5 == null)
        {
            return default(T);
        }
        Type type = obj5.GetType();
        if (type.Equals(typeof(JsonArray)) || type.Equals(typeof(JsonObject)))
        {
            return (T)obj5;
        }
        return CollectionHelper.ChangeType<T>(obj5);
    }

    private static Dictionary<string, object> ReadJsonObject(JsonReader reader)
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        while (reader.Read() && reader.TokenType != JsonToken.EndObject)
        {
            // Every entry must begin with a property name. The following Read moves to its value,
            // and a repeated name overwrites the earlier value.
            if (reader.TokenType != JsonToken.PropertyName)
            {
                throw new NotSupportedException(reader.TokenType.ToString());
            }
            string name = reader.Value as string;
            reader.Read();
            object value = JsonNode.ReadValue(reader);
            properties[name] = value;
        }
        return properties;
    }

    public IEnumerator<string> GetEnumerator()
    {
        return this.dictonary.Keys.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void WriteTo(JsonTextWriter writer)
    {
        writer.WriteStartObject();
        // Pairs come out in the Dictionary's enumeration order, which the code does not tie to the
        // order they were read in.
        foreach (KeyValuePair<string, object> pair in this.dictonary)
        {
            writer.WritePropertyName(pair.Key);
            JsonNode.WriteValue(writer, pair.Value);
        }
        writer.WriteEndObject();
    }
}
