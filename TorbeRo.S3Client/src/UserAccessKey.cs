/*
 * Wraps one access key of an IAM user. The constructor accepts key data only when its status
 * equals one of two status strings and throws otherwise. Setting IsActive sends the matching
 * status string to the service, then updates the local flag and raises StatusChanged; Activate and
 * Deactivate only set IsActive. LoadForUser creates a new key on the service rather than reading
 * an existing one. Delete removes the key remotely before raising Deleted.
 */
using System;
using App.Strings;
using TorbeRo.S3Client.IAM.Data;

public class UserAccessKey : IamEntity
{
    private bool m_IsActive;
    private IamUser m_User;
    private string m_AccessKeyId;
    private string m_SecretAccessKey;
    private DateTime m_CreateDate;

    public event EventHandler<AccessKeyStatusEventArgs> StatusChanged;

    public event EventHandler<AccessKeyDeletedEventArgs> Deleted;

    public IamUser User
    {
        get { return m_User; }
        private set { m_User = value; }
    }

    public string AccessKeyId
    {
        get { return m_AccessKeyId; }
        private set { m_AccessKeyId = value; }
    }

    public string SecretAccessKey
    {
        get { return m_SecretAccessKey; }
        private set { m_SecretAccessKey = value; }
    }

    public DateTime CreateDate
    {
        get { return m_CreateDate; }
        private set { m_CreateDate = value; }
    }

    public bool IsActive
    {
        get { return m_IsActive; }
        set
        {
            // An unchanged value makes no service call and raises no event.
            if (m_IsActive != value)
            {
                // The service call comes first, so if it throws, m_IsActive and any listeners keep
                // the old state.
                UpdateStatus(value ? StringTable.ku() : StringTable.kV());
                m_IsActive = value;
                OnStatusChanged();
            }
        }
    }

    public UserAccessKey(IamClient client, AccessKey accessKeyData, IamUser user)
        : base(client)
    {
        if (accessKeyData == null)
        {
            throw new ArgumentNullException(StringTable.LT());
        }

        if (user == null)
        {
            throw new ArgumentNullException(StringTable.GetString804());
        }

        this.AccessKeyId = accessKeyData.AccessKeyId;
        SecretAccessKey = accessKeyData.SecretAccessKey;
        this.User = user;
        this.CreateDate = accessKeyData.CreateDate;

        // The comparison is exact and case-sensitive; a null status or any other string throws
        // ArgumentOutOfRangeException.
        string status = accessKeyData.Status;
        if (status != null && status == StringTable.ku())
        {
            m_IsActive = true;
        }
        else if (status != null && status == StringTable.kV())
        {
            m_IsActive = false;
        }
        else
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString208(), accessKeyData.Status, StringTable.Lt());
        }
    }

    public static UserAccessKey LoadForUser(IamClient client, IamUser user)
    {
        if (client == null)
        {
            throw new ArgumentNullException(StringTable.Lr());
        }

        if (user == null)
        {
            throw new ArgumentNullException(StringTable.GetString804());
        }

        // Each call creates another key for the user on the service.
        AccessKey accessKeyData = client.CreateAccessKey(user.Name);
        UserAccessKey accessKey = new UserAccessKey(client, accessKeyData, user);

        return accessKey;
    }

    public void Activate()
    {
        IsActive = true;
    }

    public void Deactivate()
    {
        IsActive = false;
    }

    public void Delete()
    {
        // Deleted is raised only if the service call returns without throwing.
        IamService.DeleteAccessKey(this.User.Name, AccessKeyId);
        OnDeleted();
    }

    private void UpdateStatus(string status)
    {
        IamService.UpdateAccessKey(User.Name, AccessKeyId, status);
    }

    private void OnStatusChanged()
    {
        if (StatusChanged != null)
        {
            StatusChanged(this, new AccessKeyStatusEventArgs(IsActive, AccessKeyId));
        }
    }

    private void OnDeleted()
    {
        if (Deleted != null)
        {
            Deleted(this, new AccessKeyDeletedEventArgs(AccessKeyId));
        }
    }

    /// <summary>
    /// Makes the key display as its AccessKeyId wherever it is converted to text.
    /// </summary>
    public override string ToString()
    {
        return AccessKeyId;
    }
}
