/*
 * Wraps a WebException together with the error response body read as text; the WebException
 * property returns the inner exception cast back to WebException, or null.
 */
using System;
using System.Net;
using System.Reflection;

namespace TorbeRo.Base.HttpUtil.Light
{
    [Obfuscation]
    public class LightWebException : Exception
    {
        public LightWebException(string message, WebException inner, string response) : base(message, inner)
        {
            ResponseText = response;
        }

        public string ResponseText { get; private set; }

        public WebException WebException
        {
            get { return InnerException as WebException; }
        }
    }
}
