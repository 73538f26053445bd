using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.NirvanixClient.Properties;
using ResourceStrings = ResourceText.ResourceStrings;

/// <summary>
/// Principal that is identified only by its name.
/// </summary>
public class NamedPrincipal : ACLPrincipal
{
    /// <summary>
    /// Equality and hashing use only this name, so two instances with the same name count as the
    /// same principal.
    /// </summary>
    private readonly string _url;

    /// <summary>Initializes a new instance of the <see cref="NamedPrincipal"/> class.</summary>
    /// <param name="url">The principal name.</param>
    public NamedPrincipal(string url)
        : base(null, null, false)
    {
        _url = url;
    }

    /// <summary>Gets the principal name.</summary>
    public string GetPrincipalName()
    {
        return _url;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public override string Name
    {
        get
        {
            return GetPrincipalName();
        }
    }

    /// <summary>Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</summary>
    /// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
    public override string ToString()
    {
        return string.Format(ResourceStrings.dE(), GetType().Name, GetPrincipalName());
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
    public override int GetHashCode()
    {
        // Throws if the name was given as null.
        return _url.GetHashCode();
    }

    /// <summary>Determines whether the specified <see cref="System.Object"/> is equal to this instance.</summary>
    /// <param name="obj"></param>
    /// <returns>
    /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
        var customPrincipal = obj as NamedPrincipal;
        return customPrincipal != null && customPrincipal.GetPrincipalName() == GetPrincipalName();
    }
}

/// <summary>
/// Logging configuration of a bucket.
/// </summary>
public class BucketLoggingConfig
{
    private readonly bool _isEnabled;
    private readonly string _targetBucketName;
    private readonly string _targetBucketPath;

    private BucketLoggingConfig(bool enabled, string targetBucketName, string targetBucketFolder)
    {
        _isEnabled = enabled;
        _targetBucketName = targetBucketName;
        _targetBucketPath = targetBucketFolder;
    }

    /// <summary>
    /// Gets a value indicating whether logging is enabled.
    /// </summary>
    public bool GetEnabled()
    {
        return _isEnabled;
    }

    /// <summary>
    /// Gets the name of the target bucket.
    /// </summary>
    public string GetTargetBucket()
    {
        return _targetBucketName;
    }

    /// <summary>
    /// Gets the target bucket prefix.
    /// </summary>
    public string GetTargetPrefix()
    {
        return _targetBucketPath;
    }

    /// <summary>
    /// Creates an enabled logging configuration.
    /// </summary>
    /// <param name="targetBucketName">Name of the target bucket.</param>
    /// <param name="targetBucketPath">The target bucket path.</param>
    public static BucketLoggingConfig CreateEnabled(string targetBucketName, string targetBucketPath)
    {
        return new BucketLoggingConfig(true, targetBucketName, targetBucketPath);
    }

    /// <summary>
    /// Parses the logging configuration from the specified reader.
    /// </summary>
    /// <param name="reader">The XML reader.</param>
    /// <returns></returns>
    public static BucketLoggingConfig Parse(XmlReader reader)
    {
        var isEnabled = false;
        string bucket = null;
        string folder = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.de())
                    isEnabled = true;
                else if (reader.Name == ResourceStrings.dF())
                    bucket = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.df())
                    folder = XmlReaderHelper.GetCurrentNodeString(reader);
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceStrings.dG())
            {
                return isEnabled ? CreateEnabled(bucket, folder) : Disabled;
            }
        }
        // Reaching end of input before the closing element means the response was cut short.
        throw ClientLibException.Create(Resources.strFailedParseBucketLogging);
    }

    /// <summary>
    /// Disabled logging configuration.
    /// </summary>
    public static readonly BucketLoggingConfig Disabled = new BucketLoggingConfig(false, null, null);
}

/// <summary>
/// Pair of strings.
/// </summary>
public class StringPair
{
    private readonly string _key;
    private readonly string _value;

    /// <summary>
    /// Gets the key.
    /// </summary>
    public string GetKey()
    {
        return _key;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    public string GetValue()
    {
        return _value;
    }

    internal StringPair(string key, string value)
    {
        _key = key;
        _value = value;
    }
}

/// <summary>
/// Result of a copy request.
/// </summary>
internal class CopyObjectResult
{
    public readonly bool isCompleted;
    public readonly string etag;
    public readonly string destinationBucket;
    public readonly string destinationKey;
    public readonly string lastModified;
    public readonly string message;
    public readonly string requestId;

