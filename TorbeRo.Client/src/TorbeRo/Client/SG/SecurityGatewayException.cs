using System;
using System.Web.Services.Protocols;
using System.Xml;

namespace TorbeRo.Client.SG
{
    /// <summary>
    /// A fault the security gateway returned: its message, and the gateway's error code taken from
    /// the fault's detail (0 when the detail carries none).
    /// </summary>
    public class SecurityGatewayException : Exception
    {
        private readonly string message;
        private readonly int code;

        /// <summary>
        /// The detail holds the gateway's error id and message as child elements: the element with
        /// a numeric text is the id, the other one the message. Without a detail only the SOAP
        /// fault's own message is there.
        /// </summary>
        public SecurityGatewayException(SoapException fault)
            : base(fault.Message, fault)
        {
            message = fault.Message;
            if (fault.Detail == null)
            {
                return;
            }
            foreach (XmlNode node in fault.Detail.SelectNodes("descendant::*[not(*)]"))
            {
                int id;
                if (code == 0 && int.TryParse(node.InnerText, out id))
                {
                    code = id;
                }
                else if (!string.IsNullOrEmpty(node.InnerText))
                {
                    message = node.InnerText;
                }
            }
        }

        public SecurityGatewayException(string message)
            : base(message)
        {
            this.message = message;
        }

        /// <summary>
        /// The gateway's error code.
        /// </summary>
        public int A()
        {
            return code;
        }

        public override string Message
        {
            get { return message; }
        }
    }
}
