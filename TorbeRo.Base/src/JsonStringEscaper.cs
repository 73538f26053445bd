using System.Text;

internal static class JsonStringEscaper
{
  public static string Escape(string value)
  {
    return JsonStringEscaper.EscapeString(value, '"', true);
  }

  /// <summary>
  /// Escapes backspace, tab, newline, form feed, carriage return and backslash, and writes other
  /// control characters below U+0020 as \u escapes. A quote character
  /// is escaped only when it matches quoteChar. A null or empty value gives two quote characters,
  /// or an empty string without quotes.
  /// </summary>
  public static string EscapeString(string value, char quoteChar, bool addQuotes)
  {
    if (string.IsNullOrEmpty(value))
    {
      if (addQuotes)
        return new string(quoteChar, 2);
      return string.Empty;
    }
    // The builder is created lazily. With addQuotes false and nothing to escape, the same string
    // instance is returned.
    StringBuilder stringBuilder = (StringBuilder) null;
    int start = 0;
    int length = 0;
    // Capacity of length plus 5 leaves room for the quotes and a few escapes before the builder
    // grows.
    if (addQuotes)
    {
      stringBuilder = new StringBuilder(checked (value.Length + 5));
      stringBuilder.Append(quoteChar);
    }
    int index = 0;
    // start and length track the pending run of plain characters, which is copied in one Append.
    // For a"b, "a" is flushed, then the escape is added, start becomes 2, and "b" is flushed after
    // the loop.
    while (index < value.Length)
    {
      char ch = value[index];
      string escaped;
      switch (ch)
      {
        case '\b':
          escaped = Strings.Messages.SQ();
          break;
        case '\t':
          escaped = Strings.Messages.SO();
          break;
        case '\n':
          escaped = Strings.Messages.So();
          break;
        case '\f':
          escaped = Strings.Messages.Sp();
          break;
        case '\r':
          escaped = Strings.Messages.SP();
          break;
        case '"':
          escaped = quoteChar == '"' ? Strings.Messages.Sq() : (string) null;
          break;
        case '\'':
          escaped = quoteChar == '\'' ? Strings.Messages.SR() : (string) null;
          break;
        case '\\':
          escaped = Strings.Messages.al();
          break;
        default:
          escaped = ch < ' ' ? "\\u" + ((int) ch).ToString("x4") : (string) null;
          break;
      }
      if (escaped != null)
      {
        if (stringBuilder == null)
          stringBuilder = new StringBuilder(checked (value.Length + 5));
        if (length > 0)
        {
          stringBuilder.Append(value, start, length);
          length = 0;
        }
        stringBuilder.Append(escaped);
        start = checked (index + 1);
      }
      else
        checked { ++length; }
      checked { ++index; }
    }
    if (stringBuilder == null)
      return value;
    if (length > 0)
      stringBuilder.Append(value, start, length);
    if (addQuotes)
      stringBuilder.Append(quoteChar);
    return stringBuilder.ToString();
  }
}
