using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Client;
using TorbeRo.S3Client;

namespace TorbeRo.S3Client.IAM
{
    /// <summary>
    /// Digital signature method
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum SignatureMethod
    {
        /// <summary>
        /// HmacSHA1 method
        /// </summary>
        HmacSHA1 = 0,
        /// <summary>
        /// HmacSHA256 method
        /// </summary>
        HmacSHA256 = 1,
    }

    /// <summary>
    /// IAM error codes
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ErrorCode
    {
        /// <summary>
        /// The request signature we calculated does not match the signature you provided. Check your key and signing method.
        /// </summary>
        IncompleteSignature = 0,

        /// <summary>
        /// The request processing has failed because of an unknown error, exception or failure.
        /// </summary>
        InternalFailure = 1,

        /// <summary>
        /// The action or operation requested is invalid. Verify that the action is typed correctly.
        /// </summary>
        InvalidAction = 2,
        /// <summary>
        /// The X.509 certificate or AWS Access Key ID provided does not exist in our records.
        /// </summary>
        InvalidClientTokenId = 3,
        /// <summary>
        /// Parameters that must not be used together were used together.
        /// </summary>
        InvalidParameterCombination = 4,

        /// <summary>
        /// An invalid or out-of-range value was supplied for the input parameter.
        /// </summary>
        InvalidParameterValue = 5,

        /// <summary>
        /// The query string contains a syntax error.
        /// </summary>
        InvalidQueryParameter = 6,

        /// <summary>
        /// The AWS query string is malformed.
        /// </summary>
        MalformedQueryString = 7,

        /// <summary>
        /// The request is missing an action or operation parameter.
        /// </summary>
        MissingAction = 8,

        /// <summary>
        /// The request must contain either a valid (registered) AWS Access Key ID or X.509 certificate.
        /// </summary>
        MissingAuthenticationToken = 9,

        /// <summary>
        /// A required parameter for the specified action is not supplied.
        /// </summary>
        MissingParameter = 10,

        /// <summary>
        /// The AWS Access Key ID needs a subscription for the service
        /// </summary>
        OptInRequired = 11,

        /// <summary>
        /// The request reached the service more than 15 minutes after the date stamp on the request or more than 15 minutes after the request expiration date (such as for pre-signed URLs), or the date stamp on the request is more than 15 minutes in the future.
        /// </summary>
        RequestExpired = 12,

        /// <summary>
        /// The request has failed due to a temporary failure of the server.
        /// </summary>
        ServiceUnavailable = 13,

        /// <summary>
        /// The request was denied due to request throttling.
        /// </summary>
        Throttling = 14,

        /// <summary>
        /// You do not have sufficient access to perform this action.
        /// </summary>
        AccessDenied = 15,

        /// <summary>
        /// The request was rejected because it attempted to delete a resource that has attached subordinate entities. The error message describes these entities.
        /// </summary>
        DeleteConflict = 16,

        /// <summary>
        /// The request was rejected because it attempted to create a resource that already exists
        /// </summary>
        EntityAlreadyExists = 17,

        /// <summary>
        /// The request was rejected because it attempted to create a resource that goes beyond the current account limits.
        /// </summary>
        LimitExceeded = 18,

        /// <summary>
        /// The certificate was malformed or expired.
        /// </summary>
        MalformedCertificate = 19,

        /// <summary>
        /// The request was rejected because the policy document was malformed. The error message describes the specific error.
        /// </summary>
        MalformedPolicyDocument = 20,

        /// <summary>
        /// The request was rejected because it referenced an entity that does not exist.
        /// </summary>
        NoSuchEntity = 21,

        /// <summary>
        /// The request was rejected because one or more of the parameters are not valid. The error message describes the specific validation failures; more than one validation failure is possible per response.
        /// </summary>
        ValidationError = 22,

        /// <summary>
        /// The request was rejected because the signature we calculated does not match the signature you provided. Check your key and signing method.
        /// </summary>
        SignatureDoesNotMatch = 23,

        /// <summary>
        /// Unsupported error code
        /// </summary>
        UNSUPPORTED = 24
    }
}
