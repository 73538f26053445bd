/*
 * Turns a make folder result reply into a UserInfo, copying the bucket name into UserId, the
 * folder path into DisplayNameValue and the folder id into Email. ReadUser is the only way to
 * build one, because the constructor and all setters are private; it reads forward to the closing
 * result element and builds the object there.
 */
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Data;
using TorbeRo.NirvanixClient.Properties;


    public class UserInfo
    {
        #region Private variables
        private string m_bucketName;
        private string m_folderPath;
        private string m_folderId;
        private string m_phone;
        #endregion

        #region Public properties
        public string UserId
        {
            get { return m_bucketName; }
            private set { m_bucketName = value; }
        }
        
        public string DisplayNameValue
        {
            get { return m_folderPath; }
            private set { m_folderPath = value; }
        }

        public string Email
        {
            get { return m_folderId; }
            private set { m_folderId = value; }
        }

        public string Phone
        {
            get { return m_phone; }
            private set { m_phone = value; }
        }
        #endregion

        private UserInfo()
        {
        }

        #region PUT parsing methods
        /// <summary>
        /// Any element read more than once keeps its last value; an element that never appears
        /// leaves its property null.
        /// </summary>
        public static UserInfo ReadUser(XmlReader s3)
        {
            string bucketName = null;
            string folderPath = null;
            string folderId = null;
            string fieldValue = null;
            while (s3.Read())
            {
                if (s3.NodeType == XmlNodeType.Element && s3.Name == Resources.xnBucketName)
                {
                    bucketName = XmlReaderHelper.ReadString(s3);
                }

                if (s3.NodeType == XmlNodeType.Element && s3.Name == Resources.xnFilderPath)
                {
                    folderPath = XmlReaderHelper.ReadString(s3);
                }

                if (s3.NodeType == XmlNodeType.Element && s3.Name == Resources.xnFolderId)
                {
                    folderId = XmlReaderHelper.ReadString(s3);
                }

                if (s3.NodeType == XmlNodeType.Element && s3.Name == Resources.xnError)
                {
                    fieldValue = XmlReaderHelper.ReadString(s3);
                }

                
                if (s3.NodeType == XmlNodeType.EndElement)
                {
                    if (s3.Name == Resources.xnMakeFolderResult)
                    {
                        // An error element anywhere in the reply turns the whole result into a
                        // ClientLibException carrying the error text, even when the folder values
                        // were read.
                        if (fieldValue != null)
                        {
                            throw ClientLibException.Create(fieldValue);
                        }
                        UserInfo met = new UserInfo();
                        met.UserId = bucketName;
                        met.DisplayNameValue = folderPath;
                        met.Email = folderId;
                        return met;
                    }
                }
            }
            // Reached when the reader runs out before the closing make folder result element.
            throw ClientLibException.Create(Resources.strPutResultFaild);
        }
        #endregion

    }
