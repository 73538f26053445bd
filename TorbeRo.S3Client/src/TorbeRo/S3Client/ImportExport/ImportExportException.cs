/*
 * Exception that carries a parsed service error response and an HTTP status. The error properties
 * read from that response's Error and fall back to empty strings or ErrorCode.UNSUPPORTED when
 * either the response or Error is null. Exceptions built from a plain message behave like ordinary
 * exceptions, and HttpSattusCode stays at its default value.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using TorbeRo.S3Client.ImportExport.Data;

namespace TorbeRo.S3Client.ImportExport
{
    [Obfuscation]
    public class ImportExportException : Exception
    {
        ErrorResponse m_Response;
        HttpStatusCode m_HttpStatusCode;


        public string Type
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                    return m_Response.Error.Type;
                return string.Empty;
            }
        }
        public ErrorCode Code
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                    return m_Response.Error.Code;
                return ErrorCode.UNSUPPORTED;
            }
        }
        public string CodeString
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                    return m_Response.Error.CodeString;

                return string.Empty;
            }
        }
        public string ErrorMessage
        {
            get
            {
                if (m_Response != null && m_Response.Error != null)
                    return m_Response.Error.Message;
                return string.Empty;
            }
        }
        public HttpStatusCode HttpSattusCode
        {
            get { return m_HttpStatusCode; }
        }

        /// <summary>
        /// Once a response is present, the service message replaces the base message even when
        /// Error is null, in which case the result is an empty string.
        /// </summary>
        public override string Message
        {
            get
            {
                if (m_Response != null)
                    return ErrorMessage;
                return base.Message;
            }
        }

        public ImportExportException()
        {
        }
        public ImportExportException(string message)
            : base(message)
        {
        }
        public ImportExportException(string message, Exception innerExcepion)
            : base(message, innerExcepion)
        {
        }

        /// <summary>
        /// No message is passed to the base class here, so Message depends entirely on the
        /// response.
        /// </summary>
        public ImportExportException(ErrorResponse response, HttpStatusCode httpStatus)
        {
            m_Response = response;
            m_HttpStatusCode = httpStatus;
        }

        /// <summary>
        /// When error details exist, a line with the message, code string and type is placed before
        /// the standard exception text.
        /// </summary>
        public override string ToString()
        {
            if (m_Response == null || m_Response.Error == null)
                return base.ToString();

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0} (Code: {1}, Type: {2}).", m_Response.Error.Message,
                m_Response.Error.CodeString, m_Response.Error.Type);
            builder.AppendLine();
            builder.Append(base.ToString());
            return builder.ToString();
        }
    }

}
