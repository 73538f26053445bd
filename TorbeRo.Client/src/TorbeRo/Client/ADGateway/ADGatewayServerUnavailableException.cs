/*
 * Signals that the gateway server is unreachable, using a fixed message and keeping the causing
 * exception as the inner one.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.ADGateway
{
    [Obfuscation(Feature = "renaming")]
    public class ADGatewayServerUnavailableException : Exception
    {
        public ADGatewayServerUnavailableException(Exception inner)
            : base("Fabrikam AD Bridge Service is unavailable", inner)
        { }
    }
}
