using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.NirvanixClient.Properties;

namespace TorbeRo.NirvanixClient.Nirvanix
{
    /// <summary>
    /// The storage service's calls in the bucket and key form the folders and files of the part use:
    /// a bucket is a top-level folder of the account, a key the path below it. A key that ends with
    /// the part's separator names a folder. User metadata travels as headers with MetaPrefix. As an
    /// IStorageClient it reads the pieces of chunked files.
    /// </summary>
    public class StorageClient : IStorageClient
    {
        public const string MetaPrefix = "x-nirvanix-meta-";
        private const int PageSize = 500;

        private readonly NirvanixConnection m_connection;
        private readonly RequestStyle m_requestStyle;
        private readonly ChunkSettings m_chunkSettings;
        private readonly EncryptionSettings m_encryptionSettings;
        private readonly bool m_useCompression;

        public StorageClient(NirvanixConnection connection, RequestStyle requestStyle, ChunkSettings chunkSettings, EncryptionSettings encryptionSettings, bool useCompression)
        {
            m_connection = connection;
            m_requestStyle = requestStyle;
            m_chunkSettings = chunkSettings;
            m_encryptionSettings = encryptionSettings;
            m_useCompression = useCompression;
        }

        public ChunkSettings ChunkSettings
        {
            get { return m_chunkSettings; }
        }

        public EncryptionSettings EncryptionSettings
        {
            get { return m_encryptionSettings; }
        }

        public bool UseCompression
        {
            get { return m_useCompression; }
        }

        /// <summary>
        /// This client keeps the access lists of the service's own folders and files.
        /// </summary>
        public bool IsNirvanix
        {
            get { return true; }
        }

        /// <summary>
        /// Names of the access list come back as the service gave them.
        /// </summary>
        public static readonly Converter<string, string> ParseNameCallBack = delegate(string name) { return name; };

        #region paths

        private static bool IsFolderKey(string key)
        {
            return string.IsNullOrEmpty(key) || key.EndsWith(ResourceText.ResourceStrings.A());
        }

        /// <summary>
        /// The service path of a bucket and key, such as /bucket/a/b.txt; a folder key loses its
        /// separator.
        /// </summary>
        private static string ToPath(string bucket, string key)
        {
            if (!string.IsNullOrEmpty(key) && key.EndsWith(ResourceText.ResourceStrings.A()))
                key = key.Substring(0, key.Length - ResourceText.ResourceStrings.A().Length);
            key = string.IsNullOrEmpty(key) ? string.Empty : "/" + key.TrimStart('/');
            return "/" + bucket + key;
        }

        private static Dictionary<string, string> Query(params string[] pairs)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                query[pairs[i]] = pairs[i + 1];
            return query;
        }

