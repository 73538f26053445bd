using System;
using System.IO;
using TorbeRo.Base.Json;

/// <summary>
/// Writes the policy document of a browser-form upload (StorageClient.PostObject): a() opens an
/// object and B() an array, each closed when the returned scope is disposed; A(name, value) writes
/// a member, A(name) the name of the member whose value follows. ToString() gives the text.
/// </summary>
internal class XmlRequestWriter
{
    private readonly StringWriter text = new StringWriter();
    private readonly JsonTextWriter writer;

    public XmlRequestWriter()
    {
        writer = new JsonTextWriter(text);
    }

    public IDisposable a()
    {
        writer.WriteStartObject();
        return new Scope(writer.WriteEndObject);
    }

    public IDisposable B()
    {
        writer.WriteStartArray();
        return new Scope(writer.WriteEndArray);
    }

    public void A(string name, string value)
    {
        writer.WritePropertyName(name);
        writer.WriteValue(value);
    }

    public void A(string name)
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
