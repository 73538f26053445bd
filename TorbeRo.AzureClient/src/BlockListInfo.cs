/*
 * Parses a block-list XML response into AzureBlock entries and exposes them as read-only views:
 * every block, plus committed and uncommitted subsets. FromXml moves the reader forward to the
 * root element and collects blocks into one list. It tags each block by where it appears: directly
 * under the root, or inside one of two grouping elements. The constructor then splits that list by
 * block type. ReadBlock reads one block's child elements and stops on that block's end tag, so
 * each calling loop resumes right after the block.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorbeRo.AzureClient.Azure;
using TorbeRo.AzureClient.Properties;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using XmlValueReader = CollectionHelper;

public class BlockListInfo
{
    /// <summary>
    /// Holds every parsed block in document order; the two subset lists below are built from it in
    /// the constructor.
    /// </summary>
    private readonly ReadOnlyList<AzureBlock> m_list;
    private readonly ReadOnlyList<AzureBlock> _committed;
    private readonly ReadOnlyList<AzureBlock> _uncommitted;

    public ReadOnlyList<AzureBlock> AllBlocks 
    { 
        get { return m_list; } 
    }
    public ReadOnlyList<AzureBlock> CommittedBlocks 
    { 
        get { return _committed; } 
    }
    public ReadOnlyList<AzureBlock> UncommittedBlocks 
    { 
        get { return _uncommitted; } 
    }

    public BlockListInfo(List<AzureBlock> list)
    {
        if (list != null)
        {
            m_list = new ReadOnlyList<AzureBlock>(list);
        }
        List<AzureBlock> committed = new List<AzureBlock>();
        List<AzureBlock> uncommittedblocks = new List<AzureBlock>();

        foreach (AzureBlock item in m_list)
        {
            // Block and Committed types go to the committed list; Uncommitted types go to the
            // uncommitted list.
            if (item.BlockType == AzureBlockType.Block || item.BlockType == AzureBlockType.Committed)
            {
                committed.Add(item);
            }
            else if (item.BlockType == AzureBlockType.Uncommitted)
            {
                uncommittedblocks.Add(item);
            }
        }
        // Both subsets keep the relative order the blocks had in the input list.
        this._committed = new ReadOnlyList<AzureBlock>(committed);
        _uncommitted = new ReadOnlyList<AzureBlock>(uncommittedblocks);
    }

    /// <summary>
    /// Parses blocks information for Azure Block Blob.
    /// </summary>
    /// <param name="reader">The XML reader.</param>
    public static BlockListInfo FromXml(XmlReader reader)
    {
        // Blocks from all three places accumulate here in document order; the constructor later
        // separates them by type.
        List<AzureBlock> list = new List<AzureBlock>();
        while (reader.Read())
        {
            // Any nodes before the root element are skipped, and reading continues until it
            // appears.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == Localization.ServiceNames.S())
            {
                // A self-closing root has no children and no end tag, so an empty result is
                // returned at once.
                if (reader.IsEmptyElement)
                    return new BlockListInfo(list);
                else while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // A block directly under the root is tagged Block, which the constructor
                        // groups with the committed blocks.
                        if (reader.Name == Localization.ServiceNames.s())
                        {
                            AzureBlock block = ReadBlock(reader, AzureBlockType.Block);
                            list.Add(block);
                        }
                        else if (reader.Name == Localization.ServiceNames.T() && !reader.IsEmptyElement)
                        {
                            // The non-empty check matters because a self-closing grouping element
                            // has no end tag, and this loop would otherwise run on past it.
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == Localization.ServiceNames.s())
                                {
                                    AzureBlock block = ReadBlock(reader, AzureBlockType.Committed);
                                    list.Add(block);
                                }
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.T())
                                    break;
                            }
                        }
                        else if (reader.Name == Localization.ServiceNames.t() && !reader.IsEmptyElement)
                        {
                            // Same pattern as the committed section, but blocks found here are
                            // tagged Uncommitted.
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == Localization.ServiceNames.s())
                                {
                                    AzureBlock block = ReadBlock(reader, AzureBlockType.Uncommitted);
                                    list.Add(block);
                                }
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.t())
                                    break;
                            }
                        }
                    }
                    // The root's end tag ends parsing with whatever blocks were collected so far.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.S())
                    {
                        return new BlockListInfo(list);
                    }
                }
            }
            // The outer loop checks for the root's end tag too, so reaching it at this level also
            // returns the collected list.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.S())
            {
                return new BlockListInfo(list);
            }
        }
        // Running out of input before the root's end tag is treated as a parse failure.
        throw ClientLibException.A(Resources.strFailedParseBlockList, new object[0]);
    }

    private static AzureBlock ReadBlock(XmlReader reader, AzureBlockType blockType)
    {
        string blockId = null;
        // Stays 0 when the size element is missing or its text does not parse as a long.
        long blockSize = 0;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == Localization.ServiceNames.n())
                {
                    blockId = XmlValueReader.ReadValue(reader);
                }
                else if (reader.Name == Localization.ServiceNames.U())
                {
                    long.TryParse(XmlValueReader.ReadValue(reader), out blockSize);
                }
            }
            // Stopping on this block's end tag leaves the caller positioned just after the block.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == Localization.ServiceNames.s())
            {
                break;
            }
        }
        // The id text is Base64, so for example "AAE=" becomes the two bytes 0x00 and 0x01.
        return new AzureBlock(Convert.FromBase64String(blockId), blockSize, blockType);
    }
}
