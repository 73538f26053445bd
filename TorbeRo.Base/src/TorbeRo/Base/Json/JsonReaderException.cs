/*
 * Exception type for JSON reading errors. Its three constructors only pass a message and an
 * optional inner exception to Exception.
 */
namespace TorbeRo.Base.Json
{
  using System;

  [System.Reflection.Obfuscation]
  public class JsonReaderException : Exception
  {
    public JsonReaderException()
    {
    }

    public JsonReaderException(string message)
      : base(message)
    {
    }

    public JsonReaderException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
