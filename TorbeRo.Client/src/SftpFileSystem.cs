/*
 * Provides SFTP storage: it turns SFTPSettings into credentials, builds configured SBSimpleSftp
 * sessions and maps delimiter-separated paths to files under its root folder. Credentials come
 * from an SgAuthenticator when the settings carry SG settings. Otherwise they come from the user
 * name, password and optional private key file in the settings, and those are cached under a lock
 * and dropped whenever the settings raise Changed. CreateSession fetches the credentials and loads
 * and caches the private key per settings object on first use. It then sets transfer, timeout and
 * protocol options and attaches logging handlers, returning the session without opening a
 * connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using TorbeRo.Client.Options;
using TorbeRo.Client.SFTPClient;
using Resources2;
using SBSSHKeyStorage;

public class SftpFileSystem : StorageProviderBase
{
    /// <summary>
    /// Lazily built credentials from the local settings, guarded by m_authLock; null means they
    /// must be rebuilt on the next GetAuthInfo call.
    /// </summary>
    private SftpCredentials m_authorizationData;
    /// <summary>
    /// Static, so it is shared by every instance and keyed by the settings object itself; a parsed
    /// key stays here for the process lifetime, and Settings_Changed does not clear it.
    /// </summary>
    private static Dictionary<SFTPSettings, TElSSHKey> s_keyStorage = new Dictionary<SFTPSettings, TElSSHKey>();

    private object m_authLock = new object();
    /// <summary>
    /// Set only when the settings passed to the constructor have SG settings; otherwise it stays
    /// null.
    /// </summary>
    private SgAuthenticator m_sg;

    public SftpFileSystem(SFTPSettings settings)
    {
        this.settings = settings;
        // Subscribing lets later edits to the same settings object invalidate the cached
        // credentials.
        this.settings.Changed += Settings_Changed;

        if (settings.SGSettings != null)
        {
            m_sg = new SgAuthenticator((SFTPSGSettings)settings.SGSettings);
        }
    }

    private void Settings_Changed(object sender, EventArgs e)
    {
        lock (m_authLock)
        {
            // Clearing under the same lock GetAuthInfo uses means a concurrent rebuild either
            // finishes first or sees the change.
            m_authorizationData = null;
        }
    }

    /// <summary>
    /// Builds credentials from the settings once and returns the cached object until
    /// Settings_Changed clears it. When public key authentication is on, the whole private key file
    /// is read into memory. If the file is missing, FileStream throws and nothing is cached. The
    /// expiry is DateTime.MaxValue, so these local credentials never time out.
    /// </summary>
    private SftpCredentials GetAuthInfo()
    {
        lock (m_authLock)
        {
            if (m_authorizationData == null)
            {
                byte[] rsaKeyBuffer = null;
                if (Settings.UsePublicKeyAuthentication)
                {
                    using (FileStream fs = new FileStream(Settings.PrivateKeyFilePath, FileMode.Open))
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        rsaKeyBuffer = reader.ReadBytes((int)fs.Length);
                    }
                }

                m_authorizationData = new SftpCredentials(
                    Settings.UserName,
                    Settings.Password,
                    Settings.UsePublicKeyAuthentication,
                    rsaKeyBuffer,
                    DateTime.MaxValue);

            }

            return m_authorizationData;
        }
    }

    //// Private properties

    new private SFTPSettings Settings
    {
        get
        {
            return (SFTPSettings)base.GetSettings();
        }
    }

    // Definition of framework-wide private functions

    private SftpCredentials GetAuthInfo(CancelToken abortFlag)
    {
        // When SG settings are present, credentials come from the authenticator and the local
        // cache is bypassed; abortFlag is passed only on this path.
        if (base.GetSettings().SGSettings != null)
        {
            return (SftpCredentials)m_sg.GetItem(abortFlag);
        }

        return GetAuthInfo();
    }

    internal bool IsSgAuthenticated()
    {
        // Returns false when there are no SG settings; otherwise it returns the authenticator's
        // IsTemporaryCredentialsExpired flag.
        if (base.GetSettings().SGSettings == null)
        {
            return false;
        }

        return m_sg.IsTemporaryCredentialsExpired;
    }

    /// <summary>
    /// Resolves credentials first, so an SG lookup or key file read can throw before any client is
    /// created. The private key is parsed only on the first public key session for a given settings
    /// object. Later sessions reuse that cached TElSSHKey, and each session gets its own memory key
    /// storage.
    /// </summary>
    internal SftpClientSession CreateSession(CancelToken abortFlag)
    {
        SftpCredentials authInfo = GetAuthInfo(abortFlag);

        SftpClientSession SFTPClient = new SftpClientSession();
        SFTPClient.Username = authInfo.UserName;
        SFTPClient.Address = Settings.SFTPServer;
        SFTPClient.AdjustFileTimes = false;
        SFTPClient.ASCIIMode = false;
        SFTPClient.AuthAttempts = 1;
        SFTPClient.Versions = 127;

        if (authInfo.UsePublicKey)
        {
            SBSSHKeyStorage.TElSSHKey key;
            if (!s_keyStorage.ContainsKey(Settings))
            {
                key = new TElSSHKey();

                // A nonzero status from LoadPrivateKey is reported in the exception message, and
                // nothing is added to the cache, so the next call tries to parse the key again.
                int keyStatus = key.LoadPrivateKey(authInfo.RsaKeyBuffer, authInfo.RsaKeyBuffer.Length, null);
                if (keyStatus != 0)
                {
                    throw new Exception(String.Format(StringTable.GetString464(), keyStatus));
                }

                s_keyStorage.Add(Settings, key);
            }

            key = s_keyStorage[Settings];

            SFTPClient.KeyStorage = new SBSSHKeyStorage.TElSSHMemoryKeyStorage();
            // Adds flag value 2 to whatever authentication types the client already has.
            SFTPClient.AuthenticationTypes = SFTPClient.AuthenticationTypes | 2;

            SFTPClient.KeyStorage.Add(key);
        }
        else
        {
            SFTPClient.KeyStorage = null;
            // Clears flag 2 and sets flag 4: for example, a starting value of 6 gives (6 & ~2) | 4
            // = 4, and a starting value of 2 gives 0 | 4 = 4.
            SFTPClient.AuthenticationTypes = (SFTPClient.AuthenticationTypes & ~2) | 4;
            SFTPClient.Password = authInfo.Password;
        }

        SFTPClient.AutoAdjustCiphers = true;
        SFTPClient.AutoAdjustTransferBlock = true;
        SFTPClient.CertAuthMode = default(SBSSHClient.TSBSSHCertAuthMode);
        // SocketTimeout below uses the same 60000 ms value.
        SFTPClient.CommandTimeout = 60000; //1 minute
        SFTPClient.CompressionLevel = 6;
        SFTPClient.CryptoProviderManager = null;
        SFTPClient.DefaultWindowSize = 2048000;
        SFTPClient.DownloadBlockSize = 8192;
        SFTPClient.FileSystemAdapter = null;
        SFTPClient.ForceCompression = false;
        SFTPClient.GSSDelegateCredentials = false;
        SFTPClient.IncomingSpeedLimit = 0;
        SFTPClient.KeepAlivePeriod = 0;
        SFTPClient.LocalNewLineConvention = new byte[] { 13, 10 };
        SFTPClient.LocalPort = 0;
        SFTPClient.MaxSSHPacketSize = 262144;
        SFTPClient.MinWindowSize = 2048;
        SFTPClient.NewLineConvention = new byte[] { 13, 10 };
        SFTPClient.OperationErrorHandling = default(SBTypes.TSBOperationErrorHandling);
        SFTPClient.OutgoingSpeedLimit = 0;
        SFTPClient.PipelineLength = 32;
        SFTPClient.Port = Settings.Port;
        SFTPClient.RequestPasswordChange = false;
        SFTPClient.SftpBufferSize = 131072;
        SFTPClient.SocketTimeout = 60000;
        SFTPClient.SocksAuthentication = 0;
        SFTPClient.SocksPort = 1080;
        SFTPClient.SocksResolveAddress = false;
        SFTPClient.SocksUseIPv6 = false;
        SFTPClient.SocksVersion = 1;
        SFTPClient.SoftwareName = StringTable.GetString465();
        SFTPClient.SSHAuthOrder = default(SBSSHCommon.TSBSSHAuthOrder);
        SFTPClient.ThreadSafe = false;
        SFTPClient.TreatZeroSizeAsUndefined = true;
        SFTPClient.TrustedKeys = null;
        SFTPClient.UploadBlockSize = 32768;
        SFTPClient.UseInternalSocket = true;
        SFTPClient.UseIPv6 = false;
        SFTPClient.UseSocks = false;
        SFTPClient.UseTruncateFlagOnUpload = true;
        SFTPClient.UseUTF8 = true;
        SFTPClient.UseUTF8OnV3 = false;
        SFTPClient.UseWebTunneling = false;
        // This second assignment replaces the value 127 set earlier, so sessions are created with
        // 28.
        SFTPClient.Versions = 28;
        SFTPClient.WebTunnelAuthentication = 0;
        SFTPClient.WebTunnelPort = 3128;

        //events            
        SFTPClient.OnKeyValidate += new SBSSHCommon.TSSHKeyValidateEvent(SFTPClient_OnKeyValidate);
        SFTPClient.OnError += new SBSSHCommon.TSSHErrorEvent(SFTPClient_OnError);
        SFTPClient.OnAuthenticationFailed += new SBSSHCommon.TSSHAuthenticationFailedEvent(SFTPClient_OnAuthenticationFailed);
        SFTPClient.OnAuthenticationAttempt += new SBSSHCommon.TSSHAuthenticationAttemptEvent(SFTPClient_OnAuthenticationAttempt);
        SFTPClient.OnBanner += new SBSSHCommon.TSSHBannerEvent(SFTPClient_OnBanner);
        SFTPClient.OnSecondaryChannelError += new SBSftpCommon.TSBSftpSecondaryChannelErrorEvent(SFTPClient_OnSecondaryChannelError);

        return SFTPClient;
    }

    void SFTPClient_OnSecondaryChannelError(object Sender, SBSSHCommon.TElCustomSSHTunnel Tunnel, int ErrorCode)
    {
        Logger.Error(StringTable.GetString466(), (SshErrorCode)ErrorCode);
    }

    void SFTPClient_OnBanner(object Sender, byte[] Message, byte[] Language)
    {
        // The banner bytes are decoded as UTF-8 before logging; Language is ignored.
        Logger.Info(StringTable.GetString467(), System.Text.Encoding.UTF8.GetString(Message));
    }

    void SFTPClient_OnAuthenticationAttempt(object sender, int AuthenticationType, object Reserved)
    {
        Logger.Info(StringTable.GetString468(), (SshAuthenticationType)AuthenticationType, Reserved);
    }

    static void SFTPClient_OnAuthenticationFailed(object sender, int AuthenticationType)
    {
        Logger.Error(StringTable.GetString469(), sender, (SshAuthenticationType)AuthenticationType);
    }

    static void SFTPClient_OnError(object Sender, int ErrorCode)
    {
        // When the sender is the SFTP client, its ServerSoftwareName is logged. Any other sender
        // is logged as the object itself.
        if (Sender is SBSimpleSftp.TElSimpleSFTPClient)
        {
            Logger.Error(StringTable.GetString470(), (SshErrorCode)ErrorCode, ((SBSimpleSftp.TElSimpleSFTPClient)Sender).ServerSoftwareName);
        }
        else
        {
            Logger.Error(StringTable.GetString471(), (SshErrorCode)ErrorCode, Sender);
        }
    }

    static void SFTPClient_OnKeyValidate(object Sender, TElSSHKey NewServerKey, ref bool Accept)
    {
        Accept = true;
    }
    //end of events

    //// Definition of framework-wide protected override methods

    protected override StorageFolder CreateRootFolder()
    {
        return new SftpRootFolder(this);
    }
    //// Definition of respective storage-specific public override methods

    public override IOFile ResolveItem(string path, bool create)
    {
        // Splits on the last delimiter. For example, with '/' the path "/a/b.txt" gives dirpath
        // "/a" and name "b.txt", and "/x" gives an empty dirpath. A path with no delimiter throws
        // ArgumentException.
        int p = path.LastIndexOf(Settings.DefaultPathDelimiter);

        if (p < 0)
        {
            throw new ArgumentException(String.Format(StringTable.GetString432(), path));
        }

        string dirpath = path.Substring(0, p);

        // With create set, OpenPath is given the chance to make missing directories before the
        // file is looked up by name.
        RemoteItem dir = (RemoteItem)OpenPath(dirpath, create);

        OpenPath(dirpath, create);

        string name = path.Substring(p + 1);

        SftpFile result = (SftpFile)dir.GetFile(name);

        return result;

    }
}