    internal CopyObjectResult(bool isCompleted, string etag, string destinationBucket, string destinationKey, string lastModified, string message, string requestId)
    {
        this.isCompleted = isCompleted;
        this.etag = etag;
        this.destinationBucket = destinationBucket;
        this.destinationKey = destinationKey;
        this.lastModified = lastModified;
        this.message = message;
        this.requestId = requestId;
    }

    /// <summary>
    /// Parses the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    public static CopyObjectResult Parse(XmlReader reader)
    {
        var success = true;
        string etag = null;
        string destinationBucket = null;
        string destinationKey = null;
        string lastModified = null;
        string message = null;
        string requestId = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.dg())
                    success = false;
                else if (reader.Name == ResourceStrings.dH())
                    success = true;
                else if (reader.Name == ResourceStrings.dh())
                    etag = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.dI())
                    destinationBucket = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.di())
                    destinationKey = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.dJ())
                    lastModified = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.dj())
                    message = XmlReaderHelper.GetCurrentNodeString(reader);
                else if (reader.Name == ResourceStrings.dK())
                    requestId = XmlReaderHelper.GetCurrentNodeString(reader);
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (XmlReaderHelper.IsSelfCloseTag(reader.Name, ResourceStrings.dg(), ResourceStrings.dH()))
                {
                    return new CopyObjectResult(success, etag, destinationBucket, destinationKey, lastModified, message, requestId);
                }
            }
        }
        // Input that ends without a status end tag is treated as a failed parse.
        throw ClientLibException.Create(Resources.strFailedParseCopyObjectResult);
    }
}

/// <summary>
/// Access control constants.
/// </summary>
public static class AclConstants
{
    /// <summary>
    /// Not readonly, so callers can replace the default for the whole process.
    /// </summary>
    public static string DefaultAcl = ResourceStrings.dk();

    public static readonly string AclXmlNamespace = ResourceStrings.dL();

    public static readonly string AclSchemaLocation = ResourceStrings.dl();

    /// <summary>
    /// Predefined principals.
    /// </summary>
    public static class WellKnownPrincipals
    {
        public static readonly ACLPrincipal AllUsers = new ACLPrincipal(ResourceStrings.dM(), Resources.strAllUsers, true, Resources.strAllUsersDescription, PrincipalType.AllUsers);

        public static readonly ACLPrincipal AuthenticatedUsers = new ACLPrincipal(ResourceStrings.dm(), Resources.strAuthenticatedUsers, true, Resources.strAuthenticatedUsersDescription, PrincipalType.AuthenticatedUsers);

        public static readonly ACLPrincipal LogDelivery = new ACLPrincipal(ResourceStrings.dN(), Resources.strLogDelivery, true, Resources.strLogDeliveryDescription, PrincipalType.LogDelivery);

        public static readonly ACLPrincipal Nobody = new ACLPrincipal(ResourceStrings.dn(), ResourceStrings.dO(), false);

        /// <summary>
        /// Lists every predefined principal, including Nobody, which the ACL loader does not add as
        /// a fixed entry.
        /// </summary>
        public static readonly IEnumerable<ACLPrincipal> AllPrincipals = new[] { AllUsers, AuthenticatedUsers, LogDelivery, Nobody };
    }

    /// <summary>Grants for principals.</summary>
    public static class Permissions
    {
        public static readonly string ReadPermission = ResourceStrings.dC();
        public static readonly string WritePermission = ResourceStrings.db();
        public static readonly string ReadAclPermission = ResourceStrings.dD();
        public static readonly string WriteAclPermission = ResourceStrings.dc();
        public static readonly string FullControlPermission = ResourceStrings.dB();
    }

    /// <summary>
    /// Request argument names.
    /// </summary>
    public static class ArgumentNames
    {
        public static readonly string ArgumentName01 = ResourceStrings.@do();
        public static readonly string ArgumentName02 = ResourceStrings.dP();
        public static readonly string ArgumentName03 = ResourceStrings.dp();
        public static readonly string ArgumentName04 = ResourceStrings.dQ();
        public static readonly string ArgumentName05 = ResourceStrings.dq();
        public static readonly string ArgumentName06 = ResourceStrings.dR();
        public static readonly string ArgumentName07 = ResourceStrings.dr();
        public static readonly string ArgumentName08 = ResourceStrings.dS();
        public static readonly string ArgumentName09 = ResourceStrings.ds();
        public static readonly string ArgumentName10 = ResourceStrings.dT();
        public static readonly string ArgumentName11 = ResourceStrings.dt();
        public static readonly string ArgumentName12 = ResourceStrings.dU();
        public static readonly string ArgumentName13 = ResourceStrings.du();
    }
}
