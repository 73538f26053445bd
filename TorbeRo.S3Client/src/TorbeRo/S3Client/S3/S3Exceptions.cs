using System;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;

namespace TorbeRo.S3Client.S3
{
#if OTHER_COPY
	// This part's copy of the security gateway fault: the class stands in 005 as
	// TorbeRo.Client.SG.SecurityGatewayException, which this part's callers use; this copy stays
	// out of the build (its log calls go through an obfuscated table no part holds).
	#region security gateway 1000
	[Obfuscation(ApplyToMembers = false)]
	public class SecurityGatewayException : Exception
	{
		string m_err;
		int m_id = 0;
		public int SecurityGatewayErrorCode
		{
			get { return m_id; }
			private set { m_id = value; }
		}
		public SecurityGatewayException()
		{
		}

		public SecurityGatewayException(string msg): base(msg)
		{
			m_err = msg;
		}

        /// <summary>
        /// Builds a readable message from a gateway SOAP fault. Known gateway codes get a localized
        /// text. Otherwise the fault's own text is kept.
        /// </summary>
        public SecurityGatewayException(SoapException sge)
        {
            if (sge.Detail != null)
            {
                XmlNameTable nametable = sge.Detail.OwnerDocument.NameTable;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nametable);
                // The detail nodes are namespace-qualified, so the XPath lookups need this prefix
                // mapping.
                nsmgr.AddNamespace(oo.os.lX(), oo.os.lx());
                XmlNode seId = sge.Detail.SelectSingleNode(oo.os.lY(), nsmgr);
                XmlNode seMsg = sge.Detail.SelectSingleNode(oo.os.ly(), nsmgr);
                // The detail's message node is preferred over the generic SOAP fault message.
                if (seMsg != null)
                {
                    m_err = seMsg.InnerText;
                    oo.os.lZ().b(m_err);
                }
                else
                {
                    m_err = sge.Message;
                    oo.os.lz().b(sge.Detail.InnerText);
                }
                if (seId == null)
                {
                    // Without an id node, the code stays 0 and the message chosen above is final.
                    return;
                }
                int idSGEO;
                // If the id is not numeric, idSGEO is 0. It falls to the default case and the
                // message is left unchanged.
                if (!int.TryParse(seId.InnerText, out idSGEO))
                {
                    oo.os.MA().b(seId.InnerText);
                }
                else
                {
                    SecurityGatewayErrorCode = idSGEO;
                    oo.os.Ma().b(SecurityGatewayErrorCode);
                }
                switch (idSGEO)
                {
                    // For 2006 the server's own message text is kept.
                    case 2006:
                        return;
                    case 2000:
                    m_err = Resources.errorSG2000;
                    break;
                    case 2001:
                    m_err = Resources.errorSG2001;
                    break;
                    case 2002:
                    m_err = Resources.errorSG2002;
                    break;
                    case 2003:
                    m_err = Resources.errorSG2003;
                    break;
                    case 2004:
                    m_err = Resources.errorSG2004;
                    break;
                    case 2005:
                    m_err = Resources.errorSG2005;
                    break;
                    case 2007:
                    m_err = Resources.errorSG2007;
                    break;
                    case 2008:
                    m_err = Resources.errorSG2008;
                    break;
                    case 2009:
                    m_err = Resources.errorSG2009;
                    break;
                    // Unknown codes keep the server or SOAP message.
                    default:
                    break;
                }
                return;
            }
            else
            {
                // If there is no detail element, only the SOAP fault message is available.
                oo.os.MB().b((Exception)sge);
                m_err = sge.Message;
            }
        }

		/// <summary>
		/// Message is overridden because the constructor taking a SoapException does not pass a
		/// message to the base class.
		/// </summary>
		public override string Message
		{
			get { return m_err; }
		}
	}
	#endregion
#endif
	#region security gateway 403
	[Obfuscation(ApplyToMembers = false)]
	public class SecurityGateway403Exception : Status403Exception
	{
		public SecurityGateway403Exception()
		{
		}
		public SecurityGateway403Exception(string msg)
			: base(msg)
		{
		}
		/// <summary>
		/// Always returns the same localized text and ignores the message passed to the
		/// constructor.
		/// </summary>
		public override string Message
		{
			get { return Resources.strSG403Exception; }
		}
	}
	#endregion
}