        private static Dictionary<string, string> MetaHeaders(IDictionary<string, string> metadata)
        {
            if (metadata == null)
                return null;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in metadata)
                headers[MetaPrefix + pair.Key] = pair.Value;
            return headers;
        }

        private HttpWebResponse Get(string path, Dictionary<string, string> query, CancelToken token)
        {
            return m_connection.Request("GET", path, query, null, null, -1, null, token);
        }

        private void Status(string path, Dictionary<string, string> query, IDictionary<string, string> headers)
        {
            NirvanixConnection.ReadStatus(m_connection.Request(headers == null ? "GET" : "POST", path, query, headers, headers == null ? null : new MemoryStream(new byte[0]), 0, null, null));
        }

        #endregion

        #region listing

        private ListBucketResult ListPage(string folderPath, int pageNo, CancelToken token)
        {
            Dictionary<string, string> query = Query("folderPath", folderPath, "pageNumber", pageNo.ToString(CultureInfo.InvariantCulture), "pageSize", PageSize.ToString(CultureInfo.InvariantCulture));
            using (HttpWebResponse response = Get("/ws/IMFS/ListFolder.ashx", query, token))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                return PagedBucketListing.ParsePagedListing(reader, pageNo, PageSize);
            }
        }

        /// <summary>
        /// The top-level folders of the account (its buckets).
        /// </summary>
        public BucketListing ListBuckets()
        {
            Dictionary<string, string> query = Query("folderPath", "/", "pageNumber", "1", "pageSize", PageSize.ToString(CultureInfo.InvariantCulture));
            using (HttpWebResponse response = Get("/ws/IMFS/ListFolder.ashx", query, null))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                return AclListing.ParseAclListing(reader, PageSize);
            }
        }

        /// <summary>
        /// Lists the folder page by page and hands each page to portion (folder names, files, last
        /// page); portion returns true to stop. Without a delimiter the whole tree below the prefix
        /// comes in one portion.
        /// </summary>
        public void ListObjects(string bucket, string prefix, string delimiter, Fn<ReadOnlyList<string>, List<ObjectEntry>, bool, bool> portion, CancelToken token)
        {
            if (delimiter == null)
            {
                portion(new ReadOnlyList<string>(null), new List<ObjectEntry>(ListObjects(bucket, prefix, null, token)), true);
                return;
            }
            for (int page = 1; token == null || !token.IsCancelled(); page++)
            {
                ListBucketResult listing = ListPage(ToPath(bucket, prefix), page, token);
                bool last = !listing.IsTruncated;
                if (portion(listing.CommonPrefixes, new List<ObjectEntry>(listing.Objects), last) || last)
                    return;
            }
        }

        /// <summary>
        /// Every file below the prefix, and a folder entry (its path and the separator) for the
        /// prefix itself and each folder below it; with a delimiter only the prefix's own level.
        /// </summary>
        public ReadOnlyList<ObjectEntry, string> ListObjects(string bucket, string prefix, string delimiter, CancelToken token)
        {
            List<ObjectEntry> entries = new List<ObjectEntry>();
            string path = ToPath(bucket, prefix);
            if (!string.IsNullOrEmpty(prefix))
                entries.Add(FolderEntry(path));
            Collect(path, delimiter == null, entries, token);
            return new ReadOnlyList<ObjectEntry, string>(entries, delegate(ObjectEntry entry) { return entry.GetKey(); });
        }

        private static ObjectEntry FolderEntry(string path)
        {
            return new ObjectEntry(path.TrimStart('/') + ResourceText.ResourceStrings.A(), DateTime.MinValue, Resources.etag_Value, 0, Resources.StorageClass_Standart, null);
        }

        private void Collect(string path, bool deep, List<ObjectEntry> entries, CancelToken token)
        {
            for (int page = 1; token == null || !token.IsCancelled(); page++)
            {
                ListBucketResult listing = ListPage(path, page, token);
                entries.AddRange(listing.Objects);
                foreach (string folder in listing.CommonPrefixes)
                {
                    string name = folder.EndsWith(Resources.str_Separator) ? folder.Substring(0, folder.Length - Resources.str_Separator.Length) : folder;
                    entries.Add(FolderEntry(path + "/" + name));
                    if (deep)
                        Collect(path + "/" + name, true, entries, token);
                }
                if (!listing.IsTruncated)
                    return;
            }
        }

        #endregion

        #region buckets and folders

        /// <summary>
        /// Creates a top-level folder in the given datacenter.
        /// </summary>
        public void CreateBucket(string bucket, Datacenter datacenter)
        {
            CreateFolder(ToPath(bucket, null), datacenter.ToString());
        }

        private UserInfo CreateFolder(string path, string datacenter)
        {
            Dictionary<string, string> query = Query("folderPath", path);
            if (datacenter != null)
                query["datacenter"] = datacenter;
            using (HttpWebResponse response = Get("/ws/IMFS/CreateFolders.ashx", query, null))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                return UserInfo.ReadUser(reader);
            }
        }

        /// <summary>
        /// Deletes a top-level folder with all it holds.
        /// </summary>
        public void DeleteBucket(string bucket)
        {
            DeleteObject(bucket, null);
        }

        /// <summary>
        /// The datacenter a top-level folder was made in.
        /// </summary>
        public string GetBucketLocation(string bucket)
        {
            using (HttpWebResponse response = Get("/ws/IMFS/GetStorageLocation.ashx", Query("folderPath", ToPath(bucket, null)), null))
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd().Trim();
            }
        }

        #endregion

        #region files

        /// <summary>
        /// Deletes a file, or a folder (empty or separator-ended key) with all it holds.
        /// </summary>
        public void DeleteObject(string bucket, string key)
        {
            if (IsFolderKey(key))
                Status("/ws/IMFS/DeleteFolders.ashx", Query("folderPath", ToPath(bucket, key)), null);
            else
                Status("/ws/IMFS/DeleteFiles.ashx", Query("filePath", ToPath(bucket, key)), null);
        }

        /// <summary>
        /// Stores data under the key; an empty body under a folder key makes the folder.
        /// </summary>
        public void PutObject(string bucket, string key, IDictionary<string, string> headers, Action<long> progress, byte[] data, CancelToken token)
        {
            if (data.Length == 0 && IsFolderKey(key))
            {
                CreateFolder(ToPath(bucket, key), null);
                return;
            }
            PutObject(bucket, key, headers, progress, new MemoryStream(data), data.Length, token);
        }

        /// <summary>
        /// Uploads length bytes of source as the file at the key, with headers as its metadata;
        /// progress gets the count of bytes sent.
        /// </summary>
        public void PutObject(string bucket, string key, IDictionary<string, string> headers, Action<long> progress, Stream source, long length, CancelToken token)
        {
            using (HttpWebResponse response = m_connection.Request("POST", "/Upload.ashx", Query("destFilePath", ToPath(bucket, key)), MetaHeaders(headers), source, length, progress, token))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                AccountInfo.ReadAccount(reader);
            }
        }

        /// <summary>
        /// The file's content; the caller closes the stream.
        /// </summary>
        public Stream GetObject(string bucket, string key, bool strict, string password, CancelToken token)
        {
            return Get("/Download.ashx", Query("filePath", ToPath(bucket, key)), token).GetResponseStream();
        }

        /// <summary>
        /// Bytes offset to offset + length - 1 of the file; a negative offset reads it whole.
        /// </summary>
        private Stream ReadRange(string bucket, string key, long offset, long length, CancelToken token)
        {
            if (offset < 0)
                return GetObject(bucket, key, false, null, token);
            Dictionary<string, string> range = new Dictionary<string, string>();
            range["Range"] = "bytes=" + offset.ToString(CultureInfo.InvariantCulture) + "-" + (offset + length - 1).ToString(CultureInfo.InvariantCulture);
            return m_connection.Request("GET", "/Download.ashx", Query("filePath", ToPath(bucket, key)), range, null, -1, null, token).GetResponseStream();
        }

        /// <summary>
        /// The content of the chunk the entry names.
        /// </summary>
        public Stream OpenReadStream(string container, string key, ChunkEntry entry, CancelToken sync)
        {
            return GetObject(container, entry.Name, false, null, sync);
        }

        public Stream OpenReadRange(string container, string key, ChunkEntry entry, CancelToken sync, long offset, long length)
        {
            return ReadRange(container, entry.Name, offset, length, sync);
        }

        /// <summary>
        /// The content of the file at the key (the chunk manifest is read this way).
        /// </summary>
        public Stream ReadObject(string container, string key, CancelToken sync)
        {
            return GetObject(container, key, false, null, sync);
        }

        public bool Exists(string container, string key)
        {
            CaseInsensitiveDictionary headers;
            return TryGetHeaders(container, key, out headers);
        }

        /// <summary>
        /// The given byte range of the file at the key.
        /// </summary>
        public Stream ReadObjectRange(string container, string key, ChunkRange range, CancelToken sync)
        {
            return ReadRange(container, key, range.A(), range.b(), sync);
        }

        /// <summary>
        /// False, with no headers, when no file or folder stands at the key; else its headers, user
        /// metadata under their own names.
        /// </summary>
        public bool TryGetHeaders(string bucket, string key, out CaseInsensitiveDictionary headers)
        {
            headers = null;
            try
            {
                headers = Head(bucket, key, false);
                return true;
            }
            catch (Status404Exception)
            {
                return false;
            }
        }

        private CaseInsensitiveDictionary Head(string bucket, string key, bool metadataOnly)
        {
            CaseInsensitiveDictionary headers = new CaseInsensitiveDictionary(false);
            using (HttpWebResponse response = m_connection.Request("HEAD", "/Download.ashx", Query("filePath", ToPath(bucket, key)), null, null, -1, null, null))
            {
                foreach (string name in response.Headers.AllKeys)
                {
                    if (name.StartsWith(MetaPrefix, StringComparison.OrdinalIgnoreCase))
                        headers[name.Substring(MetaPrefix.Length)] = response.Headers[name];
                    else if (!metadataOnly)
                        headers[name] = response.Headers[name];
                }
            }
            return headers;
        }

        /// <summary>
        /// The user metadata of a file or folder.
        /// </summary>
        public CaseInsensitiveDictionary GetMetadata(string bucket, string key)
        {
            return Head(bucket, key, true);
        }

        /// <summary>
        /// Replaces the user metadata of a file or folder.
        /// </summary>
        public void SetMetadata(string bucket, string key, CaseInsensitiveDictionary headers)
        {
            Status("/ws/Metadata/SetMetadata.ashx", Query("path", ToPath(bucket, key)), MetaHeaders(headers) ?? new Dictionary<string, string>());
        }

        /// <summary>
        /// Copies a file on the service; with headers they replace the copy's metadata, else it
        /// keeps the source's. The service has no canned access lists, so cannedAcl is not sent.
        /// </summary>
        public void CopyObject(string sourceBucket, string sourceKey, string bucket, string key, string cannedAcl, CaseInsensitiveDictionary headers)
        {
            Dictionary<string, string> query = Query("srcFilePath", ToPath(sourceBucket, sourceKey), "destFilePath", ToPath(bucket, key));
            using (HttpWebResponse response = m_connection.Request(headers == null ? "GET" : "POST", "/ws/IMFS/CopyFiles.ashx", query, MetaHeaders(headers), headers == null ? null : new MemoryStream(new byte[0]), 0, null, null))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                CopyObjectResult result = CopyObjectResult.Parse(reader);
                if (!result.isCompleted)
                    throw new ClientLibException(result.message);
            }
        }

        /// <summary>
        /// A link that downloads the file without the session for the given time; the method,
        /// request style and content hash play no part in the service's links.
        /// </summary>
        public string GetDownloadUrl(RequestStyle style, string method, string bucket, string key, TimeSpan expires, string contentHash)
        {
            Dictionary<string, string> query = Query("filePath", ToPath(bucket, key), "expiration", ((long)expires.TotalSeconds).ToString(CultureInfo.InvariantCulture));
            string token = NirvanixConnection.ReadStatus(Get("/ws/IMFS/GetDownloadToken.ashx", query, null)).Token;
            return m_connection.BuildUrl("/Download.ashx", Query("filePath", ToPath(bucket, key), "downloadToken", token), false);
        }

        #endregion

        #region logging

        public BucketLoggingConfig GetBucketLogging(string bucket)
        {
            using (HttpWebResponse response = Get("/ws/IMFS/GetLogging.ashx", Query("folderPath", ToPath(bucket, null)), null))
            using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
            {
                return BucketLoggingConfig.Parse(reader);
            }
        }

        /// <summary>
        /// Sets the folder's logging: on or off, target bucket and prefix, and the target path.
        /// </summary>
        public void SetBucketLogging(string bucket, BucketLoggingConfig config, string targetPath)
        {
            Status("/ws/IMFS/SetLogging.ashx", Query("folderPath", ToPath(bucket, null), "enabled", config.GetEnabled() ? "true" : "false",
                "targetBucket", config.GetTargetBucket(), "targetPrefix", config.GetTargetPrefix(), "targetPath", targetPath), null);
        }

        #endregion

        #region access lists

        public PrincipalGroups GetBucketAcl(string bucket)
        {
            return GetObjectAcl(bucket, null);
        }

        /// <summary>
        /// The access list as the service keeps it: a first line "allowOnly, owner id, owner name",
        /// then one line "permission, id, name, is group" per grant, tab separated.
        /// </summary>
        public PrincipalGroups GetObjectAcl(string bucket, string key)
        {
            using (HttpWebResponse response = Get("/ws/Accounting/GetACL.ashx", Query("path", ToPath(bucket, key)), null))
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string[] head = reader.ReadLine().Split('\t');
                PrincipalGroups acl = new PrincipalGroups(bool.Parse(head[0]), new ACLPrincipal(head[1], head[2], false, PrincipalType.Owner), ParseNameCallBack);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] grant = line.Split('\t');
                    if (grant.Length == 4)
                        acl.AddToGroup(new ACLPrincipal(grant[1], grant[2], bool.Parse(grant[3])), grant[0]);
                }
                return acl;
            }
        }

        public void SaveBucketAcl(string bucket, PrincipalGroups acl)
        {
            SetObjectAcl(bucket, null, acl);
        }

        public void SetObjectAcl(string bucket, string key, PrincipalGroups acl)
        {
            StringBuilder text = new StringBuilder();
            text.Append(acl.IsEnabled).Append('\t').Append(acl.Owner.ID).Append('\t').Append(acl.Owner.Name).Append('\n');
            foreach (ACLPrincipal principal in acl.AllPrincipals)
            {
                foreach (string permission in acl.GroupsOf(principal))
                    text.Append(permission).Append('\t').Append(principal.ID).Append('\t').Append(principal.Name).Append('\t').Append(principal.IsGroup).Append('\n');
            }
            byte[] body = Encoding.UTF8.GetBytes(text.ToString());
            NirvanixConnection.ReadStatus(m_connection.Request("POST", "/ws/Accounting/SetACL.ashx", Query("path", ToPath(bucket, key)), null, new MemoryStream(body), body.Length, null, null));
        }

        #endregion
    }
}
