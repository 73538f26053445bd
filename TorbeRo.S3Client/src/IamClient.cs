using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;
using TorbeRo.Base.HttpUtil.Light;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.IAM;
using Data = TorbeRo.S3Client.IAM.Data;

/// <summary>
/// Client of the identity and access management (IAM) service's query API (version 2010-05-08):
/// each call is a GET of the service's root with the action and its parameters in the query,
/// signed with signature version 4 for the IAM service, and its reply is the action's response
/// document of the IAM data classes. A reply with an error document throws an IamException with
/// the service's error. A list call gives one page; its result tells whether more follow and the
/// marker of the next one. A maximum of -1 or less leaves the page size to the service.
/// </summary>
public class IamClient : DefaultHttpClient
{
    private const string ApiVersion = "2010-05-08";
    private const string ServiceName = "iam";

    private readonly string accessKeyID;
    private readonly string secretAccessKey;
    private readonly string host;
    private readonly string region;

    /// <summary>A client of the service at the host, for the account of the settings.</summary>
    public IamClient(Settings settings, string accessKeyID, string secretAccessKey, string host)
    {
        this.accessKeyID = accessKeyID;
        this.secretAccessKey = secretAccessKey;
        this.host = host;
        // The service is global; its requests are signed for the partition's first region.
        S3Settings s3 = settings as S3Settings;
        // Settings that are not S3Settings, null included, sign for us-east-1. The region is fixed
        // for the client's life.
        region = s3 != null && s3.IsGovCloudAccount ? "us-gov-west-1" : "us-east-1";
    }

    protected override string UriStart
    {
        // Calls always go over HTTPS, whatever the host.
        get { return Uri.UriSchemeHttps + Uri.SchemeDelimiter; }
    }

    public Data.ListUsersResult ListUsers(string pathPrefix, string marker, int maxItems)
    {
        // A null prefix or marker is left out of the query rather than sent empty, so a null
        // marker asks for the first page.
        return Call<Data.ListUsersResponse>("ListUsers", Paged(maxItems, marker, "PathPrefix", pathPrefix)).ListUsersResult;
    }

    public Data.ListGroupsResult ListGroups(string pathPrefix, string marker, int maxItems)
    {
        return Call<Data.ListGroupsResponse>("ListGroups", Paged(maxItems, marker, "PathPrefix", pathPrefix)).ListGroupsResult;
    }

    /// <summary>The groups whose path starts with the prefix.</summary>
    public Data.ListGroupsResult ListGroupsFiltered(string pathPrefix, string marker, int maxItems)
    {
        // This is the same call as ListGroups; no filtering is added beyond the service's own
        // prefix match.
        return ListGroups(pathPrefix, marker, maxItems);
    }

    public Data.ListGroupsForUserResult ListGroupsForUser(string userName, string marker, int maxItems)
    {
        return Call<Data.ListGroupsForUserResponse>("ListGroupsForUser", Paged(maxItems, marker, "UserName", userName)).ListGroupsForUserResult;
    }

    /// <summary>The user of that name; the caller's own user for null.</summary>
    public Data.User GetUser(string userName)
    {
        return Call<Data.GetUserResponse>("GetUser", Parameters("UserName", userName)).GetUserResult.User;
    }

    public Data.User CreateUser(string path, string userName)
    {
        return Call<Data.CreateUserResponse>("CreateUser", Parameters("Path", path, "UserName", userName)).CreateUserResult.User;
    }

    public void UpdateUser(string userName, string newPath, string newUserName)
    {
        // Only the new values that are not null are sent, so the path or the name can be changed
        // alone.
        Call<Data.UpdateUserResponse>("UpdateUser", Parameters("UserName", userName, "NewPath", newPath, "NewUserName", newUserName));
    }

    public void DeleteUser(string userName)
    {
        Call<Data.DeleteUserResponse>("DeleteUser", Parameters("UserName", userName));
    }

    /// <summary>A page of the group with its users.</summary>
    public Data.GetGroupResult GetGroup(string groupName, string marker, int maxItems)
    {
        return Call<Data.GetGroupResponse>("GetGroup", Paged(maxItems, marker, "GroupName", groupName)).GetGroupResult;
    }

