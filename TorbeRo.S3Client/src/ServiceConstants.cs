/*
 * Holds fixed IAM and CloudFront service values, the AWS error code strings callers can compare
 * against, and one error-code table per service. Everything here is constant except the tables,
 * which are static and mutable.
 */
using System.Collections.Generic;

/// <summary>
/// IAM service constants
/// </summary>
internal static class IamEndpoints
{
    public const string ApiVersion = "2010-05-08";
    public const string Host = "iam.amazonaws.com";
    public const string GovCloudHost = "iam.us-gov.amazonaws.com";
    public const string DocumentationUrl = "https://iam.amazonaws.com/doc/2010-05-08/";
    /// <summary>
    /// The limits are long, so comparing an int length against them widens the int without a cast.
    /// </summary>
    public const long MaxTokenLength = 512L;
    public const long MaxNameLength = 128L;
    public const long MaxPathLength = 128L;
    public const long MaxDescriptionLength = 128L;
    public const long MaxArnLength = 128L;
    public const long MaxSigningCertificates = 32L;
    public const long MaxPolicyDocumentLength = 10240L;
}

/// <summary>
/// CloudFront service constants
/// </summary>
internal static class CloudFrontEndpoints
{
    public const string ApiVersionMarch2012 = "2012-03-15";
    public const string ApiVersionMay2012 = "2012-05-05";
    public const string Host = "cloudfront.amazonaws.com";
    /// <summary>
    /// The schema and main documentation paths share the first API version constant; the legacy
    /// path matches the second.
    /// </summary>
    public const string SchemaUrl = "https://cloudfront.amazonaws.com/doc/2012-03-15/AmazonCloudFrontCommon.xsd";
    public const string DocumentationUrl = "http://cloudfront.amazonaws.com/doc/2012-03-15/";
    public const string LegacyDocumentationUrl = "http://cloudfront.amazonaws.com/doc/2012-05-05/";
}

/// <summary>
/// AWS error codes
/// </summary>
public static class AwsErrorCodes
{
    public const string InvalidSignatureError = "InvalidSignatureException";
    public const string ExpiredTokenError = "ExpiredToken";
    public const string InvalidAccessKeyIdError = "InvalidAccessKeyId";
}

/// <summary>
/// Error code lookup tables
/// </summary>
internal class ErrorCodeTables
{
    /// <summary>
    /// These dictionaries have no initializer, so each starts as null and must be assigned before
    /// any lookup.
    /// </summary>
    internal static Dictionary<string, int> IamErrorCodes;
    internal static Dictionary<string, int> ImportExportErrorCodes;
    internal static Dictionary<string, int> CloudFrontErrorCodes;
    internal static Dictionary<string, int> S3ErrorCodes;
}
