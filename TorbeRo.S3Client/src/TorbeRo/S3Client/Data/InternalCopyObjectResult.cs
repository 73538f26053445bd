/*
 * Parses a copy-object response into an immutable result. The result carries either the new
 * object's last-modified time and ETag, or the service's error code, message, request ID and host
 * ID. Parse reads the XML forward, records the text of each known element wherever it appears, and
 * returns as soon as it reaches the closing CopyObjectResult or Error element.
 */
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;

namespace TorbeRo.S3Client.Data
{
    class InternalCopyObjectResult
    {
        public readonly bool IsError;
        public readonly string LastModified;
        public readonly string ETag;

        public readonly string ErrorCode;
        public readonly string ErrorMessage;
        public readonly string RequestID;
        public readonly string HostID;

        internal InternalCopyObjectResult(bool isError, string lastModified, string etag,
           string errorCode, string errorMessage, string requestID, string hostID )
        {
            IsError = isError;
            LastModified = lastModified;
            ETag = etag;
            ErrorCode = errorCode; 
            ErrorMessage = errorMessage;
            RequestID = requestID;
            HostID = hostID;
        }


        public static InternalCopyObjectResult Parse(XmlReader reader)
        {
            // The result starts as an error, so only an opening CopyObjectResult element marks
            // success; an Error element seen after it sets the flag back.
            bool isError = true;
            string lastModified = null;
            string etag = null;
            string errorCode = null;
            string errorMessage = null;
            string requestID = null;
            string hostID = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Element names are matched at any depth, so a repeated element overwrites the
                    // earlier value.
                    if (reader.Name == "CopyObjectResult")                           
                        isError = false;
                    else if (reader.Name == "Error")
                        isError = true;
                    else if (reader.Name == "LastModified")
                        lastModified = ByteFormatter.A(reader);
                    else if (reader.Name == "ETag")
                        etag = ByteFormatter.A(reader);
                    else if (reader.Name == "Code")
                        errorCode = ByteFormatter.A(reader);
                    else if (reader.Name == "Message")
                        errorMessage = ByteFormatter.A(reader);
                    else if (reader.Name == "RequestId")
                        requestID = ByteFormatter.A(reader);
                    else if (reader.Name == "HostId")
                        hostID = ByteFormatter.A(reader);
                } 
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // The end element's name is checked against CopyObjectResult and Error, and
                    // the result is built at that point in the stream.
                    if (ByteFormatter.A(reader.Name, new object[] { "CopyObjectResult", "Error" }))
                        return new InternalCopyObjectResult(isError, lastModified, etag, errorCode, errorMessage, requestID, hostID);
                }
            }

            // Reaching the end of the stream without either closing element throws.
            throw ClientLibException.A(Resources.strFailedParseCopyObjectResult);
        }

    }
}