    public Data.Group CreateGroup(string path, string groupName)
    {
        return Call<Data.CreateGroupResponse>("CreateGroup", Parameters("Path", path, "GroupName", groupName)).CreateGroupResult.Group;
    }

    public void UpdateGroup(string groupName, string newPath, string newGroupName)
    {
        Call<Data.UpdateGroupResponse>("UpdateGroup", Parameters("GroupName", groupName, "NewPath", newPath, "NewGroupName", newGroupName));
    }

    public void DeleteGroup(string groupName)
    {
        Call<Data.DeleteGroupResponse>("DeleteGroup", Parameters("GroupName", groupName));
    }

    public void AddUserToGroup(string groupName, string userName)
    {
        Call<Data.AddUserToGroupResponse>("AddUserToGroup", Parameters("GroupName", groupName, "UserName", userName));
    }

    public void RemoveUserFromGroup(string groupName, string userName)
    {
        Call<Data.RemoveUserFromGroupResponse>("RemoveUserFromGroup", Parameters("GroupName", groupName, "UserName", userName));
    }

    public Data.ListUserPoliciesResult ListUserPolicies(string userName, string marker, int maxItems)
    {
        return Call<Data.ListUserPoliciesResponse>("ListUserPolicies", Paged(maxItems, marker, "UserName", userName)).ListUserPoliciesResult;
    }

    public Data.GetUserPolicyResult GetUserPolicy(string userName, string policyName)
    {
        return Call<Data.GetUserPolicyResponse>("GetUserPolicy", Parameters("UserName", userName, "PolicyName", policyName)).GetUserPolicyResult;
    }

    public void PutUserPolicy(string userName, string policyName, string policyDocument)
    {
        Call<Data.PutUserPolicyResponse>("PutUserPolicy", Parameters("UserName", userName, "PolicyName", policyName, "PolicyDocument", policyDocument));
    }

    public void DeleteUserPolicy(string userName, string policyName)
    {
        Call<Data.DeleteUserPolicyResponse>("DeleteUserPolicy", Parameters("UserName", userName, "PolicyName", policyName));
    }

    public Data.ListGroupPoliciesResult ListGroupPolicies(string groupName, string marker, int maxItems)
    {
        return Call<Data.ListGroupPoliciesResponse>("ListGroupPolicies", Paged(maxItems, marker, "GroupName", groupName)).ListGroupPoliciesResult;
    }

    public Data.GetGroupPolicyResult GetGroupPolicy(string groupName, string policyName)
    {
        return Call<Data.GetGroupPolicyResponse>("GetGroupPolicy", Parameters("GroupName", groupName, "PolicyName", policyName)).GetGroupPolicyResult;
    }

    public void PutGroupPolicy(string groupName, string policyName, string policyDocument)
    {
        Call<Data.PutGroupPolicyResponse>("PutGroupPolicy", Parameters("GroupName", groupName, "PolicyName", policyName, "PolicyDocument", policyDocument));
    }

    public void DeleteGroupPolicy(string groupName, string policyName)
    {
        Call<Data.DeleteGroupPolicyResponse>("DeleteGroupPolicy", Parameters("GroupName", groupName, "PolicyName", policyName));
    }

    public Data.ListAccessKeysResult ListAccessKeys(string userName, string marker, int maxItems)
    {
        return Call<Data.ListAccessKeysResponse>("ListAccessKeys", Paged(maxItems, marker, "UserName", userName)).ListAccessKeysResult;
    }

    /// <summary>A new access key of the user, with its secret (which the service gives only here).</summary>
    public Data.AccessKey CreateAccessKey(string userName)
    {
        return Call<Data.CreateAccessKeyResponse>("CreateAccessKey", Parameters("UserName", userName)).CreateAccessKeyResult.AccessKey;
    }

    /// <summary>Sets the key's status (Active or Inactive).</summary>
    public void UpdateAccessKey(string userName, string accessKeyId, string status)
    {
        Call<Data.UpdateAccessKeyResponse>("UpdateAccessKey", Parameters("UserName", userName, "AccessKeyId", accessKeyId, "Status", status));
    }

    public void DeleteAccessKey(string userName, string accessKeyId)
    {
        Call<Data.DeleteAccessKeyResponse>("DeleteAccessKey", Parameters("UserName", userName, "AccessKeyId", accessKeyId));
    }

