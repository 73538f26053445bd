using System.Text;
using System.Xml;
using XmlValueReader = CollectionHelper;

/// <summary>
/// The metrics section of the service properties, read and written the way LoggingSettings reads
/// and writes the logging section: version, enabled flag, whether API calls are included (written
/// only when enabled) and the retention policy.
/// </summary>
public class MetricsSettings
{
    private string _Version;
    private bool _Enabled;
    private bool _IncludeAPIs;
    private RetentionPolicy _Retention;

    public bool Enabled
    {
        get { return _Enabled; }
        set { _Enabled = value; }
    }

    public bool IncludeAPIs
    {
        get { return _IncludeAPIs; }
        set { _IncludeAPIs = value; }
    }

    public RetentionPolicy Retention
    {
        get { return _Retention; }
        private set { _Retention = value; }
    }

    public MetricsSettings()
    {
        Retention = new RetentionPolicy();
    }

    /// <summary>
    /// Reads to the end of the given reader, so callers pass a subtree reader.
    /// </summary>
    public MetricsSettings(XmlReader reader)
    {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                if (name == Localization.ServiceNames.VersionElement)
                {
                    _Version = XmlValueReader.ReadValue(reader);
                }
                else if (name == Localization.ServiceNames.EnabledElement)
                {
                    Enabled = System.Convert.ToBoolean(XmlValueReader.ReadValue(reader));
                }
                else if (name == Localization.ServiceNames.IncludeApisElement)
                {
                    IncludeAPIs = System.Convert.ToBoolean(XmlValueReader.ReadValue(reader));
                }
                else if (name == Localization.ServiceNames.RetentionPolicyElement)
                {
                    using (XmlReader r = reader.ReadSubtree())
                    {
                        Retention = new RetentionPolicy(r);
                    }
                }
            }
        }
        if (Retention == null) Retention = new RetentionPolicy();
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Localization.ServiceNames.MetricsHeader);
        stringBuilder.AppendFormat(Localization.ServiceNames.VersionFormat, _Version);
        stringBuilder.AppendFormat(Localization.ServiceNames.EnabledFormat, Enabled);
        if (Enabled) stringBuilder.AppendFormat(Localization.ServiceNames.IncludeApisFormat, IncludeAPIs);
        stringBuilder.Append(Retention.ToString());
        stringBuilder.Append(Localization.ServiceNames.MetricsTerminator);
        return stringBuilder.ToString();
    }
}
