/*
 * Builds an ACL principal for a name, choosing its kind by the generic flag and by whether
 * EmailRegex matches the whole name. In generic mode a full match keeps the name as is, a name
 * containing a string-table marker becomes a SecurityGroup, and anything else gets a fixed display
 * name. Otherwise a full match gives an AmazonCustomerByEmail.
 */
using System;
using System.Text.RegularExpressions;

using TorbeRo.Base.Data;

using TorbeRo.Base;

using TorbeRo.Client.Security;


public static class AclPrincipalFactory
{
    public static ACLPrincipal CreatePrincipal(string name, bool generic)
    {
        Match match = EmailRegex.Match(name);
        ACLPrincipal result;
        if (generic)
        {
            // Match may find the pattern anywhere in the name, so equal lengths mean the match
            // spans the entire name.
            if (match.Success && match.Value.Length.Equals(name.Length))
            {
                result = new ACLPrincipal(name, name, false);
            }
            else if (name.Contains(Resources2.StringTable.GetString306()))
            {
                result = new SecurityGroup(name, name);
            }
            else
            {
                result = new ACLPrincipal(name, Resources2.StringTable.GetString259(), false);
            }
        }
        else
        {
            if (match.Success && match.Value.Length.Equals(name.Length))
            {
                result = new AmazonCustomerByEmail(name);
            }
            else
            {
                result = new ACLPrincipal(name, name, false);
            }
        }
        return result;
    }

    /// <summary>
    /// The pattern is read from the string table once, when the class is initialised.
    /// </summary>
    private static readonly Regex EmailRegex = new Regex(Resources2.StringTable.GetString439());
}
