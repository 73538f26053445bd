/*
 * Carries an IAM error response and its HTTP status. Type, Code, CodeString and ErrorMessage read
 * from the response's Error. When the response or its Error is missing they fall back to an empty
 * string, or to ErrorCode.UNSUPPORTED for Code. Message and ToString use the response when present
 * and otherwise behave as a plain Exception.
 */
using System;
using System.Net;
using System.Text;
using TorbeRo.S3Client.IAM.Data;

namespace TorbeRo.S3Client.IAM
{
    [System.Reflection.Obfuscation(Exclude = false, Feature = "renaming, redirect to debug, stack trace", ApplyToMembers = true)]
    public class IamException : Exception
    {
        private ErrorResponse m_Response;
        private HttpStatusCode m_HttpStatusCode;

        public string Type
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                {
                    return m_Response.Error.Type;
                }

                return string.Empty;
            }
        }
        public ErrorCode Code
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                {
                    return m_Response.Error.Code;
                }

                return ErrorCode.UNSUPPORTED;
            }
        }

        public string CodeString
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                {
                    return m_Response.Error.CodeString;
                }

                return string.Empty;
            }
        }

        public string ErrorMessage
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                {
                    return m_Response.Error.Message;
                }

                return string.Empty;
            }
        }

        public HttpStatusCode HttpSattusCode
        {
            get { return m_HttpStatusCode; }
        }

        /// <summary>
        /// Only the response is checked here, so a response whose Error is null yields an empty
        /// string instead of the base message.
        /// </summary>
        public override string Message
        {
            get
            {
                if (m_Response != null)
                {
                    return ErrorMessage;
                }

                return base.Message;
            }
        }

        public IamException() { }
        public IamException(string message) : base(message) { }
        public IamException(string message, Exception innerExcepion) : base(message, innerExcepion) { }

        /// <summary>
        /// No message is passed to the base here. This is the only constructor that sets the
        /// status; the others leave it at 0.
        /// </summary>
        public IamException(ErrorResponse response, HttpStatusCode httpStatus)
        {
            m_Response = response;
            m_HttpStatusCode = httpStatus;
        }

        public override string ToString()
        {
            if (m_Response == null || m_Response.Error == null)
            {
                return base.ToString();
            }

            StringBuilder sb = new StringBuilder();

            // With Message "Denied", CodeString "AccessDenied" and Type "Sender", the first line
            // reads "Denied (Code: AccessDenied, Type: Sender).", followed by the standard
            // exception text.
            sb.AppendFormat("{0} (Code: {1}, Type: {2}).", m_Response.Error.Message,
                m_Response.Error.CodeString, m_Response.Error.Type);
            sb.AppendLine();
            sb.Append(base.ToString());

            return sb.ToString();
        }
    }
}
