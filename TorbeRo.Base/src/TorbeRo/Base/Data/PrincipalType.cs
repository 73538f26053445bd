/*
 * Enum of principal kinds, from Owner and user groups to Special and Unknown.
 */
using System.Reflection;

namespace TorbeRo.Base.Data
{
    [Obfuscation]
    public enum PrincipalType
    {
        Owner = 0,
        AllUsers = 1,
        AuthenticatedUsers = 2,
        LogDelivery = 3,
        Special = 4,
        Unknown = 5
    }
}
