/*
 * Turns an access information reply into a ResultList holding the access key id as Id and every
 * action result text as Items, in document order. ReadResultList reads forward to the closing
 * access information element and builds the object there, unless an error element was seen, in
 * which case it throws a ClientLibException formatted from strFailedAuth with the key id and error
 * text.
 */
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.NirvanixClient.Properties;

    internal class ResultList
    {
        #region Private members
        private string m_accessKeyID;
        private string m_accessSecretKey;
        private List<string> m_actionResults;
       
        #endregion

        #region Public members

        public string Id
        {
            get { return m_accessKeyID; }
            private set { m_accessKeyID = value; }
        }

        public string Label
        {
            get { return m_accessSecretKey; }
            private set { m_accessSecretKey = value; }
        }

        /// <summary>
        /// The list is the one built while parsing, handed out as is, so callers can change its
        /// contents.
        /// </summary>
        public List<string> Items
        {
            get { return m_actionResults; }
            private set { m_actionResults = value; }
        }

            #endregion

        private ResultList()
        {
        }

        public static ResultList ReadResultList(XmlReader s3Auth)
        {
            List<string> actions = new List<string>();
            string accessKeyID = null;
            string strError = null;
            while (s3Auth.Read())
            {
                if (s3Auth.NodeType == XmlNodeType.Element && s3Auth.Name == Resources.xnAccessKeyID)
                {
                    accessKeyID = XmlReaderHelper.ReadString(s3Auth);
                }

                if (s3Auth.NodeType == XmlNodeType.Element && s3Auth.Name == Resources.xnActionResult)
                {
                   // Each action result is appended, so repeats are kept and order follows the
                   // reply.
                   actions.Add(XmlReaderHelper.ReadString(s3Auth));
                }
                if (s3Auth.NodeType == XmlNodeType.Element && s3Auth.Name == Resources.xnError)
                {
                   strError = XmlReaderHelper.ReadString(s3Auth);
                }

                if (s3Auth.NodeType == XmlNodeType.EndElement)
                {
                    if (s3Auth.Name == Resources.xnAccessInformation)
                    {
                        if (strError != null)
                        {
                            throw ClientLibException.Create(Resources.strFailedAuth, accessKeyID, strError);
                        }
                        ResultList met = new ResultList();
                        met.Id = accessKeyID;
                        met.Items = actions;
                        return met;
                    }
                }
            }
            // Used when the reader ends before the closing element; the key id and error may still
            // be null here if those elements were never read.
            throw ClientLibException.Create(Resources.strFailedAuth, accessKeyID, strError);
        }        
    }