    public Data.ListSigningCertificatesResult ListSigningCertificates(string userName, string marker, int maxItems)
    {
        return Call<Data.ListSigningCertificatesResponse>("ListSigningCertificates", Paged(maxItems, marker, "UserName", userName)).ListSigningCertificatesResult;
    }

    public Data.Certificate UploadSigningCertificate(string userName, string certificateBody)
    {
        return Call<Data.UploadSigningCertificateResponse>("UploadSigningCertificate", Parameters("UserName", userName, "CertificateBody", certificateBody)).UploadSigningCertificateResult.Certificate;
    }

    public void DeleteSigningCertificate(string userName, string certificateId)
    {
        Call<Data.DeleteSigningCertificateResponse>("DeleteSigningCertificate", Parameters("UserName", userName, "CertificateId", certificateId));
    }

    public Data.ListMFADevicesResult ListMFADevices(string userName, string marker, int maxItems)
    {
        return Call<Data.ListMFADevicesResponse>("ListMFADevices", Paged(maxItems, marker, "UserName", userName)).ListMFADevicesResult;
    }

    /// <summary>Joins the device to the user with two consecutive codes it shows.</summary>
    public void EnableMFADevice(string userName, string serialNumber, string authenticationCode1, string authenticationCode2)
    {
        Call<Data.EnableMFADeviceResponse>("EnableMFADevice", Parameters("UserName", userName, "SerialNumber", serialNumber, "AuthenticationCode1", authenticationCode1, "AuthenticationCode2", authenticationCode2));
    }

    public Data.LoginProfile CreateLoginProfile(string userName, string password)
    {
        return Call<Data.CreateLoginProfileResponse>("CreateLoginProfile", Parameters("UserName", userName, "Password", password)).CreateLoginProfileResult.LoginProfile;
    }

    /// <summary>The user's login profile; null when the user has none.</summary>
    public Data.LoginProfile GetLoginProfile(string userName)
    {
        try
        {
            return Call<Data.GetLoginProfileResponse>("GetLoginProfile", Parameters("UserName", userName)).GetLoginProfileResult.LoginProfile;
        }
        catch (IamException e)
        {
            // Only a missing entity means no profile. Any other service error is rethrown with its
            // original stack.
            if (e.Code == ErrorCode.NoSuchEntity)
            {
                return null;
            }
            throw;
        }
    }

    /// <summary>The parameters given as name, value pairs; a pair with a null value is left out.</summary>
    private static List<KeyValuePair<string, string>> Parameters(params string[] namesAndValues)
    {
        List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        // Names and values alternate, and a trailing name with no value is ignored. For example,
        // ("A", "1", "B") gives the one pair A=1.
        for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
        {
            // Only null is left out. An empty string is kept and sent as a parameter with an empty
            // value.
            if (namesAndValues[i + 1] != null)
            {
                parameters.Add(new KeyValuePair<string, string>(namesAndValues[i], namesAndValues[i + 1]));
            }
        }
        return parameters;
    }

    /// <summary>A list call's parameters: the one given, the marker and the page size.</summary>
    private static List<KeyValuePair<string, string>> Paged(int maxItems, string marker, string name, string value)
    {
        // Zero counts like a negative maximum and leaves MaxItems out. A value of 100 becomes
        // "100", in invariant digits, so the culture cannot change it.
        return Parameters(name, value, "Marker", marker, "MaxItems", maxItems > 0 ? maxItems.ToString(CultureInfo.InvariantCulture) : null);
    }

    private T Call<T>(string action, List<KeyValuePair<string, string>> parameters)
    {
        IamRequest request = new IamRequest(host);
        QueryBuilder query = new QueryBuilder(true, new TorbeRo.Base.Fn<string, string>(EncodeValue));
        // Action and Version go first, so the sent query starts with them. Parameters builds a new
        // list on each call, so inserting here touches no shared state.
        parameters.Insert(0, new KeyValuePair<string, string>("Action", action));
        parameters.Insert(1, new KeyValuePair<string, string>("Version", ApiVersion));
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            query.Add(parameter.Key, parameter.Value);
            // The signed list holds the same encoded values as the sent query. If the two
            // differed, the signature would not match the request.
            request.Parameters.Add(parameter.Key + "=" + EncodeValue(parameter.Value));
        }
        // Signature version 4 wants the canonical query in byte order, and an ordinal sort of the
        // "name=value" strings gives it: "Action=…", then "MaxItems=100", then
        // "Version=2010-05-08".
        request.Parameters.Sort(string.CompareOrdinal);
        request.Query = query.a();

