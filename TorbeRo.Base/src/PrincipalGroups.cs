/*
 * Tracks which ACL principals belong to which named groups, keyed by an acl string, along with
 * principals that hold no permission and an owner. AllPrincipals merges both collections without
 * duplicates, using ACLPrincipal.Equals. AddWithoutPermission consults it, so a principal already
 * in a group is not added again. The converter is an optional name-mapping function supplied by
 * the caller.
 */
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;

public class PrincipalGroups
{
    /// <summary>
    /// Maps a group name to its members; a list can hold the same principal twice, because
    /// AddToGroup does not check.
    /// </summary>
    private readonly Dictionary<string, List<ACLPrincipal>> groups;
    private readonly List<ACLPrincipal> withoutPermission = new List<ACLPrincipal>();
    private readonly System.Converter<string, string> converter;
    private readonly bool isEnabled;
    private ACLPrincipal owner;

    public PrincipalGroups(bool isEnabled, ACLPrincipal owner, System.Converter<string, string> converter)
    {
        this.isEnabled = isEnabled;
        this.owner = owner;
        this.converter = converter;
        groups = new Dictionary<string, List<ACLPrincipal>>();
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
    }

    public ACLPrincipal Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Builds a fresh copy on each read: group members first, in dictionary order, then the
    /// permissionless ones, with Contains using ACLPrincipal.Equals.
    /// </summary>
    public ReadOnlyList<ACLPrincipal> AllPrincipals
    {
        get
        {
            var lst = new List<ACLPrincipal>();
            foreach (string key in groups.Keys)
            {
                foreach (var principal in groups[key])
                {
                    if (!lst.Contains(principal))
                    {
                        lst.Add(principal);
                    }
                }
            }
            foreach (var principal in withoutPermission)
            {
                if (!lst.Contains(principal))
                {
                    lst.Add(principal);
                }
            }
            return new ReadOnlyList<ACLPrincipal>(lst);
        }
    }

    /// <summary>
    /// Adds the principal with no permission, unless it is already known; it shows in
    /// AllPrincipals and belongs to no group.
    /// </summary>
    public void AddWithoutPermission(ACLPrincipal principal)
    {
        if (!AllPrincipals.Contains(principal))
        {
            withoutPermission.Add(principal);
        }
    }

    /// <summary>
    /// Without a converter this returns an empty string rather than v.
    /// </summary>
    public string ConvertName(string v)
    {
        if (converter == null)
            return string.Empty;

        return converter(v);
    }

    public ReadOnlyList<string> GroupsOf(ACLPrincipal principal)
    {
        List<string> lst = new List<string>();
        foreach (string key in groups.Keys)
        {
            if (groups[key].Contains(principal))
            {
                lst.Add(key);
            }
        }
        return new ReadOnlyList<string>(lst);
    }

    /// <summary>
    /// A null acl is ignored; a new name creates an empty group list before the add.
    /// </summary>
    public void AddToGroup(ACLPrincipal principal, string acl)
    {
        if (acl == null)
        {
            return;
        }
        if (!groups.ContainsKey(acl))
        {
            groups.Add(acl, new List<ACLPrincipal>());
        }
        groups[acl].Add(principal);
    }

    /// <summary>
    /// List.Remove drops only the first occurrence; RemoveFromGroups drops every match.
    /// </summary>
    public void RemoveFromGroup(ACLPrincipal principal, string acl)
    {
        if (!groups.ContainsKey(acl))
        {
            return;
        }
        if (groups[acl].Contains(principal))
        {
            groups[acl].Remove(principal);
        }
    }

    /// <summary>
    /// Takes the principal out of every group it sits in.
    /// </summary>
    public void RemoveFromGroups(ACLPrincipal principal)
    {
        // RemoveAll removes each entry equal to principal, duplicates included; groups left empty
        // stay in the dictionary.
        foreach (List<ACLPrincipal> group in groups.Values)
        {
            group.RemoveAll(p => p.Equals(principal));
        }
    }

    /// <summary>
    /// Replaces the owner with a non-group principal whose ID and name are both v.
    /// </summary>
    public void ResetOwner(string v)
    {
        owner = new ACLPrincipal(v, v, false, PrincipalType.Owner);
    }
}
