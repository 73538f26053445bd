/*
 * Turns a container-listing XML response into an immutable ListContainersResult by reading an
 * XmlReader forward once. Parse matches element names against strings from
 * Localization.ServiceNames and stores scalar values as it meets them. When it enters the listing
 * block it switches to an inner loop that sends each entry either to BlobProperties.Parse or to
 * ParsePrefix. The result is built only when the closing element from ServiceNames.bw() appears.
 * If the stream ends first, a ClientLibException is thrown, so callers either get a complete
 * object or an exception.
 */
using System.Collections.Generic;
using System.Xml;

using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using XmlValueReader = CollectionHelper;
using TorbeRo.AzureClient.Properties;

/// <summary>
/// Contract for List Containers Result.
/// </summary>
internal class ListContainersResult
{
    #region Constructors and Destructors

    /// <summary>
    /// Stores the parsed values as they are; both sequences are copied into ReadOnlyList wrappers
    /// so the result cannot be changed after Parse returns.
    /// </summary>
    public ListContainersResult(
        string name,
        string url,
        string nextMarker,
        int maxResults,
        bool isTruncated,
        string prefix,
        IEnumerable<BlobProperties> items,
        IEnumerable<string> values)
    {
        Name = name;
        Url = url;
        NextMarker = nextMarker;
        MaxResults = maxResults;
        IsTruncated = isTruncated;
        Prefix = prefix;
        Items = new ReadOnlyList<BlobProperties>(items);
        Values = new ReadOnlyList<string>(values);
    }

    #endregion Constructors and Destructors

    #region Public Properties

    public string Name { get; private set; }

    public string Url { get; private set; }

    public string NextMarker { get; private set; }

    /// <summary>
    /// Holds int.MinValue when the response had no max-results element, since that is the starting
    /// value Parse uses.
    /// </summary>
    public int MaxResults { get; private set; }

    /// <summary>
    /// Not read from the XML; Parse sets it from whether NextMarker is non-empty.
    /// </summary>
    public bool IsTruncated { get; private set; }

    public string Prefix { get; private set; }

    public ReadOnlyList<BlobProperties> Items { get; private set; }

    public ReadOnlyList<string> Values { get; private set; }

    #endregion Public Properties

    #region Public Methods and Operators

    /// <summary>
    /// Consumes nodes from the reader's current position up to and including the closing
    /// ServiceNames.bw() element, so the reader must be placed before that element's contents and
    /// is left just past them.
    /// </summary>
    public static ListContainersResult Parse(XmlReader xmlReader)
    {
        string name = null;
        string url = null;
        string nextMarker = null;
        // Acts as a marker for an absent element, since any real value parsed by int.Parse
        // replaces it.
        int maxResults = int.MinValue;
        bool isTruncated = false;
        string prefix = null;
        var items = new List<BlobProperties>();
        var values = new List<string>();

        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.Name == Localization.ServiceNames.n())
                {
                    name = XmlValueReader.ReadValue(xmlReader);
                }
                else if (xmlReader.Name == Localization.ServiceNames.bt())
                {
                    url = XmlValueReader.ReadValue(xmlReader);
                }
                else if (xmlReader.Name == Localization.ServiceNames.bU())
                {
                    nextMarker = XmlValueReader.ReadValue(xmlReader);
                }
                else if (xmlReader.Name == Localization.ServiceNames.bu())
                {
                    // int.Parse throws FormatException or OverflowException on non-numeric or
                    // out-of-range text, and that exception is not caught here.
                    maxResults = int.Parse(XmlValueReader.ReadValue(xmlReader));
                }
                else if (xmlReader.Name == Localization.ServiceNames.bV())
                {
                    prefix = XmlValueReader.ReadValue(xmlReader);
                }
                else if (xmlReader.Name == Localization.ServiceNames.bv() && !xmlReader.IsEmptyElement)
                {
                    // Runs only for a non-empty listing block; an empty element has no end tag, so
                    // this loop would otherwise read past it while waiting for one.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            if (xmlReader.Name == Localization.ServiceNames.W())
                            {
                                // BlobProperties.Parse takes over the reader for this entry, and
                                // the loop resumes wherever that call leaves the reader.
                                items.Add(BlobProperties.Parse(xmlReader));
                            }
                            else if (xmlReader.Name == Localization.ServiceNames.bW())
                            {
                                // Adds null when the prefix entry holds no ServiceNames.n() child,
                                // because ParsePrefix then returns its initial value.
                                values.Add(ParsePrefix(xmlReader));
                            }
                        }

                        // Checked after the element branch so the closing tag of the listing block
                        // ends the inner loop and hands control back to the outer loop.
                        if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == Localization.ServiceNames.bv()))
                        {
                            break;
                        }
                    }
                }
            }

            // Only this end element produces a result, and the check also runs after the listing
            // block so the outer loop keeps scanning afterwards.
            if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == Localization.ServiceNames.bw()))
            {
                // A null NextMarker, for example when the element is missing, gives false; a
                // marker such as "abc" gives true.
                if (string.IsNullOrEmpty(nextMarker))
                {
                    isTruncated = false;
                }
                else
                {
                    isTruncated = true;
                }

                return new ListContainersResult(
                      name,
                      url,
                      nextMarker,
                      maxResults,
                      isTruncated,
                      prefix,
                      items,
                      values);
            }
        }

        // Reached only when the reader runs out of nodes without meeting the closing
        // ServiceNames.bw() element.
        throw ClientLibException.A(Resources.strFailedParsListContainerResult);
    }

    #endregion

    /// <summary>
    /// Reads one prefix entry up to its closing ServiceNames.bW() tag and returns the text of its
    /// ServiceNames.n() child.
    /// </summary>
    private static string ParsePrefix(XmlReader xmlReader)
    {
        string value = null;

        while (xmlReader.Read())
        {
            // If several matching children occur, each one overwrites the last, so the last one
            // wins.
            if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name == Localization.ServiceNames.n()))
            {
                value = XmlValueReader.ReadValue(xmlReader);
            }

            if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == Localization.ServiceNames.bW()))
            {
                break;
            }
        }

        // Also returns what was found so far if the stream ends before the closing tag.
        return value;
    }
}
