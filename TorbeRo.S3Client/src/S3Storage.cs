/*
 * Storage provider for S3-style accounts. It holds the account settings, a lookup of region
 * bindings and a shared-group provider, and it builds a new storage or CloudFront client from
 * itself or its settings for each call. The constructor fills the region lookup according to the
 * cloud type. The folder and file methods resolve paths through the folders opened by OpenPath.
 * CalculateMultipartSize is a static helper that picks an upload part size from the file size.
 */
using BucketLocation = IndiaRegion;
using ServiceProviderBase = CredentialProvider;
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Properties;
using App.Strings;
using TorbeRo.S3Client.Core;

public class S3Storage : StorageProviderBase
{
    /// <summary>
    /// Name lookup exposed by GetProvidersByName; it starts empty.
    /// </summary>
    Dictionary<string, Binding> m_data;
    /// <summary>
    /// Region lookup; it stays null unless the cloud type is AwsIndia or OpenStack, or a derived
    /// class sets it.
    /// </summary>
    Dictionary<KeyBase, Binding> m_locations;
    /// <summary>
    /// Returned by GetServiceProvider; GetProviderRoots expects it to be a SharedGroupProvider.
    /// </summary>
    ServiceProviderBase m_filteredListClient;

    /// <summary>
    /// The settings must be stored before FillIndianRegions runs, because that method reads
    /// CloudType from them.
    /// </summary>
    public S3Storage(Settings setting) : base()
    {
        m_data = new Dictionary<string, Binding>();
        m_settings = setting;

        m_filteredListClient = new SharedGroupProvider(this, setting.SGSettings);
        FillIndianRegions();
    }
    /// <summary>The account settings (005's StorageProviderBase field).</summary>
    private Settings m_settings
    {
        get { return settings; }
        set { settings = value; }
    }

    /// <summary>The folder at the path, listed anew when reload is set.</summary>
    public StorageFolder GetFolderByPath(string path, bool reload)
    {
        return OpenPath(path, reload);
    }

    /// <summary>
    /// Uses the cached listing; the two-argument overload with reload set lists the folder again.
    /// </summary>
    public override StorageFolder GetFolderByPath(string path)
    {
        return OpenPath(path, false);
    }

