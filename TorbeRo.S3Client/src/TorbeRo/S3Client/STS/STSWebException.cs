/*
 * Exception for a failed STS web call: it parses the response text into an STSErrorResponse and
 * appends that error's message to the original exception message.
 */
using System.Net;
using System.Reflection;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.S3Client.STS.XmlSyntax;

namespace TorbeRo.S3Client.STS
{
	/// <summary>
	/// exception for Amazon STS web request failed
	/// </summary>
    [Obfuscation]
	public class STSWebException : System.Exception
    {
        private STSWebException(STSErrorResponse stsErrorResponse, System.Exception inner)
            : base(CreateFullErrorMessage(inner.Message, stsErrorResponse), inner)
        {
            ErrorResponse = stsErrorResponse;
        }

        /// <summary>
        /// FromText may yield null, which CreateFullErrorMessage accepts; callers check
        /// ErrorResponse to tell an STS error from any other failure.
        /// </summary>
        public STSWebException(LightWebException inner)
            : this(STSErrorResponse.FromText(inner.ResponseText), inner)
        {
        }

        public LightWebException LightWebException
        {
            get { return (LightWebException) InnerException; }
        }

        /// <summary>
        /// Assumes that the inner WebException carries an HttpWebResponse; the status is read from
        /// it on each access.
        /// </summary>
        public HttpStatusCode HttpStatusCode
        {
            get
            {
                var httpWebResponse = ((HttpWebResponse) LightWebException.WebException.Response);
                return httpWebResponse.StatusCode;
            }
        }

        public STSErrorResponse ErrorResponse { get; private set; }

        private static string CreateFullErrorMessage(string exceptionMessage, STSErrorResponse stsErrorResponse)
        {
            // With a parsed error the message becomes two lines: the original message, then the
            // STS error message.
            if (stsErrorResponse == null) return exceptionMessage;
            return exceptionMessage + System.Environment.NewLine + stsErrorResponse.Error.Message;
        }
    }
}
