/*
 * Loads a bucket's or an object's access list from Google storage and mirrors it as CloudClientACE
 * entries keyed by principal name, holding two views of the same rights: the provider-side group
 * store (m_googleObjectAcl) and the inherited m_internalList. The constructor fills both, starting
 * with the owner and two well-known groups and then every other principal in the store. Edits can
 * reach either view, but Save treats m_internalList as the source of truth: it empties every group
 * in the store, refills it from the entries, and sends the store back to the bucket or the object.
 */
using AclStore = PrincipalGroups;
using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using Strings;

public class GoogleClientAcl : CloudClientACL
{
    /// <summary>
    /// Group store read from the service in the constructor, replaced by Clear, rebuilt by Save and
    /// written back to the bucket or object.
    /// </summary>
    private AclStore m_googleObjectAcl;
    private Settings m_options;
    private string m_bucket;
    /// <summary>
    /// A null or empty key makes the constructor and Save work on the bucket's access list instead
    /// of an object's.
    /// </summary>
    private string m_key;

    /// <summary>
    /// Sets only the options; CreateCopy assigns bucket, key and store on the returned instance
    /// afterward.
    /// </summary>
    private GoogleClientAcl(Settings options)
    {
        m_options = options;
    }

    /// <summary>Initializes a new instance of the <see cref="GoogleClientAcl" /> class.</summary>
    /// <param name="options">The storage option.</param>
    /// <param name="bucket">The bucket name.</param>
    /// <param name="key">The object key.</param>
    public GoogleClientAcl(Settings options, string bucket, string key)
        :
        this(options, bucket, key, false)
    {
    }

    public override object GetOwner()
    {
        return m_googleObjectAcl.Owner;
    }

    public GoogleClientAcl(Settings options, string bucket, string key, bool deepCopy)
    {
        m_options = options;
        m_bucket = bucket;
        m_key = key;
        m_internalList = new Dictionary<string, CloudClientACE>();
        // Each call builds its own request client from the options; no client is kept between
        // calls.
        var client = RequestFactory.CreateRequest(options);
        if (string.IsNullOrEmpty(key))
        {
            m_googleObjectAcl = client.GetAccessControl(bucket);
        }
        else
        {
            m_googleObjectAcl = client.GetObjectAccessControl(bucket, key, null);
        }

        bool isFullControl;
        bool isWrite;
        bool isRead;
        ReadOnlyList<string> permissions;

        var ownerACP = m_googleObjectAcl.Owner;

        // The owner is wrapped as a Special principal, which the loop below uses to grant it every
        // right without reading its groups.
        var ownerACL = new ACLPrincipal(ownerACP.ID, string.Format(StringTable.DecodedText374(), ownerACP.Name), ownerACP.IsGroup,
            PrincipalType.Special);

        // Owner, authenticated users and all users are always added first, in this order, so they
        // lead the enumeration.
        var privelegedGroups = new List<ACLPrincipal>();
        privelegedGroups.Add(ownerACL);
        privelegedGroups.Add(GoogleConstants.AclPrincipals.AuthenticatedUsersPrincipal);
        privelegedGroups.Add(GoogleConstants.AclPrincipals.AllUsersPrincipal);

        privelegedGroups.ForEach(delegate(ACLPrincipal privilegedGroup)
        {
            permissions = m_googleObjectAcl.GroupsOf(privilegedGroup);
            if (privilegedGroup.PrincipalType == PrincipalType.Special)
            {
                //owner always has all rights
                isFullControl = isWrite = isRead = true;
            }
            else
            {
                isFullControl = permissions.Contains(StringTable.DecodedText129());
                // Full control implies write and read: a principal whose groups hold only the
                // full-control string ends with all three flags true.
                isWrite = permissions.Contains(StringTable.DecodedText128()) | isFullControl;
                isRead = permissions.Contains(StringTable.DecodedText127()) | isFullControl;
            }

            AddPrincipal(privilegedGroup, isFullControl, isWrite, isRead);
        });

        foreach (ACLPrincipal group in m_googleObjectAcl.AllPrincipals)
        {
            // The owner and both well-known groups were already added above, so they are skipped
            // here to avoid a second entry for the same principal.
            if (group.ID != ownerACP.ID && group.ID != GoogleConstants.AclPrincipals.AuthenticatedUsersPrincipal.ID && group.ID != GoogleConstants.AclPrincipals.AllUsersPrincipal.ID)
            {
                permissions = m_googleObjectAcl.GroupsOf(group);

                isFullControl = permissions.Contains(StringTable.DecodedText129());
                isWrite = permissions.Contains(StringTable.DecodedText128()) | isFullControl;
                isRead = permissions.Contains(StringTable.DecodedText127()) | isFullControl;

                AddPrincipal(group, isFullControl, isWrite, isRead);
            }
        }
    }

    /// <summary>
    /// Updates only the local list; Dictionary.Add throws ArgumentException when an entry with the
    /// same principal name already exists.
    /// </summary>
    private CloudClientACE AddPrincipal(ACLPrincipal principal, bool isFullControl, bool isWrite, bool isRead)
    {
        var ace = new CloudClientACE(principal);
        ace.FullControl = isFullControl;
        ace.Write = isWrite;
        ace.Read = isRead;

        m_internalList.Add(principal.Name, ace);
        return ace;
    }

