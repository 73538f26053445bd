using System;
using System.Collections.Generic;
using System.IO;

namespace TorbeRo.Base.Json
{
    /// <summary>
    /// Writes JSON text to a TextWriter. Names and values are formatted by JsonFormatter; values
    /// inside an object must follow WritePropertyName. With Formatting.Indented every member starts
    /// on its own line, two spaces deeper per level.
    /// </summary>
    public class JsonTextWriter : IDisposable
    {
        private readonly TextWriter writer;

        private readonly Stack<JsonType> scopes = new Stack<JsonType>();

        /// <summary>
        /// True once the current container has a member, meaning the next member needs a comma.
        /// After a nested container closes it is set true, which is correct for the parent because
        /// the nested value is its member.
        /// </summary>
        private bool hasMembers;

        /// <summary>
        /// A name has been written and its value is still pending.
        /// </summary>
        private bool afterName;

        private Formatting formatting;

        public JsonTextWriter(TextWriter writer)
        {
            this.writer = writer;
        }

        public WriteState WriteState
        {
            get
            {
                // Checked before the scope, so inside an object the state after a name is
                // Property.
                if (this.afterName)
                {
                    return WriteState.Property;
                }
                if (this.scopes.Count == 0)
                {
                    return WriteState.Start;
                }
                return this.scopes.Peek() == JsonType.Object ? WriteState.Object : WriteState.Array;
            }
        }

        public void SetFormatting(Formatting value)
        {
            this.formatting = value;
        }

        public void WriteStartObject()
        {
            this.WriteRaw("{");
            this.scopes.Push(JsonType.Object);
            // A new container starts empty, so its first member gets no comma.
            this.hasMembers = false;
        }

        public void WriteEndObject()
        {
            this.WriteEnd(JsonType.Object, '}');
        }

        public void WriteStartArray()
        {
            this.WriteRaw("[");
            this.scopes.Push(JsonType.Array);
            this.hasMembers = false;
        }

        public void WriteEndArray()
        {
            this.WriteEnd(JsonType.Array, ']');
        }

        public void WritePropertyName(string name)
        {
            // Names are allowed only directly in an object with no name pending.
            if (this.WriteState != WriteState.Object)
            {
                throw new JsonWriterException(name);
            }
            this.StartMember();
            this.writer.Write(JsonFormatter.FormatString(name));
            // No space follows the colon, even when indented.
            this.writer.Write(':');
            this.afterName = true;
        }

        public void WriteString(string value)
        {
            this.WriteRaw(value == null ? JsonFormatter.NullLiteral : JsonFormatter.FormatString(value));
        }

        public void WriteNull()
        {
            this.WriteRaw(JsonFormatter.NullLiteral);
        }

        public void WriteValue(string value) { this.WriteString(value); }

        public void WriteValue(bool value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(byte value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(char value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(DateTime value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(decimal value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(double value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(float value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(int value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(long value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void WriteValue(short value) { this.WriteRaw(JsonFormatter.FormatValue(value)); }

        public void Flush()
        {
            this.writer.Flush();
        }

        public void Close()
        {
            this.writer.Close();
        }

        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Writes a value or an opening bracket where the state allows one: after a name, as an
        /// array item, or as the whole text.
        /// </summary>
        private void WriteRaw(string text)
        {
            WriteState state = this.WriteState;
            // In an object without a pending name, a value or bracket has nowhere to go.
            if (state == WriteState.Object)
            {
                throw new JsonWriterException(text);
            }
            // Only array items get a comma and a new line. A value after a name stays on the
            // name's line.
            if (state == WriteState.Array)
            {
                this.StartMember();
            }
            this.writer.Write(text);
            this.afterName = false;
            this.hasMembers = true;
        }

        private void StartMember()
        {
            if (this.hasMembers)
            {
                this.writer.Write(',');
            }
            // Depth is the count of open containers, so a member of a top-level object is indented
            // by 2 spaces.
            this.NewLine(this.scopes.Count);
        }

        private void WriteEnd(JsonType type, char bracket)
        {
            // Closing with a name pending, with nothing open, or with the wrong bracket kind
            // throws.
            if (this.afterName || this.scopes.Count == 0 || this.scopes.Peek() != type)
            {
                throw new JsonWriterException(bracket.ToString());
            }
            this.scopes.Pop();
            // Empty containers close on the same line as "{}". Otherwise the bracket goes on its
            // own line at the parent's depth.
            if (this.hasMembers)
            {
                this.NewLine(this.scopes.Count);
            }
            this.writer.Write(bracket);
            this.hasMembers = true;
        }

        private void NewLine(int depth)
        {
            if (this.formatting == Formatting.Indented)
            {
                this.writer.WriteLine();
                // For example, depth 2 writes a new line and 4 spaces.
                this.writer.Write(new string(' ', 2 * depth));
            }
        }
    }
}
