/*
 * Keeps one distribution's id, status, last-modified time, domain name, enabled flag and a
 * StorageObject of settings, and turns them into UTF-8 bytes or a stream. A subclass supplies two
 * builders: the source-based constructor calls BuildResource to create the settings, and
 * ApplySettings calls BuildFromSettings to make a new entity whose values are then copied onto
 * this one. ReadXmlElement fills fields one element at a time, and isLoaded gates HasOrigin and
 * HasCustomSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.CloudFront;

/// <summary>
/// Distribution with its state and settings.
/// </summary>
public abstract class DistributionEntity
{
    /// <summary>
    /// Only the source-based constructor sets these flags to true; after the parameterless
    /// constructor both stay false until a subclass sets them, so HasOrigin and HasCustomSettings
    /// report false.
    /// </summary>
    protected bool isCreated;
    protected bool isLoaded;
    private bool enabled;
    private string id;
    private DistributionStatus status;
    private DateTime lastModified;
    private string domainName;
    private StorageObject settings;

    protected abstract StorageObject BuildResource(DistributionBase source);

    protected abstract DistributionEntity BuildFromSettings(Settings settings);

    public bool IsEnabled()
    {
        return enabled;
    }

    protected void SetEnabled(bool value)
    {
        enabled = value;
    }

    public string GetId()
    {
        return id;
    }

    protected void SetId(string value)
    {
        id = value;
    }

    public DistributionStatus GetStatus()
    {
        return status;
    }

    protected void SetStatus(DistributionStatus value)
    {
        status = value;
    }

    public DateTime GetLastModified()
    {
        return lastModified;
    }

    public void SetLastModified(DateTime value)
    {
        lastModified = value;
    }

    public string GetDomainName()
    {
        return domainName;
    }

    public void SetDomainName(string value)
    {
        domainName = value;
    }

    public StorageObject GetSettings()
    {
        return settings;
    }

    public void SetSettings(StorageObject value)
    {
        settings = value;
    }

    protected DistributionEntity()
    {
    }

    /// <summary>
    /// The base constructor body runs before any subclass constructor body, so the BuildResource
    /// override called here can rely only on source and on fields already set above.
    /// </summary>
    protected DistributionEntity(DistributionBase source)
    {
        isCreated = true;
        SetEnabled(true);
        SetId(source.GetId());
        SetStatus(source.GetStatus());
        SetLastModified(source.GetLastModifiedTime());
        SetDomainName(source.GetDomainName());
        SetSettings(BuildResource(source));
        isLoaded = true;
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
    /// Handles only the element the reader is on, matched by name against table strings, and
    /// ignores unknown names. A status text that matches neither value leaves the status unchanged.
    /// </summary>
    protected virtual void ReadXmlElement(XmlReader reader)
    {
        string name = reader.Name;
        if (name == null)
        {
            return;
        }

        if (name == StringTable.GetString147())
        {
            SetId(ByteFormatter.ReadElementValue(reader));
            return;
        }
        if (name == StringTable.GetString208())
        {
            string statusText = ByteFormatter.ReadElementValue(reader);
            if (StringTable.GetString211() == statusText)
            {
                SetStatus(DistributionStatus.InProgress);
                return;
            }
            if (StringTable.GetString212() == statusText)
            {
                SetStatus(DistributionStatus.Deployed);
            }
            return;
        }
        if (name == StringTable.GetString209())
        {
            SetLastModified(DateTime.Parse(ByteFormatter.ReadElementValue(reader)));
            return;
        }
        if (name == StringTable.GetString210())
        {
            SetDomainName(ByteFormatter.ReadElementValue(reader));
        }
    }

    protected virtual string ToDisplayString()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(StringTable.GetString213(), GetId());
        builder.AppendFormat(StringTable.GetString214(), GetStatus());
        builder.AppendFormat(StringTable.GetString215(), GetLastModified());
        builder.AppendFormat(StringTable.GetString216(), GetDomainName());
        builder.Append(GetSettings().ToString());
        return builder.ToString();
    }

    /// <summary>
    /// True only after loading and when the settings hold an S3 origin with a non-null name; a
    /// custom origin gives false, because GetS3Source casts with 'as'.
    /// </summary>
    public bool HasOrigin
    {
        get
        {
            if (isLoaded)
            {
                return GetSettings() != null && GetSettings().GetS3Source() != null && GetSettings().GetS3Source().GetName() != null;
            }
            return false;
        }
    }

    /// <summary>
    /// StorageObject.IsActive is its trust-self flag, and Buckets is non-null whenever a
    /// trusted-account list exists, even an empty one, so either one makes the settings count as
    /// custom.
    /// </summary>
    public bool HasCustomSettings
    {
        get
        {
            if (isLoaded)
            {
                if (GetSettings() != null)
                {
                    if (GetSettings().IsActive || GetSettings().Buckets != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// The id is not copied from the built entity, so this entity keeps its own id; it is always
    /// left disabled afterwards.
    /// </summary>
    public void ApplySettings(Settings settings)
    {
        DistributionEntity created = BuildFromSettings(settings);
        CopyFrom(created);
        SetEnabled(false);
    }

    /// <summary>
    /// With no settings yet, this entity takes other's StorageObject instance itself; otherwise
    /// StorageObject.CopyFrom copies references, so lists and the origin end up shared.
    /// </summary>
    protected virtual void CopyFrom(DistributionEntity other)
    {
        SetDomainName(other.GetDomainName());
        SetStatus(other.GetStatus());
        SetLastModified(other.GetLastModified());
        if (GetSettings() == null)
        {
            SetSettings(other.GetSettings());
            return;
        }
        GetSettings().CopyFrom(other.GetSettings());
    }

    /// <summary>
    /// Requires settings to be present; the identity id is stored only when the origin is an S3
    /// origin.
    /// </summary>
    public void SetOriginAccess(string identityId, List<string> accounts, bool trustSelf)
    {
        GetSettings().ApplyPolicy(identityId, accounts, trustSelf);
    }
}
