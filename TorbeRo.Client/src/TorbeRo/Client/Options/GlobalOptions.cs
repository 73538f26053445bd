using System;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Options;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Process-wide options of the client library: general, advanced (transfer) and copy/move
	/// options, and the folder the configuration lives in. ClientEnvironment holds the one instance.
	/// </summary>
	[Serializable]
	public class GlobalOptions
	{
		private GeneralOptions m_general = new GeneralOptions();
		private AdvancedOptions m_advanced = AdvancedOptions.Instance;
		private CopyMoveOptions m_copyMove = new CopyMoveOptions();
		private string m_pathToConfig;
		private readonly ProxyConfig m_proxy = new ProxyConfig();
		private readonly HttpHeaderRegistry m_httpHeaders = new HttpHeaderRegistry();

		/// <summary>
		/// The proxy the clients' requests go through (kept with the accounts, not here).
		/// </summary>
		[XmlIgnore]
		public ProxyConfig Proxy
		{
			get { return m_proxy; }
		}

		/// <summary>
		/// The names of the HTTP (system) headers.
		/// </summary>
		[XmlIgnore]
		public HttpHeaderRegistry HttpHeaders
		{
			get { return m_httpHeaders; }
		}

		public GeneralOptions GeneralOptions
		{
			get { return m_general; }
			set { m_general = value ?? new GeneralOptions(); }
		}

		public AdvancedOptions AdvancedOptions
		{
			get { return m_advanced; }
			set { m_advanced = value ?? new AdvancedOptions(); }
		}

		public CopyMoveOptions CopyMoveOptions
		{
			get { return m_copyMove; }
			set { m_copyMove = value ?? new CopyMoveOptions(); }
		}

		/// <summary>
		/// Folder of the configuration files, ending with a separator; the common application data
		/// folder unless set.
		/// </summary>
		[XmlIgnore]
		public string PathToConfig
		{
			get
			{
				if (string.IsNullOrEmpty(m_pathToConfig))
				{
					m_pathToConfig = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar;
				}
				return m_pathToConfig;
			}
			set { m_pathToConfig = value; }
		}
	}

	[Serializable]
	public class GeneralOptions
	{
		private string m_tempDirectory;

		public GeneralOptions()
		{
			RetryAttempts = 3;
			TimeBetweenRetryAttempts = 1000;
			CompressionLevel = 6;
			PreReadBufferSize = 1024 * 1024;
		}

		/// <summary>
		/// Folder for temporary files; the user's temp folder unless set.
		/// </summary>
		public string TempDirectory
		{
			get { return string.IsNullOrEmpty(m_tempDirectory) ? Path.GetTempPath() : m_tempDirectory; }
			set { m_tempDirectory = value; }
		}

		public bool DontShowHiddenFilesAndFolder { get; set; }

		/// <summary>
		/// How many times a failed request is tried again.
		/// </summary>
		public int RetryAttempts { get; set; }

		/// <summary>
		/// Milliseconds to wait between two attempts.
		/// </summary>
		public int TimeBetweenRetryAttempts { get; set; }

		public int CompressionLevel { get; set; }

		public int PreReadBufferSize { get; set; }

		public bool UseMD5 { get; set; }

		public bool UseMasterPassword { get; set; }

		/// <summary>
		/// The master password check value, encrypted with the master password.
		/// </summary>
		public string HashCode { get; set; }
	}

	[Serializable]
	public class AdvancedOptions
	{
		private static AdvancedOptions s_instance;
		private int m_threadCount = 5;

		public static AdvancedOptions Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new AdvancedOptions();
				}
				return s_instance;
			}
		}

		public AdvancedOptions()
		{
			EncryptionSettings = new EncryptionSettings();
			MinDownloadChunkSize = 5L * 1024 * 1024;
			ChunkSizeKB = 10 * 1024;
			CommandQueueSizeLimit = 1000;
			RequestThrottlerNumRequests = 100;
			RequestThrottlerTimeFrameWidth = 1000;
		}

		public event EventHandler ThreadCountChanged;

		public EncryptionSettings EncryptionSettings { get; set; }

		public bool UseCompression { get; set; }

		/// <summary>
		/// Password tried on encrypted files whose own settings carry none.
		/// </summary>
		public string DecryptionPassword { get; set; }

		/// <summary>
		/// Save downloaded files as stored, without decompressing or decrypting them.
		/// </summary>
		public bool DoNotDecompressDecrypt { get; set; }

		/// <summary>
		/// Number of worker threads; setting a new value raises ThreadCountChanged.
		/// </summary>
		public int ThreadCount
		{
			get { return m_threadCount; }
			set
			{
				if (m_threadCount == value)
				{
					return;
				}
				m_threadCount = value;
				EventHandler handler = ThreadCountChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		public long MinDownloadChunkSize { get; set; }

		public bool UseChunks { get; set; }

		public int ChunkSizeKB { get; set; }

		[XmlIgnore]
		public long ChunkSize
		{
			get { return ChunkSizeKB * 1024L; }
		}

		public bool ChunkTransparency { get; set; }

		public bool UseParallelUpload { get; set; }

		public bool UseParallelDownload { get; set; }

		public int CommandQueueSizeLimit { get; set; }

		public bool UseServerTimeInRequests { get; set; }

		public bool UseFederatedUserCredentialsForSG { get; set; }

		public int RequestThrottlerNumRequests { get; set; }

		public int RequestThrottlerTimeFrameWidth { get; set; }

		/// <summary>
		/// Show the queue that a parallel upload's chunks run in.
		/// </summary>
		public bool ShowParallelUploadQueue { get; set; }

		/// <summary>
		/// Set a multipart upload's ETag to the content's MD5 once the upload completes.
		/// </summary>
		public bool FixETagAfterMultipartUpload { get; set; }
	}

	[Serializable]
	public class CopyMoveOptions
	{
		public CopyMoveOptions()
		{
			OverwriteAction = OverwriteAction.AskEveryTime;
			FastMode = true;
			DownloadUploadFallback = true;
			KeepMetadataHeaders = true;
			KeepHttpHeadersOnCopy = true;
			RefreshFileCount = 100;
			RefreshByteCount = 100L * 1024 * 1024;
		}

		public OverwriteAction OverwriteAction { get; set; }

		public OverwriteAction GetOverwriteAction()
		{
			return OverwriteAction;
		}

		/// <summary>
		/// Copy inside the storage by the server's own copy where it can.
		/// </summary>
		public bool FastMode { get; set; }

		/// <summary>
		/// When the server's copy fails, copy by download and upload.
		/// </summary>
		public bool DownloadUploadFallback { get; set; }

		/// <summary>
		/// Keep the source's metadata headers on the copy.
		/// </summary>
		public bool KeepMetadataHeaders { get; set; }

		/// <summary>
		/// Keep the source's HTTP headers on the copy.
		/// </summary>
		public bool KeepHttpHeadersOnCopy { get; set; }

		/// <summary>
		/// Give the copy the source's access list.
		/// </summary>
		public bool CopyAcl { get; set; }

		/// <summary>
		/// Keep the access list an overwritten target had.
		/// </summary>
		public bool KeepTargetAcl { get; set; }

		/// <summary>
		/// Copy access lists in the background after the files.
		/// </summary>
		public bool BackgroundCopy { get; set; }

		public PermissionsInheritance PermissionsInheritance { get; set; }

		/// <summary>
		/// Refresh the views after every RefreshFileCount copied files.
		/// </summary>
		public bool RefreshAfterFiles { get; set; }

		public int RefreshFileCount { get; set; }

		/// <summary>
		/// Refresh the views after every RefreshByteCount copied bytes.
		/// </summary>
		public bool RefreshAfterBytes { get; set; }

		public long RefreshByteCount { get; set; }

		public bool UseFastMode() { return FastMode; }

		public bool FallbackToDownloadUpload() { return DownloadUploadFallback; }

		public bool KeepHeaders() { return KeepMetadataHeaders; }

		public bool KeepHttpHeaders() { return KeepHttpHeadersOnCopy; }

		public bool CopySourceAcl() { return CopyAcl; }

		public bool KeepDestinationAcl() { return KeepTargetAcl; }

		public bool IsBackgroundCopyEnabled() { return BackgroundCopy; }

		public PermissionsInheritance GetPermissionsInheritance() { return PermissionsInheritance; }
	}
}
