/*
 * Internal enum with three payer options: Owner, Requester or NA.
 */
using System.Reflection;

namespace TorbeRo.GoogleClient.IO
{
    [Obfuscation]
    internal enum RequestPayType
    {
        Owner = 0,
        Requester = 1,
        NA = 2,
    }
}
