/*
 * Represents one file on an SFTP server and moves its content both ways. Reads go through
 * SftpDownloadStream and can be unwrapped from an encrypted or compressed container. Writes can
 * wrap the source in a container buffered in memory before upload. Remote metadata is fetched
 * lazily and cached in two groups, each with its own lock, and Flush clears both. Each remote call
 * opens a session from the SessionFactory singleton and disposes it afterwards.
 */
using System;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.IO;
using Resources2;

public class SftpFile : IOFile, IDataProvider
{
    public SftpFile(SftpFileSystem fileSystem, RemoteItem parentFolder, string direction, long length, DateTime dateModified)
    : base(fileSystem.GetSettings(), parentFolder, length, dateModified)
    {
        AssignKind(ObjectType.File);
        this.path = direction;
        this.knownSize = length;
        this.modifiedTime = dateModified;
        this.fileSystem = fileSystem;
    }

    /// <summary>
    /// Guards the delete-permission cache that IsDirectory fills and Flush clears.
    /// </summary>
    private object readWriteLock = new object();
    /// <summary>
    /// Guards the container-property cache that Retrieve fills and Flush clears.
    /// </summary>
    private object propertyLock = new object();
    #region checkRights variables
    private bool canDelete;
    private bool canDeleteRetrived;
    private long length;
    private bool isEncrypted;
    private bool isCompressed;
    private bool isFileProperitesRetrieved;
    private SftpFileSystem fileSystem;
    #endregion
    /// <summary>
    /// Returns the cached delete permission if it was already fetched. Otherwise it asks the server
    /// through a session opened on the node's IDataProvider data and stores the answer in the
    /// caller's ref fields. A parent that is not a directory yields false with no remote call.
    /// </summary>
    internal static bool CheckAccess(CloudNode fileOrFolder, ref bool canDeleteRetrived, ref bool canDelete)
    {
        if (canDeleteRetrived)
        {
            return canDelete;
        }

        if (fileOrFolder.Parent.IsDirectory)
        {
            using (var session = SessionFactory.GetInstance().Get(((IDataProvider)fileOrFolder).Data))
            {
                canDelete = session.CanDelete(fileOrFolder.FullPath);
            }
        }
        else
        {
            canDelete = false;
        }
        // Set after either branch, so a false answer is cached as well until Flush resets it.
        canDeleteRetrived = true;
        return canDelete;
    }

    /// <summary>
    /// Opens the file and tries to parse it as a container, returning null when it is not one. The
    /// download stream is closed both on that path and when parsing throws, and Retrieve disposes a
    /// non-null result.
    /// </summary>
    private ContainerStream GetProps()
    {
        Stream fileStream = new SftpDownloadStream(fileSystem, this.FullPath, this.GetBaseSize(), null);

        try
        {
            var ret = ContainerStream.OpenRead(fileStream, null);

            if (ret == null)
            {
                fileStream.Close();
            }

            return ret;
        }
        catch (Exception)
        {
            fileStream.Close();
            throw;
        }
    }

    #region queable operations
    protected override void LoadAcl()
    {
    }

    public override string FullPath
    {
        get
        {
            return Base64Helper.CombineUnixPaths(Parent.FullPath, Path);
        }
    }

    /// <summary>
    /// Returns the delete permission from CheckAccess, computed once under readWriteLock and cached
    /// until Flush.
    /// </summary>
    public override bool IsDirectory
    {
        get
        {
            lock (readWriteLock)
            {
                return CheckAccess(this, ref canDeleteRetrived, ref canDelete);
            }
        }
    }

    public override string Name
    {
        get
        {
            return Path;
        }
    }

    public override string Key
    {
        get
        {
            return FullPath;
        }
    }

    /// <summary>
    /// Renames the remote file within the same parent folder, then updates the local name so
    /// FullPath follows. If the rename throws, the local name stays as it was.
    /// </summary>
    public override void DeleteWith(string direction, ResumableRangeTracker cancelable)
    {
        using (var session = SessionFactory.GetInstance().Get(fileSystem))
        {
            session.Rename(this.FullPath, Base64Helper.CombineUnixPaths(Parent.FullPath, direction));
        }
        this.path = direction;
    }

