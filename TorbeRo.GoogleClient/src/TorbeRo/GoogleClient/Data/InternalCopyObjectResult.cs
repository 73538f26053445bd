/*
 * Parses the reply to an object copy, which is either a result with LastModified and ETag or an
 * error with code, message, request id and host id. Parse reads element by element into locals and
 * builds an immutable instance when the closing result or error element arrives. IsError tells
 * callers which group of fields to read, and the other group stays null.
 */
using System.Xml;
using TorbeRo.Base.Exceptions;
using TorbeRo.GoogleClient.Properties;

namespace TorbeRo.GoogleClient.Data
{
	internal class InternalCopyObjectResult
	{
		public readonly bool IsError;
		public readonly string LastModified;
		public readonly string ETag;

		public readonly string ErrorCode;
		public readonly string ErrorMessage;
		public readonly string RequestID;
		public readonly string HostID;
		
		internal InternalCopyObjectResult(bool isError, string lastModified, string etag, string errorCode, string errorMessage, string requestID, string hostID)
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
			bool isError = true;
			
			string lastModified = null;
			string etag = null;

			string errorCode = null;
			string errorMessage = null;
			string requestID = null;
			string hostID = null;

			// Matches element names at any depth and keeps the last value seen. For a result
			// holding only LastModified and ETag, IsError is false and the four error fields
			// remain null.
			while(reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "CopyObjectResult")
					{
						isError = false;
					}
					else if (reader.Name == "Error")
					{
						isError = true;
					}
					else if (reader.Name == "LastModified")
					{
						lastModified = CollectionHelper.GetValue(reader);
					}
					else if (reader.Name == "ETag")
					{
						etag = CollectionHelper.GetValue(reader);
					}
					else if (reader.Name == "Code")
					{
						errorCode = CollectionHelper.GetValue(reader);
					}
					else if (reader.Name == "Message")
					{
						errorMessage = CollectionHelper.GetValue(reader);
					}
					else if (reader.Name == "RequestId")
					{
						requestID = CollectionHelper.GetValue(reader);
					}
					else if (reader.Name == "HostId")
					{
						hostID = CollectionHelper.GetValue(reader);
					}
				}

				if (reader.NodeType == XmlNodeType.EndElement)
				{	
					if (CollectionHelper.A(reader.Name, new object[] { "CopyObjectResult", "Error" }))
					{
						return new InternalCopyObjectResult(isError, lastModified, etag, errorCode, errorMessage, requestID, hostID);
					}
				}
			} 
			
			// Reached only when input ends before either closing element appears.
			throw ClientLibException.A(Resources.strFailedParseCopyObjectResult, new object[0]);
		}
	}
}
