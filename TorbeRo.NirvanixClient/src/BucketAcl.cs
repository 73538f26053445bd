/*
 * Keeps an editable copy of the access grants of a bucket, or of one object in it when a key is
 * given, as a name-keyed list of entries with five permission flags each. The constructor loads
 * the remote grant groups through a client built from the settings and turns each principal's
 * group membership into an entry. The add, remove and clear methods edit that list and the held
 * group object, and Save writes everything back. When the client is not the Nirvanix kind, no ACL
 * is loaded and AddPrincipal, Save and Clear return at once.
 */
using System.Collections.Generic;
using TorbeRo.Base.Data;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.NirvanixClient.Nirvanix;
using PrincipalFactory = AclPrincipalFactory;
using ResourceStrings = ResourceText.ResourceStrings;

public class BucketAcl : CloudClientACL
{
    /// <summary>
    /// Grant groups loaded from the server; stays null when the client is not the Nirvanix kind.
    /// </summary>
    private PrincipalGroups _nirvanixAcl;
    private Settings settings;
    private string _bucket;
    /// <summary>
    /// Null or empty selects the bucket's own ACL, otherwise the object's, both when loading and in
    /// Save.
    /// </summary>
    private string _key;
    private bool _manageAcl;

    public BucketAcl(Settings msettings, string bucket, string key)
        : this(msettings, bucket, key, false)
    {
    }

    public BucketAcl(Settings msettings, string bucket, string key, bool manageNirvanixACL)
    {
        settings = msettings;
        _bucket = bucket;
        _key = key;

        // Keyed by principal name; Dictionary.Add throws on a repeated name.
        m_internalList = new Dictionary<string, CloudClientACE>();
        _nirvanixAcl = null;

        var mgmt = ClientFactory.CreateClient(msettings);

        _manageAcl = mgmt.IsNirvanix;
        if (!_manageAcl)
            return;

        if (string.IsNullOrEmpty(key))
            _nirvanixAcl = mgmt.GetBucketAcl(bucket);
        else
            _nirvanixAcl = mgmt.GetObjectAcl(bucket, key);

        var owner = _nirvanixAcl.Owner;
        var ownerAce = new ACLPrincipal(owner.ID, string.Format(ResourceStrings.da(), owner.Name), owner.IsGroup, PrincipalType.Owner);
        // The owner and the three well-known groups are entered first with whatever grants they
        // hold, even none, so they always appear in the list.
        var ignoreList = new List<ACLPrincipal> { ownerAce, AclConstants.WellKnownPrincipals.AuthenticatedUsers, AclConstants.WellKnownPrincipals.AllUsers, AclConstants.WellKnownPrincipals.LogDelivery };

        ignoreList.ForEach(o =>
            {
                var acl = _nirvanixAcl.GroupsOf(o);
                // Full control implies the other four flags: a principal found only in the
                // full-control group gets all five set to true.
                var fullControl = acl.Contains(ResourceStrings.dB());
                var write = acl.Contains(ResourceStrings.db()) || fullControl;
                var read = acl.Contains(ResourceStrings.dC()) || fullControl;
                var writeAcp = acl.Contains(ResourceStrings.dc()) || fullControl;
                var readAcp = acl.Contains(ResourceStrings.dD()) || fullControl;

                AddInternal(o, fullControl, write, read, writeAcp, readAcp);
            });

        foreach (var acePrincipal in _nirvanixAcl.AllPrincipals)
        {
            // These were entered above; skipping them avoids a second entry for the same
            // principal.
            if (acePrincipal.ID == ownerAce.ID
                || acePrincipal.ID == AclConstants.WellKnownPrincipals.AuthenticatedUsers.ID
                || acePrincipal.ID == AclConstants.WellKnownPrincipals.AllUsers.ID
                || acePrincipal.ID == AclConstants.WellKnownPrincipals.LogDelivery.ID)
                continue;

            var acl = _nirvanixAcl.GroupsOf(acePrincipal);
            var fullControl = acl.Contains(ResourceStrings.dB());
            var write = acl.Contains(ResourceStrings.db()) || fullControl;
            var read = acl.Contains(ResourceStrings.dC()) || fullControl;
            var writeAcp = acl.Contains(ResourceStrings.dc()) || fullControl;
            var readAcp = acl.Contains(ResourceStrings.dD()) || fullControl;

            AddInternal(acePrincipal, fullControl, write, read, writeAcp, readAcp);
        }
    }

    /// <summary>
    /// Records the flags in the local list only; callers decide what goes into the group object.
    /// </summary>
    private CloudClientACE AddInternal(ACLPrincipal principal, bool fullControll, bool write, bool read, bool writeAcp, bool readAcp)
    {
        var ace = new CloudClientACE(principal) { FullControl = fullControll, Write = write, Read = read, WriteACP = writeAcp, ReadACP = readAcp };
        m_internalList.Add(principal.Name, ace);
        return ace;
    }

