/*
 * Converts an AccessType flag set to a permission string and back. ToPermissionString joins one
 * piece for each set flag, always in Read, Write, Delete, List order. ParseAccessPermissions reads
 * single letters from a string and accepts only that same order, throwing on any letter that comes
 * too late.
 */
using TorbeRo.AzureClient.Security;
using System;

public static class AccessTypeConverter
{
    /// <summary>
    /// Each flag is tested on its own, so combined flags concatenate their pieces; None gives an
    /// empty string, never null.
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
    /// Null or empty input gives None. Only the first occurrence of each letter is checked and
    /// other characters are ignored, so "rxl" yields Read | List.
    /// </summary>
    public static AccessType ParseAccessPermissions(string s)
    {
        AccessType none = AccessType.None;
        if (string.IsNullOrEmpty(s))
        {
            return none;
        }
        // The message is built once, shared by all four throws, and embeds the whole input.
        string message = string.Format(Localization.ServiceNames.Es(), s);
        // Each letter may stand no later than its place in the order read, write, delete, list:
        // "rwdl" and "rl" pass, "wr" and "ldw" throw.
        int index = s.IndexOf('r');
        if (index != -1)
        {
            if (index > 0)
            {
                throw new Exception(message);
            }
            none |= AccessType.Read;
        }
        index = s.IndexOf('w');
        if (index != -1)
        {
            if (index > 1)
            {
                throw new Exception(message);
            }
            none |= AccessType.Write;
        }
        index = s.IndexOf('d');
        if (index != -1)
        {
            if (index > 2)
            {
                throw new Exception(message);
            }
            none |= AccessType.Delete;
        }
        index = s.IndexOf('l');
        if (index != -1)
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
