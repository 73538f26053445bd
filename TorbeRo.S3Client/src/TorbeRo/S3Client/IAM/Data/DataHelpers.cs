/*
 * Holds the shared base types for IAM replies and the error model. ResponseMetadata reads its own
 * XML into a dictionary that each derived response carries, and ErrorResponse.Parse deserializes
 * an error reply with a cached serializer whose Error converts its code text to an ErrorCode.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TorbeRo.S3Client.IAM.Data
{
    /// <summary>
    /// Implements IXmlSerializable because XmlSerializer cannot map a Dictionary field itself; each
    /// child element becomes one name and text entry.
    /// </summary>
    public class ResponseMetadata : IXmlSerializable
    {
        public Dictionary<string, string> MetaData = null;
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        public void ReadXml(XmlReader reader)
        {
            if (MetaData == null)
            {
                MetaData = new Dictionary<string, string>();
            }
            // Kept so the loop ends at the end tag matching this element's own name.
            string elementName = reader.Name;

            // An empty element such as an empty ResponseMetadata tag has no children. It is
            // consumed here before returning.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            // Move to the metadata element.
            reader.MoveToContent();

            // Step inside the metadata element.
            reader.ReadStartElement();

            // Read down to the next node.
            reader.MoveToContent();

            // Read the rest of the nodes.
            while (!(reader.NodeType == XmlNodeType.EndElement
                && reader.Name == elementName))
            {
                reader.MoveToContent();

                // Read each child element as a key and its text as the value.
                string elementKey = reader.Name;
                string elementValue = null;
                // An empty child, such as a self-closing tag, is stored with a null value and
                // stepped over with Read.
                if (!reader.IsEmptyElement)
                {
                    // Reads the text and moves past the end tag; a child that has element children
                    // of its own makes this throw XmlException.
                    elementValue = reader.ReadElementContentAsString();
                }
                else
                {
                    reader.Read();
                }
                // Two children with the same name make Dictionary.Add throw ArgumentException,
                // aborting the whole read; a reused instance keeps earlier entries, so repeats
                // across reads throw too.
                MetaData.Add(elementKey, elementValue);
                reader.MoveToContent();
            }

            // Read the closing metadata element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes one element per entry, named by the key after XmlConvert.EncodeName; a key such
        /// as "Request Id" becomes Request_x0020_Id. A null or empty dictionary writes nothing.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (MetaData == null || MetaData.Count == 0)
            {
                return;
            }
            foreach (string key in MetaData.Keys)
            {
                writer.WriteElementString(XmlConvert.EncodeName(key), MetaData[key]);
            }
        }
    }

    [Serializable()]
    public abstract class GenericAwsResponse
    {
        [XmlElement("ResponseMetadata")]
        public ResponseMetadata Metadata;
    }

    [Serializable()]
    public abstract class GenericAwsPageableResult
    {
        public bool IsTruncated;
        public string Marker;
    }

    [Serializable()]
    public class AddUserToGroupResponse : GenericAwsResponse
    {
    }

    [Serializable()]
    public class CreateAccessKeyResult
    {
        public AccessKey AccessKey;
    }

    [Serializable()]
    public class AccessKey
    {
        public string UserName;
        public string AccessKeyId;
        public string Status;
        public string SecretAccessKey;
        public DateTime CreateDate;

        /// <summary>
        /// The secret is always null because the metadata has none; a null metadata argument throws
        /// NullReferenceException.
        /// </summary>
        public static AccessKey CreateFromMetadata(AccessKeyMetadata metadata)
        {
            return new AccessKey()
            {
                UserName = metadata.UserName,
                AccessKeyId = metadata.AccessKeyId,
                Status = metadata.Status,
                SecretAccessKey = null,
                CreateDate = metadata.CreateDate
            };
        }
    }

    [Serializable()]
    public class CreateAccessKeyResponse : GenericAwsResponse
    {
        public CreateAccessKeyResult CreateAccessKeyResult;
    }

    [Serializable()]
    public class CreateGroupResult
    {
        public Group Group;
    }

    [Serializable()]
    public class Group
    {
        public string Path;
        public string GroupName;
        public string GroupId;
        public string Arn;
    }

    [Serializable()]
    public class Error
    {
        public string Type;
        [XmlElement("Code")]
        public string CodeString;

        /// <summary>
        /// XmlIgnore keeps serialization on CodeString, so an unknown code still reads in as text.
        /// </summary>
        [XmlIgnore]
        public ErrorCode Code
        {
            get
            {
                // Enum.Parse is case-sensitive here; unknown, empty or null text throws an
                // ArgumentException subtype, which is logged and mapped to UNSUPPORTED. A numeric
                // string parses even when no member has that value.
                try
                {
                    return (ErrorCode)Enum.Parse(typeof(ErrorCode), CodeString);
                }
                catch (ArgumentException)
                {
                    LogFacade.ErrorFormat5("The error code '{0}' is not supported.", CodeString);
                    return ErrorCode.UNSUPPORTED;
                }
            }
            set
            {
                // Setting UNSUPPORTED throws, so that fallback value is never written into
                // CodeString.
                if (value == ErrorCode.UNSUPPORTED)
                    throw new ArgumentOutOfRangeException("Code");
                CodeString = value.ToString();
            }
        }

        public string Message;
    }

    [Serializable()]
    public class ErrorResponse
    {
        [XmlElement("Error")]
        public Error Error;
        public string RequestId;

        public static ErrorResponse Parse(XmlReader reader)
        {
            XmlSerializer deserializer = XmlSerilalizerFactory.GetSerializer(typeof(ErrorResponse));
            return deserializer.Deserialize(reader) as ErrorResponse;
        }
    }
}
