/*
 * Holds one container's listing data: name, ETag, last-modified time, display name, deleted flag,
 * metadata and tags. FromXml reads one container entry's child elements until the entry's end tag,
 * storing simple values directly. It hands two nested sections to LoadProperties and LoadMetadata.
 * Each of those reads its section up to the section's end tag, so the outer loop continues after
 * it. The setters are protected, so outside code can only read the values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Exceptions;
using HeaderCollection = CaseInsensitiveDictionary;
using XmlValueReader = CollectionHelper;

public class ContainerInfo
{
    /// <summary>
    /// Stays null until a metadata section is parsed; the Metadata property substitutes an empty
    /// collection.
    /// </summary>
    protected HeaderCollection metadataStore;
    /// <summary>
    /// Created on the first tag element, so it remains null when no tags were read.
    /// </summary>
    protected List<string> tags;
    private string name;
    private DateTime dateModified;
    private string etag;
    private string displayName;
    private bool isDeleted;

    public string GetName()
    {
        return name;
    }

    protected void SetName(string value)
    {
        name = value;
    }

    public DateTime GetLastModified()
    {
        return dateModified;
    }

    protected void SetLastModified(DateTime value)
    {
        dateModified = value;
    }

    public string GetETag()
    {
        return etag;
    }

    protected void SetETag(string value)
    {
        etag = value;
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    protected void SetDisplayName(string value)
    {
        displayName = value;
    }

    public bool GetIsDeleted()
    {
        return isDeleted;
    }

    protected void SetIsDeleted(bool value)
    {
        isDeleted = value;
    }

    public HeaderCollection Metadata
    {
        get
        {
            // When no metadata was loaded, each call returns a new empty collection that this
            // instance does not keep.
            return metadataStore ?? new HeaderCollection(false);
        }
    }
    public ContainerInfo()
    {
    }
    public ContainerInfo(string name, DateTime dateModified)
    {
        this.name = name;
        this.dateModified = dateModified;
    }

    public static ContainerInfo FromXml(XmlReader reader)
    {
        ContainerInfo container = new ContainerInfo();
        // Reads forward from the current position, and fields are set in whatever order their
        // elements appear.
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Only the ETag element name is compared ignoring case; the other names must match
                // exactly.
                if (reader.Name == Localization.ServiceNames.n())
                    container.name = XmlValueReader.ReadValue(reader);
                else if (String.Compare(reader.Name, Localization.ServiceNames.O(), true) == 0)
                    container.etag = XmlValueReader.ReadValue(reader);
                else if (reader.Name == Localization.ServiceNames.o())
                {
                    DateTime value;
                    // An unparsable time leaves dateModified unchanged instead of failing the
                    // parse.
                    if (DateTime.TryParse(XmlValueReader.ReadValue(reader), out value))
                        container.dateModified = value;
                }
                else if (reader.Name == Localization.ServiceNames.P())
                {
                    container.LoadProperties(reader);
                }
                else if (reader.Name == Localization.ServiceNames.p())
                {
                    container.LoadMetadata(reader);
                }
            }
            // The end tag named by Q() closes one container entry; reaching the end of input first
            // throws below.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.Q())
            {
                return container;
            }
        }
        throw ClientLibException.A(Resources.strFailedParseContainerData, new object[0]);
    }

    private void LoadProperties(XmlReader reader)
    {
        // A self-closing section has no end tag, so reading on would consume the elements that
        // follow it.
        if (reader.IsEmptyElement)
            return;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == Localization.ServiceNames.q())
                {
                    DateTime value;
                    // This timestamp also writes dateModified, so whichever of the two time
                    // elements comes later in the document wins.
                    if (DateTime.TryParse(XmlValueReader.ReadValue(reader), out value))
                        dateModified = value;
                }
                else if (reader.Name == Localization.ServiceNames.R())
                {
                    displayName = XmlValueReader.ReadValue(reader);
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.P())
            {
                break;
            }
        }
    }

    private void LoadMetadata(XmlReader reader)
    {
        // Created before the empty check, so a present but empty section still yields a non-null,
        // empty store.
        metadataStore = new HeaderCollection(false);

        if (reader.IsEmptyElement)
            return;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == Localization.ServiceNames.r())
                {
                    // The list is created on the first tag; tags keep document order, and
                    // duplicates are all kept.
                    tags = tags ?? new List<string>();
                    tags.Add(XmlValueReader.ReadValue(reader));
                }
                else
                {
                    // Any other element becomes a metadata entry keyed by its element name, and a
                    // repeated name overwrites the earlier value.
                    metadataStore[reader.Name] = XmlValueReader.ReadValue(reader);
                }
            }

            // Stopping on the section's end tag hands control back to FromXml just after the
            // metadata section.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.p())
            {
                break;
            }
        }
    }
}