    public override void RemoveWith(ResumableRangeTracker cancelable)
    {
        using (var session = SessionFactory.GetInstance().Get(fileSystem))
        {
            session.Delete(this.FullPath);
        }
    }
    #endregion

    public override CommandExecutor GetItemState()
    {
        return FileKinds.CloudOperations();
    }

    public override StorageProviderBase GetChildren()
    {
        return fileSystem;
    }

    /// <summary>
    /// Each cache is reset under its own lock, so the next IsDirectory, size or flag query goes
    /// back to the server.
    /// </summary>
    public override void Flush()
    {
        lock (readWriteLock)
        {
            canDeleteRetrived = false;
        }
        lock (propertyLock)
        {
            isFileProperitesRetrieved = false;
        }
    }

    #region Data transfer methods
    /// <summary>
    /// When the settings support container files, the download is handed to ContainerStream with
    /// the global decryption password. If that yields no stream, a DecryptStream built from the
    /// returned salt wraps the raw download instead. Otherwise the raw download is returned as is.
    /// </summary>
    public override Stream OpenStream(CancelToken options)
    {
        bool supportsCbContainer = this.Settings.SupportsCbFileContainers;
        Stream sFTPDownloadStream = null;

        if (supportsCbContainer)
        {
            try
            {
                sFTPDownloadStream = new SftpDownloadStream(fileSystem, this.FullPath, this.GetBaseSize(), options);

                string decryptionPassword = ClientEnvironment.Instance.GetGlobalOptions().AdvancedOptions.DecryptionPassword;
                byte[] decryptionSalt;
                Stream decryptionStream = ContainerStream.OpenReadWithHeader(sFTPDownloadStream, decryptionPassword, out decryptionSalt);

                if (decryptionStream == null)
                {
                    decryptionStream = new DecryptStream(sFTPDownloadStream, decryptionSalt);
                }

                sFTPDownloadStream = decryptionStream;
            }
            catch
            {
                // Only the raw download exists here, because the variable is reassigned only after
                // the wrapper is built.
                if (sFTPDownloadStream != null)
                {
                    sFTPDownloadStream.Close();
                }
                throw;
            }
        }
        else
        {
            sFTPDownloadStream = new SftpDownloadStream(fileSystem, this.FullPath, this.GetBaseSize(), options);
        }

        return sFTPDownloadStream;
    }

