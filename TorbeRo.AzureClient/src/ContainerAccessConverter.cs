/*
 * Maps ContainerPublicAccessType to and from a string. None has no string, Container and Blob each
 * have one, and parsing null or empty gives None, so None round-trips through null.
 */
using TorbeRo.AzureClient.Security;
using System;

public static class ContainerAccessConverter
{
    public static string ToAccessString(ContainerPublicAccessType ctype)
    {
        string str = null;
        // Values outside the three cases also give null.
        switch (ctype)
        {
            case ContainerPublicAccessType.None:
                str = null;
                break;

            case ContainerPublicAccessType.Container:
                str = Localization.ServiceNames.CG();
                break;

            case ContainerPublicAccessType.Blob:
                str = Localization.ServiceNames.EV();
                break;
        }
        return str;
    }

    public static ContainerPublicAccessType ParseAccessLevel(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return ContainerPublicAccessType.None;
        }
        string message = string.Format(Localization.ServiceNames.Ev(), s);
        // The comparison is case-sensitive; a string matching neither value throws an Exception
        // naming the input.
        if (string.Compare(s, Localization.ServiceNames.CG(), false) == 0)
        {
            return ContainerPublicAccessType.Container;
        }
        if (string.Compare(s, Localization.ServiceNames.EV(), false) != 0)
        {
            throw new Exception(message);
        }
        return ContainerPublicAccessType.Blob;
    }
}
