/*
 * Reads two XML forms of archive metadata: a short one with root m and elements p and lm, and
 * ArchiveMetadata with Path and LastModified. Paths arrive encoded; ByteFormatter.f turns them
 * into bytes that are read as UTF-8. Dates are parsed either by ByteFormatter.A or by invariant
 * DateTime.Parse adjusted to UTC. The element-bound properties are set-only in practice because
 * their getters throw, so these types can be read from XML but not written back. Each Parse
 * returns null when deserialization fails.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Globalization;
using App.Strings;

[XmlRootAttribute(ElementName = "m", Namespace = "")]
public class MetadataRecord
{
    string pathText;
    
    /// <summary>
    /// XmlIgnore keeps the decoded text out of XML binding; only EncodedPath is bound to the
    /// element.
    /// </summary>
    [XmlIgnore]
    public string PathText
    {
        get
        {
            return this.pathText;
        }
        set
        {
            this.pathText = value;
        }
    }
    
    [XmlElement("p")]
    public string EncodedPath
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            // The element text goes through ByteFormatter.f and the resulting bytes are read as
            // UTF-8 into PathText.
            this.PathText = Encoding.UTF8.GetString(ByteFormatter.f(value));
        }
    }
    
    DateTime modifiedTime;
    
    [XmlIgnore]
    public DateTime ModifiedTimeValue
    {
        get
        {
            return this.modifiedTime;
        }
        set
        {
            this.modifiedTime = value;
        }
    }
    
    [XmlElement("lm")]
    public string ModifiedTimeText
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            this.ModifiedTimeValue = ByteFormatter.A(value);
        }
    }
    
    /// <summary>
    /// One serializer per type is built once and reused by every Parse call.
    /// </summary>
    static XmlSerializer serializer = new XmlSerializer(typeof(MetadataRecord));
    
    /// <summary>
    /// Any deserialization exception is swallowed and only logged at debug level, so callers get
    /// null for malformed input and must check for it.
    /// </summary>
    internal static MetadataRecord Parse(string a)
    {
        using (var c = new StringReader(a))
        {
            try
            {
                var d = (MetadataRecord)serializer.Deserialize(c);
                
                if (LogFacade.IsDebugEnabled())
                {
                    LogFacade.Debug3(StringTable.GetString571());
                }
                
                return d;
            }
            catch
            {
                if (LogFacade.IsDebugEnabled())
                {
                    LogFacade.Debug3(StringTable.GetString572());
                }
            }
        }
        
        return null;
    }
}

[XmlRootAttribute(ElementName = "ArchiveMetadata", Namespace = "")]
public class ArchiveMetadata
{
    string path;
    
    [XmlIgnore]
    public string Path
    {
        get
        {
            return this.path;
        }
        set
        {
            this.path = value;
        }
    }
    
    [XmlElement("Path")]
    public string PathElement
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            this.Path = Encoding.UTF8.GetString(ByteFormatter.f(value));
        }
    }
    
    DateTime lastModified;
    
    [XmlIgnore]
    public DateTime LastModifiedValue
    {
        get
        {
            return this.lastModified;
        }
        set
        {
            this.lastModified = value;
        }
    }
    
    [XmlElement("LastModified")]
    public string LastModifiedText
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            // Invariant format info keeps parsing independent of the machine's culture.
            // AdjustToUniversal converts a time that carries an offset to UTC.
            this.LastModifiedValue = DateTime.Parse(value,
                DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AdjustToUniversal);
        }
    }
    
    static XmlSerializer serializer = new XmlSerializer(typeof(ArchiveMetadata));
    
    /// <summary>
    /// Works the same way as MetadataRecord.Parse: null on any failure and a debug log either way.
    /// </summary>
    internal static ArchiveMetadata Parse(string a)
    {
        using (var c = new StringReader(a))
        {
            try
            {
                var d = (ArchiveMetadata)serializer.Deserialize(c);
                
                if (LogFacade.IsDebugEnabled())
                {
                    LogFacade.Debug3(StringTable.GetString573());
                }
                
                return d;
            }
            catch
            {
                if (LogFacade.IsDebugEnabled())
                {
                    LogFacade.Debug3(StringTable.GetString574());
                }
            }
        }
        
        return null;
    }
}
