/// <summary>
/// Contract that takes count bytes from a buffer, starting at offset.
/// </summary>
public interface IBlockWriter
{
    void WriteBlock(byte[] bytes, int offset, int count);
}
