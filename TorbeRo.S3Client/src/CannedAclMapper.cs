/*
 * Translates between canned ACL names and AclPermission values in both directions. ParseCannedAcl
 * and GetCannedAclText pair the same seven text fields with the same seven enum values, and both
 * pair Private with the empty string.
 */
using App.Strings;

public class CannedAclMapper
{
    public static readonly string OwnerFullControlText = StringTable.GetString1599();
    public static readonly string AuthenticatedUsersReadText = StringTable.GetString1600();
    public static readonly string AllUsersReadText = StringTable.GetString1601();
    public static readonly string AllUsersReadWriteText = StringTable.GetString1602();
    public static readonly string LogDeliveryWriteText = StringTable.GetString1603();
    public static readonly string GranteeReadText = StringTable.GetString1604();
    public static readonly string GranteeFullControlText = StringTable.GetString1605();

    /// <summary>
    /// Null or empty input yields Private. Otherwise the name is compared case-insensitively
    /// against each text in turn, and the first match decides; for example, the value of
    /// OwnerFullControlText in any letter case gives PublicRead. A name that matches none also
    /// falls back to Private, so an unknown name cannot be told apart from an empty one.
    /// </summary>
    public static AclPermission ParseCannedAcl(string aclName)
    {
        if (string.IsNullOrEmpty(aclName)) 
            return AclPermission.Private;

        if (string.Compare(aclName, OwnerFullControlText, true) == 0)
            return AclPermission.PublicRead;
        if (string.Compare(aclName, AuthenticatedUsersReadText, true) == 0)
            return AclPermission.PublicReadWrite;
        if (string.Compare(aclName, AllUsersReadText, true) == 0)
            return AclPermission.AuthenticatedRead;
        if (string.Compare(aclName, AllUsersReadWriteText, true) == 0)
            return AclPermission.BucketOwnerRead;
        if (string.Compare(aclName, LogDeliveryWriteText, true) == 0)
            return AclPermission.BucketOwnerFullControl;
        if (string.Compare(aclName, GranteeReadText, true) == 0)
            return AclPermission.LogDeliveryWrite;
        if (string.Compare(aclName, GranteeFullControlText, true) == 0)
            return AclPermission.Default;
        
        return AclPermission.Private;
    }
    /// <summary>
    /// Private returns an empty string, which ParseCannedAcl turns back into Private. Any value
    /// outside the eight cases returns null.
    /// </summary>
    public static string GetCannedAclText(AclPermission val)
    {
        switch (val)
        {
            case AclPermission.Private:
                return string.Empty;
            case AclPermission.PublicRead:
                return OwnerFullControlText;
            case AclPermission.PublicReadWrite:
                return AuthenticatedUsersReadText;
            case AclPermission.AuthenticatedRead:
                return AllUsersReadText;
            case AclPermission.BucketOwnerRead:
                return AllUsersReadWriteText;
            case AclPermission.BucketOwnerFullControl:
                return LogDeliveryWriteText;
            case AclPermission.LogDeliveryWrite:
                return GranteeReadText;
            case AclPermission.Default:
                return GranteeFullControlText;
        }
        return null;
    }
}
