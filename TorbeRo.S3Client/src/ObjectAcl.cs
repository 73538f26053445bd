/*
 * Holds an editable access list for a bucket, or for an object when a container is given, as two
 * copies kept side by side. One is a PrincipalGroups of raw grants plus an owner; the other is a
 * dictionary of per-principal entries keyed by principal name. The constructor reads the list
 * through a storage client and fills the entries; AddPrincipal and RemovePrincipal change both
 * copies, and Add changes only the entries. Save rebuilds the grants from the entries before
 * writing them back, and nothing reaches storage before that call. GetPermissionFor reduces a
 * grant set to a single AclPermission value.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using App.Strings;

public class ObjectAcl : CloudClientACL 
{
    /// <summary>
    /// Raw grants and owner as read from storage; Save clears this and refills it from the entries
    /// before writing it.
    /// </summary>
    PrincipalGroups m_owner;
    /// <summary>
    /// Provider that supplies the storage clients and the account settings used by SubstituteOwner.
    /// </summary>
    S3Storage m_adClient;
    /// <summary>
    /// Null or empty selects the bucket ACL at m_path, both in the constructor and in Save;
    /// otherwise the object ACL is used.
    /// </summary>
    string m_container;
    string m_path;

    /// <summary>
    /// Sets only the provider and reads nothing; CopyWithKey uses it to build a copy without a
    /// storage call.
    /// </summary>
    private ObjectAcl(S3Storage oClient )
    {
        m_adClient = oClient;
    }

    /// <summary>
    /// Same as the four-argument constructor with the strip flag false.
    /// </summary>
    public ObjectAcl(S3Storage oClient, string path, string container)
        : this(oClient, path, container, false)
    {
    }
    public override object GetOwner()
    {
        return m_owner.Owner;
    }

    /// <summary>
    /// Reads the ACL once, then builds one entry for the owner, one for each of the three
    /// predefined groups and one for every other principal in the list.
    /// </summary>
    public ObjectAcl(S3Storage amazonClient, string path, string container, bool bStripAclAcl)
        : this(amazonClient)
    {
        // The strip flag is passed only to this client; the clients created later in
        // SubstituteOwner and Save are built without it.
        StorageClient Aclient = S3ClientFactory.CreateClient(amazonClient, bStripAclAcl);
        m_container = container;
        m_path = path;
        m_internalList = new Dictionary<string, CloudClientACE>();
        m_owner = null;
        if (string.IsNullOrEmpty(container))
            m_owner = Aclient.GetBucketAcl(path);
        else
            m_owner = Aclient.ReadBucketAcl(path, container, null);

        bool bFC;
        bool bWRITE;
        bool bREAD;
        bool bWRITEACP;
        bool bREADACP;

        ReadOnlyList<string> rightsList;

        ACLPrincipal owner = m_owner.Owner;
        
        // The owner entry uses a copy with the same ID and group flag but a name formatted from
        // the owner's name, so it is keyed by that formatted name rather than by the owner's own
        // name.
        ACLPrincipal strippedOwner =
            new ACLPrincipal(owner.ID, string.Format(StringTable.GetString1606(), owner.Name), owner.IsGroup, default(PrincipalType));

        // These four entries are added even when they hold no rights, so the owner and the three
        // groups always appear in the list.
        List<ACLPrincipal> adhocPrincipals = new List<ACLPrincipal>();
        adhocPrincipals.Add(strippedOwner);
        adhocPrincipals.Add(AclConstants.PredefinedPrincipals.AuthenticatedUsers);
        adhocPrincipals.Add(AclConstants.PredefinedPrincipals.AllUsers);
        adhocPrincipals.Add(AclConstants.PredefinedPrincipals.LogDelivery);

        adhocPrincipals.ForEach(addedPrincipal =>
            {
                rightsList = m_owner.GetRights(addedPrincipal);

                // Full control implies the other four flags: a principal whose rights list holds
                // only the full control name gets all five flags set.
                bFC = rightsList.Contains(AclConstants.AclPermissionNames.FullControlPermission);
                bWRITE = rightsList.Contains(AclConstants.AclPermissionNames.WritePermission) | bFC;
                bREAD = rightsList.Contains(AclConstants.AclPermissionNames.ReadPermission) | bFC;
                bWRITEACP = rightsList.Contains(AclConstants.AclPermissionNames.WriteAcpPermission) | bFC;
                bREADACP = rightsList.Contains(AclConstants.AclPermissionNames.ReadAcpPermission) | bFC;

                AddPermission(addedPrincipal, bFC, bWRITE, bREAD, bWRITEACP, bREADACP);
            });

        // The owner and the three groups are skipped by ID because the loop above already gave
        // them entries.
        foreach (ACLPrincipal oPrincipal in m_owner.GetPrincipals())
        {
            if (oPrincipal.ID == owner.ID)
                continue;

            if (oPrincipal.ID == AclConstants.PredefinedPrincipals.AuthenticatedUsers.ID ||
                oPrincipal.ID == AclConstants.PredefinedPrincipals.AllUsers.ID ||
                oPrincipal.ID == AclConstants.PredefinedPrincipals.LogDelivery.ID)
                continue;

            rightsList = m_owner.GetRights(oPrincipal);

            bFC = rightsList.Contains(AclConstants.AclPermissionNames.FullControlPermission);
            bWRITE = rightsList.Contains(AclConstants.AclPermissionNames.WritePermission) | bFC;
            bREAD = rightsList.Contains(AclConstants.AclPermissionNames.ReadPermission) | bFC;
            bWRITEACP = rightsList.Contains(AclConstants.AclPermissionNames.WriteAcpPermission) | bFC;
            bREADACP = rightsList.Contains(AclConstants.AclPermissionNames.ReadAcpPermission) | bFC;

            AddPermission(oPrincipal, bFC, bWRITE, bREAD, bWRITEACP, bREADACP);
        }
    }

    /// <summary>
    /// Records the flags in a new entry keyed by the principal's name without touching the grant
    /// list. Dictionary.Add throws ArgumentException when an entry with that name already exists.
    /// </summary>
    private CloudClientACE AddPermission(ACLPrincipal oPrincipal,
                                        bool bFC,
                                        bool bWRITE,
                                        bool bREAD,
                                        bool bWRITEACP,
                                        bool bREADACP
                                        )
    {
        CloudClientACE oPermission = new CloudClientACE(oPrincipal);
        oPermission.FullControl = bFC;
        oPermission.Write = bWRITE;
        oPermission.Read = bREAD;
        oPermission.WriteACP = bWRITEACP;
        oPermission.ReadACP = bREADACP;
        
        m_internalList.Add(oPrincipal.Name, oPermission);

        return oPermission;
    }

    /// <summary>
    /// Returns null and changes nothing when the name already has an entry. Otherwise the grant
    /// list receives only a Read grant, for a principal built from the name with a null ID,
    /// whatever flags are passed. The new entry is built from the resolved principal and keeps all
    /// the flags, and Save later replaces the grants with those taken from the entries.
    /// </summary>
    public override CloudClientACE AddPrincipal(string principalName,
                                        bool bFC,
                                        bool bWRITE,
                                        bool bREAD,
                                        bool bWRITEACP,
                                        bool bREADACP)
    {
        if (!this.Exists(principalName))
        {
            ACLPrincipal oPrincipal = PrincipalResolver.Resolve(principalName, false);
            m_owner.Grant(new ACLPrincipal(null, principalName, false),
                                AclConstants.AclPermissionNames.ReadPermission);
            return AddPermission(oPrincipal, bFC, bWRITE, bREAD, bWRITEACP, bREADACP);
        }
            return null;
    }
    /// <summary>
    /// Grants each right whose flag is set, and all five when bFC is set, then records the entry.
    /// The grants are applied before the entry is added, so a duplicate name throws after the grant
    /// list has already changed.
    /// </summary>
    public override CloudClientACE AddPrincipal(ACLPrincipal oPrincipal,
                                        bool bFC,
                                        bool bWRITE,
                                        bool bREAD,
                                        bool bWRITEACP,
                                        bool bREADACP)
    {

        if (bREAD || bFC)
            m_owner.Grant(oPrincipal, AclConstants.AclPermissionNames.ReadPermission);
        if (bWRITE || bFC)
            m_owner.Grant(oPrincipal,
              AclConstants.AclPermissionNames.WritePermission);
        if (bREADACP || bFC)
            m_owner.Grant(oPrincipal,
              AclConstants.AclPermissionNames.ReadAcpPermission);
        if (bWRITEACP || bFC)
            m_owner.Grant(oPrincipal,
              AclConstants.AclPermissionNames.WriteAcpPermission);
        if (bFC)
            m_owner.Grant(oPrincipal,
              AclConstants.AclPermissionNames.FullControlPermission);
        
        return AddPermission(oPrincipal, bFC, bWRITE, bREAD, bWRITEACP, bREADACP);
    }
    /// <summary>
    /// Classifies this list's grants through GetPermissionFor, which compares bucketName with
    /// principal IDs.
    /// </summary>
    public AclPermission GetPrincipalPermission(string bucketName)
    {
        return GetPermissionFor((m_owner == null)?null:m_owner as PrincipalGroups, bucketName);
    }

    /// <summary>
    /// Reduces a grant set to one AclPermission value, falling back to Private whenever it fits
    /// none of the patterns below. Null input and an owner without full control both give Private.
    /// </summary>
    public static AclPermission GetPermissionFor(PrincipalGroups oAcl, string bucketName)
    {
        if ((object)oAcl == null)
            return AclPermission.Private;

        ReadOnlyList<string> rightsList = oAcl.GetRights(oAcl.Owner);

        if (!rightsList.Contains(AclConstants.AclPermissionNames.FullControlPermission))
            return AclPermission.Private;

        // Set once a principal other than the owner with at least one right has been seen; a
        // second such principal forces Private, so at most one extra grantee is recognised.
        bool bWriteAllowed = false;
        AclPermission nACLInMemory = AclPermission.Private;

        ReadOnlyList<string> rights;

        foreach (ACLPrincipal oPrincipal in oAcl.GetPrincipals())
        {
            rights = oAcl.GetRights(oPrincipal);

            // The owner gives PublicRead only while no other grantee has been seen. An owner-only
            // list therefore ends as PublicRead, and a recognised grantee's value is kept whether
            // it comes before or after the owner.
            if (oPrincipal.ID == oAcl.Owner.ID)
            {
                if (!bWriteAllowed)
                    nACLInMemory = AclPermission.PublicRead;
                continue;
            }

            if (oPrincipal.ID == AclConstants.PredefinedPrincipals.AllUsers.ID)
            {
                // Principals with no rights are ignored wherever they appear.
                if (rights.Count == 0)
                    continue;

                if (bWriteAllowed)
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
                bWriteAllowed = true;
                // Example: an owner with full control plus AllUsers holding only Read gives
                // AuthenticatedRead; AllUsers with Read and Write gives BucketOwnerRead; any other
                // mix gives Private.
                if (rights.Count == 1 && rights.Contains(AclConstants.AclPermissionNames.ReadPermission))
                {
                    nACLInMemory = AclPermission.AuthenticatedRead;
                    continue;
                }
                else if (rights.Count == 2 &&
                    rights.Contains(AclConstants.AclPermissionNames.ReadPermission) &&
                    rights.Contains(AclConstants.AclPermissionNames.WritePermission))
                {
                    nACLInMemory = AclPermission.BucketOwnerRead;
                    continue;
                }
                else
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
            }
            if (oPrincipal.ID == AclConstants.PredefinedPrincipals.AuthenticatedUsers.ID)
            {
                if (rights.Count == 0)
                    continue;
                if (bWriteAllowed)
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
                bWriteAllowed = true;
                // Only a single Read right is accepted for this group.
                if (rights.Count == 1 && rights.Contains(AclConstants.AclPermissionNames.ReadPermission))
                {
                    nACLInMemory = AclPermission.PublicReadWrite;
                    continue;
                }
                else
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
            }
            if (oPrincipal.ID == AclConstants.PredefinedPrincipals.LogDelivery.ID)
            {
                if (rights.Count == 0)
                    continue;
                if (bWriteAllowed)
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
                bWriteAllowed = true;
                // Exactly Write plus ReadAcp is required; either one alone, or either with extra
                // rights, gives Private.
                if (rights.Count == 2 &&
                    rights.Contains(AclConstants.AclPermissionNames.WritePermission) &&
                    rights.Contains(AclConstants.AclPermissionNames.ReadAcpPermission))
                {
                    nACLInMemory = AclPermission.BucketOwnerFullControl;
                    continue;
                }
                else
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
            }
            // For a principal whose ID equals bucketName, full control, with or without other
            // rights, gives Default, and Read alone gives LogDeliveryWrite.
            if (oPrincipal.ID == bucketName)
            {
                if (rights.Count == 0)
                    continue;
                if (bWriteAllowed)
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
                bWriteAllowed = true;
                if (rights.Contains(AclConstants.AclPermissionNames.FullControlPermission))
                {
                    nACLInMemory = AclPermission.Default;
                    continue;
                }
                else if (rights.Count == 1 && rights.Contains(AclConstants.AclPermissionNames.ReadPermission))
                {
                    nACLInMemory = AclPermission.LogDeliveryWrite;
                    continue;
                }
                else
                {
                    nACLInMemory = AclPermission.Private;
                    break;
                }
            }

            // Any other principal holding rights makes the list unrecognisable.
            if (rights.Count > 0)
            {
                bWriteAllowed = true;
                nACLInMemory = AclPermission.Private;
                break;
            }
        }
        return nACLInMemory;
    }

    /// <summary>
    /// Does nothing for an unknown name. Otherwise removes the entry and revokes all five rights
    /// from that entry's principal in the grant list.
    /// </summary>
    public override void RemovePrincipal(string principalName)
    {
        if (this.Exists(principalName))
        {
            ACLPrincipal oPrincipal = m_internalList[principalName].Principal;
            m_internalList.Remove(principalName);

            string[] items = new string[] { 
                                            AclConstants.AclPermissionNames.FullControlPermission,
                                            AclConstants.AclPermissionNames.WritePermission,
                                            AclConstants.AclPermissionNames.ReadPermission,
                                            AclConstants.AclPermissionNames.WriteAcpPermission,
                                            AclConstants.AclPermissionNames.ReadAcpPermission
                                        };
            foreach (string item in items)
                m_owner.Revoke(oPrincipal, item);
        }
    }
    /// <summary>
    /// When the settings carry no user ID, the ACL is read again and its owner ID is stored in
    /// UserID. The grant list's owner is then set to that ID, but only if it is non-empty.
    /// </summary>
    public override void SubstituteOwner()
    {
        S3SettingsBase OptS3 = (S3SettingsBase)(m_adClient.GetSettings());
        if (string.IsNullOrEmpty(OptS3.UserID))
        {
            StorageClient Aclient = S3ClientFactory.CreateClient(m_adClient);
            PrincipalGroups acl = Aclient.ReadBucketAcl(m_path, m_container, null);
            OptS3.UserID = acl.Owner.ID;
        }
        if (!string.IsNullOrEmpty(OptS3.UserID))
        {
            m_owner.SetOwner(OptS3.UserID);
        }
    }
    /// <summary>
    /// Every grant is revoked, each entry's permissions are granted again, and the result is sent
    /// as a bucket ACL when m_container is empty or as an object ACL otherwise.
    /// </summary>
    public override void Save()
    {
        StorageClient Aclient = S3ClientFactory.CreateClient(m_adClient);
        // Clearing first makes the entries the only source of the saved grants, so entries added
        // through Add are included and grants with no entry are dropped.
        foreach (ACLPrincipal p in m_owner.GetPrincipals())
        {
            ReadOnlyList<string> perms = m_owner.GetRights(p);
            foreach (string s in perms)
                m_owner.Revoke(p, s);
        }

        foreach (CloudClientACE permission in m_internalList.Values)
        {
            foreach (string s in permission.Permissions)
                m_owner.Grant(permission.Principal, s);
        }
        // The current owner is read from the bucket at m_path. When it differs from this list's
        // owner it is granted all five rights, and any grant that throws is skipped so the rest
        // still apply.
        PrincipalGroups acl = Aclient.GetBucketAcl(m_path);
        
        if (this.GetOwnerPrincipal().ID != acl.Owner.ID)
        {
            string[] items = new string[] { 
                                            AclConstants.AclPermissionNames.FullControlPermission,
                                            AclConstants.AclPermissionNames.WritePermission,
                                            AclConstants.AclPermissionNames.ReadPermission,
                                            AclConstants.AclPermissionNames.WriteAcpPermission,
                                            AclConstants.AclPermissionNames.ReadAcpPermission
                                        };
            foreach (string item in items)
            {
                try
                {
                    m_owner.Grant(acl.Owner, item);
                }
                catch (Exception) {}
            }
        }
        if (string.IsNullOrEmpty(m_container))
            Aclient.SetBucketAcl(m_path, m_owner);
        else
            Aclient.SetObjectAcl(m_path, m_container, null, m_owner);
    }
    /// <summary>
    /// Returns the grant list object itself rather than a copy.
    /// </summary>
    internal PrincipalGroups GetAccessList()
    {
        return m_owner;
    }
    internal ACLPrincipal GetOwnerPrincipal()
    {
        return m_owner.Owner;
    }

    /// <summary>
    /// Returns null for a name with no entry.
    /// </summary>
    public override CloudClientACE Find(string principalName)
    {
        CloudClientACE permission = null;
        if (this.m_internalList.ContainsKey(principalName))
            permission = m_internalList[principalName];

        return permission;
    }

    public override IEnumerator<CloudClientACE> GetEnumerator()
    {
        return this.m_internalList.Values.GetEnumerator();
    }
    /// <summary>
    /// Adds only an entry keyed by the principal's name, without a grant; a duplicate name throws,
    /// and the rights reach storage through Save.
    /// </summary>
    public override void Add(CloudClientACE item)
    {
        m_internalList.Add(item.Principal.Name, item);
    }
    /// <summary>
    /// Empties the entries and replaces the grant list with a new PrincipalGroups built from the
    /// same owner and IsEnabled value, dropping the old grants.
    /// </summary>
    public override void Clear()
    {
        this.m_internalList.Clear();
        bool rdOnly = m_owner.IsEnabled;
        ACLPrincipal owner = m_owner.Owner;
        m_owner = new PrincipalGroups(rdOnly, owner, new Converter<string, string>(StorageClient.MapAclGrant));
    }
    /// <summary>
    /// Builds an unsaved copy for path p and container c without reading storage. The new grant
    /// list keeps the owner and this list's IsReadOnly value, and each entry is replayed through
    /// AddPrincipal so both the grants and the entries are rebuilt. Save must be called on the
    /// result to write it.
    /// </summary>
    public ObjectAcl CopyWithKey(string p, string c)
    {
        ObjectAcl res = new ObjectAcl(m_adClient);
        res.m_path = p;
        res.m_container = c;
        res.m_owner = new PrincipalGroups(IsReadOnly, m_owner.Owner, new Converter<string, string> (StorageClient.MapAclGrant));
        foreach (CloudClientACE permission in this)
        {
            res.AddPrincipal(permission.Principal, 
                                permission.FullControl,
                                permission.Write,
                                permission.Read,
                                permission.WriteACP,
                                permission.ReadACP);
        }
        return res;
    }
}