        try
        {
            // The response is disposed as soon as its document is read.
            using (HttpResponseWrapper response = Send(request))
            {
                return ReadResponse<T>(response.ContentStream);
            }
        }
        catch (LightWebException e)
        {
            // A failure without a readable error document rethrows the original web exception with
            // its stack.
            IamException error = ReadError(e);
            if (error == null)
            {
                throw;
            }
            throw error;
        }
    }

    private static string EncodeValue(string value)
    {
        return SigV4Signer.UriEncode(value, true);
    }

    /// <summary>The action's response document.</summary>
    internal static T ReadResponse<T>(Stream stream)
    {
        // A body that does not fit T makes XmlSerializer throw InvalidOperationException, which
        // reaches the caller unchanged.
        return (T)Data.XmlSerilalizerFactory.GetSerializer(typeof(T)).Deserialize(stream);
    }

    /// <summary>The service's error of a failed call; null when the reply carries no error document.</summary>
    internal static IamException ReadError(LightWebException e)
    {
        // With no body there is nothing to parse, and the caller then rethrows the web exception.
        if (string.IsNullOrEmpty(e.ResponseText))
        {
            return null;
        }
        try
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(e.ResponseText)))
            {
                Data.ErrorResponse error = Data.ErrorResponse.Parse(reader);
                // A failure with no HTTP response gives status code 0.
                HttpWebResponse response = e.WebException == null ? null : e.WebException.Response as HttpWebResponse;
                return error == null ? null : new IamException(error, response == null ? (HttpStatusCode)0 : response.StatusCode);
            }
        }
        catch (InvalidOperationException)
        {
            // A parse that fails this way is treated as no error document.
            return null;
        }
    }

    protected override void AuthorizeRequest(WebRequest webRequest, RequestBase parameters)
    {
        IamRequest request = (IamRequest)parameters;
        CaseInsensitiveDictionary headers = SigV4Signer.CreateSortedHeaders(webRequest.Headers, host);
        // A GET has no body, so the payload hash is that of empty content.
        string canonicalRequest = SigV4Signer.BuildCanonicalRequest(headers, request.Parameters, parameters.HttpMethod, parameters.Prefix, host, SigV4Signer.EmptyPayloadHash, false);
        // The timestamp, region and service name must be the same in all three steps. Otherwise
        // the scope in the header will not match the one that was signed.
        string stringToSign = SigV4Signer.BuildStringToSignPrefix(parameters.Timestamp, region, canonicalRequest, ServiceName);
        string signature = SigV4Signer.ComputeSignature(secretAccessKey, stringToSign, parameters.Timestamp, region, ServiceName);
        string authorization = SigV4Signer.BuildAuthorizationHeader(headers, signature, accessKeyID, parameters.Timestamp, region, ServiceName);
        request.Authorization = new AuthorizationParts(canonicalRequest, stringToSign, signature, authorization);
        // The header is set only after signing, because the signed headers were read from the web
        // request before it existed.
        webRequest.Headers[HeaderNames.HeaderKey08] = authorization;
    }

    /// <summary>One call of the service: the root path, the action's query and what signing used.</summary>
    private sealed class IamRequest : IParameterized
    {
        private readonly string host;

        public IamRequest(string host)
        {
            this.host = host;
            ((RequestBase)this).HttpMethod = FormatValidator.AllowedVerb1;
            ((RequestBase)this).Prefix = "/";
            Headers = new CaseInsensitiveDictionary(false);
            Parameters = new List<string>();
        }

        public override string Host
        {
            get { return host; }
        }

        /// <summary>The query as "name=value" with escaped values, for the canonical request.</summary>
        public List<string> Parameters { get; private set; }

        public AuthorizationParts Authorization { get; set; }
    }
}
