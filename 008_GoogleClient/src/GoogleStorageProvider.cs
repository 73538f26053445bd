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
        BnO = options;
    }

    protected override StorageEntry CreateRootEntry()
    {
        return new GoogleFolder(BnO);
    }

    /// <summary>
    /// Returns false with ex set when the bucket is already in the shared list, when the user owns
    /// it, or when the service call fails. Otherwise it returns the service result.
    /// </summary>
    public bool TryAddSharedUser(string bucketName, bool addBucket, out Exception ex)
    {
        ex = null;

        if (((GoogleSettings) BnO).SharedToMe.Contains(bucketName))
        {
            ex = new Exception(string.Format(Resources.strAlreadyAdded, bucketName));
            return false;
        }

        foreach (StorageEntry item in CreateRootEntry().C())
        {
            // Owned buckets are compared case-insensitively by name.
            if (((EntryState) item).Cq().Equals(bucketName, StringComparison.CurrentCultureIgnoreCase))
            {
                ex = new Exception(string.Format(Resources.strYouAreOwner));
                return false;
            }
        }

        var client = RequestFactory.CreateRequest(BnO);
        try
        {
            return client.a(bucketName);
        }
        catch (Exception exception)
        {
            ex = exception;
            return false;
        }
    }

    public StorageEntry CreateChild(string bucketName)
    {
        // Links the bucket entry to a fresh root entry as its parent.
        StorageEntry result = new GoogleFolder(BnO, bucketName, null);
        ((EntryState) result).BlC = CreateRootEntry();
        return result;
    }

    public override ContentSource ResolveFileNode(string path, bool ensureExists)
    {
        // A path with no slash, or with its only slash at index 0, has no bucket part and is
        // rejected.
        int lastSlashIndex = path.LastIndexOf('/');
        if (lastSlashIndex <= 0)
        {
            throw new ArgumentException(StringTable.DecodedText375());
        }

        string directoryPath = path.Substring(0, lastSlashIndex);
        var container = (GoogleFolder) fw(directoryPath, ensureExists);
        // The text after the last slash is the file name. For example, "bucket/dir/a.txt" resolves
        // "a.txt" inside the "bucket/dir" folder.
        var result = (StorageFile) container.di(path.Substring(path.LastIndexOf('/')).TrimStart(new[] { '/' }));
        return result;
    }

    public override ContentSource GetExistingFile(string path)
    {
        var f = ResolveFileNode(path, true);
        // Throws FileNotFoundException when the resolved node is not reported as existing.
        if (((EntryState) f).CQ())
        {
            return f;
        }

        throw new FileNotFoundException(StringTable.DecodedText376(), path);
    }

    public override StorageEntry OpenFolder(string path)
    {
        var client = RequestFactory.CreateRequest(base.A());
        var gPath = ObjectPath.A(path);
        try
        {
            if (gPath.FV())
            {
                return a();
            }

            if (gPath.b() == null)
            {
                // A path with only a bucket part is checked with a request; a missing bucket
                // surfaces as DirectoryNotFoundException through the catch below.
                client.C(gPath.a(), null, null);
                return new BucketClient(base.A(), gPath.a());
            }

            var container = gPath.b();
            // Prefixes are matched with a trailing delimiter, so a folder "a" does not also match
            // objects under "ab/".
            if (!container.EndsWith(StringTable.DecodedText1()))
            {
                container += base.A().DefaultPathDelimiter;
            }

            // Requests a single object, which is enough to tell whether the prefix exists.
            InternalListBucketResult objectsList = client.A(gPath.B(), container, null, 1, null, (CancelToken) null);
            var isPseudoFolder = false;

            if (objectsList.Objects.Count == 0)
            {
                throw new DirectoryNotFoundException(string.Format(StringTable.dg(), gPath.Fu()));
            }

            // When the first object is not the folder marker itself, the folder exists only as a
            // prefix shared by other objects, and the entry is flagged as a pseudo-folder.
            if (objectsList.Objects[0].A() != container)
            {
                //this is a pseudo-folder case
                isPseudoFolder = true;
            }

            var googleDirInfo = new GoogleFolder(base.A(), gPath.B(), container);
            if (isPseudoFolder)
            {
                ((EntryState) googleDirInfo).a(ObjectType.PseudoFolderObject);
            }

            return googleDirInfo;
        }
        catch (Exception exception)
        {
            // A 404 from the service becomes DirectoryNotFoundException. Every other error is
            // rethrown unchanged.
            if (exception is Status404Exception)
            {
                throw new DirectoryNotFoundException(string.Format(StringTable.dg(), gPath.Fu()));
            }

            throw;
        }
    }
}