    /// <summary>
    /// Returns null when no ACL is managed or the name already has an entry. The group object gets
    /// an ID-less principal in the read group only; the flags live in the entry, which Save uses to
    /// rebuild the groups.
    /// </summary>
    public override CloudClientACE AddPrincipal(string name, bool fullControll, bool write, bool read, bool writeAcp, bool readAcp)
    {
        if (!_manageAcl)
            return null;

        if (!Exists(name))
        {
            var principal = PrincipalFactory.CreatePrincipal(name, false);

            _nirvanixAcl.AddToGroup(new ACLPrincipal(null, name, false), ResourceStrings.dC());

            return AddInternal(principal, fullControll, write, read, writeAcp, readAcp);
        }
        return null;
    }

    /// <summary>
    /// Adds the principal to one group per flag, with full control adding it to all five; there is
    /// no existence check, so a name already listed makes AddInternal throw.
    /// </summary>
    public override CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControll, bool write, bool read, bool writeAcp, bool readAcp)
    {
        if (!_manageAcl)
            return null;

        if (read || fullControll)
            _nirvanixAcl.AddToGroup(principal, ResourceStrings.dC());
        if (write || fullControll)
            _nirvanixAcl.AddToGroup(principal, ResourceStrings.db());
        if (readAcp || fullControll)
            _nirvanixAcl.AddToGroup(principal, ResourceStrings.dD());
        if (writeAcp || fullControll)
            _nirvanixAcl.AddToGroup(principal, ResourceStrings.dc());
        if (fullControll)
            _nirvanixAcl.AddToGroup(principal, ResourceStrings.dB());

        return AddInternal(principal, fullControll, write, read, writeAcp, readAcp);
    }

    /// <summary>
    /// Drops the entry and takes its principal out of all five permission groups; an unknown name
    /// is ignored.
    /// </summary>
    public override void RemovePrincipal(string name)
    {
        if (!Exists(name))
            return;

        var principal = m_internalList[name].Principal;

        m_internalList.Remove(name);

        var permisions = new[]
        {
            ResourceStrings.dB(),
            ResourceStrings.db(),
            ResourceStrings.dC(),
            ResourceStrings.dc(),
            ResourceStrings.dD()
        };

        foreach (var perm in permisions)
            _nirvanixAcl.RemoveFromGroup(principal, perm);
    }

    /// <summary>
    /// Changes reach the server only here: every principal is emptied from its groups, each entry's
    /// Permissions are added back, and the whole group object is sent.
    /// </summary>
    public override void Save()
    {
        if (!_manageAcl)
            return;

        var mgmt = ClientFactory.CreateClient(settings);

        //remove all
        foreach (var ACLPrincipal in _nirvanixAcl.AllPrincipals)
        {
            foreach (var perm in _nirvanixAcl.GroupsOf(ACLPrincipal))
            {
                _nirvanixAcl.RemoveFromGroup(ACLPrincipal, perm);
            }
        }

        //add all
        foreach (var ACE in m_internalList.Values)
        {
            foreach (var perm in ACE.Permissions)
            {
                _nirvanixAcl.AddToGroup(ACE.Principal, perm);
            }
        }

        if (string.IsNullOrEmpty(_key))
            mgmt.SaveBucketAcl(_bucket, _nirvanixAcl);
        else
            mgmt.SetObjectAcl(_bucket, _key, _nirvanixAcl);
    }

    internal ACLPrincipal GetOwner()
    {
        return _nirvanixAcl == null ? null : _nirvanixAcl.Owner;
    }

    public override CloudClientACE Find(string email)
    {
        CloudClientACE desiredAce = null;

        if (m_internalList.ContainsKey(email))
            desiredAce = m_internalList[email];

        return desiredAce;
    }

    /// <summary>
    /// Unlike AddPrincipal, this adds to the list only and throws on a name already present; the
    /// next Save writes its grants.
    /// </summary>
    public override void Add(CloudClientACE ace)
    {
        m_internalList.Add(ace.Principal.Name, ace);
    }

    public override void Clear()
    {
        if (!_manageAcl)
            return;

        // The replacement group object keeps only the enabled flag and the owner from the old one.
        m_internalList.Clear();

        var alowDeny = _nirvanixAcl.IsEnabled;
        var owner = _nirvanixAcl.Owner;
        _nirvanixAcl = new PrincipalGroups(alowDeny, owner, StorageClient.ParseNameCallBack);

        // Walks backwards so that, if removal shrinks AllPrincipals, the indices still to be
        // visited do not shift.
        for (var i = _nirvanixAcl.AllPrincipals.Count - 1; i >= 0; i--)
        {
            _nirvanixAcl.RemoveFromGroups(_nirvanixAcl.AllPrincipals[i]);
        }
    }

    /// <summary>
    /// Yields entries in dictionary order, which need not match the order they were loaded or added
    /// in.
    /// </summary>
    public override IEnumerator<CloudClientACE> GetEnumerator()
    {
        return m_internalList.Values.GetEnumerator();
    }
}
