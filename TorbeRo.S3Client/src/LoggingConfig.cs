using System.Xml;

/// <summary>
/// An on/off setting with its targets. A bucket's logging status (Parse) carries the bucket and
/// key prefix the access logs go to; a signed-link setting (Create) carries the key pair id and
/// private key file. Disabled is off with no targets.
/// </summary>
public class LoggingConfig
{
    public static readonly LoggingConfig Disabled = new LoggingConfig();

    private bool enabled;
    private string targetBucket;
    private string targetPrefix;
    private string keyPairId;
    private string privateKey;

    private LoggingConfig()
    {
    }

    public static LoggingConfig Create(string keyPairId, string privateKey)
    {
        return new LoggingConfig { enabled = true, keyPairId = keyPairId, privateKey = privateKey };
    }

    /// <summary>
    /// Reads a BucketLoggingStatus document: logging is on when it holds a LoggingEnabled element.
    /// </summary>
    public static LoggingConfig Parse(XmlReader reader)
    {
        LoggingConfig result = new LoggingConfig();
        while (reader.Read())
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (reader.LocalName == "LoggingEnabled")
            {
                result.enabled = true;
            }
            else if (reader.LocalName == "TargetBucket")
            {
                result.targetBucket = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.LocalName == "TargetPrefix")
            {
                result.targetPrefix = ByteFormatter.ReadElementText(reader);
            }
        }
        return result;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public string GetTargetBucket()
    {
        return targetBucket;
    }

    public string GetTargetPrefix()
    {
        return targetPrefix;
    }

    public string GetKeyPairId()
    {
        return keyPairId;
    }

    public string GetPrivateKey()
    {
        return privateKey;
    }
}