    /// <summary>
    /// Hides the base GetSettings and casts the stored settings, so it throws InvalidCastException
    /// when they are not an S3SettingsBase.
    /// </summary>
    public new S3SettingsBase GetSettings()
    {
        return (S3SettingsBase)m_settings;
    }
    /// <summary>
    /// Each call builds a new root CloudFolder over the same settings.
    /// </summary>
    protected override StorageFolder CreateRootFolder()
    {
        return new CloudFolder(this, m_settings);
    }
    internal Dictionary<string, Binding> GetProvidersByName()
    {
        return m_data;
    }
    private void SetProvidersByName(Dictionary<string, Binding> value)
    {
        m_data = value;
    }
    /// <summary>
    /// AwsIndia gets nine region bindings keyed by LocationResult with that type's comparer.
    /// OpenStack gets a single UnsupportedBinding under the default connection mode. Other cloud
    /// types leave m_locations unset.
    /// </summary>
    private void FillIndianRegions()
    {
        if (m_settings.CloudType == CloudType.AwsIndia)
        {
            SetProvidersByLocation(new Dictionary<KeyBase, Binding>(LocationResult.CreateComparer()));
            KeyBase lp = new LocationResult(BucketLocation.Mumbai);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString543(), StringTable.GetString544());
            lp = new LocationResult(BucketLocation.Hyderabad);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString545(), StringTable.GetString546());
            lp = new LocationResult(BucketLocation.Bangalore);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString547(), StringTable.GetString548());
            lp = new LocationResult(BucketLocation.NorthCalifornia);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString541(), StringTable.GetString542());
            lp = new LocationResult(BucketLocation.Ireland);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString539(), StringTable.GetString540());
            lp = new LocationResult(BucketLocation.Singapore);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString535(), StringTable.GetString536());
            lp = new LocationResult(BucketLocation.Tokyo);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString537(), StringTable.GetString538());
            lp = new LocationResult(BucketLocation.Chennai);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString1607(), StringTable.GetString1469());
            lp = new LocationResult(BucketLocation.Sydney);
            GetProvidersByLocation()[lp] = new RegionStorageProvider(lp, StringTable.GetString1608(), StringTable.GetString1471());
        }
        else if (m_settings.CloudType == CloudType.OpenStack)
        {
            SetProvidersByLocation(new Dictionary<KeyBase, Binding>(CodedKey.CreateComparer()));
            KeyBase lp = new CodedKey(ConnectionMode.Default);
            GetProvidersByLocation()[lp] = new UnsupportedBinding(lp, StringTable.GetString1609(), StringTable.GetString533());
        }
    }
    public Dictionary<KeyBase, Binding> GetProvidersByLocation()
    {
        return m_locations;
    }
    protected void SetProvidersByLocation(Dictionary<KeyBase, Binding> value)
    {
        m_locations = value;
    }

    public ServiceProviderBase GetServiceProvider()
    {
        return m_filteredListClient;
    }
    private void SetServiceProvider(ServiceProviderBase value)
    {
        m_filteredListClient = value;
    }
    public string [] GetProviderRoots()
    {
        // The cast throws if the service provider is anything other than a SharedGroupProvider.
        SharedGroupProvider origSubClient = (SharedGroupProvider)GetServiceProvider();
        return origSubClient.GetSgConfigurations();
    }

    /// <summary>
    /// Returns false, with a message in exception, when driveId is already in SharedToMe or matches
    /// a root folder's ID ignoring case; otherwise returns true with exception null.
    /// </summary>
    public bool TryAddShare(string driveId, bool filterChecked, out Exception exception)
    {
        exception = null;
        if (((S3SettingsBase)m_settings).SharedToMe.Contains(driveId))
        {
            exception = new Exception(string.Format(Resources.strAlreadyAdded, driveId));
            return false;
        }
        foreach (IParentItem item in ((IParentItem)GetRootFolder()).GetFolders(null))
        {
            if (((CloudNode)item).ID().Equals(driveId, StringComparison.CurrentCultureIgnoreCase))
            {
                exception = new Exception(string.Format(Resources.strYouAreOwner));
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// The new item's parent is a fresh root from CreateRootFolder, not the root returned by
    /// GetRootFolder.
    /// </summary>
    public IParentItem CreateFolder(string driveId)
    {
        IParentItem drive = new BucketItem(this, driveId);
        ((CloudNode)drive).parent = CreateRootFolder();
        return drive;
    }

    /// <summary>
    /// Creates a new storage client for each call and returns its CreateLogStream result;
    /// GetItemInfo does the same with CreateLogUploader.
    /// </summary>
    public StreamingLogImportTask ListObjects(string bucket, string key, string webRedirectLocation, string storageClass, bool useEncryption)
    {
        StorageClient client = S3ClientFactory.CreateClient(this);
        return client.CreateLogStream(bucket, key, webRedirectLocation, storageClass, useEncryption);
    }

    public LogImportTask GetItemInfo(string bucket, string key, string target)
    {
        StorageClient client = S3ClientFactory.CreateClient(this);
        return client.CreateLogUploader(bucket, key, target);
    }

    /// <summary>
    /// Splits the path at the last delimiter: with '/' as the delimiter, 'bucket/a/b.txt' gives
    /// index 8, folder 'bucket/a' and name 'b.txt'. An index of 0 or below, meaning no delimiter or
    /// one only at the start, throws ArgumentException. The cast requires the file to be an
    /// S3FileItem.
    /// </summary>
    public override IOFile ResolveItem(string path, bool reload)
    {
        int idx = path.LastIndexOf(m_settings.DefaultPathDelimiter);
        if (idx <= 0)
            throw new ArgumentException(string.Format(StringTable.GetString531(), path));
        string folderPath = path.Substring(0, idx);
        CloudFolder folder = (CloudFolder)GetFolderByPath(folderPath, reload);
        string fileName = path.Substring(idx + 1);
        S3FileItem file = (S3FileItem)folder.GetFile(fileName);
        return file;
    }

    public override IOFile FindItem(string path)
    {
        int idx = path.LastIndexOf(m_settings.DefaultPathDelimiter);
        if (idx <= 0)
            throw new ArgumentException(StringTable.GetString1610());
        string folderPath = path.Substring(0, idx);
        // Unlike ResolveItem, this always reloads the folder and matches the name through
        // ListFiles. No match throws FileNotFoundException, and several matches return the first.
        CloudFolder folder = (CloudFolder)GetFolderByPath(folderPath, true);
        string fileName = path.Substring(idx + 1);
        List<S3FileItem> files = folder.ListFiles(fileName, true);
        if (files.Count == 0)
            throw new FileNotFoundException(StringTable.GetString1611(), path);
        return files[0];
    }

    public OriginAccessIdentity GetProviderInfo(string id)
    {
        // A new CloudFront client is built from the settings on each call.
        CloudFrontApi api = S3ClientFactory.CreateSigner(m_settings);
        return api.GetOriginAccessIdentityConfig(id);
    }

    public Dictionary<string, OriginAccessIdentity2> GetProviderDescriptors()
    {
        CloudFrontApi api = S3ClientFactory.CreateSigner(m_settings);
        return api.ListOriginAccessIdentities();
    }

    /// <summary>
    /// Returns the part size for a multipart upload, sized so that fileSize plus 5% fits in at most
    /// 10000 parts. If the configured ChunkSize already covers that, ChunkSize is returned
    /// unchanged. Otherwise the size starts at 10 MiB and grows in 5 MiB steps until 10000 parts
    /// fit, and a warning is logged.
    /// </summary>
    public static long CalculateMultipartSize(long fileSize, string fileName)
    {
        long res = (long)(fileSize * 1.05);
        if (res < ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSize * 10000L)
            return ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.ChunkSize;

        // Example: a 200 GiB file gives res 225485783040. Twenty MiB times 10000 is 209715200000,
        // which is too small, so the loop stops at 25 MiB (26214400 bytes), provided ChunkSize
        // times 10000 is below res.
        long step = 1024 * 1024 * 10;
        while (res > step * 10000)
        {
            step += (5 * 1024 * 1024);
        }
        LogFacade.WarnFormat3(StringTable.GetString1612(), fileName, fileSize, step / 1024);
        return step;
    }
}
