/*
 * Collects distribution fields read from XML. Subclasses pass each reader node to ReadXml, which
 * matches the node name against string-table entries and stores the value. Most setters are
 * private, so apart from the comment, values reach the object only through ReadXml. ReadXml
 * handles just the current node, except for one nested block, where it advances the reader itself
 * until that block's end tag.
 */
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.CloudFront;
using System;
using System.Collections.Generic;
using System.Xml;

public abstract class DistributionBase
{
    private List<string> _items;
    private string _id;
    private DistributionStatus _status;
    private DateTime _lastModifiedTime;
    private string _domainName;
    private bool _enabled;
    private List<string> _aliases;
    private string _comment;
    private ElementBase _config;
    private bool _deployed;

    protected DistributionBase()
    {
        // Status stays NotExists until ReadXml sees one of the two recognized status values.
        // Aliases start as an empty list so ReadXml can append without a null check.
        this.SetStatus(DistributionStatus.NotExists);
        this.SetAliases(new List<string>());
    }

    public string GetId()
    {
        return this._id;
    }

    private void SetId(string id)
    {
        this._id = id;
    }

    public DistributionStatus GetStatus()
    {
        return this._status;
    }

    private void SetStatus(DistributionStatus status)
    {
        this._status = status;
    }

    public DateTime GetLastModifiedTime()
    {
        return this._lastModifiedTime;
    }

    private void SetLastModifiedTime(DateTime lastModifiedTime)
    {
        this._lastModifiedTime = lastModifiedTime;
    }

    public string GetDomainName()
    {
        return this._domainName;
    }

    private void SetDomainName(string domainName)
    {
        this._domainName = domainName;
    }

    public bool GetEnabled()
    {
        return this._enabled;
    }

    private void SetEnabled(bool enabled)
    {
        this._enabled = enabled;
    }

    public List<string> GetAliases()
    {
        return this._aliases;
    }

    private void SetAliases(List<string> aliases)
    {
        this._aliases = aliases;
    }

    public string GetComment()
    {
        return this._comment;
    }

    public void SetComment(string comment)
    {
        this._comment = comment;
    }

    public ElementBase GetConfig()
    {
        return this._config;
    }

    private void SetConfig(ElementBase config)
    {
        this._config = config;
    }

    public S3Origin GetStandardConfig()
    {
        return GetConfig() as S3Origin;
    }

    public CustomDistributionOrigin GetStreamingConfig()
    {
        return GetConfig() as CustomDistributionOrigin;
    }

    public bool GetDeployed()
    {
        return this._deployed;
    }

    private void SetDeployed(bool deployed)
    {
        this._deployed = deployed;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored items. It returns null rather than an
    /// empty list when no item list was ever created, which keeps "never seen" apart from "seen but
    /// empty".
    /// </summary>
    public List<string> CopyItems()
    {
        if (this._items != null)
        {
            return new List<string>(this._items);
        }
        return null;
    }

    protected internal virtual void ReadXml(XmlReader reader)
    {
        string name = reader.Name;
        if (name == null)
        {
            return;
        }

        if (name == StringTable.GetString147())
        {
            this.SetId(ByteFormatter.String(reader));
        }
        else if (name == StringTable.GetString208())
        {
            string s = ByteFormatter.String(reader);
            // Any status text other than the two recognized values leaves the status unchanged.
            if (StringTable.GetString211() == s)
            {
                this.SetStatus(DistributionStatus.InProgress);
            }
            else if (StringTable.GetString212() == s)
            {
                this.SetStatus(DistributionStatus.Deployed);
            }
        }
        else if (name == StringTable.GetString209())
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // parse.
            this.SetLastModifiedTime(DateTime.Parse(ByteFormatter.String(reader)));
        }
        else if (name == StringTable.GetString210())
        {
            this.SetDomainName(ByteFormatter.String(reader));
        }
        else if (name == StringTable.GetString218())
        {
            // Both origin branches write the same config field, so the later one in the document
            // wins. GetStandardConfig or GetStreamingConfig then returns null for the other type.
            this.SetConfig(S3Origin.Parse(reader));
        }
        else if (name == StringTable.GetString219())
        {
            this.SetConfig(CustomDistributionOrigin.Parse(reader));
        }
        else if (name == StringTable.GetString221())
        {
            // Every matching node appends a value, and duplicates are kept.
            this.GetAliases().Add(ByteFormatter.String(reader));
        }
        else if (name == StringTable.GetString222())
        {
            this.SetComment(ByteFormatter.String(reader));
        }
        else if (name == StringTable.GetString223())
        {
            // Convert.ToBoolean accepts "true" or "false" in any case, returns false for null, and
            // throws FormatException for other text such as "1".
            this.SetEnabled(Convert.ToBoolean(ByteFormatter.String(reader)));
        }
        else if (name == StringTable.GetString225())
        {
            // An empty element has no end tag, so the loop is skipped. Otherwise it runs until the
            // end tag with the same name, or until Read returns false.
            bool breakRead = reader.IsEmptyElement;

            while (!breakRead && reader.Read())
            {
                string innerName = reader.Name;
                if (innerName == null)
                {
                    continue;
                }

                if (innerName == StringTable.GetString226())
                {
                    // Only the start tag counts, so the matching end tag does not trigger it
                    // again. Seeing this element marks the distribution deployed and creates an
                    // empty item list even if no items follow.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        this.SetDeployed(true);
                        if (this._items == null)
                        {
                            this._items = new List<string>();
                        }
                    }
                }
                else if (innerName == StringTable.GetString227())
                {
                    string itemValue = ByteFormatter.String(reader);
                    // The first item creates the list, even when its value is empty.
                    if (this._items == null)
                    {
                        this._items = new List<string>();
                    }
                    this._items.Add(itemValue);
                }
                else if (innerName == StringTable.GetString225())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        breakRead = true;
                    }
                }
            }
        }
    }
}
