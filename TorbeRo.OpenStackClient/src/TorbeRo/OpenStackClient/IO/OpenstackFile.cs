/*
 * Represents one object in an OpenStack container as a file element. It keeps the container name
 * and object key, and each remote operation goes through a freshly built OpenStackClient. The
 * object's HTTP headers are fetched lazily into a cache that Refresh clears. Those cached headers
 * decide whether the object is chunked, what its original size is and which modification date is
 * reported. Uploads merge non-system headers with content-type, encryption and modify-date
 * headers, then choose a chunked multipart upload or a single put from configuration.
 */
using System;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.Std;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Http.WebRequests;
using TorbeRo.Client.IO;
using TorbeRo.Client.IO.Elements;
using TorbeRo.Client.IO.MediaFiles;
using TorbeRo.Client.IO.Rights;
using TorbeRo.Client.IO.Std;
using TorbeRo.OpenStackClient.Chunks;

namespace TorbeRo.OpenStackClient.IO
{
	[Obfuscation(Exclude = true)]
	public class OpenStackFile : FileElement<OpenStackInstance, OpenStackElement>, IWebItem
	{
		private OpenStackInstance _instance;
		private OpenStackHttpHeaders m_cbHttpHeadersImpl;
		/// <summary>
		/// Full object path inside the container; Rename rewrites it, and BreadCrumb, FullName and
		/// every client call use it.
		/// </summary>
		private string _key;
		private readonly string _containerName;
		/// <summary>
		/// Raw header cache: null means not loaded yet. ValidateHeadersLoaded fills it and Refresh
		/// resets it to null.
		/// </summary>
		private Dictionary<string, string> _httpHeaders;

		protected OpenStackInstance Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Container and path must be non-null; BreadthCrumb is taken from the key through
		/// PathUtils.GetLastPartOfUrl using the manager's default delimiter.
		/// </summary>
		private OpenStackFile(OpenStackInstance instance, HierarchicalElement<OpenStackElement> parent, string containerName, string fullPath, long size, DateTime modifyDate) : base(instance.BaseManager, parent, size, modifyDate)
		{
			if (containerName == null)
				throw new ArgumentNullException("containerName");
			_containerName = containerName;
			if (fullPath == null)
				throw new ArgumentNullException("filePath");
			_key = fullPath;
			if (instance == null) throw new ArgumentNullException("instance");
			_instance = instance;
			BreadthCrumb = PathUtils.GetLastPartOfUrl(_key, instance.BaseManager.DefaultPathDelimiter);
		}

		/// <summary>
		/// For objects not yet listed remotely: size starts at zero and the modify date is the
		/// current UTC time.
		/// </summary>
		public OpenStackFile(OpenStackInstance instance, HierarchicalElement<OpenStackElement> parent, string fullPath, string containerName) : this(instance, parent, containerName, fullPath, 0, DateTime.UtcNow)
		{
		}

		/// <summary>
		/// Builds the element from listing data, taking name, size and local modify date from the
		/// OpenStackObjectInfo.
		/// </summary>
		public OpenStackFile(OpenStackInstance instance, HierarchicalElement<OpenStackElement> parent, string containerName, OpenStackObjectInfo key) : this(instance, parent, containerName, key.FullName, key.Size, key.ModifyDateLocal)
		{ }

		/// <summary>
		/// No client is cached; each call gets a new OpenStackClient bound to the same instance.
		/// </summary>
		protected OpenStackClient GetClient()
		{
			return new OpenStackClient(_instance);
		}

		/// <summary>
		/// Only the header cache is dropped, so the next header-dependent property issues a new
		/// properties request.
		/// </summary>
		public override void Refresh()
		{
			_httpHeaders = null;
		}

		public override bool Execute()
		{
			return false;
		}

