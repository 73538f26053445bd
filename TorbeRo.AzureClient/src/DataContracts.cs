/*
 * Turns storage-service XML into objects and some of those objects back into text. Most readers
 * walk a forward-only XmlReader element by element, copy known element values into typed
 * properties and skip unknown elements. Nested blocks are handed to helper parsers that stop at
 * their own end element, so the outer loop can go on with the next sibling. The settings classes
 * instead get subtree readers and read to end of input. PageList uses XmlSerializer in both
 * directions, and ServiceProperties turns its nested settings into text and sends them through a
 * client built from stored settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;
using CancellationToken = CancelToken;
using HeaderCollection = CaseInsensitiveDictionary;
using IBlobEntry = ObjectEntry;
using XmlValueReader = CollectionHelper;

/// <summary>
/// Instances come either from the public constructor or from Parse; every setter is protected, so
/// only parsing code and subclasses can change the values.
/// </summary>
public class BlobProperties : IBlobEntry
{
    #region Members

    /// <summary>
    /// Holds the raw text of each known child of the properties block, keyed by element name;
    /// BuildMetadata copies from here, not from the metadata field.
    /// </summary>
    private Dictionary<string, string> m_Properties;
    /// <summary>
    /// Stays null until ParseMetadata runs; each call replaces it with a new collection.
    /// </summary>
    protected HeaderCollection metadata;
    /// <summary>
    /// Created on the first tag element; stays null when the metadata block has none.
    /// </summary>
    protected List<string> tagNames = null;

    private string m_CacheControl;
    private string m_ContentType;
    private string m_ContentEncoding;
    private string m_ContentLanguage;
    private string m_ContentMd5;
    private string m_ContentDisposition;
    private BlobType m_type;
    private LeaseStatus m_LeaseStatus;
    private bool m_IsSnapshot = false;

    #endregion

    #region Accessors


    public String CacheControl
    {
        get { return m_CacheControl; }
        protected set { m_CacheControl = value; }
    }
    public String ContentType
    {
        get { return m_ContentType; }
        protected set { m_ContentType = value; }
    }
    public String ContentEncoding
    {
        get { return m_ContentEncoding; }
        protected set { m_ContentEncoding = value; }
    }
    public String ContentLanguage
    {
        get { return m_ContentLanguage; }
        protected set { m_ContentLanguage = value; }
    }
    public String ContentMd5
    {
        get { return m_ContentMd5; }
        protected set { m_ContentMd5 = value; }
    }
    public String ContentDisposition
    {
        get { return m_ContentDisposition; }
        protected set { m_ContentDisposition = value; }
    }
    public BlobType BlobType { get { return m_type; } protected set { m_type = value; } }
    public LeaseStatus LeaseStatus { get { return m_LeaseStatus; } protected set { m_LeaseStatus = value; } }
    public bool IsSnapshot { get { return m_IsSnapshot; } protected set { m_IsSnapshot = value; } }
    /// <summary>
    /// When no metadata block was parsed, each call returns a new empty collection, so anything
    /// added to that result is not kept.
    /// </summary>
    public HeaderCollection Metadata
    {
        get
        {
            return metadata ?? new HeaderCollection(false);
        }
    }
    #endregion
    #region Constructors


    /// <summary>
    /// Used by Parse; the null, MinValue and zero arguments are placeholders that parsed elements
    /// overwrite.
    /// </summary>
    private BlobProperties():this(null,DateTime.MinValue,null,0,null,null) { }

    /// <summary>
    /// m_Properties is created here, and the private constructor chains here too, so
    /// ParseProperties can add to it without a null check.
    /// </summary>
    public BlobProperties(String name, DateTime modified, String shortname, long size, string etag, ACLPrincipal owner):base(name,modified,shortname,size,etag,owner)
    {
        m_Properties = new Dictionary<string, string>();
    }

    #endregion

    #region Parsers

    /// <summary>
    /// Returns a new collection each call, filled with the recorded property texts, or empty if no
    /// properties block was parsed; changing it does not touch this object.
    /// </summary>
    public HeaderCollection BuildMetadata()
    {
        HeaderCollection temp = new HeaderCollection(false);
        if (m_Properties != null)
        {
            temp.AddRange(m_Properties);
        }
        return temp;
    }

    /// <summary>
    /// Reads until the end element named by BlobTerminator and returns the object built so far. For
    /// example, a Name element then a Properties block then that end element sets Key, lets
    /// ParseProperties consume everything through the Properties end element, then returns.
    /// </summary>
    public static BlobProperties Parse(XmlReader r)
    {
        BlobProperties temp = new BlobProperties();
        while (r.Read())
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.Name == Localization.ServiceNames.BlobName)
                {
                    temp.Key = XmlValueReader.ReadValue(r);
                }
                else if (r.Name == Localization.ServiceNames.BlobLastModified)
                {
                    string str = XmlValueReader.ReadValue(r);
                    // Invariant culture makes the date parse the same on every machine locale;
                    // malformed text throws FormatException out of Parse.
                    temp.LastModified = DateTime.Parse(str, CultureInfo.InvariantCulture);
                }
                else if (r.Name == Localization.ServiceNames.BlobETag)
                {
                    temp.ETag = XmlValueReader.ReadValue(r);
                }
                else if (r.Name == Localization.ServiceNames.BlobSize)
                {
                    // Non-numeric text throws FormatException, and a value beyond the Int64 range
                    // throws OverflowException.
                    temp.Size = Int64.Parse(XmlValueReader.ReadValue(r));
                }
                else if (r.Name == Localization.ServiceNames.ContentLanguage)
                {
                    temp.ContentLanguage = XmlValueReader.ReadValue(r);
                }
                else if (r.Name == Localization.ServiceNames.ContentType)
                {
                    temp.ContentType = XmlValueReader.ReadValue(r);
                }
                else if (r.Name == Localization.ServiceNames.ContentEncoding)
                {
                    temp.ContentEncoding = XmlValueReader.ReadValue(r);
                }
                else if (r.Name == Localization.ServiceNames.BlobProperties)
                {
                    // Both nested parsers are called while the reader sits on the block's start
                    // element and return after its end element, so this loop continues with the
                    // following sibling.
                    temp.ParseProperties(r);
                }
                else if (r.Name == Localization.ServiceNames.BlobMetadata)
                {
                    temp.ParseMetadata(r);
                }
            }
            if (r.NodeType == XmlNodeType.EndElement)
            {
                if (r.Name == Localization.ServiceNames.BlobTerminator)
                {
                    return temp;
                }
            }
        }
        // Reached only when input runs out before the terminator end element, as with truncated
        // XML.
        throw ClientLibException.Create(Resources.strFailedParseBlob);
    }

    /// <summary>
    /// An empty element such as an empty Properties tag produces no EndElement node, so without
    /// this early return the loop would read on into sibling elements looking for a matching end.
    /// </summary>
    private void ParseProperties(XmlReader r)
    {
        if (r.IsEmptyElement) { return; }
        while (r.Read())
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.Name == Localization.ServiceNames.BlobPropertiesLastModified)
                {
                    string str = XmlValueReader.ReadValue(r);
                    LastModified = DateTime.Parse(str, CultureInfo.InvariantCulture);
                    // Dictionary.Add throws ArgumentException if the same element name appears
                    // twice; that happens outside the enum try blocks below, so it is not caught
                    // here.
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobETag)
                {
                    ETag = XmlValueReader.ReadValue(r);
                    m_Properties.Add(r.Name, ETag);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentLength)
                {
                    string str = XmlValueReader.ReadValue(r);
                    Size = long.Parse(str);
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentLanguage)
                {
                    string str = XmlValueReader.ReadValue(r);
                    ContentLanguage = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentType)
                {
                    string str = XmlValueReader.ReadValue(r);
                    ContentType = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentEncoding)
                {
                    string str = XmlValueReader.ReadValue(r);
                    ContentEncoding = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesCacheControl)
                {
                    string str = XmlValueReader.ReadValue(r);
                    CacheControl = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentMd5)
                {
                    string str = XmlValueReader.ReadValue(r);
                    ContentMd5 = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobPropertiesContentDisposition)
                {
                    string str = XmlValueReader.ReadValue(r);
                    ContentDisposition = str;
                    m_Properties.Add(r.Name, str);
                }
                else if (r.Name == Localization.ServiceNames.BlobTypeName)
                {
                    string str = XmlValueReader.ReadValue(r);
                    m_Properties.Add(r.Name, str);
                    // Enum.Parse is case-sensitive and throws ArgumentException for text matching
                    // no BlobType name; that case is logged and BlobType falls back to BlockBlob
                    // instead of failing the whole parse.
                    try
                    {
                        BlobType = (BlobType)Enum.Parse(typeof(BlobType), str);
                    }
                    catch (ArgumentException)
                    {
                        Logger.Error(Localization.ServiceNames.InvalidBlobTypeMessage, str, BlobType.BlockBlob);
                        BlobType = BlobType.BlockBlob;
                    }
                }
                else if (r.Name == Localization.ServiceNames.BlobLeaseStatus)
                {
                    string str = XmlValueReader.ReadValue(r);
                    m_Properties.Add(r.Name, str);
                    // Same fallback as the blob type: text that is not a LeaseStatus name is
                    // logged and becomes unlocked.
                    try
                    {
                        LeaseStatus = (LeaseStatus)Enum.Parse(typeof(LeaseStatus), str);
                    }
                    catch (ArgumentException)
                    {
                        Logger.Error(Localization.ServiceNames.InvalidLeaseStatusMessage, str, LeaseStatus.unlocked);
                        LeaseStatus = LeaseStatus.unlocked;
                    }
                }
            }
            if (r.NodeType == XmlNodeType.EndElement)
            {
                // Only the Properties end element ends this loop; end elements of its children are
                // passed over.
                if (r.Name == Localization.ServiceNames.BlobProperties) { return; }
            }
        }
    }
    private void ParseMetadata(XmlReader r)
    {
        // Created before the empty-element check, so an empty Metadata tag gives an empty
        // collection, and the Metadata getter then returns this stored instance.
        metadata = new HeaderCollection(false);

        if (r.IsEmptyElement) { return; }
        while (r.Read())
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                // Tag elements go into the separate tag list, and repeated tags build up in order,
                // instead of landing in metadata.
                if (r.Name == Localization.ServiceNames.TagsTag)
                {
                    tagNames = tagNames ?? new System.Collections.Generic.List<string>();
                    tagNames.Add(XmlValueReader.ReadValue(r));
                }
                else
                {
                    // Assigning through the indexer means a repeated metadata name keeps its last
                    // value instead of throwing.
                    metadata[r.Name] = XmlValueReader.ReadValue(r);
                }
            }
            if (r.NodeType == XmlNodeType.EndElement)
            {
                if (r.Name == Localization.ServiceNames.BlobMetadata) { return; }
            }
        }
    }

    #endregion
}
/// <summary>
/// Wraps the parsed blobs and prefix strings in read-only lists; blobs are keyed by GetKey.
/// </summary>
public class BlobListing
{
    private readonly ReadOnlyList<BlobProperties, string> list;
    private readonly ReadOnlyList<string> pref;

    public BlobListing(IEnumerable<BlobProperties> l, IEnumerable<string> p)
    {
        list = new ReadOnlyList<BlobProperties, string>(l, blob => blob.GetKey());
        pref = new ReadOnlyList<string>(p);
    }

    public ReadOnlyList<BlobProperties, string> Blobs
    {
        get { return list; }
    }

    public ReadOnlyList<string> Prefixes
    {
        get { return pref; }
    }
}
public class AccessControlList : IEnumerable<ContainerInfo>
{
    private readonly ACLPrincipal principal;
    private readonly ReadOnlyList<ContainerInfo, string> list;

    protected AccessControlList(ACLPrincipal owner, IEnumerable<ContainerInfo> l)
    {
        principal = owner;
        // Entries are keyed by each container's GetName.
        list = new ReadOnlyList<ContainerInfo, string>(l, container => container.GetName());
    }

    public ACLPrincipal Principal
    {
        get { return principal; }
    }

    public ReadOnlyList<ContainerInfo, string> Entries
    {
        get { return list; }
    }

    /// <summary>
    /// Has no terminator check: it consumes the reader until Read returns false, so any
    /// ContainerEntry later in the same input is also collected. The owner is never set here, so
    /// Principal is null on instances built by this method.
    /// </summary>
    public static AccessControlList Read(XmlReader r)
    {
        List<ContainerInfo> IList = new List<ContainerInfo>();
        ACLPrincipal owner = null;

        while (r.Read())
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.Name == Localization.ServiceNames.ContainerEntry)
                {
                    IList.Add(ContainerInfo.FromXml(r));
                }
            }
        }
        return new AccessControlList(owner, IList);
    }
    #region IEnumerable<ContainerInfo> Members

    public IEnumerator<ContainerInfo> GetEnumerator()
    {
        return Entries.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
/// <summary>
/// The XmlRoot and XmlElement attributes fix the element names XmlSerializer writes and expects,
/// here PageList holding repeated PageRange elements.
/// </summary>
[XmlRoot(ElementName = "PageList")]
public class PageList
{
    private List<PageRange> _pageRanges;

    [XmlElement("PageRange")]
    public List<PageRange> PageRanges
    {
        get { return _pageRanges; }
        set { _pageRanges = value; }
    }

    public PageList()
    {
        // Starts with an empty list so callers can add ranges at once and an empty list serializes
        // as a root with no ranges.
        this.PageRanges = new List<PageRange>();
    }

    public string ToXml()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PageList));
        StringBuilder xmlContent = new StringBuilder();
        
        // Disposing the writer at the end of the using block flushes it; reading the StringBuilder
        // before that could give truncated XML. A writer over a StringBuilder declares UTF-16 in
        // the XML declaration.
        using (XmlWriter xmlWriter = XmlWriter.Create(xmlContent))
        {
            serializer.Serialize(xmlWriter, this);
        }
        return xmlContent.ToString();
    }

    public static PageList Deserialize(System.IO.Stream xmlFragment)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PageList));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // A document carrying a DTD makes the reader throw XmlException. The null resolver means
        // no external resources are fetched while reading.
        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
        readerSettings.XmlResolver = null;
        // The reader is created with default settings for closing input, so the caller's stream
        // stays open and the caller still owns it.
        using (XmlReader reader = XmlReader.Create(xmlFragment, readerSettings))
        {
            return serializer.Deserialize(reader) as PageList;
        }
    }
}
public class PageRange
{
    private long _start;

    [XmlElement("Start")]
    public long Start
    {
        get { return _start; }
        set { _start = value; }
    }

    private long _end;

    [XmlElement("End")]
    public long End
    {
        get { return _end; }
        set { _end = value; }
    }

    public PageRange()
    {
    }

    public PageRange(long start, long end)
    {
        Start = start;
        End = end;
    }

    #region Equality

    /// <summary>
    /// Nulls are checked with ReferenceEquals before calling Equals. Two nulls are equal, and one
    /// null is unequal, with no NullReferenceException.
    /// </summary>
    public static bool operator ==(PageRange x, PageRange y)
    {
        if (object.ReferenceEquals(x, null) && object.ReferenceEquals(y, null))
            return true;
        if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            return false;
        return x.Equals(y);
    }

    public static bool operator !=(PageRange x, PageRange y)
    {
        return !(x == y);
    }

    #endregion

    public override string ToString()
    {
        return string.Format(Localization.ServiceNames.BytesSingleRangeFormat, Start, End);
    }

    /// <summary>
    /// Two ranges are equal when both Start and End match. The null test goes through the
    /// overloaded operator, which uses ReferenceEquals, so it does not recurse.
    /// </summary>
    public override bool Equals(object obj)
    {
        PageRange other = obj as PageRange;
        if (other == null) return false;
        return Start == other.Start && End == other.End;
    }

    public override int GetHashCode()
    {
        // unchecked lets the sum wrap on overflow. Swapped bounds collide: Start 0, End 511 and
        // Start 511, End 0 both hash to 511, which is allowed because equal ranges still hash
        // alike.
        return unchecked(Start.GetHashCode() + End.GetHashCode());
    }

}
public class LoggingSettings
{
    private bool _Read;

    public bool Read
    {
        get { return _Read; }
        set { _Read = value; }
    }
    private bool _Write;

    public bool Write
    {
        get { return _Write; }
        set { _Write = value; }
    }

    private RetentionPolicy _Retention;

    public RetentionPolicy Retention
    {
        get { return _Retention; }
        private set { _Retention = value; }
    }

    /// <summary>
    /// Written only by the XmlReader constructor and read only by ToString.
    /// </summary>
    private string _Version;

    private string Version
    {
        get { return _Version; }
        set { _Version = value; }
    }

    public LoggingSettings()
    {
        // Retention is set here so ToString can call Retention.ToString without a null check.
        Retention = new RetentionPolicy();
    }

    /// <summary>
    /// Reads until the reader ends, so it expects a reader scoped to the logging element, as
    /// ServiceProperties passes. The Enabled element maps to Read. Convert.ToBoolean accepts true
    /// or false in any letter case and throws FormatException otherwise.
    /// </summary>
    public LoggingSettings(XmlReader reader)
    {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                if (name == Localization.ServiceNames.VersionElement)
                {
                    this.Version = XmlValueReader.ReadValue(reader);
                }
                else if (name == Localization.ServiceNames.EnabledElement)
                {
                    this.Read = System.Convert.ToBoolean(XmlValueReader.ReadValue(reader));
                }
                else if (name == Localization.ServiceNames.WriteElement)
                {
                    this.Write = System.Convert.ToBoolean(XmlValueReader.ReadValue(reader));
                }
                else if (name == Localization.ServiceNames.RetentionPolicyElement)
                {
                    // The subtree limits RetentionPolicy's read-to-end loop to the retention
                    // element, which also keeps that element's own Enabled child from being taken
                    // as this object's Read flag. Disposing the subtree leaves the outer reader on
                    // that element's end node.
                    using (XmlReader r = reader.ReadSubtree())
                    {
                        this.Retention = new RetentionPolicy(r);
                    }
                }
            }
        }
        // This constructor skips the default Retention set-up, so when no retention element
        // appears, a default policy is added here to keep ToString from failing.
        if (Retention == null) Retention = new RetentionPolicy();
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Localization.ServiceNames.LoggingHeader);
        stringBuilder.AppendFormat(Localization.ServiceNames.VersionFormat, this.Version);
        stringBuilder.AppendFormat(Localization.ServiceNames.EnabledFormat, this.Read);
        // The Write flag is written out only when Read is true.
        if (Read) stringBuilder.AppendFormat(Localization.ServiceNames.WriteFormat, this.Write);
        stringBuilder.Append(Retention.ToString());
        stringBuilder.Append(Localization.ServiceNames.LoggingTerminator);
        return stringBuilder.ToString();
    }
}
public class RetentionPolicy
{

    private bool _Enabled;

    public bool Enabled
    {
        get { return _Enabled; }
        set { _Enabled = value; }
    }

    /// <summary>
    /// Seven days stays the value whenever no Days element is read.
    /// </summary>
    private int _Days = 7;

    public int Days
    {
        get { return _Days; }
        set { _Days = value; }
    }

    public RetentionPolicy()
    {
    }

    /// <summary>
    /// Like LoggingSettings, this reads to the end of the given reader, so it needs a reader
    /// limited to the retention element.
    /// </summary>
    public RetentionPolicy(XmlReader reader)
    {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                if (name == Localization.ServiceNames.EnabledElement)
                {
                    Enabled = System.Convert.ToBoolean(XmlValueReader.ReadValue(reader));
                }
                else if (name == Localization.ServiceNames.DaysElement)
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text and
                    // OverflowException beyond the Int32 range.
                    Days = System.Convert.ToInt32(XmlValueReader.ReadValue(reader));
                }
            }
        }
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Localization.ServiceNames.RetentionPolicyHeader);
        stringBuilder.AppendFormat(Localization.ServiceNames.EnabledFormat, this.Enabled);
        // Days appears in the output only when the policy is enabled.
        if (this.Enabled) stringBuilder.AppendFormat(Localization.ServiceNames.DaysFormat, Days);
        stringBuilder.Append(Localization.ServiceNames.RetentionPolicyTerminator);
        return stringBuilder.ToString();
    }
}
public class ServiceProperties
{
    /// <summary>
    /// Kept only so Apply can build a client later.
    /// </summary>
    protected Settings settings;

    private MetricsSettings _Metrics;

    public MetricsSettings Metrics
    {
        get { return _Metrics; }
        private set { _Metrics = value; }
    }

    private LoggingSettings _Logging;

    public LoggingSettings Logging
    {
        get { return _Logging; }
        private set { _Logging = value; }
    }

    /// <summary>
    /// Each section is read through its own subtree, so a child named like a section inside another
    /// section cannot be mistaken for a top-level one.
    /// </summary>
    public ServiceProperties(XmlReader reader, Settings settings)
    {
        this.settings = settings;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                if (name == Localization.ServiceNames.MetricsElement)
                {
                    using (XmlReader r = reader.ReadSubtree())
                    {
                        this.Metrics = new MetricsSettings(r);
                    }
                }
                else if (name == Localization.ServiceNames.LoggingElement)
                {
                    using (XmlReader r = reader.ReadSubtree())
                    {
                        this.Logging = new LoggingSettings(r);
                    }
                }
            }
        }
        // Missing sections get defaults, so ToString never dereferences a null Metrics or Logging.
        if (this.Metrics == null) this.Metrics = new MetricsSettings();
        if (this.Logging == null) this.Logging = new LoggingSettings();
    }

    /// <summary>
    /// The text is built from fixed header and terminator parts around the Metrics and then the
    /// Logging text, in that order.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Localization.ServiceNames.ServicePropertiesHeader);
        stringBuilder.Append(Localization.ServiceNames.ServicePropertiesPreamble);
        stringBuilder.Append(this.Metrics.ToString());
        stringBuilder.Append(this.Logging.ToString());
        stringBuilder.Append(Localization.ServiceNames.ServicePropertiesTerminator);
        return stringBuilder.ToString();
    }

    public Stream ToStream()
    {
        // ToStream turns the ToString text into a stream through the helper, ready to send as a
        // request body.
        return XmlValueReader.ToStream(this.ToString());
    }

    /// <summary>
    /// Every call builds a new client from the stored settings and sends this object's current
    /// values with the given cancel token.
    /// </summary>
    public void Apply(CancellationToken token)
    {
        BlobStorageClient p = ClientFactory.CreateClient(settings);
        p.SetServiceProperties(this, token);
    }
}
