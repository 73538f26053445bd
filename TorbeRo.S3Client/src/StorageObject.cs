/*
 * Holds a distribution's settings: an origin that is either an S3 origin or a custom origin, tags,
 * a prefix, an active flag, a bucket string, access-identity credentials, and a trusted-account
 * list with a trust-self flag. The constructors chain, so a new instance starts with an empty tag
 * list and incomplete credential options before the source is set, and, for an imported
 * distribution, the trust settings and owning entity. ReadXml fills fields one element at a time;
 * ApplyPolicy and SetCredentials change access settings; CopyFrom shares another instance's
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Client.Options;

/// <summary>
/// Settings of a distribution: origin, aliases, comment, access identity and trusted signers.
/// </summary>
public abstract class StorageObject : IS3Account
{
    protected bool isImported;
    /// <summary>
    /// Null means no trusted signers, while an empty list can stand for trust-self with no
    /// accounts; Buckets, HasCustomSettings and the display code all treat the two cases
    /// differently.
    /// </summary>
    private List<string> trustedAccounts;
    private DistributionEntity distribution;
    private ElementBase source;
    private string key;
    private string bucket;
    private List<string> tags;
    private string prefix;
    private bool active;
    private OriginAccessIdentityReference options;
    private bool trustSelf;

    public DistributionEntity GetDistribution()
    {
        return distribution;
    }

    public void SetDistribution(DistributionEntity value)
    {
        distribution = value;
    }

    public ElementBase GetSource()
    {
        return source;
    }

    public void SetSource(ElementBase value)
    {
        source = value;
    }

    public S3Origin GetS3Source()
    {
        return GetSource() as S3Origin;
    }

    public CustomDistributionOrigin GetFileSource()
    {
        return GetSource() as CustomDistributionOrigin;
    }

    protected StorageObject()
    {
        SetTags(new List<string>());
        SetOptions(new OriginAccessIdentityReference());
        GetOptions().SetComplete(false);
    }

    /// <summary>
    /// Tags are appended to the fresh list, so a null argument leaves it empty. The bucket field
    /// gets the current UTC time formatted with a table format string, and active starts false.
    /// </summary>
    protected StorageObject(ElementBase source, IEnumerable<string> tags, string prefix) : this()
    {
        SetSource(source);
        if (tags != null)
        {
            GetTags().AddRange(tags);
        }
        SetPrefix(prefix);
        SetActive(false);
        SetBucket(DateTime.UtcNow.ToString(StringTable.GetString217()));
    }

    /// <summary>
    /// The chained call uses the config as the origin, the aliases as tags and the comment as
    /// prefix. The deployed flag then becomes trust-self, and the enabled flag replaces the false
    /// set earlier.
    /// </summary>
    protected StorageObject(DistributionBase distribution, DistributionEntity entity)
        : this(distribution.GetConfig(), distribution.GetAliases(), distribution.GetComment())
    {
        isImported = true;
        trustedAccounts = distribution.CopyItems();
        SetTrustSelf(distribution.GetDeployed());
        SetActive(distribution.GetEnabled());
        SetDistribution(entity);
    }

    public string GetKey()
    {
        return key;
    }

    private void SetKey(string value)
    {
        key = value;
    }

    public string GetBucket()
    {
        return bucket;
    }

    private void SetBucket(string value)
    {
        bucket = value;
    }

    public List<string> GetTags()
    {
        return tags;
    }

    private void SetTags(List<string> value)
    {
        tags = value;
    }

    public string GetPrefix()
    {
        return prefix;
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public bool IsActive2()
    {
        return active;
    }

    public void SetActive(bool value)
    {
        active = value;
    }

    public OriginAccessIdentityReference GetOptions()
    {
        return options;
    }

    protected void SetOptions(OriginAccessIdentityReference value)
    {
        options = value;
    }

    /// <summary>
    /// Returns the trust-self flag, not the active field; IsActive2 returns the active field.
    /// </summary>
    public bool IsActive
    {
        get { return trustSelf; }
    }

    private void SetTrustSelf(bool value)
    {
        trustSelf = value;
    }

    /// <summary>
    /// Returns a new list, so changes made by callers do not reach trustedAccounts, or returns null
    /// when no list exists.
    /// </summary>
    public List<string> Buckets
    {
        get
        {
            if (trustedAccounts != null)
            {
                return new List<string>(trustedAccounts);
            }
            return null;
        }
    }

    public string AccountName
    {
        get
        {
            if (GetS3Source() == null)
            {
                return null;
            }
            return GetS3Source().GetName();
        }
    }

    public string AccessKey
    {
        get
        {
            if (GetS3Source() == null)
            {
                return null;
            }
            return GetS3Source().OriginAccessIdentityId;
        }
    }

    private void SetAccessIdentityId(string value)
    {
        if (GetS3Source() != null)
        {
            GetS3Source().OriginAccessIdentityId = value;
        }
    }

    /// <summary>
    /// Requires an S3 origin; with a custom origin GetS3Source returns null and the call throws
    /// NullReferenceException.
    /// </summary>
    public OriginAccessIdentity CreateClient(S3Settings settings)
    {
        return GetS3Source().GetAccessIdentity(settings);
    }

    /// <summary>
    /// A null or empty folder marks existing options incomplete but keeps their folder and name. A
    /// non-empty folder updates or creates the options and marks them complete.
    /// </summary>
    public void SetCredentials(string folder, string name)
    {
        if (string.IsNullOrEmpty(folder))
        {
            if (GetOptions() != null)
            {
                GetOptions().SetComplete(false);
            }
        }
        else
        {
            if (GetOptions() == null)
            {
                SetOptions(new OriginAccessIdentityReference(folder, name));
            }
            else
            {
                GetOptions().SetFolder(folder);
                GetOptions().SetName(name);
            }
            GetOptions().SetComplete(true);
        }
    }

    /// <summary>
    /// A null list with trustSelf true becomes an empty list, so trust-self alone still gives a
    /// non-null Buckets. For example, ApplyPolicy(id, null, false) leaves the list null, and
    /// ApplyPolicy(id, null, true) gives an empty one.
    /// </summary>
    public void ApplyPolicy(string identityId, List<string> accounts, bool trustSelf)
    {
        SetAccessIdentityId(identityId);
        trustedAccounts = accounts;
        SetTrustSelf(trustSelf);
        if (trustedAccounts == null && trustSelf)
        {
            trustedAccounts = new List<string>();
        }
    }

    internal void SetKeyInternal(string value)
    {
        SetKey(value);
    }

    /// <summary>
    /// References are copied, not contents: tags, origin, options and the account list become
    /// shared with other. The distribution link and isImported stay unchanged.
    /// </summary>
    public virtual void CopyFrom(StorageObject other)
    {
        SetBucket(other.GetBucket());
        SetTags(other.GetTags());
        SetPrefix(other.GetPrefix());
        SetSource(other.GetSource());
        SetTrustSelf(other.IsActive);
        trustedAccounts = other.trustedAccounts;
        SetOptions(other.GetOptions());
        SetKey(other.GetKey());
        SetActive(other.IsActive2());
    }

    public byte[] ToBytes()
    {
        Encoding encoding = Encoding.UTF8;
        return encoding.GetBytes(ToString());
    }

    public Stream ToStream()
    {
        return new MemoryStream(ToBytes());
    }

    /// <summary>
    /// Most branches read one element value. The access-identity element is parsed from a subtree
    /// reader, and the trusted-signers element is walked here up to its own end tag.
    /// </summary>
    protected virtual void ReadXml(XmlReader reader)
    {
        string name = reader.Name;
        if (name == null)
        {
            return;
        }

        if (name == StringTable.GetString218())
        {
            SetSource(S3Origin.Parse(reader));
        }
        else if (name == StringTable.GetString219())
        {
            SetSource(CustomDistributionOrigin.Parse(reader));
        }
        else if (name == StringTable.GetString220())
        {
            SetBucket(ByteFormatter.ReadElementValue(reader));
        }
        else if (name == StringTable.GetString221())
        {
            GetTags().Add(ByteFormatter.ReadElementValue(reader));
        }
        else if (name == StringTable.GetString222())
        {
            SetPrefix(ByteFormatter.ReadElementValue(reader));
        }
        else if (name == StringTable.GetString223())
        {
            SetActive(Convert.ToBoolean(ByteFormatter.ReadElementValue(reader)));
        }
        else if (name == StringTable.GetString224())
        {
            using (XmlReader subtree = reader.ReadSubtree())
            {
                SetOptions(OriginAccessIdentityReference.Parse(subtree));
            }
        }
        else if (name == StringTable.GetString225())
        {
            // An empty trusted-signers element has no end tag, so the loop is skipped at once;
            // otherwise reading stops at the end element with the same name.
            bool finished = reader.IsEmptyElement;
            while (!finished && reader.Read())
            {
                string innerName = reader.Name;
                if (innerName == null)
                {
                    continue;
                }
                if (innerName == StringTable.GetString226())
                {
                    // This inner element turns on trust-self only when seen as a start tag, and it
                    // creates an empty list so the trust remains visible when no account follows.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        SetTrustSelf(true);
                        if (trustedAccounts == null)
                        {
                            trustedAccounts = new List<string>();
                        }
                    }
                }
                else if (innerName == StringTable.GetString227())
                {
                    // An empty value is added only to an existing list, while a non-empty value
                    // creates the list first. For example, with no list, an empty value is
                    // dropped, and then "123" creates a list holding "123".
                    string account = ByteFormatter.ReadElementValue(reader);
                    if (!string.IsNullOrEmpty(account) && trustedAccounts == null)
                    {
                        trustedAccounts = new List<string>();
                    }
                    if (trustedAccounts != null)
                    {
                        trustedAccounts.Add(account);
                    }
                }
                else if (innerName == StringTable.GetString225())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        finished = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires a source, because its ToString is called first. The signer block is written when
    /// the list has entries or trust-self is on (&amp;&amp; binds tighter than ||), and empty tags
    /// are skipped.
    /// </summary>
    protected virtual string ToDisplayString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(GetSource().ToString());
        builder.AppendFormat(StringTable.GetString228(), GetBucket());
        foreach (string tag in GetTags())
        {
            if (!string.IsNullOrEmpty(tag))
            {
                builder.AppendFormat(StringTable.GetString229(), tag);
            }
        }
        builder.AppendFormat(StringTable.GetString230(), GetPrefix());
        builder.AppendFormat(StringTable.GetString231(), Convert.ToString(IsActive2()).ToLower());
        if (GetOptions() != null)
        {
            builder.Append(GetOptions().ToString());
        }
        if (trustedAccounts != null && trustedAccounts.Count > 0 || IsActive)
        {
            builder.Append(StringTable.GetString232());
            if (IsActive)
            {
                builder.Append(StringTable.GetString233());
            }
            if (trustedAccounts != null)
            {
                foreach (string account in trustedAccounts)
                {
                    builder.AppendFormat(StringTable.GetString234(), account);
                }
            }
            builder.Append(StringTable.GetString235());
        }
        return builder.ToString();
    }
}
