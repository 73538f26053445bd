/*
 * Base for upload rules, tied to a settings entry by Label and carrying an ID, an enabled flag, a
 * file filter and a path filter. XmlInclude names the three rule subclasses so the serializer can
 * read and write them.
 */
using System;
using System.Xml.Serialization;

using TorbeRo.Client.Options;

[Serializable]
[XmlInclude(typeof(CompressionRules))]
[XmlInclude(typeof(EncryptionRules))]
[XmlInclude(typeof(HttpHeadersRules))]
public abstract class UploadRule
{
    SyncFilter m_filter;
    RulePathFilter m_pathFilter;
    string m_id;
    string m_label;
    /// <summary>
    /// Rules start enabled.
    /// </summary>
    bool m_isEnabled = true;

    public string Label
    {
        get { return m_label; }
        set { m_label = value; }
    }

    public string Id
    {
        // A rule with no ID gets a new GUID on first read and keeps it from then on.
        get { return m_id ?? (m_id = Guid.NewGuid().ToString()); }
        set { m_id = value; }
    }

    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }

    [XmlElement("FileFilter")]
    public SyncFilter Filter
    {
        get { return m_filter ?? (m_filter = new SyncFilter()); }
        set { m_filter = value; }
    }

    public RulePathFilter PathFilter
    {
        get { return m_pathFilter ?? (m_pathFilter = new RulePathFilter()); }
        set { m_pathFilter = value; }
    }
}
