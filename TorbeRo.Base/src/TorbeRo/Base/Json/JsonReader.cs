using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TorbeRo.Base.Json
{
    public enum JsonToken
    {
        None = 0,
        StartObject = 1,
        StartArray = 2,
        PropertyName = 3,
        Integer = 4,
        Float = 5,
        String = 6,
        Boolean = 7,
        Null = 8,
        EndObject = 9,
        EndArray = 10
    }

    /// <summary>
    /// Reads JSON text one token at a time. Value holds the token's value: string for String and
    /// PropertyName, long for Integer, double for Float, bool for Boolean, null otherwise.
    /// TokenType is None before the first Read and after the end of the text.
    /// </summary>
    public class JsonReader : IDisposable
    {
        private readonly TextReader reader;

        /// <summary>
        /// Each opening bracket pushes its kind, so a closing bracket must match the innermost open
        /// one.
        /// </summary>
        private readonly Stack<JsonType> scopes = new Stack<JsonType>();

        public JsonReader(TextReader reader)
        {
            this.reader = reader;
        }

        public JsonToken TokenType { get; private set; }

        public object Value { get; private set; }

        /// <summary>
        /// Moves to the next token; false once the text has ended.
        /// </summary>
        public bool Read()
        {
            // Cleared first so that brackets and null leave Value as null.
            this.Value = null;
            int c = this.SkipSeparators();
            if (c < 0)
            {
                this.TokenType = JsonToken.None;
                return false;
            }
            switch (c)
            {
                case '{':
                    // SkipSeparators only peeked, so the bracket itself is consumed here.
                    this.reader.Read();
                    this.scopes.Push(JsonType.Object);
                    this.TokenType = JsonToken.StartObject;
                    return true;
                case '[':
                    this.reader.Read();
                    this.scopes.Push(JsonType.Array);
                    this.TokenType = JsonToken.StartArray;
                    return true;
                case '}':
                case ']':
                    this.reader.Read();
                    // A closing bracket with nothing open, or of the other kind, throws with the
                    // bracket as the message.
                    if (this.scopes.Count == 0 || this.scopes.Pop() != (c == '}' ? JsonType.Object : JsonType.Array))
                    {
                        throw new JsonReaderException(((char)c).ToString());
                    }
                    this.TokenType = c == '}' ? JsonToken.EndObject : JsonToken.EndArray;
                    return true;
                case '"':
                // Single quotes are accepted too. The string ends only at the quote kind that
                // opened it.
                case '\'':
                    this.reader.Read();
                    this.Value = this.ReadString((char)c);
                    // Inside an object a string is a name unless it follows a name.
                    bool isName = this.scopes.Count > 0 && this.scopes.Peek() == JsonType.Object && this.TokenType != JsonToken.PropertyName;
                    this.TokenType = isName ? JsonToken.PropertyName : JsonToken.String;
                    return true;
            }
            // Only a sign or a digit starts a number, so ".5" goes to ReadLiteral and throws.
            if (c == '-' || c == '+' || char.IsDigit((char)c))
            {
                this.ReadNumber();
                return true;
            }
            this.ReadLiteral();
            return true;
        }

        public void Close()
        {
            this.reader.Close();
        }

        public void Dispose()
        {
            this.Close();
        }

        private int SkipSeparators()
        {
            int c = this.reader.Peek();
            // Commas and colons are skipped like whitespace, so their placement is never checked:
            // "[1,,2]" reads the same as "[1,2]".
            while (c >= 0 && (char.IsWhiteSpace((char)c) || c == ',' || c == ':'))
            {
                this.reader.Read();
                c = this.reader.Peek();
            }
            return c;
        }

        private string ReadString(char quote)
        {
            StringBuilder text = new StringBuilder();
            while (true)
            {
                int c = this.reader.Read();
                if (c < 0)
                {
                    throw new JsonReaderException(text.ToString());
                }
                if (c == quote)
                {
                    return text.ToString();
                }
                if (c != '\\')
                {
                    text.Append((char)c);
                    continue;
                }
                // Escapes other than those listed, such as \" \\ \/, append the escaped character
                // itself.
                c = this.reader.Read();
                switch (c)
                {
                    case 'b': text.Append('\b'); break;
                    case 'f': text.Append('\f'); break;
                    case 'n': text.Append('\n'); break;
                    case 'r': text.Append('\r'); break;
                    case 't': text.Append('\t'); break;
                    case 'u':
                        char[] hex = new char[4];
                        // The reader must yield exactly four characters. Non-hex text makes
                        // int.Parse throw FormatException rather than JsonReaderException.
                        if (this.reader.Read(hex, 0, 4) != 4)
                        {
                            throw new JsonReaderException(text.ToString());
                        }
                        text.Append((char)int.Parse(new string(hex), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        break;
                    case -1:
                        throw new JsonReaderException(text.ToString());
                    default:
                        text.Append((char)c);
                        break;
                }
            }
        }

        private void ReadNumber()
        {
            StringBuilder text = new StringBuilder();
            int c = this.reader.Peek();
            // Sign, digit, dot and exponent characters are collected greedily, and the parse below
            // decides validity.
            while (c >= 0 && (char.IsDigit((char)c) || c == '-' || c == '+' || c == '.' || c == 'e' || c == 'E'))
            {
                text.Append((char)this.reader.Read());
                c = this.reader.Peek();
            }
            string number = text.ToString();
            long integer;
            // Integer is tried first: "12" gives long 12. "1.5", "1e3" and "9223372036854775808"
            // (beyond long) become double.
            if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
            {
                this.TokenType = JsonToken.Integer;
                this.Value = integer;
                return;
            }
            double real;
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
            {
                throw new JsonReaderException(number);
            }
            this.TokenType = JsonToken.Float;
            this.Value = real;
        }

        /// <summary>
        /// The bare words of the JSON grammar: true, false and null.
        /// </summary>
        private void ReadLiteral()
        {
            StringBuilder text = new StringBuilder();
            int c = this.reader.Peek();
            // Only letters are collected and the match is case-sensitive, so "True" throws.
            while (c >= 0 && char.IsLetter((char)c))
            {
                text.Append((char)this.reader.Read());
                c = this.reader.Peek();
            }
            switch (text.ToString())
            {
                case "true":
                case "false":
                    this.TokenType = JsonToken.Boolean;
                    this.Value = text[0] == 't';
                    return;
                case "null":
                    this.TokenType = JsonToken.Null;
                    return;
            }
            // With no letters the offending character is consumed so that the message names it.
            throw new JsonReaderException(text.Length > 0 ? text.ToString() : ((char)this.reader.Read()).ToString());
        }
    }
}