    /// <summary>
    /// Uploads the source to FullPath, with progress and cancellation going through the tracker.
    /// Encryption and compression settings come from a CommandBase tracker, or else from global
    /// options.
    /// </summary>
    public override void WriteSmartStream(Stream stream, long sourceLength, DateTime dateModified, ResumableRangeTracker cancelable)
    {
        bool containerUsed = false;
        Stream toClose = null;
        MemoryBuffer queStream = null;
        ContainerStream indexedFile = null;

        try
        {
            EncryptionSettings encryptionSettings = cancelable is CommandBase
                ? ((CommandBase)cancelable).Reset()
                : ClientEnvironment.Instance.GetGlobalOptions().AdvancedOptions.EncryptionSettings;
            bool useCompression = cancelable is CommandBase
                ? ((CommandBase)cancelable).GetUseCompression()
                : ClientEnvironment.Instance.GetGlobalOptions().AdvancedOptions.UseCompression;

            // Either option routes the source through a ContainerStream that writes into an
            // in-memory buffer, and a ChainedStream over these replaces the stream to upload.
            if (useCompression || EncryptionSettings.IsEncryptionUsed(encryptionSettings))
            {
                containerUsed = true;
                // use memory buffer stream
                queStream = new MemoryBuffer();

                indexedFile = new ContainerStream(new BufferedStream(queStream, 65536), encryptionSettings, useCompression, sourceLength, null, null);
                toClose = new ChainedStream(stream, indexedFile, queStream, (CancelToken)cancelable); // uses the stream parameter of the enclosing method

                stream = toClose;
            }

            var outputStream = new InflaterStream(stream);

            // On each transfer event, throws OperationCanceledException once the tracker is
            // canceled and otherwise reports bytes processed against sourceLength. With no tracker
            // it does nothing.
            outputStream.AddEvent(delegate(object sender, TransferEventArgs ne)
                {
                    if (cancelable != null)
                    {
                        if (cancelable.Canceled) throw new OperationCanceledException();

                        cancelable.NotifyProgress(new ProgressEventArgs(ne.BytesProcessed, sourceLength));
                    }
                }
            );

            using (var session = SessionFactory.GetInstance().Get(fileSystem))
            {
                Stream wStream = new TransformStream(outputStream, TransformOptions.ForRead(), null);
                wStream = new CompressionStream(wStream, CompressionMode.Compress, true);

                Logger.Info(StringTable.GetString462(), this);

                var confirmOverwrite = false;
                var currProps = cancelable as IEncryptionKey;
                long length = 0;
                // This applies only to an IEncryptionKey tracker when no container is used. A
                // non-empty password turns on confirmOverwrite, and the password is then replaced.
                // If the IsDirectory check also passes, the current remote size is read and passed
                // to Upload.
                if (currProps != null && !containerUsed)
                {
                    confirmOverwrite = !string.IsNullOrEmpty(currProps.Password);
                    currProps.SetPassword(StringTable.GetString1());
                    if (confirmOverwrite && this.IsDirectory)
                    {
                        SBSftpCommon.TElSftpFileAttributes fileProperties = session.GetAttributes(this.FullPath);
                        length = fileProperties.Size;
                        Logger.Info(StringTable.GetString463(), this);
                    }
                }

                session.Upload(wStream, this.FullPath, confirmOverwrite, length);

                // A cancellation seen after Upload returns still throws. Otherwise an ICloudObject
                // tracker receives the byte count read through the progress stream.
                if (cancelable != null && cancelable.Canceled) throw new OperationCanceledException();
                if (cancelable is ICloudObject)
                {
                    ((ICloudObject)cancelable).SetPosition(outputStream.GetProcessedLength());
                }
            }
        }
        finally
        {
            // Runs whether or not the upload succeeded, closing the chained stream, the buffer and
            // the container in that order, and only those that were created.
            if (toClose != null)
            {
                toClose.Close();
            }

            if (queStream != null)
            {
                queStream.Close();
            }

            if (indexedFile != null)
            {
                indexedFile.Close();
            }
        }
    }
    #endregion
    /// <summary>
    /// Splits on both slash kinds and drops the first element. For /docs/a.txt the split gives an
    /// empty string, docs and a.txt, so the result is docs and a.txt.
    /// </summary>
    public override string[] SplitPath()
    {
        var paths = FullPath.Split('/', '\\');
        var coders = new string[paths.Length - 1];
        Array.Copy(paths, 1, coders, 0, paths.Length - 1);

        return coders;
    }

    /// <summary>
    /// Size and both flags go through Retrieve, so the first call may open a remote read.
    /// </summary>
    public override long GetSize() { Retrieve(); return length; }
    public override System.DateTime GetModifiedTime() { return GetLastWriteTime(); }

    public override bool IsCompressed { get { Retrieve(); return isCompressed; } }
    public override bool IsEncrypted { get { Retrieve(); return isEncrypted; } }

    /// <summary>
    /// Fills the property cache once. A container supplies its payload length and flags, while a
    /// plain file reports its base size and both flags false. If GetProps throws, nothing is marked
    /// retrieved and the next call tries again.
    /// </summary>
    private void Retrieve()
    {
        lock (propertyLock)
        {
            if (this.isFileProperitesRetrieved)
            {
                return;
            }
            using (ContainerStream fileProperties = GetProps())
            {
                if (fileProperties != null)
                {
                    isEncrypted = fileProperties.IsEncrypted;
                    isCompressed = fileProperties.IsCompressed;
                    length = fileProperties.GetPayloadLength();
                }
                else
                {
                    isEncrypted = false;
                    isCompressed = false;
                    length = this.GetBaseSize();
                }
            }
            this.isFileProperitesRetrieved = true;
        }
    }

    public override string ToString()
    {
        return FullPath;
    }

    public SftpFileSystem Data
    {
        get
        {
            return fileSystem;
        }
    }
}

/// <summary>
/// Lets CheckAccess reach the file system of a node it receives only as a CloudNode.
/// </summary>
internal interface IDataProvider {
	SftpFileSystem Data { get; }
}
