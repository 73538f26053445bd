using System;
using System.IO;
using TorbeRo.Base.Json;

/// <summary>
/// Writes the policy document of a browser-form upload (StorageClient.PostObject): BeginObject() opens an
/// object and BeginArray() an array, each closed when the returned scope is disposed; WriteMember(name, value) writes
/// a member, WriteName(name) the name of the member whose value follows. ToString() gives the text.
/// </summary>
internal class XmlRequestWriter
{
    private readonly StringWriter text = new StringWriter();
    private readonly JsonTextWriter writer;

    public XmlRequestWriter()
    {
        writer = new JsonTextWriter(text);
    }

    public IDisposable BeginObject()
    {
        writer.WriteStartObject();
        return new Scope(writer.WriteEndObject);
    }

    public IDisposable BeginArray()
    {
        writer.WriteStartArray();
        return new Scope(writer.WriteEndArray);
    }

    public void WriteMember(string name, string value)
    {
        writer.WritePropertyName(name);
        writer.WriteValue(value);
    }

    public void WriteName(string name)
    {
        writer.WritePropertyName(name);
    }

    public override string ToString()
    {
        writer.Flush();
        return text.ToString();
    }

    private class Scope : IDisposable
    {
        private readonly Action close;

        public Scope(Action close)
        {
            this.close = close;
        }

        public void Dispose()
        {
            close();
        }
    }
}
