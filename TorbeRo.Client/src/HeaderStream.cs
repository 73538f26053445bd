using System;
using System.IO;

/// <summary>
/// A block container's header as it is stored: the fixed and optional fields, then the block map
/// (each block's offset followed by its entries). With noCrc the CRC slot holds zero, which is the
/// form the CRC is computed over.
/// </summary>
internal class HeaderStream : MemoryStream
{
    public HeaderStream(ContainerHeader3 header)
        : this(header, false)
    {
    }

    public HeaderStream(ContainerHeader3 header, bool noCrc)
    {
        byte[] fields = header.Serialize(noCrc);
        Write(fields, 0, fields.Length);
        if (header.Blocks != null)
        {
            foreach (Block block in header.Blocks)
            {
                Write(BitConverter.GetBytes(block.Offset), 0, 4);
                foreach (uint entry in block.Entries)
                {
                    Write(BitConverter.GetBytes(entry), 0, 4);
                }
            }
        }
        Position = 0;
    }
}
