using System;

namespace TorbeRo.Base.Exceptions
{
    /// <summary>
    /// A storage client failed; the message says why.
    /// </summary>
    public class ClientLibException : Exception
    {
        public ClientLibException(string message) : base(message)
        {
        }

        public ClientLibException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// An exception whose message is the format filled with the arguments.
        /// </summary>
        public static ClientLibException Create(string format, params object[] args)
        {
            return new ClientLibException(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static ClientLibException A(string format, params object[] args)
        {
            return Create(format, args);
        }

        public static ClientLibException Create(Exception innerException, string format, params object[] args)
        {
            return new ClientLibException(args == null || args.Length == 0 ? format : string.Format(format, args), innerException);
        }
    }

    /// <summary>
    /// The server refused access to the account or object.
    /// </summary>
    public class AccessDeniedException : Exception
    {
        public AccessDeniedException(string message) : base(message)
        {
        }

        public AccessDeniedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The storage account cannot be used (disabled or unpaid).
    /// </summary>
    public class AccountProblemException : Exception
    {
        public AccountProblemException(string message) : base(message)
        {
        }

        public AccountProblemException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 400 from the storage server.
    /// </summary>
    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message)
        {
        }

        public BadRequestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A bucket or container still holds objects and cannot be deleted.
    /// </summary>
    public class BucketNotEmptyException : Exception
    {
        public BucketNotEmptyException(string message) : base(message)
        {
        }

        public BucketNotEmptyException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The access key id is not known to the server.
    /// </summary>
    public class InvalidAccessKeyIdException : Exception
    {
        public InvalidAccessKeyIdException(string message) : base(message)
        {
        }

        public InvalidAccessKeyIdException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The payer of a requester-pays bucket is not valid.
    /// </summary>
    public class InvalidPayerException : Exception
    {
        public InvalidPayerException(string message) : base(message)
        {
        }

        public InvalidPayerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server rejected the given security credentials.
    /// </summary>
    public class InvalidSecurityException : Exception
    {
        public InvalidSecurityException(string message) : base(message)
        {
        }

        public InvalidSecurityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The account has not signed up for the service.
    /// </summary>
    public class NotSignedUpException : Exception
    {
        public NotSignedUpException(string message) : base(message)
        {
        }

        public NotSignedUpException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A stream ended before the expected number of bytes was read.
    /// </summary>
    public class PrematureEndOfStreamException : Exception
    {
        public PrematureEndOfStreamException()
        {
        }

        public PrematureEndOfStreamException(string message) : base(message)
        {
        }

        public PrematureEndOfStreamException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The object must be prepared (restored) before it can be read.
    /// </summary>
    public class PreparingRequiredException : Exception
    {
        public PreparingRequiredException()
        {
        }

        public PreparingRequiredException(string message) : base(message)
        {
        }

        public PreparingRequiredException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server timed out waiting for the request.
    /// </summary>
    public class RequestTimeoutException : Exception
    {
        public RequestTimeoutException(string message) : base(message)
        {
        }

        public RequestTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The request time differs too much from the server clock.
    /// </summary>
    public class RequestTooSkewedException : Exception
    {
        public RequestTooSkewedException()
        {
        }

        public RequestTooSkewedException(string message) : base(message)
        {
        }

        public RequestTooSkewedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server computed another request signature: the secret key is wrong.
    /// </summary>
    public class SignatureDoesNotMatchException : Exception
    {
        public SignatureDoesNotMatchException(Exception innerException) : base(innerException.Message, innerException)
        {
        }

        public SignatureDoesNotMatchException(string message) : base(message)
        {
        }

        public SignatureDoesNotMatchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A request could not be signed or its signature was refused.
    /// </summary>
    public class SignatureException : Exception
    {
        public SignatureException(string message) : base(message)
        {
        }

        public SignatureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 401 from the storage server.
    /// </summary>
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }

        public UnauthorizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 403 Forbidden.
    /// </summary>
    public class Status403Exception : Exception
    {
        public Status403Exception()
        {
        }

        public Status403Exception(string message) : base(message)
        {
        }

        public Status403Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 404 Not Found.
    /// </summary>
    public class Status404Exception : Exception
    {
        public Status404Exception(string message) : base(message)
        {
        }

        public Status404Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 407 Proxy Authentication Required.
    /// </summary>
    public class Status407Exception : Exception
    {
        public Status407Exception(string message) : base(message)
        {
        }

        public Status407Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 410 Gone.
    /// </summary>
    public class Status410Exception : Exception
    {
        public Status410Exception(string message) : base(message)
        {
        }

        public Status410Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 412 Precondition Failed.
    /// </summary>
    public class Status412Exception : Exception
    {
        public Status412Exception(string message) : base(message)
        {
        }

        public Status412Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 500 Internal Server Error.
    /// </summary>
    public class Status500Exception : Exception
    {
        public Status500Exception(string message) : base(message)
        {
        }

        public Status500Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 502 Bad Gateway.
    /// </summary>
    public class Status502Exception : Exception
    {
        public Status502Exception(string message) : base(message)
        {
        }

        public Status502Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// HTTP 503 Service Unavailable.
    /// </summary>
    public class Status503Exception : Exception
    {
        public Status503Exception(string message) : base(message)
        {
        }

        public Status503Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A bucket or container that the request names does not exist.
    /// </summary>
    public class ContainerDoesNotExistException : Exception
    {
        public ContainerDoesNotExistException(string message, string containerName) : base(message)
        {
            ContainerName = containerName;
        }

        public string ContainerName { get; private set; }
    }

    /// <summary>
    /// The server refused a bucket or container name.
    /// </summary>
    public class InvalidBucketNameException : Exception
    {
        public InvalidBucketNameException(string message, string bucketName) : base(message)
        {
            BucketName = bucketName;
        }

        public string BucketName { get; private set; }
    }

    /// <summary>
    /// Listing a folder's content failed; Details is the text shown to the user.
    /// </summary>
    public class ContentPreviewException : Exception
    {
        public ContentPreviewException(string message, Exception innerException, string details) : base(message, innerException)
        {
            Details = details;
        }

        public string Details { get; private set; }
    }

    /// <summary>
    /// A file is larger than the storage accepts; LimitGB is that limit in gigabytes.
    /// </summary>
    public class FileSizeExceedLimitException : Exception
    {
        public FileSizeExceedLimitException(long limitGB)
        {
            LimitGB = limitGB;
        }

        public long LimitGB { get; private set; }
    }
}
