/*
 * Maps slash-delimited paths onto Google buckets and object keys for the shared storage-provider
 * base. The root folder lists buckets, GetFolderByPath resolves a path to the root, a bucket, or a
 * folder inside a bucket (real or pseudo), and ResolveItem splits a path at its last slash to open
 * the container and fetch the file. TryAddSharedUser checks whether a bucket can be added as
 * shared with the current user.
 */
using StorageProvider = StorageProviderBase;
using StorageEntry = StorageFolder;
using EntryState = CloudNode;
using ContentSource = IOFile;
using ObjectPath = DelimitedPath;
using System;
using System.IO;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.GoogleClient.Data;
using TorbeRo.GoogleClient.Properties;
using Strings;

/// <summary>
///  Accesses objects placed in storage as a listing of directories.
/// </summary>
public class GoogleStorageProvider : StorageProvider
{
    public GoogleStorageProvider(Settings options)
    {
        settings = options;
    }

    protected override StorageEntry CreateRootFolder()
    {
        return new GoogleFolder(settings);
    }

    public bool TryAddSharedUser(string bucketName, bool addBucket, out Exception ex)
    {
        ex = null;

        // A bucket already in the shared list is refused with an explanatory exception.
        if (((GoogleSettings) settings).SharedToMe.Contains(bucketName))
        {
            ex = new Exception(string.Format(Resources.strAlreadyAdded, bucketName));
            return false;
        }

        // A bucket listed under the user's own root, compared case-insensitively in the current
        // culture, is refused because the user owns it.
        foreach (StorageEntry item in CreateRootFolder().GetSubFolders())
        {
            if (((EntryState) item).Name.Equals(bucketName, StringComparison.CurrentCultureIgnoreCase))
            {
                ex = new Exception(string.Format(Resources.strYouAreOwner));
                return false;
            }
        }

        var client = RequestFactory.CreateRequest(settings);
        try
        {
            // Otherwise the result is the bucket's accessibility; any request failure is returned
            // through ex with false.
            return client.IsBucketAccessible(bucketName);
        }
        catch (Exception exception)
        {
            ex = exception;
            return false;
        }
    }

    public StorageEntry CreateChild(string bucketName)
    {
        // The child folder has a null key and gets a freshly built root folder as its parent.
        StorageEntry result = new GoogleFolder(settings, bucketName, null);
        ((EntryState) result).parent = CreateRootFolder();
        return result;
    }

    public override ContentSource ResolveItem(string path, bool ensureExists)
    {
        // For "/bucket/a.txt" the last slash is at 7, giving directory "/bucket" and file name
        // "a.txt"; "bucket" (-1) and "/a.txt" (0) are rejected.
        int lastSlashIndex = path.LastIndexOf('/');
        if (lastSlashIndex <= 0)
        {
            throw new ArgumentException(StringTable.DecodedText375());
        }

        string directoryPath = path.Substring(0, lastSlashIndex);
        var container = (GoogleFolder) OpenPath(directoryPath, ensureExists);
        var result = (StorageFile) container.GetFile(path.Substring(path.LastIndexOf('/')).TrimStart(new[] { '/' }));
        return result;
    }

    public override ContentSource FindItem(string path)
    {
        var f = ResolveItem(path, true);
        if (((EntryState) f).IsDirectory)
        {
            return f;
        }

        throw new FileNotFoundException(StringTable.DecodedText376(), path);
    }

    public override StorageEntry GetFolderByPath(string path)
    {
        var client = RequestFactory.CreateRequest(base.GetSettings());
        var gPath = ObjectPath.Parse(path);
        try
        {
            if (gPath.IsEmpty())
            {
                return GetRootFolder();
            }

            // A path with only a bucket part is checked by a header request; a missing bucket
            // raises Status404Exception, turned into DirectoryNotFoundException below.
            if (gPath.GetRemainder() == null)
            {
                client.GetSingleObjectHeaders(gPath.GetRootPath(), null, null);
                return new BucketClient(base.GetSettings(), gPath.GetRootPath());
            }

            var container = gPath.GetRemainder();
            // The folder key must end with the path delimiter so the listing matches keys under
            // it, not keys that only share its prefix.
            if (!container.EndsWith(StringTable.DecodedText1()))
            {
                container += base.GetSettings().DefaultPathDelimiter;
            }

            InternalListBucketResult objectsList = client.ListBucketPage(gPath.GetRoot(), container, null, 1, null, (CancelToken) null);
            var isPseudoFolder = false;

            // No object under the prefix means the folder does not exist.
            if (objectsList.Objects.Count == 0)
            {
                throw new DirectoryNotFoundException(string.Format(StringTable.dg(), gPath.ToPathString()));
            }

            // If the first key is not the folder key itself, for example "docs/a.txt" under
            // "docs/", no folder marker object exists and the folder is marked virtual.
            if (objectsList.Objects[0].GetKey() != container)
            {
                //this is a pseudo-folder case
                isPseudoFolder = true;
            }

            var googleDirInfo = new GoogleFolder(base.GetSettings(), gPath.GetRoot(), container);
            if (isPseudoFolder)
            {
                ((EntryState) googleDirInfo).SetKind(ObjectType.VirtualFolder);
            }

            return googleDirInfo;
        }
        catch (Exception exception)
        {
            // Only 404 errors become DirectoryNotFoundException; others are rethrown with throw;
            // so their stack trace is kept.
            if (exception is Status404Exception)
            {
                throw new DirectoryNotFoundException(string.Format(StringTable.dg(), gPath.ToPathString()));
            }

            throw;
        }
    }
}