		/// <summary>
		/// Created on first access and reused for the lifetime of this element.
		/// </summary>
		protected override OpenStackHttpHeaders CBHttpHeaders
		{
			get
			{
				if (m_cbHttpHeadersImpl == null)
				{
					m_cbHttpHeadersImpl =  new OpenStackHttpHeaders();
				}

				return m_cbHttpHeadersImpl;
			}
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		public string Container
		{
			get { return _containerName; }
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		public string Key
		{
			get { return _key; }
		}

		/// <summary>
		/// Non-chunked objects report the base size. Chunked objects report a size only when
		/// ChunkTransparency is on: the base value if nonzero, otherwise the parsed original-size
		/// header. Chunked objects without transparency report 0.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		public override long OriginalSize
		{
			get
			{
				if (!IsChunked)
					return base.OriginalSize;

				if (AppConfig.Instance.GetConfiguration().AdvancedOptions.ChunkTransparency)
				{
					if (base.OriginalSize != 0)
						return base.OriginalSize;

					return long.Parse(Headers[OpenStackClientConst.OriginalFileSize].Value);
				}

				return 0;
			}
		}

		/// <summary>
		/// Opens the cached remote stream with the configured decryption password and wraps it so
		/// reads are bounded by OriginalSize. When OriginalSize is 0, for example a chunked object
		/// without transparency, the remote stream is closed and an empty MemoryStream is returned.
		/// Any failure closes the stream and rethrows.
		/// </summary>
		public override Stream GetFileStream(IStreamSynchronization streamSync)
		{
			Stream stream = null;

			try
			{
				stream = GetClient().GetCachedFileStream(this, AppConfig.Instance.GetConfiguration().AdvancedOptions.DecryptionPassword, streamSync);

				if (OriginalSize > 0)
					stream = TransparentChunks.OpenStreamForReading(stream, OriginalSize);
				else
				{
					if (stream != null) stream.Close();
					stream = new MemoryStream(0);
				}

				return stream;
			}
			catch
			{
				if (stream != null) stream.Close();
				throw;
			}
		}

		public override void PutFileStream(Stream stream, long length, DateTime modifyDate, BasicFileTransferEventSynchronization eventSync)
		{
			OpenStackClient client = GetClient();

			Dictionary<string, string> properties = new Dictionary<string, string>();
			// Only non-system headers supplied by a FileTransferEventSynchronization are carried
			// over to the upload.
			if (eventSync is FileTransferEventSynchronization && ((FileTransferEventSynchronization)eventSync).Headers != null)
			{
				properties = new Dictionary<string, string>();
				foreach (KeyValuePair<string, HttpFileHeader> header in ((FileTransferEventSynchronization)eventSync).Headers)
				{
					if (!header.Value.System)
						properties.Add(header.Value.Name, header.Value.Value);
				}
			}

			// Order of additions: content type, then encryption headers, then the modify-date
			// header, all into the same dictionary.
			HandleUnknownContentType(ref properties, false);

			SetWhetherNeededDependingOnEncryptionConfiguration(ref properties, false, OpenStackClientConst.Sse, OpenStackClientConst.SseC);

			SetDateModifyHeader(ref properties, modifyDate);

			EncryptionSettings encryptionSettings = null;
			bool useCompression = false;

			// With no eventSync the configured encryption and compression defaults apply; a
			// non-null eventSync must be an ExtendedFileTransferEventSynchronization or the cast
			// throws.
			encryptionSettings = (eventSync == null
				? AppConfig.Instance
					.GetConfiguration().AdvancedOptions.EncryptionSettings
				: ((ExtendedFileTransferEventSynchronization)eventSync).GetEncryptionSettings());
			useCompression = (eventSync == null
				? AppConfig.Instance.GetConfiguration().AdvancedOptions.UseCompression
				: ((ExtendedFileTransferEventSynchronization) eventSync).getCompress());

			if (AppConfig.Instance.GetConfiguration().AdvancedOptions.UseChunks)
			{
				// Multipart copy is switched off on a copy command before the chunked upload takes
				// over.
				CopyCommandParameters copyCommandParameters = ((ExtendedFileTransferEventSynchronization)eventSync).CommandParameters as CopyCommandParameters;
				if (copyCommandParameters != null)
				{
					copyCommandParameters.SetMultipartCopyFalse();
				}
				OpenStackMultipartUpload mpUpload = new OpenStackMultipartUpload(client, this, properties, length);
				PutChunkedFileStream(mpUpload, stream, length, eventSync, encryptionSettings, useCompression);
			}
			else
			{
				PutFileStream(client, stream, length, eventSync, encryptionSettings, useCompression, properties);
			}
		}

		protected override void InitializeACL()
		{
		}

		/// <summary>
		/// Container and key joined by '/'; container "docs" and key "a/b.txt" give "docs/a/b.txt".
		/// GetUrl appends this value to the account URL.
		/// </summary>
		public override string BreadCrumb
		{
			get { return _containerName + '/'+_key; }
		}

		/// <summary>
		/// Always sends a properties request and does not use or update the header cache.
		/// </summary>
		public override bool Exists
		{
			get
			{
				OpenStackHttpHeaders res = GetClient().GetBlobProperties(_containerName, _key, null, true);

				return res != null;
			}
		}

		public override string DisplayName
		{
			get { return FileName; }
		}

		public override string FullName
		{
			get { return _key; }
		}

		/// <summary>
		/// The parent path is the key's parent plus the delimiter. When Parent is null, a root
		/// element is created for keys with no delimiter and a directory element otherwise, so
		/// base.Rename has a target.
		/// </summary>
		public override void Rename(string newName, BasicFileTransferEventSynchronization eventSync)
		{
			string configDelim = BaseMgr.DefaultPathDelimiter.ToString();

			HierarchicalElement<OpenStackElement> directory = (HierarchicalElement<OpenStackElement>)Parent;

			string parentPath = PathUtils.GetParentPath(_key, configDelim[0]) + configDelim;
			if (directory == null)
			{
				if (!_key.Contains(configDelim))
				{
					directory = new OpenStackRoot(_instance, (OpenStackAccount) Instance.Account, _containerName);
				}
				else
				{
					directory = new OpenStackDir(_instance, null, _containerName, parentPath);
				}
			}
			base.Rename(directory, newName, eventSync);

			// A parentPath equal to the bare delimiter means the key had no parent part, so the
			// new key is just newName. Otherwise "a/" plus "new.txt" becomes "a/new.txt".
			if(parentPath != configDelim)
				_key = parentPath + newName;
			else
				_key = newName;

			BreadthCrumb = newName;
		}

		public override void Delete(BasicFileTransferEventSynchronization eventSync)
		{
			OpenStackClient client = GetClient();
			// IsChunked is read first, which may fetch headers, and is passed so the client can
			// treat chunked objects differently.
			client.DeleteBlob(_containerName, _key, BaseMgr, eventSync, IsChunked);
		}

		public override bool CopyTo(HierarchicalElement<OpenStackElement> destination, string newFileName, BasicFileTransferEventSynchronization eventSync)
		{
			if (destination == null)
				throw new ArgumentNullException("destination");

			// A server-side CopyBlob is used only when the destination is an OpenStackRoot under a
			// matching base manager. Every other case falls back to the base copy.
			if (destination is OpenStackRoot)
			{
				if (BaseMgr.Compare(((OpenStackElement) destination).BaseMgr))
				{
					OpenStackFile destinationFile = (OpenStackFile) destination.CreateFileInfo(string.IsNullOrEmpty(newFileName)?FileName: newFileName);

					string destBucketName = destinationFile._containerName;
					string destObjectKey = destinationFile.FullName;

					Dictionary<string, string> properties = new Dictionary<string, string>();
					// Non-system headers of the source, keyed by header Name, become the
					// properties of the copied object.
					foreach (KeyValuePair<string, HttpFileHeader> header in Headers)
					{
						if (!header.Value.System)
							properties.Add(header.Value.Name, header.Value.Value);
					}

					GetClient().CopyBlob(_containerName, _key, destBucketName, destObjectKey, properties, null, eventSync);

					return true;
				}
				else
				{
					return base.CopyTo(destination, newFileName, eventSync);
				}
			}
			else
			{
				return base.CopyTo(destination, newFileName, eventSync);
			}
		}

		public override CloudInstance GetCloudInstance()
		{
			return Instance;
		}
		public string GetUrl(UrlType urlType, string cname, DateTime? expireDate)
		{
			return GetUrl(urlType, cname, expireDate, false, false);
		}
		/// <summary>
		/// The URL is the account URL for urlType with a trailing slash ensured, followed by
		/// BreadCrumb.
		/// </summary>
		public string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bitorrent, bool chilpIt)
		{
			OpenStackAccount account = (OpenStackAccount) _instance.Account;
			string url = account.GetAccountUrl(urlType).AbsoluteUri;
			if (!url.EndsWith("/")) url += '/';

			url += BreadCrumb;

			return url;
		}

		/// <summary>
		/// Writes the modify date under this class's custom header name so ModifyDateAdvanced can
		/// read it back.
		/// </summary>
		public void SetDateModifyHeader(ref Dictionary<string, string> headers, DateTime dateModify)
		{
			CommonHttpUtils.SetModifyDateHeader(ref headers, dateModify, CustomModifyDateHeaderName);
		}

		/// <summary>
		/// Non-system headers keyed by list key are sent through SetBlobProperties, with
		/// content-type and encryption handling run in save mode (flag true).
		/// </summary>
		public void SaveHeaders(HttpFileHeaderList headers, BasicFileTransferEventSynchronization sync)
		{
			Dictionary<string, string> properties = new Dictionary<string, string>();
			foreach (var header in headers)
			{
				if (!header.Value.System)
					properties.Add(header.Key, header.Value.Value);
			}

			HandleUnknownContentType(ref properties, true);
			SetWhetherNeededDependingOnEncryptionConfiguration(ref properties, true, OpenStackClientConst.Sse, OpenStackClientConst.SseC);

			OpenStackClient client = GetClient();
			client.SetBlobProperties(_containerName, _key, properties, null);
		}

		/// <summary>
		/// A new list is built from the cached raw headers on every access, so callers should reuse
		/// it rather than read it repeatedly.
		/// </summary>
		public override HttpFileHeaderList Headers
		{
			get
			{
				return ConvertRawHeaders();
			}
		}

		private HttpFileHeaderList ConvertRawHeaders()
		{
			HttpFileHeaderList headers = new HttpFileHeaderList();
			foreach (KeyValuePair<string, string> header in RawHeaders)
			{
				// A header counts as system only if configuration marks it so and it lacks the
				// user prefix; user-prefixed headers always stay editable.
				bool isSystem = AppConfig.Instance.GetConfiguration().HttpHeaders.CheckIsSystemHeader(header.Key) &&
				                !header.Key.StartsWith(OpenStackClientConst.UserHeaderPrefix);
				var httpFileHeader = new HttpFileHeader(header.Key, header.Value, isSystem);
				headers.Add(httpFileHeader.Name, httpFileHeader);
			}

			return headers;
		}

		private Dictionary<string, string> RawHeaders
		{
			get
			{
				ValidateHeadersLoaded();
				return _httpHeaders;
			}
		}

		/// <summary>
		/// A missing object leaves an empty dictionary, so repeated accesses do not refetch until
		/// Refresh. Copying via the indexer means a repeated key keeps the last value.
		/// </summary>
		private void ValidateHeadersLoaded()
		{
			if (_httpHeaders == null)
			{
				OpenStackHttpHeaders props = GetClient().GetBlobProperties(_containerName, _key, null, true);
				if (props == null)
				{
					_httpHeaders = new Dictionary<string, string>();
				}
				else
				{
					_httpHeaders = new Dictionary<string, string>();
					foreach (var hdr in props)
					{
						_httpHeaders[hdr.Key] = hdr.Value;
					}
				}
			}
		}

		/// <summary>
		/// Chunked means the chunk upload marker header is present in the cached raw headers.
		/// </summary>
		public override bool IsChunked
		{
			get { return RawHeaders.ContainsKey(OpenStackClientConst.ChunkUploadMarker); }
		}

		public string CustomModifyDateHeaderName
		{
			get { return OpenStackClientConst.FileModifyDateHeaderName; }
		}

		/// <summary>
		/// The custom modify-date header takes priority and is parsed with DateTime.Parse under the
		/// current culture; without it the base value is used.
		/// </summary>
		public override DateTime ModifyDateAdvanced
		{
			get
			{
				if (Headers.ContainsKey(CustomModifyDateHeaderName))
				{
					DateTime dt = DateTime.Parse(Headers[CustomModifyDateHeaderName].Value);
					return dt;
				}

				return base.ModifyDateAdvanced;
			}
		}
	}
}
