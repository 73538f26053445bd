/*
 * Holds the fixed ACL principals and permission names that ObjectAcl compares against when it
 * reads, classifies, grants and revokes rights. The principal IDs and permission names come from
 * the string table, and the display names and descriptions come from the resource file.
 */
using System.Collections.Generic;
using TorbeRo.Base.Data;
using TorbeRo.S3Client.Properties;
using App.Strings;

internal static class AclConstants
{
    /// <summary>
    /// The three group principals carry a display name, a description and a PrincipalType.
    /// CanonicalPrincipal is built with the group flag false and with no description or type.
    /// AllPrincipals lists all four in a fixed order.
    /// </summary>
    public static class PredefinedPrincipals
    {
        public static readonly ACLPrincipal AllUsers = new ACLPrincipal(StringTable.GetString1613(), Resources.strAllUsers, true, Resources.strAllUsersDescription, PrincipalType.AllUsers);
        public static readonly ACLPrincipal AuthenticatedUsers = new ACLPrincipal(StringTable.GetString1614(), Resources.strAuthenticatedUsers, true, Resources.strAuthenticatedUsersDescription, PrincipalType.AuthenticatedUsers);
        public static readonly ACLPrincipal LogDelivery = new ACLPrincipal(StringTable.GetString1615(), Resources.strLogDelivery, true, Resources.strLogDeliveryDescription, PrincipalType.LogDelivery);
        public static readonly ACLPrincipal CanonicalPrincipal = new ACLPrincipal(StringTable.GetString1616(), StringTable.GetString1617(), false);
        public static readonly IEnumerable<ACLPrincipal> AllPrincipals = new ACLPrincipal[] { AllUsers, AuthenticatedUsers, LogDelivery, CanonicalPrincipal };
    }

    /// <summary>
    /// ObjectAcl tests rights lists with Contains against these values and passes them to Grant and
    /// Revoke.
    /// </summary>
    public static class AclPermissionNames
    {
        public static readonly string ReadPermission = StringTable.GetString833();
        public static readonly string WritePermission = StringTable.GetString1618();
        public static readonly string ReadAcpPermission = StringTable.GetString1619();
        public static readonly string WriteAcpPermission = StringTable.GetString1620();
        public static readonly string FullControlPermission = StringTable.GetString1621();
    }
}
