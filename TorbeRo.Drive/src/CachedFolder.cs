/*
 * Maps the drive's backslash-rooted local paths onto a remote folder tree and serves file-system
 * requests by delegating to a DefaultStore built in the constructor over a local cache directory.
 * Open and create calls return a CachedFile for file data and a NullFileHandle for folders and
 * fresh creations. DecodePath percent-escapes reserved characters in remote names, and EncodePath
 * joins local segments under rootPath with the source's delimiter while undoing those escapes. The
 * owning MountedDrive supplies the drive letter and the version that names the cache folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TorbeRo.Drive.Options;
using TorbeRo.Base;

public class CachedFolder : FolderBase, IPathTranslator
{
    private MountedDrive drive;
    private readonly IDataSource source;
    private string rootPath;
    private readonly DefaultStore store;
    public IDataSource GetStorage()
    {
        return source;
    }
    /// <summary>
    /// Mount point and data source are both required. rootPath always starts with '/': null or
    /// empty gives "/", "data" gives "/data", and "/data" is kept.
    /// </summary>
    public CachedFolder(IDataSource dataSource, string path, CacheSettings settings, MountedDrive mountPoint)
    {
        if (mountPoint == null)
        {
            throw new ArgumentNullException("mountPoint");
        }
        if (dataSource == null)
        {
            throw new ArgumentNullException("driver");
        }
        drive = mountPoint;
        source = dataSource;
        if (string.IsNullOrEmpty(path))
        {
            rootPath = "/";
        }
        else if(!path.StartsWith("/"))
        {
            rootPath = "/" + path;
        }
        else
        {
            rootPath = path;
        }
        var CacheDirectory = CacheOptions.DefaultFileCacheDirectory;
        if (settings != null)
        {
            // DefaultTimeout is a static member of CacheEntry2, so this setting applies to every
            // folder in the process, not only this one.
            CacheEntry2.DefaultTimeout = settings.FolderCacheExpirationTime;
            if (!string.IsNullOrEmpty(settings.FileCacheDirectory))
            {
                CacheDirectory = settings.FileCacheDirectory;
            }
        }
        // Environment variable references in the directory are expanded and the drive's
        // VersionText is appended as a subfolder, e.g. version 0x00020001 gives subfolder "21".
        string CacheDir = Path.Combine(Environment.ExpandEnvironmentVariables(CacheDirectory), drive.VersionText());
        Logger.Info("File cache directory for drive {0}", CacheDir);
        IAccountService accounts = new KeyedEntryStore();
        ICacheClient cacheClient = new CacheFolder(CacheDir, false);
        // Every file operation below is delegated to this store, built over a new KeyedEntryStore
        // and a CacheFolder rooted at CacheDir.
        store = new DefaultStore(this, accounts, cacheClient);
    }
    /// <summary>
    /// Returns the owning drive's letter; before the drive is mounted, GetDriveLetter throws
    /// ApplicationException.
    /// </summary>
    public char GetSession()
    {
        return drive.GetDriveLetter();
    }
    public string GetRootPath()
    {
        return rootPath;
    }
    /// <summary>
    /// Only the exact string "\" counts as the root.
    /// </summary>
    private bool IsRoot(string fileName)
    {
        return fileName == "\\";
    }
    /// <summary>
    /// Joins each non-empty backslash segment onto rootPath with the source's default delimiter,
    /// adding the delimiter only where the text doesn't already end with it. With rootPath "/data"
    /// and a '/' delimiter, "\a\\b" gives "/data/a/b"; with rootPath "/", "\a" gives "/a" with no
    /// doubled slash. Empty input or input not starting with a backslash throws
    /// ArgumentOutOfRangeException, and "\" alone returns rootPath.
    /// </summary>
    private string ToRemotePath(string g)
    {
        if (string.IsNullOrEmpty(g))
        {
            throw new ArgumentOutOfRangeException("remotePath");
        }
        if (!g.StartsWith(@"\"))
        {
            throw new ArgumentOutOfRangeException("remotePath", @"Remote path should start from backlash ('\')");
        }
        string ad = g;
        string[] h = ad.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        string i = rootPath;
        string j = source.GetConfiguration().DefaultPathDelimiter.ToString();
        foreach (string k in h)
        {
            if (!i.EndsWith(j))
            {
                i += j;
            }
            i += k;
        }
        return i;
    }
    /// <summary>
    /// The item is first recorded in the store with its attributes, then a write-mode handle is
    /// returned whose constructor fetches the writer immediately.
    /// </summary>
    public FileHandleBase OpenWrite(string fileName, uint access, uint attributes, uint options)
    {
        store.SaveItem(fileName, attributes);
        return new CachedFile(fileName, store, true);
    }
    /// <summary>
    /// After the store records the item, a NullFileHandle with no folder is returned, so no data
    /// handle is left open by creation.
    /// </summary>
    public IFileHandle CreateFile(string fileName, uint access, uint attributes, uint options)
    {
        store.AddItem(fileName, attributes);
        return new NullFileHandle(null);
    }
    public IFileHandle OpenFile(string fileName, uint access, uint options)
    {
        // The root is answered from the data source directly, without a store lookup.
        if (IsRoot(fileName))
        {
            return new NullFileHandle(source.GetFolder(rootPath, true));
        }
        // Called for its argument checks: a name not starting with a backslash throws
        // ArgumentOutOfRangeException before the store is queried.
        ToRemotePath(fileName);
        IEntry entry = null;
        // An unresolved name is reported as file-not-found; a folder gets an empty handle and a
        // file gets a read-mode CachedFile.
        entry = store.ResolveItem(fileName, (IDriveContext)drive);
        if (entry == null)
        {
            throw ErrorFactory.FileNotFound();
        }
        if (entry.GetInfo().IsDirectory)
        {
            return new NullFileHandle(null);
        }
        return new CachedFile(fileName, store, false);
    }
    public IEnumerator<IEntry> ListItems(string folderPath, string mask)
    {
       return ((StoreBase)store).EnumerateItems(folderPath, mask);
    }

    public IEntry GetItem(string remoteFilePath)
    {
        var entry = store.ResolveItem(remoteFilePath, drive);
        return entry;
    }

    public bool Exists(string remoteFilePath)
    {
        return store.Exists(remoteFilePath, drive);
    }

    /// <summary>
    /// Both access checks return true for every name.
    /// </summary>
    public bool CanRead(string fileName)
    {
        return true;
    }
    public bool CanWrite(string fileName)
    {
        return true;
    }
    /// <summary>
    /// Deletes, moves and copies go straight to the store, with the drive passed as context.
    /// </summary>
    public void DeleteItem(string fileName)
    {
        store.DeleteItem(fileName, drive);
    }

    public void DeleteDirectory(string fileName)
    {
        store.RemoveAsync(fileName, drive);
    }

    public void Flush()
    {
    }

    public void MoveItem(string remoteFilePath, string localFilePath)
    {
        store.Move(remoteFilePath, localFilePath, drive);
    }
    public void CopyItem(string localFilePath, string remoteFilePath)
    {
        store.CopyItem(localFilePath, remoteFilePath, drive);
    }
    /// <summary>
    /// Uses the same joining as ToRemotePath, but each segment first goes through UnescapeName:
    /// with rootPath "/" and a '/' delimiter, "\a%3Ab" gives "/a:b".
    /// </summary>
    public string EncodePath(string g)
    {
        if (string.IsNullOrEmpty(g))
        {
            throw new ArgumentOutOfRangeException("remotePath");
        }
        if (!g.StartsWith(@"\"))
        {
            throw new ArgumentOutOfRangeException("remotePath", @"Remote path should start from backlash ('\')");
        }
        string ad = g;
        string[] h = ad.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        string i = rootPath;
        string j = source.GetConfiguration().DefaultPathDelimiter.ToString();
        foreach (string k in h)
        {
            if (!i.EndsWith(j))
            {
                i += j;
            }
            i += UnescapeName(k);
        }
        return i;
    }
    /// <summary>
    /// Runs a remote name through EscapeName; ListedItem.Create applies this to every listed name.
    /// </summary>
    public string DecodePath(string g)
    {
        return EscapeName(g);
    }
    /// <summary>
    /// Reverses EscapeName one character at a time: a '%' followed by one of the recognised
    /// two-digit codes (hex letters in either case) becomes the character EscapeName escaped, and
    /// any other '%' sequence is copied unchanged. For example, "a%3Ab%2E" gives 'a', then ':' from
    /// %3A, then 'b', then '.' from the trailing %2E, so "a:b.".
    /// </summary>
    private string UnescapeName(string g)
    {
        var builder = new StringBuilder(g.Length);
        for (int i = 0; i < g.Length; i++)
        {
            // A '%' with fewer than two characters after it can't start an escape and is copied as
            // is, which also keeps the g[i + 2] reads below in range; in "ab%4" the '%' is at i =
            // 2 and 4 - 2 = 2, so it stays literal.
            if (g[i] != '%' || (g.Length - i) <= 2)
            {
                builder.Append(g[i]);
                continue;
            }
            char chr = g[i + 1];
            switch (chr)
            {
                // %00 to %0F decode to U+0000 to U+000F, the two-digit form EscapeName writes for
                // control characters.
                case '0':
                    {
                        char ch2 = char.ToUpper(g[i + 2]);
                        switch (ch2)
                        {
                            case '0':
                                {
                                    builder.Append('\0');
                                    i += 2;
                                    continue;
                                }
                            case '1':
                                {
                                    builder.Append('\x0001');
                                    i += 2;
                                    continue;
                                }
                            case '2':
                                {
                                    builder.Append('\x0002');
                                    i += 2;
                                    continue;
                                }
                            case '3':
                                {
                                    builder.Append('\x0003');
                                    i += 2;
                                    continue;
                                }
                            case '4':
                                {
                                    builder.Append('\x0004');
                                    i += 2;
                                    continue;
                                }
                            case '5':
                                {
                                    builder.Append('\x0005');
                                    i += 2;
                                    continue;
                                }
                            case '6':
                                {
                                    builder.Append('\x0006');
                                    i += 2;
                                    continue;
                                }
                            case '7':
                                {
                                    builder.Append('\a');
                                    i += 2;
                                    continue;
                                }
                            case '8':
                                {
                                    builder.Append('\b');
                                    i += 2;
                                    continue;
                                }
                            case '9':
                                {
                                    builder.Append('\t');
                                    i += 2;
                                    continue;
                                }
                            case 'A':
                                {
                                    builder.Append('\n');
                                    i += 2;
                                    continue;
                                }
                            case 'B':
                                {
                                    builder.Append('\v');
                                    i += 2;
                                    continue;
                                }
                            case 'C':
                                {
                                    builder.Append('\f');
                                    i += 2;
                                    continue;
                                }
                            case 'D':
                                {
                                    builder.Append('\r');
                                    i += 2;
                                    continue;
                                }
                            case 'E':
                                {
                                    builder.Append('\x000E');
                                    i += 2;
                                    continue;
                                }
                            case 'F':
                                {
                                    builder.Append('\x000F');
                                    i += 2;
                                    continue;
                                }
                        }
                        // For an unknown second digit, "%0" is copied and i moves only past the
                        // '0', so the loop's own increment resumes at the third character, which
                        // is then handled normally; "%0G" stays "%0G".
                        builder.Append("%0");
                        i++;
                        continue;
                    }
                // %10 to %1F decode to U+0010 to U+001F.
                case '1':
                    {
                        char ch3 = char.ToUpper(g[i + 2]);
                        switch (ch3)
                        {
                            case '0':
                                {
                                    builder.Append('\x0010');
                                    i += 2;
                                    continue;
                                }
                            case '1':
                                {
                                    builder.Append('\x0011');
                                    i += 2;
                                    continue;
                                }
                            case '2':
                                {
                                    builder.Append('\x0012');
                                    i += 2;
                                    continue;
                                }
                            case '3':
                                {
                                    builder.Append('\x0013');
                                    i += 2;
                                    continue;
                                }
                            case '4':
                                {
                                    builder.Append('\x0014');
                                    i += 2;
                                    continue;
                                }
                            case '5':
                                {
                                    builder.Append('\x0015');
                                    i += 2;
                                    continue;
                                }
                            case '6':
                                {
                                    builder.Append('\x0016');
                                    i += 2;
                                    continue;
                                }
                            case '7':
                                {
                                    builder.Append('\x0017');
                                    i += 2;
                                    continue;
                                }
                            case '8':
                                {
                                    builder.Append('\x0018');
                                    i += 2;
                                    continue;
                                }
                            case '9':
                                {
                                    builder.Append('\x0019');
                                    i += 2;
                                    continue;
                                }
                            case 'A':
                                {
                                    builder.Append('\x001A');
                                    i += 2;
                                    continue;
                                }
                            case 'B':
                                {
                                    builder.Append('\x001B');
                                    i += 2;
                                    continue;
                                }
                            case 'C':
                                {
                                    builder.Append('\x001C');
                                    i += 2;
                                    continue;
                                }
                            case 'D':
                                {
                                    builder.Append('\x001D');
                                    i += 2;
                                    continue;
                                }
                            case 'E':
                                {
                                    builder.Append('\x001E');
                                    i += 2;
                                    continue;
                                }
                            case 'F':
                                {
                                    builder.Append('\x001F');
                                    i += 2;
                                    continue;
                                }
                        }
                        builder.Append("%1");
                        i++;
                        continue;
                    }
                // Under %2, the codes %22, %2A and %2F decode anywhere, while %20 and %2E decode
                // only as the last three characters of the name.
                case '2':
                    {
                        char ch4 = char.ToUpper(g[i + 2]);
                        switch (ch4)
                        {
                            case '2':
                                {
                                    builder.Append('"');
                                    i += 2;
                                    continue;
                                }
                            case 'A':
                                {
                                    builder.Append('*');
                                    i += 2;
                                    continue;
                                }
                            case 'F':
                                {
                                    builder.Append('/');
                                    i += 2;
                                    continue;
                                }
                            case '0':
                                {
                                    // A space is decoded only at the end, matching EscapeName,
                                    // which escapes a space only there: "a%20" gives "a " but
                                    // "a%20b" keeps "%20".
                                    if (i == (g.Length - 3))
                                    {
                                        builder.Append(' ');
                                    }
                                    else
                                    {
                                        builder.Append("%20");
                                    }
                                    i += 2;
                                    continue;
                                }
                            case 'E':
                                {
                                    // The same end-only rule applies to '.', and the mid-name form
                                    // is rebuilt from g[i + 2] so the case of the 'E' is kept:
                                    // "a%2eb" stays "a%2eb".
                                    if (i == (g.Length - 3))
                                    {
                                        builder.Append('.');
                                    }
                                    else
                                    {
                                        builder.Append("%2").Append(g[i + 2]);
                                    }
                                    i += 2;
                                    continue;
                                }
                        }
                        // Any other digit after %2 keeps "%2", and decoding resumes at the
                        // following character.
                        builder.Append("%2");
                        i++;
                        continue;
                    }
                // %3A, %3C, %3E and %3F decode to ':', '<', '>' and '?'.
                case '3':
                    {
                        switch (char.ToUpper(g[i + 2]))
                        {
                            case 'A':
                                {
                                    builder.Append(':');
                                    i += 2;
                                    continue;
                                }
                            case 'C':
                                {
                                    builder.Append('<');
                                    i += 2;
                                    continue;
                                }
                            case 'E':
                                {
                                    builder.Append('>');
                                    i += 2;
                                    continue;
                                }
                            case 'F':
                                {
                                    builder.Append('?');
                                    i += 2;
                                    continue;
                                }
                        }
                        builder.Append("%3");
                        i++;
                        continue;
                    }
                // %5C is the only code under %5, and %7C is the only one under %7.
                case '5':
                    {
                        char ch5 = char.ToUpper(g[i + 2]);
                        if (ch5 == 'C')
                        {
                            builder.Append('\\');
                            i += 2;
                            continue;
                        }
                        builder.Append("%5");
                        i++;
                        continue;
                    }
                case '7':
                    {
                        char ch6 = char.ToUpper(g[i + 2]);
                        if (ch6 == 'C')
                        {
                            builder.Append('|');
                            i += 2;
                            continue;
                        }
                        builder.Append("%7");
                        i++;
                        continue;
                    }
            }
            // A first digit other than 0, 1, 2, 3, 5 or 7 leaves the '%' as is, and the following
            // characters are copied one by one, so "%41" is unchanged.
            builder.Append('%');
        }
        return builder.ToString();
    }
    /// <summary>
    /// Percent-escapes control characters and &lt; &gt; : " / \ | ? * as '%' plus two uppercase hex
    /// digits, plus a space or dot in last position, and copies everything else. For example,
    /// "a:b." gives "a%3Ab%2E", which UnescapeName turns back into "a:b.".
    /// </summary>
    private string EscapeName(string g)
    {
        var builder = new StringBuilder(g.Length);
        for (int i = 0; i < g.Length; i++)
        {
            char chr = g[i];
            // Control characters U+0000 to U+001F are escaped here, as "%00" to "%1F".
            if (chr <= '\x001F')
            {
                // X2 pads to two digits, so a tab (9) becomes "%09" and U+001F becomes "%1F".
                builder.AppendFormat("%{0:X2}", (int)chr);
                continue;
            }
            char chr2 = chr;
            switch (chr2)
            {
                case '<':
                    {
                        builder.Append("%3C");
                        continue;
                    }
                case '>':
                    {
                        builder.Append("%3E");
                        continue;
                    }
                case ':':
                    {
                        builder.Append("%3A");
                        continue;
                    }
                case '"':
                    {
                        builder.Append("%22");
                        continue;
                    }
                case '/':
                    {
                        builder.Append("%2F");
                        continue;
                    }
                case '\\':
                    {
                        builder.Append("%5C");
                        continue;
                    }
                case '|':
                    {
                        builder.Append("%7C");
                        continue;
                    }
                case '?':
                    {
                        builder.Append("%3F");
                        continue;
                    }
                case '*':
                    {
                        builder.Append("%2A");
                        continue;
                    }
            }
            // Only the last character is tested for space or dot: "a. b." gives "a. b%2E".
            if (i == (g.Length - 1))
            {
                if (chr == ' ' || chr == '.')
                {
                    builder.AppendFormat("%{0:X2}", (int)chr);
                    continue;
                }
            }
            builder.Append(chr);
        }
        return builder.ToString();
    }
    /// <summary>
    /// The letter is not used; assigning a drive letter only flushes the store.
    /// </summary>
    public void RefreshCache(char letter)
    {
        store.Flush();
    }
}
