/*
 * Wraps an SSH error code in an exception whose message is chosen from a fixed table of English
 * texts. Both constructors end in the enum overload. That overload computes the message in the
 * base constructor call and then stores the code, so callers can switch on ErrorCode instead of
 * parsing text. Codes with no entry in the table fall back to a generic message that includes the
 * code.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.SFTPClient
{
    [Obfuscation]
    public class SshException : Exception
    {
        /// <summary>
        /// Readonly and set once in the constructor; it is the same value that chose the message.
        /// </summary>
        private readonly SshErrorCode m_ErrorCode;

        public SshErrorCode ErrorCode
        {
            get { return m_ErrorCode; }
        }

        /// <summary>
        /// Casts the raw integer without checking it, so values outside the enum are kept as they
        /// are and get the generic message.
        /// </summary>
        public SshException(int errorCode)
            : this((SshErrorCode)errorCode)
        {
        }

        /// <summary>
        /// The message is computed statically before this body runs, since base constructor
        /// arguments cannot use instance state.
        /// </summary>
        public SshException(SshErrorCode errorCode)
            : base(GetSshErrorMessage(errorCode))
        {
            m_ErrorCode = errorCode;
        }

        /// <summary>
        /// Maps each listed code to a fixed message; a code with no case falls through to the
        /// default.
        /// </summary>
        private static string GetSshErrorMessage(SshErrorCode errorCode)
        {
            string message;
            switch (errorCode)
            {
                case SshErrorCode.ERROR_SSH_INVALID_IDENTIFICATION_STRING:
                    message = "Invalid identification string of SSH-protocol";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_VERSION:
                    message = "Invalid or unsupported version";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_MESSAGE_CODE:
                    message = "Unsupported message code";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_CRC:
                    message = "Message CRC is invalid";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_PACKET_TYPE:
                    message = "Invalid (unknown) packet type";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_PACKET:
                    message = "Packet composed incorrectly";
                    break;
                case SshErrorCode.ERROR_SSH_UNSUPPORTED_CIPHER:
                    message = "There is no cipher supported by both: client and server";
                    break;
                case SshErrorCode.ERROR_SSH_UNSUPPORTED_AUTH_TYPE:
                    message = "Authentication type is unsupported";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_RSA_CHALLENGE:
                    message = "The wrong signature during public key-authentication";
                    break;
                case SshErrorCode.ERROR_SSH_AUTHENTICATION_FAILED:
                    message = "Authentication failed. There could be wrong password or something else";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_PACKET_SIZE:
                    message = "The packet is too large";
                    break;
                case SshErrorCode.ERROR_SSH_HOST_NOT_ALLOWED_TO_CONNECT:
                    message = "Connection was rejected by remote host";
                    break;
                case SshErrorCode.ERROR_SSH_PROTOCOL_ERROR:
                    message = "Another protocol error";
                    break;
                case SshErrorCode.ERROR_SSH_KEY_EXCHANGE_FAILED:
                    message = "Key exchange failed";
                    break;
                case SshErrorCode.ERROR_SSH_INVALID_MAC:
                    message = "Received packet has invalid MAC";
                    break;
                case SshErrorCode.ERROR_SSH_COMPRESSION_ERROR:
                    message = "Compression or decompression error";
                    break;
                case SshErrorCode.ERROR_SSH_SERVICE_NOT_AVAILABLE:
                    message = "Service (sftp, shell, etc.) is not available";
                    break;
                case SshErrorCode.ERROR_SSH_PROTOCOL_VERSION_NOT_SUPPORTED:
                    message = "Version is not supported";
                    break;
                case SshErrorCode.ERROR_SSH_HOST_KEY_NOT_VERIFIABLE:
                    message = "Server key can not be verified";
                    break;
                case SshErrorCode.ERROR_SSH_CONNECTION_LOST:
                    message = "Connection was lost by some reason";
                    break;
                case SshErrorCode.ERROR_SSH_APPLICATION_CLOSED:
                    message = "User on the other side of connection closed application that led to disconnection";
                    break;
                case SshErrorCode.ERROR_SSH_TOO_MANY_CONNECTIONS:
                    message = "The server is overladen";
                    break;
                case SshErrorCode.ERROR_SSH_AUTH_CANCELLED_BY_USER:
                    message = "User tired of invalid password entering";
                    break;
                case SshErrorCode.ERROR_SSH_NO_MORE_AUTH_METHODS_AVAILABLE:
                    message = "There are no more methods for user authentication";
                    break;
                case SshErrorCode.ERROR_SSH_ILLEGAL_USERNAME:
                    message = "There is no user with specified username on the server";
                    break;
                case SshErrorCode.ERROR_SSH_INTERNAL_ERROR:
                    message = "Internal error of implementation";
                    break;
                case SshErrorCode.ERROR_SSH_NOT_CONNECTED:
                    message = "There is no connection but user tries to send data";
                    break;
                case SshErrorCode.ERROR_SSH_CONNECTION_CANCELLED_BY_USER:
                    message = "The connection was cancelled by user";
                    break;
                case SshErrorCode.ERROR_SSH_FORWARD_DISALLOWED:
                    message = "SSH forward disallowed";
                    break;
                // Raised when the client has no OnKeyValidate handler; SftpFileSystem always
                // attaches one when it creates a session.
                case SshErrorCode.ERROR_SSH_ONKEYVALIDATE_NOT_ASSIGNED:
                    message = "The event handler for OnKeyValidate event, has not been specified by the application";
                    break;
                case SshErrorCode.ERROR_SSH_TCP_CONNECTION_FAILED:
                    message = "TCP connection failed";
                    break;
                case SshErrorCode.ERROR_SSH_TCP_BIND_FAILED:
                    message = "TCP bind failed";
                    break;
                default:
                    // Formatting an enum with {0} prints its name if the value is defined and its
                    // number otherwise, so an undefined code such as 99999 gives "SSH error
                    // occurred. Code: 99999".
                    message = string.Format("SSH error occurred. Code: {0}", errorCode);
                    break;
            }
            return message;
        }
    }
}
