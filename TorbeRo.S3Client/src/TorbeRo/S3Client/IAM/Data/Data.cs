/*
 * Defines the XML shapes of IAM replies for XmlSerializer, which fills public fields from child
 * elements of the same name. Each response class here derives from GenericAwsResponse and so
 * carries the response metadata; most also hold a result field named after their result element,
 * while the delete, update and similar responses carry metadata alone. List results derive from
 * GenericAwsPageableResult, which adds the truncation flag and marker, and read their items from
 * child elements named member. Records such as User, Group, AccessKeyMetadata and Certificate are
 * the items those results hold.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.IAM.Data
{
    /// <summary>
    /// Key details as listed, with no secret; AccessKey.CreateFromMetadata copies its four fields
    /// into an AccessKey whose secret is null.
    /// </summary>
    [Serializable()]
    public class AccessKeyMetadata
    {
        public string UserName;
        public string AccessKeyId;
        public string Status;
        public DateTime CreateDate;
    }

    [Serializable()]
    public class CreateGroupResponse : GenericAwsResponse
    {
        /// <summary>
        /// The field name must equal the CreateGroupResult element name, since no XmlElement
        /// attribute renames it; the same holds for every untagged result field below.
        /// </summary>
        public CreateGroupResult CreateGroupResult;
    }

    [Serializable()]
    public class CreateLoginProfileResponse : GenericAwsResponse
    {
        public CreateLoginProfileResult CreateLoginProfileResult;
    }

    [Serializable()]
    public class CreateLoginProfileResult
    {
        public LoginProfile LoginProfile;
    }

    [Serializable()]
    public class CreateUserResponse : GenericAwsResponse
    {
        public CreateUserResult CreateUserResult;
    }

    [Serializable()]
    public class CreateUserResult
    {
        public User User;
    }

    /// <summary>
    /// Has no fields of its own, so only the inherited ResponseMetadata is read from the reply.
    /// </summary>
    [Serializable()]
    public class DeactivateMFADeviceResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteAccessKeyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteGroupPolicyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteGroupResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteLoginProfileResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteUserPolicyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteSigningCertificateResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class DeleteUserResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class EnableMFADeviceResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class GetGroupPolicyResponse : GenericAwsResponse
    {
        public GetGroupPolicyResult GetGroupPolicyResult;
    }

    [Serializable()]
    public class GetGroupPolicyResult
    {
        public string GroupName;
        public string PolicyName;
        /// <summary>
        /// Policy text is kept exactly as the element's string content; nothing here decodes or
        /// parses it.
        /// </summary>
        public string PolicyDocument;
    }
    [Serializable()]
    public class GetGroupResult : GenericAwsPageableResult
    {
        public Group Group;
        /// <summary>
        /// Items are read from child elements named member inside a Users element; children with
        /// other names are not added as items.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<User> Users;
    }

    [Serializable()]
    public class GetLoginProfileResponse : GenericAwsResponse
    {
        public GetLoginProfileResult GetLoginProfileResult;
    }

    [Serializable()]
    public class GetLoginProfileResult
    {
        public LoginProfile LoginProfile;
    }

    [Serializable()]
    public class GetUserPolicyResponse : GenericAwsResponse
    {
        public GetUserPolicyResult GetUserPolicyResult;
    }

    [Serializable()]
    public class GetUserPolicyResult
    {
        public string UserName;
        public string PolicyName;
        public string PolicyDocument;
    }

    [Serializable()]
    public class GetUserResponse : GenericAwsResponse
    {
        public GetUserResult GetUserResult;
    }

    [Serializable()]
    public class GetUserResult
    {
        public User User;
    }

    [Serializable()]
    public class ListAccessKeysResponse : GenericAwsResponse
    {
        public ListAccessKeysResult ListAccessKeysResult;
    }

    [Serializable()]
    public class ListAccessKeysResult : GenericAwsPageableResult
    {
        /// <summary>
        /// The field shares its name with the AccessKeyMetadata type, so the list element in the
        /// reply is also named AccessKeyMetadata.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<AccessKeyMetadata> AccessKeyMetadata;
    }

    [Serializable()]
    public class ListGroupPoliciesResponse : GenericAwsResponse
    {
        public ListGroupPoliciesResult ListGroupPoliciesResult;
    }

    [Serializable()]
    public class ListGroupPoliciesResult : GenericAwsPageableResult
    {
        /// <summary>
        /// Each member element's text becomes one policy name string, in reply order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<string> PolicyNames;
    }

    [Serializable()]
    public class ListGroupsForUserResponse : GenericAwsResponse
    {
        public ListGroupsForUserResult ListGroupsForUserResult;
    }

    /// <summary>
    /// Also the base of ListGroupsForUserResult, so both group listings read their Groups list the
    /// same way.
    /// </summary>
    [Serializable()]
    public class ListGroupsResult : GenericAwsPageableResult
    {
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<Group> Groups;
    }

    /// <summary>
    /// Adds nothing to ListGroupsResult, so a groups-for-user reply is read with the same Groups,
    /// IsTruncated and Marker fields.
    /// </summary>
    [Serializable()]
    public class ListGroupsForUserResult : ListGroupsResult
    {
    }

    [Serializable()]
    public class ListGroupsResponse : GenericAwsResponse
    {
        public ListGroupsResult ListGroupsResult;
    }

    [Serializable()]
    public class ListMFADevicesResponse : GenericAwsResponse
    {
        /// <summary>
        /// The explicit name equals the field name, so mapping is the same as for the untagged
        /// result fields.
        /// </summary>
        [XmlElement("ListMFADevicesResult")]
        public ListMFADevicesResult ListMFADevicesResult;
    }

    [Serializable()]
    public class ListMFADevicesResult : GenericAwsPageableResult
    {
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<MFADevice> MFADevices;
    }

    [Serializable()]
    public class ListUserPoliciesResponse : GenericAwsResponse
    {
        public ListUserPoliciesResult ListUserPoliciesResult;
    }

    [Serializable()]
    public class ListUserPoliciesResult : GenericAwsPageableResult
    {
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<string> PolicyNames;
    }

    [Serializable()]
    public class ListSigningCertificatesResponse : GenericAwsResponse
    {
        public ListSigningCertificatesResult ListSigningCertificatesResult;
    }

    [Serializable()]
    public class ListSigningCertificatesResult : GenericAwsPageableResult
    {
        /// <summary>
        /// Each member element becomes one Certificate record.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<Certificate> Certificates;
    }

    [Serializable()]
    public class ListUsersResponse : GenericAwsResponse
    {
        public ListUsersResult ListUsersResult;
    }

    [Serializable()]
    public class ListUsersResult : GenericAwsPageableResult
    {
        [System.Xml.Serialization.XmlArrayItem("member")]
        public List<User> Users;
    }

    /// <summary>
    /// Only UserName is mapped; other child elements of a login profile are skipped by the
    /// deserializer.
    /// </summary>
    [Serializable()]
    public class LoginProfile
    {
        public string UserName;
    }

    [Serializable()]
    public class MFADevice
    {
        public string UserName;
        public string SerialNumber;
    }

    [Serializable()]
    public class PutGroupPolicyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class PutUserPolicyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class RemoveUserFromGroupResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class ResyncMFADeviceResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateAccessKeyResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateGroupResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateGroupResult
    {
        public Group Group;
    }

    [Serializable()]
    public class UpdateLoginProfileResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateSigningCertificateResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateUserResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class UpdateUserResult
    {
        public User User;
    }

    [Serializable()]
    public class UploadSigningCertificateResponse : GenericAwsResponse
    {
        public UploadSigningCertificateResult UploadSigningCertificateResult;
    }

    [Serializable()]
    public class UploadSigningCertificateResult
    {
        public Certificate Certificate;
    }

    /// <summary>
    /// One record type serves the create, get and update user results and the user lists of
    /// GetGroupResult and ListUsersResult.
    /// </summary>
    [Serializable()]
    public class User
    {
        public string Path;
        public string UserName;
        public string UserId;
        public string Arn;
    }

    /// <summary>
    /// Used both as the upload result's certificate and as each item of the signing certificate
    /// list.
    /// </summary>
    [Serializable()]
    public class Certificate
    {
        public string UserName;
        public string CertificateId;
        public string CertificateBody;
        public string Status;
        /// <summary>
        /// Filled by XmlSerializer from xs:dateTime text; text in another format makes
        /// deserialization fail.
        /// </summary>
        public DateTime UploadDate;
    }
}
