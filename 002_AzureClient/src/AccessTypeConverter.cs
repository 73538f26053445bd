using TorbeRo.AzureClient.Security;
using System;

public static class AccessTypeConverter
{
    /// <summary>
    /// Builds the letters in the fixed order read, write, delete, list, so the result keeps the
    /// ordering the parser expects. AccessType.None gives an empty string.
    /// </summary>
    public static string ToPermissionString(AccessType accessType)
    {
        string str = string.Empty;
        if ((accessType & AccessType.Read) == AccessType.Read)
        {
            str = str + Localization.ServiceNames.dK();
        }
        if ((accessType & AccessType.Write) == AccessType.Write)
        {
            str = str + Localization.ServiceNames.Er();
        }
        if ((accessType & AccessType.Delete) == AccessType.Delete)
        {
            str = str + Localization.ServiceNames.ES();
        }
        if ((accessType & AccessType.List) == AccessType.List)
        {
            str = str + Localization.ServiceNames.dk();
        }
        return str;
    }

    /// <summary>
    /// Null or empty input gives AccessType.None rather than an error.
    /// </summary>
    public static AccessType ParseAccessPermissions(string s)
    {
        AccessType none = AccessType.None;
        if (string.IsNullOrEmpty(s))
        {
            return none;
        }
        string message = string.Format(Localization.ServiceNames.Es(), s);
        // Every position check below tests the index of 'r', not the index of the letter being
        // handled. A string with no 'r' therefore never throws, whatever order its other letters
        // are in.
        int index = s.IndexOf('r');
        if (index != -1)
        {
            if (index > 0)
            {
                throw new Exception(message);
            }
            none |= AccessType.Read;
        }
        if (s.IndexOf('w') != -1)
        {
            if (index > 1)
            {
                throw new Exception(message);
            }
            none |= AccessType.Write;
        }
        if (s.IndexOf('d') != -1)
        {
            if (index > 2)
            {
                throw new Exception(message);
            }
            none |= AccessType.Delete;
        }
        if (s.IndexOf('l') != -1)
        {
            if (index > 3)
            {
                throw new Exception(message);
            }
            none |= AccessType.List;
        }
        return none;
    }
}
