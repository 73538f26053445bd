/*
 * Turns an upload result reply, read forward from an XmlReader, into an AccountInfo, or into a
 * ClientLibException when the reply carries an error or ends early. ReadAccount is the only way to
 * build one, since the constructor and every setter are private; it gathers element texts while
 * reading and builds the object only when the closing result element arrives.
 */
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Data;
using TorbeRo.NirvanixClient.Properties;


    public class AccountInfo
    {
        #region Private variables
        private string m_bucketName;
        private string m_fileName;
        private string m_fileToken;
        #endregion

        #region Public properties
        public string AccountId
        {
            get { return m_bucketName; }
            private set { m_bucketName = value; }
        }
        
        public string DisplayName
        {
            get { return m_fileName; }
            private set { m_fileName = value; }
        }

        public string CanonicalId
        {
            get { return m_fileToken; }
            private set { m_fileToken = value; }
        }
        #endregion

        private AccountInfo()
        {
        }

        #region XML Parsing
        /// <summary>
        /// Reads until the end element named by Resources.xnUploadResult; the bucket name text
        /// becomes AccountId and the file name text becomes DisplayName, and a repeated element
        /// overwrites the earlier value.
        /// </summary>
        public static AccountInfo ReadAccount(XmlReader putResult)
        {
            string bucketName = null;
            string fileName = null;
            string fieldValue = null;
            while (putResult.Read())
            {
                if (putResult.NodeType == XmlNodeType.Element && putResult.Name == Resources.xnBucketName)
                {
                    bucketName = XmlReaderHelper.ReadString(putResult);
                }

                if (putResult.NodeType == XmlNodeType.Element && putResult.Name == Resources.xnFileName)
                {
                    fileName = XmlReaderHelper.ReadString(putResult);
                }

                if (putResult.NodeType == XmlNodeType.Element && putResult.Name == Resources.xnError)
                {
                    fieldValue = XmlReaderHelper.ReadString(putResult);
                }

                
                if (putResult.NodeType == XmlNodeType.EndElement)
                {
                    if (putResult.Name == Resources.xnUploadResult)
                    {
                        // The error check runs only at the closing element, so an error element
                        // anywhere inside the result wins over any names read.
                        if (fieldValue != null)
                        {
                            throw ClientLibException.Create(fieldValue);
                        }
                        AccountInfo met = new AccountInfo();
                        met.AccountId = bucketName;
                        met.DisplayName = fileName;
                        return met;
                    }
                }
            }
            // Reached when the reader runs out before the closing result element.
            throw ClientLibException.Create(Resources.strPutResultFaild);
        }
        #endregion


    }
