/*
 * Exception types for the S3 client. S3WebException wraps a LightWebException: it parses the
 * response text into an ErrorResponse2 and appends that error's message to the original message.
 * The other types only carry a message and an optional inner exception, so callers can tell the
 * cases apart by type.
 */
using System;
using System.Net;
using System.Reflection;
using TorbeRo.Base.HttpUtil.Light;
using System.Xml.Serialization;
using TorbeRo.S3Client.Properties;

namespace TorbeRo.S3Client.Exceptions
{
    [Obfuscation]
    public class S3WebException : LightWebException
    {
        /// <summary>
        /// With no parsed error the inner message stands alone. Otherwise the error's Message
        /// follows on a new line after the inner message.
        /// </summary>
        private static string CreateFullErrorMessage(string exceptionMessage, ErrorResponse2 S3ErrorResponse)
        {
            if (S3ErrorResponse == null)
            {
                return exceptionMessage;
            }

            return exceptionMessage + Environment.NewLine + S3ErrorResponse.Message;
        }

        /// <summary>
        /// Chaining this way runs Parse once, and its result feeds both the base message and
        /// S3ErrorResponse.
        /// </summary>
        public S3WebException(LightWebException inner) : this(ErrorResponse2.Parse(inner.ResponseText), inner)
        {
        }

        /// <summary>
        /// The base receives the inner WebException and response text, so those members match the
        /// wrapped exception.
        /// </summary>
        private S3WebException(ErrorResponse2 S3ErrorResponse, LightWebException inner)
            : base(CreateFullErrorMessage(inner.Message, S3ErrorResponse), inner.WebException, inner.ResponseText)
        {
            this.S3ErrorResponse = S3ErrorResponse;
            this.lightWebException = inner;
        }

        private readonly LightWebException lightWebException;

        public LightWebException LightWebException
        {
            get { return lightWebException; }
        }

        public ErrorResponse2 S3ErrorResponse { get; private set; }

        public HttpStatusCode HttpStatusCode
        {
            // Needs the wrapped WebException to carry an HTTP response. A null WebException or
            // response throws NullReferenceException, and a non-HTTP response throws
            // InvalidCastException.
            get { return ((HttpWebResponse)LightWebException.WebException.Response).StatusCode; }
        }
    }

    /// <summary>
    /// Temp N Token期满异常
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    public class ExpiredTokenException : Exception
    {
        /// <summary>
        /// Chains to the two-argument form with a null inner exception.
        /// </summary>
        public ExpiredTokenException(string message) : this(message, null)
        {
        }

        public ExpiredTokenException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Bucket lifecycle translation exception
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    public class NoSuchLifecycleConfigurationException : Exception 
    {
        public NoSuchLifecycleConfigurationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    [Obfuscation(ApplyToMembers = false)]
    public class RetrievalRateLimitExceededException : Exception
    {
        /// <summary>
        /// The message is a fixed resource string that takes no arguments.
        /// </summary>
        public RetrievalRateLimitExceededException()
            :base(Resources.strRetrievalRateTooMuch)
        {
        }
    }

    /// <summary>
    /// <see cref="http://docs.aws.amazon.com/AmazonS3/latest/API/API_RestoreObject.html"/>
    /// <see cref="https://aws.amazon.com/premiumsupport/knowledge‐center/restore‐s3‐object‐glacier‐storage‐class/"/>
    /// <see cref="http://docs.aws.amazon.com/AmazonS3/latest/API/RESTObjectPOSTrestore.html"/>
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    public class InvalidObjectStateException : Exception
    {
        public InvalidObjectStateException(string message) : base(message)
        {
        }
    }
}