    public override CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeACP,
        bool readACP)
    {
        // Writes the store first, then the local list; with fullControl set the principal joins
        // all three groups whatever read and write say.
        if (read || fullControl)
        {
            m_googleObjectAcl.AddToGroup(principal, StringTable.DecodedText127());
        }

        if (write || fullControl)
        {
            m_googleObjectAcl.AddToGroup(principal, StringTable.DecodedText128());
        }

        if (fullControl)
        {
            m_googleObjectAcl.AddToGroup(principal, StringTable.DecodedText129());
        }

        return AddPrincipal(principal, fullControl, write, read);
    }

    public override void RemovePrincipal(string principalName)
    {
        if (Exists(principalName))
        {
            // The principal is taken before the entry is removed because the store call below
            // needs it.
            var principal = m_internalList[principalName].Principal;
            m_internalList.Remove(principalName);
            var permissions = new[]
            {
                GoogleConstants.ResumableHeaders.ResumableUploadOffset,
                GoogleConstants.ResumableHeaders.ResumableUploadUrl,
                GoogleConstants.ResumableHeaders.ResumableUploadId
            };
            foreach (var per in permissions)
            {
                m_googleObjectAcl.RemoveFromGroup(principal, per);
            }
        }
    }

    public override void SubstituteOwner()
    {
        // The cast fails with InvalidCastException unless the options are GoogleSettings.
        var options = (GoogleSettings) m_options;
        // When no user ID is set, the object's current owner ID is fetched and stored in the
        // shared settings, so later calls reuse it.
        if (string.IsNullOrEmpty(options.UserID))
        {
            var gClient = RequestFactory.CreateRequest(m_options);
            var acl = gClient.GetObjectAccessControl(m_bucket, m_key, null);
            options.UserID = acl.Owner.ID;
        }

        if (!string.IsNullOrEmpty(options.UserID))
        {
            m_googleObjectAcl.ResetOwner(options.UserID);
        }
    }

    public override void Save()
    {
        var gClient = RequestFactory.CreateRequest(m_options);
        //apply all changes
        foreach (ACLPrincipal principal in m_googleObjectAcl.AllPrincipals)
        {
            foreach (string perm in m_googleObjectAcl.GroupsOf(principal))
            {
                m_googleObjectAcl.RemoveFromGroup(principal, perm);
            }
        }

        foreach (var ace in m_internalList.Values)
        {
            foreach (var perm in ace.Permissions)
            {
                // The owner is never added to groups here; its rights come from ownership.
                if (m_googleObjectAcl.Owner.ID != ace.Principal.ID)
                {
                    m_googleObjectAcl.AddToGroup(ace.Principal, perm);
                }
            }
        }

        //need to apply it now
        var realAcl = gClient.GetAccessControl(m_bucket);
        // When the bucket's real owner differs from this list's owner, that real owner is granted
        // all three groups so it keeps full rights.
        if (OwnerPrincipal.ID != realAcl.Owner.ID)
        {
            var permissions = new[] {StringTable.DecodedText129(), StringTable.DecodedText128(), StringTable.DecodedText127()};

            foreach (var right in permissions)
            {
                m_googleObjectAcl.AddToGroup(realAcl.Owner, right);
            }
        }

        // The same key test as in the constructor picks whether the bucket or the object list is
        // written.
        if (string.IsNullOrEmpty(m_key))
        {
            gClient.SetBucketAcl(m_bucket, m_googleObjectAcl);
        }
        else
        {
            gClient.SetObjectAcl(m_bucket, m_key, null, m_googleObjectAcl);
        }
    }

    internal ACLPrincipal OwnerPrincipal
    {
        get { return m_googleObjectAcl.Owner; }
    }


    #region IEnumerable<CloudClientACE> Members

    public override IEnumerator<CloudClientACE> GetEnumerator()
    {
        return m_internalList.Values.GetEnumerator();
    }

    public override CloudClientACE Find(string principalName)
    {
        CloudClientACE ace = null;
        // Returns null instead of throwing when no entry has that name.
        if (m_internalList.ContainsKey(principalName))
        {
            ace = m_internalList[principalName];
        }

        return ace;
    }

    public override void Add(CloudClientACE item)
    {
        // Changes only the local list; the entry reaches the service on the next Save, which
        // rebuilds the store from this list.
        m_internalList.Add(item.Principal.Name, item);
    }

    public override void Clear()
    {
        m_internalList.Clear();
        var readOnly = m_googleObjectAcl.IsEnabled;
        var owner = m_googleObjectAcl.Owner;
        // The new store keeps the old IsEnabled flag and owner, so GetOwner and Save still see the
        // same owner after Clear.
        m_googleObjectAcl = new AclStore(readOnly, owner, GoogleConnection.TranslatePermission);
        // Walking from the last index down keeps earlier indices valid if removing a principal
        // shrinks AllPrincipals.
        for (var i = m_googleObjectAcl.AllPrincipals.Count - 1; i >= 0; i--)
        {
            m_googleObjectAcl.RemoveFromGroups(m_googleObjectAcl.AllPrincipals[i]);
        }
    }

    #endregion

    public override CloudClientACE AddPrincipal(string principalName, bool fullControl,
        bool write, bool read, bool writeACP, bool readACP)
    {
        // Only the overload taking an ACLPrincipal is supported; a name alone is rejected.
        throw new NotSupportedException();
    }

    /// <summary>Creates a copy of this access list for the specified bucket and key.</summary>
    /// <param name="bucket">The bucket name.</param>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    public GoogleClientAcl CreateCopy(string bucket, string key)
    {
        var clone = new GoogleClientAcl(m_options);
        clone.m_bucket = bucket;
        clone.m_key = key;
        // The copy gets a fresh store with the same owner; each entry is then replayed through the
        // public AddPrincipal, filling both the store groups and the local list.
        clone.m_googleObjectAcl = new AclStore(IsReadOnly, m_googleObjectAcl.Owner, GoogleConnection.TranslatePermission);
        foreach (var ace in this)
        {
            clone.AddPrincipal(ace.Principal, ace.FullControl, ace.Write, ace.Read, ace.WriteACP, ace.ReadACP);
        }

        return clone;
    }
}
