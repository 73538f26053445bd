using System;
using System.IO;
using System.Net;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.Base.Json;

namespace TorbeRo.S3Client.Glacier.Exceptions
{
    /// <summary>
    /// A failed call to a vault service with the error the service sent back (a JSON object with
    /// the error code, message and type).
    /// </summary>
    public class GlacierWebException : LightWebException
    {
        public GlacierWebException(LightWebException inner)
            : this(GlacierErrorResponse.Parse(inner.ResponseText), inner)
        {
        }

        private GlacierWebException(GlacierErrorResponse error, LightWebException inner)
            : base(error == null ? inner.Message : inner.Message + Environment.NewLine + error.Message, inner.WebException, inner.ResponseText)
        {
            GlacierErrorResponse = error;
        }

        /// <summary>The service's error; null when the reply carried none that could be read.</summary>
        public GlacierErrorResponse GlacierErrorResponse { get; private set; }

        public HttpStatusCode HttpStatusCode
        {
            get { return ((HttpWebResponse)WebException.Response).StatusCode; }
        }
    }

    /// <summary>The error object a vault service replies with.</summary>
    public class GlacierErrorResponse
    {
        private string code;

        public string Message { get; private set; }

        public string Type { get; private set; }

        /// <summary>The error code.</summary>
        public string A()
        {
            return code;
        }

        /// <summary>The error in the reply text; null when the text is no such object.</summary>
        public static GlacierErrorResponse Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (JsonReader reader = new JsonReader(new StringReader(text)))
                {
                    JsonObject error = new JsonObject(reader);
                    if (!error.Contains("code"))
                    {
                        return null;
                    }
                    GlacierErrorResponse result = new GlacierErrorResponse();
                    result.code = error.Get<string>("code");
                    result.Message = error.Contains("message") ? error.Get<string>("message") : null;
                    result.Type = error.Contains("type") ? error.Get<string>("type") : null;
                    return result;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
