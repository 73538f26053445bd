/*
 * Exception type with a hook that receives an XML response; the hook's body is empty.
 */
using System;

public class SesException : Exception
{
  public SesException()
  {
  }
  internal void HandleResponse(IXmlResponse response)
  {
  }
}
