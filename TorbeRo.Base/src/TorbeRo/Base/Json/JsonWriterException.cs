/*
 * Exception type for JSON writing errors. Its three constructors only pass a message and an
 * optional inner exception to Exception.
 */
namespace TorbeRo.Base.Json
{
  using System;

  [System.Reflection.Obfuscation]
  public class JsonWriterException : Exception
  {
    public JsonWriterException()
    {
    }

    public JsonWriterException(string message)
      : base(message)
    {
    }

    public JsonWriterException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
