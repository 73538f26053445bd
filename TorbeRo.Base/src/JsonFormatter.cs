/*
 * Converts CLR primitive values to JSON text fragments. Numbers are formatted with the invariant
 * culture. Strings and chars go through JsonStringEscaper with double quotes. Dates become a
 * millisecond count since 1970-01-01, wrapped in fixed marker strings. FormatValue picks the
 * matching formatter from an object's TypeCode, and the Unix-millisecond helpers convert DateTime
 * values in both directions using ticks set up by the static constructor.
 */
using System;
using System.Globalization;

internal static class JsonFormatter
{
  public static readonly string TrueLiteral = Strings.Messages.av();
  public static readonly string FalseLiteral = Strings.Messages.aW();
  public static readonly string NullLiteral = Strings.Messages.Ls();
  public static readonly string DateMarker = Strings.Messages.SM();
  /// <summary>
  /// Tick count of 1970-01-01 with unspecified kind. It is subtracted from DateTime.Ticks without
  /// any time-zone conversion.
  /// </summary>
  internal static long EpochTicks;
  /// <summary>
  /// Lower clamp for ToUnixMilliseconds; any earlier date is formatted as 0100-01-01.
  /// </summary>
  internal static DateTime MinDate;

  static JsonFormatter()
  {
    JsonFormatter.EpochTicks = new DateTime(1970, 1, 1).Ticks;
    JsonFormatter.MinDate = new DateTime(100, 1, 1);
  }

  public static string FormatDate(DateTime value)
  {
    long num = JsonFormatter.ToUnixMilliseconds(value);
    return string.Concat((object) Strings.Messages.Sm(), (object) num, (object) Strings.Messages.ap());
  }

  /// <summary>
  /// Clamps to MinDate, then divides the tick difference by 10,000 ticks per millisecond. For
  /// example, 1970-01-01 00:00:01 is 10,000,000 ticks past EpochTicks and gives 1000. Integer
  /// division truncates toward zero, so 1969-12-31 23:59:59.9995 gives 0, not -1.
  /// </summary>
  internal static long ToUnixMilliseconds(DateTime value)
  {
    if (value < JsonFormatter.MinDate)
      value = JsonFormatter.MinDate;
    long num = checked (value.Ticks - JsonFormatter.EpochTicks) / 10000L;
    return num;
  }

  /// <summary>
  /// Inverse of ToUnixMilliseconds, but without the clamp. A value large enough to overflow the
  /// checked arithmetic throws OverflowException, and one outside DateTime's range throws
  /// ArgumentOutOfRangeException from the DateTime constructor.
  /// </summary>
  internal static DateTime FromUnixMilliseconds(long value)
  {
    DateTime dateTime = new DateTime(checked (value * 10000L + JsonFormatter.EpochTicks));
    return dateTime;
  }

  public static string FormatBool(bool value)
  {
    if (!value)
      return JsonFormatter.FalseLiteral;
    return JsonFormatter.TrueLiteral;
  }

  public static string FormatChar(char value)
  {
    // A char is written as a one-character JSON string, escaped and quoted like any other string.
    return JsonFormatter.FormatString(char.ToString(value));
  }

  public static string FormatEnum(Enum value)
  {
    // Gives the enum member name. FormatValue would instead format an enum as its underlying
    // number, because Enum's GetTypeCode reports the underlying integer type.
    return value.ToString();
  }

  public static string FormatInt(int value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatShort(short value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatUShort(ushort value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatUInt(uint value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatLong(long value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatULong(ulong value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatFloat(float value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatDouble(double value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatByte(byte value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatSByte(sbyte value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatDecimal(Decimal value)
  {
    return value.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  public static string FormatGuid(Guid value)
  {
    return string.Concat((object) '"', (object) value.ToString(Strings.Messages.SN(), (IFormatProvider) CultureInfo.InvariantCulture), (object) '"');
  }

  public static string FormatString(string value)
  {
    // A null or empty string gives two double quotes, not NullLiteral; only FormatValue maps null
    // to NullLiteral.
    return JsonFormatter.FormatQuotedString(value, '"');
  }

  public static string FormatQuotedString(string value, char quoteChar)
  {
    return JsonStringEscaper.EscapeString(value, quoteChar, true);
  }

  public static string FormatValue(object value)
  {
    // Types outside the listed TypeCodes fall through to the ArgumentException below. These
    // include DBNull and any object that is not IConvertible, such as Guid.
    if (value == null)
      return JsonFormatter.NullLiteral;
    if (value is IConvertible)
    {
      IConvertible convertible = value as IConvertible;
      switch (convertible.GetTypeCode())
      {
        case TypeCode.Boolean:
          return JsonFormatter.FormatBool((bool) convertible);
        case TypeCode.Char:
          return JsonFormatter.FormatChar((char) convertible);
        case TypeCode.SByte:
          return JsonFormatter.FormatSByte((sbyte) convertible);
        case TypeCode.Byte:
          return JsonFormatter.FormatByte((byte) convertible);
        case TypeCode.Int16:
          return JsonFormatter.FormatShort((short) convertible);
        case TypeCode.UInt16:
          return JsonFormatter.FormatUShort((ushort) convertible);
        case TypeCode.Int32:
          return JsonFormatter.FormatInt((int) convertible);
        case TypeCode.UInt32:
          return JsonFormatter.FormatUInt((uint) convertible);
        case TypeCode.Int64:
          return JsonFormatter.FormatLong((long) convertible);
        case TypeCode.UInt64:
          return JsonFormatter.FormatULong((ulong) convertible);
        case TypeCode.Single:
          return JsonFormatter.FormatFloat((float) convertible);
        case TypeCode.Double:
          return JsonFormatter.FormatDouble((double) convertible);
        case TypeCode.Decimal:
          return JsonFormatter.FormatDecimal((Decimal) convertible);
        case TypeCode.DateTime:
          return JsonFormatter.FormatDate((DateTime) convertible);
        case TypeCode.String:
          return JsonFormatter.FormatString((string) convertible);
      }
    }
    throw new ArgumentException(string.Format(Strings.Messages.Sn(), (object) value.GetType()));
  }
}
