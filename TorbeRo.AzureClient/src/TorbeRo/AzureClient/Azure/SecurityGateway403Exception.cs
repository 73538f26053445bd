/*
 * An exception for a status 403 response whose Message ignores any text passed to its constructor.
 */
using System.Reflection;
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Exceptions;

namespace TorbeRo.AzureClient.Azure
{
    [Obfuscation]
    public class SecurityGateway403Exception : Status403Exception
    {
        #region Constructors (2) 

        public SecurityGateway403Exception()
        {
        }

        public SecurityGateway403Exception(string message):base(message)
        {
        }

        #endregion Constructors 

        public override string Message
        {
            get
            {
                // This always returns the same resource string, so a message given to the
                // constructor is kept by the base class but never shown here.
                return Resources.strSG403Exception;
            }
        }
    }
}
