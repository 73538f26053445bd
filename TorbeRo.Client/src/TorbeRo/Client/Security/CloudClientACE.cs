/*
 * One access-control entry pairing a principal with five permission flags, serialised under the
 * XML type name ACE. Permissions turns the flags into permission name strings, with full control
 * implying all the others.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Security
{
    [XmlType("ACE")]
    [Serializable]

    [Obfuscation]
    public class CloudClientACE
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; Principal then stays null until
        /// assigned.
        /// </summary>
        public CloudClientACE()
        {
        }

        public CloudClientACE(ACLPrincipal principal)
        {
            m_principal = principal;
        }

        private ACLPrincipal m_principal;
        private bool m_fullControl;
        private bool m_write;
        private bool m_read;
        private bool m_writeACP;
        private bool m_readACP;

        public bool FullControl
        {
            get { return m_fullControl; }
            set { m_fullControl = value; }
        }

        public bool Write
        {
            get { return m_write; }
            set { m_write = value; }
        }

        public bool Read
        {
            get { return m_read; }
            set { m_read = value; }
        }

        public bool WriteACP
        {
            get { return m_writeACP; }
            set { m_writeACP = value; }
        }

        public bool ReadACP
        {
            get { return m_readACP; }
            set { m_readACP = value; }
        }

        public ACLPrincipal Principal
        {
            get { return m_principal; }
            set { m_principal = value; }
        }

        
        [XmlIgnore]
        public string UserName
        {
            // Throws NullReferenceException while Principal is null.
            get { return m_principal.Name; }
        }

        [XmlIgnore]
        public string[] Permissions
        {
            get
            {
                var result = new List<string>();

                // Names are added in a fixed order. Example: FullControl alone gives all five
                // names; Read with WriteACP gives READ, WRITE_ACP.
                if (m_fullControl)
                {
                    result.Add("FULL_CONTROL");
                }
                if (m_write || m_fullControl)
                {
                    result.Add("WRITE");
                }
                if (m_read || m_fullControl)
                {
                    result.Add("READ");
                }
                if (m_writeACP || m_fullControl)
                {
                    result.Add("WRITE_ACP");
                }
                if (m_readACP || m_fullControl)
                {
                    result.Add("READ_ACP");
                }

                return result.ToArray();
            }
        }
    }
}
