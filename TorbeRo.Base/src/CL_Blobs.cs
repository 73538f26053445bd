/*
 * Holds the value types a storage client builds from XML listings, plus the constants its requests
 * are checked against. FormatValidator accepts a method string only if it matches one of five of
 * its verb constants, and HeaderNames gathers header keys into required and optional arrays.
 * BucketListing.Parse moves an XmlReader forward, passing each owner element to ACLPrincipal.Parse
 * and each bucket element to BucketInfo.Parse. Each of those reads the same reader up to its own
 * closing tag, and ObjectEntry.Parse works the same way for contents elements. The group principal
 * types pin IsGroup to true, and the two LockBase types wrap either an in-process monitor or a
 * named mutex keyed by a file path.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Properties;
#endregion

public static class FormatValidator
{
    /// <summary>
    /// Succeeds silently when the method equals AllowedVerb1 through AllowedVerb5 by
    /// CollectionHelper.Contains; otherwise it throws a ClientLibException whose resource message
    /// is formatted with the rejected value. Only those five constants are passed to the check.
    /// </summary>
    public static void ValidateMethod(string method)
    {
        if (!CollectionHelper.Contains(method, AllowedVerb1, AllowedVerb5, AllowedVerb3, AllowedVerb2, AllowedVerb4))
        {
            throw ClientLibException.Create(Resources.strFormatInvalidMethod, method);
        }
    }

    /// <summary>
    /// These are static readonly fields filled from resource calls when the type initialises, so
    /// their values are fixed for the process lifetime.
    /// </summary>
    public static readonly string AllowedVerb1 = Strings.Messages.AllowedVerb1();
    public static readonly string AllowedVerb2 = Strings.Messages.AllowedVerb2();
    public static readonly string AllowedVerb3 = Strings.Messages.AllowedVerb3();
    public static readonly string AllowedVerb4 = Strings.Messages.AllowedVerb4();
    public static readonly string AllowedVerb5 = Strings.Messages.AllowedVerb5();
    public static readonly string AllowedVerb6 = Strings.Messages.AllowedVerb6();
    public static readonly string AllowedVerb7 = Strings.Messages.AllowedVerb7();
    public static readonly string AllowedVerb8 = Strings.Messages.AllowedVerb8();
}

public static class HeaderNames
{
    public static readonly string HeaderKey01 = Strings.Messages.HeaderKey01();
    public static readonly string HeaderKey02 = Strings.Messages.HeaderKey02();
    public static readonly string HeaderKey03 = Strings.Messages.HeaderKey03();
    public static readonly string HeaderKey04 = Strings.Messages.HeaderKey04();
    public static readonly string HeaderKey05 = Strings.Messages.HeaderKey05();
    public static readonly string HeaderKey06 = Strings.Messages.HeaderKey06();
    public static readonly string HeaderKey07 = Strings.Messages.HeaderKey07();
    public static readonly string HeaderKey08 = Strings.Messages.HeaderKey08();
    public static readonly string HeaderKey09 = Strings.Messages.HeaderKey09();
    public static readonly string HeaderKey10 = Strings.Messages.HeaderKey10();
    public static readonly string HeaderKey11 = Strings.Messages.HeaderKey11();
    public static readonly string HeaderKey12 = Strings.Messages.HeaderKey12();
    public static readonly string HeaderKey13 = Strings.Messages.HeaderKey13();
    public static readonly string HeaderKey14 = Strings.Messages.HeaderKey14();
    public static readonly string HeaderKey15 = Strings.Messages.HeaderKey15();
    public static readonly string HeaderKey16 = Strings.Messages.HeaderKey16();
    public static readonly string HeaderKey17 = Strings.Messages.HeaderKey17();
    public static readonly string HeaderKey18 = Strings.Messages.HeaderKey18();
    public static readonly string HeaderKey19 = Strings.Messages.HeaderKey19();
    public static readonly string HeaderKey20 = Strings.Messages.TagETag();
    public static readonly string HeaderKey21 = Strings.Messages.HeaderKey21();
    public static readonly string HeaderKey22 = Strings.Messages.HeaderKey22();
    public static readonly string HeaderKey23 = Strings.Messages.HeaderKey23();
    public static readonly string HeaderKey24 = Strings.Messages.HeaderKey24();
    public static readonly string HeaderKey25 = Strings.Messages.HeaderKey25();
    public static readonly string HeaderKey26 = Strings.Messages.HeaderKey26();
    public static readonly string HeaderKey27 = Strings.Messages.HeaderKey27();
    public static readonly string HeaderKey28 = Strings.Messages.HeaderKey28();
    public static readonly string HeaderKey29 = Strings.Messages.HeaderKey29();
    public static readonly string HeaderKey30 = Strings.Messages.HeaderKey30();
    public static readonly string HeaderKey31 = Strings.Messages.HeaderKey31();
    public static readonly string HeaderKey32 = Strings.Messages.HeaderKey32();
    public static readonly string HeaderKey33 = Strings.Messages.HeaderKey33();
    public static readonly string HeaderKey34 = Strings.Messages.HeaderKey34();
    public static readonly string HeaderKey35 = Strings.Messages.HeaderKey35();
    public static readonly string HeaderKey36 = Strings.Messages.HeaderKey36();
    public static readonly string HeaderKey37 = Strings.Messages.HeaderKey37();
    public static readonly string HeaderKey38 = Strings.Messages.HeaderKey38();
    public static readonly string HeaderKey39 = Strings.Messages.HeaderKey39();
    public static readonly string HeaderKey40 = Strings.Messages.HeaderKey40();
    public static readonly string HeaderKey41 = Strings.Messages.HeaderKey41();
    public static readonly string HeaderKey42 = Strings.Messages.HeaderKey42();
    public static readonly string HeaderKey43 = Strings.Messages.HeaderKey43();
    public static readonly string HeaderKey44 = Strings.Messages.HeaderKey44();
    public static readonly string HeaderKey45 = Strings.Messages.HeaderKey45();
    public static readonly string HeaderKey46 = Strings.Messages.HeaderKey46();
    public static readonly string HeaderKey47 = Strings.Messages.HeaderKey47();
    public static readonly string HeaderKey48 = Strings.Messages.HeaderKey48();
    public static readonly string HeaderKey49 = Strings.Messages.HeaderKey49();

    /// <summary>
    /// Static initializers run in textual order, so this array and OptionalHeaders must stay below
    /// the HeaderKey fields they read; moving them above would capture nulls.
    /// </summary>
    public static readonly string[] RequiredHeaders =
    {
        HeaderKey01, HeaderKey02, HeaderKey03, HeaderKey04, HeaderKey08, HeaderKey09,
        HeaderKey19, HeaderKey21, HeaderKey23, HeaderKey24, HeaderKey25, HeaderKey26,
        HeaderKey27, HeaderKey28, HeaderKey29, HeaderKey32, HeaderKey33, HeaderKey35,
        HeaderKey36, HeaderKey37, HeaderKey39, HeaderKey42, HeaderKey43, HeaderKey45
    };

    public static readonly string[] OptionalHeaders =
    {
        HeaderKey05, HeaderKey06, HeaderKey07, HeaderKey09, HeaderKey10, HeaderKey11,
        HeaderKey12, HeaderKey13, HeaderKey14, HeaderKey15, HeaderKey16, HeaderKey17,
        HeaderKey18, HeaderKey19, HeaderKey20, HeaderKey22, HeaderKey30, HeaderKey31,
        HeaderKey33, HeaderKey34, HeaderKey38, HeaderKey40, HeaderKey41, HeaderKey44,
        HeaderKey45, HeaderKey46, HeaderKey47
    };
}

/// <summary>
/// Immutable pair of strings, set once in the constructor and exposed read-only.
/// </summary>
public class NamePair
{
    private readonly string _First;
    private readonly string _Second;

    public NamePair(string first, string second)
    {
        _First = first;
        _Second = second;
    }

    public string First
    {
        get { return _First; }
    }

    public string Second
    {
        get { return _Second; }
    }
}

public class BucketInfo
{
    protected readonly string BucketName;
    protected readonly DateTime CreatedUtc;

    public BucketInfo(string name, DateTime creationDate)
    {
        BucketName = name;
        CreatedUtc = creationDate;
    }

    public string GetBucketName()
    {
        return BucketName;
    }

    public DateTime GetCreatedUtc()
    {
        return CreatedUtc;
    }

    /// <summary>
    /// Reads forward from the reader's current position until the closing bucket tag and builds a
    /// BucketInfo from the name and creation-date elements. Elements it does not recognise are
    /// skipped, and names are compared case-sensitively against the resource tags. A missing name
    /// stays null and a missing date stays DateTime.MinValue. If the stream ends before the closing
    /// tag, it throws instead of returning a partial result.
    /// </summary>
    public static BucketInfo Parse(XmlReader reader)
    {
        string name = null;
        DateTime crDate = DateTime.MinValue;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == Strings.Messages.TagName())
                {
                    name = CollectionHelper.GetValue(reader);
                }
                else if (reader.Name == Strings.Messages.TagCreationDate())
                {
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it cannot read, which aborts the whole listing parse.
                    crDate = DateTime.Parse(CollectionHelper.GetValue(reader));
                }
            }

            // The check sits outside the element branch because the closing tag arrives as a
            // separate EndElement node.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Strings.Messages.TagBucket())
            {
                return new BucketInfo(name, crDate);
            }
        }

        throw ClientLibException.Create(Resources.strFailedParseBucket);
    }
}

/// <summary>
/// Group principal identified only by its id. The base receives a null uri, the given name and
/// true.
/// </summary>
public class SecurityGroup : ACLPrincipal
{
    private string _ID;

    public SecurityGroup() : base(null, null, true)
    {
    }

    public SecurityGroup(string id, string name)
        : base(null, name, true)
    {
        _ID = id;
    }

    public override bool IsGroup
    {
        get { return true; }
        // The setter ignores the assigned value, so IsGroup reads true whatever a caller or
        // deserializer assigns.
        set { }
    }

    public string GroupId
    {
        get { return _ID; }
        set { _ID = value; }
    }

    /// <summary>
    /// Name returns the id, not the name handed to the constructor, and XmlIgnore keeps this
    /// derived value out of XML serialization.
    /// </summary>
    [XmlIgnore]
    public override string Name
    {
        get { return GroupId; }
    }

    public override string ToString()
    {
        return String.Format(Strings.Messages.PrincipalFormat(), GetType().Name, GroupId);
    }

    /// <summary>
    /// Equality and hashing use only the id, so two instances with the same id but different names
    /// compare equal. Two null ids are also equal and hash to 0.
    /// </summary>
    public override int GetHashCode()
    {
        return _ID == null ? 0 : _ID.GetHashCode();
    }

    /// <summary>
    /// The cast with "as" means a SecurityGroupEntry or other principal with the same id is never
    /// equal to a SecurityGroup.
    /// </summary>
    public override bool Equals(object obj)
    {
        SecurityGroup user = obj as SecurityGroup;

        return user != null && user.GroupId == GroupId;
    }
}

/// <summary>
/// Mirrors SecurityGroup member for member, but exposes its id as EntryId. Its Equals only matches
/// other SecurityGroupEntry instances.
/// </summary>
public class SecurityGroupEntry : ACLPrincipal
{
    private string _ID;

    public SecurityGroupEntry() : base(null, null, true)
    {
    }

    public SecurityGroupEntry(string id, string name)
        : base(null, name, true)
    {
        _ID = id;
    }

    public override bool IsGroup
    {
        get { return true; }
        set { }
    }

    public string EntryId
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlIgnore]
    public override string Name
    {
        get { return EntryId; }
    }

    public override string ToString()
    {
        return String.Format(Strings.Messages.PrincipalFormat(), GetType().Name, EntryId);
    }

    public override int GetHashCode()
    {
        return _ID == null ? 0 : _ID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        SecurityGroupEntry user = obj as SecurityGroupEntry;

        return user != null && user.EntryId == EntryId;
    }
}

/// <summary>
/// Unlike the two id-based groups, this one passes its uri and name straight to the base and keeps
/// the base's equality.
/// </summary>
public class BasicGroup : ACLPrincipal
{
    public BasicGroup(string uri, string name)
        : base(uri, name, true)
    {
    }

    public override bool IsGroup
    {
        get { return true; }
        set { }
    }
}

public class ObjectEntry
{
    protected string Key;
    protected DateTime LastModified;
    protected string ETag;
    protected long Size;
    protected string StorageClass;
    protected ACLPrincipal Owner;

    public ObjectEntry(string name, DateTime lastModified, string etag, long size, string storageClass,
                         ACLPrincipal owner)
    {
        Key = name;
        LastModified = lastModified;
        ETag = etag;
        Size = size;
        StorageClass = storageClass;
        Owner = owner;
    }

    public string GetKey()
    {
        return Key;
    }

    public DateTime GetLastModified()
    {
        return LastModified;
    }

    public long GetSize()
    {
        return Size;
    }

    public void SetSize(long size)
    {
        Size = size;
    }

    public string GetStorageClass()
    {
        return StorageClass;
    }

    public string GetETag()
    {
        return ETag;
    }

    public ACLPrincipal GetOwner()
    {
        return Owner;
    }

    /// <summary>
    /// Collects key, last-modified date, ETag, size, storage class and owner until the closing
    /// contents tag, then builds the entry. The owner element is handed to ACLPrincipal.Parse
    /// together with the owner tag name, which moves the shared reader. Reaching the end of the
    /// stream first throws.
    /// </summary>
    public static ObjectEntry Parse(XmlReader reader)
    {
        string key = null;
        DateTime lm = DateTime.MinValue;
        string tag = null;
        // If no size element appears, the entry carries int.MinValue widened to long.
        long size = int.MinValue;
        string storageClass = null;
        ACLPrincipal owner = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == Strings.Messages.TagKey())
                {
                    key = CollectionHelper.GetValue(reader);
                }
                else if (reader.Name == Strings.Messages.TagLastModified())
                {
                    string lastModified = CollectionHelper.GetValue(reader);

                    lm = DateTime.Parse(lastModified);
                }
                else if (reader.Name == Strings.Messages.TagETag())
                {
                    tag = CollectionHelper.GetValue(reader);
                }
                else if (reader.Name == Strings.Messages.TagSize())
                {
                    // long.Parse throws on text that is empty or not numeric, ending the parse
                    // with that exception.
                    size = long.Parse(CollectionHelper.GetValue(reader));
                }
                else if (reader.Name == Strings.Messages.TagStorageClass())
                {
                    storageClass = CollectionHelper.GetValue(reader);
                }
                else if (reader.Name == Strings.Messages.TagOwner())
                {
                    owner = ACLPrincipal.Parse(reader, Strings.Messages.TagOwner());
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Strings.Messages.TagContents())
            {
                return new ObjectEntry(key, lm, tag, size, storageClass, owner);
            }
        }

        throw ClientLibException.Create(Resources.strFailedParseContents);
    }

    public override string ToString()
    {
        return String.Format(Strings.Messages.ObjectEntryFormat(), Key, Size);
    }
}

/// <summary>
/// Both lists are built once in the constructor; the contents list gets a key selector returning
/// each entry's key.
/// </summary>
public class ObjectListing
{
    private readonly ReadOnlyList<ObjectEntry, string> _Contents;
    private readonly ReadOnlyList<string> _CommonPrefixes;

    public ObjectListing(IEnumerable<ObjectEntry> contents, IEnumerable<string> commonPrefixes)
    {
        _Contents = new ReadOnlyList<ObjectEntry, string>(contents, each => each.GetKey());
        _CommonPrefixes = new ReadOnlyList<string>(commonPrefixes);
    }

    public ReadOnlyList<ObjectEntry, string> Objects
    {
        get { return _Contents; }
    }

    public ReadOnlyList<string> Prefixes
    {
        get { return _CommonPrefixes; }
    }
}

/// <summary>
/// The constructor is protected, so instances come from Parse or a subclass. Enumerating the
/// listing enumerates Buckets.
/// </summary>
public class BucketListing : IEnumerable<BucketInfo>
{
    private readonly ACLPrincipal _Owner;
    private readonly ReadOnlyList<BucketInfo, string> _Buckets;

    protected BucketListing(ACLPrincipal owner, IEnumerable<BucketInfo> buckets)
    {
        _Owner = owner;
        _Buckets = new ReadOnlyList<BucketInfo, string>(buckets, each => each.GetBucketName());
    }

    public ACLPrincipal Owner
    {
        get { return _Owner; }
    }

    public ReadOnlyList<BucketInfo, string> Buckets
    {
        get { return _Buckets; }
    }

    /// <summary>
    /// Reads to the end of the stream rather than to a closing tag, so it consumes the whole
    /// reader. If several owner elements appear, the last one wins; if none appears, Owner is null.
    /// </summary>
    public static BucketListing Parse(XmlReader reader)
    {
        List<BucketInfo> buckets = new List<BucketInfo>();
        ACLPrincipal owner = null;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == Strings.Messages.TagOwner())
            {
                owner = ACLPrincipal.Parse(reader, Strings.Messages.TagOwner());
            }
            // This is a separate if rather than an else, because ACLPrincipal.Parse moves the
            // reader; the node type and name are read again from its new position.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == Strings.Messages.TagBucket())
            {
                buckets.Add(BucketInfo.Parse(reader));
            }
        }

        return new BucketListing(owner, buckets);
    }

    public IEnumerator<BucketInfo> GetEnumerator()
    {
        return Buckets.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class ObjectVersionListing
{
    private readonly ReadOnlyList<ObjectVersion, string> _Versions;
    private readonly ReadOnlyList<string> _Prefixes;

    public ObjectVersionListing(IEnumerable<ObjectVersion> versions, IEnumerable<string> prefixes)
    {
        _Versions = new ReadOnlyList<ObjectVersion, string>(versions, each => each.GetKey());
        _Prefixes = new ReadOnlyList<string>(prefixes);
    }

    public ReadOnlyList<ObjectVersion, string> Versions
    {
        get { return _Versions; }
    }

    public ReadOnlyList<string> Prefixes
    {
        get { return _Prefixes; }
    }
}

/// <summary>
/// New versions start with IsLatest true and IsDeleteMarker false until set; the delete-marker flag
/// changes only through SetIsDeleteMarker.
/// </summary>
public class ObjectVersion : ObjectEntry
{
    private string _ID;
    private bool _IsDeleted;
    private bool _IsLatest = true;

    public ObjectVersion(string name, DateTime lastModified, string etag, long size, string storageClass,
                            ACLPrincipal owner)
        : base(name, lastModified, etag, size, storageClass, owner)
    {
    }

    public string VersionId
    {
        get { return _ID; }
        set { _ID = value; }
    }

    public bool IsLatest
    {
        get { return _IsLatest; }
        set { _IsLatest = value; }
    }

    public virtual bool IsDeleteMarker
    {
        get { return _IsDeleted; }
    }

    public void SetIsDeleteMarker(bool value)
    {
        _IsDeleted = value;
    }
}

/// <summary>
/// Each instance locks its own private object, so only calls on the same instance exclude each
/// other. Monitor is re-entrant on one thread, and Finish must run on the thread that called Begin
/// or Monitor.Exit throws.
/// </summary>
public class ThreadLock : LockBase
{
    private object _Locker = new object();
    
    public void Begin()
    {
        System.Threading.Monitor.Enter(_Locker);
    }

    public void Finish()
    {
        System.Threading.Monitor.Exit(_Locker);
    }
}

/// <summary>
/// Begin and Finish pass the stored file path to NamedMutex as the mutex name, so locks built from
/// the same path share one mutex. Every Begin needs a matching Finish.
/// </summary>
public class DatabaseFileLock : LockBase
{
    private string _FilePath;

    public DatabaseFileLock(string filePath)
    {
        _FilePath = filePath;
    }

    public void Begin()
    {
        NamedMutex.WaitForMutex(_FilePath);
    }

    public void Finish()
    {
        NamedMutex.Release(_FilePath);
    }
}
