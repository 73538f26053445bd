using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using Data = TorbeRo.S3Client.IAM.Data;

/// <summary>
/// Base of the identity and access management objects (users, groups, policies, keys): each
/// works through the IAM client it was read with.
/// </summary>
public abstract class IamEntity
{
    private readonly IamClient client;

    protected IamEntity(IamClient client)
    {
        this.client = client;
    }

    protected IamClient IamService
    {
        get { return client; }
    }

    protected IamClient AwsConnection
    {
        get { return client; }
    }
}

/// <summary>A principal policies are attached to (a user or a group), known by its name.</summary>
public interface IIamGroup
{
    string Name { get; }
}

/// <summary>A key, certificate or device of a user was deleted: its id.</summary>
public class AccessKeyDeletedEventArgs : EventArgs
{
    public AccessKeyDeletedEventArgs(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }
}

/// <summary>An access key was activated or deactivated.</summary>
public class AccessKeyStatusEventArgs : EventArgs
{
    public AccessKeyStatusEventArgs(bool isActive, string accessKeyId)
    {
        IsActive = isActive;
        AccessKeyId = accessKeyId;
    }

    public bool IsActive { get; private set; }

    public string AccessKeyId { get; private set; }
}

/// <summary>
/// A user cannot be deleted while it has policies, groups, keys or certificates: the handler
/// answers whether they are removed first (Yes, or AllYes for every such user), and the user is
/// kept otherwise (the answer is No until a handler gives one).
/// </summary>
public class DeleteConflictEventArgs : EventArgs
{
    public DeleteConflictEventArgs()
    {
        UserResponse = UserResponse.No;
    }

    public UserResponse UserResponse { get; set; }
}

/// <summary>A signing certificate of a user.</summary>
public class CertificateItem : IamEntity
{
    private readonly IamUser user;

    public event EventHandler<AccessKeyDeletedEventArgs> Deleted;

    public CertificateItem(IamClient client, Data.Certificate certificate, IamUser user)
        : base(client)
    {
        if (certificate == null)
        {
            throw new ArgumentNullException("certificate");
        }
        this.user = user;
        CertificateId = certificate.CertificateId;
    }

    public string CertificateId { get; private set; }

    /// <summary>Uploads the certificate (PEM text) for the user.</summary>
    public static CertificateItem Create(IamClient client, string certificateBody, IamUser user)
    {
        return new CertificateItem(client, client.UploadSigningCertificate(user.GetUserName(), certificateBody), user);
    }

    public void Delete()
    {
        IamService.DeleteSigningCertificate(user.GetUserName(), CertificateId);
        if (Deleted != null)
        {
            Deleted(this, new AccessKeyDeletedEventArgs(CertificateId));
        }
    }

    public override string ToString()
    {
        return CertificateId;
    }
}

/// <summary>A multi-factor authentication device of a user, known by its serial number.</summary>
public class MfaDeviceItem : IamEntity
{
    /// <summary>Serial numbers (or the ARNs of virtual devices) are told apart without regard to case.</summary>
    public static readonly IEqualityComparer<string> Comparer = StringComparer.OrdinalIgnoreCase;

    public event EventHandler<AccessKeyDeletedEventArgs> Deleted;

    public MfaDeviceItem(IamClient client, Data.MFADevice device, IamUser user)
        : base(client)
    {
        if (device == null)
        {
            throw new ArgumentNullException("device");
        }
        SerialNumber = device.SerialNumber;
    }

    public string SerialNumber { get; private set; }

    /// <summary>Joins the device to the user with two consecutive codes it shows.</summary>
    public static MfaDeviceItem Create(IamClient client, string serialNumber, string authenticationCode1, string authenticationCode2, IamUser user)
    {
        client.EnableMFADevice(user.GetUserName(), serialNumber, authenticationCode1, authenticationCode2);
        Data.MFADevice device = new Data.MFADevice();
        device.UserName = user.GetUserName();
        device.SerialNumber = serialNumber;
        return new MfaDeviceItem(client, device, user);
    }

    public override string ToString()
    {
        return SerialNumber;
    }
}

/// <summary>The password sign-in of a user.</summary>
public class LoginProfile : IamEntity
{
    public event EventHandler Deleted;

    private LoginProfile(IamClient client, Data.LoginProfile profile)
        : base(client)
    {
        UserName = profile.UserName;
    }

    public string UserName { get; private set; }

    /// <summary>Gives the user a password sign-in.</summary>
    public static LoginProfile Create(IamClient client, string password, IamUser user)
    {
        return new LoginProfile(client, client.CreateLoginProfile(user.GetUserName(), password));
    }

    /// <summary>The user's password sign-in; null when the user has none.</summary>
    public static LoginProfile Get(IamClient client, IamUser user)
    {
        Data.LoginProfile profile = client.GetLoginProfile(user.GetUserName());
        return profile == null ? null : new LoginProfile(client, profile);
    }
}
