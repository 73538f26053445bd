/*
 * Builds a storage provider from a settings object by checking its runtime type in a fixed order.
 * The first matching check wins, and settings of any other type yield null. The using aliases give
 * the provider types the names used below.
 */
using TorbeRo.Client.Options;
using CloudInstance = StorageProviderBase;
using PhysicalFileProvider = LocalInstance;
using S3Provider = S3Storage;
using OpenStackProvider = CloudProvider;
using NirvanixProvider = NirvanixFolderProvider;
using AzureProvider = AzureFileSystemProvider;
using GoogleProvider = GoogleStorageProvider;

public class StorageProviderFactory
{
    public static CloudInstance CreateProvider(Settings settings)
    {
        // A settings object that passes several of these checks gets the provider of the earliest
        // one.
        if (settings is PhysicalFileSettings) return new PhysicalFileProvider(settings);
        if (settings is S3SettingsBase) return new S3Provider(settings);
        // Only this provider takes the settings cast to its own type; the others receive the base
        // Settings.
        if (settings is OpenStackSettings) return new OpenStackProvider((OpenStackSettings)settings);
        if (settings is NirvanixSettings) return new NirvanixProvider(settings);
        if (settings is AzureSettings) return new AzureProvider(settings);
        if (settings is GoogleSettings) return new GoogleProvider(settings);
        return null;
    }
}
