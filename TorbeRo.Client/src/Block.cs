using System;

/// <summary>
/// Container block
/// </summary>
public class Block
{
    /// <summary>
    /// Constructor
    /// </summary>
    public Block() { }

    /// <summary>
    /// Block offset
    /// </summary>
    public UInt32 Offset;

    /// <summary>
    /// Block entries
    /// </summary>
    public UInt32[] Entries;

    /// <summary>
    /// Transform to Array of Byte
    /// </summary>
    /// <returns></returns>
    public Byte[] ToBytes()
    {
        // 4 bytes for the offset plus 4 per entry. Example: 3 entries gives 16 bytes,
        // little-endian.
        var arr = new Byte[checked(4 * (1 + Entries.Length))];
        var arrPos = 0;
        var val = BitConverter.GetBytes(Offset);
        Array.Copy(val, 0, arr, arrPos, val.Length);
        arrPos = checked(arrPos + val.Length);
        foreach (var item in Entries)
        {
            val = BitConverter.GetBytes(item);
            Array.Copy(val, 0, arr, arrPos, val.Length);
            arrPos = checked(arrPos + val.Length);
        }
        return arr;
    }
}
